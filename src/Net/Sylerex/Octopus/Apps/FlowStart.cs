/*
 * FlowStart is a flow node that holds a name, an id and an output number. Its Json.NET converter
 * maps it to and from a flat object with the keys name, id and output. The RTTI strings let
 * callers identify the type by name at run time.
 */
using System;
using IRT;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Octopus.Apps
{
    [JsonConverter(typeof(FlowStart_JsonNetConverter))]
    public class FlowStart : FlowNodeBase, IRTTI
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps";
        public static readonly string RTTI_CLASSNAME = "FlowStart";
        /// <summary>
        /// Always RTTI_PACKAGE, then ".", then RTTI_CLASSNAME.
        /// </summary>
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.FlowStart";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public FlowStart() {}
        public FlowStart(string name, ushort id, ushort output) { Name = name; Id = id; Output = output; }

        public string Name { get; set; }
        public ushort Id { get; set; }
        public ushort Output { get; set; }
    }

    public class FlowStart_JsonNetConverter : JsonNetConverter<FlowStart>
    {
        public override void WriteJson(JsonWriter writer, FlowStart v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            // Name is optional. A null Name leaves the key out entirely instead of writing a JSON
            // null.
            if (v.Name != null) { writer.WritePropertyName("name"); writer.WriteValue(v.Name); }
            writer.WritePropertyName("id"); writer.WriteValue(v.Id);
            writer.WritePropertyName("output"); writer.WriteValue(v.Output);
            writer.WriteEndObject();
        }

        public override FlowStart ReadJson(JsonReader reader, Type objectType, FlowStart existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // A missing name and a JSON-null name both read back as null, which matches what the
            // writer omits. The id and output keys are required, so a missing one throws. A number
            // outside 0 to 65535 fails the ushort conversion.
            return new FlowStart(jo["name"] == null || jo["name"].Type == JTokenType.Null ? (string)null : jo["name"].Value<string>(), jo["id"].Value<ushort>(), jo["output"].Value<ushort>());
        }
    }
}
