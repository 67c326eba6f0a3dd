namespace Torritix.SupportAssist.Client.SecurityHelper
{
    /// <summary>
    /// Decrypts the protected settings of the client.
    /// </summary>
    public interface IEncryptionDecryption
    {
        /// <summary>
        /// Plain text of the Base64 cipher text, decrypted with the key.
        /// </summary>
        string DecryptString(string cipherText, string key);
    }
}
