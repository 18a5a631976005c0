/*
 * Builds folder paths under Unity's persistent data and temporary cache directories; each getter
 * rebuilds the string on every call and ends it with a slash.
 */
using UnityEngine;

public sealed class LocalPath
{
    public static string DataPath {
        get { return Application.persistentDataPath + "/Data/"; }
    }
    public static string TempPath {
        get { return Application.temporaryCachePath + "/Temp/"; }
    }
    public static string LogPath {
        get { return Application.persistentDataPath + "/Log/"; }
    }
}
