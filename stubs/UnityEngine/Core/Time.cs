// Stand-in for the Unity engine (UnityEngine.Time): the clock that the host's frame loop advances.
namespace UnityEngine
{
    public static class Time
    {
        internal static bool inFixedStep;
        static float deltaTime_;

        public static float time { get; internal set; }
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : deltaTime_; } internal set { deltaTime_ = value; } }
        public static float unscaledDeltaTime { get; internal set; }
        public static float smoothDeltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        internal static float fixedTime;
        internal static float realtime;
        internal static int frameCount;
    }
}
