using System;
using System.Security.Cryptography;
using System.Text;

namespace Torritix.SupportAssist.Client.SecurityHelper
{
    /// <summary>
    /// AES-256-CBC in the salted format of "openssl enc -aes-256-cbc -pbkdf2 -md sha256 -a":
    /// Base64 of "Salted__", an 8-byte salt, then the cipher text; key and IV from PBKDF2-HMAC-SHA256, 10000 rounds.
    /// </summary>
    public class EncryptionDecryption : IEncryptionDecryption
    {
        private const int SaltStart = 8;
        private const int CipherStart = 16;
        private const int Iterations = 10000;
        private const int KeySize = 32;
        private const int IvSize = 16;

        /// <summary>
        /// Plain text of the Base64 cipher text, decrypted with the key.
        /// </summary>
        public string DecryptString(string cipherText, string key)
        {
            var data = Convert.FromBase64String(cipherText);
            var keyAndIv = Rfc2898DeriveBytes.Pbkdf2(key, data[SaltStart..CipherStart], Iterations, HashAlgorithmName.SHA256, KeySize + IvSize);
            using var aes = Aes.Create();
            aes.Key = keyAndIv[..KeySize];
            return Encoding.UTF8.GetString(aes.DecryptCbc(data[CipherStart..], keyAndIv[KeySize..]));
        }
    }
}
