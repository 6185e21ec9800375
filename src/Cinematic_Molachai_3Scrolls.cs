/*
 * Plays the scene where the player, holding three shadow scrolls, watches Nekodemus strike
 * Molachai, take a scroll and vanish, after which Molachai hands over a key. Play refuses to start
 * without three scrolls. The script creates spell effects, a scroll and a key at run time and
 * keeps them in fields, so OnExit can destroy whatever is still in the world. OnExit also resets
 * positions, animations and sounds, swaps the two scene objects and makes sure the player ends up
 * with the stairwell key, so the scene leaves the same state however it stops.
 */
using UnityEngine;
using System.Collections;

public class Cinematic_Molachai_3Scrolls : Cinematic
{
    public Character molachai, nekodemus;
    public Transform molachaiStart;
    public Transform playerStart;
    public Transform[] playerWalk;
    public SceneCamera[] cams;
    public DialogText[] dialogue;
    public AudioSource[] sounds;
    public GameObject[] spellEffects;
    public GameObject shadowScroll;
    public GameObject droppedKey;
    public GameObject disabled, enabled;

    /// <summary>
    /// Holds the two spell effects from the script so OnExit can destroy any that are still alive;
    /// each is also set to destroy itself after 3 seconds.
    /// </summary>
    private GameObject[] effects = new GameObject[2];
    private GameObject scroll;
    private InteractableObject key;

    /// <summary>
    /// Returns null instead of starting the scene when the player holds fewer than 3 "Shadow
    /// Scroll" items; with 3 or more it starts cinematicScript directly.
    /// </summary>
    public override Coroutine Play()
    {
        if (PlayerInventory.master.countItem("Shadow Scroll") < 3)
        {
            return null;
        }
        return StartCoroutine(cinematicScript());
    }
    protected override void OnEnter()
    {
        base.OnEnter();
        Player.main.IsStealthed = false;
        Player.main.IsFrozen = false;
        Player.main.IsControllable = false;
        Player.main.standStill();
        Player._Position = playerStart.position;
        Player.main.faceDirection(-1);
        // Nekodemus is switched on only for this scene; the script destroys him, and OnExit
        // destroys him too if he still exists.
        nekodemus.gameObject.SetActive(true);
        nekodemus.Speed = nekodemus.WalkSpeed;
        nekodemus.IsFrozen = false;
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
        Player._Position = playerStart.position;
        Player.main.faceDirection(1);
        molachai.StopAllCoroutines();
        // Clears the fall pose, so Molachai stands normally even when the scene ends before the
        // script resets it.
        molachai.actor.setAnimatorBool("DramaticFall", false);
        molachai.transform.position = molachaiStart.position;
        molachai.faceDirection(1);
        // Swaps the two scene objects so the area shows its after-scene state.
        disabled.SetActive(false);
        enabled.SetActive(true);
        foreach (AudioSource sound in sounds)
        {
            sound.Stop();
        }
        // Unity's overloaded null check also counts a destroyed object as null, so this skips a
        // Nekodemus the script has already destroyed.
        if (nekodemus != null)
        {
            Destroy(nekodemus.gameObject);
        }
        foreach (GameObject effect in effects)
        {
            if (effect != null)
            {
                Destroy(effect);
            }
        }
        if (scroll != null)
        {
            Destroy(scroll);
        }
        if (key != null)
        {
            // A key not yet picked up is taken out of the world; it is granted below instead.
            Destroy(key.gameObject);
        }
        // The key's pickup may already have run in the script; the check stops a second copy from
        // being added.
        if (!PlayerInventory.master.hasItem("Stairwell Key"))
        {
            PlayerInventory.master.addItem(droppedKey.GetComponent<IntObj_InventoryItem>().itemAdded);
        }
        UI_Objectives.CompleteThenSet("main", "- Stop Nekodemus", 1);
    }
    protected override IEnumerator cinematicScript()
    {

        yield return enterCinematicMode();
        yield return new WaitForSeconds(0.5f);
        MusicController.Play("Cinematic2");
        yield return speech(dialogue[0], nekodemus);
        // The player is stealthed while Nekodemus acts and is un-stealthed once they step forward.
        Player.main.IsStealthed = true;
        yield return new WaitForSeconds(0.5f);
        cams[1].apply();
        yield return speech(dialogue[1], molachai);
        yield return speech(dialogue[2], nekodemus);
        nekodemus.actor.setAnimatorBool("Spell 1", true);
        sounds[0].Play();
        yield return new WaitForSeconds(1f);
        nekodemus.actor.setAnimatorBool("Spell 1", false);
        yield return new WaitForSeconds(0.25f);
        sounds[0].Stop();
        // The first spell lands on Molachai: the effect appears at his position, he falls and
        // flashes magenta, and the dropped scroll appears where he stands.
        effects[0] = Instantiate(spellEffects[0], molachai.transform.position, Quaternion.identity);
        Destroy(effects[0], 3);
        molachai.actor.setAnimatorBool("DramaticFall", true);
        molachai.actor.flashColor(Color.magenta, 2f);
        scroll = Instantiate(shadowScroll, molachai.transform.position, Quaternion.identity);
        yield return dialogue[3].showDialogue();
        // Nekodemus walks to the scroll, and it is removed once he reaches it.
        yield return nekodemus.moveTo(scroll.transform.position, 0.25f);
        yield return new WaitForSeconds(0.25f);
        Destroy(scroll);
        yield return speech(dialogue[10], nekodemus);
        sounds[1].Play();
        nekodemus.actor.setAnimatorBool("Spell 2", true);
        yield return new WaitForSeconds(1.5f);
        nekodemus.actor.setAnimatorBool("Spell 2", false);
        yield return new WaitForSeconds(0.25f);
        effects[1] = Instantiate(spellEffects[1], nekodemus.transform.position, Quaternion.identity);
        Destroy(effects[1], 3);
        sounds[1].Stop();
        sounds[2].Play();
        Destroy(nekodemus.gameObject);
        yield return Player.main.moveTo(playerWalk[0].position);
        Player.main.IsStealthed = false;
        yield return speech(dialogue[4], Player.main);
        MusicController.master.FadeAllOut(1f);
        yield return dialogue[5].showDialogue();
        molachai.actor.setAnimatorBool("DramaticFall", false);
        MusicController.Play("Cinematic");
        yield return speech(dialogue[6], molachai);
        yield return speech(dialogue[7], Player.main);
        yield return speech(dialogue[8], molachai);
        // The key is kept as an InteractableObject so the player can pick it up, and so OnExit can
        // find it if it is still lying there.
        key = Instantiate(droppedKey, playerWalk[1].position, Quaternion.identity).GetComponent<InteractableObject>();
        yield return speech(dialogue[9], molachai);
        yield return Player.main.moveTo(playerWalk[1].position);
        // Picks up the key after the player reaches it; the OnExit check then finds the item and
        // grants nothing more.
        key.OnInteract();
        yield return new WaitForSeconds(0.5f);
        // Not yielded; the fixed one-second wait below decides when the scene exits, whether or
        // not the walk back has finished.
        Player.main.moveTo(playerStart.position, 0.25f);
        yield return new WaitForSeconds(1f);
        yield return exitCinematicMode();

    }
}
