/*
 * Defines a file revision identified by a FileRevisionID and maps it to {"id": …}. Both methods
 * pass the id through the serializer, so the id's JSON form is decided by how that serializer
 * handles FileRevisionID, not by this converter.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Octopus.Files
{
    [JsonConverter(typeof(FileRevision_JsonNetConverter))]
    public class FileRevision
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.files";
        public static readonly string RTTI_CLASSNAME = "FileRevision";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.files.FileRevision";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public FileRevision() {}
        public FileRevision(FileRevisionID id) { Id = id; }

        public FileRevisionID Id { get; set; }
    }

    public class FileRevision_JsonNetConverter : JsonNetConverter<FileRevision>
    {
        public override void WriteJson(JsonWriter writer, FileRevision v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            // The id's serialized form becomes the value of "id" directly.
            writer.WritePropertyName("id"); serializer.Serialize(writer, v.Id);
            writer.WriteEndObject();
        }

        public override FileRevision ReadJson(JsonReader reader, Type objectType, FileRevision existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // The id is built with the same serializer, which keeps its settings and converters;
            // the result is stored unchanged.
            return new FileRevision(jo["id"].ToObject<FileRevisionID>(serializer));
        }
    }
}
