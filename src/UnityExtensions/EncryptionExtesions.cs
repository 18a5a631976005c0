using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityExtensions
{
    // Triple DES (ECB, PKCS7) with the game's key, as Base64 text; useHashing takes the MD5 of the key as the cipher key
    // instead of the key's own 24 bytes.
    public static class EncryptionExtesions
    {
        private const string Key = "RPSRunner-Lanmenix-2015!";

        public static string Encrypt(this string text, bool useHashing)
        {
            byte[] data = Cipher(useHashing).EncryptEcb(Encoding.UTF8.GetBytes(text), PaddingMode.PKCS7);
            return Convert.ToBase64String(data);
        }

        public static string Decrypt(this string text, bool useHashing)
        {
            byte[] data = Cipher(useHashing).DecryptEcb(Convert.FromBase64String(text), PaddingMode.PKCS7);
            return Encoding.UTF8.GetString(data);
        }

        private static TripleDES Cipher(bool useHashing)
        {
            byte[] key = Encoding.UTF8.GetBytes(Key);
            TripleDES cipher = TripleDES.Create();
            byte[] hash = MD5.HashData(key);
            cipher.Key = useHashing ? [.. hash, .. hash[..8]] : key;   // the 16-byte hash as a two-key (K1 K2 K1) key
            return cipher;
        }
    }
}
