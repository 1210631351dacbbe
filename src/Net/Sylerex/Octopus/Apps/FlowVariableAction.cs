/*
 * Pairs a flow variable name with a ushort formula id, and converts the pair to and from a JSON
 * object with the keys variable and formula. The converter loads the whole object into a JObject
 * before reading it, so the order of keys in the input does not matter.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Octopus.Apps
{
    /// <summary>
    /// An action of a transform node: the flow variable named Variable takes the value of the
    /// model's formula of that id.
    /// </summary>
    [JsonConverter(typeof(FlowVariableAction_JsonNetConverter))]
    public class FlowVariableAction
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps";
        public static readonly string RTTI_CLASSNAME = "FlowVariableAction";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.FlowVariableAction";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public FlowVariableAction() {}
        public FlowVariableAction(string variable, ushort formula) { Variable = variable; Formula = formula; }

        public string Variable { get; set; }
        public ushort Formula { get; set; }
    }

    public class FlowVariableAction_JsonNetConverter : JsonNetConverter<FlowVariableAction>
    {
        public override void WriteJson(JsonWriter writer, FlowVariableAction v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            // Variable is written even when it is null, which produces a JSON null rather than
            // leaving the key out.
            writer.WritePropertyName("variable"); writer.WriteValue(v.Variable);
            writer.WritePropertyName("formula"); writer.WriteValue(v.Formula);
            writer.WriteEndObject();
        }

        public override FlowVariableAction ReadJson(JsonReader reader, Type objectType, FlowVariableAction existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // Both keys must be present, and a missing one throws. A JSON-null variable gives a
            // null Variable. The formula value must fit in 0 to 65535, or the conversion fails.
            return new FlowVariableAction(jo["variable"].Value<string>(), jo["formula"].Value<ushort>());
        }
    }
}
