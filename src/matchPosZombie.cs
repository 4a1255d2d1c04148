using System;
using UnityEngine;

[Serializable]
public class matchPosZombie : MonoBehaviour
{
	public Transform target;
	public Transform bodyRef;

	void LateUpdate ()
	{

		// Follows the target's position and rotation every frame after animation has run.
		transform.position = target.position;
		transform.rotation = target.rotation;
	}
}
