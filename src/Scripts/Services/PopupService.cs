using System.Collections.Generic;
using UnityEngine;

// Popups are prefabs "Popups/<Name>" stacked on the popup layer ("Popups/PopupLayer", a UI root kept across scene
// loads, so the top bar, the door and the loading overlay on it survive them; CloseAllPopups runs before each load).
public class PopupService : CSingleton
{
	private const string Folder = "Popups";

	private GameObject m_layer;
	private TopbarController m_topbar;
	private Door m_door;
	private LoadingController m_loading;
	private List<GameObject> m_popups = new List<GameObject>();

	// Made on first access, and again after SelfDestroy.
	public TopbarController Topbar {
		get {
			if (m_topbar == null)
				m_topbar = Create("Topbar").GetComponent<TopbarController>();
			return m_topbar;
		}
	}

	public Door Door {
		get {
			if (m_door == null)
				m_door = Create("Door").GetComponent<Door>();
			return m_door;
		}
	}

	// withSound: false when the popup already played its click (PopupController's own close).
	public void CloseTopestPopup(bool withSound = true)
	{
		m_popups.RemoveAll(p => p == null);
		if (m_popups.Count == 0)
			return;
		if (withSound)
			Service.Get<SoundService>().Play(Sound.ClickButton);
		GameObject top = m_popups[m_popups.Count - 1];
		m_popups.RemoveAt(m_popups.Count - 1);
		Destroy(top);
	}

	public void CloseAllPopups()
	{
		foreach (GameObject popup in m_popups) {
			if (popup != null)
				Destroy(popup);
		}
		m_popups.Clear();
		HideLoading();
	}

	// The loading overlay (not a popup of the stack): its LoadingController shows the spinner after a delay.
	public void ShowLoading(string message)
	{
		if (m_loading == null) {
			m_loading = Create("Loading").GetComponent<LoadingController>();
		} else {
			m_loading.gameObject.SetActive(false);
			m_loading.gameObject.SetActive(true);
		}
		foreach (UILabel label in m_loading.gameObject.GetComponentsInChildren<UILabel>(true))
			label.text = message;
	}

	public void HideLoading()
	{
		if (m_loading != null)
			m_loading.gameObject.SetActive(false);
	}

	// stack: true always opens a new error popup; false reuses an error popup that is already on top,
	// so that repeated errors don't pile up.
	public ErrorPopupController ShowError(bool stack = false)
	{
		m_popups.RemoveAll(p => p == null);
		if (!stack && m_popups.Count > 0) {
			ErrorPopupController shown = m_popups[m_popups.Count - 1].GetComponent<ErrorPopupController>();
			if (shown != null)
				return shown;
		}
		return Push<ErrorPopupController>("ErrorPopup");
	}

	public HowToPlayPopupController ShowHowToPlay() { return Push<HowToPlayPopupController>("HowToPlay"); }

	public PlayTutorialPopupController ShowBMTPopup() { return Push<PlayTutorialPopupController>("PlayTutorial"); }

	public HighScoreController ShowHighScorePopup() { return Push<HighScoreController>("HighScore"); }

	public CostumeController ShowCostumePopup() { return Push<CostumeController>("Costume"); }

	public FuryController ShowFuryUpgrade() { return Push<FuryController>("FuryUpgrade"); }

	public GiftController ShowGiftPopup() { return Push<GiftController>("Gift"); }

	public GachaController ShowGachaPopup() { return Push<GachaController>("Gacha"); }

	public SpecialCostumeController ShowSpecialCostume() { return Push<SpecialCostumeController>("SpecialCostume"); }

	public StatusController ShowStatus() { return Push<StatusController>("Status"); }

	public RewardController ShowReward() { return Push<RewardController>("Reward"); }

	public VaultController ShowVault() { return Push<VaultController>("Vault"); }

	public LoginFBController ShowLoginFBPopup() { return Push<LoginFBController>("LoginFB"); }

	public RatePopupController ShowRatePopup() { return Push<RatePopupController>("Rate"); }

	public HalloweenController ShowHalloweenPopup() { return Push<HalloweenController>("Halloween"); }

	public RedeemPopupController ShowRedeemPopup() { return Push<RedeemPopupController>("Redeem"); }

	public HeadStartStatusController ShowHeadStartStatus() { return Push<HeadStartStatusController>("HeadStartStatus"); }

	public SettingsPanelController ShowSettingsPopup() { return Push<SettingsPanelController>("Settings"); }

	public NewsController ShowNews() { return Push<NewsController>("News"); }

	public LanguagePanel ShowLanguagePopup() { return Push<LanguagePanel>("Language"); }

	public SharePopupController ShowSharePopup() { return Push<SharePopupController>("Share"); }

	// The leaderboard is a plain tab panel of LeaderboardTabControllers: open it on its first tab.
	public TabPanelController ShowLeaderboardPopup()
	{
		TabPanelController panel = Push<TabPanelController>("Leaderboard");
		panel.Refresh(0);
		return panel;
	}

	private T Push<T>(string name) where T : Component
	{
		GameObject popup = Create(name);
		m_popups.Add(popup);
		return popup.GetComponent<T>();
	}

	private GameObject Create(string name)
	{
		GameObject obj = Service.Get<AssetService>().LoadPrefab(Folder, name);
		obj.transform.parent = Layer();
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
		return obj;
	}

	private Transform Layer()
	{
		if (m_layer == null) {
			m_layer = Service.Get<AssetService>().LoadPrefab(Folder, "PopupLayer");
			DontDestroyOnLoad(m_layer);
		}
		return m_layer.transform;
	}
}
