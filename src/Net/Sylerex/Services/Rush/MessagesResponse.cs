/*
 * Response DTO wrapping a list of Message, serialized by its converter as an object with a single
 * "all" array.
 */
using System;
using System.Collections.Generic;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Services.Rush
{
    [JsonConverter(typeof(MessagesResponse_JsonNetConverter))]
    public class MessagesResponse
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.rush";
        public static readonly string RTTI_CLASSNAME = "MessagesResponse";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.rush.MessagesResponse";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        /// <summary>
        /// The default constructor starts with an empty list. The list constructor keeps the given
        /// reference, which may be null.
        /// </summary>
        public MessagesResponse() { All = new List<Message>(); }
        public MessagesResponse(List<Message> all) { All = all; }

        public List<Message> All { get; set; }
    }

    public class MessagesResponse_JsonNetConverter : JsonNetConverter<MessagesResponse>
    {
        public override void WriteJson(JsonWriter writer, MessagesResponse v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            // Elements go through the serializer, so whatever converter applies to Message handles
            // each one.
            writer.WritePropertyName("all"); serializer.Serialize(writer, v.All);
            writer.WriteEndObject();
        }

        public override MessagesResponse ReadJson(JsonReader reader, Type objectType, MessagesResponse existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // An explicit "all": null produces a null All. A missing key makes jo["all"] null, so
            // the ToObject call throws.
            return new MessagesResponse(jo["all"].ToObject<List<Message>>(serializer));
        }
    }
}
