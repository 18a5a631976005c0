/*
 * Plays whole runs end to end: Boot seeds a returning player, Play taps the sign that beats or
 * loses to the next enemy on each frame, and Until steps Host frames until a condition holds or a
 * budget of 60 frames a second runs out. ToResult chains losing, letting the revive offer lapse
 * and reaching the result or the high-score page. The tests then drive the popups that follow and
 * check the profile, saved prefs, store and Facebook calls, and screenshot files. GameStatus flags
 * are static, so Boot clears the tutorial and Fury modes before each session.
 */
using System;
using System.IO;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using UnityExtensions;
using Xunit;

// Death and the result, the vault, the trial offer and suggestion, the Halloween gift and the special minion with
// screenshots and sharing, played through the example's Player.
public class ResultTests
{
	// Boots a player who has run before (so no tutorial) and owns the Halloween costume unless the setup says otherwise.
	static GameSession Boot(Action<UserProfile> setup = null)
	{
		// These static flags outlive a session, so they are cleared before the new one starts.
		GameStatus.TutorialMode = GameStatus.FuryMode = false;
		GameSession game = new GameSession();
		UserProfile self = GameSession.Self;
		self.hasRunned = true;
		self.unlockedCostumes.Add(GameStatus.HalloweenCostumeId);
		PlayerStatus.SetFuryFilled();   // no Fury lesson
		// The setup runs after the defaults so it can undo them, as the Halloween test removes the
		// costume again.
		if (setup != null) setup(self);
		return game;
	}

	static void Until(Func<bool> done, float seconds = 30f)
	{
		// The condition is checked before each frame, so one already true costs no frame; the
		// default 30 seconds allows 1800 frames.
		for (int frame = 0; !done(); frame++)
		{
			Assert.True(frame < seconds * 60, "timed out");
			Host.Frame();
		}
	}

	static bool Active(string name) { return Host.Objects.Any(o => o.name == name && o.activeInHierarchy); }

	// The text of the active label whose path ends with the given one.
	static string Label(string path)
	{
		// The leading slash makes the last path segment match a whole name, so "m_name" cannot
		// match "xm_name"; Last picks the latest listed match when several are active, and throws
		// when none is.
		return Host.Objects.Last(o => o.activeInHierarchy && PathOf(o).EndsWith("/" + path)).GetComponent<UILabel>().text;
	}

	/// <summary>
	/// Joins names from the root down, e.g. an m_wave under Result gives "Result/m_wave".
	/// </summary>
	static string PathOf(GameObject o) { return o.transform.parent == null ? o.name : PathOf(o.transform.parent.gameObject) + "/" + o.name; }

	static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

	// Taps the button that beats (or, to lose, is beaten by) the next enemy, each frame, until the condition holds.
	static void Play(GameSession game, bool win, Func<bool> until, float seconds = 120f)
	{
		Until(() =>
		{
			// Taps only while Running, so wave breaks and the death sequence receive no input.
			if (GameStatus.State == GameState.Running)
			{
				// The enemy's name holds its sign number; the sign one step after it modulo 3 wins
				// and two steps after loses, e.g. enemy 2 gives 0 to win and 1 to lose.
				int enemy = int.Parse(Find<Minions>().GetNextEnemy().name);
				game.Run("press ButtonController.OnRPSButton " + (RPS)((enemy + (win ? 1 : 2)) % 3));
			}
			return until();
		}, seconds);
	}

	static void Lose(GameSession game) { Play(game, false, () => GameStatus.State == GameState.Dead); }

	static void ToResult(GameSession game)
	{
		Lose(game);
		Until(() => Find<ReviveController>() != null);   // the video revive, left to time out
		// Which of the two appears depends on the run; both count as reaching the end of the run.
		Until(() => Active("Result") || Find<HighScoreController>() != null);
	}

	[Fact]
	public void ANewBestShowsTheHeadStartProgressThenTheResultAndBackGoesToTheMenu()
	{
		using (GameSession game = Boot())
		{
			game.Run("press ButtonController.OnReadyToRun");
			// The run goes on until the in-game wave label reads 7 before the player loses.
			Play(game, true, () => Label("m_ingameWaveValue") == "7");
			Lose(game);
			Until(() => Find<ReviveController>() != null);
			Assert.Equal("Only 1 more to beat your best, keep going?", Label("m_reviveController/m_desc"));
			// Only 10 seconds are allowed, the time given for the revive offer to lapse and the
			// high-score page to open.
			Until(() => Find<HighScoreController>() != null, 10);
			Assert.True(Active("m_headstartObj"));
			Assert.Equal("(1)", Label("m_headstartKills"));
			game.Run("wait 4", "press HighScoreController.ScreenShot", "wait 1");
			// After 4 seconds the head start counter has counted up from (1) to (2), the head
			// start for the new best of wave 6.
			Assert.Equal("(2)", Label("m_headstartKills"));
			// The screenshot leaves exactly one PNG in the session's Gallery folder.
			Assert.Single(Directory.GetFiles(Path.Combine(game.DataPath, "Gallery"), "*.png"));
			string screen = game.Run("press HighScoreController.Close", "wait 1", "show");
			Assert.Contains("Result/m_wave: 6", screen);
			Assert.Contains("Banner1/m_text: Free gift!", screen);
			Assert.Contains("Banner2/m_text: Watch a video for 200 coins", screen);
			// The result and saved best are 6, one below the wave label of 7 seen while playing.
			Assert.Contains("\"highestWave\":6", PlayerPrefs.GetString("playerProfile"));
			Assert.Equal(1, GameSession.Self.totalGame);
			game.Run("press ButtonController.OnBackToMenu", "wait 1");
			Assert.False(Active("Result"));
			Assert.Equal(GameState.MainMenu, GameStatus.State);
			Assert.Empty(Host.Errors);
		}
	}

	[Fact]
	public void TheTrialCostumeIsOfferedAtTheResultUnpaidAndACostumeIsSuggested()
	{
		// Setting the next free gift time to int.MaxValue keeps the gift from being ready, and the
		// best of 500 is not beaten by this run.
		using (GameSession game = Boot(self => { self.trialId = 15; self.highestScore = 500; self.nextFreeGiftTime = int.MaxValue; }))
		{
			game.Run("press ButtonController.OnReadyToRun");
			ToResult(game);
			string screen = game.Run("show");
			Assert.Contains("m_trialOffer/m_name: " + Text.Get("Minion_015"), screen);
			Assert.Contains("m_trialOffer/m_price: 0.99 USD", screen);
			// The store records the purchase without paying, so the trial costume stays locked and
			// the result stays open.
			game.Run("press ButtonController.BuyTrialCostume");
			Assert.Contains("Purchase sg.lanmenix.rpsrunner.costume015", ADAppstoreManager.Requests);
			Assert.False(GameSession.Self.unlockedCostumes.Contains(15));
			Assert.True(Active("Result"));

			// With the trial cleared, the result buttons can show a costume suggestion instead.
			GameSession.Self.InvalidTrial();
			game.Run("press ButtonController.OnWatchVideo", "wait 1");
			// The suggestion does not come on every ShowButtons call, so it is retried up to 50
			// times.
			for (int i = 0; i < 50 && !Active("m_suggestion"); i++) Find<ButtonController>().ShowButtons();
			// Finds the suggested id by rebuilding the Popup_Costume text for each costume; Single
			// fails unless exactly one id matches.
			int suggested = GameStatus.CostumeMap.Keys.Single(id => Label("m_suggestion/m_text") == Text.Get("Popup_Costume").Replace("{0}", Text.Get(string.Format("Minion_{0:000}", id))));
			Assert.False(GameSession.Self.unlockedCostumes.Contains(suggested));
			// The suggestion is a costume not owned and on sale, with a nonzero IAP price.
			Assert.NotEqual(0f, GameStatus.GetCostume(suggested).IAP);

			// In Arabic the suggested costume's name is shaped; once every costume on sale is owned, none is suggested.
			Text.SetLanguage("ar");
			// Costume 15 is forced here so its shaped Arabic name can be checked.
			Find<TrialController>().ShowSuggestion(15);
			Assert.Contains(Text.Get("Minion_015").FixForArabic(), Label("m_suggestion/m_text"));
			Text.SetLanguage("en");
			// Owning every costume with a price leaves nothing to suggest, so 50 more ShowButtons
			// calls never show it.
			foreach (int id in GameStatus.CostumeMap.Keys)
				if (GameStatus.GetCostume(id).IAP != 0 && !GameSession.Self.unlockedCostumes.Contains(id)) GameSession.Self.unlockedCostumes.Add(id);
			for (int i = 0; i < 50; i++) Find<ButtonController>().ShowButtons();
			Assert.False(Active("m_suggestion"));
			// OnBuyCostume opens the costume list on the costume suggested earlier.
			game.Run("press ButtonController.OnBuyCostume", "wait 1");
			Assert.Equal(Text.Get(string.Format("Minion_{0:000}", suggested)), Label("m_currentName"));
			Assert.Empty(Host.Errors);
		}
	}

	[Fact]
	public void TheHalloweenGiftAfterARunIsClaimedSelectedAndShownInTheCostumeList()
	{
		using (GameSession game = Boot(self => { self.unlockedCostumes.Remove(GameStatus.HalloweenCostumeId); self.highestScore = 500; }))
		{
			// This static flag would otherwise stop the Halloween popup if an earlier test had
			// shown it.
			GameStatus.ShownHalloweenPopup = false;
			game.Run("press ButtonController.OnReadyToRun");
			ToResult(game);
			game.Run("press ButtonController.OnBackToMenu", "wait 1", "press HalloweenController.Claim", "wait 1");
			Assert.Equal(Text.Get("Minion_029"), Label("SpecialCostume(Clone)/m_name"));
			Assert.Equal(29, GameSession.Self.selectedCostumeId);
			// The saved profile has 29 closing a JSON array, i.e. added last to the unlocked list.
			Assert.Contains("29]", PlayerPrefs.GetString("playerProfile"));
			// Closing the special costume page opens the costume list with that costume current.
			game.Run("press SpecialCostumeController.Close", "wait 1");
			Assert.NotNull(Find<CostumeController>());
			Assert.Equal(Text.Get("Minion_029"), Label("m_currentName"));
			Assert.Empty(Host.Errors);
		}
	}

	[Fact]
	public void KillingTheSpecialEnemyUnlocksItsMinionAndItsPagesSaveAndShareScreenshots()
	{
		using (GameSession game = Boot(self =>
		{
			self.unlockedCostumes.Add(2);
			self.selectedCostumeId = 2;
			self.highestWave = 20;   // a head start of 8 waves in Fury kills past the Tumbleweed (enemy 35 to 45)
			self.highestScore = 500;
			self.coins = 1250;
		}))
		{
			game.Run("press MainMenuButtonsController.OnHeadStart", "press ButtonController.OnReadyToRun");
			// Fury's head start kills run past the special enemy, whose minion has id 100; up to
			// 120 seconds are allowed.
			Until(() => Find<Minions>().GetKilledSpecialCostumeId() == 100, 120);
			ToResult(game);
			game.Run("press ButtonController.OnBackToMenu", "wait 1");
			Assert.Equal(100, GameSession.Self.selectedCostumeId);
			Assert.Contains("100]", PlayerPrefs.GetString("playerProfile"));
			Assert.Equal(Text.Get("Minion_100"), Label("SpecialCostume(Clone)/m_name"));

			// ScreenShot saves one PNG, and Share opens the share popup titled with the minion's
			// name.
			game.Run("press SpecialCostumeController.ScreenShot", "wait 1", "press SpecialCostumeController.Share", "wait 1");
			Assert.Single(Directory.GetFiles(Path.Combine(game.DataPath, "Gallery"), "*.png"));
			Assert.Equal(Text.Get("Minion_100"), Label("m_title"));
			game.Run("press SharePopupController.OnShare");
			// FB.Calls records Facebook API calls, so a photo post shows up here without any
			// network.
			Assert.Contains("API POST me/photos", FB.Calls);

			// The 1250 coins pay for one gacha draw at 1200, whose share popup takes the drawn
			// costume's name as its title.
			game.Run("press SharePopupController.Close", "wait 1", "press SpecialCostumeController.Close", "wait 1",
				"press ButtonController.OnGachaCostume", "press GachaController.OnGacha", "wait 3", "press GachaController.Share", "wait 1");
			Assert.Equal(Label("m_resultPage/m_name"), Label("Share(Clone)/m_title"));
			Assert.Empty(Host.Errors);
		}
	}

	// A run that fills the vault's progress opens it; each reward of a spin reaches the profile and opens its popup, whose
	// close hands back to the result.
	[Fact]
	public void FullVaultProgressOpensTheVaultAndEachRewardReachesTheProfileAndItsPopup()
	{
		using (GameSession game = Boot(self => { self.vaultProgress = 299; self.highestScore = 500; }))
		{
			game.Run("press ButtonController.OnReadyToRun");
			Lose(game);
			Until(() => Find<ReviveController>() != null);
			game.Run("press ReviveController.Revive");
			Assert.Equal(300, GameSession.Self.vaultProgress);   // a video revive adds 50, up to 300
			Until(() => GameStatus.State == GameState.Running);
			Lose(game);
			// The second death fills nothing more; progress is already full, so the vault opens
			// instead of the revive.
			Until(() => Find<VaultController>() != null);
			// The 7-second wait runs the spin to its reward popup, whose close returns to the
			// result.
			game.Run("press VaultController.Spin Btn_Spin", "wait 7", "press PopupController.Close", "wait 1");
			Assert.True(Active("Result"));
			UserProfile self = GameSession.Self;
			int closed = 0;
			// costume, coin, head start, extra life
			foreach (int[] reward in new[] { new[] { 0, 150, 0, 0 }, new[] { 0, 0, 1, 0 }, new[] { 0, 0, 0, 1 }, new[] { 16, 0, 0, 0 } })
			{
				// Each pass starts with full progress and zero counts, so the checks see only this
				// spin's reward.
				self.vaultProgress = 300;
				self.headStartCount = self.lifeCount = self.coins = 0;
				// OpenWithReward fixes the spin's reward in the order costume, coins, head start,
				// extra life; the callback counts each close.
				Service.Get<PopupService>().ShowVault().OpenWithReward(reward[0], reward[1], reward[2], reward[3], p => closed++);
				game.Run("press VaultController.Spin Btn_Spin", "wait 7");
				Assert.Equal(0, self.vaultProgress);
				if (reward[1] != 0)
				{
					Assert.Equal(150, self.coins);
					Assert.Equal("150 " + Text.Get("Result_Gold"), Label("m_rewardAmount"));
				}
				else if (reward[0] == 0)
				{
					// Head start and extra life share one popup and are told apart by its icon
					// sprite.
					Assert.Equal(reward[2] != 0 ? "icon_headstart" : "icon_1up", Find<RewardController>().GetComponentInChildren<UISprite>().spriteName);
					Assert.Equal(reward[2], self.headStartCount);
					Assert.Equal(reward[3], self.lifeCount);
				}
				else
				{
					Assert.Equal(16, self.selectedCostumeId);
					Assert.True(self.unlockedCostumes.Contains(16));
					Assert.Equal(Text.Get("Minion_016"), Label("SpecialCostume(Clone)/m_name"));
				}
				game.Run("press PopupController.Close", "wait 1");
			}
			// Each of the four reward popups ran its close callback once.
			Assert.Equal(4, closed);
			Assert.Empty(Host.Errors);
		}
	}

	// The revive choices in their order: the Santa costume once, then the extra life once, then one video; then the result.
	[Fact]
	public void ReviveBySantaThenExtraLifeThenVideoThenTheResult()
	{
		using (GameSession game = Boot(self =>
		{
			self.unlockedCostumes.Add(GameStatus.SantaCostumeId);
			self.selectedCostumeId = GameStatus.SantaCostumeId;
			self.highestScore = 500;
			self.coins = 150;
		}))
		{
			// The extra life is picked on the menu before the run, with the 150 coins the setup
			// gives.
			game.Run("press MainMenuButtonsController.OnExtraLife", "press ButtonController.OnReadyToRun");
			AdsController ads = Find<AdsController>();
			// The first two deaths revive without the revive popup: first by Santa, which is then
			// spent while the extra life remains, then by the extra life.
			for (int revive = 0; revive < 2; revive++)
			{
				Lose(game);
				Until(() => GameStatus.State == GameState.Running);
				Assert.Null(Find<ReviveController>());
				Assert.False(GameStatus.CanUseSanta);
				Assert.Equal(revive == 0, GameStatus.HasExtraLife);
			}
			Lose(game);
			Until(() => Find<ReviveController>() != null);
			// The third death offers the video revive; it shows one video and adds 50 vault
			// progress.
			game.Run("press ReviveController.Revive");
			Assert.Equal(1, ads.VideosShown);
			Assert.Equal(50, GameSession.Self.vaultProgress);
			// Waits for the revived run to be back in Running with Fury mode over before losing
			// again.
			Until(() => GameStatus.State == GameState.Running && !GameStatus.FuryMode, 60);
			Lose(game);
			// The fourth death goes straight to the result: the only video revive was spent and no
			// second video was shown.
			Until(() => Active("Result"), 10);
			Assert.False(GameStatus.CanUseVideo);
			Assert.Equal(1, ads.VideosShown);
		}
	}

	// The rate popup comes with the result of every 10th game, until the player has rated.
	[Fact]
	public void TheRatePopupComesEveryTenthGameUntilRated()
	{
		using (GameSession game = Boot(self => self.highestScore = 500))
		{
			foreach (int played in new[] { 9, 10, 19 })
			{
				// The saved game count is set before each run, so that run is the count plus one:
				// 10th, 11th and 20th.
				PlayerPrefs.SetInt("game", played);
				if (played == 19) PlayerStatus.SetRated();
				game.Run("press ButtonController.OnReadyToRun");
				ToResult(game);
				// Only the 10th game brings the popup; the 20th does not because the player has
				// rated by then.
				Assert.Equal(played == 9, Find<RatePopupController>() != null);
				game.Run("press PopupController.Close", "wait 1", "press ButtonController.OnBackToMenu", "wait 1");
			}
			// Each finished run adds one, so 19 becomes 20.
			Assert.Equal(20, PlayerStatus.GetGamePlayed());
		}
	}

	// GameStatus.OpenVault: one reward a spin, 36% head start, 36% extra life, 11% coins, 17% a costume not owned
	// (Fury, Halloween or Santa); coins instead when all of those are owned.
	[Fact]
	public void TheVaultGivesOneRewardByItsOddsAndOnlyCostumesNotOwned()
	{
		using (GameSession game = Boot())
		{
			BetterList<int> owned = GameSession.Self.unlockedCostumes;
			int[] counts = new int[4];
			// A fixed seed makes the 4000 draws the same on every run.
			UnityEngine.Random.InitState(5);
			for (int spin = 0; spin < 4000; spin++)
			{
				int headStart, life, coin, costume;
				GameStatus.OpenVault(out headStart, out life, out coin, out costume);
				int[] reward = { headStart, life, coin, costume };
				Assert.Equal(1, reward.Count(r => r != 0));
				for (int i = 0; i < 4; i++) if (reward[i] != 0) counts[i]++;
				Assert.Contains(coin, new[] { 0, 100, 150, 200, 300, 350 });
				Assert.True(costume == 0 || costume >= 15 && costume <= 37 && !owned.Contains(costume));
			}
			// The windows are ±100 around the expected counts: 36% of 4000 = 1440, 11% = 440 and
			// 17% = 680.
			Assert.InRange(counts[0], 1340, 1540);
			Assert.InRange(counts[1], 1340, 1540);
			Assert.InRange(counts[2], 340, 540);
			Assert.InRange(counts[3], 580, 780);

			// Owning 15 to 36 leaves Santa as the only costume the vault can still give.
			for (int id = 15; id <= 36; id++) owned.Add(id);
			int santa = 0, coins = 0;
			for (int spin = 0; spin < 400; spin++)
			{
				int headStart, life, coin, costume;
				GameStatus.OpenVault(out headStart, out life, out coin, out costume);
				Assert.True(costume == 0 || costume == GameStatus.SantaCostumeId);
				if (costume != 0) santa++;
			}
			// With Santa owned too, over 400 spins the costume share goes to coins: about 28%
			// gives 112, inside 80–150, while Santa's 17% gave about 68, inside 40–100.
			owned.Add(GameStatus.SantaCostumeId);
			for (int spin = 0; spin < 400; spin++)
			{
				int headStart, life, coin, costume;
				GameStatus.OpenVault(out headStart, out life, out coin, out costume);
				Assert.Equal(0, costume);
				if (coin != 0) coins++;
			}
			Assert.InRange(santa, 40, 100);
			Assert.InRange(coins, 80, 150);
		}
	}
}
