/*
 * Plays through level flow end to end. Each test registers a second scene at build index 1 and
 * loads level 0 with a stage plus its own setup. It then walks, presses keys and clicks modal
 * buttons through Input, and asserts on the active scene index, player position, save files, UI
 * text and inventory. The constructor and Dispose reset static state that outlives a single test:
 * saved stats, the spawn point, time scale and the quit flag. This way each test starts at (0, 1),
 * and a pause or quit in one test does not carry into the next. WalkTo and Until cap their frame
 * loops, and Until asserts its condition afterwards.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Level flow: warps and exits, saves, level completion, dialogue, objectives, cinematics, menus.</summary>
public class ProgressTests : IDisposable
{
    /// <summary>
    /// Set from Scene.Stage in Load. After a level reload the tests read Player.main instead of
    /// this field.
    /// </summary>
    Player player;

    /// <summary>
    /// xUnit builds a new instance for each test, so this runs before every test. It clears the
    /// saved stats and puts the spawn point where Load places the player.
    /// </summary>
    public ProgressTests() { DataManager.MetaGameStats = null; LevelManager.playerSpawnPoint = new Vector3(0f, 1f, 0f); }
    /// <summary>
    /// xUnit calls Dispose after each test, including failed ones. It puts time scale back to 1 in
    /// case a test left the game paused, and clears any quit request made by the quit button.
    /// </summary>
    public void Dispose() { DataManager.MetaGameStats = null; LevelManager.playerSpawnPoint = Vector3.zero; Time.timeScale = 1f; Application.QuitRequested = false; }

    /// <summary>Level 0 is a stage plus what build adds; level 1 a plain stage, so a level can load the next.</summary>
    void Load(Action build)
    {
        // Registering index 1 before loading gives exits, portals and the demo end a next level to
        // load. That stage spawns at the origin, but the portal tests expect the player at the
        // target passed to the portal instead.
        SceneManager.Register(1, "Next", () => Scene.Stage(Vector3.zero));
        World.Load(() => { player = Scene.Stage(new Vector3(0f, 1f, 0f)); if (build != null) build(); });
        Host.Seconds(0.3f);
    }

    /// <summary>
    /// hold is in seconds. Portals and the checkpoint are pressed with a 0.8 s hold, other
    /// interactables with the default 0.05 s, and the two frames after release let the game react.
    /// </summary>
    static void Press(string button, float hold = 0.05f) { Input.SetButton(button, true); Host.Seconds(hold); Input.SetButton(button, false); Host.Frames(2); }
    /// <summary>
    /// One frame down and one up, so each call produces a single down edge.
    /// </summary>
    static void Key(KeyCode key) { Input.SetKey(key, true); Host.Frame(); Input.SetKey(key, false); Host.Frame(); }

    /// <summary>
    /// Heads toward x by the sign of the gap and stops once within 0.9 units, or after 600 frames.
    /// For example, walking from 0 to 3 holds right until x passes 2.1. The 0.3 s after release
    /// lets the player stop before the next interact.
    /// </summary>
    void WalkTo(float x)
    {
        Input.SetAxis("Horizontal", Mathf.Sign(x - player.transform.position.x));
        for (int i = 0; i < 600 && Mathf.Abs(player.transform.position.x - x) > 0.9f; i++) Host.Frame();
        Input.SetAxis("Horizontal", 0f);
        Host.Seconds(0.3f);
    }

    /// <summary>
    /// Only buttons under the modal panel are searched, matched by the exact text of a child Text,
    /// inactive ones included. The first match is clicked, and a label with no button fails the
    /// test.
    /// </summary>
    static void Click(string label)
    {
        foreach (Button b in UI_ModalPanel.instance.GetComponentsInChildren<Button>())
            if (b.GetComponentInChildren<Text>(true).text == label) { b.Click(); return; }
        Assert.Fail("no button " + label);
    }

    /// <summary>
    /// Steps one frame at a time, adding Host.FrameTime per step, until done is true or the given
    /// seconds have passed. The final assert fails the test if the wait ran out.
    /// </summary>
    static void Until(Func<bool> done, float seconds)
    {
        for (float t = 0f; t < seconds && !done(); t += Host.FrameTime) Host.Frame();
        Assert.True(done());
    }

    // I10
    [Fact]
    public void WarpCarriesThePlayerAndSwitchesOnTheWayBack()
    {
        IntObj_Warp warp = null;
        // The warp pair links (0, 1) and (20, 1). After use, the entry is disabled and the linked
        // end enabled, so the second interact at x 20 goes back through the other end.
        Load(() => warp = Scene.Warps(new Vector3(0f, 1f, 0f), new Vector3(20f, 1f, 0f)));
        Press("Interact");
        Host.Seconds(1.5f);
        Assert.Equal(20f, player.transform.position.x, 0);
        Assert.False(warp.enabled);
        Assert.True(warp.linkedLocation.enabled);
        Assert.False(player.IsFrozen);
        Press("Interact");
        Host.Seconds(1.5f);
        Assert.Equal(0f, player.transform.position.x, 0);
        World.NoErrors();
    }

    [Fact]
    public void WarpThawsOnlyWhatItFroze()
    {
        GuardAI guard = null;
        Load(() =>
        {
            Scene.Warps(new Vector3(0f, 1f, 0f), new Vector3(20f, 1f, 0f));
            guard = Scene.Guard(new Vector3(-10f, 1f, 0f), new Vector3(-10f, 1f, 0f));
            // startsFrozen is set by field name. A guard frozen before the warp must still be
            // frozen afterwards, while the player the warp froze is released.
            guard.Set("startsFrozen", true);
        });
        Press("Interact");
        Host.Seconds(1.5f);
        Assert.False(player.IsFrozen);
        Assert.True(guard.IsFrozen);
    }

    [Fact]
    public void ExitFromAnUnfinishedLevelAsksThenLeavesWithoutSaving()
    {
        // A portal to index 1 with target (5, 1). Leaving before the level is finished opens a
        // modal naming the level; exiting without saving still loads index 1 and places the player
        // at the target, with no save file written.
        Load(() => Scene.Portal<IntObj_PortalExit>(new Vector3(0f, 1f, 0f), new Vector2(5f, 1f), 1));
        Press("Interact", 0.8f);
        Assert.Contains("Abandoned Wing", UI_ModalPanel.instance.Get<Text>("messageText").text);
        Click("Exit without saving");
        Host.Seconds(2.5f);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(5f, Player.main.transform.position.x, 1);
        Assert.False(DataManager.saveExists());
        World.NoErrors();
    }

    // I11
    [Fact]
    public void CheckpointSavesToFileAndTheReloadedLevelIsRestored()
    {
        IntObj_Door_SingleState door = null;
        IntObj_InventoryItem key = null;
        Load(() =>
        {
            // The door at -0.5 is within reach of the spawn, so the first interact opens it. The
            // key at 3 and the checkpoint at 6 are reached by walking.
            door = Scene.Door(new Vector3(-0.5f, 1f, 0f), "Door");
            key = Scene.Pickup(new Vector3(3f, 1f, 0f), "Stairwell Key", "Key");
            Scene.CheckPoint(new Vector3(6f, 1f, 0f));
        });
        Press("Interact");
        WalkTo(3f);
        Press("Interact");
        WalkTo(6f);
        Press("Interact", 0.8f);
        Assert.True(DataManager.saveExists());

        // Reloads with no delay. Afterwards the opened door stays open (Doodads layer, disabled),
        // the picked-up key object is gone while the inventory still holds the key, and the player
        // spawns at the checkpoint.
        LevelManager.ReloadLevel(0f);
        Host.Seconds(2f);
        Assert.Equal(LayerMask.NameToLayer("Doodads"), door.doorComponent.layer);
        Assert.False(door.enabled);
        Assert.True(key == null);
        Assert.True(PlayerInventory.master.hasItem("Stairwell Key"));
        Assert.Equal(6f, Player.main.transform.position.x, 0);
        World.NoErrors();

        // A new launch with the save file on disk continues at the checkpoint.
        LevelManager.playerSpawnPoint = Vector3.zero;
        World.Load(() => Scene.Stage(new Vector3(0f, 1f, 0f)), Application.persistentDataPath);
        Program.Continue();
        Host.Seconds(2f);
        Assert.Equal(6f, Player.main.transform.position.x, 0);
        World.NoErrors();
    }

    [Fact]
    public void MemorySaveOutlivesTheReloadedLevelsDataManager()
    {
        IntObj_Door_SingleState door = null;
        Load(() => door = Scene.Door(new Vector3(-0.5f, 1f, 0f), "Door"));
        Press("Interact");
        // F1 keeps the state without a file: after the reload no save file exists, yet the door is
        // still open.
        Key(KeyCode.F1);
        LevelManager.ReloadLevel(0f);
        Host.Seconds(2f);
        Assert.False(DataManager.saveExists());
        Assert.False(door.enabled);
        World.NoErrors();
    }

    [Fact]
    public void AnOpenedDoorReloadsWithEverySpriteDrawnBehind()
    {
        IntObj_Door_SingleState door = null;
        // A child Panel sprite is added under the door part, so the check covers more than one
        // renderer. After the reload every renderer, inactive ones included, must have sorting
        // order -20.
        Load(() => { door = Scene.Door(new Vector3(-0.5f, 1f, 0f), "Door"); Scene.Make("Panel", Vector3.zero, door.doorComponent.transform).AddComponent<SpriteRenderer>(); });
        Press("Interact");
        Key(KeyCode.F1);
        LevelManager.ReloadLevel(0f);
        Host.Seconds(2f);
        Assert.All(door.doorComponent.GetComponentsInChildren<SpriteRenderer>(true), r => Assert.Equal(-20, r.sortingOrder));
        World.NoErrors();
    }

    [Fact]
    public void TakingAWatchedRelicSavesAndSendsThePlayerBackToTheSpawn()
    {
        // SaveAndWarpOn is given the pickup's object. Taking it writes a save and returns the
        // player to x 0.
        Load(() => Scene.SaveAndWarpOn(Scene.Pickup(new Vector3(5f, 1f, 0f), "Shadow Scroll", "Relic").gameObject));
        WalkTo(5f);
        Press("Interact");
        Assert.True(DataManager.saveExists());
        Assert.Equal(0f, player.transform.position.x, 0);
        World.NoErrors();
    }

    [Fact]
    public void F4ReadsBackWhatF3Wrote()
    {
        // The chest holds 25 gold through SpawnCoins. F3 saves before the chest is opened, so F4
        // afterwards brings the gold back to 0.
        Load(() => Scene.Interactable<InteractableObject_SingleState>("Chest", new Vector3(0f, 1f, 0f), c => c.gameObject.AddComponent<SpawnCoins>().goldValue = 25));
        Key(KeyCode.F3);
        Assert.True(DataManager.saveExists());
        Press("Interact");
        Host.Seconds(1f);
        Assert.Equal(25, PlayerInventory.master.Gold);
        Key(KeyCode.F4);
        Assert.Equal(0, PlayerInventory.master.Gold);
        World.NoErrors();
    }

    [Fact]
    public void ASaveFileHoldingAnythingButSaveDataIsRefused()
    {
        Load(null);
        // Both files are filled with a Stranger written by BinaryFormatter. Each loader must throw
        // SerializationException and never finish building a Stranger, so Built stays false.
        foreach (string file in new[] { DataManager.SAVED_GAME_FILENAME, "/meta.dat" })
            using (FileStream f = File.Create(Application.persistentDataPath + file)) new BinaryFormatter().Serialize(f, new Stranger());
        Assert.Throws<SerializationException>(() => DataManager.main.loadGameFromFile());
        Assert.Throws<SerializationException>(() => DataManager.main.loadWorldData());
        Assert.Throws<SerializationException>(() => new MetaGameStats(2).loadFromFile());
        Assert.False(Stranger.Built);
    }

    /// <summary>
    /// A serializable type that is not save data. OnDeserialized sets the static Built flag if any
    /// loader ever completes deserializing one.
    /// </summary>
    [Serializable]
    class Stranger
    {
        public static bool Built;
        [OnDeserialized] void Done(StreamingContext c) { Built = true; }
    }

    // I12
    [Fact]
    public void FinishingALevelRanksItAndOpensTheNext()
    {
        LevelCompleteSequence seq = null;
        Load(() =>
        {
            // A chest with 25 gold, a portal to index 1 with target (2, 1), and the completion
            // sequence under test.
            Scene.Interactable<InteractableObject_SingleState>("Chest", new Vector3(0f, 1f, 0f), c => c.gameObject.AddComponent<SpawnCoins>().goldValue = 25);
            Scene.Portal<IntObj_PortalDoor>(new Vector3(4f, 1f, 0f), new Vector2(2f, 1f), 1);
            seq = Scene.LevelComplete(60f);
        });
        Press("Interact");
        Host.Seconds(1f);
        Assert.Equal(25, PlayerInventory.master.Gold);
        WalkTo(4f);
        Press("Interact", 0.8f);
        // Waits up to 40 s of frames for the rank. Having found all 25 gold must give Perfect!,
        // and a first clear shows NEW BEST with a finite best time stored.
        Until(() => seq.finalRank.valueText.text == "Perfect!", 40f);
        Assert.Equal("25/25", seq.goldFoundStat.valueText.text);
        Assert.Contains("NEW BEST", seq.clearTimeStat.valueText.text);
        Assert.False(float.IsInfinity(DataManager.MetaGameStats[SceneManager.GetActiveScene()].clearTime_best));
        // Ending the sequence moves on to index 1, with the player at the portal's target x 2.
        seq.endSequence();
        Host.Seconds(4f);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(2f, Player.main.transform.position.x, 0);
        World.NoErrors();
    }

    [Fact]
    public void ALevelWithoutGoldRanksOnTimeAndFlashesItsZeroCounts()
    {
        LevelCompleteSequence seq = null;
        Load(() =>
        {
            Scene.Portal<IntObj_PortalDoor>(new Vector3(0f, 1f, 0f), new Vector2(2f, 1f), 1);
            seq = Scene.LevelComplete(60f);
        });
        Press("Interact", 0.8f);
        // With no gold and nothing detected, the zero count turns a colour with blue below 0.5 one
        // frame after it appears, and the rank is still Perfect!.
        Text detected = seq.timesDetectedStat.valueText;
        Until(() => detected.gameObject.activeSelf, 30f);
        Host.Frame();
        Assert.True(detected.color.b < 0.5f);
        Until(() => seq.finalRank.valueText.gameObject.activeSelf, 20f);
        Assert.Equal("Perfect!", seq.finalRank.valueText.text);
    }

    [Fact]
    public void TheClearTimeCountsEvenWhilePaused()
    {
        LevelCompleteSequence seq = null;
        Load(() =>
        {
            Scene.Portal<IntObj_PortalDoor>(new Vector3(0f, 1f, 0f), new Vector2(2f, 1f), 1);
            seq = Scene.LevelComplete(60f);
        });
        Press("Interact", 0.8f);
        Until(() => seq.clearTimeStat.titleText.gameObject.activeSelf, 20f);
        // After 3 s paused, the value already reads the formatted clearTime, so the count runs
        // under pause. No earlier best gives (Best: None).
        PauseGame.Pause();
        Host.Seconds(3f);
        Assert.Equal(Utils.getFormattedTime(seq.clearTime) + " (Best: None)", seq.clearTimeStat.valueText.text);
        PauseGame.Unpause();
        Until(() => seq.finalRank.valueText.gameObject.activeSelf, 20f);
    }

    [Fact]
    public void ADoorThatChecksObjectivesAsksUntilTheyAreDone()
    {
        // With checkObjectives set, the portal asks before leaving. An objective left incomplete
        // by CompleteThenSet freezes the player behind a modal, and Cancel unfreezes the player.
        // Once the objective is complete, the same interact loads index 1 and saves.
        Load(() => Scene.Portal<IntObj_PortalDoor>(new Vector3(0f, 1f, 0f), new Vector2(2f, 1f), 1).checkObjectives = true);
        UI_Objectives.CompleteThenSet("main", "- Find the vault", 1);
        Host.Seconds(0.5f);
        Press("Interact", 0.8f);
        Assert.True(player.IsFrozen);
        Click("Cancel");
        Host.Frames(2);
        Assert.False(player.IsFrozen);
        UI_Objectives.CompleteObjective("main");
        Press("Interact", 0.8f);
        Host.Seconds(3f);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.True(DataManager.saveExists());
        World.NoErrors();
    }

    // I13
    [Fact]
    public void SignShowsItsLinesOneBoxAfterAnother()
    {
        IntObj_Dialog sign = null;
        // Each interact advances one line. While the box is open the sign itself is disabled, and
        // the third press closes the box and enables the sign again.
        Load(() => sign = Scene.Sign(new Vector3(0f, 1f, 0f), "Beware", "of guards"));
        GameObject box = UI_DialogueBox.main.Get<GameObject>("box");
        Press("Interact");
        Assert.True(box.activeSelf);
        Assert.Equal("Beware", UI_DialogueBox.main.Text.text);
        Assert.False(sign.enabled);
        Press("Interact");
        Assert.Equal("of guards", UI_DialogueBox.main.Text.text);
        Press("Interact");
        Assert.False(box.activeSelf);
        Assert.True(sign.enabled);
        World.NoErrors();
    }

    [Fact]
    public void SpeechBubbleFollowsItsSpeakerAndEndsWithItsLife()
    {
        Character npc = null;
        Load(() => npc = Scene.Npc("Molachai", new Vector3(5f, 1f, 0f)));
        // Loaded from Resources and attached by hand. Two frames later it sits exactly at the
        // speaker's Overhead point, and 4.5 s later it has been destroyed.
        SpeechBubble bubble = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Progress/SpeechBubble").GetComponent<SpeechBubble>(), Vector3.zero, Quaternion.identity);
        bubble.attachTo(npc);
        Host.Frames(2);
        Assert.Equal(npc.actor.Overhead.position, bubble.transform.position);
        Host.Seconds(4.5f);
        Assert.True(bubble == null);
    }

    [Fact]
    public void APausingLineHoldsTheGameUntilItIsDismissed()
    {
        DialogText line = null;
        // The lever triggers the line's object. With pause set, the interact pauses the game, and
        // a single Jump press both unpauses it and closes the box.
        Load(() => { line = Scene.Line("Halt!"); line.pause = true; Scene.Lever(new Vector3(0f, 1f, 0f), line.gameObject); });
        Press("Interact");
        Assert.True(PauseGame.Paused);
        Assert.Equal("Halt!", UI_DialogueBox.main.Text.text);
        Press("Jump");
        Assert.False(PauseGame.Paused);
        Assert.False(UI_DialogueBox.main.Get<GameObject>("box").activeSelf);
    }

    // I14
    [Fact]
    public void ObjectivesCountPickupsThenMoveOn()
    {
        ObjectiveController step = null;
        Load(() =>
        {
            Scene.Pickup(new Vector3(0f, 1f, 0f), "Stairwell Key", "Key", "keys");
            step = Scene.ObjectiveStep("keys", 1, "- Open the vault", 1);
            Scene.Lever(new Vector3(3f, 1f, 0f), step.gameObject);
        });
        // Set to need 2, so the one key pickup shows (1/2) and all objectives stay incomplete. The
        // lever then runs the next step, which replaces the text and resets the count to (0/1).
        UI_Objectives.CompleteThenSet("keys", "- Find two keys", 2);
        Host.Seconds(0.5f);
        Press("Interact");
        Objective keys = UI_Objectives.Instance.objectives["keys"];
        Assert.Equal("(1/2)", keys.progressText.text);
        Assert.False(UI_Objectives.Instance.AllObjectivesCompleted);
        WalkTo(3f);
        Press("Interact");
        Host.Seconds(1f);
        Assert.Equal("- Open the vault", keys.descriptionText.text);
        Assert.Equal("(0/1)", keys.progressText.text);
        UI_Objectives.CompleteObjective("keys");
        Assert.True(UI_Objectives.Instance.AllObjectivesCompleted);
        World.NoErrors();
    }

    [Fact]
    public void ALoadedObjectiveShowsItsSavedProgressAgain()
    {
        Objective main = null;
        Load(() =>
        {
            // Its save ID is set before it wakes, as a scene holds it.
            main = Scene.ListedObjective("main", "- Find the lift", 1);
            main.gameObject.SetActive(false);
            Scene.Saveable(main.gameObject, "objective", components: true);
            main.gameObject.SetActive(true);
        });
        // F1 stores the objective at (0/1). After it is completed, F2 brings back the stored
        // state, clearing Complete and the progress text.
        Key(KeyCode.F1);
        UI_Objectives.CompleteObjective("main");
        Assert.Equal("(Complete)", main.progressText.text);
        Key(KeyCode.F2);
        Assert.False(main.Complete);
        Assert.Equal("(0/1)", main.progressText.text);
        World.NoErrors();
    }

    // I15
    [Fact]
    public void MolachaiMeetingPlaysThroughAndLeavesEveryoneOnTheirLastMarks()
    {
        Cinematic_Molachai1 scene = null;
        // Walking right into the trigger must start cinematic mode within 3 s. Submit is then
        // pressed every 0.2 s, up to 400 times, until the mode ends. The checks that follow are
        // the final marks, facing, 750 gold and the next main objective.
        Load(() => scene = Scene.MolachaiMeeting(new Vector3(2f, 1f, 0f)));
        Input.SetAxis("Horizontal", 1f);
        Until(() => Cinematic.CinematicMode, 3f);
        Input.SetAxis("Horizontal", 0f);
        Host.Seconds(1f);
        Assert.False(player.IsControllable);
        for (int i = 0; i < 400 && Cinematic.CinematicMode; i++) { Press("Submit"); Host.Seconds(0.2f); }
        Assert.False(Cinematic.CinematicMode);
        Assert.True(player.IsControllable);
        Assert.Equal(9f, scene.molachai.transform.position.x, 0);
        Assert.Equal(-1f, scene.molachai.Facing);
        Assert.Equal(7f, player.transform.position.x, 0);
        Assert.Equal(750, PlayerInventory.master.Gold);
        Assert.Equal("- Choose a shadow glyph", UI_Objectives.Instance.objectives["main"].descriptionText.text);
        World.NoErrors();
    }

    [Fact]
    public void ThreeScrollsCinematicPlaysOnlyWithThreeScrollsAndLeavesTheKey()
    {
        Cinematic_Molachai_3Scrolls scene = null;
        Load(() => scene = Scene.ThreeScrolls(new Vector3(2f, 1f, 0f)));
        // Two scrolls are not enough, so walking right for 0.8 s starts nothing. After walking
        // back and adding a third scroll, walking right again starts the scene.
        for (int i = 0; i < 2; i++) PlayerInventory.master.addItem(new InventoryItem("Shadow Scroll"));
        Input.SetAxis("Horizontal", 1f);
        Host.Seconds(0.8f);
        Assert.False(Cinematic.CinematicMode);
        Input.SetAxis("Horizontal", -1f);
        Host.Seconds(1.5f);
        PlayerInventory.master.addItem(new InventoryItem("Shadow Scroll"));
        Input.SetAxis("Horizontal", 1f);
        Until(() => Cinematic.CinematicMode, 3f);
        Input.SetAxis("Horizontal", 0f);
        for (int i = 0; i < 400 && Cinematic.CinematicMode; i++) { Press("Submit"); Host.Seconds(0.2f); }
        Assert.False(Cinematic.CinematicMode);
        Assert.True(player.IsControllable);
        Assert.True(scene.nekodemus == null);
        Assert.True(PlayerInventory.master.hasItem("Stairwell Key"));
        Assert.True(scene.enabled.activeSelf && !scene.disabled.activeSelf);
        Assert.Equal("- Stop Nekodemus", UI_Objectives.Instance.objectives["main"].descriptionText.text);
        World.NoErrors();
    }

    [Fact]
    public void OutroRollsTheCreditsAndReturnsToTheFirstScene()
    {
        Cinematic_Outro outro = null;
        Load(() => outro = Scene.Outro());
        Cinematic_Outro first = outro;
        Transform roll = outro.credits.transform;
        float rolled = 0f;
        // rolled keeps the credits' local y from before each Submit. When the outro object is
        // gone, it holds the last position seen, expected to be 300, and the game is back at index
        // 0.
        for (int i = 0; i < 400 && first != null; i++) { rolled = roll.localPosition.y; Press("Submit"); Host.Seconds(0.3f); }
        Assert.True(first == null);
        Assert.Equal(300f, rolled, 0);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        World.NoErrors();
    }

    // I16
    [Fact]
    public void EscapePausesAndTheDemoEndLeadsBackToTheTitle()
    {
        AlphaEnd end = null;
        // The demo end is created disabled so pausing can be checked first. While paused, holding
        // right for 0.5 s must leave the player at x 0.
        Load(() => (end = Scene.DemoEnd(1)).enabled = false);
        Key(KeyCode.Escape);
        Assert.True(PauseGame.Paused);
        Input.SetAxis("Horizontal", 1f);
        Host.Seconds(0.5f);
        Assert.Equal(0f, player.transform.position.x, 1);
        Key(KeyCode.Escape);
        Assert.False(PauseGame.Paused);

        // Once enabled, pressing Space brings up its modal, and No thanks loads index 1.
        end.enabled = true;
        Input.SetAxis("Horizontal", 0f);
        Key(KeyCode.Space);
        Click("No thanks");
        Host.Frames(2);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);

        // The quit request is not yet set after 2 s but is set by 2.5 s, so the quit button waits
        // between those times before quitting.
        Scene.QuitButton().Click();
        Host.Seconds(2f);
        Assert.False(Application.QuitRequested);
        Host.Seconds(0.5f);
        Assert.True(Application.QuitRequested);
        World.NoErrors();
    }
}
