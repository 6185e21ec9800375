// Stand-in for the Unity engine (UnityEngine.ParticleSystem): keeps its values; no particles are
// simulated. Play and Stop act on the system and the systems below it, as in Unity; a playing system
// plays until stopped.
using System;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public struct EmissionModule
        {
            internal ParticleSystem system;
            public bool enabled { get { return system.emitting; } set { system.emitting = value; } }
        }

        bool emitting = true;
        [NonSerialized] bool playing;

        public EmissionModule emission { get { return new EmissionModule { system = this }; } }
        public Color startColor { get; set; } = Color.white;
        public bool isPlaying { get { return playing; } }

        public void Play() { foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) p.playing = true; }
        public void Stop() { foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) p.playing = false; }
    }
}
