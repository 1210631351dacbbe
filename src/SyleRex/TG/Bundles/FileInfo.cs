using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SyleRex.TG.Bundles.Downloader;
using SyleRex.TG.Core;
using SyleRex.TG.Json;
using SyleRex.TG.Mediator.Controller;
using SyleRex.TG.Tools;
using UnityEngine;

namespace SyleRex.TG.Bundles
{
    /// <summary>
    /// A content file of the storage: where it lives (relative to the persistent data folder),
    /// its download state and hashes, and the bundles that use it.
    /// </summary>
    [Serializable]
    public class FileInfo : IFileStatus
    {
        public string Location;
        public string RelativePath;
        public string LocalHash;
        public string ServerHash;
        public DownloadStatus Status;
        public long ReadySize;
        public long TotalSize;
        public List<ReferenceFile> References = new List<ReferenceFile>();

        public FileInfo() { }

        public FileInfo(string location, string relativePath, string localHash, string serverHash, ReferenceFile reference, bool ready = false, long size = 0)
        {
            Location = location;
            RelativePath = relativePath;
            LocalHash = localHash;
            ServerHash = serverHash;
            References.Add(reference);
            Status = ready ? DownloadStatus.Ready : DownloadStatus.NotDownloaded;
            ReadySize = TotalSize = ready ? size : 0;
        }

        [JsonIgnore]
        public string AbsolutePath => StringUtils.CombinePath(TGFilesPaths.PersistentDataPath, RelativePath);

        [JsonIgnore]
        public bool HaveReferences => References.Count > 0;

        /// <summary>
        /// False when the reference was there already.
        /// </summary>
        public bool AddReference(ReferenceFile reference)
        {
            if (References.Contains(reference)) return false;
            References.Add(reference);
            return true;
        }

        public bool RemoveReference(ReferenceFile reference) => References.Remove(reference);

        public string GetRelativePath() => RelativePath;

        public long GetTotalBytes() => TotalSize;

        public long GetReadyBytes() => ReadySize;

        public DownloadStatus GetDownloadStatus() => Status;
    }

    /// <summary>
    /// The state of the file storage: every file by location, and those being downloaded.
    /// </summary>
    public class FileStorageState : BaseControllerState
    {
        public Dictionary<string, FileInfo> Files = new Dictionary<string, FileInfo>();
        public HashSet<string> FilesBeingDownloaded = new HashSet<string>();
    }

    /// <summary>
    /// A file shipped with the game: always ready.
    /// </summary>
    public class BundledFileInfo : IFileStatus
    {
        private readonly long size;

        public BundledFileInfo(long size)
        {
            this.size = size;
        }

        public string GetRelativePath() => null;

        public long GetTotalBytes() => size;

        public long GetReadyBytes() => size;

        public DownloadStatus GetDownloadStatus() => DownloadStatus.Ready;
    }

    /// <summary>
    /// A package of files shipped in the resources: location -> bytes.
    /// </summary>
    public class ConfigFilesPackage
    {
        public Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
    }

    /// <summary>
    /// A text resource of the SDK (default config, game events, file packages).
    /// </summary>
    public class TextScriptableObject : ScriptableObject
    {
        [SerializeField] private string text;

        public string GetText() => text;

        public void SetText(string value) => text = value;

        /// <summary>
        /// The text read as JSON of T; null when it is not.
        /// </summary>
        public T GetObject<T>() where T : class
        {
            try { return JsonDotNetSerializer.Instance.Deserialize<T>(text); }
            catch (Exception) { return null; }
        }
    }

    /// <summary>
    /// Hashes local copies of downloaded files with the algorithm of the settings (none, SHA-256,
    /// MD5, CRC-32, HMAC keyed by the app id, or the game's own).
    /// </summary>
    public class HashController
    {
        private readonly Mediator.Hash.AvaliableHashAlgorithm algorithm = BaseController.settings.Bundles.Hashing.Algorithm;

        public bool HashEnabled => algorithm != Mediator.Hash.AvaliableHashAlgorithm.None &&
                                   (algorithm != Mediator.Hash.AvaliableHashAlgorithm.Custom || TGConfig.CustomHashAlgorithm != null);

        public string Compute(byte[] data, string path)
        {
            switch (algorithm)
            {
                case Mediator.Hash.AvaliableHashAlgorithm.SHA256: return Downloader.SHA256.Get(data);
                case Mediator.Hash.AvaliableHashAlgorithm.MD5: return Convert.ToHexString(System.Security.Cryptography.MD5.HashData(data)).ToLowerInvariant();
                case Mediator.Hash.AvaliableHashAlgorithm.CRC: return Crc32(data).ToString("x8");
                case Mediator.Hash.AvaliableHashAlgorithm.HMAC:
                    return Convert.ToHexString(System.Security.Cryptography.HMACSHA256.HashData(System.Text.Encoding.UTF8.GetBytes(BaseController.settings.AppIdString), data)).ToLowerInvariant();
                case Mediator.Hash.AvaliableHashAlgorithm.Custom: return TGConfig.CustomHashAlgorithm.Compute(data, path);
                default: return string.Empty;
            }
        }

        private static uint Crc32(byte[] data)
        {
            var crc = 0xFFFFFFFFu;
            foreach (var b in data)
            {
                crc ^= b;
                for (var bit = 0; bit < 8; bit++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return ~crc;
        }
    }
}

namespace SyleRex.TG.Mediator.Hash
{
    /// <summary>
    /// A hash of the game's own for local files.
    /// </summary>
    public abstract class TGBaseHashAlgorithm
    {
        public abstract string Compute(byte[] data, string path);
    }
}

namespace SyleRex.TG.Bundles.Downloader
{
    /// <summary>
    /// A file of a bundle's manifest: where it is, its hash, and its zipped form if any.
    /// </summary>
    [JsonConverter(typeof(ManifestFileConverter))]
    public class ManifestFile
    {
        public string Location;
        public string Name;
        public string Sha256;
        public string ZipLocation;
        public string ZipSha256;
        public bool DelayedDownload;

        public ManifestFile() { }

        public ManifestFile(string location, string sha256, string zipLocation, string zipSha256, bool delayedDownload)
        {
            Location = location;
            Name = location;
            Sha256 = sha256;
            ZipLocation = zipLocation;
            ZipSha256 = zipSha256;
            DelayedDownload = delayedDownload;
        }
    }

    /// <summary>
    /// A bundle's manifest ("manifest.json"): its version and files.
    /// </summary>
    [JsonConverter(typeof(BundleManifestConverter))]
    public class BundleManifest
    {
        public long RefVersion;
        public string Timestamp;
        public string FingerprintID;
        public List<ManifestFile> Files = new List<ManifestFile>();

        public BundleManifest() { }

        public BundleManifest(long version, string timestamp, List<ManifestFile> files)
        {
            RefVersion = version;
            Timestamp = timestamp;
            Files = files;
        }

        public long Version => RefVersion;

        /// <summary>
        /// The files by location.
        /// </summary>
        public Dictionary<string, ManifestFile> FilesDictionary
        {
            get
            {
                var result = new Dictionary<string, ManifestFile>();
                foreach (var file in Files) result[file.Location] = file;
                return result;
            }
        }

        public void AddRange(IEnumerable<ManifestFile> files) => Files.AddRange(files);
    }
}
