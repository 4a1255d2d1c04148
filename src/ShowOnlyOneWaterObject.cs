using System;
using UnityEngine;

[Serializable]
public class ShowOnlyOneWaterObject : MonoBehaviour
{
	public GameObject nearWaterObject;
	public GameObject farWaterObject;
	public bool near;
	
	/// <summary>
	/// Applies the inspector's initial value of near, so exactly one water renderer is on from the
	/// start.
	/// </summary>
	public void Awake () {
		UpdateVisibility();
	}
	// Transition between mobile and local water when we enter/leave the island
	
	public void OnTriggerEnter () {
		near = true;
		UpdateVisibility();
	}
	
	public void OnTriggerExit () {
		near = false;
		UpdateVisibility();
	}
	
	public void UpdateVisibility () {
		nearWaterObject.renderer.enabled = near;
		farWaterObject.renderer.enabled = !near;
	}

}
