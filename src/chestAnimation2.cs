/*
 * When the shared timeToOpen becomes nonzero, every unopened chest shows its skin renderers and
 * plays "open" once.
 */
using UnityEngine;

public class chestAnimation2 : MonoBehaviour {
	public static  int timeToOpen = 0;
	public  int opened = 0;
	public  int bones = 0;
	public  Transform[] skin;
	
	
	public virtual void Update () {
		if (opened == 0 && timeToOpen != 0) {

			for (int i = 0; i < skin.Length; i++) {
				skin[i].renderer.enabled = true;
			}

			opened = 1;
			animation.Play("open");
		}
	}
}
