using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A new world per test: the stand-in reset, a fresh data folder (or a given one), one scene built and loaded.</summary>
public static class World
{
    public static void Load(Action build, string dataFolder = null)
    {
        Host.Reset();
        Debug.Quiet = true;
        Application.persistentDataPath = dataFolder ?? Path.Combine(Path.GetTempPath(), "stealth-tests", Guid.NewGuid().ToString("N"));
        SceneManager.Register(0, "Test", build);
        SceneManager.LoadScene(0);
        Host.Frame();
    }

    /// <summary>Managers, HUD, abilities and camera, as every level holds them, plus a floor.</summary>
    public static void Level()
    {
        Scene.MainCamera();
        Scene.Managers();
        Scene.Hud();
        Scene.Abilities();
        Scene.Solid("Floor", new Vector3(0f, -0.5f, 0f), 60f, 1f);
    }

    public static void NoErrors() { Assert.Empty(Host.Errors); }
}
