/*
 * Loops random music tracks, starting a new one whenever the AudioSource stops, and never repeats
 * the track that just ended back to back.
 */
using UnityEngine;
using System.Collections.Generic;

public class MusicPlayer : MonoBehaviour {
    public List<AudioClip> tracks;
    public UnityEngine.Audio.AudioMixer mixer;
    private AudioSource source;
    private int current;
    private int previous;

    void Awake () {
        source = GetComponent<AudioSource> ();
        current = -1;
        previous = -1;
        // Mixer volumes come from saved preferences, defaulting to -9 for music and 0 for effects.
        mixer.SetFloat("MusicVolume", PlayerPrefs.GetFloat("musicVolume", -9f));
        mixer.SetFloat("SFXVolume", PlayerPrefs.GetFloat("sfxVolume", 0f));
    }

    void Update () {
        if (!source.isPlaying) {
            // Records the track that just ended, so GetRandomTrack leaves it out.
            previous = current;
            current = GetRandomTrack();
            source.clip = tracks[current];
            source.Play();
        }
    }

    int GetRandomTrack () {
        List<int> options = new List<int>();

        for (int i = 0; i < tracks.Count; i++) {
            if (i != previous) {
                options.Add (i);
            }
        }

        // For example, with 3 tracks and previous 1, options are {0, 2}.
        return options [Random.Range (0, options.Count)];
    }
}
