// Stand-in for UnityEngine.Time (Unity engine): a fixed frame of 0.02 s of real time; scaled time follows timeScale.
namespace UnityEngine {
    public static class Time {
        internal const float Frame = 0.02f;
        internal static double now, unscaledNow, levelStart;
        static float delta;

        public static float time => (float)now;
        public static float deltaTime => delta;
        public static float unscaledTime => (float)unscaledNow;
        public static float unscaledDeltaTime => Frame;
        public static float timeSinceLevelLoad => (float)(now - levelStart);
        public static float fixedDeltaTime { get; set; } = Frame;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        /// <summary>
        /// Time moves only when Advance is called, by a fixed 0.02 s each time; Unity measures each
        /// real frame instead.
        /// </summary>
        internal static void Advance() {
            frameCount++;
            unscaledNow += Frame;
            delta = Frame * timeScale;
            now += (double)Frame * timeScale;
        }

        internal static void Reset() {
            now = unscaledNow = levelStart = 0;
            delta = 0;
            frameCount = 0;
            fixedDeltaTime = Frame;
            timeScale = 1f;
        }
    }
}
