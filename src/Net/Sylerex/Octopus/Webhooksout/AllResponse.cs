/*
 * Holds a list of outgoing webhooks and writes it as a single-key JSON object, {"all": [...]},
 * with each element shaped by the WebhookOut converter.
 */
using System;
using System.Collections.Generic;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Octopus.Webhooksout
{
    [JsonConverter(typeof(AllResponse_JsonNetConverter))]
    public class AllResponse
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.webhooksout";
        public static readonly string RTTI_CLASSNAME = "AllResponse";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.webhooksout.AllResponse";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        /// <summary>
        /// Because the default is an empty list, a new instance serializes as an empty array rather
        /// than null.
        /// </summary>
        public AllResponse() { All = new List<WebhookOut>(); }
        /// <summary>
        /// Keeps the caller's list reference, so the caller's later changes show here. A null list
        /// is written as JSON null.
        /// </summary>
        public AllResponse(List<WebhookOut> all) { All = all; }

        public List<WebhookOut> All { get; set; }
    }

    public class AllResponse_JsonNetConverter : JsonNetConverter<AllResponse>
    {
        public override void WriteJson(JsonWriter writer, AllResponse v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("all"); serializer.Serialize(writer, v.All);
            writer.WriteEndObject();
        }

        public override AllResponse ReadJson(JsonReader reader, Type objectType, AllResponse existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // A missing all key throws, because ToObject is called on a null token. An explicit
            // null yields a null list.
            return new AllResponse(jo["all"].ToObject<List<WebhookOut>>(serializer));
        }
    }
}
