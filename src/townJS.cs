/*
 * Shows an Explore Town button while the ship is within 8 of anchor. Clicking it stores the ship's
 * position and rotation in static fields, sets prevShipDock and loads the dock scene. The statics
 * outlive the scene load, and townZI and grappleHook write the same fields before their own loads.
 */
using System;
using UnityEngine;


[Serializable]
public class townJS : MonoBehaviour
{
	[NonSerialized]
	public static Vector3 prevShipPosition;
	[NonSerialized]
	public static Quaternion prevShipRotation;
	[NonSerialized]
	public static int prevShipDock = 0;
	
	public Transform ship;
	public Transform anchor;
	public int justDocked = 0;
	public float justDockedTime = -1.0f;
	
	public GUIStyle style;
	
	// Use this for initialization
	void Start ()
	{
	justDockedTime = Time.time;
	}
	
	void OnGUI ()
	{
	float dx = (ship.position-anchor.position).magnitude;
	// justDocked, when nonzero, hides the button until 8 seconds after Start or until the ship is
	// more than 10 away.
	if (Time.time > justDockedTime + 8) justDocked = 0;
	if (dx > 10.0f) justDocked = 0;
	
	if (justDocked != 0) return;
	
	String buttonText = "Explore Town";
	
	Vector2 buttonSize;
	buttonSize.x = 360;
	buttonSize.y = 60;
	
	Vector2 buttonLoc;
	buttonLoc.x = Screen.width/2;
	// The vertical position also comes from screen width, by integer division: a width of 1000
	// centres the button at 200.
	buttonLoc.y = Screen.width/5;
	
	if (dx < 8.0f) 
	if (GUI.Button (new Rect(buttonLoc.x - buttonSize.x*0.5f,buttonLoc.y - buttonSize.y*0.5f,buttonSize.x,buttonSize.y),buttonText,style))
		{
			prevShipPosition = ship.position;
			prevShipRotation = ship.rotation;
			prevShipDock = 1;
			Application.LoadLevel("Ship Game Dock");
		}
	}
}
