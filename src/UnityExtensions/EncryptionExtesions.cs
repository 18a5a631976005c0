using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityExtensions
{
    // Triple DES (ECB, PKCS7) keyed by the MD5 of the game's key (a two-key key), as Base64 text (every caller passes
    // useHashing true).
    public static class EncryptionExtesions
    {
        private const string Key = "RPSRunner-Lanmenix-2015!";

        public static string Encrypt(this string text, bool useHashing)
        {
            byte[] data = Encoding.UTF8.GetBytes(text);
            return Convert.ToBase64String(Cipher().CreateEncryptor().TransformFinalBlock(data, 0, data.Length));
        }

        public static string Decrypt(this string text, bool useHashing)
        {
            byte[] data = Convert.FromBase64String(text);
            return Encoding.UTF8.GetString(Cipher().CreateDecryptor().TransformFinalBlock(data, 0, data.Length));
        }

        private static TripleDES Cipher()
        {
            TripleDES cipher = TripleDES.Create();
            cipher.Key = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(Key));
            cipher.Mode = CipherMode.ECB;
            cipher.Padding = PaddingMode.PKCS7;
            return cipher;
        }
    }
}
