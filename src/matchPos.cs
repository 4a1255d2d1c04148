/*
 * Snaps this object's position to target's after each frame's animation.
 */
using System;
using UnityEngine;

[Serializable]
public class matchPos : MonoBehaviour
{
	public Transform target;
	
	void LateUpdate ()
	{
		transform.position = target.position;
	}
}
