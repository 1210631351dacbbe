/*
 * Wraps each BaseSuccess in a one-key JSON object keyed by its full class name, so that ReadJson
 * can rebuild the matching subtype. The key picks an empty instance from
 * BaseSuccessStruct.CreateInstance, and Populate then fills it.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace Net.Sylerex.Octopus.Common
{
    /// <summary>
    /// Writes {"&lt;full class name&gt;": value} and builds the class registered under that name in BaseSuccessStruct.
    /// </summary>
    public class BaseSuccess_JsonNetConverter : JsonNetConverter<BaseSuccess>
    {
        public override void WriteJson(JsonWriter writer, BaseSuccess value, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName(value.GetFullClassName());
            serializer.Serialize(writer, value);
            writer.WriteEndObject();
        }

        public override BaseSuccess ReadJson(JsonReader reader, Type objectType, BaseSuccess existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Only the first property counts: an empty object makes First() throw, and any later
            // properties are ignored.
            var property = JObject.Load(reader).Properties().First();
            var result = BaseSuccessStruct.CreateInstance(property.Name);
            serializer.Populate(property.Value.CreateReader(), result);
            return (BaseSuccess)result;
        }
    }
}
