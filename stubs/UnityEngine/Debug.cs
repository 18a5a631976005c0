// Stand-in for Unity's UnityEngine.Debug: there is no console here, so log lines go nowhere.
namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { }
        public static void LogWarning(object message) { }
    }
}
