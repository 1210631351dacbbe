/*
 * Wraps a list of AppFlow values as a response payload and converts it to and from a JSON object
 * with the single key all. List elements go through the same serializer, so the AppFlow type's own
 * converter handles each one.
 */
using System;
using System.Collections.Generic;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Octopus.Apps
{
    [JsonConverter(typeof(GetAllFlowsResponse_JsonNetConverter))]
    public class GetAllFlowsResponse
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps";
        public static readonly string RTTI_CLASSNAME = "GetAllFlowsResponse";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.GetAllFlowsResponse";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        /// <summary>
        /// The parameterless constructor starts with an empty list. The other constructor keeps the
        /// list it is given as is, even a null one.
        /// </summary>
        public GetAllFlowsResponse() { All = new List<AppFlow>(); }
        public GetAllFlowsResponse(List<AppFlow> all) { All = all; }

        public List<AppFlow> All { get; set; }
    }

    public class GetAllFlowsResponse_JsonNetConverter : JsonNetConverter<GetAllFlowsResponse>
    {
        public override void WriteJson(JsonWriter writer, GetAllFlowsResponse v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            // A null All is written as a JSON null.
            writer.WritePropertyName("all"); serializer.Serialize(writer, v.All);
            writer.WriteEndObject();
        }

        public override GetAllFlowsResponse ReadJson(JsonReader reader, Type objectType, GetAllFlowsResponse existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // A missing all key throws, while a JSON-null all leaves All null rather than empty.
            return new GetAllFlowsResponse(jo["all"].ToObject<List<AppFlow>>(serializer));
        }
    }
}
