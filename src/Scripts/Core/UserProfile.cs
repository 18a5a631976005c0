/*
 * Holds one player's profile as public fields and converts it to and from JSON by reflection:
 * ToJson and FromJson walk every public field under its own name, with unlockedCostumes as an
 * array of ids. Empty gives a new player's starting values. The trial methods count runs of a
 * trial costume against TrialRuns, which lets GetCostumeId choose between trialId and
 * selectedCostumeId.
 */
using System;
using System.Reflection;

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
    /// <summary>
    /// This is the only BetterList&lt;int&gt; field, so ToJson and FromJson handle that type by
    /// using this field directly rather than the reflected value.
    /// </summary>
    public BetterList<int> unlockedCostumes = new BetterList<int>();
    public long lastUpdate;

    // A new player: costume 1 selected and unlocked, Fury level 1.
    public static UserProfile Empty()
    {
        UserProfile profile = new UserProfile();
        profile.code = string.Empty;
        profile.name = string.Empty;
        profile.facebookName = string.Empty;
        profile.facebookId = string.Empty;
        profile.furyLevel = 1;
        profile.selectedCostumeId = 1;
        profile.unlockedCostumes.Add(1);
        return profile;
    }

    // Every field under its own name (unlockedCostumes as an array of ids).
    public JSONObject ToJson()
    {
        JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
        foreach (FieldInfo field in typeof(UserProfile).GetFields())
        {
            object value = field.GetValue(this);
            // ints and the long lastUpdate fall through to the last branch and are written as
            // Int64.
            if (field.FieldType == typeof(BetterList<int>))
            {
                JSONObject ids = new JSONObject(JSONObject.Type.ARRAY);
                foreach (int id in unlockedCostumes)
                    ids.Add(id);
                json.AddField(field.Name, ids);
            }
            else if (field.FieldType == typeof(string))
                json.AddField(field.Name, (string)value);
            else if (field.FieldType == typeof(bool))
                json.AddField(field.Name, (bool)value);
            else if (field.FieldType == typeof(ulong))
                json.AddField(field.Name, (ulong)value);
            else
                json.AddField(field.Name, Convert.ToInt64(value));
        }
        return json;
    }

    /// <summary>
    /// Mirrors ToJson, reading each field by name; numbers come back from value.n and are converted
    /// to the field's own type with Convert.ChangeType.
    /// </summary>
    public void FromJson(JSONObject json)
    {
        foreach (FieldInfo field in typeof(UserProfile).GetFields())
        {
            JSONObject value = json[field.Name];
            if (field.FieldType == typeof(BetterList<int>))
            {
                // The list is replaced rather than appended to, so ids already in it do not carry
                // over.
                unlockedCostumes = new BetterList<int>();
                foreach (JSONObject id in value.list)
                    unlockedCostumes.Add((int)id.n);
            }
            else if (field.FieldType == typeof(string))
                field.SetValue(this, value.str);
            else if (field.FieldType == typeof(bool))
                field.SetValue(this, value.b);
            else if (field.FieldType == typeof(ulong))
                field.SetValue(this, value.u);
            else
                field.SetValue(this, Convert.ChangeType(value.n, field.FieldType));
        }
    }

    // The costume the player runs with: the trial costume while a trial lasts, else the selected one.
    public int GetCostumeId()
    {
        return IsInTrial() ? trialId : selectedCostumeId;
    }

    public string GetName()
    {
        // A non-empty facebookName wins, and name is the fallback.
        return string.IsNullOrEmpty(facebookName) ? name : facebookName;
    }

    public bool IsInTrial()
    {
        // Example: with trialId 5, the trial lasts while trialRunned is 0, 1 or 2; after three
        // UseTrial calls it is 3, and the selected costume is used again. A trialId of 0 means
        // there is no trial.
        return trialId != 0 && trialRunned < TrialRuns;
    }

    public void UseTrial()
    {
        trialRunned++;
    }

    public void InvalidTrial()
    {
        // Resetting both ends the trial at once and lets a later trial count from zero.
        trialId = 0;
        trialRunned = 0;
    }
}
