/*
 * Groups the assigned clips at Awake into variants under a shared base name, and GetClip returns a
 * random variant through the static instance. Awake must run before any GetClip call.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour
{
    public static AudioManager instance;
    public List<AudioClip> sounds;

    Dictionary<string, List<AudioClip>> dictionary;

    void Awake()
    {
        instance = this;

        dictionary = new Dictionary<string, List<AudioClip>>();
        foreach (AudioClip sound in sounds)
        {
            // A trailing underscore plus digits marks a variant, so "Hit_1" and "Hit_2" both land
            // under "Hit". A name without that suffix is added as its own key, and Dictionary.Add
            // throws if that key already exists.
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"_\d+$");
            System.Text.RegularExpressions.Match match = regex.Match(sound.name);
            if (match.Success)
            {
                string name = sound.name.Remove(match.Index, match.Length);
                if (dictionary.ContainsKey(name))
                {
                    dictionary[name].Add(sound);
                }
                else
                {
                    List<AudioClip> sounds = new List<AudioClip>();
                    sounds.Add(sound);
                    dictionary.Add(name, sounds);
                }
            }
            else
            {
                List<AudioClip> sounds = new List<AudioClip>();
                sounds.Add(sound);
                dictionary.Add(sound.name, sounds);
            }
        }
    }

    public static AudioClip GetClip(string clipName)
    {
        List<AudioClip> clips = new List<AudioClip>();
        if (instance.dictionary.TryGetValue(clipName, out clips))
        {
            // The int overload of Random.Range excludes its upper bound, so the index always falls
            // inside the list.
            return clips[UnityEngine.Random.Range(0, clips.Count)];
        }
        else
        {
            Debug.LogError("AudioManager: Couldn't find sound - " + clipName);
            return null;
        }
    }
}
