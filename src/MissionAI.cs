using UnityEngine;

/// <summary>
/// The level's mission guide. missionPoints are the level's points in order; each step done shows
/// the next one, and the step after the last point completes the level. The point that reported
/// hides its own marker.
/// </summary>
public class MissionAI : MonoBehaviour {
	public static MissionAI instance;
	public GameObject humanControls;
	public GameObject[] missionPoints;
	int done = 0;

	void Awake() {
		instance = this;
	}

	public void MissionDone() {
		done++;
		if (done < missionPoints.Length) {
			missionPoints [done].SetActive (true);
		} else {
			GameManager.instance.LevelComplete ();
		}
	}
}
