/*
 * Stores any UserShared as {"<runtime full class name>": value} and, when reading, builds
 * whichever class is registered under that name. A UserPublic, for example, is written as
 * {"net.sylerex.octopus.auth.UserPublic": {...}}.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace Net.Sylerex.Octopus.Auth
{
    /// <summary>
    /// Writes {"&lt;full class name&gt;": value} and builds the class registered under that name in UserSharedStruct.
    /// </summary>
    public class UserShared_JsonNetConverter : JsonNetConverter<UserShared>
    {
        public override void WriteJson(JsonWriter writer, UserShared value, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName(value.GetFullClassName());
            // The inner object is the instance serialized by its runtime type, which places it
            // under the tag written just above.
            serializer.Serialize(writer, value);
            writer.WriteEndObject();
        }

        public override UserShared ReadJson(JsonReader reader, Type objectType, UserShared existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // The first property is used as the tag. An empty object makes First throw, and any
            // further properties are not read.
            var property = JObject.Load(reader).Properties().First();
            var result = UserSharedStruct.CreateInstance(property.Name);
            // The registry's instance is default-constructed and then filled by Populate from the
            // tagged inner object.
            serializer.Populate(property.Value.CreateReader(), result);
            return (UserShared)result;
        }
    }
}
