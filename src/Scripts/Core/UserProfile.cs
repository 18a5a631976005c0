using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;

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

    // Every field under its own name (unlockedCostumes as an array of ids).
    public JSONObject ToJson()
    {
        Dictionary<string, object> fields = new Dictionary<string, object>();
        foreach (FieldInfo field in typeof(UserProfile).GetFields())
        {
            object value = field.GetValue(this);
            fields[field.Name] = value is BetterList<int> ids ? ids.ToArray() : value;
        }
        return new JSONObject(JsonSerializer.Serialize(fields));
    }

    public void FromJson(JSONObject json)
    {
        foreach (FieldInfo field in typeof(UserProfile).GetFields())
        {
            string value = json[field.Name].ToString();
            if (field.FieldType == typeof(BetterList<int>))
            {
                unlockedCostumes = new BetterList<int>();
                foreach (int id in JsonSerializer.Deserialize<int[]>(value))
                {
                    unlockedCostumes.Add(id);
                }
            }
            else
            {
                field.SetValue(this, JsonSerializer.Deserialize(value, field.FieldType));
            }
        }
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
