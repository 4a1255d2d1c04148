/*
 * Moves one zombie toward a target each frame, with behaviour chosen by horizontal distance:
 * beyond 20 it switches off body animation and its controller, beyond 5 it is parked at a height
 * that sinks with distance, and within 5 it walks, strikes and can die. A nonzero gotHit kills it,
 * enables nextAttacker and adds to the shared numZombiesKilled. LateUpdate then restores the hips'
 * local height while it lives.
 */
using UnityEngine;

[RequireComponent (typeof(CharacterController))]

public class zombie : MonoBehaviour {
	public static  int turnToAttackId = 0;
	public static  int numZombiesKilled = 0;
	
	public  int zombieId = 0;
	public  Transform target;
	public  Transform myBody;
	public  Transform myBodyRenderer;
	
	public  int gotHit = 0;
	public  int damage = 0;
	
	public  int died = 0;
	public  int diedPlayed = 0;
	public  float diedTime = -10;
	
	public  zombie nextAttacker;

	public  Transform  myHips;
	public  float  posyorig = 0;
	public  float  posYGloborig  = 0;
	public  float  speed = 0;
	public  float  myRandSpeed  = 0;
	
	public  int  down = 0;
	public  int  swing = 0;
	public  int  jump = 0;
	
	public  Transform weaponTip = null;
	public  float weaponHitTime = -10;

	/// <summary>
	/// Returns mid unless val leaves the band mid±wid, then shifts by the overshoot: mid 10, wid 2,
	/// val 15 gives 13; val 9 gives 10.
	/// </summary>
	public virtual  float fHysterFilter (float  mid, float  val, float  wid) {
		  float  newVal = mid;

		 if (val < mid - wid) {
		  newVal -= (mid - wid) - val;
		} else
		if (val > mid + wid) {
		  newVal += val - (mid + wid);
		}
		return newVal;
	}
	
	 public virtual void Start () {

		// The local height is restored in LateUpdate; the world height is the base for the far and
		// dead poses.
		posyorig = myHips.transform.localPosition.y;
		posYGloborig = myHips.transform.position.y;
		myRandSpeed = Random.Range(0.1f, 1.4f);

	 }

	 public virtual void Update () {
		Vector3 dif = target.position - transform.position;
		// Flattening first makes distance and facing horizontal only.
		dif.y = 0;
		float  dist = dif.magnitude;
		dif = dif.normalized;

		if (dist > 20) {
		 myBody.animation.enabled = false;
		 GetComponent<CharacterController>().enabled = false;
		 return;
		}

		if (dist > 5) {
			Vector3 pos = transform.position;
			
			// At distance 5 this sits 0.6 above the start height, at 8 exactly at it, and at 20 it
			// is 2.4 below.
			pos.y = posYGloborig + 0.6f - 0.2f*(dist - 5);
			
			
			transform.position = pos;
			
			myBodyRenderer.renderer.enabled = true;
			myBody.animation.enabled = false;
			return;
		} 
	
		GetComponent<CharacterController>().enabled = true;
		// Body animation runs only while alive and within 5.
		myBody.animation.enabled = died == 0;
		// A living zombie's weapon tip within 0.3 of the target costs 6 health, at most once every
		// 4 seconds.
		if (died == 0 && Time.time > weaponHitTime + 4) {
		Vector3 weaponToTarg = weaponTip.position - target.position;
		if (weaponToTarg.magnitude < 0.3f) {
			character.health -= 6;
			weaponHitTime = Time.time;
		}
		}

		if (died == 0 && gotHit != 0) {
		Debug.Log("gotHit");
		 animation.CrossFade("gethit");
		 animation.enabled = true;
			damage += 1;
			
			// damage starts at 0 and rises before this test, so the first hit always kills.
			if (damage > 0) {
				died = 1;
				if (nextAttacker) {
				 nextAttacker.enabled = true;
				}
				numZombiesKilled += 1;
			}
			gotHit = 0;
		}

		if (died != 0) {
			if (diedPlayed == 0) {
				animation.CrossFade("die");
				animation.enabled = true;
				diedPlayed = 1;
				diedTime = Time.time;
			} 
					
			// Two seconds after dying, every active clip is frozen, holding the die pose.
			if (Time.time > diedTime+2) {
				foreach(AnimationState state in animation) {
				if (state.enabled) {
					state.speed = 0;
				}
				}
			}
			
			Vector3 pos = transform.position;
			pos.y = posYGloborig + 0.1f;
			transform.position = pos;
		} else {
			if (speed < 0) {
				speed = 0;
			}
			
			CharacterController controller = GetComponent<CharacterController>();
			
			transform.LookAt(transform.position + dif);
			speed = 0;

			// Speed steps with distance: 0.3 past 0.3, 0.5 past 0.7, 1 past 2; at distance 1 it is
			// 0.5.
			if (dist > 0.3f) {
				speed = 0.3f;
			}

			if (dist > 0.7f) {
				speed = 0.5f;
			}			

			if (dist > 2) {
				speed = 1;
			}
			
			Vector3 move = 0.3f*Time.deltaTime*speed * dif;
			// A fixed 0.1 drop each frame keeps the controller pressed toward the ground.
			move.y -= 0.1f;

			controller.Move(move);

			// Height never goes below 0.01.
			if (transform.position.y < 0.01f) {
				Vector3 pos = transform.position;
				pos.y = 0.01f;
				transform.position = pos;
				}

			bool  hasIdle = false;
			bool  hasWalk = false;
			bool  hasRun = false;
			bool  hasAttack = false;
			bool  hasDie = false;
			bool  hasGetHit = false;
			bool  hasDance = false;
			bool  hasJump = false;
			
			foreach(AnimationState state in animation) {
			if ( state.enabled) {
			if (state.name == "idle" ) {
				hasIdle = true;
			} 
			if (state.name == "walk" ) {
				hasWalk = true;
			}
			if (state.name == "run" ) {
				hasRun = true;
			} 
			if (state.name == "attack" ) {
				hasAttack = true;
			}
			if (state.name == "die" ) {
				hasDie = true;
			} 
			if (state.name == "gethit" ) {
				hasGetHit = true;
			}
			if (state.name == "dance" ) {
				hasDance = true;
			} 
			if (state.name == "jump" ) {
				hasJump = true;
			}
			}
			}
			
			// Locomotion clips are chosen only when neither a jump nor an attack clip is playing.
			if (!hasJump && !hasAttack) {
				if (speed < 0.0001f ) {
				 animation.CrossFade("waitingforbattle");
				}
				if (speed > 0.0001f && speed < 2.3f ) {
				 animation.CrossFade("walk");
				}
				if (speed >= 2.3f) {
				 animation.CrossFade("run");
				}
			}
			// swing and jump are one-shot requests, cleared here and started at once with all
			// other clips stopped.
			if (swing != 0 && !hasAttack) {
				speed = 0;
				swing = 0;
				animation.CrossFade("attack",0,PlayMode.StopAll);
			}
			if (jump != 0 && !hasJump) {
				jump = 0;
				animation.CrossFade("jump",0,PlayMode.StopAll);
			}
		}
	}

	 /// <summary>
	 /// Runs after animation, so the hips' bob is removed while alive.
	 /// </summary>
	 public virtual void LateUpdate () {
		if (died == 0) {
			Vector3 pos = myHips.transform.localPosition;
			pos.y = posyorig;
			myHips.transform.localPosition = pos;
		} 
	}
}
