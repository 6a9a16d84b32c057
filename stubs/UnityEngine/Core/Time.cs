// Stand-in for UnityEngine (Unity engine): Time, on the simulated clock that Engine.Frame advances.
namespace UnityEngine
{
    public static class Time
    {
        internal static double timeValue;
        internal static double unscaledTimeValue;
        internal static bool inFixedUpdate;
        private static float scale = 1f;

        public static float time
        {
            get { return (float)timeValue; }
        }

        /// <summary>
        /// Simulated time that only Advance moves, unlike Unity, where realtimeSinceStartup follows
        /// the wall clock and changes even within a frame.
        /// </summary>
        public static float realtimeSinceStartup
        {
            get { return (float)unscaledTimeValue; }
        }

        public static float deltaTime
        {
            // Ignores inFixedUpdate, whereas Unity returns fixedDeltaTime while FixedUpdate runs.
            get { return Engine.FrameTime * scale; }
        }

        public static float unscaledDeltaTime
        {
            get { return Engine.FrameTime; }
        }

        public static float timeScale
        {
            get { return scale; }
            set { scale = value < 0f ? 0f : value; }
        }

        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            timeValue += Engine.FrameTime * scale;
            unscaledTimeValue += Engine.FrameTime;
            frameCount++;
        }

        internal static void ResetAll()
        {
            timeValue = 0;
            unscaledTimeValue = 0;
            scale = 1f;
            frameCount = 0;
            inFixedUpdate = false;
        }
    }
}
