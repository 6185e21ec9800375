/*
 * Each frame sets targetAudio's volume to the curve's value at the clip's playback fraction times
 * the volume read at Start; for example, 1 s into a 4 s clip samples the curve at 0.25.
 */
using UnityEngine;

public class AudioEffector : MonoBehaviour {

    public AnimationCurve soundcurve;
    public AudioSource targetAudio;

    float startingVolume;

    void Start() {
        startingVolume = targetAudio.volume;
    }

    public static void applyVolumeCurve(AudioSource source,AnimationCurve curve,
        float time, float baseVolume) {
        source.volume = curve.Evaluate(time) * baseVolume;
    }
	
	void Update () {
        applyVolumeCurve(targetAudio, soundcurve, targetAudio.time / targetAudio.clip.length, startingVolume);
	}
}
