/*
 * Button hooks that clear saved XP or all prefs, or grant XP.
 */
using UnityEngine;

public class ResetXP : MonoBehaviour {
	public void Reset(){
		PlayerPrefs.SetInt("XP", 0);
	}

	public void ResetSettings(){
		PlayerPrefs.DeleteAll();
	}

	public void GiveXP(){
		XP.GiveXP(76);
	}
}
