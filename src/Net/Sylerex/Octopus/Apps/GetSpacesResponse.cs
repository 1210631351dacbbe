/*
 * Wraps a list of Space values as a response payload and converts it to and from a JSON object
 * whose only key is all. Each element is handled by the serializer passed in, so any converter
 * registered for Space applies.
 */
using System;
using System.Collections.Generic;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Octopus.Apps
{
    [JsonConverter(typeof(GetSpacesResponse_JsonNetConverter))]
    public class GetSpacesResponse
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps";
        public static readonly string RTTI_CLASSNAME = "GetSpacesResponse";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.GetSpacesResponse";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        /// <summary>
        /// The parameterless constructor gives an empty list. The second constructor stores the
        /// caller's list reference unchanged, including null.
        /// </summary>
        public GetSpacesResponse() { All = new List<Space>(); }
        public GetSpacesResponse(List<Space> all) { All = all; }

        public List<Space> All { get; set; }
    }

    public class GetSpacesResponse_JsonNetConverter : JsonNetConverter<GetSpacesResponse>
    {
        public override void WriteJson(JsonWriter writer, GetSpacesResponse v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            // If All is null, the all key holds a JSON null.
            writer.WritePropertyName("all"); serializer.Serialize(writer, v.All);
            writer.WriteEndObject();
        }

        public override GetSpacesResponse ReadJson(JsonReader reader, Type objectType, GetSpacesResponse existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // Reading needs the all key and throws without it. An explicit null yields a null All,
            // not an empty list.
            return new GetSpacesResponse(jo["all"].ToObject<List<Space>>(serializer));
        }
    }
}
