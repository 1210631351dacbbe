/*
 * Serializes any AuthNotification inside a wrapper object whose only key is the concrete class
 * name. On reading, it creates that class through AuthNotificationStruct's registry and then fills
 * it. The inner value is written by the serializer, so the concrete class's converter decides its
 * fields.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Net.Sylerex.Octopus.Auth;
using System.Linq;

namespace Net.Sylerex.Octopus.Notifications
{
    /// <summary>
    /// Writes {"&lt;full class name&gt;": value} and builds the class registered under that name in AuthNotificationStruct.
    /// </summary>
    public class AuthNotification_JsonNetConverter : JsonNetConverter<AuthNotification>
    {
        public override void WriteJson(JsonWriter writer, AuthNotification value, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName(value.GetFullClassName());
            serializer.Serialize(writer, value);
            writer.WriteEndObject();
        }

        public override AuthNotification ReadJson(JsonReader reader, Type objectType, AuthNotification existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var property = JObject.Load(reader).Properties().First();
            var result = AuthNotificationStruct.CreateInstance(property.Name);
            // Populate fills the instance in place, which is why registered classes need a
            // parameterless constructor.
            serializer.Populate(property.Value.CreateReader(), result);
            return (AuthNotification)result;
        }
    }
}
