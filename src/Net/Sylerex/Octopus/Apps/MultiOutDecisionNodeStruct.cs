/*
 * Keeps a registry that maps full class names to factories for every MultiOutDecisionNode
 * implementation in this assembly. The class is also the struct-shaped node that holds a default,
 * a list of FlowDecisionOutput, a name and an id. Reflection in the static constructor fills the
 * registry before the type is first used. MultiOutDecisionNode_JsonNetConverter then asks
 * CreateInstance for the class named in the JSON. This class's own converter maps its four fields
 * to the flat keys default, decisions, name and id.
 */
using System;
using System.Collections.Generic;
using IRT;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Octopus.Apps
{
    [JsonConverter(typeof(MultiOutDecisionNodeStruct_JsonNetConverter))]
    public class MultiOutDecisionNodeStruct : MultiOutDecisionNode, IRTTI
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps.MultiOutDecisionNode";
        public static readonly string RTTI_CLASSNAME = "Struct";
        /// <summary>
        /// This class registers itself under this key:
        /// net.sylerex.octopus.apps.MultiOutDecisionNode.Struct.
        /// </summary>
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.MultiOutDecisionNode.Struct";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        /// <summary>
        /// Shared by every caller. Each stored factory returns a new instance on every call.
        /// </summary>
        private static readonly Dictionary<string, Func<object>> __ctors = new Dictionary<string, Func<object>>();

        /// <summary>
        /// Registers every class of this assembly that implements MultiOutDecisionNode and names itself in RTTI_FULLCLASSNAME.
        /// </summary>
        static MultiOutDecisionNodeStruct()
        {
            foreach (var tp in typeof(MultiOutDecisionNode).Assembly.GetTypes())
            {
                // Only non-interface types assignable to MultiOutDecisionNode that expose a public
                // RTTI_FULLCLASSNAME field take part.
                var field = typeof(MultiOutDecisionNode).IsAssignableFrom(tp) && !tp.IsInterface ? tp.GetField("RTTI_FULLCLASSNAME") : null;
                // The field is read with a null target, as a static field. Construction is
                // deferred to CreateInstance, so a type that has no parameterless constructor
                // fails there.
                if (field != null) Register((string)field.GetValue(null), () => Activator.CreateInstance(tp));
            }
        }

        public MultiOutDecisionNodeStruct() { Decisions = new List<FlowDecisionOutput>(); }
        /// <summary>
        /// The parameter order is default, decisions, name, id, and the converter's ReadJson passes
        /// its values in that same order.
        /// </summary>
        public MultiOutDecisionNodeStruct(ushort @default, List<FlowDecisionOutput> decisions, string name, ushort id) { Default = @default; Decisions = decisions; Name = name; Id = id; }

        public ushort Default { get; set; }
        public List<FlowDecisionOutput> Decisions { get; set; }
        public string Name { get; set; }
        public ushort Id { get; set; }

        /// <summary>
        /// A second registration under the same id overwrites the first.
        /// </summary>
        public static void Register(string id, Func<object> ctor) { __ctors[id] = ctor; }

        public static object CreateInstance(string id)
        {
            Func<object> ctor;
            // Lookup is exact and case-sensitive. An unknown name throws, naming the interface in
            // the message.
            if (!__ctors.TryGetValue(id, out ctor)) throw new Exception("Unknown class name: " + id + " for interface MultiOutDecisionNode.");
            return ctor();
        }
    }

    public class MultiOutDecisionNodeStruct_JsonNetConverter : JsonNetConverter<MultiOutDecisionNodeStruct>
    {
        public override void WriteJson(JsonWriter writer, MultiOutDecisionNodeStruct v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("default"); writer.WriteValue(v.Default);
            writer.WritePropertyName("decisions"); serializer.Serialize(writer, v.Decisions);
            // Unlike FlowStart, name is always written here, as a JSON null when Name is null.
            writer.WritePropertyName("name"); writer.WriteValue(v.Name);
            writer.WritePropertyName("id"); writer.WriteValue(v.Id);
            writer.WriteEndObject();
        }

        public override MultiOutDecisionNodeStruct ReadJson(JsonReader reader, Type objectType, MultiOutDecisionNodeStruct existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // All four keys are required, and any missing key throws. A JSON-null name gives a
            // null Name, and default and id must each fit in 0 to 65535.
            return new MultiOutDecisionNodeStruct(jo["default"].Value<ushort>(), jo["decisions"].ToObject<List<FlowDecisionOutput>>(serializer), jo["name"].Value<string>(), jo["id"].Value<ushort>());
        }
    }
}
