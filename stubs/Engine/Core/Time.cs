// Stand-in for Unity 4's UnityEngine.Time: a fixed 0.02 s frame step scaled by timeScale. The clock is
// advanced by StandIn.Engine.Frame.
namespace UnityEngine
{
    public static class Time
    {
        internal const float Step = 0.02f;
        internal static double now;          // scaled game time, accumulated in double
        internal static double realNow;      // unscaled
        internal static double levelLoadAt;
        internal static float delta = Step;
        internal static float unscaledDelta = Step;
        internal static float scale = 1f;
        internal static int frames;
        static float fixedStep = Step;

        public static float time { get { return (float)now; } }
        public static float deltaTime { get { return delta; } }
        public static float unscaledDeltaTime { get { return unscaledDelta; } }
        /// <summary>
        /// realtimeSinceStartup only returns the stored unscaled counter; Unity's reads the real
        /// clock, but here it moves only as that counter is advanced.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)realNow; } }
        public static float timeSinceLevelLoad { get { return (float)(now - levelLoadAt); } }
        public static int frameCount { get { return frames; } }

        public static float timeScale
        {
            get { return scale; }
            set { scale = value < 0f ? 0f : value; }
        }

        public static float fixedDeltaTime
        {
            get { return fixedStep; }
            set { fixedStep = value > 0f ? value : Step; }
        }

        internal static void Reset()
        {
            now = 0; realNow = 0; levelLoadAt = 0;
            delta = Step; unscaledDelta = Step; scale = 1f; frames = 0; fixedStep = Step;
        }
    }
}
