// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes are not written; the host
// registers a builder per build index. LoadScene, at the end of the frame, destroys everything not
// kept by DontDestroyOnLoad, runs the builder, then sends OnLevelWasLoaded(index).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly SortedDictionary<int, (string name, Action build)> scenes = new SortedDictionary<int, (string, Action)>();
        static Scene active = new Scene { buildIndex = -1, name = "" };
        static int? pending;

        /// <summary>Host side: the builder that lays out the scene at this build index.</summary>
        public static void Register(int buildIndex, string name, Action build) { scenes[buildIndex] = (name, build); }

        public static int sceneCountInBuildSettings { get { return scenes.Count; } }
        public static Scene GetActiveScene() { return active; }
        public static void LoadScene(int sceneBuildIndex)
        {
            if (!scenes.ContainsKey(sceneBuildIndex)) { Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded."); return; }
            pending = sceneBuildIndex;
        }

        internal static void LoadPending()
        {
            if (pending == null) return;
            int index = pending.Value;
            pending = null;
            Host.Unload(false);
            active = new Scene { buildIndex = index, name = scenes[index].name };
            scenes[index].build();
            Host.SendToAll("OnLevelWasLoaded", index);
        }

        internal static void Reset()
        {
            pending = null;
            active = new Scene { buildIndex = -1, name = "" };
        }
    }
}
