/*
 * Defines the string-valued trait contract and its two JSON shapes, built the same way as the
 * other traits. Values typed as the interface pass through a wrapper whose only key is the full
 * class name, and that key selects a factory from TraitStringStruct's registry. The concrete class
 * then reads and writes itself flat through its own converter. The class's static constructor
 * fills the registry by scanning the executing assembly for concrete implementers, and it runs
 * before the registry is first read.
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
    [JsonConverter(typeof(TraitString_JsonNetConverter))]
    public interface TraitString : TraitBase
    {
        string Value { get; set; }
        /// <summary>
        /// Hides the base Name with new; one public property on the class implements both.
        /// </summary>
        new string Name { get; set; }
    }

    /// <summary>
    /// Uses the same wrapper as the other traits: one property named by the full class name that
    /// holds the inner object, e.g. {"net.sylerex.services.common.traits.TraitString.Struct":
    /// {"value": "a", "name": "b"}}.
    /// </summary>
    public class TraitString_JsonNetConverter : IRT.Marshaller.JsonNetConverter<TraitString> {
        public TraitString_JsonNetConverter() {
        }
        public override void WriteJson(JsonWriter writer, TraitString value, JsonSerializer serializer) {
            writer.WriteStartObject();
            writer.WritePropertyName(value.GetFullClassName());
            // Serializes with the object's runtime type, whose own converter attribute writes the
            // inner value and name.
            serializer.Serialize(writer, value);
            writer.WriteEndObject();
        }
        public override TraitString ReadJson(JsonReader reader, Type objectType, TraitString existingValue, bool hasExistingValue, JsonSerializer serializer) {
            var obj = JObject.Load(reader);
            // An empty wrapper makes First throw; with several properties, only the first decides
            // the type and fills the object.
            var first = obj.Properties().First();
            var result = TraitStringStruct.CreateInstance(first.Name);
            // Inner fields are copied onto the instance just created; existingValue is ignored, so
            // each read yields a new object.
            serializer.Populate(first.Value.CreateReader(), result);
            return (TraitString)result;
        }
    }
    [Newtonsoft.Json.JsonConverter(typeof(TraitStringStruct_JsonNetConverter))]
    public class TraitStringStruct : TraitBase, TraitString, IRTTI {
        #region RTTI Generate section

        public static readonly string RTTI_PACKAGE = "net.sylerex.services.common.traits.TraitString";
        public static readonly string RTTI_CLASSNAME = "Struct";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.common.traits.TraitString.Struct";
        static private Dictionary<string, Func<object>> __ctors = new Dictionary<string, Func<object>>();

        public TraitStringStruct() {
        }

        public TraitStringStruct(string value, string name)
            : this() {
            Value = value;
            Name = name;
        }

        /// <summary>
        /// Runs once, before the first use of the type; field initializers, including the registry,
        /// run before this body.
        /// </summary>
        static TraitStringStruct() {
            var interfaceType = typeof(TraitString);
            var assemblies = new [] {Assembly.GetExecutingAssembly() };
            foreach (var assembly in assemblies) {
                Type[] assm_types = null;
                try {
                    assm_types = assembly.GetTypes();
                } catch (Exception) {
                    continue;
                }
                foreach (var tp in assm_types) {
                    // Keeps only non-interface types assignable to TraitString; types without a
                    // public RTTI_FULLCLASSNAME field are dropped by the next check.
                    if (!interfaceType.IsAssignableFrom(tp) || tp.IsInterface) continue;
                    var field = tp.GetField("RTTI_FULLCLASSNAME");
                    if (field == null) continue;
                    var tmpTp = tp;
                    Register((string)field.GetValue(null), () => Activator.CreateInstance(tmpTp));
                }
            }
        }

        public string GetPackageName() { return RTTI_PACKAGE; }

        public string GetClassName() { return RTTI_CLASSNAME; }

        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
        #endregion

        public string Value { get; set; }

        public string Name { get; set; }

        public TraitBase ToTraitBase() { return new TraitBaseStruct { Name = Name }; }

        public void LoadTraitBase(TraitBase value) { Name = value.Name ; }

        /// <summary>
        /// Returns a new object; the strings are shared but cannot change in place.
        /// </summary>
        public TraitString ToTraitString() { return new TraitStringStruct { Value = Value, Name = Name } ; }

        public void LoadTraitString(TraitString value) { Value = value.Value; Name = value.Name ; }

        public static void Register(string id, Func<object> ctor) {
            // Registering an id twice keeps the last factory.
            __ctors[id] = ctor;
        }

        public static void Unregister(string id) {
            __ctors.Remove(id);
        }

        /// <summary>
        /// Looks up the id and calls its factory, so each call returns a new object; unknown ids
        /// throw.
        /// </summary>
        public static object CreateInstance(string id) {
            Func<object> ctor;
            if (!__ctors.TryGetValue(id, out ctor)) {
                throw new Exception("Unknown class name: " + id + " for interface TraitString.");
            }
            return ctor();
        }
    }
    public class TraitStringStruct_JsonNetConverter: IRT.Marshaller.JsonNetConverter<TraitStringStruct> {
        public override void WriteJson(JsonWriter writer, TraitStringStruct v, JsonSerializer serializer) {
            writer.WriteStartObject();
            writer.WritePropertyName("value");
            writer.WriteValue(v.Value);
            writer.WritePropertyName("name");
            writer.WriteValue(v.Name);
            writer.WriteEndObject();
        }
        public override TraitStringStruct ReadJson(JsonReader reader, Type objectType, TraitStringStruct existingValue, bool hasExistingValue, JsonSerializer serializer) {
            var obj = JObject.Load(reader);
            return new TraitStringStruct(
              (string)obj["value"],
              (string)obj["name"]);
        }
    }

}
