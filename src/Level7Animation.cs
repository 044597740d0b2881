/*
 * Flies the helicopter through six roof placements in turn and completes the level after the last
 * one.
 */
using UnityEngine;
using DG.Tweening;

public class Level7Animation : MonoBehaviour {
	int current = 0;
	public Transform parent;
	public GameObject[] roof;
	GameObject[] roofsTr = new GameObject[6];
	GameObject[] heliTr = new GameObject[6];
	void Start() {
		current = 0;
		// The index `i` maps to names numbered 1 to 6, so slot 0 is `_Roof1` and `_HeliRoof1`.
		for (int i = 0; i < 6; i++) {
			roofsTr [i] = GameObject.Find ("_Roof" + (i + 1));
			heliTr [i] = GameObject.Find ("_HeliRoof" + (i + 1));
		}
	}
	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "vehicleBody") {
			other.tag = "Untagged";
			transform.GetComponent<MeshRenderer> ().enabled = false;
			HelicopterController.landingAuto = true;
			MissionAI.instance.MissionDone ();
			MakeRoof (other.transform);
		}
	}

	/// <summary>
	/// Each round tweens the helicopter to its hover point in 4 seconds, then moves the roof to its
	/// target in 2 seconds before recursing. For example, when `current` goes from 5 to 6 the level
	/// completes, so six rounds take about 36 seconds.
	/// </summary>
	void MakeRoof(Transform heli) {
		heli.DOLocalRotate (heliTr[current].transform.eulerAngles, 4f).SetEase (Ease.Linear);
		heli.DOLocalMove (heliTr[current].transform.position, 4f).SetEase (Ease.Linear).OnComplete (()=> {
			// The roof is reparented first because its move and rotate tweens are local to
			// `parent`.
			roof [current].transform.SetParent (parent);
			roof [current].transform.DOLocalMove (roofsTr [current].transform.position, 2f).SetEase (Ease.Linear);
			roof [current].transform.DOScale (roofsTr [current].transform.localScale, 2f).SetEase (Ease.Linear);
			roof [current].transform.DOLocalRotate (roofsTr [current].transform.localEulerAngles, 2f).SetEase(Ease.Linear).OnComplete(()=> {
					current ++;
					if(current <= 5) {
						MakeRoof(heli);
					} else {
						GameManager.instance.LevelComplete ();
					}
			});
		});
	}
}
