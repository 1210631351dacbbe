/*
 * Holds one outgoing webhook identified by a WebhookOutID and maps it to and from a JSON object
 * with a single id key.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Octopus.Webhooksout
{
    [JsonConverter(typeof(WebhookOut_JsonNetConverter))]
    public class WebhookOut
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.webhooksout";
        public static readonly string RTTI_CLASSNAME = "WebhookOut";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.webhooksout.WebhookOut";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public WebhookOut() {}
        public WebhookOut(WebhookOutID id) { Id = id; }

        public WebhookOutID Id { get; set; }
    }

    public class WebhookOut_JsonNetConverter : JsonNetConverter<WebhookOut>
    {
        public override void WriteJson(JsonWriter writer, WebhookOut v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            // The id is handed to the serializer, so WebhookOutID's own JSON handling decides how
            // it appears.
            writer.WritePropertyName("id"); serializer.Serialize(writer, v.Id);
            writer.WriteEndObject();
        }

        public override WebhookOut ReadJson(JsonReader reader, Type objectType, WebhookOut existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // An absent id key throws. Any other keys in the object are ignored.
            return new WebhookOut(jo["id"].ToObject<WebhookOutID>(serializer));
        }
    }
}
