/*
 * Writes any BaseFailure as a single-key object named after its runtime full class name, and reads
 * it back by creating the class registered under that name. A BaseFailureStruct, for example,
 * becomes {"net.sylerex.octopus.common.BaseFailure.Struct": {"code": ..., "message": ...}}.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace Net.Sylerex.Octopus.Common
{
    /// <summary>
    /// Writes {"&lt;full class name&gt;": value} and builds the class registered under that name in BaseFailureStruct.
    /// </summary>
    public class BaseFailure_JsonNetConverter : JsonNetConverter<BaseFailure>
    {
        public override void WriteJson(JsonWriter writer, BaseFailure value, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName(value.GetFullClassName());
            // The serializer writes the instance according to its runtime type, as the value of
            // the tag.
            serializer.Serialize(writer, value);
            writer.WriteEndObject();
        }

        public override BaseFailure ReadJson(JsonReader reader, Type objectType, BaseFailure existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // The first property is treated as the tag. An empty object makes First throw
            // InvalidOperationException, and any later properties are ignored.
            var property = JObject.Load(reader).Properties().First();
            var result = BaseFailureStruct.CreateInstance(property.Name);
            // Populate fills the default-constructed instance from the inner object under the tag.
            serializer.Populate(property.Value.CreateReader(), result);
            return (BaseFailure)result;
        }
    }
}
