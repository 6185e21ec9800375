/*
 * Controls the sound effect mixer volume in decibels and keeps the level and a mute flag in
 * PlayerPrefs. Muting drops the mixer to the floor without touching the saved level, so unmuting
 * reloads that level.
 */
using UnityEngine;
using UnityEngine.Audio;



public class SFX_Controller : MonoBehaviour {
    public const string SFX_TOGGLE_NAME = "sfxMuted";
    public const string VOLUME_VALUE_NAME = "sfxVolume";
    public const float VOLUME_MIN = -80;
    public const float VOLUME_MAX = 10;

    public static SFX_Controller master;
    public AudioMixerGroup SFX_mixer;
    public KeyCode muteKey;
    public KeyCode muteKeyModifier;
    public GameObject noisePrefab;



    private void Awake() {
        if(master == null) {
            master = this;
        }
    }
    
    void Start() {
        if(PlayerPrefs.HasKey(VOLUME_VALUE_NAME)) {
            loadVolume();
        }
        mute(PlayerPrefs.GetInt(SFX_TOGGLE_NAME) == 1);
    }

    // Update is called once per frame
    void Update() {
        if(Input.GetKey(muteKeyModifier) && Input.GetKeyDown(muteKey)) {
            mute(PlayerPrefs.GetInt(SFX_TOGGLE_NAME) == 0);
        }
    }
    #region audio mixer control
    public void setVolume(float vol) {
        // Converts a linear gain to decibels with a -80 floor: 0.5 gives about -6 dB, 1 gives 0,
        // and 0 gives negative infinity, which clamps to -80.
        float val = Mathf.Max(20 * Mathf.Log10(vol), VOLUME_MIN);
        SFX_mixer.audioMixer.SetFloat(VOLUME_VALUE_NAME, val);
    }
    public float getVolume() {
        float val;
        SFX_mixer.audioMixer.GetFloat(VOLUME_VALUE_NAME, out val);
        // VOLUME_MAX is 10, so this computes 10^(dB/20), the inverse of setVolume; -6 dB returns
        // about 0.5.
        return Mathf.Pow(VOLUME_MAX, val / 20.0f);
    }
    public void saveVolume() {
        float val;
        SFX_mixer.audioMixer.GetFloat(VOLUME_VALUE_NAME, out val);
        PlayerPrefs.SetFloat(VOLUME_VALUE_NAME, val);
    }
    public void loadVolume() {
        // Without a saved key, GetFloat returns 0, so unmuting before any save sets 0 dB.
        float val = PlayerPrefs.GetFloat(VOLUME_VALUE_NAME);
        SFX_mixer.audioMixer.SetFloat(VOLUME_VALUE_NAME, val);
    }
    public void mute(bool m) {
        if (m) {
            SFX_mixer.audioMixer.SetFloat(VOLUME_VALUE_NAME,VOLUME_MIN);
            PlayerPrefs.SetInt(SFX_TOGGLE_NAME,1);
        } else {
            loadVolume();
            PlayerPrefs.SetInt(SFX_TOGGLE_NAME, 0);
        }
    }
    #endregion
}
