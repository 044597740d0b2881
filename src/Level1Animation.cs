/*
 * Plays a timed handshake on the business man and the worker, each found by name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class Level1Animation : MonoBehaviour {

	GameObject bznsMan , worker , bznsManCar , workerCar , dlgBznsManWorker;
	Image blackScreen;
	void Start () {
		bznsMan = GameObject.Find ("_BusinessMan");
		worker = GameObject.Find ("_Constructor");
	}
	
	/// <summary>
	/// Walk is turned off and HandShake on; after 2 seconds the coroutine sets HandShake back to
	/// false, so the animator can leave that state.
	/// </summary>
	public void StopWorker() {
		worker.GetComponent<Animator> ().SetBool ("Walk", false);
		worker.GetComponent<Animator> ().SetBool ("HandShake", true);
		StartCoroutine (StopAnim (worker, "HandShake", 2f));
	}

	public void StopBusinessMan() {
		bznsMan.GetComponent<Animator> ().SetBool ("Walk", false);
		bznsMan.GetComponent<Animator> ().SetBool ("HandShake", true);
		StartCoroutine (StopAnim (bznsMan, "HandShake", 2f));
	}

	/// <summary>
	/// Waits in scaled time, then clears the given bool on the object's Animator.
	/// </summary>
	IEnumerator StopAnim(GameObject containAnimator , string animName , float timeToStop) {
		yield return new WaitForSeconds (timeToStop);
		containAnimator.GetComponent<Animator> ().SetBool (animName, false);
	}
}
