/*
 * Checks GameStatus's gacha and free-gift rules by drawing many times. The random source is
 * reseeded before each batch, so every run draws the same values. Ids 2 to 14 come up as the
 * normal pool and 15 to 26 as the fury pool, about one draw in ten. The tests compare the set of
 * ids won, or their shares in ranges, against the pools.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

// The rules under the menu's popups: the gacha's pools and the free gift's tables.
public class GameStatusTests
{
	/// <summary>
	/// Every draw is given the same list of owned ids. Seed 7 makes each batch repeat exactly.
	/// </summary>
	static List<int> Gacha(int draws, IEnumerable<int> owned)
	{
		BetterList<int> list = new BetterList<int>();
		foreach (int id in owned) list.Add(id);
		UnityEngine.Random.InitState(7);
		return Enumerable.Range(0, draws).Select(i => GameStatus.GetGachaCostume(list)).ToList();
	}

	/// <summary>
	/// Both ends are included: Ids(2, 26) gives the 25 ids 2, 3, …, 26.
	/// </summary>
	static IEnumerable<int> Ids(int from, int to) { return Enumerable.Range(from, to - from + 1); }

	[Fact]
	public void GachaGivesANewPlayerANewNormalCostumeOrOneTimeInTenANewFuryOne()
	{
		List<int> won = Gacha(6000, new[] { 1 });
		Assert.Equal(Ids(2, 26), won.Distinct().OrderBy(id => id));
		// A 10 percent share with 1.5 points of slack either way over 6000 draws.
		Assert.InRange(won.Count(id => id >= 15) / 6000.0, 0.085, 0.115);
	}

	[Fact]
	public void GachaPutsOwnedCostumesInAPoolOnlyOnceFiveOfItAreOwned()
	{
		// With 1 to 4 owned they never come up; a fifth owned normal costume lets all 26 ids come
		// up.
		Assert.Equal(Ids(5, 26), Gacha(3000, Ids(1, 4)).Distinct().OrderBy(id => id));
		Assert.Equal(Ids(1, 26), Gacha(3000, Ids(1, 5)).Distinct().OrderBy(id => id));
		// The same holds for the fury pool: four owned (15 to 18) stay out, along with 1, and a
		// fifth owned (19) brings all back.
		Assert.Equal(Ids(2, 14).Concat(Ids(19, 26)), Gacha(3000, Ids(15, 18).Append(1)).Distinct().OrderBy(id => id));
		Assert.Equal(Ids(1, 26), Gacha(3000, Ids(15, 19).Append(1)).Distinct().OrderBy(id => id));
	}

	[Fact]
	public void GachaAddsThreeOwnedCostumesToTheNormalPoolThenFourFromElevenOwned()
	{
		// Normal pool (nine draws in ten): the 4 or 3 costumes left + 3 or 4 owned ones; the fury pool has only new ones.
		Assert.InRange(Gacha(8000, Ids(1, 10)).Count(id => id <= 10) / 8000.0, 0.9 * 3 / 7 - 0.02, 0.9 * 3 / 7 + 0.02);
		// Worked: owning 1 to 11 leaves 12 to 14 new, plus 4 owned, so owned ids are 0.9 × 4/7 ≈
		// 0.514 of draws. Owning 1 to 10 leaves 4 new plus 3 owned, giving ≈ 0.386.
		Assert.InRange(Gacha(8000, Ids(1, 11)).Count(id => id <= 11) / 8000.0, 0.9 * 4 / 7 - 0.02, 0.9 * 4 / 7 + 0.02);
		Assert.All(Gacha(2000, Ids(1, 37)), id => Assert.InRange(id, 1, 37));
	}

	[Fact]
	public void FreeGiftFollowsItsTableForTheCountAndTheLastTableFromTheSeventhOn()
	{
		// Row k holds the coins and the seconds to the next gift for gift count k, from 0 to 6.
		int[,] fixedGifts = { { 350, 1800 }, { 90, 3600 }, { 160, 5400 }, { 220, 7200 }, { 310, 14400 }, { 60, 18000 }, { 130, 21600 } };
		int coin, next;
		for (int count = 0; count < 7; count++)
		{
			GameStatus.GetRandomFreeGift(count, out coin, out next);
			Assert.Equal(fixedGifts[count, 0], coin);
			Assert.Equal(fixedGifts[count, 1], next);
		}
		// The default table: bands of coins with their odds in percent.
		int[,] bands = { { 30, 69, 44 }, { 70, 99, 35 }, { 100, 199, 10 }, { 200, 349, 7 }, { 350, 499, 3 }, { 500, 699, 1 } };
		UnityEngine.Random.InitState(3);
		List<int> coins = new List<int>();
		for (int i = 0; i < 20000; i++)
		{
			// Counts 7, 507 and 1007 in turn: every count from 7 on uses the default table, and
			// its wait is always 21600.
			GameStatus.GetRandomFreeGift(7 + i % 3 * 500, out coin, out next);
			Assert.Equal(21600, next);
			coins.Add(coin);
		}
		for (int b = 0; b < 6; b++)
			Assert.InRange(coins.Count(c => c >= bands[b, 0] && c <= bands[b, 1]) / 200.0, bands[b, 2] - 1.2, bands[b, 2] + 1.2);
		// The lowest band's ends, 30 and 69, are both reached. The top band only needs the maximum
		// to fall inside 500 to 699.
		Assert.Equal(30, coins.Min());
		Assert.Contains(69, coins);
		Assert.InRange(coins.Max(), 500, 699);
	}
}
