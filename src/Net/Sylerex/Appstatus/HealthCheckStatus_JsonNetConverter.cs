/*
 * Converts a health check to and from a JSON object holding its name and its state as text.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Appstatus
{
    public class HealthCheckStatus_JsonNetConverter : JsonNetConverter<HealthCheckStatus>
    {
        public override void WriteJson(JsonWriter writer, HealthCheckStatus v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("name"); writer.WriteValue(v.Name);
            // The state is written as its enum name, such as "Unhealthy", which
            // HealthStateHelpers.From maps back in ReadJson.
            writer.WritePropertyName("status"); writer.WriteValue(v.Status.ToString());
            writer.WriteEndObject();
        }

        public override HealthCheckStatus ReadJson(JsonReader reader, Type objectType, HealthCheckStatus existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // Both keys are read by exact name; a status text other than "Healthy" or "Unhealthy"
            // makes HealthStateHelpers.From throw.
            return new HealthCheckStatus(jo["name"].Value<string>(), HealthStateHelpers.From(jo["status"].Value<string>()));
        }
    }
}
