// The start: plays the engine's part for one small level and prints what happens.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    static Player player;
    static GuardAI guard;

    public static void Build()
    {
        Scene.MainCamera();
        Scene.Managers();
        Scene.Hud();
        Scene.Abilities();
        Scene.Solid("Floor", new Vector3(0f, -0.5f, 0f), 40f, 1f);
        Scene.Solid("Wall", new Vector3(16f, 2f, 0f), 1f, 6f);
        player = Scene.Player(new Vector3(0f, 1f, 0f));
        guard = Scene.Guard(new Vector3(10f, 1f, 0f), new Vector3(8f, 1f, 0f), new Vector3(13f, 1f, 0f));
    }

    static void Print(string what)
    {
        Console.WriteLine(string.Format("t={0,5:0.00}  {1,-28} player ({2,6:0.00},{3,5:0.00}) grounded={4} health={5}  guard ({6,5:0.00}) state={7} health={8} dead={9}",
            Time.time, what, player.transform.position.x, player.transform.position.y, player.IsGrounded, player.Health,
            guard.transform.position.x, guard.Brain.ActiveStateType?.Name, guard.Health, guard.IsDead));
    }

    static void Run(string what, float seconds)
    {
        Host.Seconds(seconds);
        Print(what);
    }

    public static void Main()
    {
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "stealth-example");
        SceneManager.Register(0, "Example", Build);
        SceneManager.LoadScene(0);
        Run("level loaded", 0.5f);

        Input.SetAxis("Horizontal", 1f);
        Run("run right", 1f);
        Input.SetButton("Jump", true);
        Run("jump", 0.1f);
        Input.SetButton("Jump", false);
        Run("in the air", 0.3f);
        Input.SetAxis("Horizontal", 0f);
        Run("landed", 1.0f);
        Input.SetButton("Shadow Walk", true);
        Run("stealth on", 0.5f);
        Input.SetButton("Shadow Walk", false);
        Run("stealth off", 0.5f);

        Input.SetAxis("Horizontal", 1f);
        while (guard.transform.position.x - player.transform.position.x > 1.0f && Time.time < 10f) Host.Frame();
        Input.SetAxis("Horizontal", 0f);
        Print("behind the guard");
        Input.SetButton("Attack", true);
        Run("backstab", 0.5f);
        Input.SetButton("Attack", false);
        Run("after the hit", 1f);
    }
}
