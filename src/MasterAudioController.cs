/*
 * Maps a 0 to 1 volume onto the master mixer's exposed decibel parameter, keeps it in PlayerPrefs
 * and toggles mute with a key combination.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

public class MasterAudioController : MonoBehaviour
{
    public const string MUTE_TOGGLE_NAME = "masterMuted";
    public const string VOLUME_VALUE_NAME = "masterVolume";
    public const float VOLUME_MIN = -80f, VOLUME_MAX = +10f;

    public static MasterAudioController master;
    public AudioMixerGroup masterMixer;
    public KeyCode muteKey;
    public KeyCode muteKeyModifier;

    private void Awake()
    {
        if (master == null)
            master = this;
    }

    private void Start()
    {
        if (PlayerPrefs.HasKey(VOLUME_VALUE_NAME))
            loadVolume();

        mute(PlayerPrefs.GetInt(MUTE_TOGGLE_NAME) == 1);
    }

    private void Update()
    {
        if (Input.GetKey(muteKeyModifier) && Input.GetKeyDown(muteKey))
            mute(PlayerPrefs.GetInt(MUTE_TOGGLE_NAME) == 0);
    }

    public void setVolume(float vol)
    {
        // 20·log10 turns linear gain into decibels: 1 gives 0 dB and 0.5 about -6 dB, while 0
        // gives negative infinity, which Max clamps to -80.
        float decibels = Mathf.Max(20f * Mathf.Log10(vol), VOLUME_MIN);
        masterMixer.audioMixer.SetFloat(VOLUME_VALUE_NAME, decibels);
    }

    public float getVolume()
    {
        float decibels;
        masterMixer.audioMixer.GetFloat(VOLUME_VALUE_NAME, out decibels);
        // VOLUME_MAX is 10, so this is 10^(dB/20), turning -6 dB back into about 0.5.
        return Mathf.Pow(VOLUME_MAX, decibels / 20f);
    }

    public void saveVolume()
    {
        float decibels;
        masterMixer.audioMixer.GetFloat(VOLUME_VALUE_NAME, out decibels);
        PlayerPrefs.SetFloat(VOLUME_VALUE_NAME, decibels);
    }

    public void loadVolume()
    {
        float decibels = PlayerPrefs.GetFloat(VOLUME_VALUE_NAME);
        masterMixer.audioMixer.SetFloat(VOLUME_VALUE_NAME, decibels);
    }
    
    public void mute(bool m)
    {
        if (m)
        {
            // Muting writes -80 dB into the same parameter that saveVolume reads. Unmuting reloads
            // the stored level, which reads as 0 dB if none was saved.
            masterMixer.audioMixer.SetFloat(VOLUME_VALUE_NAME, VOLUME_MIN);
            PlayerPrefs.SetInt(MUTE_TOGGLE_NAME, 1);
        }
        else
        {
            loadVolume();
            PlayerPrefs.SetInt(MUTE_TOGGLE_NAME, 0);
        }
    }
}
