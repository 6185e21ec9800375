// Stand-in for the Unity engine (UnityEngine.AnimationCurve, Keyframe): plain math, only the members the game's scripts use.
using System;

namespace UnityEngine {
    [Serializable]
    public struct Keyframe {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }

        public Keyframe(float time, float value, float inTangent, float outTangent) {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    // Cubic Hermite curve through its keys; outside the keys it holds the first/last value
    // (Unity's default ClampForever wrap mode). An infinite tangent makes a step.
    [Serializable]
    public class AnimationCurve {
        private Keyframe[] m_Keys;

        public AnimationCurve() : this(new Keyframe[0]) { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public Keyframe[] keys {
            get { return (Keyframe[])m_Keys.Clone(); }
            set {
                Keyframe[] copy = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
                Keyframe[] src = (Keyframe[])copy.Clone();
                int[] order = new int[copy.Length];
                for (int i = 0; i < order.Length; i++) order[i] = i;
                Array.Sort(order, (p, q) => {
                    int c = src[p].time.CompareTo(src[q].time);
                    return c != 0 ? c : p.CompareTo(q);
                });
                for (int i = 0; i < order.Length; i++) copy[i] = src[order[i]];
                m_Keys = copy;
            }
        }

        public int length { get { return m_Keys.Length; } }

        public float Evaluate(float time) {
            int n = m_Keys.Length;
            if (n == 0) return 0f;
            if (time <= m_Keys[0].time) return m_Keys[0].value;
            if (time >= m_Keys[n - 1].time) return m_Keys[n - 1].value;
            int i = 0;
            while (time > m_Keys[i + 1].time) i++;
            Keyframe k0 = m_Keys[i], k1 = m_Keys[i + 1];
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;
            float dt = k1.time - k0.time;
            if (dt <= 0f) return k1.value;
            float s = (time - k0.time) / dt;
            float s2 = s * s, s3 = s2 * s;
            float h00 = 2f * s3 - 3f * s2 + 1f;
            float h10 = s3 - 2f * s2 + s;
            float h01 = -2f * s3 + 3f * s2;
            float h11 = s3 - s2;
            return h00 * k0.value + h10 * dt * k0.outTangent + h01 * k1.value + h11 * dt * k1.inTangent;
        }
    }
}
