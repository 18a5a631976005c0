/*
 * Holds one fury level's settings read from a JSONObject: Level, Kill and Coin are cast from float
 * to int, and IAP stays a float.
 */
using EncryptionExtesions = UnityExtensions.EncryptionExtesions;

public sealed class Fury
{
    public Fury (JSONObject fury)
    {
        Level = (int) fury ["Level"].n;
        Kill = (int) fury ["Kill"].n;
        Coin = (int) fury ["Coin"].n;
        IAP = (float) fury ["IAP"].n;
    }

    public int Level { get; private set; }
    public int Kill { get; private set; }
    public int Coin { get; private set; }
    public float IAP { get; private set; }
}
