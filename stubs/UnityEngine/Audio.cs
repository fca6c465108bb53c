// Stand-in for UnityEngine's audio (engine): sources and mixers hold their values; no sound is played.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool mute { get; set; }
        public float spatialBlend { get; set; }
        public bool isPlaying { get; private set; }

        /// <summary>
        /// Only flips isPlaying, which stays true until Stop, unlike Unity, where it turns false
        /// when a non-looping clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        AudioMixerGroup group;

        /// <summary>One group whose audioMixer is this mixer.</summary>
        public AudioMixerGroup[] FindMatchingGroups(string subPath) => new[] { group ??= new AudioMixerGroup { audioMixer = this, name = subPath } };
        public bool SetFloat(string name, float value) { floats[name] = value; return true; }
        public bool GetFloat(string name, out float value) => floats.TryGetValue(name, out value);
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; internal set; }
    }
}
