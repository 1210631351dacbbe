/*
 * Serializes ProcessShovelJob as a JSON object whose only property, files, holds the Files list.
 * It reads the job back by loading the object and passing that list to the constructor.
 */
using System;
using System.Collections.Generic;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Services.Common.Digger
{
    public class ProcessShovelJob_JsonNetConverter : JsonNetConverter<ProcessShovelJob>
    {
        public override void WriteJson(JsonWriter writer, ProcessShovelJob v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            // The serializer writes the list, so its settings control how the strings are written.
            writer.WritePropertyName("files"); serializer.Serialize(writer, v.Files);
            writer.WriteEndObject();
        }

        public override ProcessShovelJob ReadJson(JsonReader reader, Type objectType, ProcessShovelJob existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // The read expects a files entry; any other properties in the object are ignored.
            return new ProcessShovelJob(jo["files"].ToObject<List<string>>(serializer));
        }
    }
}
