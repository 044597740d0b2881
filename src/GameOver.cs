/*
 * Calls game over when a collider with one of three player or vehicle tags enters.
 */
using UnityEngine;

public class GameOver : MonoBehaviour {

	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player" || other.tag == "MainPlayer" || other.tag == "vehicleBody")
			GameManager.instance.GameOver();
	}
}
