using System;
using System.Security.Cryptography;
using System.Text;

namespace SyleRex.TG.Tools
{
    /// <summary>
    /// AES encryption of the SDK's files. The key is derived from the caller's key and the salt;
    /// the vector is the IV. Text in, Base64 out.
    /// </summary>
    public class Cryptography
    {
        private readonly byte[] salt;
        private readonly byte[] vector;

        public Cryptography(string salt, string vector)
        {
            this.salt = Encoding.UTF8.GetBytes(salt);
            this.vector = Encoding.UTF8.GetBytes(vector);
        }

        public string Encrypt(string text, string key)
        {
            using (var aes = Create(key))
            {
                var plain = Encoding.UTF8.GetBytes(text);
                return Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length));
            }
        }

        public string Decrypt(string text, string key)
        {
            using (var aes = Create(key))
            {
                var cipher = Convert.FromBase64String(text);
                return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(cipher, 0, cipher.Length));
            }
        }

        private Aes Create(string key)
        {
            var aes = Aes.Create();
            aes.Key = Rfc2898DeriveBytes.Pbkdf2(key, salt, 1000, HashAlgorithmName.SHA256, 32);
            aes.IV = vector;
            return aes;
        }
    }
}
