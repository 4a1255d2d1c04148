/*
 * Faces the main camera each frame, but faces directly away when its right axis would oppose
 * refVec's right.
 */
using System;
using UnityEngine;

[Serializable]
public class faceFront : MonoBehaviour
{
	public Transform refVec;

	void Update ()
	{
		transform.LookAt(Camera.main.transform.position, Vector3.up);
		if (Vector3.Dot(refVec.right, transform.right) < 0)
			transform.LookAt(transform.position - (Camera.main.transform.position - transform.position), Vector3.up);
	}
}
