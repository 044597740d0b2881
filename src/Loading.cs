/*
 * Loads the target scene in the background and drives two fill images from its progress, then
 * activates the scene once the bars are full.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class Loading : MonoBehaviour {
	public Image sd;
	public Image sdReverse;
	AsyncOperation async;
	public string sceneName = "GamePlay";
	// Use this for initialization
	void Start () {
		Time.timeScale = 1;
		async = SceneManager.LoadSceneAsync(sceneName);
		// With activation held back, Unity stops progress at 0.9 until this is set to true.
		async.allowSceneActivation = false;
		ZalrefenSdk.Instance.HideBanner ();
		ZalrefenSdk.Instance.ShowNative ();
		_Loading ();
	}

	/// <summary>
	/// Below 0.9, the bars tween toward the progress and the reverse bar fills to its complement;
	/// for example, 0.4 gives 0.4 and 0.6 over 2 seconds. The check then runs again 0.5 seconds
	/// later. At 0.9 or above, both bars finish in 2 seconds and the scene activates.
	/// </summary>
	public void _Loading() {
		if (async.progress >= 0.9f) {
			sdReverse.DOFillAmount (0f, 2f).SetEase (Ease.Linear);
			sd.DOFillAmount (1f, 2f).SetEase (Ease.Linear).OnComplete (()=> {
				async.allowSceneActivation = true;
				ZalrefenSdk.Instance.HideNative ();
			}).WaitForCompletion();
		} else {
			sdReverse.DOFillAmount (1f-async.progress, 2f).SetEase (Ease.Linear);
			sd.DOFillAmount (async.progress, 2f).SetEase (Ease.Linear).OnComplete (()=> {
				Invoke("_Loading",0.5f);
			}).WaitForCompletion();
		}
	}
}
