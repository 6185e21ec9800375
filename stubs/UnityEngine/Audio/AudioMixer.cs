// Stand-in for the Unity engine (UnityEngine.Audio.AudioMixer, AudioMixerGroup): a mixer keeps the
// values set on its exposed parameters; nothing is mixed. Mixers are assets in Unity: the host makes
// them with the public constructors here (not Unity API).
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public sealed class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();

        /// <summary>Host side (not Unity API).</summary>
        public AudioMixer(string name = "AudioMixer") { this.name = name; }

        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        /// <summary>False (and 0) for a parameter never set.</summary>
        public bool GetFloat(string name, out float value) { return values.TryGetValue(name, out value); }
    }

    public sealed class AudioMixerGroup : Object
    {
        /// <summary>Host side (not Unity API): a group of this mixer.</summary>
        public AudioMixerGroup(AudioMixer mixer, string name) { audioMixer = mixer; this.name = name; }

        public AudioMixer audioMixer { get; private set; }
    }
}
