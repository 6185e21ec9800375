/*
 * Plays the closing scene and the credits, then returns to the first scene. It starts itself from
 * Start and skips the Awake setup of the base class. It also overrides entering and leaving
 * cinematic mode, so the screen starts fully black and fades in. After the last exchange the
 * player character is destroyed, the music is swapped and the credits roll, then the script fades
 * to black and loads scene 0 itself.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Cinematic_Outro : Cinematic
{
    /// <summary>
    /// Seconds between Molachai walking off and the music starting to fade.
    /// </summary>
    const float CREDITS_DELAY = 5;
    public Character molachai;
    public SceneCamera[] cams;
    public DialogText[] dialog;
    public Transform[] movePoints;
    public UI_Credits credits;
    Combatant rahkan;

    /// <summary>
    /// Left empty, so none of the base Awake setup runs; Start calls Play instead.
    /// </summary>
    protected override void Awake() { }

    void Start()
    {
        Play();
    }

    protected override void OnEnter()
    {
        base.OnEnter();
        rahkan = Player.main;
        molachai.Speed = molachai.WalkSpeed;
        rahkan.Speed = rahkan.RunSpeed;
        rahkan.transform.position = movePoints[0].position;
        rahkan.faceDirection(1);
        rahkan.unfreeze();
        rahkan.IsControllable = false;

    }
    protected override IEnumerator cinematicScript()
    {

        yield return enterCinematicMode();
        MusicController.Play("Background");

        yield return new WaitForSeconds(1);
        // Not yielded: a two-second fade to clear runs while the script waits only 1 second, so
        // the cut to cams[1] comes halfway through the fade.
        UIColorOverlay.fadeTo(Color.black.transparent(), 2f);
        yield return new WaitForSeconds(1);
        cams[1].apply();

        yield return rahkan.moveTo(movePoints[1].position, 0.25f);
        yield return new WaitForSeconds(1f);
        molachai.gameObject.SetActive(true);
        yield return molachai.moveTo(movePoints[2].position, 0.25f);
        rahkan.faceTowards(molachai.transform.position);
        // This camera change is waited on before Molachai speaks.
        yield return cams[2].apply();
        yield return speech(dialog[0], molachai);

        yield return rahkan.moveTo(movePoints[3].position);
        yield return speech(dialog[1], rahkan);
        yield return speech(dialog[2], molachai);
        cams[1].apply();

        yield return rahkan.moveTo(movePoints[1].position);
        yield return speech(dialog[3], rahkan);
        yield return molachai.moveTo(movePoints[4].position, 0.25f);
        yield return speech(dialog[4], molachai);
        yield return speech(dialog[5], molachai);
        rahkan.faceTowards(molachai.transform.position);
        yield return speech(dialog[6], rahkan);
        yield return speech(dialog[7], molachai);
        yield return new WaitForSeconds(3f);
        // The player's exit walk is not waited on; the camera changes and Molachai begins to move
        // while it runs.
        rahkan.moveTo(movePoints[5].position, 0.25f);
        cams[3].apply();
        yield return new WaitForSeconds(1f);
        yield return molachai.moveTo(movePoints[1].position, 0.25f);
        yield return speech(dialog[8], molachai);
        molachai.moveTo(movePoints[5].position, 0.25f);
        // The player object is destroyed right away, while Molachai's final walk is still under
        // way.
        Destroy(rahkan.gameObject);
        // After this: 5 seconds, a 3-second music fade, 3 more seconds, then the credits; once
        // they have rolled, a 6-second pause and a 3-second fade of both the music and the screen.
        yield return new WaitForSeconds(CREDITS_DELAY);
        MusicController.Playing.FadeOUT(3);
        yield return new WaitForSeconds(3f);
        MusicController.Play("Credits");
        yield return new WaitForSeconds(3);
        yield return credits.rollCredits();
        yield return new WaitForSeconds(6);
        MusicController.Playing.FadeOUT(3);
        yield return UIColorOverlay.fadeTo(Color.black, 3);
        // Cinematic mode is turned off by hand and scene 0 is loaded; the script itself never
        // calls exitCinematicMode.
        CinematicMode = false;
        SceneManager.LoadScene(0);
    }

    protected override IEnumerator enterCinematic()
    {
        CinematicMode = true;
        // The screen is set black at once, so the fade in cinematicScript reveals the scene.
        UIColorOverlay.setColor(Color.black);
        OnEnter();
        enabled = true;
        Debug.Log("Cinematic mode entered.");
        yield return null;
    }

    protected override IEnumerator exitCinematic()
    {
        enabled = false;
        UI_DialogueBox.main.hide();
        MusicController.master.FadeAllOut(.5f);
        yield return UIColorOverlay.fadeTo(Color.black, 0.5f);
        OnExit();
    }
}
