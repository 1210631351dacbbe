/*
 * Holds full flow data and also serves as a registry that maps RTTI full class names to factories
 * for the FlowData classes in its assembly. The static constructor fills the registry by
 * reflection before the class is first used. CreateInstance then builds an object from a class
 * name: for instance, "net.sylerex.octopus.apps.FlowData.Struct" yields a new FlowDataStruct. The
 * converter writes all five fields every time, nulls included, and reads them back by key.
 */
using System;
using System.Collections.Generic;
using IRT;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Net.Sylerex.Octopus.Auth;
using Net.Sylerex.Octopus.Common;

namespace Net.Sylerex.Octopus.Apps
{
    [JsonConverter(typeof(FlowDataStruct_JsonNetConverter))]
    public class FlowDataStruct : FlowData, IRTTI
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps.FlowData";
        public static readonly string RTTI_CLASSNAME = "Struct";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.FlowData.Struct";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        /// <summary>
        /// This initializer runs before the static constructor body, so the dictionary already
        /// exists when the scan registers into it.
        /// </summary>
        private static readonly Dictionary<string, Func<object>> __ctors = new Dictionary<string, Func<object>>();

        /// <summary>
        /// Registers every class of this assembly that implements FlowData and names itself in RTTI_FULLCLASSNAME.
        /// </summary>
        static FlowDataStruct()
        {
            foreach (var tp in typeof(FlowData).Assembly.GetTypes())
            {
                // A type is kept only if it is not an interface, can be assigned to FlowData, and
                // exposes a public field named RTTI_FULLCLASSNAME. This class passes the test as
                // well and registers under its own name.
                var field = typeof(FlowData).IsAssignableFrom(tp) && !tp.IsInterface ? tp.GetField("RTTI_FULLCLASSNAME") : null;
                // Each loop pass gets its own tp, so every lambda creates its own type. Creation
                // needs a public parameterless constructor and fails only when the factory is
                // called.
                if (field != null) Register((string)field.GetValue(null), () => Activator.CreateInstance(tp));
            }
        }

        public FlowDataStruct() { Tags = new List<Tag>(); }
        public FlowDataStruct(string name, UserID createdBy, List<Tag> tags, string content, string design) { Name = name; CreatedBy = createdBy; Tags = tags; Content = content; Design = design; }

        public string Name { get; set; }
        public UserID CreatedBy { get; set; }
        public List<Tag> Tags { get; set; }
        public string Content { get; set; }
        public string Design { get; set; }

        /// <summary>
        /// Assigning by index replaces an earlier factory with the same id, so the last
        /// registration wins.
        /// </summary>
        public static void Register(string id, Func<object> ctor) { __ctors[id] = ctor; }

        public static object CreateInstance(string id)
        {
            Func<object> ctor;
            // Ids match by exact, case-sensitive string. An unknown id throws, with the id in the
            // message.
            if (!__ctors.TryGetValue(id, out ctor)) throw new Exception("Unknown class name: " + id + " for interface FlowData.");
            return ctor();
        }
    }

    public class FlowDataStruct_JsonNetConverter : JsonNetConverter<FlowDataStruct>
    {
        public override void WriteJson(JsonWriter writer, FlowDataStruct v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("name"); writer.WriteValue(v.Name);
            writer.WritePropertyName("createdBy"); serializer.Serialize(writer, v.CreatedBy);
            writer.WritePropertyName("tags"); serializer.Serialize(writer, v.Tags);
            writer.WritePropertyName("content"); writer.WriteValue(v.Content);
            writer.WritePropertyName("design"); writer.WriteValue(v.Design);
            writer.WriteEndObject();
        }

        public override FlowDataStruct ReadJson(JsonReader reader, Type objectType, FlowDataStruct existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // Every key must be present. JSON null strings written above read back as null.
            return new FlowDataStruct(jo["name"].Value<string>(), jo["createdBy"].ToObject<UserID>(serializer), jo["tags"].ToObject<List<Tag>>(serializer), jo["content"].Value<string>(), jo["design"].Value<string>());
        }
    }
}
