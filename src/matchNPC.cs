/*
 * Copies target's rotation after animation, only while giant.ownAnimation is 0.
 */
using System;
using UnityEngine;

[Serializable]
public class matchNPC : MonoBehaviour
{
	public Transform target;
	
	void LateUpdate ()
	{

		if (giant.ownAnimation != 0) return;
		transform.rotation = target.rotation;
	}
}
