// Stand-in for the Unity engine (UnityEngine.Gradient, GradientColorKey, GradientAlphaKey): plain math, only the members the game's scripts use.
using System;

namespace UnityEngine {
    [Serializable]
    public struct GradientColorKey {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    [Serializable]
    public struct GradientAlphaKey {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    // Colour and alpha keys are interpolated separately and linearly (Unity's Blend mode).
    [Serializable]
    public class Gradient {
        private GradientColorKey[] m_ColorKeys;
        private GradientAlphaKey[] m_AlphaKeys;

        // Unity's default gradient: opaque white from 0 to 1.
        public Gradient() {
            m_ColorKeys = new[] { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
            m_AlphaKeys = new[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };
        }

        public GradientColorKey[] colorKeys {
            get { return (GradientColorKey[])m_ColorKeys.Clone(); }
            set { m_ColorKeys = Sorted(value, k => k.time); }
        }

        public GradientAlphaKey[] alphaKeys {
            get { return (GradientAlphaKey[])m_AlphaKeys.Clone(); }
            set { m_AlphaKeys = Sorted(value, k => k.time); }
        }

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys) {
            this.colorKeys = colorKeys;
            this.alphaKeys = alphaKeys;
        }

        public Color Evaluate(float time) {
            Color c = Color.white;
            int n = m_ColorKeys.Length;
            if (n > 0) {
                int i = Segment(n, k => m_ColorKeys[k].time, time, out float f);
                c = i + 1 < n ? Color.Lerp(m_ColorKeys[i].color, m_ColorKeys[i + 1].color, f) : m_ColorKeys[i].color;
            }
            n = m_AlphaKeys.Length;
            if (n > 0) {
                int i = Segment(n, k => m_AlphaKeys[k].time, time, out float f);
                c.a = i + 1 < n ? m_AlphaKeys[i].alpha + (m_AlphaKeys[i + 1].alpha - m_AlphaKeys[i].alpha) * f : m_AlphaKeys[i].alpha;
            } else {
                c.a = 1f;
            }
            return c;
        }

        // Index of the key starting the segment that holds time, and the fraction along it.
        private static int Segment(int count, Func<int, float> timeOf, float time, out float fraction) {
            fraction = 0f;
            if (time <= timeOf(0)) return 0;
            if (time >= timeOf(count - 1)) return count - 1;
            int i = 0;
            while (time > timeOf(i + 1)) i++;
            float span = timeOf(i + 1) - timeOf(i);
            fraction = span > 0f ? (time - timeOf(i)) / span : 1f;
            return i;
        }

        private static T[] Sorted<T>(T[] keys, Func<T, float> timeOf) {
            T[] copy = keys == null ? new T[0] : (T[])keys.Clone();
            // Stable sort by time.
            int[] order = new int[copy.Length];
            for (int i = 0; i < order.Length; i++) order[i] = i;
            T[] src = (T[])copy.Clone();
            Array.Sort(order, (p, q) => {
                int c = timeOf(src[p]).CompareTo(timeOf(src[q]));
                return c != 0 ? c : p.CompareTo(q);
            });
            for (int i = 0; i < order.Length; i++) copy[i] = src[order[i]];
            return copy;
        }
    }
}
