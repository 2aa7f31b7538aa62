// Stand-in for UnityEngine's sound: AudioClip, AudioSource (records what was played, plays on awake, stops when its clip has run its length) and UnityEngine.Audio's AudioMixer (stores exposed values).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        /// <summary>
        /// Ten seconds unless set; Unity's length is read-only, from the clip's data.
        /// </summary>
        public float length = 10f;
    }

    public class AudioSource : Behaviour
    {
        public static readonly List<AudioClip> playedClips = new List<AudioClip>();
        public AudioClip clip;
        public float volume = 1f;
        public bool loop, playOnAwake = true;
        [NonSerialized] float startedAt = -1f;
        public bool isPlaying => startedAt >= 0f && clip != null && (loop || Time.unscaledTime - startedAt < clip.length);
        public void Play() { if (clip == null) return; startedAt = Time.unscaledTime; playedClips.Add(clip); }
        public void Stop() => startedAt = -1f;
        public void PlayOneShot(AudioClip oneShot, float volumeScale = 1f) => playedClips.Add(oneShot);
        internal override void OnActivated() { if (enabledFlag && playOnAwake) Play(); }
        internal override void Disable() => Stop();
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();
        /// <summary>
        /// Always true; Unity returns false for an unexposed name.
        /// </summary>
        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }
}
