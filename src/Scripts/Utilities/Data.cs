/*
 * Keeps the minion sequences loaded from a text resource, builds a chain of hash strings from them
 * during a run, and applies run start and end bookkeeping to the player profile. LoadMinions must
 * run before GetCurrentHash, which indexes the loaded sequences by sequenceId. GetInitialHash
 * seeds the chain, GetCurrentHash advances it once per kill, and GetResultHash turns the final hex
 * string into a decimal number. ProcessStart deducts coin costs and returns a JSON object of start
 * options.
 */
using UnityEngine;
using System;

public class Data
{
    #region Minions

    private static BetterList<BetterList<char>> m_minions = new BetterList<BetterList<char>>();
    public static BetterList<BetterList<char>> Minions
    {
        get
        {
            return m_minions;
        }
    }

    public static void LoadMinions()
    {
        TextAsset minionFile = Service.Get<AssetService>().LoadFromResource (string.Empty, "output")as TextAsset;

        // Each line of the text becomes one sequence of characters; a trailing newline yields an
        // empty last sequence, and calling this twice appends duplicates.
        string[] sequences = minionFile.text.Split('\n');
        for(int i = 0, l = sequences.Length; i < l ; ++i)
        {
            BetterList<char> sequence = new BetterList<char>();
            for(int j = 0; j < sequences[i].Length; ++j)
            {
                sequence.Add(sequences[i][j]);
            }

            // Add to the list
            m_minions.Add(sequence);
        }

        D.Log("---> How many unique sequence: " + m_minions.size);
    }

    #endregion

    #region Security (Instead of using 256 bits, we would use 64 bits as string)
    public static string GetInitialHash(int sequenceId, int startTime, int costumeId)
    {
        // Concat strings and return sha1 hex string representation
        return Utilities.GetSha1Hex(string.Format("Technical hacking will make the game less fun.-{0}-{1}-{2}-{3}", AppConstants.ClientVersion, sequenceId, costumeId, startTime));
    }

    public static string GetCurrentHash(string hash, int sequenceId, int kill)
    {
        // A kill count of zero or less returns the hash unchanged. The index wraps every 1000
        // kills, so kill 1001 reads the same character as kill 1.
        if (kill > 0)
        {
            // Get RPS number
            char result = m_minions[sequenceId][(kill - 1) % 1000];

            // 64-bits ~ 16 char length
            hash = Utilities.GetSha1Hex(hash.Substring(3, 14) + "ˆøπ" + result);
        }

        return hash;
    }

    public static string GetResultHash(string hash)
    {
        // Only the first 8 bytes of the hash are used; reversing them lets ToUInt64 on a
        // little-endian machine read them as a big-endian number, e.g. a hex prefix of
        // 0000000000000001 gives "1".
        byte[] byteArray = Utilities.GetHexByteArray(hash);
        byte[] convertedArray = new byte[8];
        for (int i = 0; i < 8; ++i)
        {
            convertedArray[7 - i] = byteArray[i];
        }

        // Big endian to small endian
        return System.BitConverter.ToUInt64(convertedArray, 0).ToString();
    }
    #endregion


    public static JSONObject ProcessStart(int costumeId, bool headstart, bool extralife)
    {
        JSONObject data = new JSONObject(JSONObject.Type.OBJECT);

        // Apply headstart
        int headstartWave = 0;
        int coins = Service.Get<ProfileService>().Self.coins;
        if (headstart)
        {
            // Every entry is checked, so the last entry whose threshold (_1) is at or below
            // highestWave sets the wave.
            for (int i = 0; i < GameStatus.HeadStartStatus.size; ++i)
            {
                if (Service.Get<ProfileService>().Self.highestWave >= GameStatus.HeadStartStatus[i]._1)
                {
                    headstartWave = GameStatus.HeadStartStatus[i]._2;
                }
            }

            // Pay 50 coins when no headstart is owned
            if (Service.Get<ProfileService>().Self.headStartCount == 0)
            {
                // The 50-coin cost is only taken when the player owns no headstarts; the owned
                // counts are not changed here.
                coins -= 50;
            }
        }
        data.AddField("headStartWave", headstartWave);

        // Apply onelife
        if (extralife && Service.Get<ProfileService>().Self.lifeCount == 0)
        {
            // Pay 150 coins when no extra life is owned
            coins -= 150;
        }

        GameStatus.HasExtraLife = extralife;

        // Decide if an appearing monster is an special minion
        int specialCostumeId = 0;
        int appearPosition = 0;
        if (costumeId == 2)
        {
            // Tumbleweed
            specialCostumeId = 100;
            // The integer Range excludes its maximum, so the position falls between 35 and 45.
            appearPosition = UnityEngine.Random.Range(35, 46);
        }
        else if (costumeId == 14)
        {
            // Santa
            specialCostumeId = 101;
            appearPosition = UnityEngine.Random.Range(55, 66);
        }
        else if (costumeId == 19)
        {
            // Bee
            specialCostumeId = 102;
            appearPosition = UnityEngine.Random.Range(55, 66);
        }

        data.AddField("specialCostume", specialCostumeId);
        data.AddField("appearPosition", appearPosition);

        // Subtract coins
        Service.Get<ProfileService>().Self.coins = coins;
        Service.Get<PopupService>().Topbar.SetValueSmoothly();

        // Start
        GameStatus.CanUseVideo = true;
        GameStatus.CanUseSanta = (costumeId == GameStatus.SantaCostumeId);

        return data;
    }

    public static void ProcessEnd(int score, int wave, int coins)
    {
        if (score > Service.Get<ProfileService>().Self.highestScore)
        {
            Service.Get<ProfileService>().Self.highestScore = score;
        }
        ++Service.Get<ProfileService>().Self.totalGame;
        // Collected coins are added to the lifetime earnings only; the coin balance is not changed
        // here.
        Service.Get<ProfileService>().Self.totalEarnings += coins;

        Service.Get<ProfileService>().Self.totalScore += score;
    }
}
