/*
 * Plays soundEffect once at Start, passing attachedTo to SoundEffect.Play.
 */
using UnityEngine;

public class BirthSound : MonoBehaviour {
    public SoundEffect soundEffect;
    public Transform attachedTo;
	void Start () {
        soundEffect.Play(attachedTo);
	}
}
