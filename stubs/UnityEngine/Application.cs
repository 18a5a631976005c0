// Stand-in for Unity's UnityEngine.Application: data folders from the host, scene loading, URLs recorded for the host.
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { IPhonePlayer, Android }

    public static class Application
    {
        static string s_persistentDataPath = Path.Combine(Path.GetTempPath(), "RPSRunner");

        /// <summary>The folder that Host.Reset names (PlayerPrefs.txt lives there).</summary>
        public static string persistentDataPath
        {
            get => s_persistentDataPath;
            internal set => s_persistentDataPath = value;
        }

        public static string temporaryCachePath
        {
            get
            {
                string path = Path.Combine(persistentDataPath, "Cache");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static int targetFrameRate { get; set; } = -1;
        public static RuntimePlatform platform => RuntimePlatform.Android;

        /// <summary>Records the address in Host.OpenedUrls and raises Host.UrlOpened (no browser here).</summary>
        public static void OpenURL(string url) => Host.OpenUrl(url);

        /// <summary>Destroys every root object not kept by DontDestroyOnLoad and builds the named scene before it returns;
        /// the operation is already done, so a coroutine yielding it resumes on the next frame in the new scene.</summary>
        public static AsyncOperation LoadLevelAsync(string name)
        {
            Host.LoadScene(name);
            return new AsyncOperation { isDone = true };
        }
    }
}
