/*
 * Copies target's position and rotation after each frame's animation.
 */
using System;
using UnityEngine;

[Serializable]
public class matchPosRotNPC : MonoBehaviour
{
	public Transform target;
	
	void LateUpdate ()
	{
		transform.position = target.position;
		transform.rotation = target.rotation;
	}
}
