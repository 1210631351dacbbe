/*
 * Writes and reads a TaskCancelledStruct as a flat object holding one "timestamp" string, with no
 * class-name wrapper; the wrapper is added by the interface-level converters.
 */
using System;
using IRT;
using Newtonsoft.Json.Linq;
using Net.Sylerex.Jobot.Scheduler;

namespace Net.Sylerex.Jobot.Scheduler {
    public class TaskCancelledStruct_JsonNetConverter : IRT.Marshaller.JsonNetConverter<TaskCancelledStruct> {
        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, TaskCancelledStruct v,
            Newtonsoft.Json.JsonSerializer serializer) {
            writer.WriteStartObject();
            writer.WritePropertyName("timestamp");
            // The pattern depends on Kind: a Utc value uses TsuDefault, and a Local or Unspecified
            // value uses TszDefault.
            writer.WriteValue(v.Timestamp.ToString(v.Timestamp.Kind == DateTimeKind.Utc
                ? IRT.Marshaller.JsonNetTimeFormats.TsuDefault
                : IRT.Marshaller.JsonNetTimeFormats.TszDefault));
            writer.WriteEndObject();
        }

        public override TaskCancelledStruct ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType,
            TaskCancelledStruct existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
            var jO = Newtonsoft.Json.Linq.JObject.Load(reader);
            // Parsing accepts only the Tsz pattern under the invariant culture, and text that does
            // not match it makes ParseExact throw FormatException.
            return new TaskCancelledStruct(DateTime.ParseExact(jO["timestamp"].Value<string>(),
                IRT.Marshaller.JsonNetTimeFormats.Tsz,
                System.Globalization.CultureInfo.InvariantCulture));
        }
    }
}
