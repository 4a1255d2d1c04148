/*
 * Animates a giant each LateUpdate from its distance to target measured on the ground plane.
 * Within 120 it aims at the target. Under 50 it sets the static ownAnimation to 0, plays its throw
 * clip on myskin, disables skin's animation and handles the rock. Otherwise ownAnimation is 1 and
 * the giant idles. The LookAt calls only set a goal, because the final slerp applies 2% of each
 * frame's turn.
 */
using System;
using UnityEngine;

[Serializable]
public class giant : MonoBehaviour
{
	[NonSerialized]
	public static int ownAnimation = 1;
	public Transform target;
	public Transform skin;
	public Transform myskin;
	
	public Transform rock;
	
	public Transform hand;
	
	public Vector3 rockOrigPos;
	public Vector3 origPos;
	public int freeRock = 0;
	
	public Vector3 rockVel;
	
	public giant() {
		rockVel = Vector3.zero;
	}
	
	// Use this for initialization
	void Start ()
	{

		rockOrigPos = rock.position;
		origPos = transform.position;
		
	}

	void LateUpdate ()
	{
		Quaternion oldRot = transform.rotation;
		
		Vector3 disp = target.position - transform.position;
		
		disp.y = 0;
		float dist = disp.magnitude;
		
		ownAnimation = 1;
		
		if (dist < 120) {
			transform.LookAt(transform.position + disp.normalized);
			

			
			if (dist < 50) ownAnimation = 0;
			
		}
		
		if (ownAnimation == 0) { 

		myskin.animation.CrossFade("Generic_Granade_crouched");
		skin.animation.enabled = false;
		
		if (rock.position.y > 6) {
			if (freeRock == 0) {
				// The launch velocity is fixed only on the release frame: at dist 40 it is
				// 0.045*40 = 1.8 toward the target, with 2.0 upward.
				rockVel = 0.045f * dist * disp.normalized;
				rockVel.y = 2.0f;
			}
			
			
			freeRock = 1;
		}
		
		// Below 0.1 the rock is caught again and rides the hand until it next rises above 6.
		if (rock.position.y < 0.1f) freeRock = 0;
		
		if (freeRock == 0) {
		rock.position = hand.position;
		rock.rotation = hand.rotation;
		} else {
		
		// Gravity takes 2 per second off the y velocity, and the position then moves ten times the
		// velocity per second.
		rockVel.y -= 2 * Time.deltaTime;
		
		rock.position += 10*Time.deltaTime*rockVel;

		// The x and then the y Euler angles gain 0.1 degree per frame, so the rock tumbles at a
		// rate tied to frame count rather than time.
		Quaternion rockRotation = rock.rotation;
		Vector3 rockAngles = rockRotation.eulerAngles;
		rockAngles.x += 0.1f;
		rockRotation.eulerAngles = rockAngles;
		rock.rotation = rockRotation;
		
		
		
		rockRotation = rock.rotation;
		rockAngles = rockRotation.eulerAngles;
		rockAngles.y += 0.1f;
		rockRotation.eulerAngles = rockAngles;
		rock.rotation = rockRotation;
		}
		
		} else {
		
		// Idle: rock back at its start, skin clips at 0.2 speed, and the giant circles origPos at
		// radius 4, one lap every 63 seconds, facing its way round only while the target is
		// beyond 120.
		rock.position = rockOrigPos;
		
		skin.animation.enabled = true;
		
		foreach (AnimationState state in skin.animation){
      			state.speed = 0.2f;
        }
        	
        
		
		Vector3 walkingDir = Vector3.zero;
		walkingDir.x = Mathf.Cos(0.1f * Time.time);
		
		
		
		walkingDir.z = Mathf.Sin(0.1f * Time.time);
		
		
		if (dist >= 120) transform.LookAt(transform.position + walkingDir);
		
		Vector3 pos = transform.position;
		pos.x = origPos.x + 4.0f * Mathf.Sin(0.1f * Time.time);
		transform.position = pos;
		pos = transform.position;
		pos.z = origPos.z - 4.0f * Mathf.Cos(0.1f * Time.time);
		transform.position = pos;
		}
		
		Quaternion newRot = transform.rotation;
		transform.rotation = Quaternion.Slerp(oldRot, newRot, 0.02f);
	}
}
