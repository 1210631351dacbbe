/*
 * Confirms that a notification was registered and returns its NotificationID. The id sits under
 * "id" and is written and read through the serializer, so it appears in JSON as NotificationID's
 * prefixed string and is parsed back by NotificationID.From.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Services.Sonar
{
    [JsonConverter(typeof(ConfirmedNotification_JsonNetConverter))]
    public class ConfirmedNotification
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.sonar";
        public static readonly string RTTI_CLASSNAME = "ConfirmedNotification";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.sonar.ConfirmedNotification";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public ConfirmedNotification() {}
        public ConfirmedNotification(NotificationID id) { Id = id; }

        public NotificationID Id { get; set; }
    }

    public class ConfirmedNotification_JsonNetConverter : JsonNetConverter<ConfirmedNotification>
    {
        public override void WriteJson(JsonWriter writer, ConfirmedNotification v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            // Delegating to the serializer lets the converter attached to NotificationID produce
            // the string form instead of an object of Guid fields.
            writer.WritePropertyName("id"); serializer.Serialize(writer, v.Id);
            writer.WriteEndObject();
        }

        public override ConfirmedNotification ReadJson(JsonReader reader, Type objectType, ConfirmedNotification existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // An id string without the "NotificationID#" prefix, or with a bad Guid, throws from
            // NotificationID.From during this call.
            return new ConfirmedNotification(jo["id"].ToObject<NotificationID>(serializer));
        }
    }
}
