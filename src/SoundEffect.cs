using UnityEngine;

// Data for a sound effect that a SoundKit can play.
[System.Serializable]
public class SoundEffect {
    // Inner class encapsulating a list of settings for each SoundEffect.
    // See - http://docs.unity3d.com/ScriptReference/AudioSource.html
    [System.Serializable]
    public class AudioSourceSettings {
        public bool bypassEffects = false;
        public bool bypassListenerEffects = false;
        public bool bypassReverbZones = false;

        [Range(0, 256)]
        public int priority = 128;

        [Range(0, 1)]
        public float volume = 1;

        [Range(-3, 3)]
        public float pitch = 1;

        [Range(0, 1)]
        public float spatialBlend;

        [Range(0, 1.1f)]
        public float reverbZoneMix;

        public AudioRolloffMode volumeRolloff = AudioRolloffMode.Linear;
        public float minRolloffDistance = 1;
        public float maxRolloffDistance = 500;

        [Range(0, 360)]
        public float spread = 0;

        // Apply these settings to an AudioSource component.
        public void copyValues (AudioSource audioSource) {
            // Apply settings.
            audioSource.bypassEffects = bypassEffects;
            audioSource.bypassListenerEffects = bypassListenerEffects;
            audioSource.bypassReverbZones = bypassReverbZones;

            audioSource.priority = priority;
            audioSource.volume = volume;
            audioSource.pitch = pitch;

            audioSource.spatialBlend = spatialBlend;
            audioSource.reverbZoneMix = reverbZoneMix;

            audioSource.rolloffMode = volumeRolloff;
            audioSource.minDistance = minRolloffDistance;
            audioSource.maxDistance = maxRolloffDistance;

            audioSource.spread = spread;
        }
    }

    // The sound's name.
    public string name;

    // List of possible sound clips for this effect.
    public AudioClip[] soundEffectClips;

    // List of settings for the associated AudioSource components on the spawned object.
    public AudioSourceSettings soundEffectSettings = new AudioSourceSettings();

    // How close objects should be to hear this sound.
    public float alertRadius;

    // How loud this action is.
    public float alertLevel = 1;

    // Offset from container position to play from.
    public Vector3 offset = new Vector3(0f, 0f, 0f);

    // Should the sound effect be attached to the transform?
    public bool attachToTransform = true;

    // Tell the SoundKit to play a sound effect from this data.
    public AudioSource Play (Transform attachedTo) {
        // An effect with no clips plays nothing, spawns no noise, and returns null.
        if (soundEffectClips.Length < 1)
            return null;

        // The position includes the offset even when the source ends up parented, so an attached
        // sound starts offset from its holder.
        Vector3 newPosition = attachedTo.position + offset;

        // Create new game object and set parent as container object.
        GameObject soundEffect = new GameObject();
        soundEffect.name = "SoundEffect: " + name;
        soundEffect.transform.position = newPosition;

        if (attachToTransform)
            soundEffect.transform.parent = attachedTo;

        // Create audio source.
        AudioSource source = soundEffect.AddComponent<AudioSource>();

        // Apply settings and select sound.
        soundEffectSettings.copyValues(source);
        source.outputAudioMixerGroup = SFX_Controller.master.SFX_mixer;
        // For an int, Random.Range excludes the upper bound, so any clip index from 0 to Length-1
        // can be picked.
        source.clip = soundEffectClips[Random.Range(0, soundEffectClips.Length)];

        // Play sound!
        source.Play();

        // Destroy component after clip finishes.
        ExpirationTimer timer = soundEffect.AddComponent<ExpirationTimer>();
        // The object lives 0.1 seconds past the clip length, so playback is never cut off at the
        // end.
        timer.initialize(source.clip.length + .1f, 0f);

        // Spawn a noise object if needed.
        if (alertRadius > 0) {
            // Spawned at the holder: Noise.Start moves it by the offset.
            GameObject noise = Object.Instantiate(
                SFX_Controller.master.noisePrefab, attachedTo.position, Quaternion.identity
            );

            noise.GetComponent<Noise>().initialize(alertLevel, alertRadius, offset);
        }

        return source;
    }
}
