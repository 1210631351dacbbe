using System;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Octopus.Apps
{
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

    }

    public class FlowVariableAction_JsonNetConverter : JsonNetConverter<FlowVariableAction>
    {
        public override void WriteJson(JsonWriter writer, FlowVariableAction v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WriteEndObject();
        }

        public override FlowVariableAction ReadJson(JsonReader reader, Type objectType, FlowVariableAction existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            reader.Skip();
            return new FlowVariableAction();
        }
    }
}
