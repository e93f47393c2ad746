using System;
using System.Security.Cryptography;
using System.Text;

namespace GALREVAN.Framework.Common
{
    /// <summary>
    /// AES with a key hashed from the key text; the random IV leads the cipher text, all in Base64.
    /// </summary>
    public static class Encrypt
    {
        public static string EncryptText(string text, string key)
        {
            using var aes = CreateAes(key);
            var cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(text), aes.IV);
            return Convert.ToBase64String([.. aes.IV, .. cipher]);
        }

        /// <summary>
        /// Text that is not Base64 throws FormatException.
        /// </summary>
        public static string DecryptText(string text, string key)
        {
            var data = Convert.FromBase64String(text);
            using var aes = CreateAes(key);
            return Encoding.UTF8.GetString(aes.DecryptCbc(data.AsSpan(aes.IV.Length), data.AsSpan(0, aes.IV.Length)));
        }

        private static Aes CreateAes(string key)
        {
            var aes = Aes.Create();
            aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(key));
            return aes;
        }
    }
}
