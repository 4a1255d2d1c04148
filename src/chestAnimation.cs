using UnityEngine;
using System.Collections;

public class chestAnimation : MonoBehaviour {
	public static  int foundTreasure = 0;
	
	public  Transform player;
	
	public  int opened = 0;
	public  int bones = 0;
	
	public virtual IEnumerator FoundTreasure() {
	 // Value 1 means bones and 2 means gold. The reward is saved under "Gold", and the flag clears
	 // after 6 or 20 seconds; the bones timer leaves a gold chest opened meanwhile alone.
	 if (foundTreasure == 1) {
	  yield return new WaitForSeconds(6);
	  if (foundTreasure == 1) foundTreasure = 0;
	 }
	 else if (foundTreasure == 2) {
	  character.gold += 4000;
	  PlayerPrefs.SetInt("Gold", character.gold); 

	  yield return new WaitForSeconds(20);
	  foundTreasure = 0;
	 }
	}
	
	public virtual void Update() {
		if (opened == 0) {
			// Opened is set first so each chest opens and pays out only once.
			if ((player.position - transform.position).magnitude < 1) {
				opened = 1;
				animation.Play("open");
				if (bones != 0) {
					foundTreasure = 1;
				} else {
					foundTreasure = 2;
				}
				StartCoroutine(FoundTreasure());
			}
		}
	}
}
