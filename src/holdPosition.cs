/*
 * Declares a component whose per-frame Update is empty.
 */
using System;
using UnityEngine;

[Serializable]
public class holdPosition : MonoBehaviour
{
	void Update ()
	{
	}
}
