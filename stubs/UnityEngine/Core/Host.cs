// Stand-in for the Unity engine: the host API that plays the engine's part. It keeps the live
// objects and runs frames: fixed steps (FixedUpdate, physics, contact messages), Update, coroutines,
// LateUpdate, end-of-frame waits, deferred destroys and pending scene loads.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>An engine component that advances itself once a frame (animators, audio, particles).</summary>
    internal interface IEngineUpdate { void EngineUpdate(); }

    public static class Host
    {
        internal enum Phase { Update, EndOfFrame }

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Behaviour> behaviours = new List<Behaviour>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<(Object obj, float time)> timedDestroys = new List<(Object, float)>();

        /// <summary>Errors and exceptions the game logged (Debug.LogError / LogException).</summary>
        public static readonly List<string> Errors = new List<string>();
        /// <summary>Length of one frame when Frame() is called without one.</summary>
        public static float FrameTime = 1f / 60f;

        internal static void Track(GameObject go) { if (!objects.Contains(go)) objects.Add(go); }
        internal static void Track(Behaviour b) { behaviours.Add(b); }
        internal static IEnumerable<GameObject> SceneObjects() { return objects.Where(g => !g.destroyed).ToArray(); }

        internal static void QueueDestroy(Object obj) { destroyQueue.Add(obj); }
        internal static void ScheduleDestroy(Object obj, float time) { timedDestroys.Add((obj, time)); }

        /// <summary>Destroys an object now: OnDisable and OnDestroy, children with their parent.</summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) go.Activate(false);
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray()) DestroyComponent(c);
                if (go.transform.parent_ != null) go.transform.parent_.children.Remove(go.transform);
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (obj is Component c && !(c is Transform)) { DestroyComponent(c); c.gameObject.components.Remove(c); }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is Behaviour b)
            {
                b.Sleep();
                if (b.awoken) Messages.Invoke(b, "OnDestroy");
                behaviours.Remove(b);
            }
            c.destroyed = true;
        }

        static IEnumerable<MonoBehaviour> Running()
        {
            foreach (Behaviour b in behaviours.ToArray())
                if (b is MonoBehaviour m && !m.destroyed && m.enabled && m.gameObject.activeInHierarchy) yield return m;
        }

        static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (MonoBehaviour m in Running())
                    if (!m.started) { m.started = true; any = true; Messages.Invoke(m, "Start"); }
            }
        }

        static void Call(string message)
        {
            foreach (MonoBehaviour m in Running()) if (m.started && m.enabled && m.gameObject.activeInHierarchy) Messages.Invoke(m, message);
        }

        static void Resume(Phase phase)
        {
            foreach (Coroutine c in routines.ToArray()) if (c.Ready(phase)) c.Step();
        }

        /// <summary>Runs one frame of the given length in real seconds (scaled by Time.timeScale).</summary>
        public static void Frame(float dt = -1f)
        {
            if (dt < 0f) dt = FrameTime;
            Time.unscaledDeltaTime = dt;
            Time.realtime += dt;
            // Unity caps deltaTime at Time.maximumDeltaTime, but here a long frame is taken whole,
            // so the fixed-step loop below runs every step that fits in it.
            Time.deltaTime = dt * Time.timeScale;
            // This is not smoothed over recent frames as in Unity; it equals this frame's
            // deltaTime.
            Time.smoothDeltaTime = Time.deltaTime;
            Time.time += Time.deltaTime;
            SceneManager.LoadPending();
            RunStarts();
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                Time.inFixedStep = true;
                Call("FixedUpdate");
                Physics2D.Step(Time.fixedDeltaTime);
                Time.inFixedStep = false;
            }
            Call("Update");
            foreach (Behaviour b in behaviours.ToArray())
                if (b is IEngineUpdate e && !b.destroyed && b.enabled && b.gameObject.activeInHierarchy) e.EngineUpdate();
            Resume(Phase.Update);
            Call("LateUpdate");
            Resume(Phase.EndOfFrame);
            EndFrame();
        }

        public static void Frames(int count) { for (int i = 0; i < count; i++) Frame(); }
        public static void Seconds(float seconds) { for (float t = 0f; t < seconds - 1e-6f; t += FrameTime) Frame(); }

        static void EndFrame()
        {
            foreach (var timed in timedDestroys.ToArray())
                if (Time.time >= timed.time) { timedDestroys.Remove(timed); Object.Destroy(timed.obj); }
            while (destroyQueue.Count > 0)
            {
                Object[] batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
            SceneManager.LoadPending();
            Input.EndFrame();
            Time.frameCount++;
        }

        /// <summary>Destroys the objects that are not kept across loads (all, when everything is set).</summary>
        internal static void Unload(bool everything)
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parent_ == null && (everything || !go.dontDestroyOnLoad)) DestroyNow(go);
        }

        internal static void SendToAll(string message, object arg)
        {
            foreach (Behaviour b in behaviours.ToArray())
                if (b is MonoBehaviour m && !m.destroyed && m.gameObject.activeInHierarchy && m.enabled) Messages.Invoke(m, message, arg);
        }

        /// <summary>Starts a new world: every object destroyed, clock, input and settings reset.</summary>
        public static void Reset()
        {
            Unload(true);
            destroyQueue.Clear();
            timedDestroys.Clear();
            routines.Clear();
            Errors.Clear();
            Time.time = Time.fixedTime = Time.realtime = 0f;
            Time.timeScale = 1f;
            Time.frameCount = 0;
            Input.Reset();
            Physics2D.Reset();
            SceneManager.Reset();
        }
    }
}
