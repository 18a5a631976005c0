/*
 * Keeps per-device player settings and one-time flags in PlayerPrefs and mirrors a few of them in
 * static properties. The static constructor runs before first use: it loads or creates the two
 * identifiers (stored encrypted), the control type and the notification switch, then saves once.
 * The setters write the new value and call PlayerPrefs.Save at once. The flag methods read
 * PlayerPrefs on every call instead of caching.
 */
using UnityEngine;
using EncryptionExtesions = UnityExtensions.EncryptionExtesions;
using EnumExtension = UnityExtensions.EnumExtension;

public static class PlayerStatus
{
    /// <summary>
    /// Read-only outside this class; set once by the static constructor and not changed afterwards.
    /// </summary>
    public static string UUID { get; private set; }
    public static string FakeUUID { get; private set; }

    // New ID
    public static string UserId { get; set; }

    // New Session
    public static string SessionId { get; set; }

    #region Control Setting

    /// <summary>
    /// Defaults to ButtonControl.Center without writing the key, so the default is only stored once
    /// UpdateControlType is called.
    /// </summary>
    public static ButtonControl ControlType { get; private set; }

    #endregion

    #region Notification Setting
    public static bool GeneralNoti { get; private set; }
    #endregion

    static PlayerStatus()
    {
        // On first run an id is generated and stored encrypted; later runs decrypt the stored
        // string, so the value stays the same across launches for as long as the key exists.
        if (PlayerPrefs.HasKey("uuid"))
            UUID = EncryptionExtesions.Decrypt(PlayerPrefs.GetString("uuid"), true);
        else
        {
            UUID = UtilServiceBinding.GetUUID();	// Generate unique identifier
            PlayerPrefs.SetString("uuid", EncryptionExtesions.Encrypt(UUID, true));
        }

        // Control type
        if (PlayerPrefs.HasKey("control"))
            ControlType = EnumExtension.ToEnum<ButtonControl>(PlayerPrefs.GetInt("control"));
        else
            ControlType = ButtonControl.Center;

        // Notification
        if (PlayerPrefs.HasKey("generalNoti"))
            GeneralNoti = PlayerPrefs.GetInt("generalNoti") > 0;
        else
        {
            // A missing key means notifications are on, and this default is written at once,
            // unlike the control type.
            GeneralNoti = true;
            PlayerPrefs.SetInt("generalNoti", 1);
        }
        if (PlayerPrefs.HasKey("fakeuuid"))
            FakeUUID = EncryptionExtesions.Decrypt(PlayerPrefs.GetString("fakeuuid"), true);
        else
        {
            // Built by hashing the current time stamp as a string, then stored encrypted in the
            // same way as UUID.
            FakeUUID = Utilities.GetSha1Hex(Utilities.CurrentTimeStamp.ToString());
            PlayerPrefs.SetString("fakeuuid", EncryptionExtesions.Encrypt(FakeUUID, true));
        }
        // This single save covers every key written above.
        PlayerPrefs.Save();
    }

    public static void UpdateControlType(ButtonControl control)
    {
        ControlType = control;
        PlayerPrefs.SetInt("control", EnumExtension.ToInt(ControlType));
        PlayerPrefs.Save();
    }

    public static void SetGeneralNotification(bool enable)
    {
        GeneralNoti = enable;
        PlayerPrefs.SetInt("generalNoti", enable ? 1 : 0);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Needs the key to hold 1; SetAsFacebookUser(false) stores 0, so this then returns false.
    /// </summary>
    public static bool IsFacebookUser()
    {
        return PlayerPrefs.HasKey("facebook") && PlayerPrefs.GetInt("facebook") == 1;
    }

    public static bool IsFreshInstall()
    {
        // True until SetInstalled writes 1, including when the key is missing.
        return !PlayerPrefs.HasKey("freshInstall") || PlayerPrefs.GetInt("freshInstall") == 0;
    }

    public static bool DidOpenTutorial()
    {
        return PlayerPrefs.HasKey("tutorial") && PlayerPrefs.GetInt("tutorial") == 1;
    }

    /// <summary>
    /// Only the presence of the key matters, not its value; HasEverWatchVideo and HasRated work the
    /// same way.
    /// </summary>
    public static bool HasEverFilledFury()
    {
        return PlayerPrefs.HasKey("filled_fury");
    }

    public static void SetFuryFilled()
    {
        PlayerPrefs.SetInt("filled_fury", 1);
        PlayerPrefs.Save();
    }

    public static bool HasEverWatchVideo()
    {
        return PlayerPrefs.HasKey("watched_video");
    }

    public static void SetWatchedVideo()
    {
        PlayerPrefs.SetInt("watched_video", 1);
        PlayerPrefs.Save();
    }

    public static bool HasRated()
    {
        return PlayerPrefs.HasKey("rated");
    }

    public static void SetRated()
    {
        PlayerPrefs.SetInt("rated", 1);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Defaults to 0 when no count is stored.
    /// </summary>
    public static int GetGamePlayed()
    {
        if (PlayerPrefs.HasKey("game"))
            return PlayerPrefs.GetInt("game");
        return 0;
    }

    public static void IncreaseGamePlayed(int game)
    {
        // Adds game to the stored total, so 12 stored plus a game of 1 gives 13; a negative game
        // lowers the total.
        PlayerPrefs.SetInt("game", GetGamePlayed() + game);
        PlayerPrefs.Save();
    }

    public static void SetAsFacebookUser(bool yes)
    {
        PlayerPrefs.SetInt("facebook", yes ? 1 : 0);
        PlayerPrefs.Save();
    }

    public static void SetInstalled()
    {
        PlayerPrefs.SetInt("freshInstall", 1);
        PlayerPrefs.Save();
    }

    public static void SetTutorialRead()
    {
        PlayerPrefs.SetInt("tutorial", 1);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Returns 0 when no time stamp has been saved.
    /// </summary>
    public static int GetLastHighscoreNotificationTimeStamp()
    {
        if (PlayerPrefs.HasKey("LastHighscoreNotificationTimeStamp"))
            return PlayerPrefs.GetInt("LastHighscoreNotificationTimeStamp");
        return 0;
    }

    public static void SetLastHighscoreNotificationTimeStamp()
    {
        // Utilities.CurrentTimeStamp is cast to int before storing, because SetInt only takes an
        // int.
        PlayerPrefs.SetInt("LastHighscoreNotificationTimeStamp", (int)Utilities.CurrentTimeStamp);
        PlayerPrefs.Save();
    }
}
