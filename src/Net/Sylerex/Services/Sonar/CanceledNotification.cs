/*
 * Reports that a notification was canceled, carrying only its NotificationID. The converter writes
 * {"id": …} and hands the id to the serializer, so NotificationID's own converter turns it into a
 * single prefixed string. Reading passes the "id" token back through the same serializer.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Services.Sonar
{
    [JsonConverter(typeof(CanceledNotification_JsonNetConverter))]
    public class CanceledNotification
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.sonar";
        public static readonly string RTTI_CLASSNAME = "CanceledNotification";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.sonar.CanceledNotification";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public CanceledNotification() {}
        public CanceledNotification(NotificationID id) { Id = id; }

        public NotificationID Id { get; set; }
    }

    public class CanceledNotification_JsonNetConverter : JsonNetConverter<CanceledNotification>
    {
        public override void WriteJson(JsonWriter writer, CanceledNotification v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            // Serialize is used instead of WriteValue so that the attribute-bound NotificationID
            // converter runs; the output looks like {"id":"NotificationID#<guid>"}.
            writer.WritePropertyName("id"); serializer.Serialize(writer, v.Id);
            writer.WriteEndObject();
        }

        public override CanceledNotification ReadJson(JsonReader reader, Type objectType, CanceledNotification existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // ToObject with the serializer sends the token through NotificationID's converter and
            // so through NotificationID.From. A badly formed id therefore throws from this read.
            return new CanceledNotification(jo["id"].ToObject<NotificationID>(serializer));
        }
    }
}
