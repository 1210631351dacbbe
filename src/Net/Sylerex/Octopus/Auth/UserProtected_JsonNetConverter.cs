/*
 * Wraps any UserProtected in an object whose single key is its runtime full class name, and
 * reverses the wrapping on read by building the class registered under that key. A UserCreateData,
 * for example, becomes {"net.sylerex.octopus.auth.UserCreateData": {...}}.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace Net.Sylerex.Octopus.Auth
{
    /// <summary>
    /// Writes {"&lt;full class name&gt;": value} and builds the class registered under that name in UserProtectedStruct.
    /// </summary>
    public class UserProtected_JsonNetConverter : JsonNetConverter<UserProtected>
    {
        public override void WriteJson(JsonWriter writer, UserProtected value, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName(value.GetFullClassName());
            // The value is written by the serializer according to its runtime type, inside the tag
            // written just before it.
            serializer.Serialize(writer, value);
            writer.WriteEndObject();
        }

        public override UserProtected ReadJson(JsonReader reader, Type objectType, UserProtected existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // The first property is taken as the tag. An empty object throws
            // InvalidOperationException, and any extra properties are skipped.
            var property = JObject.Load(reader).Properties().First();
            var result = UserProtectedStruct.CreateInstance(property.Name);
            // The fresh instance from the registry starts with default values, and Populate copies
            // the inner object's values into it.
            serializer.Populate(property.Value.CreateReader(), result);
            return (UserProtected)result;
        }
    }
}
