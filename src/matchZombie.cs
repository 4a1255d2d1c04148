/*
 * Takes target's rotation every LateUpdate unless bodyRef's animation is enabled.
 */
using System;
using UnityEngine;

[Serializable]
public class matchZombie : MonoBehaviour
{
	public Transform target;
	public Transform bodyRef;

	void LateUpdate ()
	{
		if (bodyRef.animation.enabled) return;

		transform.rotation = target.rotation;
	}
}
