/*
 * Copies target's rotation after animation while the static useOwnAnimation is 0; matchPosRot
 * reads these statics to choose its clip.
 */
using System;
using UnityEngine;

[Serializable]
public class match : MonoBehaviour
{
	public Transform target;	
	[NonSerialized]
	public static int useOwnAnimation = 0;
	[NonSerialized]
	public static String useOwnAnimationStr = "walk";
	public match() {
	}
	
	// Update is called once per frame
	void LateUpdate ()
	{
		if (useOwnAnimation == 0) transform.rotation = target.rotation;
	}
}
