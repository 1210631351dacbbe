using System;
using SyleRex.TG.Tools;

namespace SyleRex.TG.Core.Utils
{
    public static class RandomUtils
    {
        /// <summary>
        /// A draw in [0, 1).
        /// </summary>
        public static float Float() => RandomTool.Float();

        /// <summary>
        /// The same seed always gives the same draw in [0, 1).
        /// </summary>
        public static float FloatWithSeed(int seed) => (float)new Random(seed).NextDouble();
    }
}

namespace SyleRex.TG.Bundles.Flow
{
    public static class VersionUtils
    {
        /// <summary>
        /// Reads the leading "major[.minor[.build[.revision]]]" of a version text ("1.4.2-beta"
        /// gives 1.4.2, "3" gives 3.0). When nothing can be read, version is 0.0 and the answer false.
        /// </summary>
        public static bool TryParse(string text, out Version version)
        {
            version = new Version(0, 0);
            if (string.IsNullOrEmpty(text)) return false;
            var end = 0;
            while (end < text.Length && (char.IsDigit(text[end]) || text[end] == '.')) end++;
            var parts = text.Substring(0, end).Trim('.').Split('.');
            if (parts[0].Length == 0) return false;
            if (parts.Length == 1) parts = new[] { parts[0], "0" };
            if (parts.Length > 4) Array.Resize(ref parts, 4);
            return Version.TryParse(string.Join(".", parts), out version) || (version = new Version(0, 0)) == null;
        }
    }
}

namespace SyleRex.TG.Bundles.Config
{
    public static class EnumUtils
    {
        public static T Parse<T>(string value, bool ignoreCase) where T : struct => (T)Enum.Parse(typeof(T), value, ignoreCase);
    }
}

namespace SyleRex.TG.Bundles.Downloader
{
    using System.IO;
    using System.IO.Compression;
    using System.Text;

    public static class SHA256
    {
        /// <summary>
        /// The hash as lower-case hex.
        /// </summary>
        public static string Get(byte[] data)
        {
            using (var sha = System.Security.Cryptography.SHA256.Create())
            {
                return Convert.ToHexString(sha.ComputeHash(data)).ToLowerInvariant();
            }
        }

        public static string Get(string text) => Get(Encoding.UTF8.GetBytes(text));
    }

    public static class ZipUtils
    {
        /// <summary>
        /// The content of the single file packed in a zip archive (the "*.zip" downloads).
        /// </summary>
        public static byte[] Decompress(byte[] data)
        {
            using (var archive = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
            using (var input = archive.Entries[0].Open())
            using (var output = new MemoryStream())
            {
                input.CopyTo(output);
                return output.ToArray();
            }
        }
    }
}
