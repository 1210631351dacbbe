/*
 * Wraps any NotificationWithFileRevision in a one-key object that names its concrete class, and on
 * read uses that key to choose the class to build.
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
    /// Writes {"&lt;full class name&gt;": value} and builds the class registered under that name in NotificationWithFileRevisionStruct.
    /// </summary>
    public class NotificationWithFileRevision_JsonNetConverter : JsonNetConverter<NotificationWithFileRevision>
    {
        public override void WriteJson(JsonWriter writer, NotificationWithFileRevision value, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName(value.GetFullClassName());
            // The inner value is written by the concrete type's own converter; for the struct
            // class that is its flat field list.
            serializer.Serialize(writer, value);
            writer.WriteEndObject();
        }

        public override NotificationWithFileRevision ReadJson(JsonReader reader, Type objectType, NotificationWithFileRevision existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Only the first property counts, and an empty object makes First throw
            // InvalidOperationException.
            var property = JObject.Load(reader).Properties().First();
            var result = NotificationWithFileRevisionStruct.CreateInstance(property.Name);
            // Fills the instance that the registry just created from the inner JSON.
            serializer.Populate(property.Value.CreateReader(), result);
            return (NotificationWithFileRevision)result;
        }
    }
}
