/*
 * Json.NET converter for Identity values that keeps the concrete class across a round trip by
 * resolving it through IdentityStruct on read.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace Net.Sylerex.Services.Fingerprint
{
    /// <summary>
    /// Writes {"&lt;full class name&gt;": value} and builds the class registered under that name in IdentityStruct.
    /// </summary>
    public class Identity_JsonNetConverter : JsonNetConverter<Identity>
    {
        public override void WriteJson(JsonWriter writer, Identity value, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName(value.GetFullClassName());
            serializer.Serialize(writer, value);
            writer.WriteEndObject();
        }

        public override Identity ReadJson(JsonReader reader, Type objectType, Identity existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Only the first property is read and any others are ignored; an empty object makes
            // First() throw InvalidOperationException.
            var property = JObject.Load(reader).Properties().First();
            var result = IdentityStruct.CreateInstance(property.Name);
            // Populate fills the new instance in place from the inner value, matching properties
            // by name, rather than deserializing a fresh object.
            serializer.Populate(property.Value.CreateReader(), result);
            return (Identity)result;
        }
    }
}
