/*
 * Empty notification payload. The converter always writes {}. When reading, it skips the incoming
 * value and returns a new instance, so any content sent for a notification is dropped on the way
 * in.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Sonar
{
    [JsonConverter(typeof(Notification_JsonNetConverter))]
    public class Notification
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.sonar";
        public static readonly string RTTI_CLASSNAME = "Notification";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.sonar.Notification";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public Notification() {}

    }

    public class Notification_JsonNetConverter : JsonNetConverter<Notification>
    {
        public override void WriteJson(JsonWriter writer, Notification v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WriteEndObject();
        }

        public override Notification ReadJson(JsonReader reader, Type objectType, Notification existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Skip moves the reader past the entire value, so the caller, such as a list being
            // read, continues with the next element.
            reader.Skip();
            return new Notification();
        }
    }
}
