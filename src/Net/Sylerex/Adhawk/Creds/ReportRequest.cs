/*
 * Describes a report request carrying a date range and credentials, and turns any implementation
 * into a JSON object with one key, the implementation's full class name, over its serialized form.
 * Reading reverses this: the key picks the class to build and the inner value fills it.
 */
using System;
using IRT;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace Net.Sylerex.Adhawk.Creds
{
    [JsonConverter(typeof(ReportRequest_JsonNetConverter))]
    public interface ReportRequest : IRTTI
    {
        DateTime StartDate { get; set; }
        DateTime EndDate { get; set; }
        Credentials Auth { get; set; }
    }

    /// <summary>
    /// Writes {"&lt;full class name&gt;": value} and builds the class registered under that name in ReportRequestStruct.
    /// </summary>
    public class ReportRequest_JsonNetConverter : JsonNetConverter<ReportRequest>
    {
        public override void WriteJson(JsonWriter writer, ReportRequest value, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName(value.GetFullClassName());
            serializer.Serialize(writer, value);
            writer.WriteEndObject();
        }

        public override ReportRequest ReadJson(JsonReader reader, Type objectType, ReportRequest existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Only the first property is read, so {"a.B": {...}, "x": 1} builds from "a.B" and
            // ignores "x"; an empty object makes First() throw.
            var property = JObject.Load(reader).Properties().First();
            var result = ReportRequestStruct.CreateInstance(property.Name);
            serializer.Populate(property.Value.CreateReader(), result);
            return (ReportRequest)result;
        }
    }
}
