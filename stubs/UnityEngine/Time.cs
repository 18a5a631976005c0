// Stand-in for Unity's UnityEngine.Time: the clock of the host's frames (Host.Frame advances it by 1/60 s).
namespace UnityEngine
{
    public static class Time
    {
        internal static double s_time;

        public static float deltaTime { get; internal set; }
        public static float time => (float)s_time;
        // No wall clock here: the frames are the only clock, so real time is game time.
        public static float realtimeSinceStartup => (float)s_time;
        public static int frameCount { get; internal set; }
    }
}
