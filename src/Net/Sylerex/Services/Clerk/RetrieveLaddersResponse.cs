/*
 * RetrieveLaddersResponse wraps a single list of Ladder values under the key all. Its converter
 * serializes the list with the passed serializer and reads it back the same way, so each Ladder is
 * handled by its own converter.
 */
using System;
using System.Collections.Generic;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Services.Clerk
{
    [JsonConverter(typeof(RetrieveLaddersResponse_JsonNetConverter))]
    public class RetrieveLaddersResponse
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.clerk";
        public static readonly string RTTI_CLASSNAME = "RetrieveLaddersResponse";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.clerk.RetrieveLaddersResponse";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        /// <summary>
        /// The default constructor starts All empty. The other constructor keeps the given list,
        /// which may be null and is then written as JSON null.
        /// </summary>
        public RetrieveLaddersResponse() { All = new List<Ladder>(); }
        public RetrieveLaddersResponse(List<Ladder> all) { All = all; }

        public List<Ladder> All { get; set; }
    }

    public class RetrieveLaddersResponse_JsonNetConverter : JsonNetConverter<RetrieveLaddersResponse>
    {
        public override void WriteJson(JsonWriter writer, RetrieveLaddersResponse v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("all"); serializer.Serialize(writer, v.All);
            writer.WriteEndObject();
        }

        public override RetrieveLaddersResponse ReadJson(JsonReader reader, Type objectType, RetrieveLaddersResponse existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // The response is rebuilt through the list constructor from the all key only; other
            // keys in the object are ignored.
            return new RetrieveLaddersResponse(jo["all"].ToObject<List<Ladder>>(serializer));
        }
    }
}
