/*
 * Lets the hook grab one object whose tag is in the list, then keeps the object on the hook each
 * physics step until another script clears `once`.
 */
using UnityEngine;
using DG.Tweening;

public class HookPick : MonoBehaviour {

	public static bool picked = false;
	public string[] tagsToBePicked;
	public static HookPick instance;
	public Transform temp;
	public static bool once = true;

	void Awake() {
		instance = this;
	}
	void Start()
	{
		// The statics keep their values across scene loads, so each new hook resets them here.
		once = true;
		picked = false;
	}
	void OnTriggerEnter(Collider Other)
	{
		foreach (string tags in tagsToBePicked) {
			if (Other.tag == tags && !picked) {
				once = false;
				// `picked` blocks a second grab until the helipad clears it.
				picked = true;
				temp = Other.transform;
				MissionAI.instance.MissionDone();

				if (temp.childCount > 0) {
					this.temp.GetChild (0).gameObject.SetActive (false);
				}
			}
		}
	}

	void FixedUpdate() {
		if(!once) {
			temp.position = transform.position;
		}
	}
}
