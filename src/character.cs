/*
 * Runs the player-controlled character. Start loads saved gold, weapons, cannons, cannonballs and
 * map pieces from PlayerPrefs into static counters and resets health. Each Update either plays a
 * timed ladder climb or reads mouse or touch drags into a speed and heading, moves through the
 * CharacterController, tests the weapon tip against targets during an attack, and picks animations
 * through static fields on match. LateUpdate holds the hip bone's height during a climb. OnGUI
 * draws the counters and one heart for the shared health, and can drain health while the character
 * sits low.
 */
using System;
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(CharacterController))]
public class character : MonoBehaviour {
	
	/// <summary>
	/// Static, so every character instance reads and writes the same counters; Start replaces each
	/// one with its saved value only when that PlayerPrefs key exists.
	/// </summary>
	[NonSerialized]
	public static int gPlayerId, gold = 300, weapons, cannon = 2, cannonBalls = 20, mapPieces;
	
	/// <summary>
	/// Start resets health to 100, Update stops working below 2, and a successful hit sets soundHit
	/// to 1.
	/// </summary>
	[NonSerialized]
	public static int health = 100, soundHit;
	
	/// <summary>
	/// OnGUI copies health into healthLoc; a nonzero canGoOverboard turns on the health drain in
	/// OnGUI.
	/// </summary>
	public int healthLoc, canGoOverboard;
	
	[NonSerialized]
	public static float canGoOverboardTime = -10.0f;
	
	public int playerId;
	
	public float speed, myRandSpeed;
	
	public Transform[] targets;
	
	public Transform weaponTip;
	
	public GUITexture[] hearts;
	
	public GUIStyle style, style2;
	
	public Texture2D goldCoinTex, cannonTex, weaponsTex, comboTex;
	
	/// <summary>
	/// Flags of 0 or 1 that HandleInput sets and Update clears once it has acted on them.
	/// </summary>
	public int down = 0, swing = 0, jump = 0;
	
	public float mouseLastx, mouseLasty;
	
	public float climberHipsLastLoc;
	
	public Transform climberHips;
	
	public Transform[] ladders;
	
	/// <summary>
	/// Update treats the 2.7 s after ladderTime as a climb; -10 means no climb is running at start.
	/// </summary>
	public float ladderTime = -10.0f;
	
	public int closeLadder;
	
	public Transform[] ropeswing;
	
	public Transform[] ropeclimb;
	
	/// <summary>
	/// Gives a 2 s cooldown between weapon hits.
	/// </summary>
	public float gotHitTime = -10.0f;
	
	public AudioClip SonicBoom;
	
	private AudioSource sonicBoom;
	
	public AudioClip SonicBoom2;
	
	private AudioSource sonicBoom2;
	
	public virtual void Start() {
		PlayerPrefs.SetInt("TiltSteer", 0);
		this.myRandSpeed = UnityEngine.Random.Range(0.1f, 1.4f);
		if (PlayerPrefs.HasKey("Gold")) {
			character.gold = PlayerPrefs.GetInt("Gold");
		}
		if (PlayerPrefs.HasKey("Weapons")) {
			character.weapons = PlayerPrefs.GetInt("Weapons");
		}
		if (PlayerPrefs.HasKey("Cannons")) {
			character.cannon = PlayerPrefs.GetInt("Cannons");
		}
		if (PlayerPrefs.HasKey("CannonBalls")) {
			character.cannonBalls = PlayerPrefs.GetInt("CannonBalls");
		}
		if (PlayerPrefs.HasKey("MapPieces")) {
			character.mapPieces = PlayerPrefs.GetInt("MapPieces");
		}
		PlayerPrefs.SetInt("Fired", 0);
		character.health = 100;
		character.canGoOverboardTime = -10.0f;
		character.soundHit = 0;
		// Each clip gets its own AudioSource, so a missing clip leaves its source null and Update
		// skips it.
		if (this.SonicBoom) {
			this.sonicBoom = this.gameObject.AddComponent<AudioSource>();
			this.sonicBoom.loop = false;
			this.sonicBoom.playOnAwake = false;
			this.sonicBoom.clip = this.SonicBoom;
			this.sonicBoom.volume = 1.0f;
		}
		if (this.SonicBoom2) {
			this.sonicBoom2 = this.gameObject.AddComponent<AudioSource>();
			this.sonicBoom2.loop = false;
			this.sonicBoom2.playOnAwake = false;
			this.sonicBoom2.clip = this.SonicBoom2;
			this.sonicBoom2.volume = 1.0f;
		}
	}
	
	public virtual void OnGUI() {
		// Draws nothing during the intro or for any character whose playerId differs from
		// gPlayerId.
		if (SmoothFollow.firstIntro != 0) {
			return;
		}
		if (this.playerId != character.gPlayerId) {
			return;
		}
		// Screens narrower than 650 px use a smaller strip and style2.
		if (Screen.width < 650) {
			GUI.Label(new Rect(0, 0, 430, 60), this.comboTex, this.style2);
			GUI.Label(new Rect(60, 10, 60, 60), character.gold.ToString(), this.style2);
			GUI.Label(new Rect(200, 10, 60, 60), character.cannon.ToString(), this.style2);
			GUI.Label(new Rect(270, 10, 60, 60), character.cannonBalls.ToString(), this.style2);
			GUI.Label(new Rect(435, 10, 60, 60), character.weapons.ToString(), this.style2);
		}
		else {
			GUI.Label(new Rect(0, 0, 600, 66), this.comboTex, this.style);
			GUI.Label(new Rect(75, 10, 60, 66), character.gold.ToString(), this.style);
			GUI.Label(new Rect(235, 10, 60, 66), character.cannon.ToString(), this.style);
			GUI.Label(new Rect(325, 10, 60, 66), character.cannonBalls.ToString(), this.style);
			GUI.Label(new Rect(530, 10, 60, 66), character.weapons.ToString(), this.style);
		}
		// Turns off all hearts and then turns on one by health band: 75 shows hearts[1], and 10 or
		// less shows none. Any non-empty array needs at least five entries.
		if (this.hearts.Length != 0) {
			int i = 0;
			while (i < this.hearts.Length) {
				this.hearts[i].enabled = false;
				i++;
			}
			if (character.health > 90) {
				this.hearts[0].enabled = true;
			}
			else {
				if (character.health > 70) {
					this.hearts[1].enabled = true;
				}
				else {
					if (character.health > 50) {
						this.hearts[2].enabled = true;
					}
					else {
						if (character.health > 30) {
							this.hearts[3].enabled = true;
						}
						else {
							if (character.health > 10) {
								this.hearts[4].enabled = true;
							}
						}
					}
				}
			}
			this.healthLoc = character.health;
			// The drain sits inside the hearts check. Below y 0.1 the first pass takes one health
			// point and records the time, then one more point goes each second; rising to 0.1 or
			// above resets the timer to -10.
			if (this.canGoOverboard != 0) {
				if (this.transform.position.y >= 0.1f) {
					character.canGoOverboardTime = -10.0f;
				}
				if (Time.time > character.canGoOverboardTime + 1.0f) {
					if (this.transform.position.y < 0.1f) {
						character.canGoOverboardTime = Time.time;
						character.health--;
					}
				}
			}
		}
	}
	
	public virtual void HandleInput() {
		// All input is ignored once five skeletons have been killed.
		if (skeleton.numSkeletonsKilled >= 5) {
			return;
		}
		// On touch devices a vertical drag adds 0.04 speed per pixel, so 10 px up gives +0.4. A
		// horizontal drag turns 0.2° per pixel, so 10 px right adds 2° of yaw.
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {
			int len = Input.touchCount;
			int i = 0;
			while (i < len) {
				Touch touch = Input.GetTouch(i);
				if (touch.phase == TouchPhase.Began) {
					this.down = 1;
				}
				if (touch.phase == TouchPhase.Ended) {
					this.down = 0;
					this.speed *= 0.98f;
				}
				if (touch.phase == TouchPhase.Moved) {
					this.speed -= 0.04f * -touch.deltaPosition.y;
					float yhoek = this.transform.eulerAngles.y - 0.2f * -touch.deltaPosition.x;
					Vector3 eulerAngles = this.transform.eulerAngles;
					eulerAngles.y = yhoek;
					this.transform.eulerAngles = eulerAngles;
				}
				i++;
			}
			// Mobile builds still take a right click or joystick button 0 as a swing.
			if (Input.GetMouseButtonDown(1) || Input.GetKeyDown(KeyCode.JoystickButton0)) {
				this.swing = 1;
			}
		}
		else {
			// The last mouse position is stored each frame, so only the movement since the
			// previous frame changes speed and yaw, with the same factors as touch.
			if (Input.GetMouseButtonDown(0) && this.down == 0) {
				this.mouseLastx = Input.mousePosition.x;
				this.mouseLasty = Input.mousePosition.y;
				this.down = 1;
			}
			if (Input.GetMouseButtonUp(0)) {
				this.down = 0;
				this.speed *= 0.98f;
			}
			if (this.down != 0) {
				this.speed -= 0.04f * (this.mouseLasty - Input.mousePosition.y);
				float yhoek = this.transform.eulerAngles.y - 0.2f * (this.mouseLastx - Input.mousePosition.x);
				Vector3 eulerAngles = this.transform.eulerAngles;
				eulerAngles.y = yhoek;
				this.transform.eulerAngles = eulerAngles;
				this.mouseLastx = Input.mousePosition.x;
				this.mouseLasty = Input.mousePosition.y;
			}
			// Releasing the right button swings and releasing the middle button jumps.
			if (Input.GetMouseButtonUp(1)) {
				this.swing = 1;
			}
			if (Input.GetMouseButtonUp(2)) {
				this.jump = 1;
			}
		}
	}
	
	public virtual void Update() {
		// A time scale below 0.1 or health below 2 freezes the character.
		if (Time.timeScale < 0.1 || character.health < 2) {
			return;
		}
		if (this.ladderTime > Time.time - 2.7f) {
			this.speed = 0;
			match.useOwnAnimation = 1;
			match.useOwnAnimationStr = "ladder";
			// perc runs from 0 to about -1.08 over the 2.7 s climb, so the character slides from
			// the ladder point along its forward axis by up to about 0.43 units. Its facing points
			// opposite the ladder's up axis.
			float perc = (this.ladderTime - Time.time) / 2.5f;
			this.transform.position = this.ladders[this.closeLadder].position - (perc * 0.4f * this.ladders[this.closeLadder].forward);
			this.transform.LookAt(this.transform.position - this.ladders[this.closeLadder].up);
		}
		else {
			this.HandleInput();
			// Speed stays within 0 to 6 whatever the input did.
			if (this.speed < 0) {
				this.speed = 0;
			}
			if (this.speed > 6f) {
				this.speed = 6f;
			}
			CharacterController controller = this.GetComponent<CharacterController>();
			// At speed 6 and 60 fps this moves about 0.03 units forward each frame. The constant
			// 0.1 downward push keeps the controller pressed down, and the facing follows only the
			// level part of the motion.
			Vector3 movement = 0.3f * Time.deltaTime * this.speed * this.transform.forward;
			movement.y = movement.y - 0.1f;
			Vector3 movementVal = movement;
			movementVal.y = 0;
			this.transform.LookAt(this.transform.position + movementVal);
			controller.Move(movement);
			// The character is never let below y -0.2.
			if (this.transform.position.y < -0.2f) {
				Vector3 pos = this.transform.position;
				pos.y = -0.2f;
				this.transform.position = pos;
			}
			bool animIdle = false, animWalk = false, animRun = false, animAttack = false, animDie = false, animGethit = false, animDance = false, animJump = false;
			// Records which named animation states are enabled; only attack and jump are read
			// below.
			foreach (AnimationState anim in this.animation) {
				if (anim.enabled) {
					if (anim.name == "idle") {
						animIdle = true;
					}
					if (anim.name == "walk") {
						animWalk = true;
					}
					if (anim.name == "run") {
						animRun = true;
					}
					if (anim.name == "attack") {
						animAttack = true;
					}
					if (anim.name == "die") {
						animDie = true;
					}
					if (anim.name == "gethit") {
						animGethit = true;
					}
					if (anim.name == "dance") {
						animDance = true;
					}
					if (anim.name == "jump") {
						animJump = true;
					}
				}
			}
			// Distance is measured flat. Within 0.4 a skeleton is hit and within 0.5 a zombie is
			// hit, and either range restarts the cooldown even if the target has neither
			// component.
			if (animAttack && Time.time > this.gotHitTime + 2.0f) {
				for (int j = 0; j < this.targets.Length; j++) {
					Vector3 dist = this.weaponTip.position - this.targets[j].position;
					dist.y = 0;
					float hitDist = dist.magnitude;
					if (hitDist < 0.4f) {
						skeleton hitSkeleton = this.targets[j].GetComponent<skeleton>();
						if (hitSkeleton) {
							hitSkeleton.gotHit = 1;
							character.soundHit = 1;
						}
						this.gotHitTime = Time.time;
					}
					if (hitDist < 0.5f) {
						zombie hitZombie = this.targets[j].GetComponent<zombie>();
						if (hitZombie) {
							hitZombie.gotHit = 1;
							character.soundHit = 1;
						}
						this.gotHitTime = Time.time;
					}
				}
			}
			// A new climb can start only 5 s after the last one, and not during a jump or attack.
			// The first ladder within 0.25 units, with the character under its height plus 0.2,
			// wins.
			if (!animJump && !animAttack) {
				if (this.ladderTime < Time.time - 5.0f) {
					for (int k = 0; k < this.ladders.Length; k++) {
						if (this.transform.position.y < this.ladders[k].position.y + 0.2f) {
							if ((this.transform.position - this.ladders[k].position).magnitude < 0.25f) {
								this.closeLadder = k;
								this.ladderTime = Time.time;
								this.climberHipsLastLoc = this.climberHips.localPosition.y;
								break;
							}
						}
					}
				}
				// Below 0.0001 plays the idle clip, up to 2.3 hands walk to match, and 2.3 or more
				// runs; a speed of exactly 0.0001 changes nothing.
				if (this.speed < 0.0001f) {
					match.useOwnAnimation = 0;
					this.animation.CrossFade("waitingforbattle");
				}
				if (this.speed > 0.0001f) {
					if (this.speed < 2.3f) {
						match.useOwnAnimation = 1;
						match.useOwnAnimationStr = "walk";
					}
				}
				if (this.speed >= 2.3f) {
					match.useOwnAnimation = 1;
					match.useOwnAnimationStr = "run";
					this.animation.CrossFade("run");
				}
			}
			// A swing pressed during an attack stays pending until that attack ends. The first
			// boom plays 30% of the time and the second 70%.
			if (this.swing != 0) {
				if (!animAttack) {
					this.speed = 0;
					this.swing = 0;
					match.useOwnAnimation = 0;
					this.animation.CrossFade("attack", 0f, PlayMode.StopAll);
					if (UnityEngine.Random.Range(0f, 1.0f) > 0.7f) {
						if (this.sonicBoom) {
							this.sonicBoom.Play();
						}
					}
					else {
						if (this.sonicBoom2) {
							this.sonicBoom2.Play();
						}
					}
				}
			}
			// A jump pressed mid-jump likewise waits until the current jump ends.
			if (this.jump != 0) {
				if (!animJump) {
					this.jump = 0;
					this.animation.CrossFade("jump", 0f, PlayMode.StopAll);
				}
			}
		}
	}
	
	public virtual void LateUpdate() {
		// Runs after animation so the hip height saved at the start of the climb overrides the
		// animated one. This window is 2.5 s, shorter than Update's 2.7 s.
		if (this.ladderTime > Time.time - 2.5f) {
			Vector3 hipPos = this.climberHips.localPosition;
			hipPos.y = this.climberHipsLastLoc;
			this.climberHips.localPosition = hipPos;
		}
	}
}
