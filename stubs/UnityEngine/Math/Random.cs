// Stand-in for the Unity engine (UnityEngine.Random): plain math, only the members the game's scripts use.
namespace UnityEngine {
    public static class Random {
        private static readonly System.Random s_Rng = new System.Random();

        // Uniform in [min, max]: both ends can be returned.
        public static float Range(float min, float max) {
            double t = s_Rng.Next(0, (1 << 24) + 1) / (double)(1 << 24);
            return (float)((1.0 - t) * min + t * max);
        }

        // Uniform in [min, max): max is never returned unless min == max. If min > max, in (max, min].
        public static int Range(int min, int max) {
            if (min < max) return (int)s_Rng.NextInt64(min, max);
            if (min > max) return (int)(min - s_Rng.NextInt64(0, (long)min - max));
            return min;
        }
    }
}
