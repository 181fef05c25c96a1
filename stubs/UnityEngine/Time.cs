// Stand-in for Unity's Time (UnityEngine): follows EngineHost.Step's fixed frames of 1/30 s.
namespace UnityEngine
{
    public static class Time
    {
        static double s_time, s_unscaled;

        public static float timeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time => (float)s_time;
        public static float unscaledTime => (float)s_unscaled;
        /// <summary>
        /// Counts frame time, not the wall clock that Unity reads.
        /// </summary>
        public static float realtimeSinceStartup => (float)s_unscaled;
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = EngineHost.FrameTime;
            deltaTime = unscaledDeltaTime * timeScale;
            s_unscaled += 1.0 / 30.0;
            s_time += timeScale / 30.0;
        }
    }
}
