/*
 * Writes and reads FileRevisionUpload as a JSON object. The file id is stored as its string form,
 * mime as plain text, and both details values as single-key objects named by their class.
 */
using System;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using IRT;
using IRT.Marshaller;

using Net.Sylerex.Octopus.Files;

namespace Net.Sylerex.Octopus.Files
{
    public class FileRevisionUpload_JsonNetConverter : JsonNetConverter<FileRevisionUpload>
   {
        public FileRevisionUpload_JsonNetConverter()
        {
        }

        public override void WriteJson(JsonWriter writer, FileRevisionUpload v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            if(v.File != null)
            {
                writer.WritePropertyName("file");
                // The file id is written through its string form and parsed back with FileID.From.
                writer.WriteValue(v.File.ToString());
            }
            writer.WritePropertyName("mime");
            writer.WriteValue(v.Mime);
            writer.WritePropertyName("fileDetails");
            // Polymorphic values are wrapped as an object with one key, the full class name. For
            // example, {"net.sylerex.octopus.files.FileRevisionDetails.Struct": {...}}.
            writer.WriteStartObject();
            writer.WritePropertyName(v.FileDetails.GetFullClassName());
            // The inner object is written by the serializer itself, so the concrete type's own
            // converter, such as FileRevisionDetailsStruct_JsonNetConverter, produces the body.
            serializer.Serialize(writer, v.FileDetails);
            writer.WriteEndObject();
            writer.WritePropertyName("revisionDetails");
            writer.WriteStartObject();
            writer.WritePropertyName(v.RevisionDetails.GetFullClassName());
            serializer.Serialize(writer, v.RevisionDetails);
            writer.WriteEndObject();
            writer.WriteEndObject();
        }

        public override FileRevisionUpload ReadJson(JsonReader reader, Type objectType, FileRevisionUpload existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            JObject obj = JObject.Load(reader);
            FileID _file = null;
            // The check covers both an absent key and an explicit JSON null.
            if(obj["file"] != null && obj["file"].Type != JTokenType.Null)
            {
                _file = FileID.From(obj["file"].Value<string>());
            }
            // Each wrapped details object is passed back to the serializer typed as its interface,
            // so reading depends on how that serializer handles FileDetails and
            // FileRevisionDetails. The mime, fileDetails and revisionDetails keys are required.
            return new FileRevisionUpload(_file, obj["mime"].Value<string>(), serializer.Deserialize<FileDetails>(obj["fileDetails"].CreateReader()), serializer.Deserialize<FileRevisionDetails>(obj["revisionDetails"].CreateReader()));
        }
    }
}
