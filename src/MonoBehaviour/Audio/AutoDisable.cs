/*
 * Deactivates this object `disableAfter` seconds after each enable.
 */
using UnityEngine;

public class AutoDisable : MonoBehaviour {

	public float disableAfter = 5f;

	void OnEnable () {
		// A new timer is scheduled on every enable.
		Invoke ("Disable", disableAfter);
	}

	void Disable () {
		gameObject.SetActive (false);
	}
}
