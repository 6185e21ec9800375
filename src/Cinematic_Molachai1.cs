/*
 * Plays a scripted meeting with Molachai: OnEnter places the player and Molachai on their start
 * marks and takes control from the player, cinematicScript runs the camera cuts, walks and
 * dialogue in a fixed order, and OnExit puts everyone on their final marks and hands control back.
 * OnExit also raises gold to at least 750 and moves the main objective on, so the same end state
 * holds however the script stops.
 */
using UnityEngine;
using System.Collections;

public class Cinematic_Molachai1 : Cinematic
{
    public Character molachai;
    public Transform playerStart;
    public Transform[] playerWalk;
    public Transform molachaiStart;
    public Transform[] molachaiWalk;
    public SceneCamera[] cams;
    public DialogText[] dialogue;
    public AudioSource[] sounds;

    protected override void OnEnter()
    {
        base.OnEnter();
        Player.main.IsStealthed = false;
        Player.main.IsFrozen = false;
        // Input is taken away for the whole scene and restored only in OnExit.
        Player.main.IsControllable = false;
        Player.main.standStill();
        Player._Position = playerStart.position;
        molachai.transform.position = molachaiStart.position;
        molachai.Speed = molachai.WalkSpeed;
        molachai.IsFrozen = false;
        cams[0].apply();
    }
    protected override void OnExit()
    {
        base.OnExit();
        Player.main.StopAllCoroutines();
        Player.main.IsControllable = true;
        // Final marks and facing must match the script's last moves (playerWalk[1],
        // molachaiWalk[1] facing left).
        Player._Position = playerWalk[1].position;
        molachai.StopAllCoroutines();
        molachai.transform.position = molachaiWalk[1].position;
        molachai.faceDirection(-1);
        molachai.standStill();
		// Raises gold to a floor of 750 and never lowers it: 500 becomes 750, while 900 stays 900.
		if (PlayerInventory.master.Gold < 750)
        {
            PlayerInventory.master.Gold = 750;
        }
		UI_Objectives.CompleteThenSet("main", "- Choose a shadow glyph", 1);
    }
    protected override IEnumerator cinematicScript()
    {
        yield return enterCinematicMode();
        yield return new WaitForSeconds(0.5f);
        MusicController.Play("Cinematic");
        // The walk to molachaiWalk[0] only starts after this line has finished.
        yield return speech(dialogue[0], molachai, 0);
        cams[1].apply();
        yield return molachai.moveTo(molachaiWalk[0].position);
        yield return speech(dialogue[1], molachai, 0);
        yield return Player.main.moveTo(playerWalk[0].position);
        yield return new WaitForSeconds(0.5f);
        yield return speech(dialogue[2], Player.main, 0);
        yield return UIColorOverlay.fadeTo(Color.black);
        cams[2].apply();
        yield return UIColorOverlay.fadeTo(new Color(0, 0, 0, 0));
        cams[3].apply();
        yield return speech(dialogue[3], molachai, 0);
        yield return UIColorOverlay.fadeTo(Color.black);
        // cams[1] is applied again here with an argument of 0, during the black fade, so the cut
        // back is hidden.
        cams[1].apply(0);
        yield return UIColorOverlay.fadeTo(new Color(0, 0, 0, 0));
        yield return speech(dialogue[4], Player.main, 1);
        yield return speech(dialogue[5], molachai, 0);
        yield return speech(dialogue[6], Player.main, 0);
        cams[4].apply();
        // Started on its own coroutine and not waited on, so Molachai walks to his last mark and
        // turns left while dialogue[7] plays.
        StartCoroutine(walkAndFace(molachai, molachaiWalk[1].position, -1));
        yield return speech(dialogue[7], molachai, 0);
        // The result of this call is not yielded, so the conversation goes on without waiting for
        // the player's walk.
        Player.main.moveTo(playerWalk[1].position);
        yield return speech(dialogue[8], molachai, 0);
        yield return speech(dialogue[9], Player.main, 0);
        yield return speech(dialogue[10], molachai, 0);
        yield return speech(dialogue[11], Player.main, 0);
        yield return speech(dialogue[12], molachai, 0);
        yield return speech(dialogue[13], Player.main, 0);
        yield return speech(dialogue[14], molachai, 0);
        yield return speech(dialogue[15], Player.main, 0);

        molachai.actor.flashColor(Color.red);
        yield return speech(dialogue[16], molachai, 0);
        yield return speech(dialogue[17], Player.main, 0);

        sounds[0].Play();
        // Gold is only topped up later, in OnExit, so this extra line plays only for a player who
        // arrives with less than 750; for example, with 500 gold it is spoken and the player then
        // leaves with 750.
        if (PlayerInventory.master.Gold < 750)
        {
            yield return speech(dialogue[18], molachai, 0);
        }

        yield return speech(dialogue[19], molachai, 0);
        MusicController.master.FadeAllOut();
        yield return exitCinematicMode();
    }
}
