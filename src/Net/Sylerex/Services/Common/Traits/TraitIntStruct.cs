/*
 * Maps an int-valued trait with a name to and from JSON, and keeps a type-wide lookup from full
 * class names to factories. The converter writes a flat object {"value": n, "name": s} and reads
 * it back through the two-argument constructor. When the class is first used, its static
 * constructor scans the executing assembly for every concrete TraitInt implementer that exposes an
 * RTTI_FULLCLASSNAME field. It registers a factory for each one, so CreateInstance can later turn
 * a class-name string into a new object.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using IRT;
using IRT.Marshaller;

namespace Net.Sylerex.Services.Common.Traits {
    public class TraitIntStruct_JsonNetConverter: IRT.Marshaller.JsonNetConverter<TraitIntStruct> {
        public override void WriteJson(JsonWriter writer, TraitIntStruct v, JsonSerializer serializer) {
            writer.WriteStartObject();
            writer.WritePropertyName("value");
            writer.WriteValue(v.Value);
            writer.WritePropertyName("name");
            writer.WriteValue(v.Name);
            writer.WriteEndObject();
        }
        /// <summary>
        /// A missing "value" makes the read fail, while a missing "name" becomes null through the
        /// string cast.
        /// </summary>
        public override TraitIntStruct ReadJson(JsonReader reader, Type objectType, TraitIntStruct existingValue, bool hasExistingValue, JsonSerializer serializer) {
            var obj = JObject.Load(reader);
            return new TraitIntStruct(
              obj["value"].Value<int>(),
              (string)obj["name"]);
        }
    }
    [Newtonsoft.Json.JsonConverter(typeof(TraitIntStruct_JsonNetConverter))]
    public class TraitIntStruct : TraitBase, TraitInt, IRTTI {
        #region RTTI Generate section

        public static readonly string RTTI_PACKAGE = "net.sylerex.services.common.traits.TraitInt";
        public static readonly string RTTI_CLASSNAME = "Struct";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.common.traits.TraitInt.Struct";
        /// <summary>
        /// Shared by all callers; this initializer runs before the static constructor body, so the
        /// registry exists when the scan calls Register.
        /// </summary>
        static private Dictionary<string, Func<object>> __ctors = new Dictionary<string, Func<object>>();

        public TraitIntStruct() {
        }

        public TraitIntStruct(int value, string name)
            : this() {
            Value = value;
            Name = name;
        }

        static TraitIntStruct() {
            var interfaceType = typeof(TraitInt);
            var assemblies = new [] {Assembly.GetExecutingAssembly() };
            foreach (var assembly in assemblies) {
                Type[] assm_types = null;
                // If the assembly's types cannot be loaded, the assembly is skipped and no factory
                // is registered from it.
                try {
                    assm_types = assembly.GetTypes();
                } catch (Exception) {
                    continue;
                }
                foreach (var tp in assm_types) {
                    if (!interfaceType.IsAssignableFrom(tp) || tp.IsInterface) continue;
                    var field = tp.GetField("RTTI_FULLCLASSNAME");
                    if (field == null) continue;
                    // Copied so each factory lambda keeps its own type; Activator.CreateInstance
                    // needs a public parameterless constructor and fails only when the factory is
                    // called.
                    var tmpTp = tp;
                    Register((string)field.GetValue(null), () => Activator.CreateInstance(tmpTp));
                }
            }
        }

        public string GetPackageName() { return RTTI_PACKAGE; }

        public string GetClassName() { return RTTI_CLASSNAME; }

        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
        #endregion

        public int Value { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Keeps only the name; the int value is dropped.
        /// </summary>
        public TraitBase ToTraitBase() { return new TraitBaseStruct { Name = Name }; }

        public void LoadTraitBase(TraitBase value) { Name = value.Name ; }

        public TraitInt ToTraitInt() { return new TraitIntStruct { Value = Value, Name = Name } ; }

        public void LoadTraitInt(TraitInt value) { Value = value.Value; Name = value.Name ; }

        /// <summary>
        /// Overwrites any factory already stored under the same id.
        /// </summary>
        public static void Register(string id, Func<object> ctor) {
            __ctors[id] = ctor;
        }

        public static void Unregister(string id) {
            __ctors.Remove(id);
        }

        public static object CreateInstance(string id) {
            Func<object> ctor;
            if (!__ctors.TryGetValue(id, out ctor)) {
                throw new Exception("Unknown class name: " + id + " for interface TraitInt.");
            }
            return ctor();
        }
    }

}
