/*
 * Opens and closes a gate by setting the animator's open flag and playing a one-shot sound at the
 * gate's position.
 */
using UnityEngine;

public class Portcullis : MonoBehaviour {

    public bool isOpen = false;
    public AudioSource openSound;
    public AudioSource closeSound;
    Animator animator;

    public void OpenGate() {
        isOpen = true;
        animator.SetBool("open", isOpen);
        // Only the clip and volume are borrowed from the AudioSource, and the sound plays even if
        // the gate was already open.
        AudioSource.PlayClipAtPoint(openSound.clip, gameObject.transform.position, openSound.volume);
    }
    public void CloseGate() {
        isOpen = false;
        animator.SetBool("open", isOpen);
        AudioSource.PlayClipAtPoint(closeSound.clip, gameObject.transform.position, closeSound.volume);
    }
    public void ToggleGate() {
        if(isOpen) {
            CloseGate();
        } else {
            OpenGate();
        }
    }

    void Awake() {
        animator = gameObject.GetComponent<Animator>();
    }


    void Start() {
        // Syncs the animator to the inspector value at startup without playing a sound.
        animator.SetBool("open", isOpen);
    }
}
