/*
 * Holds process-wide game state as static properties, together with fixed reward tables, and draws
 * random rewards from those tables. The static constructor fills the costume id lists (1–14,
 * 15–26, 27–36), the head-start brackets, the free-gift tables and the vault coin odds before any
 * member is used. CostumeMap and FuryMap stay null until code outside this class assigns them.
 * GetRandomFreeGift and OpenVault roll 0–99 and walk the cumulative weights of a table.
 * GetGachaCostume and OpenVault compare the id lists with a player's unlocked costumes to choose
 * one.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using EncryptionExtesions = UnityExtensions.EncryptionExtesions;

public static class GameStatus
{
    /// <summary>
    /// Each of the four achievement tables maps an int key to a two-digit string code, and no code
    /// appears in more than one table.
    /// </summary>
    public static Dictionary<int, string> KillAchievements = new Dictionary<int, string>() {
        { 30, "01" }, {45, "02" }, {60, "03" }, {75, "04" }, {100, "05" }, {125, "06" }, {150, "07" }
    };
    public static Dictionary<int, string> CollectAchievements = new Dictionary<int, string>() {
        { 6, "08" }, {11, "09" }, {16, "10" }, {21, "11" }, {26, "12" }
    };
    public static Dictionary<int, string> SpecialMinionAchievements = new Dictionary<int, string>() {
        { 100, "13" }, { 101, "14" }, { 102, "15" }
    };
    public static Dictionary<int, string> FuryAchievements = new Dictionary<int, string>() {
        { 2, "17" }, { 3, "18" }, { 4, "19" }, { 5, "20" }, { 6, "21" }
    };
    public static GameState State { get; set; }
    public static bool Processing { get; set; }
    public static bool AdsLoaded { get; set; }
    /// <summary>
    /// Null until assigned from outside; GetCostume indexes it directly, so it must be filled
    /// before that call.
    /// </summary>
    public static Dictionary<int, Costume> CostumeMap { get; set; }
    public static Dictionary<int, Fury> FuryMap { get; set; }
    public static int GachaCost { get; private set; }
    public static int HalloweenCostumeId { get; private set; }
    public static int SantaCostumeId { get; private set; }

    public static bool FuryMode { get; set; }

    public static bool TutorialMode { get; set; }
    public static int TutorialStep { get; set; }

    public static int MessageNoti { get; set; }
    public static int LeaderboardNoti { get; set; }

    public static bool LoadingScene { get; set; }
    public static bool InAppPurchasing { get; set; }
    public static bool RatingApp { get; set; }
    public static bool ShowingPopup { get; set; }
    public static bool LoggedIn { get; set; }
    public static bool Offline { get; set; }
    public static bool IdleInGame { get; set; }
    public static bool ConnectingFacbook { get; set; }
    public static bool ShowingInterstitial { get; set; }

    public static bool GameLoaded { get; set; }

    public static string RedeemToken { get; set; }

    public static bool IsFirstRun { get; set; }

    public static bool ShownHalloweenPopup { get; set; }

    public static bool HasExtraLife { get; set; }

    public static bool CanUseSanta { get; set; }

    public static bool CanUseVideo { get; set; }

    #region Lucky Play

    /// <summary>
    /// Pairs of (first wave, value) in ascending first-wave order; GetHeadStartKills relies on this
    /// order to find the bracket a wave falls in.
    /// </summary>
    public static BetterList<Tuple<int, int>> HeadStartStatus = new BetterList<Tuple<int, int>>();

    // Coin range of each column for top list
    public static BetterList<BetterList<Tuple<int, int, int, int>>> FreeGifts = new BetterList<BetterList<Tuple<int, int, int, int>>>();
    #endregion
    #region Vault

    /// <summary>
    /// Costume id groups used by the gacha and vault draws: the static constructor fills them with
    /// 1–14, 15–26 and 27–36, and SantaCostumeId 37 belongs to none of them.
    /// </summary>
    public static BetterList<int> NormalCostumes = new BetterList<int>();
    public static BetterList<int> FuryCostumes = new BetterList<int>();
    public static BetterList<int> HalloweenCostumes = new BetterList<int>();
    /// <summary>
    /// Pairs of (weight, coins) whose weights add up to 100, so a roll from 0 to 99 always lands on
    /// an entry.
    /// </summary>
    public static BetterList<Tuple<int, int>> CoinOdds = new BetterList<Tuple<int, int>>();
    #endregion
    /// <summary>
    /// Runs once before the first access to any GameStatus member. The list fields already exist
    /// from their initializers, so the Add calls here have lists to fill.
    /// </summary>
    static GameStatus()
    {
        GachaCost = 1200;
        HalloweenCostumeId = 29;
        SantaCostumeId = 37;

        for (int i = 1; i <= 14; i++) {
            NormalCostumes.Add(i);
        }
        for (int i = 15; i <= 26; i++)
        {
            FuryCostumes.Add(i);
        }
        for (int i = 27; i <= 36; i++)
        {
            HalloweenCostumes.Add(i);
        }

        // Gives these brackets: waves 0–5 give 1, 6–8 give 2, 9–10 give 3, and so on up to waves
        // 20 and above, which give 8.
        HeadStartStatus.Add(Tuple<int, int>.Of(0, 1));
        HeadStartStatus.Add(Tuple<int, int>.Of(6, 2));
        HeadStartStatus.Add(Tuple<int, int>.Of(9, 3));
        HeadStartStatus.Add(Tuple<int, int>.Of(11, 4));
        HeadStartStatus.Add(Tuple<int, int>.Of(13, 5));
        HeadStartStatus.Add(Tuple<int, int>.Of(15, 6));
        HeadStartStatus.Add(Tuple<int, int>.Of(17, 7));
        HeadStartStatus.Add(Tuple<int, int>.Of(20, 8));

        // Each gift table holds rows of (weight, minimum coin, maximum coin, value returned as
        // nextTime). Indexes 0–6 each have a single row of weight 100 with equal minimum and
        // maximum, so those counts always give a fixed coin amount.
        var topTable = new BetterList<Tuple<int, int, int, int>>();

        topTable.Add(Tuple<int, int, int, int>.Of(100, 350, 350, 1800));
        FreeGifts.Add(topTable);

        topTable = new BetterList<Tuple<int, int, int, int>>();

        topTable.Add(Tuple<int, int, int, int>.Of(100, 90, 90, 3600));
        FreeGifts.Add(topTable);

        topTable = new BetterList<Tuple<int, int, int, int>>();

        topTable.Add(Tuple<int, int, int, int>.Of(100, 160, 160, 5400));
        FreeGifts.Add(topTable);

        topTable = new BetterList<Tuple<int, int, int, int>>();

        topTable.Add(Tuple<int, int, int, int>.Of(100, 220, 220, 7200));
        FreeGifts.Add(topTable);

        topTable = new BetterList<Tuple<int, int, int, int>>();

        topTable.Add(Tuple<int, int, int, int>.Of(100, 310, 310, 14400));
        FreeGifts.Add(topTable);

        topTable = new BetterList<Tuple<int, int, int, int>>();

        topTable.Add(Tuple<int, int, int, int>.Of(100, 60, 60, 18000));
        FreeGifts.Add(topTable);

        topTable = new BetterList<Tuple<int, int, int, int>>();

        topTable.Add(Tuple<int, int, int, int>.Of(100, 130, 130, 21600));
        FreeGifts.Add(topTable);


        // Index 7 is the table used for any count of 7 or more; its weights 44+35+10+7+3+1 add up
        // to 100.
        topTable = new BetterList<Tuple<int, int, int, int>>();
        // DEFAULT TABLE
        topTable.Add(Tuple<int, int, int, int>.Of(44, 30, 69, 21600));
        topTable.Add(Tuple<int, int, int, int>.Of(35, 70, 99, 21600));
        topTable.Add(Tuple<int, int, int, int>.Of(10, 100, 199, 21600));
        topTable.Add(Tuple<int, int, int, int>.Of(7, 200, 349, 21600));
        topTable.Add(Tuple<int, int, int, int>.Of(3, 350, 499, 21600));
        topTable.Add(Tuple<int, int, int, int>.Of(1, 500, 699, 21600));

        FreeGifts.Add(topTable);

        //VAULT
        CoinOdds.Add(Tuple<int, int>.Of(30, 100));
        CoinOdds.Add(Tuple<int, int>.Of(25, 150));
        CoinOdds.Add(Tuple<int, int>.Of(20, 200));
        CoinOdds.Add(Tuple<int, int>.Of(15, 300));
        CoinOdds.Add(Tuple<int, int>.Of(10, 350));
    }

    /// <summary>
    /// Throws KeyNotFoundException for an id that is not in CostumeMap, and fails with a null
    /// reference if CostumeMap was never set.
    /// </summary>
    public static Costume GetCostume(int costumeId)
    {
        return CostumeMap[costumeId];
    }

    /// <summary>
    /// Finds the bracket where first wave &lt;= wave &lt; next first wave and returns its value;
    /// for example, wave 10 falls in [9, 11) and gives 3.
    /// </summary>
    public static int GetHeadStartKills(int wave)
    {
        for (var i = 0; i < HeadStartStatus.size - 1; i++)
        {
            if (HeadStartStatus [i]._1 <= wave && HeadStartStatus [i + 1]._1 > wave)
            {
                return HeadStartStatus [i]._2;
            }
        }
        // Reached for waves at or past the last bracket start (20), and also for negative waves,
        // which match no bracket; both cases give 8.
        return HeadStartStatus [HeadStartStatus.size - 1]._2;
    }

    public static void GetRandomFreeGift(int count, out int coin, out int nextTime)
    {
        // Caps count at the last table, so for example a count of 9 uses the default table at
        // index 7.
        if (count > FreeGifts.size - 1) count = FreeGifts.size - 1;
        var giftTable = GameStatus.FreeGifts [count];
        // Random.Range with ints gives 0–99. The loop adds weights until the sum exceeds the roll:
        // on the default table, a roll of 80 passes 44 and 79 and stops at 89, which is row 2.
        var rate = UnityEngine.Random.Range(0, 100);
        var totalRate = 0;
        var i = 0;
        // The weights in each table must reach 100; otherwise a high roll leaves i equal to the
        // table size.
        for (i = 0; i < giftTable.size; i++)
        {
            totalRate += giftTable [i]._1;
            if (rate < totalRate)
            {
                break;
            }
        }
        // Random.Range with ints excludes its upper bound, so the +1 makes the coin fall in
        // [minimum, maximum] inclusive; row 2 of the default table gives 100–199.
        coin = giftTable [i]._2 + UnityEngine.Random.Range(0, giftTable [i]._3 - giftTable [i]._2 + 1);
        nextTime = giftTable [i]._4;
    }

    /// <summary>
    /// Chooses a costume id from a pool of still-locked ids, sometimes padded with already-unlocked
    /// ids so that repeats become possible. unlockedCostumes is only read, because the padding is
    /// taken from copies of it.
    /// </summary>
    public static int GetGachaCostume(BetterList<int> unlockedCostumes)
    {
        // Random.value lies in [0, 1], so a value above 0.9 (about 10%) draws from the fury group
        // and the rest draw from the normal group.
        var rate = UnityEngine.Random.value;
        
        var remainCostumes = new BetterList<int>();
        
        int existingCount = 0;

        if (rate > 0.9)
        {
            // Splits the fury ids into unlocked ones, which are only counted, and locked ones,
            // which go into the pool.
            for (int i = 0; i < FuryCostumes.size; i++)
            {
                if (unlockedCostumes.Contains(FuryCostumes[i]))
                {
                    existingCount++;
                }
                else
                {
                    remainCostumes.Add(FuryCostumes[i]);
                }
            }

            // Have less than 5 fury costume
            if (existingCount < 5)
                return remainCostumes[UnityEngine.Random.Range(0, remainCostumes.size)];

            // Have min 5 fury costume
            var cloneUnlockedCostumes = new BetterList<int>();
            // Copies the whole unlocked list, not just the fury ids, so the two padding entries
            // can be any unlocked costume. Removing each picked index from the copy keeps the same
            // entry from being added twice.
            for (int i = 0; i < unlockedCostumes.size; i++)
            {
                cloneUnlockedCostumes.Add(unlockedCostumes[i]);
            }

            // Random new fury costume, 2 rate / 0.1 => 20% chance to get unlocked costume. But the guaranteed unlocked costume had rate 0.1 => 10% total
            for (int i = 0; i < 2; i++)
            {
                var index = UnityEngine.Random.Range(0, cloneUnlockedCostumes.size);

                remainCostumes.Add(cloneUnlockedCostumes[index]);
                cloneUnlockedCostumes.RemoveAt(index);
            }
            // For example, with 8 fury costumes unlocked, the pool holds 4 locked ids plus 2
            // padding entries, so 2 of the 6 equally likely picks are already unlocked.
            return remainCostumes[UnityEngine.Random.Range(0, remainCostumes.size)];
        }
        // Costume 1 never goes into the pool, even while it is locked; unlocked normal ids are
        // only counted.
        for (int i = 0; i < NormalCostumes.size; i++)
        {
            if (unlockedCostumes.Contains(NormalCostumes[i]))
            {
                existingCount++;
            }
            else if (NormalCostumes[i] != 1)
            {
                remainCostumes.Add(NormalCostumes[i]);
            }
        }

        // Have less than 5 normal costume
        if (existingCount < 5)
            return remainCostumes[UnityEngine.Random.Range(0, remainCostumes.size)];

        // Have min 5 normal costume and less than 11, we maintain the probability
        if (existingCount >= 5 && existingCount < 11)
        {
            // With 5–10 normal costumes unlocked, three random unlocked entries join the pool. For
            // example, 7 unlocked (costume 1 among them) and 7 locked give 7 + 3 = 10 entries, 3
            // of them repeats.
            var cloneUnlockedCostumes = new BetterList<int>();
            for (int i = 0; i < unlockedCostumes.size; i++)
            {
                cloneUnlockedCostumes.Add(unlockedCostumes[i]);
            }

            // Pick unlocked normal costumes to pool. Max 3 increase rate from 10%->16.6% 
            for (int i = 0; i < 3; i++)
            {
                int index = UnityEngine.Random.Range(0, cloneUnlockedCostumes.size);
                remainCostumes.Add(cloneUnlockedCostumes[index]);
                cloneUnlockedCostumes.RemoveAt(index);
            }
            return remainCostumes[UnityEngine.Random.Range(0, remainCostumes.size)];
        }

        // Have max Normal Costume (14)
        var cloneUnlockedCostumes1 = new BetterList<int>();
        // Reached with 11 or more normal costumes unlocked, and four unlocked entries are added.
        // With all 14 unlocked, the pool holds only those four, so the result is always a repeat.
        for (int i = 0; i < unlockedCostumes.size; i++)
        {
            cloneUnlockedCostumes1.Add(unlockedCostumes[i]);
        }

        // Pick unlocked normal costumes to pool. Max 4 increase rate from 10%->18.1% 
        for (int i = 0; i < 4; i++)
        {
            int index = UnityEngine.Random.Range(0, cloneUnlockedCostumes1.size);
            remainCostumes.Add(cloneUnlockedCostumes1[index]);
            cloneUnlockedCostumes1.RemoveAt(index);
        }
        return remainCostumes[UnityEngine.Random.Range(0, remainCostumes.size)];
    }

    /// <summary>
    /// Gives one kind of reward by setting one out value and leaving the rest at 0. A single
    /// Random.value roll gives a head start below 0.36, a life below 0.72, coins below 0.83, and a
    /// costume attempt otherwise (about 17%).
    /// </summary>
    public static void OpenVault(out int headStart, out int lifeCount, out int coin, out int costumeId)
    {
        var value = UnityEngine.Random.value;
        headStart = 0;
        lifeCount = 0;
        coin = 0;
        costumeId = 0;

        if (value < 0.36f)
            headStart = 1;
        else
        if (value < 0.72)
            lifeCount = 1;
        else
        if (value < 0.83)
        {
            // Uses the same cumulative walk as GetRandomFreeGift, here over CoinOdds; for example,
            // a roll of 60 passes 30 and 55, stops at 75 and gives 200 coins.
            var rate = UnityEngine.Random.Range(0, 100);
            var totalRate = 0;
            var j = 0;
            for (j = 0; j < CoinOdds.size; j++)
            {
                totalRate += GameStatus.CoinOdds[j]._1;
                if (rate < totalRate)
                {
                    break;
                }
            }
            coin = GameStatus.CoinOdds[j]._2;
        }
        else
        {
            // starterPool collects every FuryCostumes and HalloweenCostumes id that the current
            // profile has not unlocked, plus SantaCostumeId if it is locked. The profile is
            // fetched through Service.Get<ProfileService>() on each check.
            BetterList<int> starterPool = new BetterList<int>();
            BetterList<int> specialPool = new BetterList<int>();
            // Stays true only when the profile already owns SantaCostumeId.
            bool hasSanta = true;
            for (int i = 0; i < FuryCostumes.size; i++)
                if (!Service.Get<ProfileService>().Self.unlockedCostumes.Contains(FuryCostumes[i]))
                    starterPool.Add(FuryCostumes[i]);
            for (int i = 0; i < HalloweenCostumes.size; i++)
                if (!Service.Get<ProfileService>().Self.unlockedCostumes.Contains(HalloweenCostumes[i]))
                    starterPool.Add(HalloweenCostumes[i]);
            if (!Service.Get<ProfileService>().Self.unlockedCostumes.Contains(SantaCostumeId))
            {
                hasSanta = false;
                starterPool.Add(SantaCostumeId);
            }
            // When nothing is left to unlock, the costume attempt becomes a coin roll on CoinOdds,
            // so costumeId stays 0.
            if (hasSanta && starterPool.size == 0 && specialPool.size == 0)
            {
                var rate = UnityEngine.Random.Range(0, 100);
                var totalRate = 0;
                var j = 0;
                for (j = 0; j < CoinOdds.size; j++)
                {
                    totalRate += GameStatus.CoinOdds[j]._1;
                    if (rate < totalRate)
                    {
                        break;
                    }
                }
                coin = GameStatus.CoinOdds[j]._2;
            }
            else
            {
                // A second roll below 0.62 draws from starterPool. When neither that branch nor
                // the specialPool branch applies, a locked Santa is returned before either pool is
                // tried again.
                value = UnityEngine.Random.value;
                if (value < 0.62 && starterPool.size > 0)
                    costumeId = starterPool [UnityEngine.Random.Range(0, starterPool.size)];
                else if (value < 0.94 && specialPool.size > 0)
                    costumeId = specialPool [UnityEngine.Random.Range(0, specialPool.size)];
                else if (!hasSanta)
                    costumeId = SantaCostumeId;
                else if (starterPool.size > 0)
                    costumeId = starterPool [UnityEngine.Random.Range(0, starterPool.size)];
                else
                    costumeId = specialPool [UnityEngine.Random.Range(0, specialPool.size)];
            }
        }
    }
}
