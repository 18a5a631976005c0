// Stand-in for the Game Center plug-in's GameCenterManager: no player can sign in here, so authentication answers
// false; the achievements reported are recorded.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameCenterManager : MonoBehaviour
{
    private static GameCenterManager s_instance;

    /// <summary>Achievement id and percent, in the order reported (not the plug-in's API).</summary>
    public static readonly List<KeyValuePair<string, double>> ReportedAchievements = new List<KeyValuePair<string, double>>();

    /// <summary>Creates the manager's object, kept across scenes, once.</summary>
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

    /// <summary>Loads the signed-in player's achievements: no player is signed in here, so there are none to load.</summary>
    public static void LoadAchievements() { }

    public static void ReportAchievement(string id, double percent)
    {
        ReportedAchievements.Add(new KeyValuePair<string, double>(id, percent));
    }
}
