/*
 * Plays the buttons-out and fade-out animations, waits 2.2 seconds for them, then quits the
 * application; in the Unity Editor, Application.Quit does nothing.
 */
using System.Collections;
using UnityEngine;

public class QuitGame : MonoBehaviour {
    public Animator overlayAnimator;
    public Animator buttonAnimator;

    public void quitGame() {
        StartCoroutine(quitGameAnimation());
    }

    public IEnumerator quitGameAnimation() {
        buttonAnimator.SetTrigger("buttonsOut");
        overlayAnimator.SetTrigger("fadeOut");
        yield return new WaitForSeconds(2.2f);
        Application.Quit();

    }
}
