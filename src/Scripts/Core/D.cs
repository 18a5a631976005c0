using System.Collections.Generic;
using System.IO;

// The game's log: passes each line to Unity's console and keeps the latest ones for SaveLog.
public static class D
{
    private const int MaxKeptLines = 1000;
    private static readonly List<string> s_lines = new List<string>();

    public static void Log(string message, bool saveNow = false)
    {
        Keep("[Log] " + message, saveNow);
        UnityEngine.Debug.Log(message);
    }

    public static void Warn(string message, bool saveNow = false)
    {
        Keep("[Warn] " + message, saveNow);
        UnityEngine.Debug.LogWarning(message);
    }

    // Writes the kept lines to <LogPath>/log.txt.
    public static void SaveLog()
    {
        Directory.CreateDirectory(LocalPath.LogPath);
        File.WriteAllLines(Path.Combine(LocalPath.LogPath, "log.txt"), s_lines);
    }

    private static void Keep(string line, bool saveNow)
    {
        s_lines.Add(System.DateTime.Now.ToString("HH:mm:ss ") + line);
        if (s_lines.Count > MaxKeptLines)
        {
            s_lines.RemoveAt(0);
        }
        if (saveNow)
        {
            SaveLog();
        }
    }
}
