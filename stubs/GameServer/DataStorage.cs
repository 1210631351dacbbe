// Stands in for the game's server: the data storage the SDK downloads config, flows, experiments and game events from.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    /// <summary>
    /// Serves the files of the data folder the way the SDK asks for them, relative to the
    /// application's folder:
    /// - "cfg2/": the config bundle: "manifest.json" (also zipped, "manifest.json.zip"), "config.json" (data/config.json, with every
    ///   data/levels/region_R/level_N.plist added as the binary levels.core_path.region_R.level_N, in level order)
    ///   and the levels, each zipped as "levels/region_R/level_N.zip", and the files that the
    ///   config's own binaries name by their Location;
    /// - "&lt;kind&gt;/&lt;kind&gt;.json" (flows, experiments, events): that list file of the data folder,
    ///   or an empty list;
    /// - "&lt;folder&gt;/manifest.json" (also zipped, "manifest.json.zip", which the SDK asks for first): a
    ///   manifest of the files of that data folder, which are served as they are.
    /// </summary>
    public class DataStorage
    {
        private const string ConfigBundle = "cfg2";
        private readonly string folder;
        private readonly Dictionary<string, byte[]> config = new Dictionary<string, byte[]>();

        public DataStorage(string folder)
        {
            this.folder = Path.GetFullPath(folder);
            BuildConfig();
        }

        internal GameServer.Reply Get(string path)
        {
            if (path.StartsWith(ConfigBundle + "/", StringComparison.Ordinal))
            {
                return config.TryGetValue(path.Substring(ConfigBundle.Length + 1), out var bytes) ? GameServer.Reply.Bytes(bytes) : null;
            }
            var parts = path.Split('/');
            if (parts.Contains("..") || parts.Contains(string.Empty))
            {
                return null;
            }
            var file = Path.Combine(folder, Path.Combine(parts));
            if (parts.Length == 2 && parts[1] == parts[0] + ".json" && !File.Exists(file))
            {
                return GameServer.Reply.Bytes(Encoding.UTF8.GetBytes("[]"));
            }
            var zipped = parts[parts.Length - 1] == "manifest.json.zip";
            if ((zipped || parts[parts.Length - 1] == "manifest.json") && !File.Exists(file))
            {
                var bundle = Path.GetDirectoryName(file);
                if (!Directory.Exists(bundle))
                {
                    return null;
                }
                var files = Directory.GetFiles(bundle, "*", SearchOption.AllDirectories)
                    .ToDictionary(name => Path.GetRelativePath(bundle, name).Replace('\\', '/'), File.ReadAllBytes);
                var version = Directory.GetFiles(bundle, "*", SearchOption.AllDirectories).Max(name => new DateTimeOffset(File.GetLastWriteTimeUtc(name)).ToUnixTimeSeconds());
                var manifest = Manifest(version, files);
                return GameServer.Reply.Bytes(zipped ? Zip("manifest.json", manifest, DateTimeOffset.FromUnixTimeSeconds(version).UtcDateTime) : manifest);
            }
            return File.Exists(file) ? GameServer.Reply.Bytes(File.ReadAllBytes(file)) : null;
        }

        /// <summary>
        /// The config bundle, versioned by the "$version" of data/config.json.
        /// </summary>
        private void BuildConfig()
        {
            var configFile = Path.Combine(folder, "config.json");
            var root = File.Exists(configFile) ? (JObject)GameServer.Parse(File.ReadAllText(configFile)) : new JObject { ["$version"] = 1 };
            var version = (long)root["$version"];
            root["$updated"] = File.Exists(configFile) ? File.GetLastWriteTimeUtc(configFile) : DateTime.UtcNow;

            // A binary of data/config.json names its file of the data folder by its Location; the
            // rest of its value is filled in as for the levels.
            var fileId = 0L;
            foreach (var node in root.Descendants().OfType<JObject>().Where(node => (string)node["Type"] == "binary").ToList())
            {
                var value = (JObject)node["Value"];
                var location = (string)value["Location"];
                config[location] = File.ReadAllBytes(Path.Combine(folder, location));
                value["FileID"] = ++fileId;
                value["Name"] = ((JProperty)node.Parent).Name;
                value["Version"] = version;
                value["SHA256"] = Sha256(config[location]);
                value["DelayedDownload"] = false;
            }

            var levels = Path.Combine(folder, "levels");
            foreach (var region in Directory.Exists(levels) ? Directory.GetDirectories(levels, "region_*").OrderBy(name => name) : Enumerable.Empty<string>())
            {
                var regionName = Path.GetFileName(region);
                foreach (var level in Directory.GetFiles(region, "level_*.plist").OrderBy(name => int.Parse(Path.GetFileNameWithoutExtension(name).Substring("level_".Length))))
                {
                    var levelName = Path.GetFileNameWithoutExtension(level);
                    var location = "levels/" + regionName + "/" + levelName + ".zip";
                    var zip = Zip(Path.GetFileName(level), File.ReadAllBytes(level), File.GetLastWriteTimeUtc(level));
                    config[location] = zip;
                    Node(root, "levels", "core_path", regionName)[levelName] = new JObject
                    {
                        ["Type"] = "binary",
                        ["Value"] = new JObject
                        {
                            ["FileID"] = ++fileId,
                            ["Name"] = levelName,
                            ["Version"] = version,
                            ["Location"] = location,
                            ["SHA256"] = Sha256(zip),
                            ["DelayedDownload"] = false
                        }
                    };
                }
            }
            config["config.json"] = Encoding.UTF8.GetBytes(root.ToString(Formatting.None));
            config["manifest.json"] = Manifest(version, config);
            config["manifest.json.zip"] = Zip("manifest.json", config["manifest.json"], (DateTime)root["$updated"]);
        }

        private static JObject Node(JObject root, params string[] path)
        {
            foreach (var name in path)
            {
                if (!(root[name] is JObject child))
                {
                    root[name] = child = new JObject();
                }
                root = child;
            }
            return root;
        }

        private static byte[] Manifest(long version, Dictionary<string, byte[]> files) =>
            Encoding.UTF8.GetBytes(new JObject
            {
                ["RefVersion"] = version,
                ["Timestamp"] = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffZ"),
                ["Files"] = new JArray(files.Where(file => file.Key != "manifest.json").Select(file => new JObject
                {
                    ["Location"] = file.Key,
                    ["SHA256"] = Sha256(file.Value),
                    ["DelayedDownload"] = false
                }))
            }.ToString(Formatting.None));

        /// <summary>
        /// A zip holding the one file, stamped with the file's time so the same file gives the
        /// same bytes.
        /// </summary>
        private static byte[] Zip(string name, byte[] bytes, DateTime time)
        {
            using (var stream = new MemoryStream())
            {
                using (var archive = new ZipArchive(stream, ZipArchiveMode.Create, true))
                {
                    var entry = archive.CreateEntry(name);
                    entry.LastWriteTime = time;
                    using (var output = entry.Open())
                    {
                        output.Write(bytes, 0, bytes.Length);
                    }
                }
                return stream.ToArray();
            }
        }

        private static string Sha256(byte[] bytes) => Convert.ToHexString(SHA256.HashData(bytes)).ToLowerInvariant();
    }
}
