using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class Utilities
{
    private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    // Seconds since 1970-01-01 UTC.
    public static long CurrentTimeStamp
    {
        get { return (DateTime.UtcNow.Ticks - UnixEpoch.Ticks) / TimeSpan.TicksPerSecond; }
    }

    // True on screens narrower than 3:2 landscape (4:3 tablets), where AspectRatio makes the UI 1536 high instead of
    // 1280: the bottom edge then lies 128 lower, which is what the tutorial's highlights add.
    public static bool IsTaller
    {
        get { return (float)Screen.width / Screen.height - 3.0f / 2.0f <= -0.1f; }
    }

    public static string GetSha1Hex(string text)
    {
        byte[] hash = SHA1.Create().ComputeHash(Encoding.UTF8.GetBytes(text));
        return BitConverter.ToString(hash).Replace("-", string.Empty).ToLower();
    }

    public static byte[] GetHexByteArray(string hex)
    {
        byte[] bytes = new byte[hex.Length / 2];
        for (int i = 0; i < bytes.Length; i++)
        {
            bytes[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
        }
        return bytes;
    }

    public static DateTime ConvertFromUnixTimestamp(double timestamp)
    {
        return UnixEpoch.AddSeconds(timestamp).ToLocalTime();
    }

    // Whether the device has no network connection (Unity's internetReachability == NotReachable).
    public static bool IsNetworkNotAvailable()
    {
        return !System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable();
    }

    // The Facebook profile picture of a player.
    public static string GetImageUrl(string facebookId)
    {
        return string.Format("https://graph.facebook.com/{0}/picture?type=large", facebookId);
    }

    // Id sets kept as bits: bit i of uints[k] set means id k * bitsPerUint + i.
    public static void AppendIdsFromUints(uint[] uints, int bitsPerUint, BetterList<int> ids)
    {
        for (int k = 0; k < uints.Length; k++)
        {
            for (int i = 0; i < bitsPerUint; i++)
            {
                if ((uints[k] & (1u << i)) != 0)
                {
                    ids.Add(k * bitsPerUint + i);
                }
            }
        }
    }

    // The one id set in the bits (0 when none is).
    public static int GetIdFromUints(uint[] uints, int bitsPerUint)
    {
        BetterList<int> ids = new BetterList<int>();
        AppendIdsFromUints(uints, bitsPerUint, ids);
        return ids.size > 0 ? ids[0] : 0;
    }
}
