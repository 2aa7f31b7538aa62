/*
 * Plays sound effects by name through one shared static AudioSource. Clips are fetched from
 * AudioManager. Init must run before any static Play call, because it assigns the source and
 * applies saved mixer volumes.
 */
using UnityEngine;
using System.Collections.Generic;

public class SFX : MonoBehaviour {
	static AudioSource source;
    static Dictionary<string, AudioClip> soundDictionary;
    public UnityEngine.Audio.AudioMixer mixer;

    public void Init () {
        // The source is static, so the most recent Init decides which AudioSource every static
        // call uses.
        source = GetComponent<AudioSource> ();

        mixer.SetFloat("MusicVolume", PlayerPrefs.GetFloat("musicVolume", -9f));
        mixer.SetFloat("SFXVolume", PlayerPrefs.GetFloat("sfxVolume", 0f));
    }

    public static void Play (string soundName, float volume = 1f) {
        AudioClip clip = AudioManager.GetClip (soundName);
        // Names with no clip are skipped silently instead of playing anything.
        if (clip != null) {
            source.PlayOneShot (clip, volume);
        }
	}

    /// <summary>
    /// An instance method with no parameters, so it can be hooked up directly as a UI click
    /// handler.
    /// </summary>
    public void PlayUIClick () {
        AudioClip clip = AudioManager.GetClip ("click");
        if (clip != null) {
            source.PlayOneShot (clip);
        }
    }

    /// <summary>
    /// Maps a card type name to its reveal sound. Any type not listed here plays nothing.
    /// </summary>
    public static void PlaySoundForShowCard(string cardType)
    {
        switch (cardType)
        {
            case "ThreatCard":
                SFX.Play("threats_dealing_injuries", 1f);
                break;
            case "ItemCard":
                SFX.Play("drawing_the_explored_card-tool", 1f);
                break;
            case "CharacterCard":
                SFX.Play("drawing_the_explored_card-character", 1f);
                break;
            case "BookCard":
                SFX.Play("drawing_the_explored_card-book", 1f);
                break;
            case "FoodCard":
                SFX.Play("food", 1f);
                break;
            case "Card":
                SFX.Play("empty-card", 1f);
                break;
        }
    }
}
