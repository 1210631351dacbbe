/*
 * Wraps a numeric file id and converts it to and from a prefixed text form. The converter writes
 * the ToString text as a JSON string and, on reading, passes the raw string to From, which checks
 * the prefix and parses the number.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Octopus.Files
{
    /// <summary>
    /// Written as one JSON string: "FileID#" followed by the escaped id.
    /// </summary>
    [JsonConverter(typeof(FileID_JsonNetConverter))]
    public class FileID
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.files";
        public static readonly string RTTI_CLASSNAME = "FileID";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.files.FileID";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public FileID() {}
        public FileID(long id) { Id = id; }

        public long Id { get; set; }

        public override string ToString()
        {
            // EscapeDataString leaves digits and '-' unchanged, so 42 becomes "FileID#42" and -5
            // becomes "FileID#-5".
            return "FileID#" + Uri.EscapeDataString(Id.ToString());
        }

        public static FileID From(string value)
        {
            if (value == null) throw new ArgumentNullException("value");
            if (!value.StartsWith("FileID#", StringComparison.Ordinal)) throw new ArgumentException(string.Format("Expected identifier for type FileID, got {0}", value));
            // Substring(7) drops the seven-character "FileID#" prefix; splitting on ':' then
            // rejects input such as "FileID#1:2", which gives two parts.
            var parts = value.Substring(7).Split(idSplitter);
            if (parts.Length != 1) throw new ArgumentException(string.Format("Expected identifier for type FileID with 1 parts, got {0} in string {1}", parts.Length, value));
            // An empty remainder, as in "FileID#", reaches long.Parse and throws FormatException.
            return new FileID { Id = long.Parse(Uri.UnescapeDataString(parts[0])) };
        }

        private static readonly char[] idSplitter = new char[] { ':' };
    }

    public class FileID_JsonNetConverter : JsonNetConverter<FileID>
    {
        public override void WriteJson(JsonWriter writer, FileID value, JsonSerializer serializer)
        {
            writer.WriteValue(value.ToString());
        }

        public override FileID ReadJson(JsonReader reader, Type objectType, FileID existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // A null token gives a null value, which From rejects; a non-string token fails the
            // cast.
            return FileID.From((string)reader.Value);
        }
    }
}
