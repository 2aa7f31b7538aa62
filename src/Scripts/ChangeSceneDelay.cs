/*
 * After delay seconds from Start, shows the game summary when an Achiever instance exists, then
 * loads the scene named by sceneName.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ChangeSceneDelay : MonoBehaviour {
	
	public string sceneName;
	public float delay;

	void Start () {
		Invoke("ChangeScene", delay);
	}

	public void ChangeScene () {
		if (Achiever.instance != null) Achiever.instance.ShowGameSummary();
		SceneManager.LoadScene(sceneName);
	}
}
