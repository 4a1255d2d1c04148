/*
 * Runs one skeleton enemy. It harms the target with its weapon tip and takes hits until it dies.
 * When the shared turnToAttackId equals its playerId, it chases the target through a
 * CharacterController, picks wait, walk or run clips by speed and attacks every five seconds. The
 * gotHit and jump fields are request flags consumed in Update. Once damage exceeds 4 it dies:
 * nextAttacker is enabled, the static kill count rises, and after two seconds every enabled
 * animation state freezes.
 */
using System;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(CharacterController))]
public class skeleton : MonoBehaviour
{
	[NonSerialized]
	public static int turnToAttackId = 0;
	[NonSerialized]
	public static int numSkeletonsKilled = 0;

	public int playerId = 0;
	public Transform target;
	public int gotHit = 0;
	public int damage = 0;
	public int died = 0;
	public int diedPlayed = 0;
	public float diedTime = -10.0f;
	public float lastAttackedTime = 0.0f;
	public float canGoOverboardTime = -10.0f;
	public skeleton nextAttacker = null;
	public Transform myHips;
	public float posyorig;
	public Transform weaponTip;
	public float weaponHitTime = -10.0f;
	
	public float speed = 0.0f;
	public float myRandSpeed = 0.0f;
	
	public int down = 0;
	public int swing = 0;
	public int jump = 0;
	
	public float gotHitTime = -10.0f;
	
	public Transform head;
	
	public AudioClip SonicBoom;
    private AudioSource sonicBoom;
    public AudioClip SonicBoom2;
    private AudioSource sonicBoom2;
	
	
	// Use this for initialization
	void Start ()
	{
		posyorig = myHips.transform.localPosition.y;
		myRandSpeed = UnityEngine.Random.Range(0.1f,1.4f);
 
         // Each clip gets its own non-looping AudioSource so either attack sound can play; an
         // absent clip leaves its source null, which is checked before Play.
         if(SonicBoom) {
             sonicBoom = gameObject.AddComponent<AudioSource>();
             sonicBoom.loop = false;
             sonicBoom.playOnAwake = false;
             sonicBoom.clip = SonicBoom;
             sonicBoom.volume = 1.0f;
         }
         if(SonicBoom2) {
             sonicBoom2 = gameObject.AddComponent<AudioSource>();
             sonicBoom2.loop = false;
             sonicBoom2.playOnAwake = false;
             sonicBoom2.clip = SonicBoom2;
             sonicBoom2.volume = 1.0f;
         }
	}
	
	// Update is called once per frame
	void Update ()
	{
	CharacterController controller = GetComponent<CharacterController>();
	// A living skeleton's weapon tip within 0.3 units of the target costs 2 health, at most once
	// every 4 seconds.
	if (died == 0 && Time.time > weaponHitTime + 4.0f) {
	if ((weaponTip.position-target.position).magnitude < 0.3f) {
		character.health -= 2;
		weaponHitTime = Time.time;
	}
	}

		// A pending hit plays gethit and is consumed by resetting gotHit, so each request counts
		// once; hit requests are ignored once dead.
		if (died == 0) if (gotHit != 0) {
			animation.CrossFade("gethit");
			damage++;
			if (damage>4) {
				died = 1;
				if (nextAttacker) nextAttacker.enabled = true;
				
				numSkeletonsKilled++;
			}
			gotHitTime = Time.time;
			gotHit = 0;
		}
		
		if (died != 0) {
			// diedPlayed makes the death setup run only once, and disabling the controller stops
			// it from colliding or moving.
			if (diedPlayed == 0) {
				animation.CrossFade("die");
				diedPlayed = 1;
				diedTime = Time.time;
				controller.enabled = false;
			}
			
			// Two seconds after death, setting each enabled state's speed to 0 holds the body in
			// its current pose.
			if (Time.time > diedTime + 2.0f) {
				foreach (AnimationState state in animation){
      			if (state.enabled) {
      				state.speed = 0.0f;
      			}
      }
				
			}
			
		} else {
		
		// Only the skeleton whose playerId equals the static turnToAttackId moves or attacks; the
		// others stop here, though the weapon and hit checks above still run.
		if (turnToAttackId != playerId) return;
			
			if (speed < 0) speed = 0;
			
			Vector3 dir = target.position - transform.position;
		dir.y = 0;
		
		float distLeft = dir.magnitude;
		dir = dir.normalized;
		
			transform.LookAt(transform.position + dir);

			// Speed steps with the remaining ground distance: 1.0 away gives 1.2, 3.0 gives 4.0,
			// and within 0.3 it is 0, so the skeleton stands.
			speed = 0;
			if (distLeft > 0.3f) speed = 0.6f;
			if (distLeft > 0.7f) speed = 1.2f;
			if (distLeft > 2.0f) speed = 4.0f;

			// The 0.3 scale means a run at 4.0 covers 1.2 units a second, while the fixed -0.1
			// pushes the controller downward every frame.
			Vector3 move = 0.3f * Time.deltaTime * speed * dir;
			move.y = move.y - 0.1f;
			
				controller.Move(move);
				
			// Below -0.2 it is held at -0.2 and, at most every 8 seconds, counted as hit: damage
			// rises here and again when gotHit is handled on the next frame.
			if (transform.position.y < -0.2f) {
			Vector3 pos = transform.position;
			pos.y = -0.2f;
			transform.position = pos;
					if (Time.time > canGoOverboardTime + 8.0f) {
							gotHit = 1;
							damage++;
							canGoOverboardTime = Time.time;
					}
			}

			
			// Only currently enabled states are scanned, so an ongoing jump or attack is not cut
			// off by the locomotion cross-fades below.
			bool hasIdle = false, hasWalk = false, hasRun = false, hasAttack = false, hasDie = false, hasGetHit = false, hasDance = false, hasJump = false;
			
			foreach (AnimationState state in animation){
			if (state.enabled) {
				if (state.name == "idle") hasIdle = true;
				if (state.name == "walk") hasWalk = true;
				if (state.name == "run") hasRun = true;
				if (state.name == "attack") hasAttack = true;
				if (state.name == "die") hasDie = true;
				if (state.name == "gethit") hasGetHit = true;
				if (state.name == "dance") hasDance = true;
				if (state.name == "jump") hasJump = true;
				}
			}
			
			if (!(hasJump || hasAttack)) { 
				
			// With speed 0 it waits, at 0.6 or 1.2 it walks, and at 4.0 it runs, since the run
			// threshold is 2.3.
			if (speed < 0.0001f) 
				animation.CrossFade("waitingforbattle");
				
			if (speed > 0.0001f) 
			if (speed < 2.3f) 
					animation.CrossFade("walk");
			
			if (speed >= 2.3f) 
				animation.CrossFade("run");
			} 
			
		// An attack starts at most every 5 seconds and only when none is enabled; it starts at
		// once, stopping all other clips, and plays SonicBoom about 30% of the time, otherwise
		// SonicBoom2.
		if (Time.time > lastAttackedTime + 5.0f) 
		
		if (hasAttack == false) {
			
			lastAttackedTime = Time.time;
			speed = 0;
			swing = 0;
			animation.CrossFade("attack", 0, PlayMode.StopAll);
			
			
			if (UnityEngine.Random.Range(0.0f,1.0f) > 0.7f) {
             if(sonicBoom) sonicBoom.Play();
            } else {
             if(sonicBoom2)   sonicBoom2.Play();
            }
		}
		
		// A jump request is consumed only when no jump is already playing; otherwise it stays set
		// for a later frame.
		if (jump != 0) 
		if (hasJump == false) {	
			jump = 0;
			animation.CrossFade("jump", 0, PlayMode.StopAll);
			}
		}
	}
	
	void LateUpdate ()
	{

	// Resetting the hips height after animation overrides any vertical motion from the clips while
	// alive; after death the die clip's motion is left in place.
	if (died == 0) {
	Vector3 pos = myHips.transform.localPosition;
	pos.y = posyorig;
	myHips.transform.localPosition = pos;
	
	}

	}
}
