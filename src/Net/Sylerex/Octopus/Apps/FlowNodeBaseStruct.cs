/*
 * Carries a flow node's base fields, id and name, and also keeps a class-name registry for the
 * FlowNodeBase classes in its assembly. The static constructor scans the assembly once, before the
 * class is first used, and CreateInstance turns a registered RTTI full name into a new object. The
 * converter writes id as a number and writes name even when it is null, then reads both back by
 * key.
 */
using System;
using System.Collections.Generic;
using IRT;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Octopus.Apps
{
    [JsonConverter(typeof(FlowNodeBaseStruct_JsonNetConverter))]
    public class FlowNodeBaseStruct : FlowNodeBase, IRTTI
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps.FlowNodeBase";
        public static readonly string RTTI_CLASSNAME = "Struct";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.FlowNodeBase.Struct";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        /// <summary>
        /// Static field initializers run ahead of the static constructor body, so the dictionary
        /// exists when the scan registers into it.
        /// </summary>
        private static readonly Dictionary<string, Func<object>> __ctors = new Dictionary<string, Func<object>>();

        /// <summary>
        /// Registers every class of this assembly that implements FlowNodeBase and names itself in RTTI_FULLCLASSNAME.
        /// </summary>
        static FlowNodeBaseStruct()
        {
            foreach (var tp in typeof(FlowNodeBase).Assembly.GetTypes())
            {
                // Any class assignable to FlowNodeBase that has a public RTTI_FULLCLASSNAME field
                // counts. This class registers as "net.sylerex.octopus.apps.FlowNodeBase.Struct".
                var field = typeof(FlowNodeBase).IsAssignableFrom(tp) && !tp.IsInterface ? tp.GetField("RTTI_FULLCLASSNAME") : null;
                if (field != null) Register((string)field.GetValue(null), () => Activator.CreateInstance(tp));
            }
        }

        public FlowNodeBaseStruct() {}
        public FlowNodeBaseStruct(ushort id, string name) { Id = id; Name = name; }

        public ushort Id { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// Can also be called later to add a factory, or to replace one under the same id.
        /// </summary>
        public static void Register(string id, Func<object> ctor) { __ctors[id] = ctor; }

        public static object CreateInstance(string id)
        {
            Func<object> ctor;
            // The lookup is exact and case-sensitive; an unknown name throws and names the
            // interface.
            if (!__ctors.TryGetValue(id, out ctor)) throw new Exception("Unknown class name: " + id + " for interface FlowNodeBase.");
            return ctor();
        }
    }

    public class FlowNodeBaseStruct_JsonNetConverter : JsonNetConverter<FlowNodeBaseStruct>
    {
        public override void WriteJson(JsonWriter writer, FlowNodeBaseStruct v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("id"); writer.WriteValue(v.Id);
            writer.WritePropertyName("name"); writer.WriteValue(v.Name);
            writer.WriteEndObject();
        }

        public override FlowNodeBaseStruct ReadJson(JsonReader reader, Type objectType, FlowNodeBaseStruct existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // Both keys are required. The id goes through ushort conversion, so values outside 0
            // to 65535 fail.
            return new FlowNodeBaseStruct(jo["id"].Value<ushort>(), jo["name"].Value<string>());
        }
    }
}
