/*
 * Converts FileRevisionDetailsStruct to and from a flat JSON object with the keys comment, size,
 * sha256 and version. Writing always emits all four keys, and reading expects all four.
 */
using System;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using IRT;
using IRT.Marshaller;

using Net.Sylerex.Octopus.Files;

namespace Net.Sylerex.Octopus.Files
{
    public class FileRevisionDetailsStruct_JsonNetConverter : JsonNetConverter<FileRevisionDetailsStruct>
   {
        public FileRevisionDetailsStruct_JsonNetConverter()
        {
        }

        public override void WriteJson(JsonWriter writer, FileRevisionDetailsStruct v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("comment");
            // A null Comment or Sha256 is written as JSON null.
            writer.WriteValue(v.Comment);
            writer.WritePropertyName("size");
            writer.WriteValue(v.Size);
            writer.WritePropertyName("sha256");
            writer.WriteValue(v.Sha256);
            writer.WritePropertyName("version");
            writer.WriteValue(v.Version);
            writer.WriteEndObject();
        }

        public override FileRevisionDetailsStruct ReadJson(JsonReader reader, Type objectType, FileRevisionDetailsStruct existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            JObject obj = JObject.Load(reader);
            // No key is optional: each of the four is read directly. Size must fit in an int and
            // version in a long, or the conversion fails.
            return new FileRevisionDetailsStruct(obj["comment"].Value<string>(), obj["size"].Value<int>(), obj["sha256"].Value<string>(), obj["version"].Value<long>());
        }
    }
}
