// Stand-in of UnityEngine.Time (engine stand-in, see README): time moves by a fixed step each frame.
namespace UnityEngine
{
    public static class Time
    {
        public const float FrameTime = 0.02f;
        static float levelLoadTime;

        public static float time { get; private set; }
        /// <summary>
        /// Unlike Unity, which measures each frame, every frame here lasts exactly FrameTime scaled
        /// by timeScale.
        /// </summary>
        public static float deltaTime { get { return FrameTime * timeScale; } }
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float fixedDeltaTime { get; set; } = FrameTime;
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;

        internal static void Advance()
        {
            frameCount++;
            time += deltaTime;
            realtimeSinceStartup += FrameTime;
        }

        internal static void LevelLoaded() { levelLoadTime = time; }

        internal static void Reset()
        {
            time = realtimeSinceStartup = levelLoadTime = 0f;
            frameCount = 0;
            timeScale = 1f;
        }
    }
}
