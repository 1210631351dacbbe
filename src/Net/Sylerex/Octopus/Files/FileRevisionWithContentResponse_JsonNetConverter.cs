/*
 * Converts FileRevisionWithContentResponse to and from a JSON object with the keys revisionID,
 * mime and content. The id travels as its prefixed string.
 */
using System;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using IRT;
using IRT.Marshaller;

using Net.Sylerex.Octopus.Files;

namespace Net.Sylerex.Octopus.Files
{
    public class FileRevisionWithContentResponse_JsonNetConverter : JsonNetConverter<FileRevisionWithContentResponse>
   {
        public FileRevisionWithContentResponse_JsonNetConverter()
        {
        }

        public override void WriteJson(JsonWriter writer, FileRevisionWithContentResponse v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("revisionID");
            // For example, File 3 and Id 9 are written as "FileRevisionID#3:9".
            writer.WriteValue(v.RevisionID.ToString());
            writer.WritePropertyName("mime");
            writer.WriteValue(v.Mime);
            writer.WritePropertyName("content");
            writer.WriteValue(v.Content);
            writer.WriteEndObject();
        }

        public override FileRevisionWithContentResponse ReadJson(JsonReader reader, Type objectType, FileRevisionWithContentResponse existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            JObject obj = JObject.Load(reader);
            // All three keys are required. A malformed or missing revisionID makes
            // FileRevisionID.From throw, so the whole read fails.
            return new FileRevisionWithContentResponse(FileRevisionID.From(obj["revisionID"].Value<string>()), obj["mime"].Value<string>(), obj["content"].Value<string>());
        }
    }
}
