/*
 * Drives the main menu's popups through a GameSession, which replays scripted commands ("press",
 * "wait", "show") and returns a text dump of the visible labels that the tests search. Each test
 * seeds the shared profile in GameSession.Self, opens a popup with its menu button, then checks
 * the screen text, component state reached through Part, the profile saved in PlayerPrefs and the
 * purchase requests recorded by ADAppstoreManager. Every test ends by asserting that Host.Errors
 * stayed empty, so an error logged anywhere during the script fails it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The menu's popups, opened by the buttons that open them on the example.
public class MenuPopupTests
{
	/// <summary>
	/// Takes the first live instance of T and returns the child at the slash-separated path below
	/// it; if either is missing, the null dereference throws and fails the test.
	/// </summary>
	static GameObject Part<T>(string path) where T : Component
	{
		return Object.FindObjectOfType<T>().transform.Find(path).gameObject;
	}

	/// <summary>
	/// Reads the raw saved profile rather than the in-memory one, so it proves the value was
	/// written to PlayerPrefs; the fragment must match the serializer's exact quoting and spacing.
	/// </summary>
	static bool Saved(string json) { return PlayerPrefs.GetString("playerProfile").Contains(json); }

	[Fact]
	public void CostumeListEquipsAnUnlockedCostumeAndLeavesTheOthersLocked()
	{
		using (GameSession game = new GameSession())
		{
			// Requests is a static list, so it is cleared here so that the Contains check below
			// only sees purchases made by this test.
			ADAppstoreManager.Requests.Clear();
			// Costume 5 is owned besides the default 1; the later check that the list is exactly
			// [1, 5] depends on this order.
			GameSession.Self.unlockedCostumes.Add(5);
			string screen = game.Run("press ButtonController.OnCostumes", "wait 1", "show");
			Assert.Contains("m_currentName: Classic Minion", screen);
			Assert.Contains("m_pages: 2/40", screen);
			// The argument after the handler names the list item to press; this entry is neither
			// owned nor on sale, so the button reads Locked and its collider is off.
			screen = game.Run("press CostumeController.OnSelected m_list/26", "wait 1", "show");
			Assert.Contains("m_currentName: Pumpkin", screen);
			Assert.Contains("m_buttonText: Locked", screen);
			Assert.False(Part<CostumeController>("m_button").GetComponent<BoxCollider>().enabled);
			// Pirate is sold: the store answers unpaid, and the debug unlock stays off in production.
			screen = game.Run("press CostumeController.OnSelected m_list/3", "wait 1", "press CostumeController.OnButtonClicked",
				"press CostumeController.OnUnlockCostumes", "press CostumeController.OnResetCostumes", "wait 1", "show");
			Assert.Contains("m_buttonText: 0.99 USD", screen);
			Assert.Contains("Purchase sg.lanmenix.rpsrunner.costume004", ADAppstoreManager.Requests);
			// The unpaid purchase and the two debug handlers pressed above all left the unlocked
			// list exactly as it was.
			Assert.Equal(new[] { 1, 5 }, GameSession.Self.unlockedCostumes.ToArray());
			// Item m_list/4 is costume 5, as the Minion005 model that appears after selecting it
			// shows, so the owned costume offers Select.
			screen = game.Run("press CostumeController.OnSelected m_list/4", "wait 1", "show");
			Assert.Contains("m_buttonText: Select", screen);
			// Select closes the costume popup, saves the choice, re-enables the menu's ready
			// button and swaps the shown model from Minion001 to Minion005, which the checks below
			// confirm in that order.
			game.Run("press CostumeController.OnButtonClicked", "wait 1");
			Assert.Null(Object.FindObjectOfType<CostumeController>());
			Assert.True(Saved("\"selectedCostumeId\":5"));
			Assert.True(Part<MainMenuButtonsController>("m_readyButton").GetComponent<Collider>().enabled);
			Assert.Contains(Host.Objects, o => o.activeInHierarchy && o.name == "Minion005(Clone)");
			Assert.DoesNotContain(Host.Objects, o => o.activeInHierarchy && o.name == "Minion001(Clone)");
			Assert.Empty(Host.Errors);
		}
	}

	[Fact]
	public void GachaTakes1200CoinsForACostumeAndOffersAnotherOnlyWhileTheCoinsLast()
	{
		using (GameSession game = new GameSession())
		{
			// 2500 coins pay for two draws at 1200 each: 1300 remain after the first and 100 after
			// the second, which is below the price, so Again is hidden then.
			GameSession.Self.coins = 2500;
			string screen = game.Run("press ButtonController.OnGachaCostume", "wait 1", "press GachaController.OnGacha", "wait 3", "show");
			// The draw is random, so the won costume is read back from selectedCostumeId; the draw
			// both unlocks and selects it.
			int won = GameSession.Self.selectedCostumeId;
			Assert.Equal(new[] { 1, won }, GameSession.Self.unlockedCostumes.ToArray());
			// The name key pads the id to three digits, e.g. costume 7 gives Minion_007.
			Assert.Contains("m_name: " + Text.Get(string.Format("Minion_{0:000}", won)), screen);
			Assert.Contains("m_new: New costume!", screen);
			// The coin label uses thousands grouping, so 1300 shows as 1,300.
			Assert.Contains("m_coinValue: 1,300", screen);
			Assert.True(Part<GachaController>("m_resultPage/m_buttons/m_againButton").activeSelf);
			game.Run("press GachaController.OnGacha", "wait 3");
			Assert.Equal(100, GameSession.Self.coins);
			Assert.False(Part<GachaController>("m_resultPage/m_buttons/m_againButton").activeSelf);
			Assert.True(Saved("\"coins\":100"));
			game.Run("press GachaController.Close", "wait 1");
			Assert.Null(Object.FindObjectOfType<GachaController>());
			Assert.Empty(Host.Errors);
		}
	}

	[Fact]
	public void FuryUpgradeByCoinsNeedsTheNextLevelsPrice()
	{
		using (GameSession game = new GameSession())
		{
			ADAppstoreManager.Requests.Clear();
			// 599 is one coin short of the level 2 price of 600, so OnUpgradeByCoins changes
			// nothing and the coin button is disabled, while OnUpgradeByIap still sends a store
			// request.
			GameSession.Self.coins = 599;
			string screen = game.Run("press ButtonController.OnFuryUpgrade", "wait 1", "press FuryController.OnUpgradeByCoins",
				"press FuryController.OnUpgradeByIap", "show");
			Assert.Contains("m_nextLevel: Level 2", screen);
			Assert.Contains("m_coinPrice: 600", screen);
			Assert.False(Part<FuryController>("m_nextFury/m_upgradeByCoinButton").GetComponent<UIButton>().isEnabled);
			Assert.Contains("Purchase sg.lanmenix.rpsrunner.furyupgrade2", ADAppstoreManager.Requests);
			Assert.Equal(1, GameSession.Self.furyLevel);
			Assert.Equal(599, GameSession.Self.coins);
			// Topping up to exactly the price only takes effect once the popup is closed and
			// reopened, which rebuilds its buttons.
			GameSession.Self.coins = 600;
			screen = game.Run("press FuryController.Close", "wait 1", "press ButtonController.OnFuryUpgrade", "wait 1",
				"press FuryController.OnUpgradeByCoins", "show");
			// 600 − 600 leaves 0 coins at level 2, and with no coins the button for level 3 is
			// disabled again.
			Assert.Equal(0, GameSession.Self.coins);
			Assert.True(Saved("\"furyLevel\":2"));
			Assert.Contains("m_currentLevel: Level 2", screen);
			Assert.Contains("m_nextKills: 7 kills", screen);
			Assert.False(Part<FuryController>("m_nextFury/m_upgradeByCoinButton").GetComponent<UIButton>().isEnabled);
			Assert.Empty(Host.Errors);
		}
	}

	[Fact]
	public void FuryUpgradeToTheLastLevelShowsNoMoreUpgrades()
	{
		using (GameSession game = new GameSession())
		{
			// Buying from level 5 to the last level 6 costs all 6000 coins.
			GameSession.Self.furyLevel = 5;
			GameSession.Self.coins = 6000;
			string screen = game.Run("press ButtonController.OnFuryUpgrade", "wait 1", "press FuryController.OnUpgradeByCoins", "show");
			Assert.Equal(6, GameSession.Self.furyLevel);
			Assert.Equal(0, GameSession.Self.coins);
			Assert.Contains("m_maxLevel: Level 6", screen);
			Assert.Contains("m_maxKills: 12 kills", screen);
			// At the last level the next-level section is gone and only the max section shows.
			Assert.DoesNotContain("m_nextLevel", screen);
			screen = game.Run("press FuryController.Close", "wait 1", "press ButtonController.OnFuryUpgrade", "wait 1", "show");
			Assert.Contains("m_maxLevel: Level 6", screen);
			// Reopening the popup at the last level also hides the current-level section.
			Assert.False(Part<FuryController>("m_currentFury").activeSelf);
			Assert.Empty(Host.Errors);
		}
	}

	[Fact]
	public void FreeGiftGivesTheFirstGiftsCoinsAndSetsTheNextGiftTime()
	{
		using (GameSession game = new GameSession())
		{
			// The timestamp is read before the script runs, so the 1800–1810 window expects a
			// 1800-second wait to the next gift plus up to 10 seconds passing before the gift sets
			// it.
			long now = Utilities.CurrentTimeStamp;
			// The gift is opened through its m_open child, and the 7-second wait lets the opening
			// finish before the close button is checked.
			string screen = game.Run("press ButtonController.OnGetFreeGift", "wait 1", "press GiftController.OnGetFreeGift m_open", "wait 7", "show");
			Assert.Contains("m_rewardAmount: 350 coins", screen);
			Assert.Contains("m_coinValue: 350", screen);
			Assert.Equal(1, GameSession.Self.freeGiftCount);
			Assert.InRange(GameSession.Self.nextFreeGiftTime, now + 1800, now + 1810);
			Assert.True(Part<GiftController>("m_close").activeSelf);
			game.Run("press GiftController.Close", "wait 1");
			Assert.Null(Object.FindObjectOfType<GiftController>());
			Assert.True(Saved("\"freeGiftCount\":1"));
			Assert.Empty(Host.Errors);
		}
	}

	[Fact]
	public void VideoGives200Coins()
	{
		using (GameSession game = new GameSession())
		{
			// Starting from zero coins, one video adds exactly 200.
			Assert.Contains("m_coinValue: 200", game.Run("press ButtonController.OnWatchVideo", "wait 1", "show"));
			Assert.True(Saved("\"coins\":200"));
			Assert.Empty(Host.Errors);
		}
	}

	[Fact]
	public void HeadStartTableListsTheKillsByWaveAndMarksThePlayersRow()
	{
		using (GameSession game = new GameSession())
		{
			// A best of wave 12 falls in row 3, which covers waves 11–12.
			GameSession.Self.highestWave = 12;
			string screen = game.Run("press ButtonController.OnHeadStart", "wait 1", "show");
			Assert.Contains("Row0/Waves: 0 - 5", screen);
			Assert.Contains("Row3/Waves: 11 - 12", screen);
			Assert.Contains("Row3/Kills: 4", screen);
			Assert.Contains("Row7/Waves: >=20", screen);
			// The marker sits 90 units lower per row from 161, so row 3 gives 161 − 270 = −109.
			Assert.Equal(161 - 90 * 3, Part<HeadStartStatusController>("m_current").transform.localPosition.y);
			Assert.Empty(Host.Errors);
		}
	}

	[Fact]
	public void RedeemAnswersWithTheErrorPopup()
	{
		using (GameSession game = new GameSession())
		{
			// Redeeming the field as it first opens yields the type-one error popup.
			string screen = game.Run("press ButtonController.OnRedeem", "wait 1", "press RedeemPopupController.Redeem", "wait 1", "show");
			Assert.Contains("m_typeOne/m_descTypeOne: This code is not valid.", screen);
			Assert.Equal("error_1", Part<ErrorPopupController>("m_typeOne/m_iconTypeOne").GetComponent<UISprite>().spriteName);
			// OnActionOne closes only the error popup, leaving the redeem popup under it open.
			game.Run("press ErrorPopupController.OnActionOne", "wait 1");
			Assert.Null(Object.FindObjectOfType<ErrorPopupController>());
			Assert.NotNull(Object.FindObjectOfType<RedeemPopupController>());
			Assert.Empty(Host.Errors);
		}
	}

	[Fact]
	public void RateGives500CoinsOnlyWhenThePlayerComesBackAfterTenSeconds()
	{
		using (GameSession game = new GameSession())
		{
			// The rate popup is opened straight through PopupService, not from a menu button.
			Service.Get<PopupService>().ShowRatePopup();
			// Pause and resume stand for leaving the app to rate; coming back after 5 seconds
			// closes the popup without coins or the rated flag.
			Assert.Contains("open url: " + AppConstants.AppUrl, game.Run("wait 1", "press RatePopupController.Rate", "pause", "wait 5", "resume", "wait 1"));
			Assert.Null(Object.FindObjectOfType<RatePopupController>());
			Assert.False(PlayerStatus.HasRated());
			Service.Get<PopupService>().ShowRatePopup();
			// Coming back after 11 seconds passes the ten-second mark, so 500 coins are paid and
			// the player counts as rated.
			game.Run("wait 1", "press RatePopupController.Rate", "pause", "wait 11", "resume", "wait 1");
			Assert.Equal(500, GameSession.Self.coins);
			Assert.True(PlayerStatus.HasRated());
			Assert.Null(Object.FindObjectOfType<RatePopupController>());
			Assert.Empty(Host.Errors);
		}
	}

	[Fact]
	public void ErrorPopupShowsEachTypeAndRunsItsActions()
	{
		using (GameSession game = new GameSession())
		{
			string done = "";
			PopupService popups = Service.Get<PopupService>();
			// The last argument true shows the close button, which is checked below; the type-two
			// call without it hides the button.
			popups.ShowError(true).OpenWith(ErrorPopupType.Three, ErrorIconType.Connecting, "Three", "T3", "No", "Yes", p => done += "a", p => done += "b", true);
			string screen = game.Run("wait 1", "show");
			Assert.Contains("m_typeThree/m_titleTypeThree: T3", screen);
			Assert.Contains("Btn_OnActionTwo/m_actionTwoTextThree: Yes", screen);
			Assert.Equal("error_9", Part<ErrorPopupController>("m_typeThree/m_iconTypeThree").GetComponent<UISprite>().spriteName);
			Assert.True(Part<ErrorPopupController>("m_closeButton").activeSelf);
			// OnActionTwo runs the second action, adding "b", and closes the popup.
			game.Run("press ErrorPopupController.OnActionTwo", "wait 1");
			ErrorPopupController two = popups.ShowError(true);
			two.OpenWith(ErrorPopupType.Two, ErrorIconType.Fatal, "Two", "T2", "Retry", "", p => done += "2");
			// ShowError without an argument returns the popup already open rather than a new one.
			Assert.Same(two, popups.ShowError());
			screen = game.Run("wait 1", "show");
			Assert.Contains("m_typeTwo/m_descTypeTwo: Two", screen);
			Assert.Contains("Btn_OnActionOne/m_actionOneTextTwo: Retry", screen);
			// Opening as type two hides the type-three group.
			Assert.DoesNotContain("m_typeThree", screen);
			Assert.False(Part<ErrorPopupController>("m_closeButton").activeSelf);
			game.Run("press ErrorPopupController.OnActionOne", "wait 1");
			// done collects actions in press order: "b" from type three's second action, then "2"
			// from type two's first; "a" never ran.
			Assert.Equal("b2", done);
			Assert.Null(Object.FindObjectOfType<ErrorPopupController>());
			// forceThere: the action runs and the popup stays.
			popups.ShowError(true).OpenWith(ErrorPopupType.One, ErrorIconType.General, "One", actionOne: p => done += "1", forceThere: true);
			game.Run("press ErrorPopupController.OnActionOne", "wait 1");
			Assert.Equal("b21", done);
			Assert.NotNull(Object.FindObjectOfType<ErrorPopupController>());
			Assert.Empty(Host.Errors);
		}
	}
}
