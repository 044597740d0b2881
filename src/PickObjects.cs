/*
 * Prints whether a collision came from a `Loader`-tagged object.
 */
using DG.Tweening;
using UnityEngine;

public class PickObjects : MonoBehaviour {
	
		void OnCollisionEnter(Collision other) {
		if(other.gameObject.tag == "Loader") {
			print("Mission Done");
		} else {
			print("Mission Failed");
		}
	}
	
}
