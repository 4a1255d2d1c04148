/*
 * While bodyRef's animation component is switched off, this object takes target's position and
 * rotation every LateUpdate.
 */
using System;
using UnityEngine;

[Serializable]
public class matchPosRotZombie : MonoBehaviour
{
	public Transform target;
	public Transform bodyRef;

	void LateUpdate ()
	{
		if (bodyRef.animation.enabled) return;

		transform.position = target.position;
		transform.rotation = target.rotation;
	}
}
