/*
 * When a previous scene set prevShipDock, Start restores the ship from the townJS statics. It
 * places the player, if one is assigned, 2 above and 0.5 ahead of the ship, facing zanchor level.
 * The Explore Island button appears only while ShallowWater is nonzero and the ship is within 40
 * of zanchor. Clicking it saves the ship pose to the same statics and loads the zombie scene.
 */
using System;
using UnityEngine;


[Serializable]
public class townZI : MonoBehaviour
{
	public Transform ship;
	public Transform player;
	public Transform zanchor;
	public float dxExt;
	public GUIStyle style;
	
	// Use this for initialization
	void Start ()
	{
		// Clearing the key on every scene start keeps the button hidden until the key is set again
		// during this scene.
		PlayerPrefs.SetInt("ShallowWater",0);
		
		if (townJS.prevShipDock != 0) {
			ship.position = townJS.prevShipPosition;
			ship.rotation = townJS.prevShipRotation;
		
			if (player) {
			player.position = townJS.prevShipPosition;
			Vector3 dir;
			
			Vector3 pos = player.position;
			pos.y = player.position.y + 2.0f;
			player.position = pos;
			player.position = player.position + 0.5f * ship.forward;



			// Using the player's own height makes LookAt turn it only about the vertical axis.
			dir = zanchor.position;
			dir.y = player.position.y;

			player.LookAt(dir);
			
			}
		}

	}
	
	void OnGUI ()
	{
			if (PlayerPrefs.GetInt("ShallowWater") == 0) return;
	
	float dx = (ship.position-zanchor.position).magnitude;
	
	dxExt = dx;
	
	if (dx > 40.0f) return;
	
	String buttonText = "Explore Island.";
	
	Vector2 buttonSize;
	buttonSize.x = 260;
	buttonSize.y = 60;
	
	Vector2 buttonLoc;
	buttonLoc.x = Screen.width/2;
	buttonLoc.y = Screen.width/5;
	
	if (GUI.Button (new Rect(buttonLoc.x - buttonSize.x*0.5f,buttonLoc.y - buttonSize.y*0.5f,buttonSize.x,buttonSize.y),buttonText,style))
		{
			townJS.prevShipPosition = ship.position;
			townJS.prevShipRotation = ship.rotation;
			townJS.prevShipDock = 1;
			Application.LoadLevel("Ship Game Zombie");
		}
	}
}
