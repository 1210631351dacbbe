/*
 * Response DTO wrapping a list of MatchConfig, serialized by its converter as an object with a
 * single "all" array.
 */
using System;
using System.Collections.Generic;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Services.Rush
{
    [JsonConverter(typeof(MatchConfigsResponse_JsonNetConverter))]
    public class MatchConfigsResponse
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.rush";
        public static readonly string RTTI_CLASSNAME = "MatchConfigsResponse";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.rush.MatchConfigsResponse";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        /// <summary>
        /// The default constructor starts with an empty list. The list constructor keeps the given
        /// reference, which may be null.
        /// </summary>
        public MatchConfigsResponse() { All = new List<MatchConfig>(); }
        public MatchConfigsResponse(List<MatchConfig> all) { All = all; }

        public List<MatchConfig> All { get; set; }
    }

    public class MatchConfigsResponse_JsonNetConverter : JsonNetConverter<MatchConfigsResponse>
    {
        public override void WriteJson(JsonWriter writer, MatchConfigsResponse v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            // Each element goes through MatchConfig's converter, so the array holds objects with
            // only an "id" key.
            writer.WritePropertyName("all"); serializer.Serialize(writer, v.All);
            writer.WriteEndObject();
        }

        public override MatchConfigsResponse ReadJson(JsonReader reader, Type objectType, MatchConfigsResponse existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // An explicit "all": null produces a null All. A missing key makes jo["all"] null, so
            // the ToObject call throws.
            return new MatchConfigsResponse(jo["all"].ToObject<List<MatchConfig>>(serializer));
        }
    }
}
