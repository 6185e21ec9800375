// Stand-in for the Unity engine (UnityEngine.Animator, AnimatorStateInfo): parameters (bool, int,
// float, trigger) are set and read back; a trigger stays set until a transition consumes it or
// ResetTrigger. Nothing is posed. The runtimeAnimatorController's bindings (see AnimationClip.cs)
// stand for its states: once a frame, after Update, an enabled animator consumes a bound trigger or
// sees a bound bool turn true (the first binding that matches wins; transitions are instant) and
// starts that clip, then advances the clip by Time.deltaTime x speed and fires by SendMessage on its
// GameObject every AnimationEvent whose time has been reached. A clip stops at its end unless its
// wrapMode is Loop. Each receiver gets the parameter its method takes (float, int, string, enum from
// intParameter, an Object, or the AnimationEvent), as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        /// <summary>Length of the state's clip in seconds.</summary>
        public float length { get; internal set; }
    }

    public sealed class Animator : Behaviour, IEngineUpdate
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly HashSet<string> triggers = new HashSet<string>();
        readonly Dictionary<string, bool> boolsSeen = new Dictionary<string, bool>();
        [NonSerialized] AnimationClip clip;
        [NonSerialized] bool playing;
        [NonSerialized] float clipTime, firedUpTo;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        public bool logWarnings { get; set; } = true;

        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { return bools.TryGetValue(name, out bool v) && v; }
        public void SetInteger(string name, int value) { ints[name] = value; }
        public int GetInteger(string name) { return ints.TryGetValue(name, out int v) ? v : 0; }
        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { return floats.TryGetValue(name, out float v) ? v : 0f; }
        public void SetTrigger(string name) { triggers.Add(name); }
        public void ResetTrigger(string name) { triggers.Remove(name); }

        /// <summary>Plays the clip bound to this state name (or, failing that, the controller's clip of that name).</summary>
        public void Play(string stateName)
        {
            RuntimeAnimatorController c = runtimeAnimatorController;
            AnimationClip found = c?.bindings.FirstOrDefault(b => b.kind == RuntimeAnimatorController.Kind.State && b.name == stateName).clip
                ?? c?.animationClips.FirstOrDefault(a => a.name == stateName);
            if (found != null) Begin(found);
            else if (logWarnings) Debug.LogWarning("Animator.GotoState: State could not be found");
        }

        /// <summary>The state just entered, while its clip plays (transitions are instant here); else length 0.</summary>
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { length = playing ? clip.length : 0f };
        }

        void Begin(AnimationClip started)
        {
            clip = started;
            playing = true;
            clipTime = 0f;
            firedUpTo = float.NegativeInfinity;
        }

        void IEngineUpdate.EngineUpdate()
        {
            RuntimeAnimatorController c = runtimeAnimatorController;
            AnimationClip started = null;
            if (c != null)
                foreach (var b in c.bindings)
                {
                    if (b.kind == RuntimeAnimatorController.Kind.Trigger && started == null && triggers.Remove(b.name)) started = b.clip;
                    else if (b.kind == RuntimeAnimatorController.Kind.Bool)
                    {
                        bool now = GetBool(b.name), was = boolsSeen.TryGetValue(b.name, out bool w) && w;
                        boolsSeen[b.name] = now;
                        if (now && !was && started == null) started = b.clip;
                    }
                }
            if (started != null) Begin(started);
            Advance(Time.deltaTime * Math.Max(0f, speed));
        }

        void Advance(float dt)
        {
            AnimationClip current = clip;
            float to = clipTime + dt;
            while (playing && clip == current)
            {
                bool ends = to >= current.length;
                Fire(current, ends ? current.length : to);
                if (clip != current || !playing) return;
                if (!ends) { clipTime = to; return; }
                if (current.wrapMode != WrapMode.Loop || current.length <= 0f) { clipTime = current.length; playing = false; return; }
                to -= current.length;
                clipTime = 0f;
                firedUpTo = float.NegativeInfinity;
            }
        }

        /// <summary>Sends the events in (firedUpTo, upTo] in time order; stops if one of them changes the clip.</summary>
        void Fire(AnimationClip current, float upTo)
        {
            float from = firedUpTo;
            firedUpTo = upTo;
            foreach (AnimationEvent e in current.events.OrderBy(e => e.time))
            {
                if (e.time <= from || e.time > upTo) continue;
                Send(e);
                if (clip != current || !playing || destroyed) return;
            }
        }

        void Send(AnimationEvent e)
        {
            bool received = false;
            foreach (Component c in gameObject.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                MethodInfo m = Messages.Find(mb.GetType(), e.functionName);
                if (m == null) continue;
                received = true;
                ParameterInfo[] ps = m.GetParameters();
                Messages.Invoke(mb, e.functionName, ps.Length == 0 ? null : Argument(e, ps[0].ParameterType));
            }
            if (!received) Debug.LogError("AnimationEvent '" + e.functionName + "' on animation '" + clip.name + "' on object '" + name + "' has no receiver!");
        }

        static object Argument(AnimationEvent e, Type type)
        {
            if (type == typeof(float)) return e.floatParameter;
            if (type == typeof(int)) return e.intParameter;
            if (type == typeof(string)) return e.stringParameter;
            if (type.IsEnum) return Enum.ToObject(type, e.intParameter);
            if (type == typeof(AnimationEvent)) return e;
            if (type.IsInstanceOfType(e.objectReferenceParameter)) return e.objectReferenceParameter;
            return null;
        }
    }
}
