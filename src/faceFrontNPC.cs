/*
 * Turns each frame to face the main camera, keeping world up.
 */
using System;
using UnityEngine;

[Serializable]
public class faceFrontNPC : MonoBehaviour
{
	void Update ()
	{
		transform.LookAt(Camera.main.transform.position, Vector3.up);
	}
}
