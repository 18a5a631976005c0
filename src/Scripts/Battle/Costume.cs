/*
 * Reads one costume's settings from a JSONObject into properties that only this constructor sets,
 * and GameStatus keeps these objects in CostumeMap for GetCostume to return. Numbers arrive as the
 * float field n, and most are cast to int. IAP stays a float, and BGM and HandColor come from the
 * string field str.
 */
using EncryptionExtesions = UnityExtensions.EncryptionExtesions;


public sealed class Costume
{
    public Costume (JSONObject costume)
    {
        // The int casts drop any fraction toward zero, so a stored 2.9 becomes 2.
        CostumeId = (int) costume ["CostumeId"].n;
        MapId = (int) costume ["MapId"].n;
        EnemyId = (int) costume ["EnemyId"].n;
        SpecialEnemyId = (int) costume ["SpecialEnemyId"].n;
        FXId = (int) costume ["FXId"].n;
        BGM = costume ["BGM"].str;
        HandColor = costume ["HandColor"].str;
        IAP = (float) costume ["IAP"].n;
        GameMode = (int) costume ["GameMode"].n;
        FuryRequirement = (int) costume ["FuryRequirement"].n;
        FuryPlus = (int) costume ["FuryPlus"].n;
        ExtraGold = (int) costume ["ExtraGold"].n;
        Height = (int) costume ["Height"].n;
    }

    public int CostumeId { get; private set; }
    public int MapId { get; private set; }
    public int EnemyId { get; private set; }
    public int SpecialEnemyId { get; private set; }
    public int FXId { get; private set; }
    public string BGM { get; private set; }
    public string HandColor { get; private set; }
    public float IAP { get; private set; }
    public int GameMode { get; private set; }
    public int FuryRequirement { get; private set; }
    public int FuryPlus { get; private set; }
    public int ExtraGold { get; private set; }
    public int Height { get; private set; }

}
