/*
 * Carries six descriptor fields of a binary file and converts them to and from JSON by hand. The
 * converter writes and reads the same six keys, so an object written by WriteJson reads back
 * unchanged. Two keys, "FileID" and "SHA256", are spelled differently from the field names.
 * Reading keeps defaults for missing keys, so a partial object still produces a BinaryInfo.
 */
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SyleRex.TG.Tools;

namespace SyleRex.TG.Bundles.Config
{
    public class BinaryInfoConverter: JsonNetConverter<BinaryInfo>
    {
        /// <summary>
        /// Writes a flat object whose key order follows the calls below. The keys must match the
        /// ones ReadJson looks up, e.g. "FileID" rather than the field name FileId.
        /// </summary>
        public override void WriteJson(JsonWriter writer, BinaryInfo value, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("FileID");
            writer.WriteValue(value.FileId);
            writer.WritePropertyName(nameof(BinaryInfo.Name));
            writer.WriteValue(value.Name);
            writer.WritePropertyName(nameof(BinaryInfo.Version));
            writer.WriteValue(value.Version);
            writer.WritePropertyName(nameof(BinaryInfo.Location));
            writer.WriteValue(value.Location);
            writer.WritePropertyName("SHA256");
            writer.WriteValue(value.Sha256);
            writer.WritePropertyName(nameof(BinaryInfo.DelayedDownload));
            writer.WriteValue(value.DelayedDownload);
            writer.WriteEndObject();
        }

        public override BinaryInfo ReadJson(JsonReader reader, System.Type objectType, BinaryInfo existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // A JSON null yields a null BinaryInfo instead of an empty one.
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }
            // Loads the whole object so keys can be looked up in any order. The lookups are
            // case-sensitive, so "FileId" or "sha256" would not match.
            var obj = JObject.Load(reader);
            
            // Each field starts at its default (0, null or false) and is replaced only when its
            // key is present; e.g. {"Name":"a"} gives FileId 0, Version 0, Location null and
            // DelayedDownload false.
            long fileId = 0;
            var fileIdToken = obj["FileID"];
            if (fileIdToken != null)
            {
                fileId = (long)fileIdToken;
            }         
            string name = null;
            var nameToken = obj[nameof(BinaryInfo.Name)];
            if (nameToken != null)
            {
                name = (string)nameToken;
            }
            
            long version = 0;
            var versionToken = obj[nameof(BinaryInfo.Version)];
            if (versionToken != null)
            {
                version = (long)versionToken;
            }
            
            string location = null;
            var locationToken = obj[nameof(BinaryInfo.Location)];
            if (locationToken != null)
            {
                location = (string)locationToken;
            }
            
            string sha = null;
            var shaToken = obj["SHA256"];
            if (shaToken != null)
            {
                sha = (string)shaToken;
            }

            var delayedDownload = false;
            var dshaToken = obj[nameof(BinaryInfo.DelayedDownload)];
            if (dshaToken != null)
            {
                delayedDownload = (bool)dshaToken;
            }

            return new BinaryInfo(fileId: fileId, name: name, version: version, location: location, sha256: sha,
                delayedDownload: delayedDownload);
        }
    }
    
    /// <summary>
    /// The attribute makes Json.NET use BinaryInfoConverter wherever a BinaryInfo is serialized
    /// with default settings, including the JToken.FromObject and ToObject calls in the config
    /// classes.
    /// </summary>
    [JsonConverter(typeof(BinaryInfoConverter))]
    public class BinaryInfo
    {
        public long FileId;
        public long Version;
        public string Name;
        public bool DelayedDownload;
        public string Location;
        public string Sha256;

        public BinaryInfo()
        {
        }
        /// <summary>
        /// DelayedDownload defaults to false, matching ReadJson's default when that key is absent.
        /// </summary>
        public BinaryInfo(long fileId, string name, long version, string location, string sha256, bool delayedDownload = false)
        {
            FileId = fileId;
            Name = name;
            Version = version;
            Location = location;
            Sha256 = sha256;
            DelayedDownload = delayedDownload;
        }
    }
}
