/*
 * Turns a TaskFailedStruct into a flat object with an "executionId" entry, wrapped under the id's
 * full class name, followed by a "timestamp" string. It rebuilds the struct from those two keys
 * through the two-argument constructor.
 */
using System;
using IRT;
using Newtonsoft.Json.Linq;
using Net.Sylerex.Jobot.Scheduler;

namespace Net.Sylerex.Jobot.Scheduler {
    public class TaskFailedStruct_JsonNetConverter : IRT.Marshaller.JsonNetConverter<TaskFailedStruct> {
        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, TaskFailedStruct v,
            Newtonsoft.Json.JsonSerializer serializer) {
            writer.WriteStartObject();
            writer.WritePropertyName("executionId");
            writer.WriteStartObject();
            // The id is wrapped by class name so that its concrete ExecutionId type can be chosen
            // again on reading; a null ExecutionId throws here.
            writer.WritePropertyName(v.ExecutionId.GetFullClassName());
            serializer.Serialize(writer, v.ExecutionId);
            writer.WriteEndObject();
            writer.WritePropertyName("timestamp");
            writer.WriteValue(v.Timestamp.ToString(v.Timestamp.Kind == DateTimeKind.Utc
                ? IRT.Marshaller.JsonNetTimeFormats.TsuDefault
                : IRT.Marshaller.JsonNetTimeFormats.TszDefault));
            writer.WriteEndObject();
        }

        public override TaskFailedStruct ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType,
            TaskFailedStruct existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
            var jO = Newtonsoft.Json.Linq.JObject.Load(reader);
            // Keys are looked up by name, so their order in the input does not matter, unlike the
            // wrapper converters, which read only the first key.
            return new TaskFailedStruct(serializer.Deserialize<Net.Sylerex.Jobot.Scheduler.Api.ExecutionId>(jO["executionId"].CreateReader()), DateTime.ParseExact(jO["timestamp"].Value<string>(),
                IRT.Marshaller.JsonNetTimeFormats.Tsz,
                System.Globalization.CultureInfo.InvariantCulture));
        }
    }
}
