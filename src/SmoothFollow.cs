/*
 * Drives the main camera and the on-screen interface for the ship game. LateUpdate picks one of
 * three camera modes: a top-down orthographic map view, an intro orbit around each of targetsIntro
 * in turn, or a damped follow of target with event close-ups. OnGUI draws the HUD, the map toggle,
 * event messages, help and the intro story panel. The two talk through fields: OnGUI sets showMap
 * and stamps event times such as numKilledTime and foundTreasureTime2, which LateUpdate then reads
 * to frame close-ups. Game events arrive through static fields of other classes and through
 * PlayerPrefs keys used as one-shot flags.
 */
using UnityEngine;

[System.Serializable]
[AddComponentMenu("Camera-Control/Smooth Follow")]
public class SmoothFollow : MonoBehaviour
{
	static public int killedShip = 0;
	static public Transform closestShip = null;
	public Transform mapTarget;
	public Transform treasureTarget;
	public int initBurned = 0;
	public float mapZoom = 0;
	public Transform target;
	public Transform[] targetsIntro;
	public float distance = 10.0f;
	public float height = 4.0f;
	public float heightDamping = 2.0f;
	public float rotationDamping = 3.0f;

	/// <summary>
	/// Copies of distance and height taken in Start; the follow camera returns to them whenever no
	/// close-up applies.
	/// </summary>
	public float distOrig = 0.0f;
	public float heightOrig = 0.0f;
	
	/// <summary>
	/// -10 marks unset; the code tests for below -1 and stores Time.time on first use.
	/// </summary>
	public float lastIntroUpdate = -10.0f;
	public float firstIntroTime = -10.0f;
	
	/// <summary>
	/// Intro stage shared statically: 0 means the intro is over, values from 1 pick
	/// targetsIntro[firstIntro-1], and 3 or more also shows the story panel in OnGUI.
	/// </summary>
	static public int firstIntro = 1;
	public GUIStyle style;
	public GUIStyle style2;
	public GUIStyle style3;
	
	public string[] descriptions;
	public Transform[] textTargets;

	/// <summary>
	/// -1 means the event has not been seen yet; the first frame that sees it stores Time.time
	/// here, and later messages and close-ups are timed from that stamp.
	/// </summary>
	public float grappledTime = -1;
	
	public float numKilledTime = -1;
	public float foundTreasureTime1 = -1;
	public float foundTreasureTime2 = -1;
	/// <summary>
	/// Nonzero shows the map button.
	/// </summary>
	public int canShowMap = 1;
	
	public Texture2D mapTex;
	public Texture2D shipTex;
	public Texture2D cannonballsTex;
	public Texture2D settingsTex;
	
	/// <summary>
	/// 0 or 1; 1 means the map is open and game time is nearly stopped.
	/// </summary>
	public int showMap = 0;
	public Transform[] mapCover;
	public int showHelp = 0;
	public GUITexture zShipLoc;


	/// <summary>
	/// Returns mid when val lies within wid of it, otherwise mid moved just far enough that val
	/// sits on the band edge. With mid 10 and wid 2, val 15 gives diff 3 and returns 13, val 5
	/// returns 7, and val 11 returns 10.
	/// </summary>
	public float fHysterFilter(float mid, float val, float wid)
	{
		float newVal = mid;
		
		if(val < mid - wid)
		{
			float diff = mid - wid - val;
			newVal -= diff;
		}
		else if(val > mid + wid)
		{
			float diff = val - mid - wid;
			newVal += diff;
		}
			
		return newVal;
	}

	public int mouseLastx = 0;
	public int mouseLasty = 0;
	/// <summary>
	/// 1 while the left mouse button is held; shared by map panning and mouse steering, so a press
	/// in either mode starts tracking from the current cursor.
	/// </summary>
	public int down = 0;
	/// <summary>
	/// Accumulated map pan in screen pixels, clamped to plus or minus 10000 in LateUpdate and
	/// scaled by 0.22 into world units.
	/// </summary>
	public Vector3 drag = Vector3.zero;
	public float tilt2;

	/// <summary>
	/// Yaw offset in degrees added to the target's heading by drag steering; it decays once
	/// startAngleTime is more than 2 seconds old.
	/// </summary>
	private float angle = 0;
	private float startAngleTime = -10;
	
	public Transform[] targets;

	
	
	public Texture2D check;
	
	public AudioClip BackgroundMusic;
	private AudioSource backgroundMusic;
	public AudioClip BackgroundMusic2;
	private AudioSource backgroundMusic2;
	public AudioClip SonicBoom;
	private AudioSource sonicBoom;
	public AudioClip NearExpl;
	private AudioSource nearExpl;
	public AudioClip NearExpl2;
	private AudioSource nearExpl2;

	// Use this for initialization
	void Start ()
	{
		// Publishes the starting cannonball count under CannonBalls so other components can read
		// it.
		PlayerPrefs.SetInt("CannonBalls", character.cannonBalls);
		
		// With no intro targets the intro is skipped, which also lets OnGUI start the background
		// music and show the settings button.
		if(targetsIntro.Length == 0)
			firstIntro = 0;
		
		if(zShipLoc)
			zShipLoc.enabled = false;

		// Static counters keep their values across scene loads, so they are cleared each time this
		// scene starts.
		grappleHook.grappling = 0;

		skeleton.numSkeletonsKilled = 0;

		distOrig = distance;
		heightOrig = height;

		if(initBurned != 0)
			PlayerPrefs.SetInt("Burned", -1);

		// Each assigned clip gets its own AudioSource on this object; an unassigned clip leaves
		// its source null, and later Play calls check the clip or the source first.
		if (BackgroundMusic)
		{
			backgroundMusic = gameObject.AddComponent<AudioSource>();
			backgroundMusic.loop = true;
			backgroundMusic.playOnAwake = true;
			backgroundMusic.clip = BackgroundMusic;
			backgroundMusic.volume = .8f;
		}
		
		if (BackgroundMusic2)
		{
			backgroundMusic2 = gameObject.AddComponent<AudioSource>();
			backgroundMusic2.loop = false;
			backgroundMusic2.playOnAwake = true;
			backgroundMusic2.clip = BackgroundMusic2;
			backgroundMusic2.volume = .8f;
		}
		
		if (SonicBoom)
		{
			sonicBoom = gameObject.AddComponent<AudioSource>();
			sonicBoom.loop = false;
			sonicBoom.playOnAwake = false;
			sonicBoom.clip = SonicBoom;
			sonicBoom.volume = 1;
		}
		if (NearExpl)
		{
			nearExpl = gameObject.AddComponent<AudioSource>();
			nearExpl.loop = false;
			nearExpl.playOnAwake = false;
			nearExpl.clip = NearExpl;
			nearExpl.volume = 1;
		}
		if (NearExpl2)
		{
			nearExpl2 = gameObject.AddComponent<AudioSource>();
			nearExpl2.loop = false;
			nearExpl2.playOnAwake = false;
			nearExpl2.clip = NearExpl2;
			nearExpl2.volume = 1;
		}
	}
	
	/// <summary>
	/// OnGUI runs for several GUI events each frame, so the one-shot actions below clear their
	/// PlayerPrefs flag or stamp a time on first sight to happen only once.
	/// </summary>
	void OnGUI()
	{
		int i;
		// The button shows the map texture while closed and the ship texture while open; pressing
		// it toggles showMap and nearly freezes game time while the map is open, which also stalls
		// every Time.time timer below.
		if (canShowMap != 0)
		if (GUI.Button(new Rect(0, Screen.height - 96, 96, 96), showMap == 0 ? mapTex : shipTex))
		{
			showMap = showMap == 0 ? 1 : 0;
			if(showMap > 0)
				Time.timeScale = 0.00001f;
			else
				Time.timeScale = 1.0f;
			
			if(zShipLoc)
				zShipLoc.enabled = showMap == 0 ? false : true;
			camera.orthographic = showMap == 0 ? false : true;
			// Opening or closing the map resets the zoom (size 200, mapZoom 0).
			camera.orthographicSize = 200;
			mapZoom = 0;

			// Every cover is hidden first, then shown again only when the map is being opened and
			// at least one map piece is owned.
			for(i=0; i<mapCover.Length; ++i)
			{
				mapCover[i].renderer.enabled = false;
				if(character.mapPieces >= 1 && showMap > 0)
					mapCover[i].renderer.enabled = true;
			}
			
			// Clearing the pan makes the map open centred on the ship.
			drag = Vector3.zero;
		}
		
		if(showMap > 0)
		{
			if(zShipLoc)
			{
				// zShipLoc is a GUITexture placed in viewport units, so the ship's pixel position
				// is divided by the screen size; a ship at x 480 on a 960-wide screen lands at
				// 0.5.
				Vector2 pos = Camera.main.WorldToScreenPoint(target.position);
				
				float newx = pos.x / Screen.width;
				Vector3 locPos = zShipLoc.transform.position;
				locPos.x = newx;
				zShipLoc.transform.position = locPos;
				float newy = pos.y / Screen.height;
				locPos = zShipLoc.transform.position;
				locPos.y = newy;
				zShipLoc.transform.position = locPos;
				
				// This ranges from -0.5 to 1.5, so the red channel clamps at both ends and the
				// marker pulses slowly with a period of about 31 seconds. Real time is used because
				// the open map nearly stops Time.time.
				float redValue = 0.5f + 1 * Mathf.Sin(Time.realtimeSinceStartup * 0.2f);
				Color col = zShipLoc.color;
				col.r = redValue;
				zShipLoc.color = col;
			}
			
			GUI.Label(new Rect( Screen.width/2-100, 10, 200, 60), "Map View", style);
			if (GUI.Button(new Rect(0, Screen.height/2, 80, 80), "+"))
			{
				if(mapZoom < 10)
				{
					// mapZoom changes first and the size is set from it, so each press shows its
					// own step; at mapZoom 10 the smallest size is 200 - 10*9 = 110, and at -20
					// the largest is 200 + 20*9 = 380.
					mapZoom += 1;
					camera.orthographicSize = 200 - mapZoom*9;
				}
			}
			if (GUI.Button(new Rect(0, Screen.height/2-80, 80, 80), "-"))
			{
				if(mapZoom > -20)
				{
					mapZoom -= 1;
					camera.orthographicSize = 200 - mapZoom*9;
				}
			}

			Vector2 size = new Vector2();
			// descriptions and textTargets are read by the same index, so textTargets needs at
			// least as many entries.
			for(i=0; i<descriptions.Length; ++i)
			{
				// Labels 0 and 3 appear only once two map pieces are owned.
				if(i == 0 && character.mapPieces < 2)
					continue;
				if(i == 3 && character.mapPieces < 2)
					continue;
				
				size.x = 310;
				size.y = 70;
				
				Vector2 pos = camera.WorldToScreenPoint(textTargets[i].position);
				// WorldToScreenPoint counts y from the bottom and GUI from the top, so y is
				// flipped before centring the 310 by 70 label.
				pos.y = Screen.height - pos.y;

				GUI.Label(new Rect( pos.x - size.x*.5f, pos.y-size.y*.5f, size.x, size.y), descriptions[i], style2);
			}
		}
		
		// grappledTime is stamped on the first frame grappling is seen; the banner appears 3
		// seconds later.
		if(grappleHook.grappling > 0)
		if(grappledTime < 0)
			grappledTime = Time.time;
		if(grappleHook.grappling > 0)
		if(Time.time > grappledTime + 3.0f)
		{
			string text = "Grappling Hooks!";
			
			Vector2 size = new Vector2();
			size.x = 320;
			size.y = 60;
			Vector2 pos = new Vector2();
			pos.x = Screen.width/2;
			pos.y = Screen.height*0.9f;
			
			GUI.Label(new Rect( pos.x - size.x*.5f, pos.y, size.x, size.y), text, style2);
		}
		
		// The overboard hint needs the player alive, so it gives way to the game over text below.
		if(character.canGoOverboardTime > 0 && character.health >= 1)
		{
			string text = "Fallen overboard!";
			
			Vector2 size = new Vector2();
			size.x = 300;
			size.y = 60;
			Vector2 pos = new Vector2();
			pos.x = Screen.width/2;
			pos.y = Screen.height*0.35f;
			
			GUI.Label(new Rect( pos.x - size.x*.5f, pos.y, size.x, size.y), text, style2);
			
			text = "Climb ladder.";
			
			size = new Vector2();
			size.x = 240;
			size.y = 60;
			pos = new Vector2();
			pos.x = Screen.width/2;
			pos.y = Screen.height*0.45f;
			
			GUI.Label(new Rect( pos.x - size.x*.5f, pos.y, size.x, size.y), text, style2);
		}	
		
		// Health below 1 shows game over with a button that reloads the dock scene.
		if(character.health < 1)
		{
			string text = "Health failed!";
			
			Vector2 size = new Vector2();
			size.x = 300;
			size.y = 60;
			Vector2 pos = new Vector2();
			pos.x = Screen.width/2;
			pos.y = Screen.height*0.3f;
			
			GUI.Label(new Rect( pos.x - size.x*.5f, pos.y, size.x, size.y), text, style2);
			
			
			text = "Game over. Restart?";
			
			size = new Vector2();
			size.x = 440;
			size.y = 60;
			pos = new Vector2();
			pos.x = Screen.width/2;
			pos.y = Screen.height*0.5f;
			
			if(GUI.Button(new Rect( pos.x - size.x*.5f, pos.y, size.x, size.y), text, style2))
				Application.LoadLevel("Ship Game Dock");
		}	
		
		// foundTreasure 1 is the empty chest: its message starts on first sight, stamping
		// foundTreasureTime1, and stays 6 seconds.
		if(chestAnimation.foundTreasure == 1)
		if(Time.time < foundTreasureTime1+6.0f || foundTreasureTime1 < -0.1f)
		{
			if(foundTreasureTime1 < -0.1f)
				foundTreasureTime1 = Time.time;
			
			string text = "Empty Treasure Chest.";
			
			Vector2 size = new Vector2();
			size.x = 400;
			size.y = 60;
			Vector2 pos = new Vector2();
			pos.x = Screen.width/2;
			pos.y = Screen.height*0.9f;
			
			GUI.Label(new Rect( pos.x - size.x*.5f, pos.y, size.x, size.y), text, style2);
		}
		
		// foundTreasure 2 is the real treasure: its message stays 18 seconds, and from 8 seconds
		// on the win text, the second music track and a restart button are added.
		if(chestAnimation.foundTreasure == 2)
		if(Time.time < foundTreasureTime2+18.0f || foundTreasureTime2 < -0.1f)
		{
			if(foundTreasureTime2 < -0.1f)
				foundTreasureTime2 = Time.time;
			
			string text = "Treasure Found!";
			
			Vector2 size = new Vector2();
			size.x = 320;
			size.y = 60;
			Vector2 pos = new Vector2();
			pos.x = Screen.width/2;
			pos.y = Screen.height*0.9f;
			
			GUI.Label(new Rect( pos.x - size.x*.5f, pos.y, size.x, size.y), text, style2);

			if(Time.time > foundTreasureTime2+8.0f)
			{
				if (BackgroundMusic2 && !backgroundMusic2.isPlaying)
					backgroundMusic2.Play();
				
				text = "Congratulations, you win!";
				
				size = new Vector2();
				size.x = 460;
				size.y = 90;
				pos = new Vector2();
				pos.x = Screen.width/2;
				pos.y = Screen.height*0.5f;
			
				GUI.Label(new Rect( pos.x - size.x*.5f, pos.y, size.x, size.y), text, style2);
				
				if(Time.time > foundTreasureTime2+8.0f)
				{
					text = "Restart?";
					
					size = new Vector2();
					size.x = 250;
					size.y = 90;
					pos = new Vector2();
					pos.x = Screen.width/2;
					pos.y = Screen.height*0.7f;
				
					if(GUI.Button(new Rect( pos.x - size.x*.5f, pos.y, size.x, size.y), text, style2))
					{
						// Restart wipes all saved prefs and puts the static character stats back
						// to their starting values before reloading the dock scene.
						PlayerPrefs.DeleteAll();
						character.gold = 300;
						character.cannon = 2;
						character.cannonBalls = 20;
						character.weapons = 0;
						character.mapPieces = 0;
						character.health = 100;
						Application.LoadLevel("Ship Game Dock");
					}
				}
			}
		}

		// Five or more skeleton kills start a sequence timed from numKilledTime: kill message 0 to
		// 7 s, small treasure 5 to 10 s, map piece 8 to 12 s, then a scene change at 14 s;
		// LateUpdate frames close-ups in the same windows.
		if(skeleton.numSkeletonsKilled >= 5)
		{
			// The reward of 2200 gold and one map piece is given once, on the frame that stamps
			// numKilledTime.
			if(numKilledTime < -0.1f)
			{
				character.gold += 2000 + 200;
				character.mapPieces++;
				numKilledTime = Time.time;
			}
			
			if(Time.time < numKilledTime+7.0f)
			{
				string text = "All zombie skeletons killed!";
				
				Vector2 size = new Vector2();
				size.x = 460;
				size.y = 60;
				Vector2 pos = new Vector2();
				pos.x = Screen.width/2;
				pos.y = Screen.height * 0.9f;
				
				GUI.Label(new Rect( pos.x - size.x*.5f, pos.y, size.x, size.y), text, style2);
			}
			
			if(Time.time > numKilledTime+5.0f && Time.time < numKilledTime+10.0f)
			{
				// chestAnimation2.timeToOpen is set on each GUI call within the 5 to 10 s window.
				chestAnimation2.timeToOpen = 1;
				string text = "Small treasure found!";
				
				Vector2 size = new Vector2();
				size.x = 360;
				size.y = 60;
				Vector2 pos = new Vector2();
				pos.x = Screen.width/2;
				pos.y = Screen.height * 0.75f;
				
				GUI.Label(new Rect( pos.x - size.x*.5f, pos.y, size.x, size.y), text, style2);
			}
			
			if(Time.time > numKilledTime+8.0f && Time.time < numKilledTime+12.0f)
			{
				string text = "Piece of map found!";
				
				Vector2 size = new Vector2();
				size.x = 360;
				size.y = 60;
				Vector2 pos = new Vector2();
				pos.x = Screen.width/2;
				pos.y = Screen.height * 0.9f;
				
				GUI.Label(new Rect( pos.x - size.x*.5f, pos.y, size.x, size.y), text, style2);
			}
			
			if(Time.time > numKilledTime+14.0f)
			{
				// The counter is cleared before loading so the sequence does not start again in
				// the next scene.
				skeleton.numSkeletonsKilled = 0;
				Application.LoadLevel("Ship Game Standalone");
			}
		}
		
		// Fired is set elsewhere for each cannon shot; here it is consumed by using up one ball,
		// saving the new count and resetting the flag so the shot is counted once.
		if(PlayerPrefs.HasKey("Fired") && PlayerPrefs.GetInt("Fired") > 0)
		{
			character.cannonBalls--;
			PlayerPrefs.SetInt("CannonBalls", character.cannonBalls);
			PlayerPrefs.SetInt("Fired", 0);
			if(sonicBoom)
				sonicBoom.Play();
		}

		// soundHit is cleared whenever it is set, provided the sonic boom source exists.
		if(sonicBoom)
		if(character.soundHit != 0)
			character.soundHit = 0;
		
		// Destroyed 1 and 2 pick the first or second explosion sound; either way the flag is reset
		// to 0 so the sound plays once.
		if(PlayerPrefs.HasKey("Destroyed") && PlayerPrefs.GetInt("Destroyed") == 1)
		{
			PlayerPrefs.SetInt("Destroyed", 0);
			if(nearExpl)
				nearExpl.Play();
		}
		
		if(PlayerPrefs.HasKey("Destroyed") && PlayerPrefs.GetInt("Destroyed") == 2)
		{
			PlayerPrefs.SetInt("Destroyed", 0);
			if(nearExpl2)
				nearExpl2.Play();
		}

		Vector2 size2 = new Vector2();
		Vector2 pos2 = new Vector2();
	
		// The cannonball counter sits top left and is hidden in map view.
		if(cannonballsTex && showMap == 0)
		{
			size2.x = 60;
			size2.y = 60;
			GUI.Label(new Rect( 0, 0, size2.x, size2.y), cannonballsTex);
			
			string text;
			text = " " + character.cannonBalls;

			size2.x = 60;
			size2.y = 60;
			pos2.x = 54;
			pos2.y = 10;
			GUI.Label(new Rect( pos2.x, pos2.y, size2.x, size2.y), text, style);
		}
		
		
		// Background music is played whenever it is not already playing, but only once the intro
		// is over.
		if(firstIntro == 0)
		if(backgroundMusic)
		if(!backgroundMusic.isPlaying)
			backgroundMusic.Play();
		

		if(firstIntro == 0)
		if(showMap == 0)
		if(GUI.Button(new Rect(Screen.width - 70, Screen.height - 70, 70, 70), settingsTex))
		{
			// The settings button toggles the help panel and slows game time the same way the map
			// does; it is hidden during the intro and in map view.
			showHelp = showHelp == 0 ? 1 : 0;
			Time.timeScale = showHelp == 0 ? 1.0f : 0.00001f;
		}

		if(showHelp > 0)
		{
			// Help content sits inside a group offset by 20,70, so the label positions below are
			// relative to that corner.
			GUI.BeginGroup(new Rect(20, 70, Screen.width-40, Screen.height-70));
			
			GUI.Box(new Rect(0, 0, Screen.width - 40, Screen.height-160), string.Empty );
			
			Vector2 size = new Vector2();
			size.x = 360;
			size.y = 60;
			string text = "INSTRUCTIONS";
			Vector2 pos = new Vector2();
			pos.x = (Screen.width/2) - (40) - (140);
			pos.y = 3;
			GUI.Label(new Rect (pos.x, pos.y, size.x, size.y), text, style);
			

			
			text = "Two finger tap :";
			pos.x = 10;
			pos.y = 50;
			GUI.Label(new Rect (pos.x, pos.y, size.x, size.y), text, style);


			text = "Fire Cannon.";
			pos.x = 60;
			pos.y = 100;
			GUI.Label(new Rect (pos.x, pos.y, size.x, size.y), text, style);
			
			text = "Swing sword.";
			pos.x = 60;
			pos.y = 140;
			GUI.Label(new Rect (pos.x, pos.y, size.x, size.y), text, style);
			
			text = "Tilt to steer ship.";
			pos.x = 10;
			pos.y = 230;
			GUI.Label(new Rect (pos.x, pos.y, size.x, size.y), text, style);
			

			text = "Finger drag :";
			pos.x = (Screen.width/2) - (20);
			pos.y = 80;
			GUI.Label(new Rect (pos.x, pos.y, size.x, size.y), text, style);
			
			text = "Steer character.";
			pos.x = (Screen.width/2) - (20) + 50;
			pos.y = 130;
			GUI.Label(new Rect (pos.x, pos.y, size.x, size.y), text, style);
			
			text = "Change view on ship.";
			pos.x = (Screen.width/2) - (20) + 50;
			pos.y = 170;
			GUI.Label(new Rect (pos.x, pos.y, size.x, size.y), text, style);

			
			GUI.EndGroup();
		}
		
		
		// Story panel for intro stage 3 and up. timeDiff grows 200 pixels per second and serves as
		// the label width, so each line is revealed left to right: the first over 2 s, the second
		// from 2 s, the third from 4 s, and at 8.5 s (1700) firstIntro drops to 0, ending the
		// intro.
		if(firstIntro >= 3)
		{
			if(firstIntroTime < -1)
				firstIntroTime = Time.time;
			
			float timeDiff = Time.time - firstIntroTime;
			timeDiff *= 200.0f;
			
			GUI.BeginGroup(new Rect(20, 70, Screen.width-40, Screen.height-70));
			
			
			GUI.Box(new Rect(0, 0, Screen.width - 40, Screen.height-100), string.Empty );
			
			Vector2 size = new Vector2();
			size.x = 400;
			size.y = 60;
			string text = "Find pieces of a map";
			Vector2 pos = new Vector2();
			pos.x = (Screen.width/2) - (200);
			pos.y = 50;
			GUI.Label(new Rect (pos.x, pos.y, timeDiff, size.y), text, style3);
			
			if(timeDiff > 400)
			{
				text = "to treasure.";
				pos.x = (Screen.width/2) - (140);
				pos.y = 110;
				GUI.Label(new Rect (pos.x, pos.y, timeDiff-400, size.y), text, style3);
			}
			
			if(timeDiff > 800)
			{
				text = "X marks the spot.";
				pos.x = (Screen.width/2) - (180);
				pos.y = 200;
				GUI.Label(new Rect (pos.x, pos.y, timeDiff-800, size.y), text, style3);
			}
			
			if(timeDiff > 1700)
			{
				firstIntro = 0;
			}

			GUI.EndGroup();
		}
	}

	// Update is called once per frame
	void LateUpdate () {
		
		// Map mode: the camera hangs 100 units above the ship, shifted by the pan, looking
		// straight down.
		if(showMap > 0)
		{
			if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
			{
				int fingerCount = Input.touchCount;
				
				for(int i=0; i<fingerCount; ++i)
				{		
					Touch touch = Input.GetTouch(i);
					if(touch.phase == TouchPhase.Moved)
					{
						// Finger movement is subtracted, so the camera moves opposite to the
						// finger and the map appears to follow it.
						drag.x -= touch.deltaPosition.x;
						drag.y -= touch.deltaPosition.y;
					}
				}
			}
			else
			{
				if (Input.GetMouseButtonDown(0))
				{
					// The last cursor position is captured only on a fresh press, so dragging
					// starts from where the button went down.
					if(down == 0)
					{
						mouseLastx = (int)Input.mousePosition.x;
						mouseLasty = (int)Input.mousePosition.y;
					}
					down = 1;
				}
				if(Input.GetMouseButtonUp(0))
					down = 0;
				
				if(down > 0)
				{
					drag.x -= (Input.mousePosition.x - mouseLastx);
					drag.y -= (Input.mousePosition.y - mouseLasty);
					
					mouseLastx = (int)Input.mousePosition.x;
					mouseLasty = (int)Input.mousePosition.y;				
				}
			}

			// The clamp keeps the pan within 10000 pixels, which at 0.22 is 2200 world units from
			// the ship on each axis.
			if(drag.x > 10000)
				drag.x = 10000;
			if(drag.x < -10000)
				drag.x = -10000;
			if(drag.y > 10000)
				drag.y = 10000;
			if(drag.y < -10000)
				drag.y = -10000;

			transform.position = target.position;
			
			Vector3 mapPos = transform.position;
			mapPos.y = 100;
			transform.position = mapPos;
			mapPos = transform.position;
			mapPos.x = transform.position.x + drag.x * 0.22f;
			transform.position = mapPos;
			mapPos = transform.position;
			mapPos.z = transform.position.z + drag.y * 0.22f;
			transform.position = mapPos;
			
			// Looking at a point directly below aims the camera straight down.
			transform.LookAt(transform.position +  -Vector3.up);
		}
		else
		{
			if (!target)
				return;

			int fingerCount = Input.touchCount;

			// With tilt steering on, each horizontal touch move of more than one pixel turns the
			// view by -10.5 degrees per pixel per second; a 20 pixel move at deltaTime 0.016 adds
			// -3.36 degrees.
			if(PlayerPrefs.HasKey("TiltSteer") && PlayerPrefs.GetInt("TiltSteer") == 1 && showMap == 0)
			for(int i=0; i<fingerCount; ++i)
			{		
				Touch touch = Input.GetTouch(i);
				int deltaX = (int)touch.deltaPosition.x;
				if(deltaX < -1 || deltaX > 1)
					angle += -10.5f*deltaX*Time.deltaTime;
					
				// Any touch keeps startAngleTime current, postponing the decay of angle.
				startAngleTime = Time.time;
			}
			
			if(showMap == 0)
			if(Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
			if(PlayerPrefs.HasKey("TiltSteer") && PlayerPrefs.GetInt("TiltSteer") == 1)
			{		
				// On platforms other than Android and iPhone the mouse repeats the touch steering,
				// using the cursor's x change since the last frame.
				if(Input.GetMouseButtonDown(0) && down == 0)
				{
					mouseLastx = (int)Input.mousePosition.x;
					mouseLasty = (int)Input.mousePosition.y;
					down = 1;
				}
				if(Input.GetMouseButtonUp(0))
					down = 0;
				
				if(down > 0)
				{
					int x = (int)(Input.mousePosition.x - mouseLastx);
					
					if(x < -1 || x > 1)
						angle += -10.5f*x*Time.deltaTime;
					
					startAngleTime = Time.time;
							
					mouseLastx = (int)Input.mousePosition.x;
					mouseLasty = (int)Input.mousePosition.y;
				}
			}

			// A click, or the first newly begun touch of a frame, advances the intro stage by one,
			// up to 4.
			if(firstIntro > 0)
			if(Input.GetMouseButtonDown(0))
			if(firstIntro < 4)
				firstIntro++;
			
			if(firstIntro > 0)
			for(int i=0; i<fingerCount; ++i)
			{		
				Touch touch = Input.GetTouch(i);
				if(touch.phase == TouchPhase.Began)
				{
					if(firstIntro < 4)
						firstIntro++;
					break;				
				}
			}

			// The intro runs while firstIntro is set and there are intro targets; otherwise the
			// camera follows.
			if(firstIntro > 0 && targetsIntro.Length > 0)
			{
				if (BackgroundMusic2 && !backgroundMusic2.isPlaying)
					backgroundMusic2.Play();
				
				if(lastIntroUpdate < -1)
					lastIntroUpdate = Time.time;
				
				// Every 8 seconds the intro moves to the next target, stopping at the last one.
				if(Time.time > lastIntroUpdate + 8.0f)
				{
					if(firstIntro < targetsIntro.Length)
					{
						lastIntroUpdate = Time.time;
						firstIntro++;
					}
				}
				
				transform.position = targetsIntro[firstIntro-1].position;
				
				// The camera sits dist behind and introHeight above the current intro target,
				// closer at stage 2.
				float dist = 0.9f;
				float introHeight = 0.3f;
				
				if(firstIntro == 2)
				{
					dist = 0.7f;
					introHeight = 0.2f;
				}
				Vector3 introPos = transform.position;
				introPos.y = transform.position.y + introHeight;
				transform.position = introPos;
				
				
				float currentRotationAngle = transform.eulerAngles.y;
				// Lerping toward the current yaw plus 5 degrees by rotationDamping*deltaTime makes
				// a slow steady orbit; with 3 and 0.016 that is 0.24 degrees per frame.
				currentRotationAngle = Mathf.LerpAngle (currentRotationAngle, currentRotationAngle + 5.0f, rotationDamping * Time.deltaTime);
				// Convert the angle into a rotation
				Quaternion currentRotation = Quaternion.Euler (0, currentRotationAngle, 0);
				// Set the position using the distance
				
				transform.position = transform.position - currentRotation * Vector3.forward * dist;
				transform.LookAt(targetsIntro[firstIntro-1].position);
				
			}
			else
			{
			
			// Without steering input for 2 seconds angle shrinks 5% per frame, so at 60 frames per
			// second it halves in about 14 frames.
			if(Time.time > startAngleTime + 2f)
				angle *= 0.95f;
			
			Transform tempTarget = target;
			
			// Each event close-up sets closeUp; when none applies, distance and height go back to
			// their saved defaults.
			int closeUp = 0;
			
			// Close-up checks run in order and later ones overwrite earlier settings, so in the 8
			// to 10 s overlap the map target wins over the treasure target.
			if(grappleHook.grappling > 0)
			{
				closeUp = 1;
				distance = 12.0f;
				height = 6.0f;
			}
			
			// The chest close-up lasts 12 seconds from whichever treasure stamp was set.
			if(Time.time < foundTreasureTime1+12.0f || Time.time < foundTreasureTime2+12.0f)
			if(chestAnimation.foundTreasure > 0)
			{
				closeUp = 1;
				distance = 0.4f;
				height = 1.0f;
			}
			
			if(skeleton.numSkeletonsKilled >= 5)
			{
				if(Time.time > numKilledTime+5.0f && Time.time < numKilledTime+10.0f)
				{
					tempTarget = treasureTarget;
					closeUp = 1;
					distance = 0.25f;
					height = 0.2f;
				}
				
				if(Time.time > numKilledTime+8.0f && Time.time < numKilledTime+12.0f)
				{
					closeUp = 1;
					distance = 0.25f;
					height = 0.2f;
					tempTarget = mapTarget;
				}
			}
			
			
			if(closeUp == 0)
			{
				distance = distOrig;
				height = heightOrig;
			}
			
			// Calculate the current rotation angles
			float wantedRotationAngle = target.eulerAngles.y + angle;
			// Yaw and height come from target plus the steering offset, while position centres on
			// tempTarget, so a close-up keeps the ship's heading.
			float wantedHeight = target.position.y + height;
			
			float currentRotationAngle = transform.eulerAngles.y;
			float currentHeight = transform.position.y;
			
			// Damp the rotation around the y-axis
			currentRotationAngle = Mathf.LerpAngle (currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);
			
			// Damp the height
			currentHeight = Mathf.Lerp (currentHeight, wantedHeight, heightDamping * Time.deltaTime);
			
			// Convert the angle into a rotation
			Quaternion currentRotation = Quaternion.Euler (0, currentRotationAngle, 0);
			
			// Set the position using the distance
			transform.position = tempTarget.position;
			
			transform.position = transform.position - currentRotation * Vector3.forward * distance;
		    
			// Set the height of the camera
			Vector3 followPos = transform.position;
			// Height is set outright after the distance offset, replacing whatever y the offset
			// produced.
			followPos.y = currentHeight;
			transform.position = followPos;
		   
			// Always look at the target
			transform.LookAt (tempTarget);
			
			}
		}
	}
}
