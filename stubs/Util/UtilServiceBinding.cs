// Stand-in for the native phone plug-in UtilServiceBinding: a new UUID each call, the photo gallery as the folder
// "Gallery" under Application.persistentDataPath, local notifications kept in a list, a clipboard in memory.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class UtilServiceBinding
{
    /// <summary>The local notifications scheduled: text and seconds from now (not the plug-in's API).</summary>
    public static readonly List<KeyValuePair<string, int>> Notifications = new List<KeyValuePair<string, int>>();
    /// <summary>Raised when a local notification is scheduled (not the plug-in's API).</summary>
    public static event Action<string, int> NotificationRegistered;

    /// <summary>The text last copied (not the plug-in's API).</summary>
    public static string Clipboard { get; private set; }

    public static string GetUUID() { return Guid.NewGuid().ToString(); }

    /// <summary>Saves a PNG, given as Base64, into the gallery; returns nothing, as the plug-in does.</summary>
    public static void SaveImageToGallary(string base64Png)
    {
        string folder = Path.Combine(Application.persistentDataPath, "Gallery");
        Directory.CreateDirectory(folder);
        string file = Path.Combine(folder, string.Format("IMG_{0:0000}.png", Directory.GetFiles(folder, "*.png").Length + 1));
        File.WriteAllBytes(file, Convert.FromBase64String(base64Png));
    }

    public static void RegisterLocalNotification(string text, int seconds)
    {
        Notifications.Add(new KeyValuePair<string, int>(text, seconds));
        if (NotificationRegistered != null) NotificationRegistered(text, seconds);
    }

    public static void UnRegisterLocalNotifications() { Notifications.Clear(); }

    public static void SaveUserIdToParse(string userId) { }

    public static void CopyToPasteboard(string text) { Clipboard = text; }
}
