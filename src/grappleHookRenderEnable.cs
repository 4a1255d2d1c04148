using System;
using UnityEngine;

[Serializable]
public class grappleHookRenderEnable : MonoBehaviour {
	public Transform[] renderItem;
	public Transform thrower;
	
	public LineRenderer line;
	
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Shows the hook parts and draws the line from thrower to hook while any ship is
		// grappling; nothing here hides them again.
		if (grappleHook.grappling != 0) {
		
			for (var i=0; i<renderItem.Length; i++)
				renderItem[i].renderer.enabled = true;
			
			line.enabled = true;
			line.SetPosition(0, thrower.position);
			line.SetPosition(1, transform.position);
		}
	}
}
