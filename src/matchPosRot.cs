/*
 * Each LateUpdate zeroes the local x and z and copies target's rotation. If match.useOwnAnimation
 * is nonzero, parent's animation cross-fades to match.useOwnAnimationStr, which is recorded in
 * onAnim; otherwise parent's animation is disabled.
 */
using System;
using UnityEngine;

[Serializable]
public class matchPosRot : MonoBehaviour
{
	public Transform parent;
	public Transform target;
	public String onAnim;

	void LateUpdate ()
	{
		Vector3 pos = transform.localPosition;
		pos.x = 0.0f;
		transform.localPosition = pos;
		
		pos = transform.localPosition;
		pos.z = 0.0f;
		transform.localPosition = pos;
		
		transform.rotation = target.rotation;
		
		if (match.useOwnAnimation == 0) { 
		
		parent.animation.enabled = false;
		return;
		}
		
		parent.animation.enabled = true;
		parent.animation.CrossFade(match.useOwnAnimationStr);
		onAnim = match.useOwnAnimationStr;
	}
}
