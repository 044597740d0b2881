/*
 * The drop zone shows the place-glass button while a `Picked` object is inside it, and Level8 uses
 * that button to snap the next glass into its slot.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
namespace Level_8{
	public class DropArea : MonoBehaviour
	{
		public string OtherTag = "Picked";

		void OnTriggerEnter(Collider other)
		{
			if(other.CompareTag(OtherTag))
			{
				// The static instance is set in Level8's Start, so this needs that Start to have
				// run.
				Level8.instance.currentcollider=other.gameObject;

				Level8.instance.btnplaceglass.SetActive(true);

			}

		}
		void OnTriggerExit(Collider other)
		{
			if(other.CompareTag(OtherTag))
			{
				Level8.instance.currentcollider=null;
				Level8.instance.btnplaceglass.SetActive(false);
			}
		}
	}
	/// <summary>
	/// `place` and `positions` are paired by index, and `count` steps through them one pair per
	/// button press.
	/// </summary>
	public class Level8 : MonoBehaviour {

		public static Level8 instance;
		public GameObject Vehicle;
		public GameObject Controls;
		public float anlge;
		public RectTransform progressbar;
		public GameObject btnplaceglass;
		public GameObject currentcollider;
		public GameObject[] positions;
		public GameObject[] place;
		int count=0;
		// Use this for initialization
		void Start () 
		{
			instance=this;
			// The controls, the button binding and the progress bar slide all wait 5 seconds.
			Invoke("LateStart",5);
		}


		public void LateStart()
		{
			Controls.SetActive(true);
			Controls.transform.GetChild(0).gameObject.SetActive(false);
			// Clearing the listeners first makes sure one press calls PlaceGlass only once.
			btnplaceglass.GetComponent<Button>().onClick.RemoveAllListeners();
			btnplaceglass.GetComponent<Button>().onClick.AddListener(PlaceGlass);
			progressbar.DOAnchorPosY(-50,1);
		}

		public void PlaceGlass()
		{
			btnplaceglass.SetActive(false);
			// The object in the drop zone is turned off, and the matching `place` object moves,
			// turns and scales to its slot in 0.5 seconds.
			currentcollider.SetActive(false);
			Transform ptr = place[count].transform;
			Transform ctr = positions[count].transform;
			count++;
			ptr.SetParent(ctr.parent);
			ptr.DOMove(ctr.position,0.5f);
			ptr.DORotateQuaternion(ctr.rotation,0.5f);
			ptr.DOScale(ctr.localScale,0.5f);
		}
	}
}
