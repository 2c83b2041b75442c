// Stand-in for Unity's UnityEngine.Time: the clock that EngineLoop advances each frame.
namespace UnityEngine
{
    public static class Time
    {
        private static float _levelLoadTime;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup { get; private set; }

        public static float timeSinceLevelLoad
        {
            get { return time - _levelLoadTime; }
        }

        internal static void Advance(float dt)
        {
            deltaTime = dt * timeScale;
            time += deltaTime;
            // Unity reads a real clock for this value; here it grows only by the unscaled step
            // that the loop passes in.
            realtimeSinceStartup += dt;
            frameCount++;
        }

        internal static void SetDelta(float dt)
        {
            deltaTime = dt;
        }

        internal static void OnLevelLoaded()
        {
            _levelLoadTime = time;
        }

        internal static void ResetClock()
        {
            time = 0f;
            deltaTime = 0f;
            timeScale = 1f;
            frameCount = 0;
            _levelLoadTime = 0f;
        }
    }
}
