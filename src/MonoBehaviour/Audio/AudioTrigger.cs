/*
 * Plays this object's AudioSource once, `time` seconds after Awake.
 */
using UnityEngine;

public class AudioTrigger : MonoBehaviour {

	public float time;

	void Awake () {
		// Delays by `time` seconds; zero plays on the next Invoke check.
		Invoke ("StartSpeech", time);
	}

	void StartSpeech () {
		GetComponent<AudioSource> ().Play ();
	}
}
