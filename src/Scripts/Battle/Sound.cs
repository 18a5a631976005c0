/*
 * A central table of audio asset names held as public static strings, dictionaries and arrays,
 * grouped into music, UI effects, voice lines, kill, trap and power-up sounds. Entries with a
 * {0:00} or {0:000} placeholder are format patterns that callers fill with a number. The BGMs
 * array at the end lists 17 music group names, addressed by map index from 0 to 16. No field is
 * readonly, so any code can replace a name at run time.
 */
using System.Collections.Generic;

public static class Sound
{
    #region BGMs
    public static string Splash = "MMM_BGM_Fanfare_with_sfx";
    public static string Menu = "MMM_BGM_StartScreen";
    public static string Game = "MMM_BGM_Ingame_Loop";
    public static string MenuAmbient = "MMM_AMB_01";
    #endregion

    #region SFXs
    public static string Start = "MMM_UI_Start_Button";
    public static string Play = "MMM_UI_Play_Button";
    public static string Buy = "MMM_UI_Buy_button";
    public static string Equip = "MMM_UI_Equip_general";
    public static string CurtainClose = "MMM_UI_Curtain_close";
    public static string CurtainOpen = "MMM_UI_Curtain_open";
    public static string DoorOpen = "MMM_UI_WoodenGate_swing";
    public static string DoorClose = "MMM_UI_WoodenGate_close";
    public static string ChainDown = "MMM_UI_Board_chain_down";
    public static string ChainUp = "MMM_UI_Board_chain_up";
    public static string Fight = "MMM_UI_Fight";
    public static string Claim = "MMM_UI_Claims";
    #endregion

    #region VO
    /// <summary>
    /// string.Format with {0:00} pads to two digits, so AttackSounds with 3 gives
    /// MMM_VO_Minion_attack_03. AttackType and WinThrow use a plain {0} and insert the value
    /// unpadded.
    /// </summary>
    public static string AttackSounds = "MMM_VO_Minion_attack_{0:00}";
    public static string AttackType = "Attack_using_{0}";
    public static string MyMoveVo = "MMM_VO_Minion_move_{0:00}";
    public static string MyMoveFX = "MMM_SFX_Player_Minion_move_{0:00}";
    public static string EnemyMove = "MMM_SFX_Minion_move_{0:00}";
    public static string WinThrow = "Win_{0}";
    public static string LoseThrow = "Lose_{0:00}";
    public static string TieBreaker = "Tiebreaker_Same_{0:00}";
    public static string TieBreakerWin = "Tiebreaker_Win_{0:00}";
    public static string YourTurn = "MMM_VO_Minion_Turn_Your_02";
    public static string RedTurn = string.Empty;
    /// <summary>
    /// These use three-digit padding, so 7 gives Powerup_007 and Talent_007.
    /// </summary>
    public static string Powerup = "Powerup_{0:000}";
    public static string Skill = "Talent_{0:000}";
    public static string Timer = "MMM_UI_Timer_01";
    public static string ScrollHanger = "MMM_UI_Scroll_hanger_01";
    public static string FirstBlood = "FirstBlood";
    public static string Activation = "MMM_SFX_UI_PowerTalent_General_Button_activation_{0:00}";

    public static string ClickButton = "ButtonClick";
    #endregion

    #region Kill sound
    /// <summary>
    /// Keyed by kill count 2–5. Looking up any other count with the indexer throws
    /// KeyNotFoundException, so callers need TryGetValue or a range check.
    /// </summary>
    public static Dictionary<int, string> KillSounds = new Dictionary<int, string>() {
        { 2, "DoubleKill" }, { 3, "TripleKill" }, { 4, "FeedingIt" }, { 5, "Revenge" }
    };
    #endregion

    #region Trap sound
    /// <summary>
    /// Trap ids 1–3 map to trap sounds, and each TrapDeath array below holds one or two name
    /// variants for the trap with the matching number.
    /// </summary>
    public static Dictionary<int, string> Trap = new Dictionary<int, string>() {
        { 1, "Crocodile_Trap" }, { 2, "SpringBoard_Trap" }, { 3, "FireTrap_Trap" }
    };
    public static string[] TrapDeath1 = new string[2] { "Crocodile_Minion_Death_01", "Crocodile_Minion_Death_02" };
    public static string[] TrapDeath2 = new string[1] { "SpringBoard_Minion_Death" };
    public static string[] TrapDeath3 = new string[2] { "FireTrap_Minion_Death_01", "FireTrap_Minion_Death_02" };

    #endregion

    #region Power ups & SPells
    /// <summary>
    /// Keys run from 1 to 25 but skip 7 and 22, so the indexer throws for those ids. Several ids
    /// share MMM_SFX_PowerUp_General_action, and 13 and 24 reuse the names of 1 and 21.
    /// </summary>
    public static Dictionary<int, string> PowerupFX = new Dictionary<int, string>() {
        { 1, "MMM_SFX_PowerUp_TimeWrap_action" }, { 2, "MMM_SFX_PowerUp_Haste_action" }, { 3, "MMM_SFX_PowerUp_NoPain_action" }, { 4, "MMM_SFX_PowerUp_Pass_action" },
        { 5, "MMM_SFX_PowerUp_Sneaky_action" }, { 6, "MMM_SFX_PowerUp_Charge_action" }, { 8, "MMM_SFX_PowerUp_General_action" }, { 9, "MMM_SFX_PowerUp_PunchDrunk_action" },
        { 10, "MMM_SFX_PowerUp_PSKiller" }, { 11, "MMM_SFX_PowerUp_General_action" }, { 12, "MMM_SFX_PowerUp_GetO'Here_action" }, { 13, "MMM_SFX_PowerUp_TimeWrap_action" },
        { 14, "MMM_SFX_PowerUp_Revive_action" }, { 15, "MMM_SFX_PowerUp_Silence_action" }, { 16, "MMM_SFX_PowerUp_General_action" }, { 17, "MMM_SFX_PowerUp_Earthquack_action" },
        { 18, "MMM_SFX_PowerUp_Revelation_action" }, { 19, "MMM_SFX_PowerUp_General_action" }, { 20, "MMM_SFX_PowerUp_Fallin_action" }, { 21, "MMM_SFX_PowerUp_ScissorStorm_action" },
        { 23, "MMM_SFX_PowerUp_General_action" }, { 24, "MMM_SFX_PowerUp_ScissorStorm_action" }, { 25, string.Empty }
    };

    public static string BombShelter = "MMM_SFX_Talent_BombShelter";
    /// <summary>
    /// Votex and Resurrect use the same asset names as PowerupFX entries 18 and 14.
    /// </summary>
    public static string Votex = "MMM_SFX_PowerUp_Revelation_action";
    public static string Resurrect = "MMM_SFX_PowerUp_Revive_action";
    public static string BombShoot = "MMM_SFX_Cannon_shoot";
    /// <summary>
    /// BombExplode and EarthQuake are two-digit format patterns, filled the same way as the voice
    /// lines.
    /// </summary>
    public static string BombExplode = "MMM_SFX_Cannon_explosion_{0:00}";
    public static string EarthQuake = "MMM_SFX_Talent_Earthquack_minion_landdown_{0:00}";
    #endregion

    /// <summary>
    /// Map ID -> map music Group
    /// </summary>
    public static string[] BGMs = new string[] { "MXCastle", "Japan", "HurryUp", "CyberSoldier", "March", "DreamyRock", "Mathrix", 
        "SnowyHill", "ZombieParty", "CastleRun", "Egypt", "CactusLand", "Mexican", "MiraclePark", "Dojo", "IronSuit", "MazyJungle" };
}
