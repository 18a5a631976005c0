// Stand-in for Unity's UnityEngine.Debug: log lines go to Host.LogWritten (and to stderr when Host.Verbose).
namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Host.Log(message?.ToString());
        public static void LogWarning(object message) => Host.Log("Warning: " + message);
    }
}
