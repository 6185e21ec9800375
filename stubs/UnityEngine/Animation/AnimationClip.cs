// Stand-in for the Unity engine (UnityEngine.AnimationClip, AnimationEvent, RuntimeAnimatorController):
// clips animate nothing; they have a length and carry AnimationEvents. Clips and controllers are
// assets in Unity, so the host builds them: a clip's length is set directly (Unity derives it from
// curves), and a RuntimeAnimatorController, made with its public constructor, binds clips to what
// plays them: a trigger (consumed when the clip starts), a bool parameter turning true, or a state
// name for Animator.Play. See Animator for the playback.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Loop = 2 }

    public sealed class AnimationEvent
    {
        public string functionName { get; set; } = "";
        public float time { get; set; }
        public string stringParameter { get; set; } = "";
        public float floatParameter { get; set; }
        public int intParameter { get; set; }
        public Object objectReferenceParameter { get; set; }
    }

    public sealed class AnimationClip : Object
    {
        List<AnimationEvent> eventList = new List<AnimationEvent>();

        /// <summary>Seconds. Settable here for the host (in Unity it follows from the clip's curves).</summary>
        public float length { get; set; }
        /// <summary>Loop repeats the clip (and its events); anything else plays it once.</summary>
        public WrapMode wrapMode { get; set; }
        public AnimationEvent[] events
        {
            get { return eventList.ToArray(); }
            set { eventList = new List<AnimationEvent>(value ?? new AnimationEvent[0]); }
        }

        public void AddEvent(AnimationEvent evt) { eventList.Add(evt); }
    }

    public class RuntimeAnimatorController : Object
    {
        internal enum Kind { Trigger, Bool, State }
        internal readonly List<(Kind kind, string name, AnimationClip clip)> bindings = new List<(Kind, string, AnimationClip)>();

        public AnimationClip[] animationClips { get { return bindings.Select(b => b.clip).Distinct().ToArray(); } }

        /// <summary>Host side (not Unity API): SetTrigger(trigger) plays clip; the trigger is consumed.</summary>
        public void BindTrigger(string trigger, AnimationClip clip) { bindings.Add((Kind.Trigger, trigger, clip)); }
        /// <summary>Host side (not Unity API): the bool parameter turning true plays clip.</summary>
        public void BindBool(string parameter, AnimationClip clip) { bindings.Add((Kind.Bool, parameter, clip)); }
        /// <summary>Host side (not Unity API): Animator.Play(stateName) plays clip.</summary>
        public void BindState(string stateName, AnimationClip clip) { bindings.Add((Kind.State, stateName, clip)); }
    }
}
