/*
 * Describes a transform action in a flow: an id, an optional name, an output and an ordered list
 * of variable actions, serialized as one JSON object. Scalars are written directly, the name only
 * when it is not null, and the list through the serializer so that each FlowVariableAction uses
 * its own JSON mapping. Reading loads the object into a JObject and rebuilds the instance through
 * the full constructor.
 */
using System;
using System.Collections.Generic;
using IRT;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Octopus.Apps
{
    [JsonConverter(typeof(FlowActionTransform_JsonNetConverter))]
    public class FlowActionTransform : FlowAction, FlowTransformations, IRTTI
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps";
        public static readonly string RTTI_CLASSNAME = "FlowActionTransform";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.FlowActionTransform";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        /// <summary>
        /// The default starts with an empty transformation list. The full constructor instead keeps
        /// the caller's list reference as given, null included.
        /// </summary>
        public FlowActionTransform() { Transformations = new List<FlowVariableAction>(); }
        public FlowActionTransform(ushort id, string name, ushort output, List<FlowVariableAction> transformations) { Id = id; Name = name; Output = output; Transformations = transformations; }

        public ushort Id { get; set; }
        public string Name { get; set; }
        public ushort Output { get; set; }
        public List<FlowVariableAction> Transformations { get; set; }
    }

    public class FlowActionTransform_JsonNetConverter : JsonNetConverter<FlowActionTransform>
    {
        public override void WriteJson(JsonWriter writer, FlowActionTransform v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("id"); writer.WriteValue(v.Id);
            if (v.Name != null) { writer.WritePropertyName("name"); writer.WriteValue(v.Name); }
            writer.WritePropertyName("output"); writer.WriteValue(v.Output);
            // Written after output, but ReadJson looks keys up by name, so the input need not
            // follow this order. The list order is kept.
            writer.WritePropertyName("transformations"); serializer.Serialize(writer, v.Transformations);
            writer.WriteEndObject();
        }

        public override FlowActionTransform ReadJson(JsonReader reader, Type objectType, FlowActionTransform existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // Every key except "name" is required. The ushort fields fail on values outside 0 to
            // 65535.
            return new FlowActionTransform(jo["id"].Value<ushort>(), jo["name"] == null || jo["name"].Type == JTokenType.Null ? (string)null : jo["name"].Value<string>(), jo["output"].Value<ushort>(), jo["transformations"].ToObject<List<FlowVariableAction>>(serializer));
        }
    }
}
