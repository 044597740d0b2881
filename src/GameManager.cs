using UnityEngine;

/// <summary>
/// The GamePlay scene's manager. The level's end shows the level-complete panel and the game's
/// end the game-over panel; a panel that is shown again just stays shown.
/// </summary>
public class GameManager : MonoBehaviour {
	public static GameManager instance;
	public GameObject levelCompletePanel;
	public GameObject gameOverPanel;

	void Awake() {
		instance = this;
	}

	public void LevelComplete() {
		levelCompletePanel.SetActive (true);
	}

	public void GameOver() {
		gameOverPanel.SetActive (true);
	}
}
