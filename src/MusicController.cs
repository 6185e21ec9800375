/*
 * Plays one named track out of sceneMusic by fading it in while fading the others out, and stores
 * the music volume and mute choice in PlayerPrefs. Each Music entry wraps an AudioSource, and its
 * fades run as coroutines on the shared master instance, which must exist before any fade starts.
 * The mixer parameter holds decibels, and setVolume and getVolume convert between them and a
 * linear 0 to 1 volume.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class MusicController : MonoBehaviour
{
    [Serializable]
    public class Music
    {
        public string name;
        public AudioSource source;
        public bool pauseOnStop;

        public float fadeInTime;
        public float fadeOutTime;

        private float defaultVolume;
        /// <summary>
        /// The running fade; a new fade stops it first so two coroutines never move the same
        /// volume.
        /// </summary>
        private Coroutine fade;
        private bool paused = false;

        public void setDefaultVolume(float v)
        {
            defaultVolume = v;
        }

        public void play()
        {
            // A paused track resumes where it stopped; a playing one is left alone rather than
            // restarted.
            if (paused)
            {
                source.UnPause();
                paused = false;
            }
            else if (!source.isPlaying)
            {
                source.Play();
            }
        }
        
        public void stop()
        {
            if (pauseOnStop)
            {
                source.Pause();
                paused = true;
            }
            else
            {
                source.Stop();
            }
        }

        public void FadeIN(float t)
        {
            if (fade != null)
            {
                MusicController.master.StopCoroutine(fade);
            }
            // A stopped or paused track starts from silence and rises to the volume it had at
            // Awake.
            if (!source.isPlaying)
            {
                source.volume = 0f;
            }
            play();
            fade = MusicController.master.StartCoroutine(MusicController.master.FadeVolume(this, defaultVolume, t));
        }

        public void FadeOUT(float t)
        {
            if (fade != null)
            {
                MusicController.master.StopCoroutine(fade);
            }
            fade = MusicController.master.StartCoroutine(MusicController.master.FadeVolume(this, 0f, t));
        }

        public bool isPlaying()
        {
            return source.isPlaying;
        }

        public void PausePlaying(Music m)
        {

        }
    }

    public const string MUSIC_TOGGLE_NAME = "musicMuted";
    public const string VOLUME_VALUE_NAME = "musicVolume";
    public const float VOLUME_MIN = -80;
    public const float VOLUME_MAX = 10;

    public static MusicController master;

    public AudioMixerGroup musicMixer;
    public KeyCode muteKey;
    public KeyCode muteKeyModifier;

    private static Music playing;
    public static Music Playing
    {
        get { return playing; }
    }

    public Music[] sceneMusic;

    void Awake()
    {
        foreach (var m in sceneMusic)
        {
            // The volume set in the scene becomes the target for later fade-ins.
            m.setDefaultVolume(m.source.volume);
        }

        // The first instance to wake becomes master; later ones still run their own Awake and
        // Update.
        if (master == null)
        {
            master = this;
        }

        playing = findPlaying();
    }

    void Start()
    {
        if (PlayerPrefs.HasKey(VOLUME_VALUE_NAME))
        {
            loadVolume();
        }

        // GetInt gives 0 for a missing key, so music starts unmuted until the player mutes it.
        mute(PlayerPrefs.GetInt(MUSIC_TOGGLE_NAME) == 1);
    }

    void Update()
    {
        if (Input.GetKey(muteKeyModifier) && Input.GetKeyDown(muteKey))
        {
            // Reads the stored flag and sets the opposite, so each key press switches mute.
            mute(PlayerPrefs.GetInt(MUSIC_TOGGLE_NAME) == 0);
        }
    }

    public void setVolume(float vol)
    {
        // Converts linear volume to decibels: 0.5 gives about -6.02 dB, and 0 gives negative
        // infinity, which is raised to -80.
        float decibels = Mathf.Max(20 * Mathf.Log10(vol), VOLUME_MIN);

        musicMixer.audioMixer.SetFloat(VOLUME_VALUE_NAME, decibels);
    }

    public float getVolume()
    {
        float v;

        musicMixer.audioMixer.GetFloat(VOLUME_VALUE_NAME, out v);

        // VOLUME_MAX is 10, so this is 10^(dB/20), the inverse of setVolume: -6.02 dB gives about
        // 0.5.
        return Mathf.Pow(VOLUME_MAX, v / 20);
    }

    public void saveVolume()
    {
        float musicValue;
        musicMixer.audioMixer.GetFloat(VOLUME_VALUE_NAME, out musicValue);

        PlayerPrefs.SetFloat(VOLUME_VALUE_NAME, musicValue);
    }

    public void loadVolume()
    {
        // With no saved value GetFloat gives 0, that is 0 dB.
        var musicValue = PlayerPrefs.GetFloat(VOLUME_VALUE_NAME);

        musicMixer.audioMixer.SetFloat(VOLUME_VALUE_NAME, musicValue);
    }

    public void mute(bool m)
    {
        if (m)
        {
            // Muting writes -80 to the mixer without touching the saved value, so unmuting
            // restores it.
            musicMixer.audioMixer.SetFloat(VOLUME_VALUE_NAME, VOLUME_MIN);

            PlayerPrefs.SetInt(MUSIC_TOGGLE_NAME, 1);
        }
        else
        {
            loadVolume();

            PlayerPrefs.SetInt(MUSIC_TOGGLE_NAME, 0);
        }
    }

    protected IEnumerator FadeVolume(Music audio, float v, float t)
    {
        // Clamp volume between 0 and 1 and start the fade
        v = Mathf.Clamp01(v);

        // If time is zero, just set the volume and exit
        if (t <= 0 || v == audio.source.volume)
        {
            audio.source.volume = v;

            if (audio.source.volume == 0)
            {
                audio.stop();
            }

            yield break;
        }

        float startVolume = audio.source.volume;
        float rateofchange = (v - startVolume) / t;

        while (audio.source.volume != v)
        {
            // Each frame moves by the rate times deltaTime but never past the target, so the
            // volume lands exactly on v and the loop ends; fading from 1 to 0 over 2 seconds takes
            // about 0.0083 per frame at 60 frames per second.
            audio.source.volume += Mathf.Sign(rateofchange) * Mathf.Min(Mathf.Abs(rateofchange * Time.deltaTime), Mathf.Abs(v - audio.source.volume));

            yield return null;
        }

        // A track faded to silence is stopped or paused according to pauseOnStop.
        if (audio.source.volume == 0)
        {
            audio.stop();
        }
    }

    public void FadeAllOut()
    {
        foreach (var s in sceneMusic)
        {
            if (s.isPlaying())
            {
                s.FadeOUT(s.fadeOutTime);
            }
        }
    }

    public void FadeAllOut(float t)
    {
        foreach (var s in sceneMusic)
        {
            if (s.isPlaying())
            {
                s.FadeOUT(t);
            }
        }
    }

    public void FadeIn(string name)
    {
        // name must match an entry in sceneMusic: findMusic returns null otherwise and the result
        // is used unchecked.
        Music newMusic = findMusic(name);

        // The new track is also faded out here if it was playing, but its own FadeIN then stops
        // that fade.
        FadeAllOut();
        newMusic.FadeIN(newMusic.fadeInTime);

        playing = newMusic;
    }

    public void FadeIn(string name, float t)
    {
        Music newMusic = findMusic(name);

        FadeAllOut();
        newMusic.FadeIN(t);

        playing = newMusic;
    }

    public void FadeIn(Music m, float t)
    {
        FadeAllOut();
        m.FadeIN(t);

        playing = m;
    }

    public static void Play(string name)
    {
        if (master == null)
        {
            return;
        }

        master.FadeIn(name);
    }

    private Music findMusic(string name)
    {
        foreach (var s in sceneMusic)
        {
            if (name == s.name)
            {
                return s;
            }
        }

        return null;
    }

    private Music findPlaying()
    {
        foreach (var s in sceneMusic)
        {
            if (s.isPlaying())
            {
                return s;
            }
        }

        return null;
    }
}
