/*
 * Describes a wait action in a flow with an id, an optional name and an output, carried as a JSON
 * object. WriteJson always emits "id" and "output" as numbers and adds "name" only when Name is
 * not null. ReadJson maps an absent or null "name" to null and requires the other two keys.
 */
using System;
using IRT;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Octopus.Apps
{
    [JsonConverter(typeof(FlowActionWait_JsonNetConverter))]
    public class FlowActionWait : FlowAction, IRTTI
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps";
        public static readonly string RTTI_CLASSNAME = "FlowActionWait";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.FlowActionWait";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public FlowActionWait() {}
        public FlowActionWait(ushort id, string name, ushort output) { Id = id; Name = name; Output = output; }

        public ushort Id { get; set; }
        public string Name { get; set; }
        public ushort Output { get; set; }
    }

    public class FlowActionWait_JsonNetConverter : JsonNetConverter<FlowActionWait>
    {
        public override void WriteJson(JsonWriter writer, FlowActionWait v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("id"); writer.WriteValue(v.Id);
            // For Id 2, Name "pause" and Output 4 the result is
            // {"id":2,"name":"pause","output":4}. With Name null, the "name" pair is left out.
            if (v.Name != null) { writer.WritePropertyName("name"); writer.WriteValue(v.Name); }
            writer.WritePropertyName("output"); writer.WriteValue(v.Output);
            writer.WriteEndObject();
        }

        public override FlowActionWait ReadJson(JsonReader reader, Type objectType, FlowActionWait existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // Both ushort reads convert the token, so negative or too-large numbers fail.
            return new FlowActionWait(jo["id"].Value<ushort>(), jo["name"] == null || jo["name"].Type == JTokenType.Null ? (string)null : jo["name"].Value<string>(), jo["output"].Value<ushort>());
        }
    }
}
