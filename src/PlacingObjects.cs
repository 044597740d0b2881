using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Places each object in turn at its target, and repeats for rounds of objects until the shared
/// round count reaches 3.
/// </summary>
public class PlacingObjects : MonoBehaviour {

	public GameObject[] placingParents;
	public GameObject[] placingObjects;
	public Transform[] placingObjectsPositions;
	public GameObject placer;
	/// <summary>
	/// Static, so all instances share the round count; the level's end sets it back to 0 for the next play.
	/// </summary>
	public static int placing = 0;
	public int count = 0;
	public float animationSpeed = 1f;
	public void PlacingNow() {
		// The object is detached from its parent so that the world-space tweens are not moved by a
		// parent.
		placingObjects [count].transform.parent = null;
		placingObjects [count].transform.DORotate (placingObjectsPositions [count].eulerAngles, animationSpeed,RotateMode.Fast);
		// Each move's completion starts the next object. After the last one, rounds 0, 1 and 2
		// raise `placing` and bring in the next set, and the round that finds `placing` at 3
		// completes the level.
		placingObjects [count].transform.DOMove(placingObjectsPositions [count].position , animationSpeed).OnComplete (()=> {
			count++;
			if(count < placingObjects.Length) {
				PlacingNow ();
			} else  if (count == placingObjects.Length) {
				if (placing < 3) {

					placing++;
					placer.SetActive (true);
					StartCoroutine (WaitForAnother ());
					print ("Placing count: " + placing);
				
				} else if (placing >= 3) {
					placing = 0;
					FindObjectOfType<GameManager> ().LevelComplete ();
					print ("Completed");
				}
			}
		});
	}

	/// <summary>
	/// After 2.5 seconds, only the parent at index `placing` is active. Index 0 is never changed
	/// here; for example, `placing` 2 turns on parent 2 and turns off parents 1 and 3.
	/// </summary>
	IEnumerator WaitForAnother() {
		yield return new WaitForSeconds(2.5f);
		for (int a = 1; a < placingParents.Length; a++) {
			if(a == placing) {
				placingParents [a].SetActive (true);
			}else {
				placingParents [a].SetActive (false);
			}
		}
	}
}
