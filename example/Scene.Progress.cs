// The example host's level flow: a level's managers as a scene holds them, saveable objects, warps,
// exits, checkpoints, dialogue, objectives, cinematics and menus, built in code on the engine
// stand-in. Fields a scene would fill are set through Scene.Set.
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

public static partial class Scene
{
    /// <summary>
    /// A level for the progress jobs: camera, HUD, abilities, floor, inventory and player, the
    /// DataManager (kept across loads, a copy in every level) and this level's own LevelManager,
    /// saved with the scene, beside its music tracks.
    /// </summary>
    public static Player Stage(Vector3 spawn, int levelGold = 0)
    {
        MainCamera();
        Managers(levelGold);
        Hud();
        Abilities();
        Solid("Floor", new Vector3(0f, -0.5f, 0f), 60f, 1f);
        return Player(spawn);
    }

    /// <summary>Marks an object for the save: its ID and what a load restores.</summary>
    public static SaveableGameObject Saveable(GameObject go, string id, bool existence = false, bool components = false)
    {
        SaveableGameObject sgo = go.AddComponent<SaveableGameObject>();
        sgo.UniqueID = id;
        sgo.loadExistence = existence;
        sgo.loadComponents = components;
        return sgo;
    }

    /// <summary>A pair of warps: the first is live, its partner is switched on by the trip.</summary>
    public static IntObj_Warp Warps(Vector3 from, Vector3 to)
    {
        IntObj_Warp there = Interactable<IntObj_Warp>("WarpExit", to);
        there.enabled = false;
        return there.linkedLocation = Interactable<IntObj_Warp>("Warp", from, w => w.linkedLocation = there);
    }

    /// <summary>A hold-to-use door to warpPoint, or, with a level, the way to it.</summary>
    public static T Portal<T>(Vector3 at, Vector2 warpPoint, int level = -1, string objective = null) where T : IntObj_PortalDoor
    {
        return Interactable<T>(typeof(T).Name, at, d =>
        {
            d.warpPoint = warpPoint;
            d.loadedLevel = level;
            d.completedObjective = objective;
            d.timeToActivate = 0.5f;
            d.UIBarScale = new Vector2(1f, 1f);
        });
    }

    public static IntObj_CheckPoint CheckPoint(Vector3 at)
    {
        IntObj_CheckPoint c = Interactable<IntObj_CheckPoint>("CheckPoint", at, p =>
        {
            p.respawnPoint = Make("Respawn", new Vector3(0f, -1f, 0f), p.transform).transform;
            p.timeToActivate = 0.5f;
            p.UIBarScale = new Vector2(1f, 1f);
            p.offAnimation = "Off";
        }, saveID: "CheckPoint");
        return c;
    }

    /// <summary>A door that opens once (its leaf goes onto layer Doodads), kept in the save.</summary>
    public static IntObj_Door_SingleState Door(Vector3 at, string saveID)
    {
        GameObject leaf = Solid("DoorLeaf", at + new Vector3(-0.6f, 0f, 0f), 0.4f, 3f);
        leaf.AddComponent<SpriteRenderer>();
        return Interactable<IntObj_Door_SingleState>("Door", at, d =>
        {
            d.doorComponent = leaf;
            d.animationTriggerName = "Open";
        }, saveID: saveID);
    }

    /// <summary>An item lying in the level; taking it removes it from the save.</summary>
    public static IntObj_InventoryItem Pickup(Vector3 at, string item, string saveID, string objectiveKey = "")
    {
        return Interactable<IntObj_InventoryItem>(item, at, i =>
        {
            i.itemAdded = new InventoryItem(item);
            i.objectiveKey = objectiveKey;
        }, saveID: saveID);
    }

    /// <summary>Watches an object: when it goes (taken, broken, killed), the world is saved and the player sent to the spawn point.</summary>
    public static SaveAndWarp SaveAndWarpOn(GameObject watched)
    {
        GameObject go = Make("SaveAndWarp", Vector3.zero);
        SaveAndWarp s = go.AddComponent<SaveAndWarp>();
        go.SetActive(true);
        watched.AddComponent<DeathSentinel>().findMonitor = go;
        return s;
    }

    static Text Label(string name, Transform parent, bool active = true)
    {
        GameObject go = Make(name, Vector3.zero, parent);
        go.SetActive(active);
        return go.AddComponent<Text>();
    }

    /// <summary>The level-complete screen: one row per statistic and a Continue button, inactive until the level ends.</summary>
    public static LevelCompleteSequence LevelComplete(float clearTimePar)
    {
        GameObject go = Make("LevelComplete", Vector3.zero);
        LevelCompleteSequence seq = go.AddComponent<LevelCompleteSequence>();
        Func<string, LevelCompleteSequence.SequenceStats> row = name =>
        {
            Transform r = Make(name, Vector3.zero, go.transform).transform;
            GameObject bonus = Make("Bonus", Vector3.zero, r);
            bonus.SetActive(false);
            return new LevelCompleteSequence.SequenceStats { bonus = bonus, titleText = Label("Title", r, false), valueText = Label("Value", r, false) };
        };
        seq.clearTimeStat = row("ClearTime");
        seq.goldFoundStat = row("GoldFound");
        seq.timesDetectedStat = row("TimesDetected");
        seq.deathsStat = row("Deaths");
        seq.finalRank = row("FinalRank");
        seq.clearTimePar = clearTimePar;
        seq.statCountColor = new Color(1f, 0.9f, 0f, 1f);
        var clips = new SoundEffect[5];
        for (int i = 0; i < clips.Length; i++) clips[i] = new SoundEffect { name = "stat" + i, soundEffectClips = new[] { AudioClip.Create("stat" + i, 4410, 1, 44100, false) } };
        seq.Set("animator", go.AddComponent<Animator>()).Set("statCountLoop", go.AddComponent<AudioSource>())
            .Set("soundKit", go.AddComponent<SoundKit>().Set("library", clips));
        Make("Continue", Vector3.zero, go.transform).AddComponent<Button>().onClick.AddListener(seq.endSequence);
        LevelManager.current.levelCompleteSequence = seq;
        return seq;
    }

    /// <summary>A line of dialogue, shown through the HUD's dialogue box.</summary>
    public static DialogText Line(string text, Transform parent = null)
    {
        GameObject go = Make("Line", Vector3.zero, parent);
        DialogText line = go.AddComponent<DialogText>();
        line.text = text;
        if (parent == null) go.SetActive(true);
        return line;
    }

    /// <summary>A sign the player reads: its lines one box after another.</summary>
    public static IntObj_Dialog Sign(Vector3 at, params string[] lines)
    {
        return Interactable<IntObj_Dialog>("Sign", at, s =>
        {
            s.dialog = new DialogText[lines.Length];
            for (int i = 0; i < lines.Length; i++) s.dialog[i] = Line(lines[i], s.transform);
        });
    }

    /// <summary>A lever that sends controlOn to its targets.</summary>
    public static IntObj_Controller Lever(Vector3 at, params GameObject[] targets)
    {
        return Interactable<IntObj_Controller>("Lever", at, l =>
        {
            l.states = new[] { new InteractableObject_MultiState.InteractableObjectState { animationTriggerName = "Pull", interactCooldown = 0.2f } };
            l.controlledObjects = new ControlledObject[targets.Length];
            for (int i = 0; i < targets.Length; i++) l.controlledObjects[i] = new ControlledObject { controlledObject = targets[i] };
        });
    }

    /// <summary>Adds progress to an objective, or completes it and sets the next one, when signalled.</summary>
    public static ObjectiveController ObjectiveStep(string key, int progress, string next = null, int nextMax = 0)
    {
        GameObject go = Make("ObjectiveStep", Vector3.zero);
        ObjectiveController c = go.AddComponent<ObjectiveController>();
        c.objectiveKey = key;
        c.addedProgress = progress;
        c.createNewOnComplete = next != null;
        c.newObjective = new ObjectiveController.NewObjectiveSettings { description = next, maxProgress = nextMax };
        go.SetActive(true);
        return c;
    }

    /// <summary>A speaking character with no mind of its own, moved only by scripts.</summary>
    public static Character Npc(string name, Vector3 at)
    {
        GameObject go = Body(name, at, "NPC", "Attack");
        Character c = go.AddComponent<Character>();
        c.Set("walkSpeed", 2f).Set("runSpeed", 4f).Set("acceleration", 20f).Set("maxJumps", 1);
        go.SetActive(true);
        return c;
    }

    static Transform Mark(string name, Vector3 at)
    {
        GameObject go = Make(name, at);
        go.SetActive(true);
        return go.transform;
    }

    static SceneCamera[] Shots(int count)
    {
        var cams = new SceneCamera[count];
        for (int i = 0; i < count; i++)
        {
            GameObject go = Make("Shot" + i, new Vector3(i * 2f, 2f, -10f));
            go.AddComponent<Camera>();
            cams[i] = go.AddComponent<SceneCamera>();
            go.SetActive(true);
        }
        return cams;
    }

    static DialogText[] Lines(string who, int count)
    {
        var lines = new DialogText[count];
        for (int i = 0; i < count; i++) lines[i] = Line(who + " line " + i);
        return lines;
    }

    /// <summary>A trigger region that sends "Play" to the cinematic when the player walks in (once, unless
    /// repeatable; a parent the cinematic switches off at its end removes it then).</summary>
    static void PlayOnEnter(GameObject cinematic, Vector3 at, TriggerRegion.TriggerType type = TriggerRegion.TriggerType.OneShot, Transform parent = null)
    {
        GameObject region = Make("CinematicTrigger", at, parent);
        Box(region, 1f, 3f, true);
        TriggerRegion t = region.AddComponent<TriggerRegion>();
        t.triggerType = type;
        t.collisionLayers = LayerMask.GetMask("Player");
        t.triggeredObjects = new[] { new TriggeredObject { triggeredObject = cinematic, calledFunctionOn = new[] { new CalledFunction { calledFunction = "Play", requiredScriptType = "" } }, calledFunctionOff = new CalledFunction[0] } };
        region.SetActive(true);
    }

    /// <summary>
    /// The meeting with Molachai, played when the player walks into its trigger region: Molachai
    /// and the player walk to their marks between twenty lines of dialogue.
    /// </summary>
    public static Cinematic_Molachai1 MolachaiMeeting(Vector3 trigger)
    {
        GameObject go = Make("Cinematic_Molachai1", Vector3.zero);
        Cinematic_Molachai1 c = go.AddComponent<Cinematic_Molachai1>();
        c.molachai = Npc("Molachai", new Vector3(12f, 1f, 0f));
        c.playerStart = Mark("PlayerStart", new Vector3(4f, 1f, 0f));
        c.playerWalk = new[] { Mark("PlayerWalk0", new Vector3(6f, 1f, 0f)), Mark("PlayerWalk1", new Vector3(7f, 1f, 0f)) };
        c.molachaiStart = Mark("MolachaiStart", new Vector3(12f, 1f, 0f));
        c.molachaiWalk = new[] { Mark("MolachaiWalk0", new Vector3(10f, 1f, 0f)), Mark("MolachaiWalk1", new Vector3(9f, 1f, 0f)) };
        c.cams = Shots(5);
        c.dialogue = Lines("Molachai", 20);
        c.sounds = new[] { go.AddComponent<AudioSource>() };
        SpeechBubble bubble = Resources.Load<GameObject>("Progress/SpeechBubble").GetComponent<SpeechBubble>();
        c.speechBubbles = new[] { bubble, bubble };
        go.SetActive(true);
        PlayOnEnter(go, trigger);
        return c;
    }

    /// <summary>
    /// The scene with Nekodemus, played by the region's "Play" once three Shadow Scrolls are held:
    /// he takes a scroll from Molachai and leaves; Molachai drops the Stairwell Key.
    /// </summary>
    public static Cinematic_Molachai_3Scrolls ThreeScrolls(Vector3 trigger)
    {
        GameObject go = Make("Cinematic_Molachai_3Scrolls", Vector3.zero);
        var c = go.AddComponent<Cinematic_Molachai_3Scrolls>();
        c.molachai = Npc("Molachai", new Vector3(10f, 1f, 0f));
        c.nekodemus = Npc("Nekodemus", new Vector3(14f, 1f, 0f));
        c.nekodemus.gameObject.SetActive(false);
        c.molachaiStart = Mark("MolachaiStart", new Vector3(10f, 1f, 0f));
        c.playerStart = Mark("PlayerStart", new Vector3(4f, 1f, 0f));
        c.playerWalk = new[] { Mark("PlayerWalk0", new Vector3(6f, 1f, 0f)), Mark("PlayerWalk1", new Vector3(7f, 1f, 0f)) };
        c.cams = Shots(2);
        c.dialogue = Lines("Nekodemus", 11);
        c.sounds = new[] { go.AddComponent<AudioSource>(), go.AddComponent<AudioSource>(), go.AddComponent<AudioSource>() };
        GameObject effect = Resources.Load<GameObject>("Effects/Effect");
        c.spellEffects = new[] { effect, effect };
        c.shadowScroll = Resources.Load<GameObject>("Items/Shadow Scroll");
        c.droppedKey = Resources.Load<GameObject>("Items/Stairwell Key");
        c.disabled = Mark("Before", Vector3.zero).gameObject;
        c.enabled = Mark("After", Vector3.zero).gameObject;
        c.enabled.SetActive(false);
        go.SetActive(true);
        PlayOnEnter(go, trigger, TriggerRegion.TriggerType.OneShotRepeatable, c.disabled.transform);
        return c;
    }

    /// <summary>The last scene: it plays on its own, rolls the credits and goes back to scene 0.</summary>
    public static Cinematic_Outro Outro()
    {
        GameObject credits = Make("Credits", Vector3.zero);
        UI_Credits roll = credits.AddComponent<UI_Credits>().Set("rollDistance", 300f).Set("rollSpeed", 150f);
        Character molachai = Npc("Molachai", new Vector3(14f, 1f, 0f));
        molachai.gameObject.SetActive(false);
        GameObject go = Make("Cinematic_Outro", Vector3.zero);
        Cinematic_Outro c = go.AddComponent<Cinematic_Outro>();
        c.molachai = molachai;
        c.cams = Shots(4);
        c.dialog = Lines("Outro", 9);
        float[] marks = { 0f, 2f, 5f, 3f, 3.8f, -6f };
        c.movePoints = new Transform[marks.Length];
        for (int i = 0; i < marks.Length; i++) c.movePoints[i] = Mark("Point" + i, new Vector3(marks[i], 1f, 0f));
        c.credits = roll;
        go.SetActive(true);
        return c;
    }

    /// <summary>The end-of-demo screen: any key asks for the survey, then loads scene loadedLevel.</summary>
    public static AlphaEnd DemoEnd(int loadedLevel)
    {
        GameObject go = Make("AlphaEnd", Vector3.zero);
        go.AddComponent<AlphaEnd>().loadedLevel = loadedLevel;
        go.SetActive(true);
        return go.GetComponent<AlphaEnd>();
    }

    /// <summary>The title screen's quit button: buttons and overlay play out, then the game quits.</summary>
    public static Button QuitButton()
    {
        GameObject go = Make("QuitButton", Vector3.zero);
        QuitGame quit = go.AddComponent<QuitGame>();
        quit.buttonAnimator = go.AddComponent<Animator>();
        quit.overlayAnimator = Make("Overlay", Vector3.zero, go.transform).AddComponent<Animator>();
        Button button = go.AddComponent<Button>();
        button.onClick.AddListener(quit.quitGame);
        go.SetActive(true);
        return button;
    }
}
