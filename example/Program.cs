// The start: plays the engine's part for a small level (and a vault as the next level), feeds
// scripted input, runs frames and prints what happens.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    static Player player;
    static GuardAI guard;
    static IntObj_Door_SingleState door;
    static MovingPlatform lift;
    static Objective objective;

    public static void Build()
    {
        Scene.MainCamera();
        Scene.Managers();
        Scene.Hud();
        objective = Scene.ListedObjective("main", "- Find the lift", 1);
        Scene.AllAbilities();
        Scene.Solid("Floor", new Vector3(0f, -0.5f, 0f), 60f, 1f);
        Scene.Solid("Wall", new Vector3(16f, 2f, 0f), 1f, 6f);
        player = Scene.Player(new Vector3(0f, 1f, 0f));
        guard = Scene.Guard(new Vector3(10f, 1f, 0f), new Vector3(8f, 1f, 0f), new Vector3(13f, 1f, 0f));
        Scene.Purse(guard, 30);
        Scene.Place("Coins/Coin_Gold", new Vector3(-2f, 0.2f, 0f));
        Scene.LootChest(new Vector3(-4f, 0.8f, 0f), "Items/Stairwell Key");
        door = Scene.ItemDoor(new Vector3(-7f, 1f, 0f), "Stairwell Key");
        Scene.SkillShop(new Vector3(-9f, 0.8f, 0f), 0, 500);
        lift = Scene.MovingPlatform<MovingPlatform>(new Vector3(3f, 3f, 0f), 2f, false, new Vector3(6f, 3f, 0f));
        Scene.PressurePlate(new Vector3(2f, 0.2f, 0f), lift.gameObject, Scene.ObjectiveStep("main", 1, "- Deal with the guard", 1).gameObject);
    }

    /// <summary>The next level: a door kept in the save, a checkpoint, and the portal that completes the level.</summary>
    public static void BuildVault()
    {
        Scene.Stage(new Vector3(0f, 1f, 0f), 25);
        door = Scene.Door(new Vector3(-0.5f, 1f, 0f), "VaultDoor");
        Scene.CheckPoint(new Vector3(-2f, 1f, 0f));
        Scene.Place("Coins/Coin_Gold", new Vector3(2f, 0.2f, 0f));
        Scene.Portal<IntObj_PortalDoor>(new Vector3(4f, 1f, 0f), new Vector2(0f, 0f), 0);
        Scene.LevelComplete(60f);
    }

    static void Print(string what)
    {
        Player p = Player.main;
        Console.WriteLine(string.Format("t={0,5:0.00} {8,-7} {1,-22} player ({2,6:0.00},{3,5:0.00}) grounded={4,-5} health={5} gold={6,-3} {7}",
            Time.time, what, p.transform.position.x, p.transform.position.y, p.IsGrounded, p.Health, PlayerInventory.master.Gold,
            guard != null ? string.Format("guard ({0,5:0.00}) {1} health={2}", guard.transform.position.x, guard.Brain.ActiveStateType?.Name, guard.Health) : "", SceneManager.GetActiveScene().name));
    }

    static void Run(string what, float seconds)
    {
        Host.Seconds(seconds);
        Print(what);
    }

    static void Press(string button, string what, float seconds = 0.1f)
    {
        Input.SetButton(button, true);
        Run(what, seconds);
        Input.SetButton(button, false);
        Host.Frame();
    }

    static void Walk(float direction, Func<bool> until)
    {
        Input.SetAxis("Horizontal", direction);
        for (int i = 0; i < 1200 && !until(); i++) Host.Frame();
        Input.SetAxis("Horizontal", 0f);
    }

    /// <summary>Continues a saved game: the level the save file names, with the player at its spawn.</summary>
    public static void Continue()
    {
        DataManager.main.loadWorldData();
        LevelManager.playerSpawnPoint = DataManager.worldData.playerSpawn.unpackage();
        LevelManager.LoadLevel(DataManager.worldData.level);
    }

    static string Modal() { return UI_ModalPanel.instance.Get<Text>("messageText").text; }

    static void Click() { UI_ModalPanel.instance.GetComponentInChildren<Button>().Click(); }

    static void Launch()
    {
        SceneManager.Register(0, "Example", Build);
        SceneManager.Register(1, "Vault", BuildVault);
        SceneManager.LoadScene(0);
    }

    public static void Main()
    {
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "stealth-example");
        if (Directory.Exists(Application.persistentDataPath)) Directory.Delete(Application.persistentDataPath, true);
        Launch();
        Run("level loaded", 0.5f);
        Console.WriteLine("  objective: " + objective.descriptionText.text + " " + objective.progressText.text);

        Walk(-1f, () => player.transform.position.x < -3.4f);
        Run("coin picked up", 0.3f);
        Console.WriteLine("  loot counter: " + UI_LootCounter.main.GetComponent<Text>().text);
        Press("Interact", "chest opened", 0.5f);
        Press("Interact", "key taken");
        Walk(-1f, () => player.transform.position.x < -6.4f);
        Press("Interact", "at the door");
        Console.WriteLine("  door open: " + !door.enabled + ", key kept: " + PlayerInventory.master.hasItem("Stairwell Key"));
        Walk(-1f, () => player.transform.position.x < -8.8f);
        Press("Interact", "at the skill shop");
        Console.WriteLine("  modal: " + Modal().Replace("\n", " "));
        Click();
        Host.Frame();
        Console.WriteLine("  after the first button: " + Modal());
        Click();

        Walk(1f, () => player.transform.position.x > 2f);
        Run("on the pressure plate", 0.5f);
        Console.WriteLine("  lift moving: " + (lift.transform.position.x > 3.1f) + ", objective: " + objective.descriptionText.text + " " + objective.progressText.text);
        Walk(1f, () => player.transform.position.x > 5.5f);
        Press("Jump", "jump");
        Run("in the air", 0.3f);
        Run("landed", 1.0f);
        Press("Shadow Walk", "stealth on", 0.5f);
        Run("stealth off", 0.3f);
        Walk(1f, () => guard.transform.position.x - player.transform.position.x < 1.0f || Time.time > 40f);
        Print("behind the guard");
        Press("Attack", "backstab", 0.5f);
        Walk(1f, () => player.transform.position.x > guard.transform.position.x + 1.5f);
        Run("coins from the guard", 1f);
        guard = null;

        LevelManager.LoadLevel(1);
        Run("vault loading", 1.5f);
        Console.WriteLine("  overlay alpha while the level fades in: " + UI_LootCounter.main.transform.parent.GetComponentInChildren<UIColorOverlay>().GetComponent<Image>().color.a.ToString("0.00"));
        Run("vault loaded", 1f);
        Press("Interact", "door opened");
        Walk(-1f, () => Player.main.transform.position.x < -1.8f);
        Press("Interact", "checkpoint", 0.8f);
        Console.WriteLine("  save file written: " + DataManager.saveExists());
        Walk(1f, () => Player.main.transform.position.x > 3.2f);
        Press("Interact", "portal door", 0.8f);
        Host.Seconds(22f);
        Console.WriteLine("  rank: " + LevelManager.current.levelCompleteSequence.finalRank.valueText.text);
        LevelManager.current.levelCompleteSequence.GetComponentInChildren<Button>().Click();
        Run("level 0 again", 2f);
        LevelManager.LoadLevel(1);
        Run("vault reloaded", 3f);
        Console.WriteLine("  vault door still open: " + !door.enabled);
        Walk(-1f, () => Player.main.transform.position.x < -1.8f);
        Press("Interact", "checkpoint again", 0.8f);
        int errors = Host.Errors.Count;

        // A new launch with the save file on disk: the engine and the game's statics start over, and the
        // start continues the game.
        Host.Reset();
        LevelManager.playerSpawnPoint = Vector3.zero;
        DataManager.worldData = new WorldData();
        DataManager.MetaGameStats = null;
        Launch();
        Run("new launch", 0.5f);
        guard = null;
        Continue();
        Run("continued", 2f);
        Console.WriteLine("  save file: level " + DataManager.worldData.level + ", spawn " + DataManager.worldData.playerSpawn.unpackage());
        Console.WriteLine((errors + Host.Errors.Count) + " errors");
    }
}
