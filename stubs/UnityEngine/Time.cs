// Stand-in for the Unity engine's Time: a fixed frame of 1/30 s and a fixed step of 1/50 s, so
// that runs repeat.
namespace UnityEngine
{
    public static class Time
    {
        internal static float s_time;
        internal static float s_deltaTime = 1f / 30f;
        internal static int s_frameCount;
        internal static bool s_inFixedStep;

        public static float deltaTime
        {
            get { return s_inFixedStep ? fixedDeltaTime : s_deltaTime * timeScale; }
        }

        public static float fixedDeltaTime { get; set; } = 1f / 50f;

        public static float timeScale { get; set; } = 1f;

        public static float time
        {
            get { return s_time; }
        }

        public static float realtimeSinceStartup
        {
            get { return s_time; }
        }

        public static int frameCount
        {
            get { return s_frameCount; }
        }
    }
}
