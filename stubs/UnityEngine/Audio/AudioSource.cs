// Stand-in for the Unity engine (UnityEngine.AudioSource): keeps its settings; nothing is heard. Play
// starts the clip; each frame the playback time advances by the real (unscaled) frame time x |pitch|,
// and a clip that is not looping stops at its end. A disabled or inactive source does not play.
using System;
using UnityEngine.Audio;

namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    public sealed class AudioSource : Behaviour, IEngineUpdate
    {
        [NonSerialized] bool playing, paused;
        [NonSerialized] float playTime;

        public AudioClip clip { get; set; }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public int priority { get; set; } = 128;
        public float spatialBlend { get; set; }
        public float reverbZoneMix { get; set; } = 1f;
        public AudioRolloffMode rolloffMode { get; set; } = AudioRolloffMode.Logarithmic;
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public float spread { get; set; }
        public bool bypassEffects { get; set; }
        public bool bypassListenerEffects { get; set; }
        public bool bypassReverbZones { get; set; }

        public bool playOnAwake { get; set; } = true;
        internal override void OnEngineEnable() { if (playOnAwake) Play(); }

        public bool isPlaying { get { return playing && !paused && enabled && gameObject.activeInHierarchy; } }
        /// <summary>Playback position in seconds.</summary>
        public float time
        {
            get { return playTime; }
            set { playTime = clip == null ? 0f : Mathf.Clamp(value, 0f, clip.length); }
        }

        public void Play()
        {
            if (!enabled || !gameObject.activeInHierarchy) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            if (clip == null) return;
            playing = true;
            paused = false;
            playTime = 0f;
        }
        public void Stop() { playing = paused = false; playTime = 0f; }
        public void Pause() { if (playing) paused = true; }
        public void UnPause() { paused = false; }

        /// <summary>Plays the clip once from a new object at position, destroyed when the clip is over.</summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f)
        {
            if (clip == null) return;
            var go = new GameObject("One shot audio");
            go.transform.position = position;
            AudioSource source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.spatialBlend = 1f;
            source.volume = volume;
            source.Play();
            Object.Destroy(go, clip.length * (Time.timeScale < 0.01f ? 0.01f : Time.timeScale));
        }

        void IEngineUpdate.EngineUpdate()
        {
            if (!playing || paused || clip == null) return;
            playTime += Time.unscaledDeltaTime * Math.Abs(pitch);
            if (playTime < clip.length - 1e-4f) return;
            if (loop && clip.length > 0f) playTime %= clip.length;
            else Stop();
        }
    }
}
