// Stand-in for the Unity engine's Time (UnityEngine), written for this project: clocks that follow Host.Frame.
namespace UnityEngine
{
    /// <summary>
    /// realtimeSinceStartup sums the deltas given to Advance, unlike Unity's, which is read from
    /// the real clock.
    /// </summary>
    public static class Time
    {
        static float scale = 1;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static float timeScale { get => scale; set => scale = value < 0 ? 0 : value; }

        internal static void Advance(float unscaledDelta)
        {
            deltaTime = unscaledDelta * scale;
            time += deltaTime;
            timeSinceLevelLoad += deltaTime;
            realtimeSinceStartup += unscaledDelta;
        }

        internal static void ResetAll()
        {
            time = deltaTime = realtimeSinceStartup = timeSinceLevelLoad = 0;
            scale = 1;
        }
    }
}
