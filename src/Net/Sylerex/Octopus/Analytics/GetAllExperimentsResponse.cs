/*
 * Returns a list of Experiment values as a JSON object with one key, "all". The converter writes
 * the list with the caller's serializer. When reading, it buffers the whole object in a JObject
 * and converts "all" back with that serializer, so key order and extra keys in the input do not
 * matter.
 */
using System;
using System.Collections.Generic;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Octopus.Analytics
{
    [JsonConverter(typeof(GetAllExperimentsResponse_JsonNetConverter))]
    public class GetAllExperimentsResponse
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.analytics";
        public static readonly string RTTI_CLASSNAME = "GetAllExperimentsResponse";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.analytics.GetAllExperimentsResponse";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        /// <summary>
        /// An instance made without arguments gets an empty list and so serializes as {"all": []}.
        /// </summary>
        public GetAllExperimentsResponse() { All = new List<Experiment>(); }
        public GetAllExperimentsResponse(List<Experiment> all) { All = all; }

        public List<Experiment> All { get; set; }
    }

    public class GetAllExperimentsResponse_JsonNetConverter : JsonNetConverter<GetAllExperimentsResponse>
    {
        public override void WriteJson(JsonWriter writer, GetAllExperimentsResponse v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("all"); serializer.Serialize(writer, v.All);
            writer.WriteEndObject();
        }

        public override GetAllExperimentsResponse ReadJson(JsonReader reader, Type objectType, GetAllExperimentsResponse existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // Requires the "all" key; other keys are ignored.
            return new GetAllExperimentsResponse(jo["all"].ToObject<List<Experiment>>(serializer));
        }
    }
}
