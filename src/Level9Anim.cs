/*
 * When the player arrives, hides this marker, turns off the player controls and tweens the cake
 * into place, then completes the level after 4 seconds.
 */
using UnityEngine;
using DG.Tweening;

public class Level9Anim : MonoBehaviour {
	public Transform cake;
	public Transform cakePos;
	public Transform parentL;

	void OnTriggerEnter (Collider other) {
		if (other.tag == "Player") {
			print ("Player Reached");
			transform.GetComponent<Animator>().enabled = false;
			transform.GetComponent<MeshRenderer>().enabled = false;
			MissionAI.instance.humanControls.SetActive (false);
			cake.SetParent (parentL);
			cake.DOMove (cakePos.position, 2f).SetEase (Ease.Linear);
			cake.DORotate (cakePos.eulerAngles, 2f).SetEase (Ease.Linear);
			// This scales to the current scale, so it only serves as a 4-second timer.
			transform.DOScale (transform.localScale, 4f).OnComplete (()=> {
				GameManager.instance.LevelComplete ();
			});
		}
	}
}
