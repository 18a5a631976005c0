/*
 * Opens the settings, controls, language, leaderboard, news and Everyplay screens with the same
 * button handlers the game wires up, then checks the saved preferences, static player status,
 * screen dumps and host records. Every test runs inside its own GameSession. Some tests pass
 * DataPath into a second session to check that values written by the first one survive.
 * PlayerStatus and Everyplay keep static state across sessions, so tests put back what they
 * change, such as the control type and general notifications, or clear recorded calls first.
 * "show" returns the visible UI as "path: text" lines, and assertions match fragments of it.
 */
using System.Linq;
using UnityEngine;
using UnityExtensions;
using Xunit;

// Settings, controls, language, leaderboard and news, Everyplay, notifications, settings kept, scenes, opened by the
// buttons that open them on the example.
public class SettingsTests
{
	static GameObject Active(string name)
	{
		// Returns null when no active object has the name, so absence can be asserted.
		return Host.Objects.LastOrDefault(o => o.activeInHierarchy && o.name == name);
	}

	static AudioSource[] Sources(bool music)
	{
		// Looping sources count as music and the others as sound effects; the music flag picks
		// which group is returned.
		return Object.FindObjectOfType<SoundService>().GetComponentsInChildren<AudioSource>().Where(s => s.loop == music).ToArray();
	}

	[Fact]
	public void SettingsSwitchesLinksFacebookRestoreAndCopy()
	{
		using (GameSession game = new GameSession())
		{
			GameSession.Self.code = "QX42";
			// Both notification switches are pressed: general ones end off and friend notices end
			// on.
			string screen = game.Run("press ButtonController.ShowSettings", "wait 1", "press SettingsTab.SwitchSound",
				"press SettingsTab.SwitchNotificationG", "press SettingsTab.SwitchNotificationF", "show");
			Assert.Contains("m_sfxSwither/m_off: Sound: off", screen);
			Assert.Contains("m_notificationGSwither/m_off: Notifications: off", screen);
			Assert.Contains("m_notificationFSwither/m_on: Friend notices: on", screen);
			Assert.Equal(0f, PlayerPrefs.GetFloat("SFX"));
			Assert.Equal(0, PlayerPrefs.GetInt("generalNoti"));
			Assert.False(PlayerStatus.GeneralNoti);
			Assert.True(GameSession.Self.overtakenNoti);
			// Only the non-looping sources are muted; music is not touched by the sound switch.
			Assert.All(Sources(false), s => Assert.True(s.mute));
			screen = game.Run("press SettingsTab.PrivacyPolicy", "press SettingsTab.Terms", "press SettingsTab.Help",
				"press SettingsTab.Like", "press SettingsTab.Credit", "show");
			Assert.Contains("open url: " + AppConstants.PolicyUrl, screen);
			Assert.Contains("open url: " + AppConstants.TermsUrl, screen);
			// This is a prefix match, so the player code appended after the encoded "Player code:
			// " is not checked.
			Assert.Contains("open url: mailto:support@lanmenix.com?subject=RPS%20Runner%20help&body=Player%20code%3A%20", screen);
			Assert.Contains("open url: " + AppConstants.FacebookPageUrl, screen);
			Assert.Contains("m_credits/Text: RPS Runner", screen);
			// The credits screen replaces the settings tab, which is why OnGoBack brings the
			// privacy entry back.
			Assert.DoesNotContain("m_privacy", screen);
			screen = game.Run("press SettingsTab.OnGoBack", "press SettingsTab.OnRestorePurchase", "press SettingsTab.Copy",
				"press SettingsTab.OnFacebookLogin", "wait 1", "show");
			Assert.Contains("m_privacy: Privacy", screen);
			Assert.Equal("RestorePurchases", ADAppstoreManager.Requests.Last());
			Assert.False(Host.Objects.Single(o => o.name == "Loading(Clone)").activeSelf);
			Assert.Equal("QX42", UtilServiceBinding.Clipboard);
			Assert.Contains("popup: PopupLayer(Clone)/ErrorPopup(Clone)", screen);
			Assert.Contains("m_descTypeOne: " + Text.Get("Err_Facebook_Error_01"), screen);
			Assert.False(PlayerStatus.IsFacebookUser());
			// PlayerStatus is static and outlives the session, so general notifications are turned
			// back on for later tests.
			PlayerStatus.SetGeneralNotification(true);
			Assert.Empty(Host.Errors);
		}
	}

	[Fact]
	public void ControlsSetTheControlTypeAndTheRunsButtonLayout()
	{
		using (GameSession game = new GameSession())
		{
			game.Run("press ButtonController.ShowSettings", "wait 1", "press TabPanelController.SelectTab 1", "wait 1",
				"press ControlsController.OnControlSelected Right");
			Assert.Equal(ButtonControl.Right, PlayerStatus.ControlType);
			// Right is stored in preferences as 2.
			Assert.Equal(2, PlayerPrefs.GetInt("control"));
			Assert.True(Active("Right").transform.Find("Marker").GetComponent<UISprite>().enabled);
			Assert.False(Active("Center").transform.Find("Marker").GetComponent<UISprite>().enabled);
			Assert.Equal(new Color(0, 0, 0, 1), Active("Center").transform.Find("Frame").GetComponent<UISprite>().color);
			game.Run("press TabPanelController.Close", "wait 1", "press ButtonController.OnReadyToRun", "wait 4");
			// Under Right controls the run's buttons sit 506 right of the left edge. For example,
			// with a 1920-wide UI that is -960 + 506 = -454.
			Assert.Equal(-AspectRatio.ScreenWidth / 2f + 506f, Active("m_rpsButtonsGroup").transform.localPosition.x);
			// The control type is put back, because it is static and saved.
			PlayerStatus.UpdateControlType(ButtonControl.Center);
			Assert.Empty(Host.Errors);
		}
	}

	[Fact]
	public void LanguageChangeReloadsTheMenuInThatLanguageAndIsKeptAtTheNextStart()
	{
		string dataPath;
		string best;
		using (GameSession game = new GameSession())
		{
			// The data path is kept so the second session reads what this one saved.
			dataPath = game.DataPath;
			TopbarController topbar = Object.FindObjectOfType<TopbarController>();
			string screen = game.Run("press ButtonController.ShowSettings", "wait 1", "press SettingsTab.OnLanguageSelection", "wait 1", "show");
			Assert.Contains("Language(Clone)/m_grid/en/m_languageText: English", screen);
			Assert.Contains("Language(Clone)/m_grid/ar/m_languageText: " + ArabicSupport.ArabicFixer.Fix(Text.LanguageDisplayMap["ar"], false, false), screen);
			screen = game.Run("press LanguagePanel.OnSelect ar", "wait 1", "show");
			// Computed after the switch, so Text lookups already return Arabic.
			best = "Main_Highest".Get().FixForArabic() + " 0";
			// Unity's overloaded == treats a destroyed object as null; Assert.Null would not,
			// since the C# reference still exists.
			Assert.True(topbar == null);
			Assert.DoesNotContain("popup:", screen);
			Assert.Contains("m_highestScore: " + best, screen);
			Assert.Contains("m_coinValue: 0", screen);
			Assert.Empty(Host.Errors);
		}
		// A new session on the same data must come back in Arabic with the same best-score line.
		using (GameSession game = new GameSession(dataPath: dataPath))
		{
			Assert.Equal("ar", Text.LanguageISOFormat);
			Assert.Contains("m_highestScore: " + best, game.Run("show"));
		}
	}

	[Fact]
	public void LeaderboardAndNewsOpenInTheirNoDataState()
	{
		using (GameSession game = new GameSession())
		{
			string screen = game.Run("press ButtonController.ShowOptions", "press ButtonController.OnLeaderboard", "wait 1", "show");
			Assert.Contains("popup: PopupLayer(Clone)/Leaderboard(Clone) (TabPanelController)", screen);
			Assert.NotNull(Active("Global"));
			Assert.Null(Active("Friends"));
			Assert.DoesNotContain("m_noRankings", screen);
			screen = game.Run("press TabPanelController.SelectTab 1", "wait 1", "show");
			Assert.Null(Active("Global"));
			Assert.Contains("Friends/m_noRankings/Text: Log in with Facebook", screen);
			Assert.Null(Active("m_invite"));
			Assert.Null(Active("m_template"));
			// A friends list without the player centres on its first row.
			LeaderboardTabController friends = Active("Friends").GetComponent<LeaderboardTabController>();
			// Player 7 is not among the ids, and the list then holds one row for the single added
			// id 8. UserId is cleared afterwards so later code does not see it.
			PlayerStatus.UserId = "7";
			RunTests.Field<BetterList<ulong>>(friends, "m_gameUserIds").Add(8);
			friends.Refresh();
			PlayerStatus.UserId = null;
			Assert.Equal(1, friends.GetComponentInChildren<MXDynamicSizeList>().Count);
			Transform tabs = Object.FindObjectOfType<TabPanelController>().transform.Find("TabButtons");
			Assert.Equal(UIButtonColor.State.Disabled, tabs.Find("1").GetComponent<UIButton>().state);
			Assert.False(tabs.Find("1").GetComponent<BoxCollider>().enabled);
			Assert.True(tabs.Find("0").GetComponent<BoxCollider>().enabled);
			game.Run("press TabPanelController.Close", "wait 1");
			Assert.Null(Object.FindObjectOfType<TabPanelController>());
			screen = game.Run("press ButtonController.ShowOptions", "press ButtonController.ShowNews", "wait 1", "show");
			Assert.Contains("popup: PopupLayer(Clone)/News(Clone) (NewsController)", screen);
			Assert.Null(Active("m_template"));
			Assert.Null(Active("m_detailPanel"));
			Assert.Null(Active("m_noMessages"));
			game.Run("press NewsController.Close", "wait 1");
			Assert.Null(Object.FindObjectOfType<NewsController>());
			Assert.Empty(Host.Errors);
		}
	}

	[Fact]
	public void EveryplayButtonsRecordStopShareAndFaceCam()
	{
		using (GameSession game = new GameSession())
		{
			// Everyplay's state is static, so recording and face cam are stopped and the call log
			// cleared before the checks.
			Everyplay.StopRecording();
			Everyplay.FaceCamStopSession();
			Everyplay.Calls.Clear();
			// The record, face-cam and share buttons are checked on the menu as it is set up here:
			// with hasRunned true and the menu reactivated.
			GameSession.Self.hasRunned = true;
			Object.FindObjectOfType<MainMenuButtonsController>().SetActive(true);
			GameObject menu = Object.FindObjectOfType<MainMenuButtonsController>().gameObject;
			Assert.True(menu.transform.Find("m_everyplayButtons").gameObject.activeSelf);
			UISprite record = menu.transform.Find("m_everyplayButtons/m_recordButton/m_recordButtonSprite").GetComponent<UISprite>();
			UISprite faceCam = menu.transform.Find("m_everyplayButtons/m_faceCamButton/m_faceCamButtonSprite").GetComponent<UISprite>();
			GameObject share = menu.transform.Find("m_everyplayButtons/m_shareButton").gameObject;
			game.Run("press MainMenuButtonsController.OnRecordButton");
			Assert.True(Everyplay.IsRecording());
			Assert.Equal("icon_recordstop", record.spriteName);
			Assert.False(share.activeSelf);
			game.Run("press MainMenuButtonsController.OnFaceCam");
			Assert.True(Everyplay.FaceCamIsSessionRunning());
			Assert.Equal("icon_facecamoff", faceCam.spriteName);
			game.Run("press MainMenuButtonsController.OnRecordButton", "press MainMenuButtonsController.OnShareEveryplay",
				"press MainMenuButtonsController.OnFaceCam");
			Assert.False(Everyplay.IsRecording());
			Assert.Equal("icon_recordon", record.spriteName);
			Assert.True(share.activeSelf);
			Assert.False(Everyplay.FaceCamIsSessionRunning());
			Assert.Equal("icon_facecam", faceCam.spriteName);
			// FaceCam calls are filtered out, so only sharing and playback must appear, in that
			// order.
			Assert.Equal(new[] { "ShowSharingModal", "PlayLastRecording" }, Everyplay.Calls.Where(c => !c.StartsWith("FaceCam")));
			Assert.Empty(Host.Errors);
		}
	}

	[Fact]
	public void PauseSchedulesTheCostumeNoticeAndResumeCancelsIt()
	{
		using (GameSession game = new GameSession())
		{
			// Holding exactly the costume cost is the case checked here. The notice is due in
			// 129600 s, which is 36 hours.
			GameSession.Self.coins = GameStatus.GachaCost;
			Assert.Contains("notification in 129600 s: " + Text.Get("Notice_Costume"), game.Run("pause"));
			game.Run("resume");
			Assert.Empty(UtilServiceBinding.Notifications);
			Assert.Empty(Host.Errors);
		}
	}

	[Fact]
	public void SettingsAndProfileAreKeptBetweenStarts()
	{
		string dataPath;
		string uuid;
		using (GameSession game = new GameSession())
		{
			dataPath = game.DataPath;
			uuid = PlayerStatus.UUID;
			GameSession.Self.coins = 77;
			// The profile is saved before the settings presses, and leaving the using block
			// disposes this first session.
			Service.Get<ProfileService>().SaveProfileLocally();
			game.Run("press ButtonController.ShowSettings", "wait 1", "press SettingsTab.SwitchMusic", "press SettingsTab.SwitchNotificationG",
				"press TabPanelController.SelectTab 1", "wait 1", "press ControlsController.OnControlSelected Left");
		}
		using (GameSession game = new GameSession(dataPath: dataPath))
		{
			// A new process would run PlayerStatus's static constructor again: run it on the saved values.
			typeof(PlayerStatus).TypeInitializer.Invoke(null, null);
			Assert.Equal(uuid, PlayerStatus.UUID);
			Assert.Equal(ButtonControl.Left, PlayerStatus.ControlType);
			Assert.False(PlayerStatus.GeneralNoti);
			Assert.Equal(77, GameSession.Self.coins);
			string screen = game.Run("press ButtonController.ShowSettings", "wait 1", "show");
			Assert.Contains("m_bgmSwither/m_off: Music: off", screen);
			Assert.Contains("m_notificationGSwither/m_off: Notifications: off", screen);
			// The saved control type and notification setting are reset for later tests.
			PlayerStatus.UpdateControlType(ButtonControl.Center);
			PlayerStatus.SetGeneralNotification(true);
			Assert.Empty(Host.Errors);
		}
	}

	[Fact]
	public void ScenesRefreshAndRestartRebuildTheMenuAndASecondRestartIsIgnored()
	{
		using (GameSession game = new GameSession())
		{
			SceneService scenes = Service.Get<SceneService>();
			MainMenuButtonsController menu = Object.FindObjectOfType<MainMenuButtonsController>();
			game.Run("press ButtonController.ShowNews", "wait 1", "press SceneService.RefreshCurrentScene", "wait 1");
			// The Unity == check sees the old menu destroyed by the refresh, while the scene name
			// stays Game.
			Assert.True(menu == null);
			Assert.Null(Object.FindObjectOfType<NewsController>());
			Assert.Equal("Game", scenes.CurrentScene);
			game.Run("press SceneService.Restart", "wait 1");
			Assert.Equal("Splash", scenes.CurrentScene);
			Assert.Equal("Game", scenes.LastScene);
			menu = Object.FindObjectOfType<MainMenuButtonsController>();
			Assert.NotNull(menu);
			// A restart while already on Splash must keep the same menu, a single Controllers
			// clone, and LoadingScene cleared.
			game.Run("press SceneService.Restart", "wait 1");
			Assert.Same(menu, Object.FindObjectOfType<MainMenuButtonsController>());
			Assert.Single(Host.Objects, o => o.name == "Controllers(Clone)");
			Assert.False(GameStatus.LoadingScene);
			Assert.Empty(Host.Errors);
		}
	}
}
