/*
 * Loads preferences into the settings controls when the panel is enabled and saves them back when
 * it is disabled, pushing the volume slider values into the audio mixer's exposed parameters.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class Settings : MonoBehaviour {
	public Toggle colourBlindToggle;
	public Toggle tutorialToggle;

	public Slider musicVolumeSlider;
	public Slider sfxVolumeSlider;

	public Dropdown languageDropdown;

	public AudioMixer mixer;

	/// <summary>
	/// A slider at or below this value forces its channel to -80; for example, -65 is applied first
	/// and then replaced by -80.
	/// </summary>
	int muteThreshold = -60;

	void OnEnable(){
		LoadSettings();
	}

	void OnDisable(){
		SaveSettings();
	}

	public void SaveSettings(){
		PlayerPrefs.SetFloat("musicVolume", musicVolumeSlider.value);
		PlayerPrefs.SetFloat("sfxVolume", sfxVolumeSlider.value);

        if (languageDropdown != null) {
            PlayerPrefs.SetString("languageCode", languageDropdown.captionText.text);
        }

		// PlayerPrefs has no bool setter, so toggles are stored as 0 or 1.
		PlayerPrefs.SetInt("colourblind", colourBlindToggle.isOn == false ? 0 : 1);
		PlayerPrefs.SetInt("tutorial", tutorialToggle.isOn == false ? 0 : 1);

		PlayerPrefs.Save();
	}

	public void LoadSettings(){
		musicVolumeSlider.value = PlayerPrefs.GetFloat("musicVolume", -9);
		sfxVolumeSlider.value = PlayerPrefs.GetFloat("sfxVolume", 0);

        if (languageDropdown != null) {
            languageDropdown.GetComponent<LanguageSelection>().Init(PlayerPrefs.GetString("languageCode"));
        }

		// Unset keys give colourblind off and tutorial on.
		colourBlindToggle.isOn = PlayerPrefs.GetInt("colourblind") == 1;
		tutorialToggle.isOn = PlayerPrefs.GetInt("tutorial", 1) == 1;

		UpdateVolume();
	}

	public void UpdateVolume(){
		mixer.SetFloat("MusicVolume", musicVolumeSlider.value);
		mixer.SetFloat("SFXVolume", sfxVolumeSlider.value);

		if(musicVolumeSlider.value <= muteThreshold){
			mixer.SetFloat("MusicVolume", -80);
		}

		if(sfxVolumeSlider.value <= muteThreshold){
			mixer.SetFloat("SFXVolume", -80);
		}
	}

	public void UpdateVolumeFromPrefs(){
		// Applies the stored volumes directly, without the sliders; unset music falls back to -9
		// and unset sfx to 0.
		mixer.SetFloat("MusicVolume", PlayerPrefs.GetFloat("musicVolume", -9));
		mixer.SetFloat("SFXVolume", PlayerPrefs.GetFloat("sfxVolume"));

		if(PlayerPrefs.GetFloat("musicVolume") <= muteThreshold){
			mixer.SetFloat("MusicVolume", -80);
		}

		if(PlayerPrefs.GetFloat("sfxVolume") <= muteThreshold){
			mixer.SetFloat("SFXVolume", -80);
		}
	}
}
