/*
 * Wraps the complete list of game event briefs in a JSON object with one "all" property. Writing
 * passes the list to the serializer, so each GameEventBrief is written by whatever converter its
 * type carries. Reading loads the object and converts the "all" token with the same serializer.
 */
using System;
using System.Collections.Generic;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Octopus.Marketing
{
    [JsonConverter(typeof(GetAllGameEventsResponse_JsonNetConverter))]
    public class GetAllGameEventsResponse
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.marketing";
        public static readonly string RTTI_CLASSNAME = "GetAllGameEventsResponse";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.marketing.GetAllGameEventsResponse";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        /// <summary>
        /// A new instance starts with an empty list, while the one-argument constructor stores
        /// whatever list reference it is given, null included.
        /// </summary>
        public GetAllGameEventsResponse() { All = new List<GameEventBrief>(); }
        public GetAllGameEventsResponse(List<GameEventBrief> all) { All = all; }

        public List<GameEventBrief> All { get; set; }
    }

    public class GetAllGameEventsResponse_JsonNetConverter : JsonNetConverter<GetAllGameEventsResponse>
    {
        public override void WriteJson(JsonWriter writer, GetAllGameEventsResponse v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("all"); serializer.Serialize(writer, v.All);
            writer.WriteEndObject();
        }

        public override GetAllGameEventsResponse ReadJson(JsonReader reader, Type objectType, GetAllGameEventsResponse existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // Any property besides "all" is ignored.
            return new GetAllGameEventsResponse(jo["all"].ToObject<List<GameEventBrief>>(serializer));
        }
    }
}
