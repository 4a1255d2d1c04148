/*
 * Draws a dockside shop on screen each GUI pass, and the shop's buttons change the player's stats
 * and decide when the scene ends. World markers are projected to screen positions for floating
 * labels. Two buttons, shown only near the camera, set the hoisted and raisedAnchor flags, and a
 * new level loads once both are set. Items near the player show a description and a price button.
 * A purchase takes gold, updates the static character counters and writes them to PlayerPrefs. The
 * bought item's label then drifts toward the player and is hidden. startTime drives the delayed
 * hint sequence.
 */
using System;
using UnityEngine;

[Serializable]
public class Merchant0 : MonoBehaviour
{
	public  GUIStyle			style;
	public GUIStyle			style2;
	public GUIStyle style3;
	public GUIStyle style4;
	public Transform		player;
	public Transform			textTarget;
	public Transform			textTarget2;
	public Transform textTarget3;
	public Transform textTarget4;
	public Transform[]			textTargets;
	public string[]			descriptions;
	public float[]			prices;
	public float[]			widths;
	/// <summary>
	/// Per-item counter: 0 means not bought, and a purchase sets it to 1. It then grows by one each
	/// OnGUI call while the label drifts, and past 80 the item is hidden.
	/// </summary>
	public int[] purchased;
	/// <summary>
	/// Set to 1 by the Raise Anchor button; together with hoisted it triggers the level load.
	/// </summary>
	public int raisedAnchor;
	public int			hoisted;
	
	/// <summary>
	/// Set in Start and reset when the first weapon is bought, so the timed hints and the 4-second
	/// button delay count from it.
	/// </summary>
	public float startTime;
	public Transform playerXform;
	public Transform shipDock;
	/// <summary>
	/// Kept so the cannonball marker, the only item that can be bought again, can return to its
	/// spot after drifting away.
	/// </summary>
	public Vector3 cannonBPosOrig;
	
	public AudioClip Hoist;
	private AudioSource hoist;
	
	public void Start() 
	{
		startTime = Time.time;
		// In the case they're coming from another dock, forcing.
		if(townJS.prevShipDock!=0) {
			playerXform.position = shipDock.position; playerXform.rotation= shipDock.rotation;
		}
		if(Hoist) {
			hoist = gameObject.AddComponent<AudioSource>();
			hoist.loop = false;
			hoist.playOnAwake = false;
			hoist.clip = Hoist;
			hoist.volume = 1.0f;
		}
		// Index 5 is the cannonball item, so its position is only captured when the array reaches
		// that far.
		if(textTargets.Length>=6)
		cannonBPosOrig = textTargets[5].position;
	}
	
	public void OnGUI ()
	{
		if (SmoothFollow.firstIntro!=0) return;
		if (Time.timeScale<0.01f) return;
		
		string    labelText = "Choose your weapons.";
		Vector2    labelSize;	labelSize.x = 360;	labelSize.y = 60;
		Vector2    labelPos = Camera.mainCamera.WorldToScreenPoint(textTarget.position);
		// WorldToScreenPoint measures y from the bottom and GUI from the top. For example, with a
		// 768-pixel screen, y 600 becomes 168.
		labelPos.y = Screen.height - labelPos.y;
		
		// A negative dot product means the marker is in front of the camera. Points behind the
		// camera project to mirrored screen positions, so they are skipped.
		if(Vector3.Dot(Camera.mainCamera.transform.forward, 
		Camera.mainCamera.transform.position-textTarget.position) < 0) {
			GUI.Label(new Rect(labelPos.x - labelSize.x*0.5f, labelPos.y, labelSize.x, labelSize.y), labelText, style );
		}
		labelText = "Arm your ship.";
		labelPos = Camera.mainCamera.WorldToScreenPoint(textTarget2.position);
		labelPos.y = Screen.height - labelPos.y;
		
		
		if(Vector3.Dot(Camera.mainCamera.transform.forward, 
		Camera.mainCamera.transform.position-textTarget2.position) < 0) {
			GUI.Label(new Rect(labelPos.x - labelSize.x*0.5f, labelPos.y, labelSize.x, labelSize.y), labelText, style );
		}
		
		// After arriving from another dock, the departure buttons wait 4 seconds so they can't be
		// pressed at once.
		if(townJS.prevShipDock==0 || Time.time > startTime+4.0f) {
			labelText = "Hoist the Main Sail.";
			labelPos = Camera.mainCamera.WorldToScreenPoint(textTarget3.position);
			labelPos.y = Screen.height - labelPos.y;
		
			if(hoisted==0 && Vector3.Dot(Camera.mainCamera.transform.forward, 
			Camera.mainCamera.transform.position-textTarget3.position) < 0) {
				// Only visible when player is served.
				Vector3 camAxes;
				camAxes = Camera.mainCamera.transform.position-textTarget3.position;
				if(camAxes.magnitude < 9.0f)
				if(GUI.Button(new Rect(labelPos.x - labelSize.x*0.5f, labelPos.y, labelSize.x, labelSize.y), labelText, style4 )) hoisted = 1;
			}
		}
		
		
		// Only indicate to buy them before you've got any
		// weapons installed.
		if(character.weapons == 0) {
		// Each part shows only strictly between 15 and 30 seconds after startTime. The dots appear
		// at 15, 16 and 17 and the text at 18, and all vanish at 30.
		if(!(Time.time <= startTime + 15 || Time.time >= startTime + 30)) {
		labelSize.x = 56;	labelSize.y = 56;	labelText = ".";
		labelPos.x = Screen.width/2 +  40; labelPos.y = Screen.height/2;
		GUI.Label(new Rect(labelPos.x - labelSize.x*0.5f, labelPos.y, labelSize.x, labelSize.y), labelText, style2 );
		// It's a huge font - noticeable!
		}
		if(!(Time.time <= startTime + 16 || Time.time >= startTime + 30)) {
		labelSize.x = 56;	labelSize.y = 56;
		labelPos.x = Screen.width/2 +  50; labelPos.y = Screen.height/2 - 20;
		GUI.Label(new Rect(labelPos.x - labelSize.x*0.5f, labelPos.y, labelSize.x, labelSize.y), labelText, style2 );
		// It's a huge font - noticeable!
		}
		if(!(Time.time <= startTime + 17 || Time.time >= startTime + 30)) {
		labelSize.x = 56;	labelSize.y = 56;
		labelPos.x = Screen.width/2 +  60; labelPos.y = Screen.height/2 - 40;
		GUI.Label(new Rect(labelPos.x - labelSize.x*0.5f, labelPos.y, labelSize.x, labelSize.y), labelText, style2 );
		// It's a huge font - noticeable!
		}
		if(!(Time.time <= startTime + 18 || Time.time >= startTime + 30)) {
		// Unlike the dots, this wider rect is not centred on labelPos.x.
		labelSize.x = 360;	labelSize.y = 60;	labelText = "I need to buy weapons.";
		labelPos.x = Screen.width/2 +  40; labelPos.y = Screen.height/2 - 60;
		GUI.Label(new Rect(labelPos.x, labelPos.y, labelSize.x, labelSize.y), labelText, style2 );
		}
		}
		
		
		// The first weapon purchase resets startTime, so this sequence replays 15 to 30 seconds
		// after buying.
		if(character.weapons > 0) {
		if(!(Time.time <= startTime + 15 || Time.time >= startTime + 30)) {
		labelSize.x = 56;	labelSize.y = 56;	labelText = ".";
		labelPos.x = Screen.width/2 +  40; labelPos.y = Screen.height/2;
		GUI.Label(new Rect(labelPos.x - labelSize.x*0.5f, labelPos.y, labelSize.x, labelSize.y), labelText, style2 );
		// It's a huge font - noticeable!
		}
		if(!(Time.time <= startTime + 16 || Time.time >= startTime + 30)) {
		labelSize.x = 56;	labelSize.y = 56;
		labelPos.x = Screen.width/2 +  50; labelPos.y = Screen.height/2 - 20;
		GUI.Label(new Rect(labelPos.x - labelSize.x*0.5f, labelPos.y, labelSize.x, labelSize.y), labelText, style2 );
		// It's a huge font - noticeable!
		}
		if(!(Time.time <= startTime + 17 || Time.time >= startTime + 30)) {
		labelSize.x = 56;	labelSize.y = 56;
		labelPos.x = Screen.width/2 +  60; labelPos.y = Screen.height/2 - 40;
		GUI.Label(new Rect(labelPos.x - labelSize.x*0.5f, labelPos.y, labelSize.x, labelSize.y), labelText, style2 );
		// It's a huge font - noticeable!
		}
		if(!(Time.time <= startTime + 18 || Time.time >= startTime + 30)) {
		labelSize.x = 360;	labelSize.y = 60;	labelText = "I need to set sail.";
		labelPos.x = Screen.width/2 +  40; labelPos.y = Screen.height/2 - 60;
		GUI.Label(new Rect(labelPos.x, labelPos.y, labelSize.x, labelSize.y), labelText, style2 );
		}
		}
		
	
	//---------------------------------------
	// With this style - y pos is the center of the text.
	labelSize.x = 290;	labelSize.y = 60;
	
	if(townJS.prevShipDock==0 || Time.time > startTime+4.0f) {
		labelText = "Raise Anchor.";
		labelPos = Camera.mainCamera.WorldToScreenPoint(textTarget4.position);
		labelPos.y = Screen.height - labelPos.y;
		
		if(raisedAnchor==0 && Vector3.Dot(Camera.mainCamera.transform.forward, 
		Camera.mainCamera.transform.position-textTarget4.position) < 0) {
			// Only visible when player is served.
			Vector3 camAxes = Camera.mainCamera.transform.position-textTarget4.position;
			if(camAxes.magnitude < 9.0f)
			if(GUI.Button(new Rect(labelPos.x - labelSize.x*0.5f, labelPos.y, labelSize.x, labelSize.y), labelText, style4 )) raisedAnchor = 1;
		}
	}
	
	// The level loads from within OnGUI as soon as both flags are nonzero.
	if(hoisted!=0 && raisedAnchor!=0) Application.LoadLevel("Ship Game Standalone");
		
	var    itemInRange = 0;
	// Now, customs.
	for(var i=0; i<descriptions.Length; i++) {
	// textTargets, widths, prices and purchased are indexed by i, so they must be at least as long
	// as descriptions.
	if((player.transform.position - textTargets[i].position).magnitude > 3.0f) continue;
	itemInRange = 1;
	labelSize.x = widths[i];	labelSize.y = 50;
	labelPos = Camera.mainCamera.WorldToScreenPoint(textTargets[i].position);
	labelPos.y = Screen.height - labelPos.y;
	GUI.Label(new Rect(labelPos.x - labelSize.x*0.5f, labelPos.y - labelSize.y*0.5f, labelSize.x, labelSize.y), descriptions[i], style2 );
	
	labelSize.x = 50;	labelSize.y = 30;		// This doesn't make text bigger.
	labelPos = Camera.mainCamera.WorldToScreenPoint(textTargets[i].position);
	// Puts the price button 3% of screen height below the label, for example 24 pixels on an
	// 800-pixel screen.
	labelPos.y = Screen.height - labelPos.y + Screen.height*0.03f;
	if(GUI.Button(new Rect(labelPos.x - labelSize.x*0.5f, labelPos.y - labelSize.y*0.5f, labelSize.x, labelSize.y), prices[i].ToString("f0"), style3 )) {
			// Perform purchase - if allowed - gold. Only the cannonballs can be bought again, so a
			// weapon or cannon still flying to the player is not charged twice.
			if((purchased[i]==0 || i==5) && character.gold >= prices[i])
			{
				// The cast truncates: 100 gold minus a price of 37.5 leaves 62.
				character.gold = (int)(character.gold - prices[i]);
				
				purchased[i] = 1;
				
				// Weapons
				if(i<5) {
				// Restarting the clock lets the "set sail" hint replace the "buy weapons" one on
				// its own schedule.
				if(character.weapons==0) startTime = Time.time;
				character.weapons++;
				}
				if(i==5) character.cannonBalls +=20;
				if(i==6||i==7) character.cannon++;
				
				// Save
				PlayerPrefs.SetInt("Gold", character.gold);
				PlayerPrefs.SetInt("Weapons", character.weapons);
				PlayerPrefs.SetInt("CannonBalls", character.cannonBalls);
				PlayerPrefs.SetInt("Cannons", character.cannon);
				PlayerPrefs.Save();
			}
		}
		
	// Move the object with the text.
	if(purchased[i]>0) {
	purchased[i]=purchased[i]+1;
	// Each call moves the label 5% of the remaining way to the player. After 80 calls about
	// 0.95^80, roughly 1.7%, of the distance is left. Unity can call OnGUI more than once per
	// frame, so the speed depends on events as well as frames.
	textTargets[i].position = 0.95f*textTargets[i].position + 0.05f*player.position;
	
	// hide items.
	if(purchased[i] > 80){
	// Cannonballs go back to their stall spot, and since each later call moves and then resets it,
	// it stays there. Other items drop far below the scene.
	if(i==5) textTargets[i].position = cannonBPosOrig;
	else 
	textTargets[i].position = new Vector3(textTargets[i].position.x,-10000,textTargets[i].position.z);
	}
	}
	}
	
	// The buying hint shows when any item was in range.
	if(itemInRange!=0) {
		labelText = "Touch prices to buy.";
		GUI.Label(new Rect(0, Screen.height - 50, 380, 50), labelText, style2 );
	}
	
	
	}

}
