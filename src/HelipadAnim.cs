/*
 * Receives an object the hook carries in, snaps it into the pose of this pad's first child, and
 * completes the level after a 7-second timer.
 */
using UnityEngine;
using DG.Tweening;

public class HelipadAnim : MonoBehaviour {
	Vector3 size, rot, pos;
	void Start()
	{
		// The first child's local scale, rotation and position are kept as the target pose,
		// because the carried object is parented here and tweened in local space.
		size = transform.GetChild (0).localScale;
		rot = transform.GetChild (0).localEulerAngles;
		pos = transform.GetChild (0).localPosition;
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "PickAble") {
			other.tag = "Untagged";
			// Resetting the hook's statics stops its FixedUpdate from pinning the object, so the
			// local tweens can move it.
			HookPick.picked = false;
			HookPick.once = true;
			other.transform.SetParent (transform);
			transform.GetComponent<MeshRenderer> ().enabled = false;
			other.transform.DOLocalMove (pos, 5f).SetEase (Ease.Linear);
			other.transform.DOLocalRotate (rot, 5f).SetEase (Ease.Linear);
			other.transform.DOScale (size, 5f).SetEase (Ease.Linear);
			transform.DOScale (transform.localScale, 7f).OnComplete(()=> {
				GameManager.instance.LevelComplete();
			});
		}
	}
}
