/*
 * Lands a vehicle-tagged body on the island or hospital pad chosen by the flags, by tweening it
 * there for 15 seconds while manual flight is paused.
 */
using UnityEngine;
using DG.Tweening;

public class HeliParkingIsland : MonoBehaviour {
	public Transform heliIsland, heliHosp;
	public bool isIsland, isHosp;
	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "vehicleBody") {
			// Untagging and disabling the box collider keep a second entry from starting another
			// landing; the finishing callback puts the `vehicleBody` tag back.
			other.tag = "Untagged";
			transform.GetComponent<BoxCollider> ().enabled = false;
			HelicopterController.landingAuto = true;
			MissionAI.instance.MissionDone ();
			if (transform.childCount > 0) {
				transform.GetChild (0).gameObject.SetActive (false);
			}
			// If both flags are set, both landings start on the same body at once.
			if (isIsland) {
				LandAuto (heliIsland, other.transform);
			}
			if (isHosp) {
				LandAuto (heliHosp, other.transform);
			}
		}
	}

	void LandAuto(Transform landingPlace , Transform heli) {
		heli.DOMove (landingPlace.position, 15f).SetEase (Ease.Linear);
		// The rotation's completion reports the mission done a second time, after the call made on
		// entry, and then hands control back.
		heli.DORotate (landingPlace.eulerAngles, 15f).SetEase (Ease.Linear).OnComplete (() =>{
			MissionAI.instance.MissionDone ();
			heli.tag = "vehicleBody";
			HelicopterController.landingAuto = false;
		});
	}
}
