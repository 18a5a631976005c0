// Stand-in for the Game Center plug-in's GameCenterManager: no player can sign in here, so authentication answers
// false, and there are no achievements to load or report.
using System;
using UnityEngine;

public class GameCenterManager : MonoBehaviour
{
    private static GameCenterManager s_instance;

    public static void MakeAlive()
    {
        if (s_instance != null) return;
        s_instance = new GameObject("GameCenterManager").AddComponent<GameCenterManager>();
        DontDestroyOnLoad(s_instance.gameObject);
    }

    public static void AuthenticateUser(Action<bool> callback)
    {
        if (callback != null) callback(false);
    }

    public static void LoadAchievements() { }

    public static void ReportAchievement(string id, double percent) { }
}
