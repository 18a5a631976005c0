/*
 * Handles the main-menu, in-game and result-screen buttons. Each click handler plays a sound,
 * opens a popup through the popup service or raises one of the static events. Several handlers
 * pass a callback to a popup that restores the menu or calls ShowButtons when the popup closes.
 * ShowResult records the run's rank, stats, ad and gift timers and trial ids. ShowButtons then
 * uses that state, partly through random rolls, to choose and lay out result banners from fixed
 * template arrays. The events are static, so listeners subscribe on the type rather than on an
 * instance.
 */
using UnityEngine;
using UnityExtensions;

public class ButtonController : MonoBehaviour {
    [SerializeField] GameObject m_result;
    [SerializeField] UILabel m_rank;
    [SerializeField] UILabel m_kills;
    [SerializeField] UILabel m_wave;
    [SerializeField] UILabel m_coinGained;
    [SerializeField] UISprite m_rankChange;
    [SerializeField] GameObject m_bottomButtons;
    [SerializeField] GameObject m_randomPopupButtons;
    [SerializeField] GameObject[] m_buttonTemplates;
    [SerializeField] GameObject[] m_textTemplates;
    [SerializeField] TrialController m_trialController;
    [SerializeField] MainMenuButtonsController m_mainmenuButtonsController;
    [SerializeField] InGameButtonsController m_ingameButtonController;

    public static event MXAction<int> OnRPSSelected;
    public static event MXSimpleAction OnFuryReleased;
    public static event MXAction<bool, bool> OnGameStarted;
    public static event MXSimpleAction OnCostumeListOpen;
    public static event MXSimpleAction OnCostumeListClose;
    public static event MXSimpleAction OnGameReset;

    private AdsController m_adsController;
    private bool m_canGacha;
    /// <summary>
    /// Set when ShowButtons shows trial selections; cleared at the start of every ShowButtons call
    /// and when a trial is picked.
    /// </summary>
    private bool m_offeredTrial;
    /// <summary>
    /// Zero means the video reward can be offered. After a watched video it becomes 100, and the
    /// value also serves as the notification delay.
    /// </summary>
    private int m_timeToAds;
    /// <summary>
    /// Zero means the free gift is ready. Otherwise it is a wait in seconds, which ShowButtons
    /// formats as hours and minutes.
    /// </summary>
    private int m_timeToFreeGift;
    /// <summary>
    /// A locked, purchasable costume picked by ShowButtons and passed to the costume popup by
    /// OnBuyCostume.
    /// </summary>
    private int m_suggestedId;
    private BetterList<int> m_trialIds;

	private void Awake() {
        m_adsController = FindObjectOfType(typeof(AdsController)) as AdsController;
        m_ingameButtonController.Show();
        m_mainmenuButtonsController.SetNotificationIcons();
	}


    public void OnRPSButton() {
        // The pressed button's object name must match an RPS enum member. Its integer value picks
        // the voice line, e.g. value 1 plays clip 03.
        int selectedID = UIEventTrigger.current.gameObject.name.ToEnum<RPS>().ToInt();
        Service.Get<SoundService>().Play(string.Format("MMM_VO_Minion_move_{0:00}", selectedID + 2));
        UIEventTrigger.current.GetComponent<PulseWidget>().Reset();
        OnRPSSelected.InvokeEvent(selectedID);
    }
    public void OnReleaseFury() {
        Service.Get<SoundService>().Play(Sound.ClickButton);
        FindObjectOfType<AdsController>().GA.LogEvent(new EventHitBuilder()
                                                        .SetEventCategory("GamePlay")
                                                        .SetEventAction("UseFury"));
        OnFuryReleased.InvokeEvent();
    }
    public void OnCostumes() {
        OnCostumeListOpen.InvokeEvent();
        // The menu buttons stay hidden until the costume popup closes. -1 is passed as the
        // highlighted id, whereas OpenCostumeList passes a real one.
        m_mainmenuButtonsController.SetActive(false);
        Service.Get<SoundService>().Play(string.Format(Sound.MyMoveVo, 4));
        Service.Get<PopupService>().ShowCostumePopup().Init(
            (param)=> { 
                m_mainmenuButtonsController.SetActive(true);
                OnCostumeListClose.InvokeEvent();
            }
        , -1);
    }
    public void OnLeaderboard() {
        Service.Get<SoundService>().Play(Sound.ClickButton);
        // The notice is cleared before the icons are refreshed, so the leaderboard badge
        // disappears.
        GameStatus.LeaderboardNoti = 0;
        m_mainmenuButtonsController.SetNotificationIcons();
        m_mainmenuButtonsController.ToggleMenu();
        Service.Get<PopupService>().ShowLeaderboardPopup();
    }
    public void OnRedeem() {
        Service.Get<SoundService>().Play(Sound.ClickButton);
        m_mainmenuButtonsController.ToggleMenu();
        Service.Get<PopupService>().ShowRedeemPopup();
    }
    public void OnHowToPlay() {
        Service.Get<SoundService>().Play(Sound.ClickButton);
        m_mainmenuButtonsController.ToggleMenu();
        // The callback switches to tutorial mode at step 0 and starts a game with no head start
        // and no extra life.
        Service.Get<PopupService>().ShowBMTPopup().OpenWith((p)=>{
            	GameStatus.TutorialMode = true;
            	GameStatus.TutorialStep = 0;
            	OnGameStarted.InvokeEvent(false,false);
        });
    }
    public void OnFuryUpgrade() {
        Service.Get<SoundService>().Play(Sound.ClickButton);
        m_mainmenuButtonsController.ToggleMenu();
        Service.Get<PopupService>().ShowFuryUpgrade();
    }
    public void OnFuryUpgradeAtResult() {
        Service.Get<SoundService>().Play(Sound.ClickButton);
        Service.Get<PopupService>().ShowFuryUpgrade().SetCallback((p)=>{
            ShowButtons();
        });
    }
    public void OnReadyToRun() {
        Service.Get<SoundService>().Play(Sound.ClickButton);
        m_mainmenuButtonsController.SetActive(false);
        // Starts the run with the head start and extra life options chosen in the main menu.
        OnGameStarted.InvokeEvent(m_mainmenuButtonsController.SelectedHeadStart, m_mainmenuButtonsController.SelectedExtraLife);
    }
    public void OnGetFreeGift() {
        Service.Get<SoundService>().Play(Sound.ClickButton);
        Service.Get<PopupService>().Topbar.Show(false, GameStatus.AdsLoaded);
        Service.Get<PopupService>().ShowGiftPopup().Init((p)=>{
            // The gift popup passes the new wait until the next gift as its first parameter.
            // ShowButtons then rebuilds the banners with the new timer.
            m_timeToFreeGift = (int)p[0];
            ShowButtons();
        });
    }
    public void OnWatchVideo() {
        Service.Get<SoundService>().Play(Sound.ClickButton);

        // Recording is paused for the ad and resumed in the close callback, only if it is still
        // paused.
        if(Everyplay.IsRecording())
        {
            Everyplay.PauseRecording();
        }
        FindObjectOfType<AdsController>().GA.LogEvent(new EventHitBuilder()
                                                    .SetEventCategory("GamePlay")
                                                    .SetEventAction("WatchVideo"));
        m_adsController.ShowAds();
        m_adsController.OnAdsClosed = ()=>{

            if( Everyplay.IsPaused())
            {
                Everyplay.ResumeRecording();
            }
            // Grants 200 coins, saves the profile locally and refreshes the top bar. Setting
            // m_timeToAds to 100 makes ShowButtons leave out the video button.
            Service.Get<ProfileService>().Self.coins += 200;
            Service.Get<ProfileService>().SaveProfileLocally();
            Service.Get<PopupService>().Topbar.SetValue();
            m_timeToAds = 100;
            ShowButtons();
        };
    }
    public void OnFacebook() {
        
    }
    public void OnGachaCostume() {
        Service.Get<SoundService>().Play(Sound.ClickButton);
        Service.Get<PopupService>().Topbar.Show(false, GameStatus.AdsLoaded);
        Service.Get<PopupService>().ShowGachaPopup().Init((p)=>{
            ShowButtons();
            OnCostumeListClose.InvokeEvent();
        });
    }
    public void OnBuyCostume() {
        Service.Get<SoundService>().Play(Sound.ClickButton);
        Service.Get<PopupService>().Topbar.Show(false, GameStatus.AdsLoaded);
        OnCostumeListOpen.InvokeEvent();
        m_result.SetActive(false);
        // Hides the result panel while the popup shows the costume that ShowButtons suggested; the
        // panel comes back when the popup closes.
        Service.Get<PopupService>().ShowCostumePopup().Init((p)=>{
            m_result.SetActive(true);
            OnCostumeListClose.InvokeEvent();
            ShowButtons();
        },m_suggestedId);
    }
    public void OnHeadStart() {
        Service.Get<SoundService>().Play(Sound.ClickButton);
        m_mainmenuButtonsController.ToggleMenu();
        Service.Get<PopupService>().ShowHeadStartStatus();
    }

    public void OnSelectTrial() {
        Service.Get<SoundService>().Play(Sound.ClickButton);
        FindObjectOfType<AdsController>().GA.LogEvent(new EventHitBuilder()
                                                .SetEventCategory("GamePlay")
                                                .SetEventAction("UseTrial"));
        // The trigger's object name is parsed as an index into the trial ids from ShowResult, so
        // those buttons must be named 0, 1 and so on.
        int i = int.Parse(UIEventTrigger.current.name);
        int id = m_trialIds[i];
        m_offeredTrial = false;
    }

    public void BuyTrialCostume() {
        Service.Get<SoundService>().Play(Sound.ClickButton);
        FindObjectOfType<AdsController>().GA.LogEvent(new EventHitBuilder()
                                                .SetEventCategory("GamePlay")
                                                .SetEventAction("BuyTrial"));
        int id = Service.Get<ProfileService>().Self.trialId;
        // The store product id ends with the trial costume id padded to three digits, e.g. id 7
        // gives costume007.
        string pid = string.Format("sg.lanmenix.rpsrunner.costume{0:000}", id);
        // After the purchase callback, the trial is invalidated and the player returns to the
        // menu.
        Service.Get<ShopService>().BuyItem(pid, (p)=> {
            Service.Get<PopupService>().Topbar.SetValueSmoothly();
            Service.Get<ProfileService>().Self.InvalidTrial();
            OnBackToMenu();
        });
    }

    public void OnBackToMenu() {
        Service.Get<SoundService>().Play(Sound.ClickButton);
        Service.Get<PopupService>().Topbar.Show(false, GameStatus.AdsLoaded);
        // Hides the result panel and the in-game buttons before listeners reset the game.
        SetInGame(false);
        OnGameReset.InvokeEvent();
        if (m_offeredTrial) {
        }
    }

    public void ShowSettings() {
        Service.Get<SoundService>().Play(Sound.ClickButton);
        m_mainmenuButtonsController.ToggleMenu();
        Service.Get<PopupService>().ShowSettingsPopup();
    }

    public void ShowNews() {
        Service.Get<SoundService>().Play(Sound.ClickButton);
        GameStatus.MessageNoti = 0;
        m_mainmenuButtonsController.SetNotificationIcons();
        m_mainmenuButtonsController.ToggleMenu();
        Service.Get<PopupService>().ShowNews();
    }

    public void ShowOptions() {
        Service.Get<SoundService>().Play(Sound.ClickButton);
        m_mainmenuButtonsController.ToggleMenu();
    }

    public void SetInGame(bool ingame) {
        m_mainmenuButtonsController.SetActive(!ingame);
        // The result panel is hidden in both modes; ShowResult turns it on again.
        m_result.SetActive(false);
        if(!ingame) {
            if(!GameStatus.Offline) {
            }
            m_ingameButtonController.Hide();
        } else {
            m_ingameButtonController.Show();
        }
    }
    
    public void ShowResult(int rank, int kills, int wave, int coinGain, bool canGacha, int timeToShowAds, int timeToFreeGift, BetterList<int> trialIds) {
        m_ingameButtonController.Hide();
        m_mainmenuButtonsController.SetActive(false);
        m_result.SetActive(true);

        // The previous rank is read before the profile is overwritten, so the two can be compared.
        int previousRank = Service.Get<ProfileService>().Self.rank;
        Service.Get<ProfileService>().Self.rank = rank;
        // Ranks below 10 are shown as text with no change sprite, and 0 is shown as a dash. Ranks
        // of 10 or more show only the change sprite.
        if(rank < 10) {
            m_rank.text = rank == 0 ? "-" : rank.Format();
            m_rankChange.enabled = false;
        } else {
            m_rank.text = string.Empty;
            m_rankChange.enabled = true;
        }

        // A higher rank number than before shows rank_up and a lower one shows rank_down. Either
        // change raises the leaderboard notice.
        if(rank > previousRank) {
            m_rankChange.SetSprite("rank_up");
            GameStatus.LeaderboardNoti = 1;
        } else if(rank < previousRank) {
            m_rankChange.SetSprite("rank_down");
            GameStatus.LeaderboardNoti = 1;
        } else {
            m_rankChange.SetSprite("rank_tie");
        }
        
        m_kills.text = kills.Format();
        m_wave.text = wave.Format();
        m_coinGained.text = coinGain.Format();
        m_canGacha = canGacha;
        m_timeToAds = timeToShowAds;
        m_timeToFreeGift = timeToFreeGift;
        m_trialIds = trialIds;
        ShowButtons();
    }

    public void ShowButtons() {
        // Every template is hidden first, so each call rebuilds the banners from scratch.
        m_offeredTrial = false;
        foreach(var obj in m_buttonTemplates) obj.SetActive(false);
        foreach(var obj in m_textTemplates) obj.SetActive(false);
        m_trialController.Hide();

        // Offline play gets no banners at all.
        if(GameStatus.Offline) {
            return;
        }

        // An active trial is used up here, and its purchase offer replaces every other banner.
        if(Service.Get<ProfileService>().Self.IsInTrial()) {
            Service.Get<ProfileService>().Self.UseTrial();
            m_trialController.ShowOffer(Service.Get<ProfileService>().Self.trialId);
            return;
        }

        BetterList<GameObject> activeList = new BetterList<GameObject>();
        GameObject videoButton = null;
        int buttonCounter = 0;
        int textCounter = 0;
        int btnColorCouter = 0;

        // Pending local notifications are cleared on every call. On iPhone with notices enabled,
        // one is scheduled for each running timer, using its value as the delay.
        UtilServiceBinding.UnRegisterLocalNotifications();
        if(PlayerStatus.GeneralNoti && Application.platform == RuntimePlatform.IPhonePlayer) {
            if(m_timeToAds > 0) {
                UtilServiceBinding.RegisterLocalNotification(Text.Get("Notice_Video").FixForArabic(), m_timeToAds);
            }
            if(m_timeToFreeGift > 0) {
                UtilServiceBinding.RegisterLocalNotification(Text.Get("Notice_FreeGift").FixForArabic(), m_timeToFreeGift);
            }
        }

        if(m_timeToFreeGift == 0) {
            GameObject obj = m_buttonTemplates[buttonCounter++];
            obj.SetActive(true);
            // btnColorCouter gives successive banners the style values 0, 1, 0 and so on, across
            // both buttons and texts.
            obj.GetComponent<ResultBanner>().Set(Text.Get("Popup_FreeGift").FixForArabic(), (btnColorCouter++)%2, "icon_freegift", "OnGetFreeGift", this);
            activeList.Add(obj);
        }

        if(m_timeToAds == 0 && m_adsController.HasVideoAds()) {
            GameObject obj = m_buttonTemplates[buttonCounter++];
            obj.SetActive(true);
            obj.GetComponent<ResultBanner>().Set(Text.Get("Popup_Video").FixForArabic(), (btnColorCouter++)%2, "icon-watchvideo", "OnWatchVideo", this);
            activeList.Add(obj);
            videoButton = obj;
        }else{
            // When no video button is offered, an interstitial is shown instead.
            m_adsController.ShowGoogleInterstitial();
        }

        // This block is skipped only when both the gift button and the video button were shown.
        if(m_timeToFreeGift != 0 || m_timeToAds != 0 || !m_adsController.HasVideoAds()) {
            int coins = Service.Get<ProfileService>().Self.coins;
            // Gacha needs both the flag from ShowResult and enough coins.
            bool hasGachaButton = m_canGacha && coins >= GameStatus.GachaCost;
            bool hasSpecialButton = false;
            if(hasGachaButton) {
                GameObject obj = m_buttonTemplates[buttonCounter++];
                obj.SetActive(true);
                obj.GetComponent<ResultBanner>().Set(Text.Get("Popup_Gacha").FixForArabic(), (btnColorCouter++)%2, "icon_gacha", "OnGachaCostume", this);
                activeList.Add(obj);
            }

            // With no banner yet and at least one costume still locked, a 50% roll shows trial
            // selections if trial ids exist. Otherwise a 25% roll suggests a random locked costume
            // whose IAP value is nonzero.
            if(activeList.size == 0) {
                if(GameStatus.CostumeMap.Count != Service.Get<ProfileService>().Self.unlockedCostumes.size) {
                    float rand = Random.value;
                    if(rand < 0.5f && m_trialIds.size > 0) {
                        m_offeredTrial = true;
                        hasSpecialButton = true;
                        m_trialController.ShowSelections(m_trialIds);
                    } else {
                        rand = Random.value;
                        if(rand < 0.25f) {
                            BetterList<int> unlockedCostumes = Service.Get<ProfileService>().Self.unlockedCostumes;
                            BetterList<int> candidates = new BetterList<int>();
                            foreach(int costumeId in GameStatus.CostumeMap.Keys) {
                                if(!unlockedCostumes.Contains(costumeId) && GameStatus.CostumeMap[costumeId].IAP != 0) {
                                    candidates.Add(costumeId);
                                }
                            }
                            if(candidates.size > 0) {
                                m_suggestedId = candidates[Random.Range(0, candidates.size)];
                                m_trialController.ShowSuggestion(m_suggestedId);
                                hasSpecialButton = true;
                            }
                        }
                    }
                }
            }

            // A fill-in applies when there are fewer than two banners, no trial or suggestion, and
            // the gift timer is running. A roll below 0.25 shows the gift countdown text; 0.25 to
            // 0.5 shows a fury upgrade button while furyLevel is below 6; 0.5 or more adds
            // nothing.
            if(activeList.size < 2 && !hasSpecialButton && m_timeToFreeGift > 0) {
                float rand = Random.value;
                if(rand < 0.5f) {
                    if(rand < 0.25f) {
                        GameObject obj = m_textTemplates[textCounter++];
                        obj.SetActive(true);
                        // Seconds are split into hours and minutes, e.g. 5400 gives 01h:30m.
                        obj.GetComponent<ResultBanner>().Set(Text.Get("Popup_Freegift_Time").FormatUsing(string.Format("{0:00}h:{1:00}m", m_timeToFreeGift/3600, (m_timeToFreeGift%3600)/60)), (btnColorCouter++)%2);
                        activeList.Add(obj);
                    } else if(Service.Get<ProfileService>().Self.furyLevel < 6) {
                        GameObject obj = m_buttonTemplates[buttonCounter++];
                        obj.SetActive(true);
                        obj.GetComponent<ResultBanner>().Set(Text.Get("Popup_Fury").FixForArabic(), (btnColorCouter++)%2, "icon-furyrec", "OnFuryUpgradeAtResult", this);
                        activeList.Add(obj);
                    }
                }
            }
            // If coins fall short of the gacha cost and a slot remains, a text shows the
            // difference, e.g. a cost of 500 with 320 coins shows 180.
            if(coins < GameStatus.GachaCost && activeList.size < 2 && !hasSpecialButton) {
                GameObject obj = m_textTemplates[textCounter++];
                obj.SetActive(true);
                obj.GetComponent<ResultBanner>().Set(Text.Get("Popup_Deficit").FormatUsing(GameStatus.GachaCost - coins), (btnColorCouter++)%2);
                activeList.Add(obj);
            }
        }

        // Banners stack downward, 280 units apart from y 55: 55, -225, -505.
        float offset = 55;
        for(int i = 0, cnt = activeList.size; i < cnt; i++) {
            activeList[i].transform.localPosition = (offset - i*280) * Vector3.up;
        }
        // On a first run where the player has never watched a video, the how-to-play popup
        // highlights the video button.
        if(videoButton != null && GameStatus.IsFirstRun && !PlayerStatus.HasEverWatchVideo()) {
            var popup = Service.Get<PopupService>().ShowHowToPlay();
            popup.HighlighForWatchVideo(videoButton.transform.localPosition + Vector3.up * 272);//offset is 55 --> 272 is a magicnumber
        }
    }

    /// <summary>
    /// This and the next three methods only forward to the in-game button controller.
    /// </summary>
    public void SetFuryProgress(int killCount, int requireCount) {
        m_ingameButtonController.SetFuryProgress(killCount, requireCount);
    }

    public void HighlightButton(int type) {
        m_ingameButtonController.HighlightButton(type);
    }

    public void SetButtonPressable(int type) {
        m_ingameButtonController.SetButtonPressable(type);
    }

    public void SetRPSButtonsEnable(bool enable) {
        m_ingameButtonController.SetRPSButtonsEnable(enable);
    }

    /// <summary>
    /// Works like OnCostumes, but highlights the given costume in the list.
    /// </summary>
    public void OpenCostumeList(int highlightedCostumeId){
		OnCostumeListOpen.InvokeEvent();
		m_mainmenuButtonsController.SetActive(false);
		Service.Get<SoundService>().Play(string.Format(Sound.MyMoveVo, 4));
		Service.Get<PopupService>().ShowCostumePopup().Init((param)=> {
			m_mainmenuButtonsController.SetActive(true);
			OnCostumeListClose.InvokeEvent();
		},highlightedCostumeId);
    }
}
