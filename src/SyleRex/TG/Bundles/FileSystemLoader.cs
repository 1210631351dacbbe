/*
 * Reads file bytes from disk and hands them to a callback, preferring an encrypted copy for JSON
 * files. A single Cryptography instance is shared by all loaders, while each loader supplies its
 * own key.
 */
using System.IO;

namespace SyleRex.TG.Bundles
{
    using UnityEngine;
    using System;
    using SyleRex.TG.Tools;

    public class FileSystemLoader : IFileSystemLoader
    {
        private const string CRYPTO_SALT = "SALT_PLACEHOLDER";
        private const string CRYPTO_VECTOR = "IV_PLACEHOLDER__";

        private static readonly Cryptography cryptography = new Cryptography(CRYPTO_SALT, CRYPTO_VECTOR);

        private readonly string encryptionKey;

        public FileSystemLoader(string encryptionKey)
        {
            this.encryptionKey = encryptionKey;
        }

        public void Load(string path, Action<byte[]> callback)
        {
            TryLoad(path, callback);
        }

        /// <summary>
        /// The callback runs in every case, with either the loaded bytes or defval. The return
        /// value tells whether the disk actually had the file.
        /// </summary>
        public bool TryLoad(string path, Action<byte[]> callback, byte[] defval = null)
        {
            var result = LoadFromDisk(path);
            callback(result ?? defval);

            return result != null;
        }

        private byte[] LoadFromDisk(string path)
        {
            // The extension check ignores case, so "Config.JSON" with "Config.JSON.enc" present
            // reads and decrypts the .enc file even when the plain file also exists. Any other
            // path is read as is, and a missing file gives null.
            if (path.ToLowerInvariant().EndsWith(".json") && File.Exists(path + ".enc"))
            {
                var encryptedData = File.ReadAllBytes(path + ".enc");
                var decryptedData = cryptography.DecryptBytes(encryptedData, this.encryptionKey);

                return decryptedData;
            }

            return !File.Exists(path) ? null : File.ReadAllBytes(path);
        }
    }
}
