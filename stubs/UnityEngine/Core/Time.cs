// Stand-in for the Unity engine (not Unity's code): frame time, advanced by the host's frames.
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        static readonly Stopwatch Clock = Stopwatch.StartNew();
        static float _levelLoadTime;

        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }
        public static float timeSinceLevelLoad { get { return time - _levelLoadTime; } }
        public static float realtimeSinceStartup { get { return (float)Clock.Elapsed.TotalSeconds; } }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            // Nothing caps the step in this stub. Unity limits each frame's deltaTime to
            // Time.maximumDeltaTime.
            deltaTime = dt * timeScale;
            time += deltaTime;
        }

        internal static void LevelLoaded() { _levelLoadTime = time; }

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = unscaledTime = _levelLoadTime = 0f;
            timeScale = 1f;
            frameCount = 0;
        }
    }
}
