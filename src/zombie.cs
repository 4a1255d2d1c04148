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
	/// Pulls mid toward val only by the amount val lies outside mid±wid. With mid 5, wid 1, val 8,
	/// it returns 7; any val from 4 to 6 returns 5.
	/// </summary>
	public virtual  float fHysterFilter (float  mid, float  val, float  wid) {
		  float  oldval = mid;

		 if (val < mid - wid) {
		  float  x1 = (mid - wid) - val;
		  oldval -= x1;
		} else
		if (val > mid + wid) {
		  float  x2 = val - (mid + wid);
		  oldval += x2;
		}
		return oldval;
	}
	
	 /// <summary>
	 /// Captures the hip heights before any animation moves them, so LateUpdate can restore the
	 /// local height and Update can place the body relative to the world height.
	 /// </summary>
	 public virtual void Start () {

		posyorig = myHips.transform.localPosition.y;
		posYGloborig = myHips.transform.position.y;
		myRandSpeed = Random.Range(0.1f, 1.4f);

	 }

	 public virtual void Update () {
		Vector3 dif = target.position - transform.position;
		dif.y = 0;
		float  dist = dif.magnitude;
		dif = dif.normalized;

		// Beyond 20 units the zombie is frozen with no animation and no collision, and nothing
		// below runs.
		if (dist > 20) {
		 myBody.animation.enabled = false;
		 GetComponent<CharacterController>().enabled = false;
		 return;
		}

		// Between 5 and 20 units the body is lowered as distance grows. At distance 10 it sits at
		// the original hip height plus 0.6 minus 1.0, so 0.4 below it.
		if (dist > 5) {
			float  zomY = posYGloborig + 0.6f - 0.2f*(dist - 5);
			Vector3 zomR = transform.position;
			
			zomR.y = zomY;
			
			
			transform.position = zomR;
			
			myBodyRenderer.renderer.enabled = true;
			myBody.animation.enabled = false;
			return;
		} 
	
		GetComponent<CharacterController>().enabled = true;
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
			
			// Damage starts at 0 and rises by 1 per hit, so the first hit always kills. The next
			// attacker is enabled and the kill counter rises once per zombie, because died stops
			// this branch running again.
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
					
			// Two seconds after death every playing animation is held at its current pose.
			if (Time.time > diedTime+2) {
				foreach(AnimationState As in animation) {
				if (As.enabled) {
					As.speed = 0;
				}
				}
			}
			
			float  zomY = posYGloborig + 0.1f;
			Vector3 zomR = transform.position;
			zomR.y = zomY;
			transform.position = zomR;
		} else {
			if (speed < 0) {
				speed = 0;
			}
			
			CharacterController controller = GetComponent<CharacterController>();
			
			transform.LookAt(transform.position + dif);
			speed = 0;

			if (dist > 0.3f) {
				speed = 0.3f;
			}

			if (dist > 0.7f) {
				speed = 0.5f;
			}			

			if (dist > 2) {
				speed = 1;
			}
			
			// The small constant downward step keeps the controller pressed to the ground.
			Vector3 l = 0.3f*Time.deltaTime*speed * dif;
			l.y -= 0.1f;

			controller.Move(l );

			if (transform.position.y < 0.01f) {
				float  zomY = 0.01f;
				Vector3 zomR = transform.position;
				zomR.y = zomY;
				transform.position = zomR;
				}

			bool  bIdle = false;
			bool  bWalk = false;
			bool  bRun = false;
			bool  bAttack = false;
			bool  bDie = false;
			bool  bGHit = false;
			bool  bDance = false;
			bool  bJump = false;
			
			foreach(AnimationState As2 in animation) {
			if ( As2.enabled) {
			if (As2.name == "idle" ) {
				bIdle = true;
			} 
			if (As2.name == "walk" ) {
				bWalk = true;
			}
			if (As2.name == "run" ) {
				bRun = true;
			} 
			if (As2.name == "attack" ) {
				bAttack = true;
			}
			if (As2.name == "die" ) {
				bDie = true;
			} 
			if (As2.name == "gethit" ) {
				bGHit = true;
			}
			if (As2.name == "dance" ) {
				bDance = true;
			} 
			if (As2.name == "jump" ) {
				bJump = true;
			}
			}
			}
			
			// Speed here is at most 1, so the run branch never fires.
			if (!bJump && !bAttack) {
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
			if (swing != 0 && !bAttack) {
				speed = 0;
				swing = 0;
				animation.CrossFade("attack",0,PlayMode.StopAll);
			}
			if (jump != 0 && !bJump) {
				jump = 0;
				animation.CrossFade("jump",0,PlayMode.StopAll);
			}
		}
	}

	 /// <summary>
	 /// Undoes any vertical hip motion from the animation while alive, after animation has been
	 /// applied.
	 /// </summary>
	 public virtual void LateUpdate () {
		if (died == 0) {
			float  x3 = posyorig;
			Vector3 zomRM = myHips.transform.localPosition;
			zomRM.y = x3;
			myHips.transform.localPosition = zomRM;
		} 
	}
}
