using ControlFreak2;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class HelicopterController : MonoBehaviour {

	/// <summary>
	/// Set while a landing's tweens fly the helicopter; the player's keys don't move it then.
	/// </summary>
	public static bool landingAuto;

	/// <summary>
	/// These are running totals of position and yaw. Each held key adds a fixed step per physics
	/// tick.
	/// </summary>
	private Vector3 movement;
	private Vector3 rot;


	// Use this for initialization
	void Start ()
	{
		movement = this.transform.localPosition;
		rot = this.transform.eulerAngles;
	}

	// Update is called once per frame
	void FixedUpdate ()
	{
		if (landingAuto)
			return;
		// Translate and the landing tweens move the helicopter too, so the totals start from its pose.
		movement = this.transform.localPosition;
		rot = this.transform.eulerAngles;
		//Moving Heli up and down
		if (CF2Input.GetKey(KeyCode.Alpha8) && this.transform.localPosition.y < 250f)
		{
			// Climbs 0.05 units per tick while the local height is below 250. At the default 0.02
			// s step that is 2.5 units per second.
			movement += new Vector3(0f, 0.05f, 0f);
			this.transform.localPosition = movement;
		}

		else if (CF2Input.GetKey(KeyCode.Alpha2))
		{
			// Descent stops once the local height is at or below 1.5.
			if (this.transform.localPosition.y > 1.5f)
			{
				movement -= new Vector3(0f, 0.05f, 0f);
				this.transform.localPosition = movement;
			}
		}

		//Moving HEli Forward and Backward
		if(CF2Input.GetKey(KeyCode.Keypad8))
		{
			// Translate moves one unit per tick along the helicopter's own forward axis.
			this.transform.Translate(Vector3.forward);
		}

		else if(CF2Input.GetKey(KeyCode.Keypad2))
		{
			this.transform.Translate(-Vector3.forward);
		}

		//Moving Heli Right and Left

		if (CF2Input.GetKey(KeyCode.Keypad6))
		{
			movement += new Vector3(0f, 0f, 0.05f);
			this.transform.position = movement;
			// Turning changes yaw by 1 degree per tick and also steps 0.05 along Z.
			rot += new Vector3 (0f, 1f, 0f);
			this.transform.eulerAngles = rot;
		}
		else if (CF2Input.GetKey(KeyCode.Keypad4))
		{
			movement += new Vector3(0f, 0f, 0.05f);
			this.transform.position = movement;
			rot -= new Vector3 (0f, 1f, 0f);
			this.transform.eulerAngles = rot;
		}
	}

}
