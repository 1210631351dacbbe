/*
 * Defines the long-valued trait contract and two JSON forms for it. Code typed as TraitLong goes
 * through the interface converter, which wraps the object in a single property named by its full
 * class name. The inner object is written by TraitLongStruct's own converter as a flat {"value",
 * "name"} object. On reading, the wrapper key is resolved through TraitLongStruct's static
 * registry, which its static constructor fills from the executing assembly, and the inner fields
 * are then populated onto the new object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using IRT;
using IRT.Marshaller;

namespace Net.Sylerex.Services.Common.Traits {
    [JsonConverter(typeof(TraitLong_JsonNetConverter))]
    public interface TraitLong : TraitBase
    {
        long Value { get; set; }
        /// <summary>
        /// Redeclared with new; the class's single public Name property satisfies both this and the
        /// base declaration.
        /// </summary>
        new string Name { get; set; }
    }

    /// <summary>
    /// Writes a TraitLong as a one-property wrapper keyed by its full class name, e.g.
    /// {"net.sylerex.services.common.traits.TraitLong.Struct": {"value": 5, "name": "x"}}. ReadJson
    /// uses that key to pick the class it builds.
    /// </summary>
    public class TraitLong_JsonNetConverter : IRT.Marshaller.JsonNetConverter<TraitLong> {
        public TraitLong_JsonNetConverter() {
        }
        public override void WriteJson(JsonWriter writer, TraitLong value, JsonSerializer serializer) {
            writer.WriteStartObject();
            writer.WritePropertyName(value.GetFullClassName());
            // The runtime class carries its own converter attribute, which takes precedence over
            // the interface's, so this call writes the flat inner object instead of re-entering
            // this converter.
            serializer.Serialize(writer, value);
            writer.WriteEndObject();
        }
        public override TraitLong ReadJson(JsonReader reader, Type objectType, TraitLong existingValue, bool hasExistingValue, JsonSerializer serializer) {
            var obj = JObject.Load(reader);
            // Only the first property is used and any further ones are ignored; an empty object
            // makes First throw, and an unregistered key makes CreateInstance throw.
            var first = obj.Properties().First();
            var result = TraitLongStruct.CreateInstance(first.Name);
            // Populate fills the instance just created from the inner object, so for the example
            // above Value becomes 5 and Name "x"; existingValue is not used.
            serializer.Populate(first.Value.CreateReader(), result);
            return (TraitLong)result;
        }
    }
    [Newtonsoft.Json.JsonConverter(typeof(TraitLongStruct_JsonNetConverter))]
    public class TraitLongStruct : TraitBase, TraitLong, IRTTI {
        #region RTTI Generate section

        public static readonly string RTTI_PACKAGE = "net.sylerex.services.common.traits.TraitLong";
        public static readonly string RTTI_CLASSNAME = "Struct";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.common.traits.TraitLong.Struct";
        /// <summary>
        /// Maps a full class name to a factory and is shared across the type; the static
        /// constructor fills it first, and Register and Unregister change it afterwards.
        /// </summary>
        static private Dictionary<string, Func<object>> __ctors = new Dictionary<string, Func<object>>();

        public TraitLongStruct() {
        }

        public TraitLongStruct(long value, string name)
            : this() {
            Value = value;
            Name = name;
        }

        static TraitLongStruct() {
            var interfaceType = typeof(TraitLong);
            var assemblies = new [] {Assembly.GetExecutingAssembly() };
            foreach (var assembly in assemblies) {
                Type[] assm_types = null;
                try {
                    assm_types = assembly.GetTypes();
                } catch (Exception) {
                    continue;
                }
                foreach (var tp in assm_types) {
                    if (!interfaceType.IsAssignableFrom(tp) || tp.IsInterface) continue;
                    var field = tp.GetField("RTTI_FULLCLASSNAME");
                    if (field == null) continue;
                    var tmpTp = tp;
                    // The field is read with a null target, so it must be static for this to
                    // succeed.
                    Register((string)field.GetValue(null), () => Activator.CreateInstance(tmpTp));
                }
            }
        }

        public string GetPackageName() { return RTTI_PACKAGE; }

        public string GetClassName() { return RTTI_CLASSNAME; }

        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
        #endregion

        public long Value { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Returns only the name; the long value is dropped.
        /// </summary>
        public TraitBase ToTraitBase() { return new TraitBaseStruct { Name = Name }; }

        public void LoadTraitBase(TraitBase value) { Name = value.Name ; }

        public TraitLong ToTraitLong() { return new TraitLongStruct { Value = Value, Name = Name } ; }

        public void LoadTraitLong(TraitLong value) { Value = value.Value; Name = value.Name ; }

        public static void Register(string id, Func<object> ctor) {
            __ctors[id] = ctor;
        }

        public static void Unregister(string id) {
            __ctors.Remove(id);
        }

        public static object CreateInstance(string id) {
            Func<object> ctor;
            // Unknown ids throw instead of returning null.
            if (!__ctors.TryGetValue(id, out ctor)) {
                throw new Exception("Unknown class name: " + id + " for interface TraitLong.");
            }
            return ctor();
        }
    }
    public class TraitLongStruct_JsonNetConverter: IRT.Marshaller.JsonNetConverter<TraitLongStruct> {
        public override void WriteJson(JsonWriter writer, TraitLongStruct v, JsonSerializer serializer) {
            writer.WriteStartObject();
            writer.WritePropertyName("value");
            writer.WriteValue(v.Value);
            writer.WritePropertyName("name");
            writer.WriteValue(v.Name);
            writer.WriteEndObject();
        }
        public override TraitLongStruct ReadJson(JsonReader reader, Type objectType, TraitLongStruct existingValue, bool hasExistingValue, JsonSerializer serializer) {
            var obj = JObject.Load(reader);
            // A "value" that is missing or outside the long range fails the read; a missing "name"
            // becomes null.
            return new TraitLongStruct(
              obj["value"].Value<long>(),
              (string)obj["name"]);
        }
    }

}
