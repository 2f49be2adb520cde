// Stand-in for the Unity engine (UnityEngine, CoreModule): Time, advanced by the frame loop (EngineLoop) in game time.
namespace UnityEngine
{
    public static class Time
    {
        internal static float s_Time, s_UnscaledTime, s_DeltaTime, s_UnscaledDeltaTime, s_LevelLoadTime, s_FixedTime;
        internal static int s_FrameCount;
        static float s_TimeScale = 1f;

        public static float time => s_Time;
        public static float deltaTime => s_DeltaTime;
        public static float unscaledTime => s_UnscaledTime;
        public static float unscaledDeltaTime => s_UnscaledDeltaTime;
        /// <summary>
        /// Unity smooths this over recent frames; here it simply equals deltaTime.
        /// </summary>
        public static float smoothDeltaTime => s_DeltaTime;
        public static float timeScale { get { return s_TimeScale; } set { s_TimeScale = value < 0 ? 0 : value; } }
        public static int frameCount => s_FrameCount;
        /// <summary>
        /// Unity gives real elapsed seconds; this stub gives the unscaled frame-loop time.
        /// </summary>
        public static float realtimeSinceStartup => s_UnscaledTime;
        public static float timeSinceLevelLoad => s_Time - s_LevelLoadTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime => s_FixedTime;
        public static float maximumDeltaTime { get; set; } = 0.3333333f;

        internal static void Reset()
        {
            s_Time = s_UnscaledTime = s_DeltaTime = s_UnscaledDeltaTime = s_LevelLoadTime = s_FixedTime = 0;
            s_FrameCount = 0;
            s_TimeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }
}
