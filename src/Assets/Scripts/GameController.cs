/*
 * Runs one rock-paper-scissors runner round from the main menu through warm-up, waves, deaths,
 * revives and the result screen, and reacts to static events raised by Minions, ButtonController
 * and FacebookService. GameStatus.State moves MainMenu → WarmingUp → Running, then to WaveBreak
 * between waves or to Dead on a loss; Update and the handlers check it before acting. Coroutines
 * started with StartTask carry the timed parts: warm-up, wins, wave breaks, death, revive and fury
 * cool-down. These share score, wave, speed and fury counters held in fields. A running result
 * hash is chained on every point scored.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityExtensions;

public class GameController : MonoBehaviour
{
  /// <summary>
  /// Sound played when fury mode starts.
  /// </summary>
  const string FURYRELEASESOUND = "FuryRelease";

  [SerializeField] private FuryOrbs m_furyObsController;
  [SerializeField] private CoinDropController m_coinDropController;
  [SerializeField] private Minions m_minionsController;
  [SerializeField] private ReviveController m_reviveController;
  [SerializeField] private VaultProgressController m_vaultProgressController;
  [SerializeField] private UISprite m_timer;
  [SerializeField] private GameObject m_timerHint;
  [SerializeField] private GameObject m_collectHint;
  [SerializeField] private Animator m_animator;

  private ButtonController m_btnController;
  private BgController m_bgController;
  private AdsController m_adsController;
  private HowToPlayPopupController m_howToPlay;

  /// <summary>
  /// Extra speed added when a wave starts, indexed by wave minus 2. Wave 2 adds 20 and wave 14 adds
  /// the last 10. From wave 15 on, only per-win increments raise speed.
  /// </summary>
  private int[] m_speedIncrement = new int[] { 20, 30, 50, 80, 130, 130, 80, 50, 30, 20, 10, 10, 10 };
  private BetterList<UserProfile> m_profiles = new BetterList<UserProfile>();

  /// <summary>
  /// Player weapon as 0, 1 or 2. The weapon that beats an enemy of type t is (t + 1) % 3.
  /// </summary>
  private int m_currentType;
  private float m_speed;
  private int m_score;
  private int m_wave;
  private int m_enemyPerWave;
  private int m_currentEnemyCount;
  private GameObject m_myMurderer;
  /// <summary>
  /// Wins needed to fill the fury meter. Run replaces this default with the selected costume's
  /// FuryRequirement.
  /// </summary>
  private int m_furyRequirement = 20;
  private int m_furyCount;
  /// <summary>
  /// Kills made during the current fury. When it reaches m_furyKills, the fury ends.
  /// </summary>
  private int m_furyKillCounter;
  /// <summary>
  /// Kills one fury grants: fury level kills plus the costume's FuryPlus, or the summed enemy count
  /// of all head-start waves.
  /// </summary>
  private int m_furyKills;
  private int m_furySpeed = 4000;
  /// <summary>
  /// Number of waves to skip with a head start, taken from Data.ProcessStart. WarmingUpCoroutine
  /// counts it down to zero.
  /// </summary>
  private int m_headStartWave;
  /// <summary>
  /// Random index into Data.Minions. It picks the enemy sequence and is folded into the result
  /// hash.
  /// </summary>
  private int m_sequenceIndex;
  private int m_startTime;
  private int m_unlockedSpecialCostumeId;
  private bool m_hacked;
  private string m_currentBGM;
  /// <summary>
  /// Chained hash of the score. It is empty between Run and the GetInitialHash call, and the update
  /// steps skip it while it is empty.
  /// </summary>
  private string m_resultHash;
  private GameMode m_gameMode;

  /// <summary>
  /// Returns the list held in m_profiles itself, so callers see and change the same instance.
  /// </summary>
  public BetterList<UserProfile> Friends
  {
    get
    {
      return m_profiles;
    }
  }

  /// <summary>
  /// The events are static, so each subscription here is paired with an unsubscription in
  /// OnDisable. Without that, a disabled controller would keep receiving game events.
  /// </summary>
  private void OnEnable()
  {
    Minions.OnEnemyAppear += HandleOnEnemyAppear;
    Minions.OnEnemyEncounter += HandleOnEnemyEncounter;
    ButtonController.OnRPSSelected += HandleOnRPSSelected;
    ButtonController.OnFuryReleased += HandleOnFuryReleased;
    ButtonController.OnGameStarted += HandleOnGameStarted;
    ButtonController.OnCostumeListOpen += HandleOnHideMinion;
    ButtonController.OnCostumeListClose += HandleOnChangeMinion;
    ButtonController.OnGameReset += Reset;
    FacebookService.OnChangeMinion += HandleOnChangeMinion;
  }

  private void OnDisable()
  {
    Minions.OnEnemyAppear -= HandleOnEnemyAppear;
    Minions.OnEnemyEncounter -= HandleOnEnemyEncounter;
    ButtonController.OnRPSSelected -= HandleOnRPSSelected;
    ButtonController.OnFuryReleased -= HandleOnFuryReleased;
    ButtonController.OnGameStarted -= HandleOnGameStarted;
    ButtonController.OnCostumeListOpen -= HandleOnHideMinion;
    ButtonController.OnCostumeListClose -= HandleOnChangeMinion;
    ButtonController.OnGameReset -= Reset;
    FacebookService.OnChangeMinion -= HandleOnChangeMinion;
  }

  /// <summary>
  /// Looks up scene controllers once and hooks the ad banner callback before Start shows the top
  /// bar.
  /// </summary>
  private void Awake()
  {
    Data.LoadMinions();

    m_btnController = FindObjectOfType(typeof(ButtonController)) as ButtonController;
    m_bgController = FindObjectOfType(typeof(BgController)) as BgController;
    m_adsController = FindObjectOfType(typeof(AdsController)) as AdsController;
    m_adsController.Initialize();
    m_adsController.OnAdsBannerLoaded = HandleAdLoaded;

    m_bgController.LoadBG();

    m_animator.SetBool("start", true);
    m_vaultProgressController.SetVisible(false);
  }

  /// <summary>
  /// Start ends in Reset, so the scene opens in the MainMenu state with the minion and background
  /// loaded.
  /// </summary>
  private void Start()
  {
    m_btnController.SetInGame(false);
    Service.Get<PopupService>().Topbar.Show(false, GameStatus.AdsLoaded);
    Reset();
  }

  /// <summary>
  /// During a wave break, a held or new left press collects every coin under the pointer. Input is
  /// ignored while the tutorial popup still waits for its swipe-coins step.
  /// </summary>
  private void Update()
  {
    if (GameStatus.State == GameState.WaveBreak)
    {
      if (m_howToPlay != null && !m_howToPlay.IsSwipeCoinsClicked())
      {
        return;
      }
      if (Input.GetMouseButton(0) || Input.GetMouseButtonDown(0))
      {
        Vector3 position = Input.mousePosition;
        D.Log("----> Position Down: " + position);

        if (m_collectHint.activeSelf)
        {
          m_collectHint.SetActive(false);
        }

        // Calculate NGUI position based on remapped resolution.
        float x = position.x / Screen.width;
        float y = position.y / Screen.height;
        x = -AspectRatio.ScreenWidth / 2.0f + AspectRatio.ScreenWidth * x;
        y = -AspectRatio.ScreenHeight / 2.0f + AspectRatio.ScreenHeight * y;
        D.Log("---> NGUI Position: " + new Vector3(x, y, 0));
        BetterList<GameObject> list = m_coinDropController.GetHitCoins(new Vector3(x, y, 0));
        // Hits are taken from the front and removed one by one until none are left, so each hit
        // coin is collected once.
        while (list.size > 0)
        {
          GameObject go = list[0];
          list.RemoveAt(0);
          m_coinDropController.CollectCoin(go);
        }
      }
    }
  }

  private void HandleAdLoaded()
  {
    // The top bar is shown in its in-game form in every state except MainMenu.
    Service.Get<PopupService>().Topbar.Show(GameStatus.State != GameState.MainMenu, GameStatus.AdsLoaded);
  }

  private void HandleOnGameStarted(bool headStart, bool extraLife)
  {
    // A profile that has never finished a run is forced into the tutorial, unless it is offline or
    // already in tutorial mode.
    GameStatus.IsFirstRun = !Service.Get<ProfileService>().Self.hasRunned;
    if (!Service.Get<ProfileService>().Self.hasRunned && !GameStatus.TutorialMode && !GameStatus.Offline)
    {
      GameStatus.TutorialMode = true;
      GameStatus.TutorialStep = 0;
    }

    Service.Get<PopupService>().Topbar.Show(true, GameStatus.AdsLoaded);
    // Run clears m_resultHash, so the initial hash must be set after it, as it is at the end of
    // this method.
    Run();
    m_sequenceIndex = UnityEngine.Random.Range(0, Data.Minions.size);
    m_startTime = (int)Utilities.CurrentTimeStamp;
    m_minionsController.SetSequence(m_sequenceIndex);
    // The coroutine reads m_headStartWave only after its one-second wait, by which time the
    // assignment below has run.
    this.StartTask(WarmingUpCoroutine());
    // Head start and extra life are passed as false on a first run, so the tutorial round gets
    // neither.
    JSONObject data = Data.ProcessStart(Service.Get<ProfileService>().Self.GetCostumeId(), headStart && !GameStatus.IsFirstRun, extraLife && !GameStatus.IsFirstRun);
    m_headStartWave = (int)data["headStartWave"].n;
    int specialCostumeId = (int)data["specialCostume"].n;
    int appearPosition = (int)data["appearPosition"].n;
    // A special costume the player already owns is not offered again: id and position become 0.
    if (Service.Get<ProfileService>().Self.unlockedCostumes.Contains(specialCostumeId))
    {
      specialCostumeId = 0;
      appearPosition = 0;
    }
    m_minionsController.SetSpecialCostumes(specialCostumeId, appearPosition);

    // Head start and extra life counts are set to 0 and saved, so they are used up by this run.
    Service.Get<ProfileService>().Self.headStartCount = 0;
    Service.Get<ProfileService>().Self.lifeCount = 0;
    Service.Get<ProfileService>().SaveProfileLocally();

    m_resultHash = Data.GetInitialHash(m_sequenceIndex, m_startTime,
      Service.Get<ProfileService>().Self.GetCostumeId());
  }

  /// <summary>
  /// Stops all movement and points the how-to-play popup at the winning button. After the first
  /// tutorial step, only that button can be pressed.
  /// </summary>
  private void HandleOnEnemyAppear(GameObject enemy)
  {
    int enemyType = int.Parse(enemy.name);
    m_minionsController.SetSpeed(0, false);
    m_bgController.SetSpeed(0);
    if (m_howToPlay == null)
    {
      m_howToPlay = Service.Get<PopupService>().ShowHowToPlay();
    }

    m_howToPlay.HighlightRPSButton((enemyType + 1) % 3);
    if (GameStatus.TutorialStep > 0)
    {
      m_btnController.SetButtonPressable((enemyType + 1) % 3);
    }
  }

  /// <summary>
  /// Decides the clash from the difference between weapon and enemy type. Difference 1 or -2 is a
  /// win: weapon 0 against enemy 2 gives -2. Difference -1 or 2 is a loss, and 0 is a draw. In fury
  /// mode every clash is a win.
  /// </summary>
  private void HandleOnEnemyEncounter(GameObject enemy)
  {
    int enemyType = int.Parse(enemy.name);
    if (GameStatus.FuryMode)
    {
      // Win all by weapon CurrentType + 1
      m_currentType = (enemyType + 1) % 3;
      m_minionsController.SetMyWeapon(m_currentType.ToEnum<RPS>());
      this.StartTask(WinCoroutine(enemy, enemyType));
    }
    else if (m_currentType - enemyType == 1 || m_currentType - enemyType == -2)
    {
      this.StartTask(WinCoroutine(enemy, enemyType));
    }
    else if (m_currentType - enemyType == -1 || m_currentType - enemyType == 2)
    {
      m_myMurderer = enemy;
      GameStatus.State = GameState.Dead;
      this.StartTask(MinionDeadCoroutine());
    }
    else
    {
      // Draw
      m_myMurderer = enemy;
      m_score++;
      if (!string.IsNullOrEmpty(m_resultHash))
      {
        m_resultHash = Data.GetCurrentHash(m_resultHash, m_sequenceIndex, m_score);
      }
      Service.Get<PopupService>().Topbar.SetInGameScore(m_score);
      GameStatus.State = GameState.Dead;
      this.StartTask(MinionDeadCoroutine(true));
    }
  }

  /// <summary>
  /// Ends the round: updates stats, adds the waves cleared to vault progress, and after the vault
  /// animation may open the vault before the result screen.
  /// </summary>
  public void ShowGameResult()
  {
    m_reviveController.Hide();
    Service.Get<PopupService>().Topbar.ResetHints();

    if (Everyplay.IsRecording())
    {
      Everyplay.SetMetadata("score", m_score);
      Everyplay.SetMetadata("costume", Text.Get(string.Format("Minion_{0:000}", Service.Get<ProfileService>().Self.GetCostumeId())).FixForArabic());
      Everyplay.SetMetadata("coin", m_coinDropController.GetCoinGained());
    }

    PlayerStatus.IncreaseGamePlayed(1);
    int lastHighScore = Service.Get<ProfileService>().Self.highestScore;
    int secondsBeforeFreeGift = Mathf.Max(0, Service.Get<ProfileService>().Self.nextFreeGiftTime - (int)Utilities.CurrentTimeStamp);
    int secondsBeforeShowAds = 0;
    bool canGacha = true;
    // The rate prompt shows on every tenth game played, such as 10 or 20, and only if the player
    // has not rated yet.
    bool showRate = !PlayerStatus.HasRated() && PlayerStatus.GetGamePlayed() > 0 && (PlayerStatus.GetGamePlayed() % 10) == 0;

    m_unlockedSpecialCostumeId = m_minionsController.GetKilledSpecialCostumeId();
    BetterList<int> trialIds = new BetterList<int>();
    Service.Get<ProfileService>().Self.hasRunned = true;
    // m_wave is the wave the player died in. Subtracting one gives the waves fully cleared, which
    // are reported and added to the vault.
    m_wave = m_wave - 1;

    Data.ProcessEnd(m_score, m_wave, m_coinDropController.GetCoinGained());
    int vaultProgress = Service.Get<ProfileService>().Self.vaultProgress;
    int newVaultProgress = vaultProgress + m_wave;
    Service.Get<ProfileService>().Self.vaultProgress = newVaultProgress;
    m_vaultProgressController.SetVaultProgress(vaultProgress, newVaultProgress, delegate(object[] action)
    {
      // At 300 or more, the vault opens first with rewards filled in by GameStatus.OpenVault. The
      // results come up when its popup closes. Below 300, the results come up directly.
      if (newVaultProgress >= 300)
      {
        int costumeId = 0;
        int coin = 100;
        int extraLife = 0;
        int headStart = 0;
        GameStatus.OpenVault(out headStart, out extraLife, out coin, out costumeId);
        Service.Get<PopupService>().Topbar.SetVisible(false);
        Service.Get<PopupService>().ShowVault().OpenWithReward(costumeId, coin, headStart, extraLife, delegate(object[] p2)
        {
          Service.Get<PopupService>().Topbar.SetVisible(true);
          ShowResult(m_score > lastHighScore, false, showRate, 0, canGacha, secondsBeforeShowAds, secondsBeforeFreeGift, trialIds);
        });
        return;
      }
      ShowResult(m_score > lastHighScore, false, showRate, 0, canGacha, secondsBeforeShowAds, secondsBeforeFreeGift, trialIds);
    });

    Service.Get<ProfileService>().SaveProfileLocally();
  }

  /// <summary>
  /// Shows at most one extra popup, and the Facebook login takes priority over the rate prompt.
  /// </summary>
  private void ShowOtherPopups(bool showFBLogin, bool showRate)
  {
    if (showFBLogin)
    {
      Service.Get<PopupService>().ShowLoginFBPopup();
    }
    else if (showRate)
    {
      Service.Get<PopupService>().ShowRatePopup();
    }
  }

  /// <summary>
  /// When the score beats the previous best, the high-score popup comes first. The other popups and
  /// the result buttons wait for its callback.
  /// </summary>
  private void ShowResult(bool showHighscore, bool showFBLogin, bool showRate, int rank, bool canGacha, int secondsBeforeShowAds, int secondsBeforeFreeGift, BetterList<int> trialIds)
  {
    Service.Get<PopupService>().Topbar.SetValue();
    if (showHighscore)
    {
      // Init receives highestWave before the update below, so the popup compares against the old
      // best.
      Service.Get<PopupService>().ShowHighScorePopup().Init(
        Service.Get<ProfileService>().Self.highestWave,
        m_wave,
        m_score,
        delegate(object[] callbcak)
        {
          ShowOtherPopups(showFBLogin, showRate);
          m_btnController.ShowResult(rank, m_score, m_wave, m_coinDropController.GetCoinGained(),
            canGacha, secondsBeforeShowAds, secondsBeforeFreeGift, trialIds);
        });
      // highestWave is raised only on this path, that is, when the score also beat the previous
      // high score.
      if (Service.Get<ProfileService>().Self.highestWave < m_wave)
      {
        Service.Get<ProfileService>().Self.highestWave = m_wave;
        Service.Get<ProfileService>().SaveProfileLocally();
      }
    }
    else
    {
      ShowOtherPopups(showFBLogin, showRate);
      m_btnController.ShowResult(rank, m_score, m_wave, m_coinDropController.GetCoinGained(),
        canGacha, secondsBeforeShowAds, secondsBeforeFreeGift, trialIds);
    }
  }

  /// <summary>
  /// Flips m_hacked and moves the current speed by 550 in the matching direction. Run also checks
  /// m_hacked to choose a base speed of 500 instead of 1020.
  /// </summary>
  public void Hack()
  {
    m_hacked = !m_hacked;
    if (m_hacked)
    {
      this.m_speed -= 550;
    }
    else
    {
      this.m_speed += 550;
    }
  }

  /// <summary>
  /// Fills the fury meter at once. It does nothing on the production server or during the tutorial.
  /// </summary>
  public void HackFury()
  {
    if (Domain.ConnectServer == Domain.ServerType.Production || GameStatus.TutorialMode)
    {
      return;
    }

    m_furyCount = m_furyRequirement;
    m_minionsController.SetFuryProgress(m_furyCount);
    m_btnController.SetFuryProgress(m_furyCount, m_furyRequirement);
    Service.Get<SoundService>().Play("MMM_UI_MoxiCola_button", 0.7f, SoundOpt.None, string.Empty, true);

    // On the first fill ever, the game halts and the how-to-play popup points at the fury button.
    if (m_furyCount == m_furyRequirement && !PlayerStatus.HasEverFilledFury())
    {
      m_howToPlay = Service.Get<PopupService>().ShowHowToPlay();
      m_howToPlay.HighlighFuryButton();
      m_bgController.SetSpeed(0);
      m_minionsController.SetSpeed(0, false);
    }
  }

  public void CrossPromo()
  {
    Application.OpenURL("mosscube1://");
  }

  /// <summary>
  /// Fury fires only while running and with a full meter. Both bars are zeroed before GoFuryMode
  /// starts the fast scroll.
  /// </summary>
  private void HandleOnFuryReleased()
  {
    if (GameStatus.State == GameState.Running && m_furyCount == m_furyRequirement)
    {
      m_minionsController.SetFuryProgress(0);
      // Update the progress bar before sliding coroutine kicks in.
      m_btnController.SetFuryProgress(0, m_furyRequirement);
      m_furyCount = 0;
      GoFuryMode();

      // A how-to-play popup open here is the first-fill prompt. Closing it records that fury has
      // been filled once, so the prompt does not come back.
      if (m_howToPlay != null)
      {
        Service.Get<PopupService>().CloseTopestPopup();
        m_howToPlay = null;
        PlayerStatus.SetFuryFilled();
      }
    }
  }

  /// <summary>
  /// Puts the round into fury at m_furySpeed with the weapon buttons disabled. Every clash then
  /// wins until m_furyKillCounter reaches m_furyKills.
  /// </summary>
  private void GoFuryMode(bool headStart = false)
  {
    GameStatus.FuryMode = true;
    m_bgController.SetSpeed(m_furySpeed);
    m_minionsController.SetSpeed(m_furySpeed, true);
    m_bgController.ToggleFX(true, headStart);
    m_btnController.SetRPSButtonsEnable(false);
    Service.Get<SoundService>().Play(FURYRELEASESOUND, 0.7f, SoundOpt.None, string.Empty, true);
    // When releasing fury in survival mode, we need to make sure the game end
    // after we killed all enemies (including the one left in current wave) by fury.
    if (m_gameMode == GameMode.Nonstop)
    {
      // Example: with 8 fury kills and 3 enemies left, the else branch runs and 5 kills are moved
      // to the next wave. With 2 left, the kills are applied to the current wave.
      int enemiesLeft = m_minionsController.GetEnemiesLeftCount();

      if (m_furyKills < enemiesLeft)
      {
        // Kill the enemies directly.
        m_minionsController.OffsetEnemiesForFury(m_furyKills);
      }
      else
      {
        // Generate enemies for next wave and let them get killed.
        m_minionsController.SetEnemiesToBeKilledByFuryNextWave(m_furyKills - enemiesLeft);
      }
    }
  }

  /// <summary>
  /// Button presses after death are ignored. In the tutorial, a press resumes the run that
  /// HandleOnEnemyAppear halted and re-enables every button.
  /// </summary>
  private void HandleOnRPSSelected(int type)
  {
    if (GameStatus.State == GameState.Dead)
    {
      return;
    }

    m_currentType = type;
    m_minionsController.SetMyWeapon(m_currentType.ToEnum<RPS>());
    if (GameStatus.TutorialMode)
    {
      m_btnController.SetButtonPressable(-1);
      m_minionsController.SetSpeed(m_speed, false);
      m_bgController.SetSpeed(m_speed);
      GameStatus.Processing = false;

      m_howToPlay.HighlightRPSButton(-1);
      // Only the first tutorial step advances the step counter and hides its instruction box.
      if (GameStatus.TutorialStep == 0)
      {
        GameStatus.TutorialStep ++;
        m_howToPlay.HideBox12();
      }
    }
  }

  private void HandleOnChangeMinion()
  {
    m_minionsController.ToggleMinion(true);
    m_minionsController.ChangeMinion();
    m_bgController.LoadBG();
  }

  private void HandleOnHideMinion()
  {
    m_minionsController.ToggleMinion(false);
  }

  /// <summary>
  /// Freezes the run and plays the death, then after 2 seconds tries revive sources in order:
  /// Santa, extra life, video ad. Each is used at most once per round. If none is available, the
  /// result screen shows.
  /// </summary>
  private IEnumerator MinionDeadCoroutine(bool draw = false)
  {
    Service.Get<SoundService>().Stop(m_currentBGM);
    m_btnController.SetRPSButtonsEnable(false);
    Service.Get<SoundService>().Play("SpringBoard_Minion_Death", 1f, SoundOpt.None, string.Empty, true);
    m_minionsController.SetSpeed(0, false);
    m_bgController.SetSpeed(0);

    if (draw)
    {
      // On a draw the enemy is passed so it shows in the death. On a loss null is passed.
      m_minionsController.SetDead(m_myMurderer);
    }
    else
    {
      m_minionsController.SetDead(null);
    }

    yield return new WaitForSeconds(2f);

    if (GameStatus.CanUseSanta)
    {
      GameStatus.CanUseSanta = false;
      TryRevive();
    }
    else if (GameStatus.HasExtraLife)
    {
      GameStatus.HasExtraLife = false;
      TryRevive(false, true);
    }
    else if (GameStatus.CanUseVideo && m_adsController.HasVideoAds())
    {
      // The number shown is the points still needed to beat the best score, at least 1. With a
      // best of 30 and a score of 25 it shows 6.
      m_reviveController.Show(Mathf.Max(1, Service.Get<ProfileService>().Self.highestScore - m_score + 1),
        delegate
        {
          GameStatus.CanUseVideo = false;
          m_adsController.ShowAds();
          // The revive runs only when the ad closes, so this callback is set right after the ad is
          // started.
          m_adsController.OnAdsClosed = delegate
          {
            TryRevive(true);
          };
        }, delegate
        {
          ShowGameResult();
        });
    }
    else
    {
      ShowGameResult();
    }
  }

  /// <summary>
  /// Counts the enemy that killed the player as handled, removes it, moves to the next wave if that
  /// enemy was the last one, and then runs the revive countdown. A revive from an ad first adds 50
  /// vault progress, capped at 300, and does all of this after the vault bar finishes animating.
  /// </summary>
  private void TryRevive(bool fromWatching = false, bool fromExtraLife = false)
  {
    if (fromWatching)
    {
      int vaultProgress = Service.Get<ProfileService>().Self.vaultProgress;
      int newVaultProgress = Mathf.Min(300, Service.Get<ProfileService>().Self.vaultProgress + 50);
      Service.Get<ProfileService>().Self.vaultProgress = newVaultProgress;
      Service.Get<ProfileService>().SaveProfileLocally();
      m_vaultProgressController.SetVaultProgress(vaultProgress, newVaultProgress, delegate(object[] p1)
      {
          m_currentEnemyCount ++;
          m_minionsController.RemoveEnemy(m_myMurderer);
          TrySwitchWavesForRevive();
          this.StartTask(ReviveCoroutine(fromWatching));
      });
    }
    else
    {
      if (fromExtraLife)
      {
        m_minionsController.UseExtraLife();
      }
      m_currentEnemyCount ++;
      m_minionsController.RemoveEnemy(m_myMurderer);
      TrySwitchWavesForRevive();
      this.StartTask(ReviveCoroutine(fromWatching));
    }
  }

  /// <summary>
  /// Uses the same wave growth rule as ShowNextWaveCoroutine but skips the coin break, so the next
  /// wave's enemies are generated at once.
  /// </summary>
  private void TrySwitchWavesForRevive()
  {
    if (m_currentEnemyCount == m_enemyPerWave)
    {
      m_currentEnemyCount = 0;
      m_wave++;
      Service.Get<PopupService>().Topbar.SetInGameWaves(m_wave);
      if (m_wave < 4)
      {
        m_enemyPerWave++;
      }
      else if (m_wave == 4)
      {
        m_enemyPerWave = 11;
      }
      else
      {
        m_enemyPerWave += 2;
      }
      m_minionsController.GenerateEnemies(m_wave, m_enemyPerWave);
    }
  }

  /// <summary>
  /// Highlights the button that beats the next enemy. During the tutorial the popup handles
  /// highlighting instead.
  /// </summary>
  private void ShowHint()
  {
    if (GameStatus.TutorialMode)
    {
      return;
    }

    int enemyType = int.Parse(m_minionsController.GetNextEnemy().name);
    int correctBtnIndex = (enemyType + 1) % 3;
    m_btnController.HighlightButton(correctBtnIndex);
  }

  /// <summary>
  /// Resets every per-round value from the selected costume and profile: music, game mode, fury
  /// requirement and fury kills, score, waves and speed. It then enters WarmingUp.
  /// </summary>
  private void Run()
  {
    FindObjectOfType<AdsController>().GA.LogEvent(new EventHitBuilder()
      .SetEventCategory("GamePlay").SetEventAction("Run"));

    m_currentBGM = GameStatus.GetCostume(Service.Get<ProfileService>().Self.selectedCostumeId).BGM;
    Service.Get<SoundService>().Play(m_currentBGM, 0.7f, SoundOpt.FadeIn | SoundOpt.Repeat, string.Empty, true);

    m_gameMode = GameStatus.GetCostume(Service.Get<ProfileService>().Self.GetCostumeId()).GameMode.ToEnum<GameMode>();
    m_furyRequirement = GameStatus.GetCostume(Service.Get<ProfileService>().Self.GetCostumeId()).FuryRequirement;

    m_btnController.SetInGame(true);
    m_btnController.SetRPSButtonsEnable(true);

    m_minionsController.SetFuryProgress(0);
    // Set the draw percentage to 0 immediately
    m_btnController.SetFuryProgress(0, m_furyRequirement);
    m_coinDropController.Reset();

    m_score = 0;
    m_resultHash = string.Empty;
    Service.Get<PopupService>().Topbar.SetInGameScore(m_score);

    m_currentEnemyCount = 0;
    // A normal round starts at wave 1 with 5 enemies. The tutorial uses wave 0 and, after its
    // break, also starts wave 1 with 5.
    m_enemyPerWave = 5;
    if (GameStatus.TutorialMode)
    {
      m_wave = 0;
      m_btnController.SetButtonPressable(-1);
    }
    else
    {
      m_wave = 1;
    }
    Service.Get<PopupService>().Topbar.SetInGameWaves(m_wave);

    m_reviveController.Hide();

    m_furyKillCounter = 0;
    m_furyCount = 0;
    m_furyKills = GameStatus.FuryMap[Service.Get<ProfileService>().Self.furyLevel].Kill
      + GameStatus.GetCostume(Service.Get<ProfileService>().Self.GetCostumeId()).FuryPlus;

    m_speed = m_hacked ? 500 : 1020;
    m_bgController.PopupLayers();
    m_bgController.SetSpeed(m_speed);

    m_minionsController.SetSpeed(m_speed, false);
    GameStatus.Processing = false;
    GameStatus.State = GameState.WarmingUp;
  }

  /// <summary>
  /// Returns to the main menu: stops movement, resets the controllers, and then grants any special
  /// costume unlocked in the last run.
  /// </summary>
  private void Reset()
  {
    GameStatus.State = GameState.MainMenu;

    m_reviveController.Hide();
    m_collectHint.SetActive(false);
    m_timerHint.SetActive(false);
    m_headStartWave = 0;

    m_currentType = 0;
    m_minionsController.SetMyWeapon(m_currentType.ToEnum<RPS>());
    m_bgController.SetSpeed(0);
    m_bgController.Reset();
    m_minionsController.SetSpeed(0, false);
    m_minionsController.Reset();

    // The Halloween popup appears at most once per GameStatus.ShownHalloweenPopup flag, and only
    // for players who have run before and lack that costume.
    if (!Service.Get<ProfileService>().Self.unlockedCostumes.Contains(GameStatus.HalloweenCostumeId)
        && Service.Get<ProfileService>().Self.hasRunned && !GameStatus.ShownHalloweenPopup)
    {
      GameStatus.ShownHalloweenPopup = true;
      Service.Get<PopupService>().ShowHalloweenPopup();
    }
    // The unlocked costume is selected, added to the profile and saved. The id is then cleared, so
    // the grant happens once.
    if (m_unlockedSpecialCostumeId != 0)
    {
      Service.Get<ProfileService>().Self.selectedCostumeId = m_unlockedSpecialCostumeId;
      Service.Get<ProfileService>().Self.unlockedCostumes.Add(m_unlockedSpecialCostumeId);
      Service.Get<ProfileService>().SaveProfileLocally();

      Service.Get<PopupService>().ShowSpecialCostume();
    }
    m_unlockedSpecialCostumeId = 0;
    // Reloads the minion and background so they match the costume that may just have been
    // selected.
    HandleOnChangeMinion();
  }

  /// <summary>
  /// After one second, starts the run and spawns the first wave. With a head start, fury kills are
  /// set to the total enemy count of the skipped waves.
  /// </summary>
  private IEnumerator WarmingUpCoroutine()
  {
    yield return new WaitForSeconds(1);
    GameStatus.State = GameState.Running;
    m_minionsController.GenerateEnemies(m_wave, m_enemyPerWave);
    if (m_headStartWave > 0)
    {
      int kills = 0;
      // The wave sizes match the growth rule: waves 1-3 have 5, 6 and 7 enemies, wave 4 has 11,
      // and each later wave adds 2. A head start of 3 gives 7+6+5 = 18 kills.
      while (m_headStartWave > 0)
      {
        if (m_headStartWave < 4)
        {
          kills += (m_headStartWave + 4);
        }
        else if (m_headStartWave == 4)
        {
          kills += 11;
        }
        else
        {
          kills += (m_headStartWave - 4) * 2 + 11;
        }
        m_headStartWave --;
      }
      m_furyKills = kills;
      GoFuryMode(true);
    }
    else
    {
      ShowHint();
    }
  }

  /// <summary>
  /// Handles a win: charges the fury meter when not in fury, kills the enemy, scores, speeds up,
  /// and ends the wave or the fury when their counts are reached.
  /// </summary>
  private IEnumerator WinCoroutine(GameObject enemy, int enemyType)
  {
    if (!GameStatus.FuryMode && m_furyCount < m_furyRequirement)
    {
      m_furyCount ++;
      m_minionsController.SetFuryProgress(m_furyCount);
      m_btnController.SetFuryProgress(m_furyCount, m_furyRequirement);

      if (m_furyCount == m_furyRequirement && !PlayerStatus.HasEverFilledFury())
      {
        m_howToPlay = Service.Get<PopupService>().ShowHowToPlay();
        m_howToPlay.HighlighFuryButton();
        m_bgController.SetSpeed(0);
        m_minionsController.SetSpeed(0, false);
      }
    }
    Service.Get<SoundService>().Play(string.Format(Sound.AttackSounds, UnityEngine.Random.Range(1, 7)), 1, SoundOpt.None, string.Empty, true);

    // A zero-second wait defers the kill and scoring to a later frame.
    yield return new WaitForSeconds(0);
    m_minionsController.KillEnemey(enemy);
    m_score ++;
    if (!string.IsNullOrEmpty(m_resultHash))
    {
      m_resultHash = Data.GetCurrentHash(m_resultHash, m_sequenceIndex, m_score);
    }
    Service.Get<PopupService>().Topbar.SetInGameScore(m_score);
    m_currentEnemyCount ++;

    if (!GameStatus.TutorialMode)
    {
      // Each win adds 100 speed while speed is below 1320. From 1020 that takes 3 wins, up to
      // 1320. At that cap the hint is removed instead.
      if (m_speed < 1320)
      {
        m_speed += 100;
        ShowHint();
      }
      else
      {
        m_btnController.HighlightButton(-1);
      }
    }

    if (GameStatus.FuryMode)
    {
      m_furyKillCounter ++;
      D.Log("---> Fury Kills: " + m_furyKillCounter);
    }

    // The wave ends when its enemies are all killed. A fury that ends on that same kill is cleared
    // here, with fury kills refilled, instead of going through the cool-down.
    if (m_currentEnemyCount == m_enemyPerWave)
    {
      if (m_furyKillCounter == m_furyKills)
      {
          m_furyKills = GameStatus.FuryMap[Service.Get<ProfileService>().Self.furyLevel].Kill
            + GameStatus.GetCostume(Service.Get<ProfileService>().Self.GetCostumeId()).FuryPlus;
        GameStatus.FuryMode = false;
        m_furyKillCounter = 0;
        m_btnController.SetRPSButtonsEnable(true);
      }
      GameStatus.State = GameState.WaveBreak;
      this.StartTask(ShowNextWaveCoroutine());
    }
    else if (m_furyKillCounter == m_furyKills)
    {
      // A fury that runs out in the middle of a wave ends through the timed cool-down instead.
      this.StartTask(CoolDownFromFuryCoroutine());
    }
    // The Processing flag is cleared here, after the win is fully handled.
    GameStatus.Processing = false;
  }

  /// <summary>
  /// Handles the break between waves: grows the wave size, drops coins, and after a 2-second timer
  /// spawns the next wave and resumes at a higher speed. The tutorial break waits on the popup
  /// steps and then turns tutorial mode off.
  /// </summary>
  private IEnumerator ShowNextWaveCoroutine()
  {
    m_currentEnemyCount = 0;
    m_wave ++;
    Service.Get<PopupService>().Topbar.SetInGameWaves(m_wave);
    bool stillInTutorial = true;
    if (!GameStatus.TutorialMode)
    {
      if (m_wave < 4)
      {
        m_enemyPerWave++;
      }
      else if (m_wave == 4)
      {
        m_enemyPerWave = 11;
      }
      else
      {
        m_enemyPerWave += 2;
      }
      stillInTutorial = false;
    }
    // Tutorial mode ends at its first wave break. stillInTutorial keeps the tutorial path for the
    // rest of this break.
    GameStatus.TutorialMode = false;

    if (!GameStatus.Offline)
    {
      m_coinDropController.GenerateCoins(m_wave - 1);
      // Outside the tutorial, Nonstop mode collects coins automatically. Otherwise the player must
      // swipe them during the break, with the weapon buttons off.
      if (!stillInTutorial && m_gameMode == GameMode.Nonstop)
      {
        m_coinDropController.AutoCollectCoins();
      }
      else
      {
        m_collectHint.SetActive(true);
        m_timerHint.SetActive(true);
        m_btnController.SetRPSButtonsEnable(false);
      }
    }

    // && binds tighter than ||, so movement stops for any tutorial break, or for a Survival break
    // outside fury.
    if (!GameStatus.FuryMode && m_gameMode == GameMode.Survival || stillInTutorial)
    {
      m_minionsController.SetSpeed(0, false);
      m_bgController.SetSpeed(0);
      m_bgController.ToggleFX(false, false);
    }

    if (stillInTutorial)
    {
      m_howToPlay.HighlightSwipeTimer();
      m_collectHint.SetActive(false);
      m_timer.fillAmount = 1f;
      while (!m_howToPlay.IsSwipeCoinsClicked())
      {
        yield return 0;
      }

      m_collectHint.SetActive(true);
    }

    // Collect all the coins
    while (stillInTutorial && !m_howToPlay.IsSwipeCoinsClicked())
    {
      yield return 0;
    }

    float time = 2f;
    while (time > 0)
    {
      m_timer.fillAmount = time / 2f;
      time -= Time.deltaTime;
      yield return 0;
    }

    // Show next wave
    m_minionsController.GenerateEnemies(m_wave, m_enemyPerWave);

    while (stillInTutorial && !m_coinDropController.IsAllCoinsCollected())
    {
      yield return 0;
    }
    m_coinDropController.RemoveCoins();
    m_collectHint.SetActive(false);
    m_timerHint.SetActive(false);

    if (stillInTutorial)
    {
      m_btnController.SetRPSButtonsEnable(true);
      m_howToPlay.ShowComplete();
      while (!m_howToPlay.IsTutorialCompleted())
      {
        yield return 0;
      }

      // A profile that has already run keeps none of the tutorial's gains: coins earned are
      // subtracted, and score, hash and fury meter restart.
      if (Service.Get<ProfileService>().Self.hasRunned)
      {
        Service.Get<ProfileService>().Self.coins -= m_coinDropController.GetCoinGained();
        Service.Get<PopupService>().Topbar.SetValue();
        m_coinDropController.Reset();
        m_score = 0;
        m_resultHash = Data.GetInitialHash(m_sequenceIndex, m_startTime, Service.Get<ProfileService>().Self.GetCostumeId());
        Service.Get<PopupService>().Topbar.SetInGameScore(0);
        m_furyCount = 0;
        m_btnController.SetFuryProgress(0, m_furyRequirement);
      }
    }
    Service.Get<PopupService>().CloseTopestPopup();
    m_howToPlay = null;

    GameStatus.State = GameState.Running;
    // Example: entering wave 3 adds m_speedIncrement[1], which is 30. Wave 1 gets no increment,
    // and neither does any wave after 14.
    if (m_wave > 1 && (m_wave - 2) < m_speedIncrement.Length)
    {
      m_speed += m_speedIncrement[m_wave - 2];
    }
    // In fury, the fast fury speed continues into the new wave and the weapon buttons stay
    // disabled.
    if (!GameStatus.FuryMode)
    {
      m_minionsController.SetSpeed(m_speed, false);
      m_bgController.SetSpeed(m_speed);
      m_bgController.SetFlag(m_wave);
      m_bgController.ToggleFX(false, false);
      m_btnController.SetButtonPressable(3);
      m_btnController.SetRPSButtonsEnable(true);
    }
    else
    {
      m_minionsController.SetSpeed(m_furySpeed, true);
      m_bgController.SetSpeed(m_furySpeed);
      m_bgController.SetFlag(m_wave);
    }
  }

  /// <summary>
  /// Gives the player the weapon that beats the enemy that killed it, runs a 3-second countdown on
  /// the timer, then resumes at the stored speed. An ad revive also starts a fresh fury.
  /// </summary>
  private IEnumerator ReviveCoroutine(bool fromWatching = false)
  {
    Service.Get<SoundService>().Play(m_currentBGM, 0.7f, SoundOpt.FadeIn | SoundOpt.Repeat, string.Empty, true);
    m_reviveController.Hide();
    m_minionsController.SetRevive();
    m_timerHint.SetActive(true);
    int enemyType = int.Parse(m_myMurderer.name);
    m_currentType = (enemyType + 1) % 3;
    m_minionsController.SetMyWeapon(m_currentType.ToEnum<RPS>());

    float time = 3f;
    while (time > 0)
    {
      m_timer.fillAmount = time / 3f;
      time -= Time.deltaTime;
      yield return 0;
    }

    GameStatus.State = GameState.Running;
    GameStatus.Processing = false;
    // Hints return after a revive only while the score is below 4.
    if (m_score < 4)
    {
      ShowHint();
    }
    m_btnController.SetRPSButtonsEnable(true);
    m_minionsController.SetSpeed(m_speed, false);
    m_bgController.SetSpeed(m_speed);
    m_timerHint.SetActive(false);
    if (fromWatching)
    {
      m_furyKills = GameStatus.FuryMap[Service.Get<ProfileService>().Self.furyLevel].Kill
        + GameStatus.GetCostume(Service.Get<ProfileService>().Self.GetCostumeId()).FuryPlus;
      GoFuryMode();
    }
  }

  /// <summary>
  /// Drops fury effects, then waits 2 seconds with the weapon buttons on before clearing fury mode.
  /// Survival stops during this wait and Nonstop keeps moving at normal speed.
  /// </summary>
  private IEnumerator CoolDownFromFuryCoroutine()
  {
    m_bgController.ToggleFX(false, false);
    m_minionsController.SetRest();
    if (m_gameMode == GameMode.Survival)
    {
      m_bgController.SetSpeed(0);
      m_minionsController.SetSpeed(0, false);
    }
    else
    {
      m_bgController.SetSpeed(m_speed);
      m_minionsController.SetSpeed(m_speed, false);
    }
    m_btnController.SetRPSButtonsEnable(true);
    m_timerHint.SetActive(true);
    float time = 2;
    while (time > 0)
    {
      m_timer.fillAmount = time / 2;
      time -= Time.deltaTime;
      yield return 0;
    }
    GameStatus.FuryMode = false;
    m_timerHint.SetActive(false);
    m_furyKillCounter = 0;
    // Both branches end back at normal speed. Survival resumes movement only here.
    m_bgController.SetSpeed(m_speed);
    m_minionsController.SetSpeed(m_speed, false);
  }
}
