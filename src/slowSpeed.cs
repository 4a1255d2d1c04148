/*
 * Scales the speed of each animation state enabled at Start by 0.8, once.
 */
using System;
using UnityEngine;

[Serializable]
public class slowSpeed : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		foreach (AnimationState state in animation){
      			if (state.enabled) {
      				state.speed *= 0.8f;
      			}
      }
	}
}
