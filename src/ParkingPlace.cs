/*
 * On a vehicle body's entry, the vehicle is frozen in place and the mission is reported done after
 * half a second. Level 4 also plays a scripted scene that parks the truck, releases two fish and
 * fills the aquarium, then completes the level. Start looks up the objects for that scene by name
 * only on level 4, so ParkTruck depends on them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class ParkingPlace : MonoBehaviour {
	private GameObject truck, pos, doorWaterTank , waterInsideAquarium;
	private Transform level , fish1 ,fish2, pos1 , pos2;
	public ParticleSystem water;
	private ParticleSystem.EmissionModule emit;
	private Transform parent;
	void Start() {
		if(Preferences.Instance.Level == 4 ) {
			truck = GameObject.FindGameObjectWithTag ("Player");
			pos = GameObject.Find ("_TruckParking");
			doorWaterTank = GameObject.Find ("_waterTankDoor");
			waterInsideAquarium = GameObject.Find ("_WaterGround");
			level = GameObject.Find ("_Level4 - Filling Water").transform;
			fish1 = GameObject.Find ("_Fish1").transform;
			fish2 = GameObject.Find ("_Fish2").transform;
			pos1 = GameObject.Find ("_Pos1F1").transform;
			pos2 = GameObject.Find ("_Pos2F1").transform;
			emit = water.emission;
			// The water particles stay off until the tank door opens.
			emit.enabled = false;
		}
	}
	void OnTriggerEnter(Collider other) {
		if(other.gameObject.tag == "vehicleBody") {
			if(Preferences.Instance.Level == 4 ) {
				StartCoroutine (waitComplete (other.gameObject));
				StartCoroutine (ParkTruck ());
			} else {
				StartCoroutine (waitComplete (other.gameObject));
			}
		}
	}
	IEnumerator waitComplete(GameObject t) {
		yield return new WaitForSeconds(0.5f);
		// GetComponentInParent lets the trigger hit a child collider while the whole vehicle's
		// body is frozen. Turning gravity off, making the body kinematic and freezing every axis
		// keeps it still.
		t.GetComponentInParent<Rigidbody> ().useGravity = false;
		t.GetComponentInParent<Rigidbody> ().isKinematic = true;
		t.GetComponentInParent<Rigidbody> ().constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ;
		MissionAI.instance.MissionDone();
	}

	/// <summary>
	/// Timeline from the trigger: at 0.5 s, control is removed and the truck tweens to the parking
	/// pose for 2 s. At 3 s the fish and the water start; at 6.5 s the fish hide; at 15.5 s the
	/// level completes.
	/// </summary>
	IEnumerator ParkTruck() {
		yield return new WaitForSeconds(0.5f);
		truck.GetComponent<RCC_CarControllerV3> ().canControl = false;
		truck.transform.DOMove (pos.transform.localPosition, 2f).SetEase (Ease.Linear);
		truck.transform.DORotate (pos.transform.localEulerAngles, 2f).SetEase (Ease.Linear);
		yield return new WaitForSeconds(2.5f);
		// The fish go under the level object before their pos1-then-pos2 tweens; the first fish
		// takes 1 s per leg and the second 1.5 s.
		fish1.SetParent (level);
		fish2.SetParent (level);
		fish1.DOMove (pos1.localPosition , 1f).SetEase (Ease.Linear).OnComplete(()=> {
			fish1.DOMove(pos2.localPosition , 1f).SetEase (Ease.Linear);
		});

		fish2.DOMove (pos1.localPosition, 1.5f).SetEase (Ease.Linear).OnComplete(()=> {
			fish2.DOMove(pos2.localPosition , 1.5f).SetEase (Ease.Linear);
		});

		fish1.DORotate (pos1.localEulerAngles , 1f).SetEase (Ease.Linear).OnComplete(()=> {
			fish1.DORotate(pos2.localEulerAngles , 1f).SetEase (Ease.Linear);
		});

		fish2.DORotate (pos1.localEulerAngles , 1.5f).SetEase (Ease.Linear).OnComplete(()=> {
			fish2.DORotate(pos2.localEulerAngles, 1.5f).SetEase (Ease.Linear);
		});
		doorWaterTank.transform.DOLocalMoveY (4.05f, 1f).SetEase (Ease.Linear);
		emit.enabled = true;
		// The emission stays on only while the water surface rises over 3 seconds.
		waterInsideAquarium.transform.DOLocalMoveY (-1.2f, 3f).SetEase (Ease.Linear).OnComplete(()=> {
			emit.enabled = false;
		});
		yield return new WaitForSeconds(3.5f);
		fish1.gameObject.SetActive (false);
		fish2.gameObject.SetActive (false);
		yield return new WaitForSeconds(9f);
		GameManager.instance.LevelComplete ();
	}

}
