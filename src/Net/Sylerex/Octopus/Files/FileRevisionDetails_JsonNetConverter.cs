/*
 * Keeps the concrete class of a FileRevisionDetails in its JSON by nesting the value under the
 * class's full name. ReadJson looks only at the first property, lets
 * FileRevisionDetailsStruct.CreateInstance build an empty object for that name, has Populate fill
 * it, and then casts it back.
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
    /// Writes {"&lt;full class name&gt;": value} and builds the class registered under that name in FileRevisionDetailsStruct.
    /// </summary>
    public class FileRevisionDetails_JsonNetConverter : JsonNetConverter<FileRevisionDetails>
    {
        public override void WriteJson(JsonWriter writer, FileRevisionDetails value, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName(value.GetFullClassName());
            serializer.Serialize(writer, value);
            writer.WriteEndObject();
        }

        public override FileRevisionDetails ReadJson(JsonReader reader, Type objectType, FileRevisionDetails existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // An empty object makes First() throw; properties after the first are ignored.
            var property = JObject.Load(reader).Properties().First();
            var result = FileRevisionDetailsStruct.CreateInstance(property.Name);
            serializer.Populate(property.Value.CreateReader(), result);
            return (FileRevisionDetails)result;
        }
    }
}
