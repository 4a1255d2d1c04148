using System;
using UnityEngine;

[Serializable]
public class matchPosZombie : MonoBehaviour
{
	public Transform target;
	public Transform bodyRef;

	void LateUpdate ()
	{

		// Follows the target's position and rotation after animation has run, only while bodyRef's
		// animation is disabled.
		if (bodyRef.animation.enabled) return;

		transform.position = target.position;
		transform.rotation = target.rotation;
	}
}
