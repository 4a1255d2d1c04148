/*
 * Runs a boarding grapple against this object, identified by id. While idle it watches
 * pullAsideTargets: within 16 of the remembered one it parks each hook at its thrower, and within
 * 4.5 of any of them it starts grappling and sets the shared static grappling flag. From then on
 * the hooks fly to their nearest targets. LateUpdate stores Grappling in PlayerPrefs after 1
 * second and drags this object to the pull-aside point after 3. After 12 seconds the close-up
 * scene loads, and the stored Burned id disables this component whenever Update later finds that
 * id.
 */
using System;
using UnityEngine;


[Serializable]
public class grappleHook : MonoBehaviour
{
	[NonSerialized]
	public static int grappling = 0;
	public Transform ship;
	public int grapplingLoc = 0;
	public int id = 0;
	public Transform[] pullAsideTargets;
	public int closestPullAside = 0;	

	public Transform[] hooks;
	public Transform[] throwers;
	public Transform[] targets;
	public int[] throwing;
	public int[] throwingClosest;
	public float[] throwingYvel;
			
	public int grappled = 0;
	public float grappledTime = -1.0f;

	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (PlayerPrefs.HasKey("Burned")) {
			if (PlayerPrefs.GetInt("Burned") == id) {
				enabled = false;
				return;
			}
		}
			
		if (grapplingLoc == 0) {

			// If several targets are within 4.5, the highest index wins.
			for (var i=0; i<pullAsideTargets.Length; i++) {
				if ((transform.position - pullAsideTargets[i].position).magnitude <4.5f) {
					grappling = 1;
					grapplingLoc = 1;
					closestPullAside = i;
				}
			}
		}

		// Before a grapple, closestPullAside keeps its initial value, 0 unless set in the
		// inspector; returning here keeps the hook flight below from running.
		if (grapplingLoc == 0)
		if (pullAsideTargets.Length > 0) if ((transform.position - pullAsideTargets[closestPullAside].position).magnitude < 16 ) {

			for (var j=0; j<throwers.Length; j++) {
				hooks[j].position = throwers[j].position;

				grappleHookRenderEnable renderScript = hooks[j].GetComponent<grappleHookRenderEnable>();
				renderScript.thrower = throwers[j];

			}
			
			return;
		}



		if (grapplingLoc == 0) return;

				if (grappledTime < 0) grappledTime = Time.time;


			// The ship pose goes into the townJS statics before the level load, so the next scene
			// can read it.
			if (Time.time > grappledTime + 12) {
			townJS.prevShipPosition = ship.position;
			townJS.prevShipRotation = ship.rotation;
			townJS.prevShipDock = 1;
			SmoothFollow.closestShip = ship;
			SmoothFollow.killedShip = 1;
			PlayerPrefs.SetInt("Burned",id);
			Application.LoadLevel("Ship Game Close");
			}


		// hooks, throwing, throwingClosest and throwingYvel are indexed per thrower, so each needs
		// at least throwers.Length entries; the inner loop leaves each thrower aimed at its
		// nearest target.
		for (var i=0; i<throwers.Length; i++) {
			
			int chosenTarget = 0;
			float minDist = 100000.0f ;

			for (var j=0; j<targets.Length; j++) {
				float d = (throwers[i].position - targets[j].position).magnitude;
				if (d < minDist) {
					minDist = d;
					chosenTarget = j;
				}
				
				
				throwing[i] = 1;
				throwingClosest[i] = chosenTarget;
				throwingYvel[i] = 0.3f;

			}
			
		}
		
		
		for (var i=0; i<throwers.Length; i++) {
			
			Vector3 dir = targets[throwingClosest[i]].position - hooks[i].position;
			
			if (Time.time>grappledTime+0.2f) throwingYvel[i] = 0.0f;

			throwingYvel[i] -= 0.1f * Time.deltaTime;


			float mag = dir.magnitude;

			dir = dir.normalized;
			
			// Hooks close in at 2 units per second and snap onto the target within 0.2, so after
			// that they follow it.
			if (mag > 0.2f) {
				hooks[i].position += 2.0f * Time.deltaTime * dir;
				
				hooks[i].LookAt(hooks[i].position + dir);
			} else {
				hooks[i].position = targets[throwingClosest[i]].position;
			}


			throwingYvel[i] -= 0.1f * Time.deltaTime;
			
		}
	}
	
	void LateUpdate ()
	{
		if (grapplingLoc == 0) return;
		
		if (grappling != 0 && Time.time > grappledTime + 1) PlayerPrefs.SetInt("Grappling",1);
		
		// After 3 seconds this object slides at 0.5 per second across the ground plane, snapping
		// its x and z to the target once within 0.2.
		if (grappling != 0 && Time.time > grappledTime + 3) {
			
			
			Vector3 myDir = pullAsideTargets[closestPullAside].position - transform.position;
			myDir.y = 0;
			float mag = myDir.magnitude;
			myDir = myDir.normalized;
			
			if (mag > 0.2f) {
				transform.position += 0.5f * Time.deltaTime * myDir;
			} else {
				Vector3 pos = transform.position;
				pos.x = pullAsideTargets[closestPullAside].position.x;
				transform.position = pos;
				pos = transform.position;
				pos.z = pullAsideTargets[closestPullAside].position.z;
				transform.position = pos;
			}
			
			Quaternion startQ = transform.rotation;
			
			// Beyond 2.5 it faces its direction of travel; nearer, it aligns with the target's
			// forward, or with the reverse when it currently faces more than 90 degrees away from
			// it.
			if (mag > 2.5f) transform.LookAt(transform.position + myDir); else
			if (Vector3.Dot(transform.forward,pullAsideTargets[closestPullAside].forward) < 0) transform.LookAt(transform.position - pullAsideTargets[closestPullAside].forward); else
			transform.LookAt(transform.position + pullAsideTargets[closestPullAside].forward);
			
			
			Quaternion endQ = transform.rotation;

			transform.rotation = Quaternion.Slerp(startQ, endQ, 0.02f);	
			
		}
	}
}
