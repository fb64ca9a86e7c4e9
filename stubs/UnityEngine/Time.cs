// Stand-in for UnityEngine's Time (simulated clocks advanced by the Driver; no wall clock).
namespace UnityEngine
{
    public static class Time
    {
        internal static double s_time;
        internal static double s_unscaledTime;
        internal static float s_deltaTime;
        internal static float s_unscaledDeltaTime;
        internal static bool s_inFixedUpdate;

        // Inside FixedUpdate, deltaTime is the fixed step, as in Unity.
        public static float deltaTime { get { return s_inFixedUpdate ? fixedDeltaTime : s_deltaTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float unscaledDeltaTime { get { return s_unscaledDeltaTime; } }
        /// <summary>
        /// Unlike Unity, this is not smoothed over frames: it is just the current frame's scaled
        /// step.
        /// </summary>
        public static float smoothDeltaTime { get { return s_deltaTime; } }
        public static float time { get { return (float)s_time; } }
        public static float realtimeSinceStartup { get { return (float)s_unscaledTime; } }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }

        internal static void Reset()
        {
            s_time = 0;
            s_unscaledTime = 0;
            s_inFixedUpdate = false;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
            s_unscaledDeltaTime = Driver.FrameTime;
            s_deltaTime = Driver.FrameTime;
        }

        internal static void BeginFrame()
        {
            frameCount++;
            s_unscaledDeltaTime = Driver.FrameTime;
            s_deltaTime = Driver.FrameTime * timeScale;
            s_unscaledTime += s_unscaledDeltaTime;
            s_time += s_deltaTime;
        }
    }
}
