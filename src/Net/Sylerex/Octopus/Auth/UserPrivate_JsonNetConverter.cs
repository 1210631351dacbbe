/*
 * Writes any UserPrivate as a single-key object tagged with its runtime full class name, and reads
 * that shape back as the class registered under the tag. For example, a UserFull becomes
 * {"net.sylerex.octopus.auth.UserFull": {...}}.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace Net.Sylerex.Octopus.Auth
{
    /// <summary>
    /// Writes {"&lt;full class name&gt;": value} and builds the class registered under that name in UserPrivateStruct.
    /// </summary>
    public class UserPrivate_JsonNetConverter : JsonNetConverter<UserPrivate>
    {
        public override void WriteJson(JsonWriter writer, UserPrivate value, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName(value.GetFullClassName());
            // The inner value is the instance itself, serialized by the serializer according to
            // its runtime type.
            serializer.Serialize(writer, value);
            writer.WriteEndObject();
        }

        public override UserPrivate ReadJson(JsonReader reader, Type objectType, UserPrivate existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Only the first property counts: an empty object makes First throw
            // InvalidOperationException, and any later properties are ignored.
            var property = JObject.Load(reader).Properties().First();
            var result = UserPrivateStruct.CreateInstance(property.Name);
            // CreateInstance returns a default-constructed object, and Populate then fills its
            // properties from the inner JSON object.
            serializer.Populate(property.Value.CreateReader(), result);
            return (UserPrivate)result;
        }
    }
}
