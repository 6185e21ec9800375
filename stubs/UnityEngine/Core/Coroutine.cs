// Stand-in for the Unity engine (UnityEngine.Coroutine and the yield instructions): coroutines that the
// host's frame loop resumes, stopped when their GameObject is deactivated or destroyed.
using System;
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class WaitForSecondsRealtime
    {
        internal readonly float seconds;
        /// <summary>
        /// Unity's WaitForSecondsRealtime is a CustomYieldInstruction and so an IEnumerator. This
        /// one is neither, and Coroutine recognises it only by its type.
        /// </summary>
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal string methodName;
        internal bool done;
        object waitOn;
        float resumeAt;
        int steppedFrame = -1;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            Host.routines.Add(this);
        }

        internal void Stop()
        {
            done = true;
            owner.coroutines.Remove(this);
            Host.routines.Remove(this);
        }

        /// <summary>True when what the coroutine waits on is over for this phase of the frame.</summary>
        internal bool Ready(Host.Phase phase)
        {
            if (done) return false;
            if (phase == Host.Phase.Update && steppedFrame == Time.frameCount && !(waitOn is Coroutine)) return false;
            switch (waitOn)
            {
                case WaitForEndOfFrame _: return phase == Host.Phase.EndOfFrame;
                case WaitForSeconds _: return phase == Host.Phase.Update && Time.time >= resumeAt;
                case WaitForSecondsRealtime _: return phase == Host.Phase.Update && Time.realtime >= resumeAt;
                case Coroutine c: return c.done;
                // Any other yielded value, such as an AsyncOperation, resumes on the next Update
                // here, whereas Unity waits until the operation is done.
                default: return phase == Host.Phase.Update;
            }
        }

        internal void Step()
        {
            if (done) return;
            steppedFrame = Time.frameCount;
            bool more;
            try { more = routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more || done) { Stop(); return; }
            waitOn = routine.Current;
            switch (waitOn)
            {
                case WaitForSeconds w: resumeAt = Time.time + w.seconds; break;
                case WaitForSecondsRealtime w: resumeAt = Time.realtime + w.seconds; break;
                case IEnumerator nested: waitOn = owner.StartCoroutine(nested); break;
            }
            if (waitOn is Coroutine child && child.done) Step();
        }
    }
}
