/*
 * Checks the rules of a run through the RunTests helpers, which start a session, read the score,
 * wave and private fields by name, and play until a condition holds. The tests cover the outcome
 * of each sign, the wave sizes with their speeds and coin drops, the extra Fury kills of a
 * non-stop costume, the coin and head start tables, and the hash chain the result is built from.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The rules of a run: the signs, the waves with their speed-ups and coins, the head start, the result hash.
public class RulesTests
{
	// The enemy's sign is its type (RPS); the tapped sign wins, dies, or draws (dies with a point).
	[Theory]
	[InlineData(RPS.Rock, "Paper", "win"), InlineData(RPS.Paper, "Rock", "lose"), InlineData(RPS.Scissor, "Scissor", "draw")]
	public void TheTappedSignBeatsLosesToOrDrawsTheEnemysSign(RPS enemy, string sign, string outcome)
	{
		using (GameSession game = RunTests.Start())
		{
			game.Run("press ButtonController.OnReadyToRun", "wait 1.1");
			// Renaming the next enemy sets its sign, since the game reads an enemy's sign from its
			// name.
			RunTests.Enemies.GetNextEnemy().name = ((int)enemy).ToString();
			game.Run("press ButtonController.OnRPSButton " + sign, "wait 2.5");
			Assert.Equal(outcome == "win" ? GameState.Running : GameState.Dead, GameStatus.State);
			// A win and a draw each score 1; a loss scores 0.
			Assert.Equal(outcome == "lose" ? 0 : 1, RunTests.Score);
		}
	}

	[Fact]
	public void WavesGrowFiveSixSevenThenElevenAndTwoMoreWithTheirSpeedUpsAndCoins()
	{
		using (GameSession game = RunTests.Start())
		{
			game.Run("press ButtonController.OnReadyToRun", "wait 1.1");
			List<int> sizes = new List<int>(), coins = new List<int>();
			List<float> speeds = new List<float>();
			for (int wave = 1; wave <= 5; wave++)
			{
				// Samples at the start of each wave, once that wave number is reached and the
				// state is back to Running.
				RunTests.Play(game, () => RunTests.Wave == wave && GameStatus.State == GameState.Running);
				sizes.Add(RunTests.Enemies.GetEnemiesLeftCount());
				speeds.Add(RunTests.Field<float>(RunTests.Game, "m_speed"));
				coins.Add(GameSession.Self.coins);
			}
			Assert.Equal(new[] { 5, 6, 7, 11, 13 }, sizes);
			// +100 a win up to 1320, then +20, +30, +50, +80 as waves 2..5 start.
			Assert.Equal(new[] { 1020f, 1340f, 1370f, 1420f, 1500f }, speeds);
			// Each break drops the coins of the wave just cleared: 6, 6, 7, 8.
			Assert.Equal(new[] { 0, 6, 12, 19, 27 }, coins);
			Assert.Empty(Host.Errors);
		}
	}

	[Fact]
	public void NonStopCostumesRunThroughWaveBreaksCollectTheirCoinsAndAddTheirBonusToFuryKills()
	{
		using (GameSession game = RunTests.Start())
		{
			GameSession.Self.unlockedCostumes.Add(15);
			GameSession.Self.selectedCostumeId = 15;
			GameSession.Self.furyLevel = 3;
			game.Run("press ButtonController.OnReadyToRun", "wait 1.1");
			RunTests.Play(game, () => GameStatus.State == GameState.WaveBreak, false);
			// During the break the enemies' speed stays nonzero, so a non-stop costume runs
			// through it.
			Assert.NotEqual(0f, RunTests.Field<float>(RunTests.Enemies, "m_speed"));
			game.Run("wait 1");
			// The six coins of wave 1 were collected during the break.
			Assert.Equal(6, GameSession.Self.coins);
			// Fury level 3 kills 7, costume 15 adds 1.
			RunTests.Play(game, () => RunTests.Field<int>(RunTests.Game, "m_furyCount") == 20, false);
			int score = RunTests.Score;
			game.Run("press ButtonController.OnReleaseFury");
			RunTests.Wait(game, () => !GameStatus.FuryMode);
			// Level 3's 7 kills plus costume 15's 1 add 8 to the score.
			Assert.Equal(score + 8, RunTests.Score);
			Assert.Empty(Host.Errors);
		}
	}

	[Fact]
	public void CoinDropsFollowTheWaveTableFiveForTheTutorialAndFortyFromWaveSixteen()
	{
		using (GameSession game = RunTests.Start())
		{
			CoinDropController drops = UnityEngine.Object.FindObjectOfType<CoinDropController>();
			// Pairs of wave and expected coins; the last row repeats wave 1 to show that Reset
			// clears the previous drop.
			int[,] table = { { 0, 5 }, { 1, 6 }, { 2, 6 }, { 3, 7 }, { 13, 14 }, { 14, 21 }, { 15, 30 }, { 16, 40 }, { 30, 40 }, { 1, 6 } };
			for (int i = 0; i < table.GetLength(0); i++)
			{
				drops.Reset();
				drops.GenerateCoins(table[i, 0]);
				// Coins are collected automatically, given a second to arrive, and leftovers
				// removed before the gained count is read.
				drops.AutoCollectCoins();
				game.Run("wait 1");
				drops.RemoveCoins();
				Assert.Equal(table[i, 1], drops.GetCoinGained());
			}
		}
	}

	[Fact]
	public void HeadStartWavesStepUpAtWaveSixNineElevenThirteenFifteenSeventeenAndTwenty()
	{
		// Pairs of best wave and head start kills, checked on both sides of each step, e.g. 5
		// gives 1 and 6 gives 2.
		int[,] edges = { { 0, 1 }, { 5, 1 }, { 6, 2 }, { 8, 2 }, { 9, 3 }, { 10, 3 }, { 11, 4 }, { 12, 4 }, { 13, 5 },
			{ 15, 6 }, { 16, 6 }, { 17, 7 }, { 19, 7 }, { 20, 8 }, { 99, 8 } };
		for (int i = 0; i < edges.GetLength(0); i++)
			Assert.Equal(edges[i, 1], GameStatus.GetHeadStartKills(edges[i, 0]));
	}

	[Fact]
	public void CurrentHashChainsTheLetterOfEachKillAndResultHashReadsItsFirstEightBytes()
	{
		using (GameSession game = RunTests.Start())
		{
			string start = Data.GetInitialHash(2, 1000, 1);
			// The initial hash is 40 hex characters, and changing any one of its three arguments
			// changes it.
			Assert.Equal(40, start.Length);
			Assert.NotEqual(start, Data.GetInitialHash(3, 1000, 1));
			Assert.NotEqual(start, Data.GetInitialHash(2, 1001, 1));
			Assert.NotEqual(start, Data.GetInitialHash(2, 1000, 2));
			// Kill 0 leaves the hash unchanged.
			Assert.Equal(start, Data.GetCurrentHash(start, 2, 0));
			string hash = start;
			for (int kill = 1; kill <= 3; kill++) hash = Data.GetCurrentHash(hash, 2, kill);
			// Three kills of sequence 2 (its letters p, s, s), worked out apart from the game.
			Assert.Equal("046665542448535af86d6f6f429932d07a4c4c19", hash);
			// The letters repeat after the sequence's 1000.
			Assert.Equal(Data.GetCurrentHash(start, 2, 2), Data.GetCurrentHash(start, 2, 1002));
			// The input has the 40-character form of a current hash.
			Assert.Equal("72623859790382856", Data.GetResultHash("0102030405060708" + new string('f', 24)));
		}
	}
}
