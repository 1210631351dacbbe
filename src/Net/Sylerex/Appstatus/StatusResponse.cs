/*
 * Holds a list of health check results along with its RTTI names, and converts it to and from
 * {"checks": [...]}.
 */
using System;
using System.Collections.Generic;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Appstatus
{
    [JsonConverter(typeof(StatusResponse_JsonNetConverter))]
    public class StatusResponse
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.appstatus";
        public static readonly string RTTI_CLASSNAME = "StatusResponse";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.appstatus.StatusResponse";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        /// <summary>
        /// The parameterless constructor starts with an empty list, so Checks is not null on a new
        /// instance.
        /// </summary>
        public StatusResponse() { Checks = new List<HealthCheckStatus>(); }
        /// <summary>
        /// Keeps the given list reference, so later changes to that list show up in Checks.
        /// </summary>
        public StatusResponse(List<HealthCheckStatus> checks) { Checks = checks; }

        public List<HealthCheckStatus> Checks { get; set; }
    }

    public class StatusResponse_JsonNetConverter : JsonNetConverter<StatusResponse>
    {
        public override void WriteJson(JsonWriter writer, StatusResponse v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            // Writing through the serializer applies its settings to each list element.
            writer.WritePropertyName("checks"); serializer.Serialize(writer, v.Checks);
            writer.WriteEndObject();
        }

        public override StatusResponse ReadJson(JsonReader reader, Type objectType, StatusResponse existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // Passing serializer to ToObject keeps the caller's settings when each element is
            // read.
            return new StatusResponse(jo["checks"].ToObject<List<HealthCheckStatus>>(serializer));
        }
    }
}
