/*
 * Gives TaskEventBaseStruct the same flat {"timestamp": ...} form as the other timestamp-only
 * records; this is the body that sits inside the class-name wrapper written by
 * TaskEventBase_JsonNetConverter.
 */
using System;
using IRT;
using Newtonsoft.Json.Linq;
using Net.Sylerex.Jobot.Scheduler;

namespace Net.Sylerex.Jobot.Scheduler {
    public class TaskEventBaseStruct_JsonNetConverter : IRT.Marshaller.JsonNetConverter<TaskEventBaseStruct> {
        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, TaskEventBaseStruct v,
            Newtonsoft.Json.JsonSerializer serializer) {
            writer.WriteStartObject();
            writer.WritePropertyName("timestamp");
            // Kind decides the pattern, so the same clock reading marked Utc and marked
            // Unspecified is written with different patterns.
            writer.WriteValue(v.Timestamp.ToString(v.Timestamp.Kind == DateTimeKind.Utc
                ? IRT.Marshaller.JsonNetTimeFormats.TsuDefault
                : IRT.Marshaller.JsonNetTimeFormats.TszDefault));
            writer.WriteEndObject();
        }

        public override TaskEventBaseStruct ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType,
            TaskEventBaseStruct existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
            var jO = Newtonsoft.Json.Linq.JObject.Load(reader);
            // A new instance is built from the parsed value, and existingValue is ignored.
            return new TaskEventBaseStruct(DateTime.ParseExact(jO["timestamp"].Value<string>(),
                IRT.Marshaller.JsonNetTimeFormats.Tsz,
                System.Globalization.CultureInfo.InvariantCulture));
        }
    }
}
