/*
 * Drives one dinosaur as the input-driven player, an AI attacker or an AI prey, chosen each frame
 * from playerId, gPlayerId, amAttacker and leadDino. Static fields shared by every instance hold
 * game-wide state: the player's energy, per-id died and hiding flags in gDied and gHiding, and
 * one-shot signals such as gEat, gRoar and gRunAway. Start resets that shared state on the
 * instance with playerId 0 and sizes both flag arrays to 20. Update calls HandleInput for the
 * player, then moves each dino, switches its animations and tests for kills. OnGUI shows the
 * steering hints and the timed thought bubbles on the player's instance only.
 */
using UnityEngine;

[System.Serializable][RequireComponent(typeof(CharacterController))]
public class dino : MonoBehaviour {
/// <summary>
/// Energy of whichever dino is the player, kept within 0..100: Update drains it and adds 10 per
/// handled eat, and death or pause sets it to 0.
/// </summary>
public static float gPlayerEnergy = 100;
public float gPlayerEnergyLoc = 100;//copy of gPlayerEnergy when this dino is the player
/// <summary>
/// Id of the dino that takes input and shows the HUD; each instance compares its own playerId with
/// this.
/// </summary>
public static int gPlayerId;
public static int gPlayerEnergyCaused;
/// <summary>
/// Died flags (0 or 1) read by playerId and by prey or attacker array index; Start sizes the array
/// to 20, so those indices must stay below 20.
/// </summary>
public static UnityScript.Lang.Array gDied = new UnityScript.Lang.Array();
/// <summary>
/// Set when an AI attacker has stayed near prey too long; while set, it flees until 7 seconds after
/// runAwayAttackerTime.
/// </summary>
public int runAwayAttacker;
public float runAwayAttackerTime;
/// <summary>
/// Last time the nearest prey was far away; the run-away timer counts from here.
/// </summary>
public float preyTime;
public int gHintsStartLoc;
public int hidingLoc;
public static int gFlipDir;
/// <summary>
/// Nonzero selects drag-to-steer input in HandleInput and the steerTexGui hint; zero selects tilt
/// or keyboard input and steerTexGui2.
/// </summary>
public static int gThumbWheel;
public static int gThumbWheelDown;
/// <summary>
/// Update acts only on the value 1 and then sets it to 2, so each eat request is handled once.
/// </summary>
public static int gEat;
public static int gRoar;
public static int gFlying;
public int amAttacker;
public Transform[] hidingPlaces;
public Transform[] prey;
public Transform leadDino;
public float leadDinoTime;

/// <summary>
/// -1 means nothing chosen yet; the leaderless attacker branch picks a hiding place on first use
/// and then keeps its prey target.
/// </summary>
public int hidingPlaceCurrent = -1;
public int preyTargetCurrent = -1;
public static UnityScript.Lang.Array gHiding = new UnityScript.Lang.Array();
public Transform[] attackerXform;
public Transform[] defenderXformTarget;
public int beingAttacked;
/// <summary>
/// Counts frames spent under attack; it drives the attackStr animation once it passes 10000.
/// </summary>
public int beingAttackedIter;
public static int gHintsStart;
public string attackStr="attack";
public string eatStr="bite";
public int eating;
public int died;
public float diedTime = 0;
public float startTime = 0;
public float thoughtBubblesTime = 0;
public float thoughtBubblesHidingTime = 0;
public int thumbWheelLast;
/// <summary>
/// Set once a defending dino is within 6 units of its nearer formation point; it then holds that
/// spot.
/// </summary>
public bool lockedInFormation;
/// <summary>
/// Point behind the dino used in the kill tests; behindx, if assigned, is moved there to show it.
/// </summary>
public Vector3 behind;
public Transform behindx;
public int diedEnabled;
public static int gRunAway;
public static float gRunAwayTime;
/// <summary>
/// Start replaces every slot with the scene object named p0, p1 and so on, so only the array length
/// set here matters.
/// </summary>
public Transform[] path;
public int pathIdx;
/// <summary>
/// Added to the 3.1 cruise speed, giving each prey a path speed between 3.2 and 4.5.
/// </summary>
public float myRandSpeed;
public int playerId;
/// <summary>
/// Nonzero for a model that faces backwards: Start turns it 180 degrees, and the x and z of each
/// move and most look directions are mirrored.
/// </summary>
public int flipDir;
public int flying;
public int isApato;
public int isPara;
public int isAnky;

public float steer;
public float throttle;
public float ang;
public float steerb;
public float totalThRot;

public float height;
public Vector3 v;
public int level;

public Texture2D steerTex;
public GUITexture steerTexGui;
public GUITexture steerTexGui2;
public GUITexture[] thoughtBubbles;
public GUITexture thoughtBubblesHiding;

    /// <summary>
    /// Dead-band filter: the result stays at mid while val is within wid of it, and otherwise
    /// trails val by exactly wid. Example: mid 10 and wid 1 give 10 for val 9..11, 11 for val 12
    /// and 7 for val 6.
    /// </summary>
    public virtual float fHysterFilter(float mid, float val, float wid)
    {
	float ret = mid;
	if (val < (mid-wid))
		ret -= mid - wid - val;
	else if (val > (mid + wid))
		ret += val - mid - wid;
	return ret;
    }

public float a;
public float b;
public float tilt1;
public float tilt2;
public float totala;
public float totalb;
public float speed;
public int damage;
public Vector3 move = Vector3.zero;
public int down;
public int mouseLastx;
public int mouseLasty;


	/// <summary>
	/// The instance with playerId 0 resets every shared static, so it must start before the other
	/// dinos read them.
	/// </summary>
	public virtual void Start()
	{
		if (playerId == 0)
		{
			gEat = 0;
			gRoar = 0;
			gHintsStart = 0;
			gRunAway = 0;
			gPlayerEnergy = 100;
			gPlayerEnergyCaused = 0;
			// Setting length grows both UnityScript arrays to 20 slots; the loop then zeroes both,
			// since they share that length.
			gDied.length = 20;
			gHiding.length = 20;
			for (int i = 0; i < gDied.length; i++)
			{
				gDied[i] = 0;
				gHiding[i] = 0;
			}
		}
		startTime = Time.time;
		thoughtBubblesTime = Time.time;
		// Puts the hiding-bubble window far in the past, so that bubble stays hidden until
		// checkHiding stamps a time.
		thoughtBubblesHidingTime = Time.time - 1000.0f;
		
		if (flying != 0)
		{
			animation.wrapMode = WrapMode.Loop;
			animation.CrossFade("flying",0,PlayMode.StopAll);
		}
		
		if (flipDir != 0)
		{
			Vector3 angles = transform.localEulerAngles;
			angles.y = transform.localEulerAngles.y + 180;
			transform.localEulerAngles = angles;
		}
		if (path.Length != 0) for (int h = 0; h < path.Length; h++) path[h] = GameObject.Find("p" + h).transform;
		myRandSpeed = Random.Range(0.1f, 1.4f);
		// On screens narrower than 700 px these ids get bubbles shrunk to 80% and moved to the
		// inset origin; the last bubble in the array is left unchanged.
		if (playerId == 2 || playerId == 4 || playerId == 5 || playerId == 8 || playerId == 9 || playerId == 6) if (Screen.width < 700)
		{
			for (int i = 0; i < thoughtBubbles.Length-1; i++)
			{
				Rect inset = thoughtBubbles[i].pixelInset;
				inset.x = 0;
				inset.y = 0;
				inset.width = inset.width * 0.8f;
				inset.height = inset.height * 0.8f;
				thoughtBubbles[i].pixelInset = inset;
			}
			if (thoughtBubblesHiding)
			{
				Rect inset = thoughtBubblesHiding.pixelInset;
				inset.x = 0;
				inset.y = 0;
				inset.width = inset.width * 0.8f;
				inset.height = inset.height * 0.8f;
				thoughtBubblesHiding.pixelInset = inset;
			}
		}	
		// The player's two steering hint textures are shrunk to 40% and moved toward the screen
		// origin.
		if (playerId == 0)
		{
			if (steerTexGui)
			{
				Rect inset = steerTexGui.pixelInset;
				inset.x = inset.x * 0.7f;
				inset.y = inset.y * 0.5f;
				inset.width = inset.width * 0.4f;
				inset.height = inset.height * 0.4f;
				steerTexGui.pixelInset = inset;
			}
			if (steerTexGui2)
			{
				Rect inset = steerTexGui2.pixelInset;
				inset.x = inset.x * 0.7f;
				inset.y = inset.y * 0.5f;
				inset.width = inset.width * 0.4f;
				inset.height = inset.height * 0.4f;
				steerTexGui2.pixelInset = inset;
			}
		}
	}
	
	/// <summary>
	/// Runs only on the player's instance; it fades the steering hints in and schedules thought
	/// bubbles from thoughtBubblesTime.
	/// </summary>
	public virtual void OnGUI() 
	{
		if (playerId != gPlayerId) return;
		gPlayerEnergyLoc = gPlayerEnergy;
		Color color;
		// Each change of gThumbWheel restarts the 10-second hint window and makes steerTexGui
		// transparent, so the hint fades in again.
		if (gThumbWheel != 0 && thumbWheelLast == 0) 
		{
			startTime = Time.time;
			color = steerTexGui.color;
			color.a = 0;
			steerTexGui.color = color;
		}
		if (gThumbWheel == 0 && thumbWheelLast != 0) 
		{
			startTime = Time.time;
			color = steerTexGui.color;
			color.a = 0;
			steerTexGui.color = color;
		}
		thumbWheelLast = gThumbWheel;
		if (gThumbWheel != 0)
		{
			if (Time.time < startTime + 10)
			{
				color = steerTexGui.color;
				// Alpha rises by 0.001 per OnGUI call up to 0.4; OnGUI can run several times per
				// frame, so the fade follows GUI events rather than elapsed time.
				color.a += 0.001f;
				steerTexGui.color = color;
				if (steerTexGui.color.a > 0.4f)
				{
					color = steerTexGui.color;
					color.a = 0.4f;
					steerTexGui.color = color;
				}
				steerTexGui.enabled = true;
			}
			else steerTexGui.enabled = false;
		}
		else steerTexGui.enabled = false;
		if (gThumbWheel == 0)
		{
			// During the first second after a change, alpha is held at 0.001, so the fade starts
			// again from near zero.
			if (Time.time < startTime + 1)
			{
				color = steerTexGui2.color;
				color.a = 0.001f;
				steerTexGui2.color = color;
			}
			if (Time.time < startTime + 10)
			{
				color = steerTexGui2.color;
				color.a += 0.001f;
				steerTexGui2.color = color;
				if (steerTexGui2.color.a > 0.4f)
				{
					color = steerTexGui2.color;
					color.a = 0.4f;
					steerTexGui2.color = color;
				}
				steerTexGui2.enabled = true;
			}
			else steerTexGui2.enabled = false;
		}
		else steerTexGui2.enabled = false;
		if (playerId != 4)
		for (int i = 0; i < thoughtBubbles.Length-1; i++)
		{
			// Bubble i shows for 6 seconds starting 11*(i+2) seconds after thoughtBubblesTime: i=0
			// from 22 to 28 s, i=1 from 33 to 39 s. The last entry is left out of this loop;
			// bubble 0's window turns it on for hint values 6 or 12, and any later window turns it
			// off.
			if (Time.time > thoughtBubblesTime + 11*(i+2) && Time.time < thoughtBubblesTime + 11*(i+2) + 6)
			{
				if (i == 0) 
				if (gHintsStart == 6 || gHintsStart == 12) thoughtBubbles[thoughtBubbles.Length-1].enabled = true;
				// Bubble 0 itself appears only for hint values 7, 11 or 14.
				if (i == 0) 
				if (gHintsStart == 7 || gHintsStart == 11 || gHintsStart == 14) thoughtBubbles[i].enabled = true;
				if (i > 0) thoughtBubbles[i].enabled = true;
				if (i > 0) thoughtBubbles[thoughtBubbles.Length-1].enabled = false;
			} 
			else thoughtBubbles[i].enabled = false;
		}
		// For playerId 4 every bubble, the last one included, follows the plain schedule.
		if (playerId == 4)
		{
		for (int i = 0; i < thoughtBubbles.Length; i++)
		{
			if (Time.time > thoughtBubblesTime + 11*(i+2) && Time.time < thoughtBubblesTime + 11*(i+2) + 6) thoughtBubbles[i].enabled = true;
			else thoughtBubbles[i].enabled = false;
		}
		}
		if (thoughtBubblesHiding)
		{
			// The hiding bubble shows for an attacker player only while it is hidden, during the 6
			// seconds after checkHiding last saw it outside cover.
			if (amAttacker != 0 && System.Convert.ToBoolean(gHiding[playerId]))
			{
				if (Time.time > thoughtBubblesHidingTime && Time.time < thoughtBubblesHidingTime + 6) thoughtBubblesHiding.enabled = true;
				else thoughtBubblesHiding.enabled = false;
			}
			else thoughtBubblesHiding.enabled = false;
		}
		// Non-attacker players then get every bubble on the plain schedule, replacing what the
		// first loop set.
		if (amAttacker == 0)
		for (int i = 0; i < thoughtBubbles.Length; i++)
		{
			if (Time.time > thoughtBubblesTime + 11*(i+2) && Time.time < thoughtBubblesTime + 11*(i+2) + 6) thoughtBubbles[i].enabled = true;
			else thoughtBubbles[i].enabled = false;
		}
	}
	
	/// <summary>
	/// Kills this dino when the given attacker is, on the ground plane, within behindZ of a point
	/// behindX units behind it: within 14 of a point 11 back, or within 18 of its own position for
	/// playerId 3. A kill sets both died flags, raises gRoar, starts a global gRunAway period and
	/// plays die once.
	/// </summary>
	public virtual void checkBehind(int closeAttI)
	{
		float behindX = 11;
		float behindZ = 14;
		if (playerId == 3)
		{
			behindX = 0;
			behindZ = 18;
		}
		if (flipDir != 0) behindX = -behindX;
		behind = transform.position - behindX*transform.forward;
		if (behindx) behindx.position = behind;
		Vector3 behindMove = attackerXform[closeAttI].position - behind;
		behindMove.y = 0;
		if (behindMove.magnitude < behindZ)
		{
			animation.CrossFade("die");
			diedTime = Time.time;
			died = 1;
			gDied[playerId] = 1;
			gRoar = 1;
			gRunAway = 1;
			gRunAwayTime = Time.time;
			Debug.Log("died " + playerId);
			foreach (AnimationState state in animation) 
			{
				state.wrapMode = WrapMode.Once;
				state.speed = 1;
			}
		}
	}
	
	/// <summary>
	/// Marks this dino hidden in gHiding when its nearest hiding place is under 35 units away.
	/// While it is outside cover, thoughtBubblesHidingTime keeps being stamped, so the OnGUI window
	/// opens as it enters cover. With no hiding places minDist stays at 100000, and the dino never
	/// counts as hidden.
	/// </summary>
	public virtual void checkHiding()
	{
		float minDist = 100000;
		for (int i = 0; i < hidingPlaces.Length; i++)
		{
			float dist = (transform.position - hidingPlaces[i].position).magnitude;
			if (dist < minDist) minDist = dist;
		}
		if (minDist < 35) gHiding[playerId] = 1;
		else {
			gHiding[playerId] = 0;
			thoughtBubblesHidingTime = Time.time;
		}
		hidingLoc = System.Convert.ToInt32(gHiding[playerId]);		
	}
		
	/// <summary>
	/// Turns touch, mouse, tilt or keyboard input into speed, heading, throttle and the tilt1 and
	/// tilt2 values that Update applies. With drag input, each pixel dragged upward adds 0.04 to
	/// speed and each pixel dragged sideways turns 0.2 degrees; a 50 px upward drag adds 2. Speed
	/// is clamped to 0..15.
	/// </summary>
	public virtual void HandleInput() 
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer ||
			Application.platform == RuntimePlatform.Android)
			if (gThumbWheel != 0)
			{
			int count = Input.touchCount;
			for (int i = 0; i < count; i++)
			{
				Touch touch = Input.GetTouch(i);
				if (touch.phase == TouchPhase.Began)
				{
					mouseLastx = (int)touch.position.x;
					mouseLasty = (int)touch.position.y;
					down = 1;
				}
				if (touch.phase == TouchPhase.Ended)
				{
					down = 0;
					// Lifting the finger trims speed by 2%.
					speed = speed * 0.98f;
				}
				if (touch.phase == TouchPhase.Moved)
				{
					speed -= 0.04f*(mouseLasty-touch.position.y);
					if (playerId == 9)
					{
						if (speed > 15) speed = 15;
					}
					else if (speed > 15) speed = 15;
					if (speed < 0) speed = 0;
					Vector3 angles = transform.eulerAngles;
					angles.y = transform.eulerAngles.y-0.2f*(mouseLastx-touch.position.x);
					transform.eulerAngles = angles;
					mouseLastx = (int)touch.position.x;
					mouseLasty = (int)touch.position.y;
				}
			}
			}
			else 
			{
			// Without the thumb wheel, mobile heading comes from device tilt and only the vertical
			// drag changes speed.
			Vector3 dir = Input.acceleration;
			// remap the device acceleration axis to game acceleration axis
			
			if (Screen.orientation == ScreenOrientation.LandscapeRight)
			{
				dir.x = - dir.x;
				dir.y = -dir.y;
			}
			// Converts acceleration into two angles in degrees, ignoring changes within 1 degree
			// of the current value.
			a = fHysterFilter(a, 180/Mathf.PI*Mathf.Atan2(dir.x, -dir.z), 1);
			b = fHysterFilter(b, 180/Mathf.PI*Mathf.Atan2(dir.y, -dir.z), 1);
			// tilt = 0.5*tilt + angle settles at twice the angle, so 10 degrees of tilt becomes
			// 20.
			tilt1 = 0.5f*tilt1 + 1*(a);
			tilt2 = 0.5f*tilt2 + 1*(b);
			int count = Input.touchCount;
			for (int i = 0; i < count; i++)
			{
				Touch touch = Input.GetTouch(i);
				if (touch.phase == TouchPhase.Began)
				{
					mouseLastx = (int)touch.position.x;
					mouseLasty = (int)touch.position.y;
				}
				if (touch.phase == TouchPhase.Moved)
				{
					speed -= 0.04f*(mouseLasty-touch.position.y);
					if (playerId == 9)
					{
						if (speed > 15) speed = 15;
					}
					else if (speed > 15) speed = 15;
					if (speed < 0) speed = 0;
					mouseLastx = (int)touch.position.x;
					mouseLasty = (int)touch.position.y;
				}
			}
			}
		else if (gThumbWheel != 0)
		{

			// Mouse version of the drag; down records whether the button is held, from press to
			// release.
			if (Input.GetMouseButtonDown (0) && down == 0)
			{
				mouseLastx = (int)Input.mousePosition.x;
				mouseLasty = (int)Input.mousePosition.y;
				down = 1;
			}
			if (Input.GetMouseButtonUp(0))
			{
				down = 0;
				speed = speed * 0.98f;
			}
			if (down != 0)
			{
				speed -= 0.04f*(mouseLasty-Input.mousePosition.y);
				Vector3 angles = transform.eulerAngles;
				angles.y = transform.eulerAngles.y-0.2f*(mouseLastx-Input.mousePosition.x);
				transform.eulerAngles = angles;
				mouseLastx = (int)Input.mousePosition.x;
				mouseLasty = (int)Input.mousePosition.y;
				if (playerId == 9)
				{
					if (speed > 15) speed = 15;
				}
				else if (speed > 15) speed = 15;
				if (speed < 0) speed = 0;
			}
		}
		else {
		// Keyboard: the Vertical axis gives a small throttle, and both axes add into totala and
		// totalb, which pass through a 3-unit dead band into a and b.
		throttle = 0.05f*Input.GetAxis("Vertical");
		
		transform.RotateAround(transform.position, transform.forward, 30 * steer); 
		totala += -Input.GetAxis("Vertical");		
		totalb += -Input.GetAxis("Horizontal");		
		a = fHysterFilter(a, totala, 3);
		b = fHysterFilter(b, totalb, 3);

		// These settle at -a and b, since t = 0.5*t - 0.5*x has its fixed point at -x.
		tilt1 = 0.5f*tilt1 - 0.5f*a;
		tilt2 = 0.5f*tilt2 + 0.5f*b;
		
		}
		// Exposes the held state of the drag to other scripts through the static.
		gThumbWheelDown = down;
	}
		
	public virtual void Update () 
	{
		// While paused, the player's energy is zeroed and nothing moves.
		if (Time.timeScale < 0.0001f)
		{
			if (playerId == gPlayerId) gPlayerEnergy = 0;
			return;
		}
		// A dead prey or player keeps its gDied flag set, plays die once and, 1 second later,
		// crossfades into dief over 2 seconds; it skips all movement.
		if (amAttacker == 0) 
		if (System.Convert.ToBoolean(gDied[playerId]) || died != 0)
		{
			if (playerId == gPlayerId) gPlayerEnergy = 0;
			gDied[playerId] = 1;
			foreach (AnimationState state in animation) 
			{
				// diedEnabled records that die is already playing, so the crossfade below starts
				// only once.
				if (state.enabled && state.name == "die") diedEnabled = 1;
				state.wrapMode = WrapMode.Once;
				state.speed = 1;
			}
			if (diedEnabled == 0)
			{
				animation.CrossFade("die");
				diedEnabled = 1;
				diedTime = Time.time;
				gRoar = 1;
			}
			else if (Time.time > diedTime + 1) animation.CrossFade("dief",2);
			return;
		}
		CharacterController controller = GetComponent<CharacterController>();
		move = Vector3.zero;
		// AI attacker with a leader: it follows leadDino until live prey comes within 100 units.
		if (playerId != gPlayerId && amAttacker != 0 && leadDino)
		{
			move = leadDino.position - transform.position;
			move.y = 0;
			float minDist = 10000;
			int minDistIdx = -1;
			// Finds the nearest live prey; the prey index also serves as its gDied index.
			for (int i = 0; i < prey.Length; i++)
			if (prey[i] && !System.Convert.ToBoolean(gDied[i]))
			{
				float dist = (prey[i].position - transform.position).magnitude;
				if (dist < minDist)
				{
					minDist = dist;
					minDistIdx = i;
				}
			}
			// preyTime holds the last moment the prey was over 40 units away; prey kept under 20
			// units for more than 14 seconds starts a 7-second retreat.
			if (minDist > 40) preyTime = Time.time;
			if (minDist < 20 && Time.time > 14 + preyTime && runAwayAttacker == 0)
			{
				runAwayAttacker = 1;
				runAwayAttackerTime = Time.time;
			}
			// Within 100 units it circles the prey: rotNormal is move turned 90 degrees on the
			// ground plane (its sign flipped unless playerId is 15), blended 95% sideways and 5%
			// inward.
			if (minDist <= 100)
			{
			gHintsStart = 100;
				move = prey[minDistIdx].position - transform.position;
				move.y = 0;
				move = move.normalized;
				Vector3 rotNormal = Vector3.zero;
				rotNormal.x = -move.z;
				rotNormal.z = move.x;
				if (playerId != 15) rotNormal = -rotNormal;
				move = 0.95f*rotNormal + 0.05f*move;
				// Once 15 seconds have passed since leadDinoTime, it heads straight at the prey.
				if (Time.time > 15+leadDinoTime)
				{
					move = prey[minDistIdx].position - transform.position;
					animation.CrossFade("run");
				}
				else animation.CrossFade("run");
				move.y = 0;
				// Steps 0.2 units per frame toward the blended direction.
				move = 0.2f*move.normalized;
				transform.LookAt(transform.position + move);
			} 
			// Beyond 100 units it idles when under 0.1 from the leader, walks at 0.1 and faces the
			// leader's way when under 1, and otherwise runs at 0.2. leadDinoTime is reset here, so
			// the 15-second circling phase counts from entering range.
			if (minDist > 100)
			{
			preyTime = Time.time;
				Quaternion oldRot = transform.rotation;
				leadDinoTime = Time.time;
				if (move.magnitude < 0.1f)
				{
					move = Vector3.zero;
					animation.CrossFade("idle");
				}
				else
				if (move.magnitude < 1)
				{
					animation.CrossFade("walk");
					move = 0.1f*move.normalized;
					transform.LookAt(transform.position + leadDino.forward);
				}
				else
				{
					animation.CrossFade("run");
					move = 0.2f*move.normalized;
					transform.LookAt(transform.position + move);
				}
				Quaternion newRot = transform.rotation;
				// Keeps only 2% of the new facing each frame, which spreads turns over many
				// frames.
				transform.rotation = Quaternion.Slerp(oldRot, newRot, 0.02f);
			}
			// A constant downward step keeps the controller on the ground.
			move.y = -0.1f;
			if (flipDir != 0)
			{
				move.x = -move.x;
				move.z = -move.z;
			}
			if (Time.time > 7 + runAwayAttackerTime) runAwayAttacker = 0;
			if (runAwayAttacker != 0)
			{
				animation.wrapMode = WrapMode.Loop;
				// Retreat reverses the chosen move and faces along it.
				move = -move;
				move.y = move.y - 0.1f;
				transform.LookAt(transform.position + (flipDir == 0 ? move : -move));
				if (playerId != 1) animation.CrossFade("run");
				controller.Move(move);
			}
			else
			{
				if (Application.platform == RuntimePlatform.IPhonePlayer ||
					Application.platform == RuntimePlatform.Android)
				move *= 3;
				controller.Move(move);
				// The height clamp keeps the attacker at or above 0.1.
				if (transform.position.y < 0.1f)
				{
					Vector3 position = transform.position;
					position.y = 0.1f;
					transform.position = position;
				}
			}
		}
		else if (playerId != gPlayerId && amAttacker != 0)
		{
			Quaternion oldRot = transform.rotation;
			if (hidingPlaceCurrent < 0) hidingPlaceCurrent = Mathf.Min(4,Random.Range(0,hidingPlaces.Length));
			move = hidingPlaces[hidingPlaceCurrent].position - transform.position;
			checkHiding();
			float minPreyDist = 90;
			// The search starts at 90, or at the current target's distance, so a new target must
			// be closer than both.
			if (preyTargetCurrent >= 0) minPreyDist = (prey[preyTargetCurrent].position - transform.position).magnitude;
			for (int i = 0; i < prey.Length; i++)
			if (prey[i])
			{
				Vector3 preyMove = prey[i].position - transform.position;
				float preyDist = preyMove.magnitude;
				if (preyDist < minPreyDist)
				{
					minPreyDist = preyDist;
					preyTargetCurrent = i;
				}
			}
			if (preyTargetCurrent >= 0) animation.CrossFade("run");
			if (preyTargetCurrent >= 0) move = prey[preyTargetCurrent].position - transform.position;
			move.y = 0;
			// Within 12 units it stops: it plays eatStr and sets eating when it has a target, and
			// otherwise idles at the hiding place.
			if (move.magnitude < 12)
			{
				if (preyTargetCurrent >= 0) 
				{
					if (!string.IsNullOrEmpty(eatStr)) animation.CrossFade(eatStr);
					if (eating == 0) eating = 1;
				}
				else animation.CrossFade("idle");
				move = Vector3.zero;
			} else {
				move = 0.1f*move.normalized;
				transform.LookAt(transform.position + move);
			}
			move.y = -0.1f;
			if (flipDir != 0)
			{
				move.x = -move.x;
				move.z = -move.z;
			}
			if (minPreyDist > 40) preyTime = Time.time;
			// The same run-away rule as the led attacker, but with a 15-second threshold.
			if (minPreyDist < 20 && Time.time > 15 + preyTime && runAwayAttacker == 0)
			{
				runAwayAttacker = 1;
				runAwayAttackerTime = Time.time;
			}
			if (Time.time > 7 + runAwayAttackerTime) runAwayAttacker = 0;
			if (runAwayAttacker != 0)
			{
				animation.wrapMode = WrapMode.Loop;
				// The retreat goes straight away from the current target at 0.1 units per frame.
				move = 0.1f*(prey[preyTargetCurrent].position-transform.position).normalized;
				move.y = 0;
				move = -move;
				transform.LookAt(transform.position + move);
				move.y = -0.1f;
				if (playerId != 1) animation.CrossFade("run");
			}
			if (Application.platform == RuntimePlatform.IPhonePlayer ||
				Application.platform == RuntimePlatform.Android)
				move *= 3;
			Quaternion newRot = transform.rotation;
			transform.rotation = Quaternion.Slerp(oldRot, newRot, 0.02f);
			controller.Move(move);
			if (transform.position.y < 0.1f)
			{
				Vector3 position = transform.position;
				position.y = 0.1f;
				transform.position = position;
			}
		}
		else {
		if (System.Convert.ToBoolean(gDied[playerId])) died = 1;
		// One point two seconds after the player dies, energy goes to 0 and timeScale to 0, which
		// freezes the game.
		if (playerId == gPlayerId)
		if (died != 0 && Time.time > diedTime + 1.2f)
		{
			gPlayerEnergy = 0;
			Time.timeScale = 0;
		}

		if (died != 0) return;

		float closestAttackerDist = 0;
		Vector3 closestAttackerMove = Vector3.zero;
		int closestAttI = 0;
		// Index of the nearer formation point; it stays 0 unless the formation code chooses one.
		int td = 0;
		if (playerId == gPlayerId)
		{
			HandleInput();
			gFlipDir = flipDir;
			gFlying = flying;
			beingAttacked = 0;
			lockedInFormation = false;
			float oldEnergy = gPlayerEnergy;
			// Drains 0.03 energy per second, about 3333 seconds from full; falling below 0.001
			// kills the player and sets gPlayerEnergyCaused.
			gPlayerEnergy -= 0.03f*Time.deltaTime;
			if (gPlayerEnergy < 0.001f && oldEnergy >= 0.001f)
			{
				animation.CrossFade("die");
				foreach (AnimationState state in animation) 
				{
					state.wrapMode = WrapMode.Once;
					state.speed = 1;
				}
				died = 1;
				gDied[playerId] = 1;
				gPlayerEnergyCaused = 1;
				Debug.Log("pl died " + playerId);
				diedTime = Time.time;
				return;
			}
			// The player dies when any attacker is within 9 units of a point 9 behind it (within
			// 12 of its own position for playerId 3). Unlike checkBehind, this test counts height
			// and starts no die animation or gRunAway.
			for (int i = 0; i < attackerXform.Length; i++) if (attackerXform[i])
			{
			float behindX = 9;
			float behindZ = 9;
			if (playerId == 3)
			{
				behindX = 0;
				behindZ = 12;
			}
			if (flipDir != 0) behindX = -behindX;
			behind = transform.position - behindX*transform.forward;
			if (behindx) behindx.position = behind;
			Vector3 behindMove = attackerXform[i].position - behind;
			float behindDist = behindMove.magnitude;
			if (behindDist < behindZ)
			{
				died = 1;
				gDied[playerId] = 1;
				
				Debug.Log("pl died " + playerId);
				diedTime = Time.time;
			}
			}
			float minDist = 100000;
			int minDistIdx = -1;
			for (int i = 0; i < prey.Length; i++) if (prey[i])				
			{
				Vector3 preyMove = prey[i].position - transform.position;
				preyMove.y = 0;
				float preyDist = preyMove.magnitude;
				if (preyDist < minDist)
				{
					minDist = preyDist;
					minDistIdx = i;
				}
			}
			// Within 140 units, gHintsStart becomes that prey's index, which OnGUI uses to pick
			// bubbles; thoughtBubblesTime is set here only while it is still below 0.001.
			if (minDist < 140) 
			{
				gHintsStart = minDistIdx;
				if (thoughtBubblesTime < 0.001f) thoughtBubblesTime = Time.time;
			}
			else gHintsStart = 0;
			gHintsStartLoc = gHintsStart;
			// Ends the global run-away 7 seconds after it started.
			if (Time.time > 7 + gRunAwayTime) gRunAway = 0;
			// An attacker player eats only when gEat is 1, the nearest prey is dead and that prey
			// is under 25 units away; each eat adds 10 energy, capped at 100, and sets gEat to 2.
			if (amAttacker != 0 && gEat == 1 && System.Convert.ToBoolean(gDied[minDistIdx]) && minDist < 25)
			{
				gEat = 2;
				animation.CrossFade("bite");
				gPlayerEnergy += 10;
				if (gPlayerEnergy > 100) gPlayerEnergy = 100;
			}
			// A prey player eats as soon as gEat is 1.
			if (amAttacker == 0 && gEat == 1)
			{
				gEat = 2;
				animation.CrossFade(eatStr);
				gPlayerEnergy += 10;
				if (gPlayerEnergy > 100) gPlayerEnergy = 100;
			}
			checkHiding();
		}
		else
		{
			tilt1 = 0;
			tilt2 = 0;
			closestAttackerDist = 100000;
			closestAttackerMove = Vector3.zero;
			closestAttI = -1;
			// Finds the nearest attacker whose gHiding entry, read at its array index, is clear.
			// closestAttackerDist keeps the nearest distance even past 150, but closestAttI, the
			// move and beingAttacked are set only within 150. Within that range the dino eases 2%
			// toward facing the attacker if it has no formation or is locked.
			for (int i = 0; i < attackerXform.Length; i++)
			if (attackerXform[i] && !System.Convert.ToBoolean(gHiding[i]))
			{
				Vector3 attackerMove = attackerXform[i].position - transform.position;
				attackerMove.y = 0;
				if (attackerMove.magnitude < closestAttackerDist)
				{
					closestAttackerDist = attackerMove.magnitude;
					if (attackerMove.magnitude < 150)
					{
						closestAttI = i;
						closestAttackerMove = attackerMove;
					
						Quaternion oldRot = transform.rotation;
						if (defenderXformTarget.Length == 0 || lockedInFormation) transform.LookAt(flipDir == 0 ? transform.position + attackerMove : transform.position - attackerMove);
						beingAttacked = 1;
						Quaternion newRot = transform.rotation;
						transform.rotation = Quaternion.Slerp(oldRot, newRot, 0.02f);
					}
				}
			}
			// During a global run-away, each prey flees its nearest attacker at 0.1 units per
			// frame, with a zero move if none is within 150. It then runs the kill test and skips
			// the rest of the frame.
			if (gRunAway != 0)
			{
				animation.wrapMode = WrapMode.Loop;
				move = -closestAttackerMove;
				move.y = 0;
				move = 0.1f*move.normalized;
				transform.LookAt(transform.position + (flipDir == 0 ? move : -move));
				move.y = move.y - 0.1f;
				if (playerId != 1 && playerId != 4) animation.CrossFade("run");
				controller.Move(move);
				if (transform.position.y < 0.01f)
				{
					Vector3 position = transform.position;
					position.y = 0.01f;
					transform.position = position;
				}
				if (closestAttI >= 0) checkBehind(closestAttI);
				return;
			}
			// This branch does not clear beingAttacked first, so the flag drops only when the
			// nearest attacker is beyond 150; that also resets the idle animation and the counter.
			if (beingAttacked != 0 && closestAttackerDist > 150)
			{
				beingAttacked = 0;
				animation.wrapMode = WrapMode.Loop;
				animation.CrossFade("idle",0);
				beingAttackedIter = 0;
			}
			if (beingAttacked != 0) beingAttackedIter += 1;
			if (beingAttacked != 0 && defenderXformTarget.Length == 0) speed = 0;
			// Unthreatened prey cruise along the path, moving to the next waypoint within 15 units
			// and wrapping to the first.
			if (beingAttacked == 0)
			{
				lockedInFormation = false;
				speed = 3.1f + myRandSpeed;
				if (path != null && path.Length != 0)
				{
					Quaternion oldRot = transform.rotation;
					Vector3 pathPos = path[pathIdx].position;
					pathPos.y = transform.position.y;
					Vector3 pathMove = pathPos - transform.position;
					transform.LookAt(transform.position + (flipDir == 0 ? pathMove : -pathMove));
					if ((pathPos - transform.position).magnitude < 15)
					{
						pathIdx += 1;
						if (pathIdx >= path.Length) pathIdx = 0;
					}
					Quaternion newRot = transform.rotation;
					transform.rotation = Quaternion.Slerp(oldRot, newRot, 0.02f);
				}
			}
			else if (defenderXformTarget.Length != 0 && beingAttacked != 0)
			{
				Quaternion oldRot = transform.rotation;
				float dist0 = (transform.position - defenderXformTarget[0].position).magnitude;
				float dist1 = (transform.position - defenderXformTarget[1].position).magnitude;
				if (dist0 < dist1) td = 0;
				else td = 1;
				Vector3 defenderMove = defenderXformTarget[td].position - transform.position;
				defenderMove.y = 0;
				Vector3 defenderPoint = defenderXformTarget[td].position;
				defenderPoint.y = transform.position.y;
				defenderXformTarget[td].position = defenderPoint;
				
				if (defenderMove.magnitude < 6) lockedInFormation = true;
				if (!lockedInFormation)
				if (defenderMove.magnitude > 8 && speed < 0.02f || speed > 0.02f && defenderMove.magnitude > 6)
				{
					if (flipDir != 0) transform.LookAt(transform.position - defenderMove);
					else transform.LookAt(defenderXformTarget[td]);
					speed = 2.1f;
					if (defenderMove.magnitude > 12) speed = 2.1f + Mathf.Min(4,defenderMove.magnitude-12);
				}
				else 
				{
					// Near its point, it faces along the target's right axis (reversed unless
					// flipped) and almost stops.
					transform.LookAt(transform.position + (flipDir == 0 ? -defenderXformTarget[td].right : defenderXformTarget[td].right));
					speed = 0.01f;
				}
				Quaternion newRot = transform.rotation;
				transform.rotation = Quaternion.Slerp(oldRot, newRot, 0.1f);
			}
		}

		// Throttle applies only while it keeps speed within 0..8 on the ground or 0..50 in flight;
		// isApato caps speed at 5.9.
		if (flying == 0)
		{
			if (speed + throttle >= 0 && speed + throttle < 8) speed += throttle;
			if (isApato == 1 && speed > 5.9f) speed = 5.9f;
		}
		if (flying == 1 && speed + throttle >= 0 && speed + throttle < 50) speed += throttle;
		if (beingAttacked != 0 && defenderXformTarget.Length == 0) speed = 0;
		float absSpeed = Mathf.Abs(speed);
		// Tilt steering: a flyer gets pitch 0.15*tilt1, a yaw change of -0.02*tilt2 and roll
		// 0.4*tilt2; a walker turns 0.01*tilt2 degrees per frame.
		if (gThumbWheel == 0)
		{
			if (flying == 1)
			{
				Vector3 angles = transform.localEulerAngles;
				angles.x = 0.15f*tilt1;
				transform.localEulerAngles = angles;
				angles = transform.localEulerAngles;
				angles.y = transform.localEulerAngles.y - 0.02f*tilt2;
				transform.localEulerAngles = angles;
				angles = transform.localEulerAngles;
				angles.z = 0.4f*tilt2;
				transform.localEulerAngles = angles;
			}
			else
			{
				Vector3 angles = transform.localEulerAngles;
				angles.y = transform.localEulerAngles.y + 0.01f*tilt2;
				transform.localEulerAngles = angles;
			}
		}
		Vector3 forward = transform.TransformDirection(Vector3.forward);
		// Step per frame, not scaled by deltaTime: speed 4 moves 0.064 units on the ground, or 0.4
		// in flight.
		v = 0.016f*speed*forward;
		if (flying == 1) v = 0.1f*speed*forward;
		move = v;
		if (flying == 0) move.y = move.y - 0.1f;
		if (!lockedInFormation || defenderXformTarget.Length == 0 || td < 0)
		if (flying == 0)
		{
			// Clip playback speed follows absSpeed: 1 up to speed 1, 0.95 at speed 3, and 0.36 at
			// speed 6.
			foreach (AnimationState state in animation)
			{
				if (absSpeed <= 1)
				{
					state.speed = 1;
				}
				if (absSpeed > 1 && absSpeed < 6)
				{
					state.speed = 0.5f*(0.7f + 0.6f*(absSpeed-1));
				}
				if (absSpeed >= 6)
				{
					state.speed = 0.3f*(0.8f + 0.4f*(absSpeed-5));
				}
			}
			bool idle = false;
			bool walk = false;
			bool run = false;
			foreach (AnimationState state in animation)
			{
				if (state.enabled)
				{
					if (state.name == "idle") idle = true;
					if (state.name == "walk") walk = true;
					if (state.name == "run") run = true;
				}
			}
			if (absSpeed < 1 && !idle) 
			{
				tilt1 = 0;
				tilt2 = 0;
				animation.wrapMode = WrapMode.Loop;
				animation.CrossFade("idle");
			}
			// Walk plays above 1 and below 6, or at any speed above 1 for playerId 1; at exactly
			// 1, neither idle nor walk is started.
			if (absSpeed > 1) 
			if (playerId == 1 || absSpeed < 6)
			if (!walk)
			{
				animation.wrapMode = WrapMode.Loop;
				animation.CrossFade("walk");
			}
			if (absSpeed > 6)
			if (!run)
			{
				animation.wrapMode = WrapMode.Loop;
				animation.CrossFade("run");
			}
			// After 10000 frames under attack attackStr plays once; past 12000 the counter resets
			// to 400, so the next attack begins 9600 frames later.
			if (beingAttackedIter > 10000)
			{
				animation.wrapMode = WrapMode.Once;
				animation.CrossFade(attackStr,0,PlayMode.StopAll);
			}
			if (beingAttackedIter > 12000)
			{
				beingAttackedIter = 400;
				animation.wrapMode = WrapMode.Loop;
				animation.CrossFade("idle",0);
			}
		}
		if (flying == 1)
		{
			// Flyers play at 1.2 up to speed 5, then add 0.12 per unit, giving 1.8 at speed 10.
			foreach (AnimationState state in animation)
			{
				if (absSpeed >= 1)
				{
					state.speed = 1.2f + Mathf.Max(0,0.12f*(absSpeed-5));
				}
			}

		}
		// Para moves away from the threat while under attack. The flipDir block below reverses
		// move again for a flipped model.
		if (isPara == 1)
		if (beingAttacked != 0)
		{
			move = flipDir == 0 ? -closestAttackerMove : closestAttackerMove;
			move.y = 0;
			move = 0.1f*move.normalized;
			transform.LookAt(transform.position + move);
			move.y = move.y - 0.1f;
			animation.CrossFade("run");
		}
		// Anky flees only while its nearest attacker is still over 80 away; closer than that it
		// keeps its normal move.
		if (isAnky == 1)
		if (beingAttacked != 0 && closestAttackerDist > 80)
		{
			move = -closestAttackerMove;
			move.y = 0;
			move = 0.1f*move.normalized;
			transform.LookAt(transform.position - (flipDir == 0 ? -move : move));
			move.y = move.y - 0.1f;
			animation.CrossFade("run");
		}
		// The mirror applied here also undoes the reversal set for Para.
		if (flipDir != 0)
		{
			move.x = -move.x;
			move.z = -move.z;
		}
		// extreme close combat death
		if (amAttacker == 0 && beingAttacked != 0 && closestAttackerDist < 50)
		{
			// The same kill test as checkBehind; a distance under 50 means closestAttI was set
			// this frame.
			float behindX = 11;
			float behindZ = 14;
			if (playerId == 3)
			{
				behindX = 0;
				behindZ = 18;
			}
			if (flipDir != 0) behindX = -behindX;
			behind = transform.position - behindX*transform.forward;
			if (behindx) behindx.position = behind;
			Vector3 behindMove = attackerXform[closestAttI].position - behind;
			behindMove.y = 0;
			if (behindMove.magnitude < behindZ)
			{
				animation.CrossFade("die");
				diedTime = Time.time;
				died = 1;
				gDied[playerId] = 1;
				gRoar = 1;
				gRunAway = 1;
				gRunAwayTime = Time.time;
				Debug.Log("died " + playerId);
				foreach (AnimationState state in animation) 
				{
					state.wrapMode = WrapMode.Once;
					state.speed = 1;
				}
			}
		}
		else
		{
		// A locked defender slides to its formation point at 0.1 units per frame and plays run
		// backward at -0.5 speed until within 1 unit. These x and z values replace the mirrored
		// ones above, so they are not flipped.
		if (lockedInFormation && defenderXformTarget.Length != 0 && td >= 0)
		{
			Vector3 defenderMove = defenderXformTarget[td].position - transform.position;
			defenderMove.y = 0;			
			if (defenderMove.magnitude < 1)
			{
				defenderMove = Vector3.zero;
				animation.CrossFade("idle");
			}
			else
			{
				defenderMove = 0.1f*defenderMove.normalized;	
				animation.CrossFade("run");
				foreach (AnimationState state in animation)
				{
					state.speed = -0.5f;
				}
			}
			move.x = defenderMove.x;
			move.z = defenderMove.z;
		}
		if (Application.platform == RuntimePlatform.IPhonePlayer ||
			Application.platform == RuntimePlatform.Android)
		move *= 3;
		controller.Move(move);
		// The height clamp keeps the player and prey at or above 0.01.
		if (transform.position.y < 0.01f)
		{
			Vector3 position = transform.position;
			position.y = 0.01f;
			transform.position = position;
		}
		}
		}
	}
	
	/// <summary>
	/// Returns at once while paused; there is nothing after that check.
	/// </summary>
	public virtual void LateUpdate (){
		if (Time.timeScale < 0.0001f) return;
	}
}
