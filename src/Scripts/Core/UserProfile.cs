// A player's profile: the own one (ProfileService.Self, kept in PlayerPrefs "playerProfile" as ToJson's text) and
// the friends' ones.
public class UserProfile
{
    // Runs that a trial costume lasts.
    private const int TrialRuns = 3;

    public ulong userId;
    public string code;
    public string name;
    public string facebookName;
    public string facebookId;
    public int rank;
    public int highestScore;
    public int highestWave;
    public int lastActiveTime;
    public int totalGame;
    public int totalScore;
    public int totalEarnings;
    public int coins;
    public int furyLevel;
    public int trialId;
    public int trialRunned;
    public int friendInvited;
    public int lifeCount;
    public int headStartCount;
    public int vaultProgress;
    public int selectedCostumeId;
    public int nextFreeGiftTime;
    public int freeGiftCount;
    public bool overtakenNoti;
    public bool hasRunned;
    public BetterList<int> unlockedCostumes = new BetterList<int>();
    public long lastUpdate;

    // A new player: costume 1 selected and unlocked, Fury level 1.
    public static UserProfile Empty()
    {
        UserProfile profile = new UserProfile
        {
            code = string.Empty,
            name = string.Empty,
            facebookName = string.Empty,
            facebookId = string.Empty,
            furyLevel = 1,
            selectedCostumeId = 1,
        };
        profile.unlockedCostumes.Add(1);
        return profile;
    }

    public JSONObject ToJson()
    {
        JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
        json.AddField("userId", userId);
        json.AddField("code", code);
        json.AddField("name", name);
        json.AddField("facebookName", facebookName);
        json.AddField("facebookId", facebookId);
        json.AddField("rank", rank);
        json.AddField("highestScore", highestScore);
        json.AddField("highestWave", highestWave);
        json.AddField("lastActiveTime", lastActiveTime);
        json.AddField("totalGame", totalGame);
        json.AddField("totalScore", totalScore);
        json.AddField("totalEarnings", totalEarnings);
        json.AddField("coins", coins);
        json.AddField("furyLevel", furyLevel);
        json.AddField("trialId", trialId);
        json.AddField("trialRunned", trialRunned);
        json.AddField("friendInvited", friendInvited);
        json.AddField("lifeCount", lifeCount);
        json.AddField("headStartCount", headStartCount);
        json.AddField("vaultProgress", vaultProgress);
        json.AddField("selectedCostumeId", selectedCostumeId);
        json.AddField("nextFreeGiftTime", nextFreeGiftTime);
        json.AddField("freeGiftCount", freeGiftCount);
        json.AddField("overtakenNoti", overtakenNoti);
        json.AddField("hasRunned", hasRunned);
        json.AddField("lastUpdate", lastUpdate);
        JSONObject costumes = new JSONObject(JSONObject.Type.ARRAY);
        foreach (int id in unlockedCostumes)
        {
            costumes.Add(new JSONObject(id.ToString()));
        }
        json.AddField("unlockedCostumes", costumes);
        return json;
    }

    public void FromJson(JSONObject json)
    {
        userId = json["userId"].u;
        code = json["code"].str;
        name = json["name"].str;
        facebookName = json["facebookName"].str;
        facebookId = json["facebookId"].str;
        rank = (int)json["rank"].n;
        highestScore = (int)json["highestScore"].n;
        highestWave = (int)json["highestWave"].n;
        lastActiveTime = (int)json["lastActiveTime"].n;
        totalGame = (int)json["totalGame"].n;
        totalScore = (int)json["totalScore"].n;
        totalEarnings = (int)json["totalEarnings"].n;
        coins = (int)json["coins"].n;
        furyLevel = (int)json["furyLevel"].n;
        trialId = (int)json["trialId"].n;
        trialRunned = (int)json["trialRunned"].n;
        friendInvited = (int)json["friendInvited"].n;
        lifeCount = (int)json["lifeCount"].n;
        headStartCount = (int)json["headStartCount"].n;
        vaultProgress = (int)json["vaultProgress"].n;
        selectedCostumeId = (int)json["selectedCostumeId"].n;
        nextFreeGiftTime = (int)json["nextFreeGiftTime"].n;
        freeGiftCount = (int)json["freeGiftCount"].n;
        overtakenNoti = json["overtakenNoti"].b;
        hasRunned = json["hasRunned"].b;
        unlockedCostumes = new BetterList<int>();
        foreach (JSONObject id in json["unlockedCostumes"].list)
        {
            unlockedCostumes.Add((int)id.n);
        }
        lastUpdate = json["lastUpdate"].i;
    }

    // The costume the player runs with: the trial costume while a trial lasts, else the selected one.
    public int GetCostumeId()
    {
        return IsInTrial() ? trialId : selectedCostumeId;
    }

    public string GetName()
    {
        return string.IsNullOrEmpty(facebookName) ? name : facebookName;
    }

    public bool IsInTrial()
    {
        return trialId != 0 && trialRunned < TrialRuns;
    }

    // Counts one run of the trial costume.
    public void UseTrial()
    {
        trialRunned++;
    }

    public void InvalidTrial()
    {
        trialId = 0;
        trialRunned = 0;
    }
}
