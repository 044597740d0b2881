/*
 * When the main player enters, this marker reports the mission done and hides itself, and tweens
 * fly the player to the `_heliPos` spot in 5 seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HeliLanding : MonoBehaviour {
	private Transform landingPlace;
	void Start()
	{
		landingPlace = GameObject.Find ("_heliPos").transform;
	}
	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "MainPlayer") {
			other.tag = "Untagged";
			transform.GetComponent<Animator>().enabled = false;
			transform.GetComponent<MeshRenderer>().enabled = false;
			MissionAI.instance.MissionDone ();
			// While this flag is set, the helicopter controller skips its key handling, so the
			// tweens are the only thing moving it.
			HelicopterController.landingAuto = true;
			LandHeli (other.transform);
		}
	}

	void LandHeli(Transform t) {
		t.DOMove (landingPlace.position, 5f).SetEase (Ease.Linear);
		t.DORotate (landingPlace.eulerAngles, 5f).SetEase (Ease.Linear);
		// Scaling to its own current scale changes nothing, so this tween only acts as a 15-second
		// timer before control returns and the level ends.
		transform.DOScale (transform.localScale, 15f).OnComplete(()=> {
			HelicopterController.landingAuto = false;
			GameManager.instance.LevelComplete ();
		});
	}
}
