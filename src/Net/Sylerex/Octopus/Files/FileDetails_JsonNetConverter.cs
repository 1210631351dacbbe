/*
 * Lets FileDetails values of different classes share one JSON slot. The key written by WriteJson
 * is the only thing ReadJson uses to choose which class to build, before Populate copies the inner
 * value into that class.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Net.Sylerex.Octopus.Common;
using System.Linq;

namespace Net.Sylerex.Octopus.Files
{
    /// <summary>
    /// Writes {"&lt;full class name&gt;": value} and builds the class registered under that name in FileDetailsStruct.
    /// </summary>
    public class FileDetails_JsonNetConverter : JsonNetConverter<FileDetails>
    {
        public override void WriteJson(JsonWriter writer, FileDetails value, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName(value.GetFullClassName());
            serializer.Serialize(writer, value);
            writer.WriteEndObject();
        }

        public override FileDetails ReadJson(JsonReader reader, Type objectType, FileDetails existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var property = JObject.Load(reader).Properties().First();
            // For example, a key of "net.sylerex.octopus.files.FileDetails.Struct" yields a new
            // FileDetailsStruct, while an unregistered key throws "Unknown class name".
            var result = FileDetailsStruct.CreateInstance(property.Name);
            serializer.Populate(property.Value.CreateReader(), result);
            return (FileDetails)result;
        }
    }
}
