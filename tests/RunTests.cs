/*
 * Drives whole runs of the game through GameSession command strings such as "press", "wait" and
 * "touch", and checks the outcome by reading static game status and private controller fields.
 * Shared helpers find the live controllers, read their private fields by reflection, and play a
 * run automatically. Each test builds a fresh session inside a using block. The static GameStatus
 * flags outlive a session, so tests reset them before building one. The tests cover a plain run,
 * the first-run and replayed tutorial, head start with Fury and an extra life, the road's
 * passed-friend marker, and the production lock on the debug tools.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// A run, the tutorial, Fury, head start and extra life, the debug tools, the result hash.
public class RunTests
{
	/// <summary>
	/// Enum.GetNames orders the names by value, so the tests use an index here as the same number
	/// that the game keeps in an enemy's name and in m_currentType.
	/// </summary>
	public static readonly string[] Signs = Enum.GetNames(typeof(RPS));

	/// <summary>
	/// Reads a non-public instance field by reflection. If the name is not found, GetField returns
	/// null and GetValue throws. If the field holds another type, the cast throws.
	/// </summary>
	public static T Field<T>(object o, string name)
	{
		return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
	}

	/// <summary>
	/// Each of these getters searches the scene again on every read, so predicates passed to Play
	/// and Wait always see live values.
	/// </summary>
	public static GameController Game { get { return UnityEngine.Object.FindObjectOfType<GameController>(); } }
	public static Minions Enemies { get { return UnityEngine.Object.FindObjectOfType<Minions>(); } }
	public static int Score { get { return Field<int>(Game, "m_score"); } }
	public static int Wave { get { return Field<int>(Game, "m_wave"); } }
	/// <summary>
	/// Takes the last match in Host.Objects and throws if there is none, unlike
	/// SettingsTests.Active, which returns null.
	/// </summary>
	public static GameObject Find(string name) { return Host.Objects.Last(o => o.name == name); }

	// A returning player (no tutorial) at the menu.
	public static GameSession Start()
	{
		// These statics outlive any earlier session, so they are cleared before the new session is
		// built.
		GameStatus.TutorialMode = GameStatus.FuryMode = false;
		GameSession game = new GameSession();
		// Self is only read after the session exists. With hasRunned set, OnReadyToRun starts a
		// normal run instead of the tutorial.
		GameSession.Self.hasRunned = true;
		return game;
	}

	// Touches across the band where the coins land (y 150..320, x -800..800; a touch takes those within 130).
	internal static void TouchCoins(GameSession game)
	{
		// Turns the band's middle UI y into screen pixels, with the UI origin at the screen
		// centre. For example, with a 1280-high UI, (235/1280 + 0.5) is about 0.684 of
		// Screen.height. A 130 reach from 235 covers 105..365, which contains 150..320.
		float y = (235f / AspectRatio.ScreenHeight + 0.5f) * Screen.height;
		// Makes eleven touches 150 apart from -750 to 750. Each reaches 130 either side, so
		// together they span -880..880 and overlap, covering -800..800.
		for (float x = -750; x <= 750; x += 150)
			game.Run(string.Format("touch {0} {1}", (x / AspectRatio.ScreenWidth + 0.5f) * Screen.width, y));
	}

	// Taps the sign that beats the next enemy (Fury when full), touches the coins at each wave break, until done.
	internal static void Play(GameSession game, Func<bool> done, bool touch = true)
	{
		// Starting at -1 means the first wave break is touched. After that, coins are touched once
		// per wave, not on every loop.
		int touched = -1;
		// The loop is capped at 5000 steps of 0.1 s of game time. If done never holds, the assert
		// below fails rather than hanging.
		for (int i = 0; i < 5000 && !done(); i++)
		{
			if (GameStatus.State == GameState.WaveBreak && touch && touched != Wave)
			{
				touched = Wave;
				game.Run("wait 0.6");
				TouchCoins(game);
			}
			else if (GameStatus.State == GameState.Running && !GameStatus.Processing && !GameStatus.FuryMode)
			{
				// The enemy's name parses to its sign number, and (n + 1) % 3 is the sign that
				// beats it; for enemy 2 that is 0. The button is pressed only when the current
				// sign differs, so an already chosen sign is not tapped again.
				int right = (int.Parse(Enemies.GetNextEnemy().name) + 1) % 3;
				if (Field<int>(Game, "m_furyCount") == Field<int>(Game, "m_furyRequirement"))
					game.Run("press ButtonController.OnReleaseFury");
				else if (Field<int>(Game, "m_currentType") != right)
					game.Run("press ButtonController.OnRPSButton " + Signs[right]);
			}
			// Every loop advances time, even when no branch acted, so state changes such as
			// Processing ending can happen.
			game.Run("wait 0.1");
		}
		Assert.True(done());
	}

	internal static void Wait(GameSession game, Func<bool> done)
	{
		// Waits without input, up to 300 steps of 0.1 s, which is 30 s of game time.
		for (int i = 0; i < 300 && !done(); i++) game.Run("wait 0.1");
		Assert.True(done());
	}

	// The five tutorial enemies (Rock, Paper, Scissor, Rock, Paper) with its steps; returns the texts shown.
	static List<string> Tutorial(GameSession game)
	{
		List<string> texts = new List<string>();
		// A hidden label yields an empty string, so a step without text still adds an entry.
		Func<string> text = () => Find("m_textLabel").activeInHierarchy ? Find("m_textLabel").GetComponent<UILabel>().text : "";
		game.Run("wait 3");
		Assert.True(Find("m_textBox1").activeInHierarchy);
		game.Run("press HowToPlayPopupController.OnProcced");
		Assert.True(Find("m_textBox2").activeInHierarchy);
		game.Run("press HowToPlayPopupController.OnProcced");
		// Each sign beats the matching tutorial enemy, so all five taps are wins.
		foreach (string sign in new[] { "Paper", "Scissor", "Rock", "Paper", "Scissor" })
		{
			// The text is read before each tap, which gives five texts here. The two after the
			// coin step make the seven that the first-run test expects.
			texts.Add(text());
			// Only the highlighted sign can be tapped.
			Assert.Equal(new[] { sign }, Signs.Where(s => Find(s).GetComponent<UIButton>().isEnabled));
			game.Run("press ButtonController.OnRPSButton " + sign, "wait 3");
		}
		Assert.True(Find("m_textBox3").activeInHierarchy);
		game.Run("press HowToPlayPopupController.OnProcced");
		TouchCoins(game);
		game.Run("wait 2.5");
		texts.Add(text());
		game.Run("press HowToPlayPopupController.OnProcced");
		texts.Add(text());
		game.Run("press HowToPlayPopupController.OnProcced", "wait 0.5");
		Assert.Null(UnityEngine.Object.FindObjectOfType<HowToPlayPopupController>());
		Assert.False(GameStatus.TutorialMode);
		Assert.Equal(GameState.Running, GameStatus.State);
		return texts;
	}

	/// <summary>
	/// Waves 1 and 2 hold 5 and 6 enemies, so a run stopped at wave 3 has scored 11.
	/// </summary>
	[Fact]
	public void ARunKillsWithTheRightSignStopsAtWaveBreaksForTouchedCoinsAndEndsOnAWrongSign()
	{
		using (GameSession game = Start())
		{
			game.Run("press ButtonController.OnReadyToRun", "wait 1.1");
			Assert.Equal(GameState.Running, GameStatus.State);
			Assert.Equal(5, Enemies.GetEnemiesLeftCount());
			// The hint pulses the sign that beats the first enemy.
			int right = (int.Parse(Enemies.GetNextEnemy().name) + 1) % 3;
			Assert.Equal(new[] { Signs[right] }, Signs.Where(s => Field<bool>(Find(s).GetComponent<PulseWidget>(), "m_start")));
			Play(game, () => GameStatus.State == GameState.WaveBreak);
			Assert.Equal(0f, Field<float>(Enemies, "m_speed"));
			Play(game, () => Wave == 3 && GameStatus.State == GameState.Running);
			Assert.Equal(11, Score);
			Assert.Equal(12, GameSession.Self.coins);
			Assert.Equal("3", Find("m_flagLabel").GetComponent<UILabel>().text);
			int enemy = int.Parse(Enemies.GetNextEnemy().name);
			// (n + 2) % 3 is the sign that enemy n beats, which ends the run without changing the
			// score.
			game.Run("press ButtonController.OnRPSButton " + Signs[(enemy + 2) % 3], "wait 2.5");
			Assert.Equal(GameState.Dead, GameStatus.State);
			Assert.Equal(11, Score);
			Assert.Empty(Host.Errors);
		}
	}

	[Fact]
	public void ANewPlayersFirstRunIsTheTutorialThroughAllItsSteps()
	{
		// Uses no Start, so hasRunned stays as a new session leaves it and OnReadyToRun enters the
		// tutorial.
		GameStatus.TutorialMode = GameStatus.FuryMode = false;
		using (GameSession game = new GameSession())
		{
			game.Run("press ButtonController.OnReadyToRun");
			Assert.True(GameStatus.TutorialMode);
			Assert.Equal(new[] { "Tutorial_Weapon_1-3", "Tutorial_Weapon_2", "Tutorial_Weapon_3", "Tutorial_Weapon_4",
				"Tutorial_Weapon_5", "Tutorial_Congrats", "Tutorial_Fury_Reminder" }.Select(Text.Get), Tutorial(game));
			// The new player keeps the tutorial's kills and coins; the run goes on at wave 1.
			Assert.Equal(5, Score);
			Assert.Equal(5, GameSession.Self.coins);
			Assert.Equal(1, Wave);
			Assert.Empty(Host.Errors);
		}
	}

	[Fact]
	public void HowToPlayFromTheMenuReplaysTheTutorialWithoutItsCoins()
	{
		using (GameSession game = Start())
		{
			// 100 coins before the replay and 100 after show that the tutorial gives none when
			// replayed.
			GameSession.Self.coins = 100;
			game.Run("press ButtonController.OnHowToPlay");
			Assert.NotNull(UnityEngine.Object.FindObjectOfType<PlayTutorialPopupController>());
			game.Run("press PlayTutorialPopupController.Play", "wait 0.5");
			Assert.Null(UnityEngine.Object.FindObjectOfType<PlayTutorialPopupController>());
			Assert.True(GameStatus.TutorialMode);
			Tutorial(game);
			Assert.Equal(0, Score);
			Assert.Equal(100, GameSession.Self.coins);
			Assert.Empty(Host.Errors);
		}
	}

	[Fact]
	public void HeadStartOpensTheRunInFuryKillsChargeFuryAndAnExtraLifeRevivesOnce()
	{
		using (GameSession game = Start())
		{
			GameSession.Self.coins = 300;
			GameSession.Self.highestWave = 6;
			game.Run("press MainMenuButtonsController.OnHeadStart", "press MainMenuButtonsController.OnExtraLife",
				"press ButtonController.OnReadyToRun", "wait 1.1");
			// 300 falling to 100 shows that head start and extra life together cost 200.
			Assert.Equal(100, GameSession.Self.coins);
			Assert.True(GameStatus.FuryMode);
			// Two head-start waves: their 5 + 6 enemies fall to Fury without a tap.
			Play(game, () => GameStatus.State == GameState.Running && !GameStatus.FuryMode);
			Assert.Equal(11, Score);
			Assert.False(GameStatus.FuryMode);
			// 20 wins charge Fury (the first time, the how-to popup points at it); it then kills the next 5.
			Play(game, () => Field<int>(Game, "m_furyCount") == 20);
			Assert.Equal(Text.Get("Tutorial_Fury_Reminder"), Find("m_textLabel").GetComponent<UILabel>().text);
			int score = Score;
			game.Run("press ButtonController.OnReleaseFury");
			Assert.True(GameStatus.FuryMode);
			Assert.Null(UnityEngine.Object.FindObjectOfType<HowToPlayPopupController>());
			Wait(game, () => !GameStatus.FuryMode);
			Assert.Equal(score + 5, Score);
			// The first death is revived by the extra life, the second is not.
			for (int death = 0; death < 2; death++)
			{
				// Waits until a tap would be taken, so the wrong sign is not lost while Fury or
				// processing is under way.
				Play(game, () => GameStatus.State == GameState.Running && !GameStatus.Processing && !GameStatus.FuryMode);
				int enemy = int.Parse(Enemies.GetNextEnemy().name);
				game.Run("press ButtonController.OnRPSButton " + Signs[(enemy + 2) % 3]);
				Wait(game, () => GameStatus.State == GameState.Dead);
				// After 5.5 s, only the first death has turned back into a running state.
				game.Run("wait 5.5");
				Assert.Equal(death == 0 ? GameState.Running : GameState.Dead, GameStatus.State);
			}
			Assert.Empty(Host.Errors);
		}
	}

	[Fact]
	public void APassedFriendHiddenByTheRoadsResetMovesOnlyOnceWhenItIsPassedAgain()
	{
		using (GameSession game = Start())
		{
			BgController road = UnityEngine.Object.FindObjectOfType<BgController>();
			road.SetSpeed(600);
			// The -1102..-1098 range is one second at 100 from -1000. Any extra movement after
			// Reset would push the marker further left.
			road.SetPassedFriend(UserProfile.Empty(), -1000);
			game.Run("wait 0.5");
			road.Reset();
			road.SetPassedFriend(UserProfile.Empty(), -1000);
			game.Run("wait 1");
			// Near the screen a passed friend moves at a sixth of the speed: 100 a second.
			Assert.InRange(Field<BetterList<GameObject>>(road, "m_passedFriends")[0].transform.localPosition.x, -1102f, -1098f);
		}
	}

	[Fact]
	public void DebugToolsStayLockedInProduction()
	{
		using (GameSession game = Start())
		{
			// Both checks below depend on the production server being selected.
			Assert.Equal(Domain.ServerType.Production, Domain.ConnectServer);
			Assert.False(Find("Btn_BuyGold").activeInHierarchy);
			game.Run("press TopbarController.BuyGold", "wait 1");
			Assert.Equal(0, GameSession.Self.coins);
			game.Run("press ButtonController.OnReadyToRun", "wait 1.1", "press GameController.HackFury");
			Assert.Equal(0, Field<int>(Game, "m_furyCount"));
			// HackFury leaves the count at 0, and the label still reads 20.
			Assert.Equal("20", Find("m_furyCount").GetComponent<UILabel>().text);
			game.Run("press GameController.CrossPromo");
			Assert.Contains("mosscube1://", Host.OpenedUrls);
			Assert.Empty(Host.Errors);
		}
	}
}
