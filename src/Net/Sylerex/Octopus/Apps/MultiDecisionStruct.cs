/*
 * Keeps a registry that maps full class names to factories for every MultiDecision implementation
 * in this assembly. The class is also the struct-shaped implementation that holds a list of
 * FlowDecisionOutput. The static constructor fills the registry by reflection before first use,
 * and MultiDecision_JsonNetConverter calls CreateInstance with the class name it finds in the
 * JSON. The struct's own converter reads and writes only its decisions list.
 */
using System;
using System.Collections.Generic;
using IRT;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Octopus.Apps
{
    [JsonConverter(typeof(MultiDecisionStruct_JsonNetConverter))]
    public class MultiDecisionStruct : MultiDecision, IRTTI
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps.MultiDecision";
        public static readonly string RTTI_CLASSNAME = "Struct";
        /// <summary>
        /// The static constructor registers this class under this key, so the struct is found by
        /// net.sylerex.octopus.apps.MultiDecision.Struct.
        /// </summary>
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.MultiDecision.Struct";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        /// <summary>
        /// Shared across all callers. Keys are full class names, and each value builds a new object
        /// every time it is called.
        /// </summary>
        private static readonly Dictionary<string, Func<object>> __ctors = new Dictionary<string, Func<object>>();

        /// <summary>
        /// Registers every class of this assembly that implements MultiDecision and names itself in RTTI_FULLCLASSNAME.
        /// </summary>
        static MultiDecisionStruct()
        {
            foreach (var tp in typeof(MultiDecision).Assembly.GetTypes())
            {
                // Interfaces are skipped. A type with no public field named RTTI_FULLCLASSNAME
                // registers nothing.
                var field = typeof(MultiDecision).IsAssignableFrom(tp) && !tp.IsInterface ? tp.GetField("RTTI_FULLCLASSNAME") : null;
                // The field is read as a static field. The factory captures tp and calls the
                // type's parameterless constructor only when CreateInstance runs, so a type
                // without one fails then, not here.
                if (field != null) Register((string)field.GetValue(null), () => Activator.CreateInstance(tp));
            }
        }

        public MultiDecisionStruct() { Decisions = new List<FlowDecisionOutput>(); }
        public MultiDecisionStruct(List<FlowDecisionOutput> decisions) { Decisions = decisions; }

        public List<FlowDecisionOutput> Decisions { get; set; }

        /// <summary>
        /// Assigning through the indexer replaces any factory already stored under id, so the last
        /// registration for a name wins.
        /// </summary>
        public static void Register(string id, Func<object> ctor) { __ctors[id] = ctor; }

        public static object CreateInstance(string id)
        {
            Func<object> ctor;
            // Names are matched by the dictionary's default ordinal, case-sensitive comparison. An
            // unregistered name throws, with the name in the message.
            if (!__ctors.TryGetValue(id, out ctor)) throw new Exception("Unknown class name: " + id + " for interface MultiDecision.");
            return ctor();
        }
    }

    public class MultiDecisionStruct_JsonNetConverter : JsonNetConverter<MultiDecisionStruct>
    {
        public override void WriteJson(JsonWriter writer, MultiDecisionStruct v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("decisions"); serializer.Serialize(writer, v.Decisions);
            writer.WriteEndObject();
        }

        public override MultiDecisionStruct ReadJson(JsonReader reader, Type objectType, MultiDecisionStruct existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // A missing decisions key throws. A JSON-null one leaves Decisions null.
            return new MultiDecisionStruct(jo["decisions"].ToObject<List<FlowDecisionOutput>>(serializer));
        }
    }
}
