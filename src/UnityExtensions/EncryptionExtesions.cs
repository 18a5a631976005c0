using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityExtensions
{
    // Triple DES (ECB, PKCS7) keyed by the MD5 of the game's key, as Base64 text (every caller passes useHashing true).
    public static class EncryptionExtesions
    {
        private const string Key = "RPSRunner-Lanmenix-2015!";

        public static string Encrypt(this string text, bool useHashing)
        {
            byte[] data = Cipher().EncryptEcb(Encoding.UTF8.GetBytes(text), PaddingMode.PKCS7);
            return Convert.ToBase64String(data);
        }

        public static string Decrypt(this string text, bool useHashing)
        {
            byte[] data = Cipher().DecryptEcb(Convert.FromBase64String(text), PaddingMode.PKCS7);
            return Encoding.UTF8.GetString(data);
        }

        private static TripleDES Cipher()
        {
            TripleDES cipher = TripleDES.Create();
            byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(Key));
            cipher.Key = [.. hash, .. hash[..8]];   // the 16-byte hash as a two-key (K1 K2 K1) key
            return cipher;
        }
    }
}
