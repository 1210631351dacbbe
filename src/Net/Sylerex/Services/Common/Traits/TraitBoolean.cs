/*
 * Defines a boolean trait, a named true/false value, as an interface extending TraitBase, with a
 * concrete class and two converters. The class keeps its own registry of constructors, filled on
 * first use of the class by scanning the executing assembly for classes that implement
 * TraitBoolean and expose RTTI_FULLCLASSNAME. The interface converter writes the class-name
 * wrapper and, on reading, uses this registry to choose which class to build. The class converter
 * writes and reads the flat value and name fields inside that wrapper.
 */
using IRT;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
namespace Net.Sylerex.Services.Common.Traits
{

    
    [JsonConverter(typeof(TraitBoolean_JsonNetConverter))]
    public partial interface TraitBoolean: TraitBase
    {


        // [!] Default boolean value
        bool Value { get; set; }

        // Conveys the name of the field
        new string Name { get; set; }
    }

    
    [JsonConverter(typeof(TraitBooleanStruct_JsonNetConverter))]
    public partial class TraitBooleanStruct : TraitBase, TraitBoolean, IRTTI
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.common.traits.TraitBoolean";
        public static readonly string RTTI_CLASSNAME = "Struct";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.common.traits.TraitBoolean.Struct";
        /// <summary>
        /// This registry is separate from TraitBaseStruct's and holds only classes assignable to
        /// TraitBoolean, so the TraitBase.Struct key is unknown here.
        /// </summary>
        private static Dictionary<String, Func<object>> __ctors;
        static TraitBooleanStruct()
        {
            __ctors = new Dictionary<string, Func<object>>();
            var trg = typeof(TraitBoolean);
            var asss = new [] {Assembly.GetExecutingAssembly()};
            foreach (var ass in asss)
            {
                Type[] types = null;
                try
                {
                    // If the assembly's types cannot be listed, the registry stays empty instead
                    // of the type's initialization failing. Every later CreateInstance call then
                    // throws.
                    types = ass.GetTypes();
                }
                catch (Exception e)
                {
                    continue;
                }
                foreach(var tp in types)
                if (trg.IsAssignableFrom(tp))
                        if (!tp.IsInterface) {
                            var fi = tp.GetField("RTTI_FULLCLASSNAME");
                            if (fi != null) {
                                // For TraitBooleanStruct the key is
                                // "net.sylerex.services.common.traits.TraitBoolean.Struct".
                                Register((string) fi.GetValue(null),
                                    () => { var cc = Activator.CreateInstance(tp); return cc; });
                            }
                        }
            }

        }

        public new string GetPackageName(){return RTTI_PACKAGE;}
        public new string GetClassName(){return RTTI_CLASSNAME;}
        public new string GetFullClassName(){return RTTI_FULLCLASSNAME;}
        
        // Constructors
        public TraitBooleanStruct() { }
        /// <summary>
        /// The class converter's ReadJson builds instances with this constructor, while the
        /// registry's Activator call needs the parameterless one above. The single public Name
        /// property below satisfies both TraitBase.Name and TraitBoolean.Name.
        /// </summary>
        public TraitBooleanStruct(bool value, string  name) { this.Value = value; this.Name = name; }

        // Field Value
        // [!] Default boolean value
        public bool Value { get; set; }

        // Field Name
        // Conveys the name of the field
        public new string Name { get; set; }

        public static void Register(string id, Func<object> ctor)
        {
            // Replaces any constructor already stored under id, including one added by the static
            // scan.
            __ctors[id] = ctor;
        }
        public static void Unregister(string id)
        {
            __ctors.Remove(id);
        }
        public static object CreateInstance(string id)
        {
            Func<object> ctor;
            // Keys are compared exactly, including case, so a TraitBase key or a differently cased
            // name fails here.
            if (!__ctors.TryGetValue(id, out ctor))
            {
                throw new Exception("Unknown class name: " + id + " for interface TraitBoolean.");
            }
            return ctor();
        }
    }

    #region JsonConverters
    public partial class TraitBoolean_JsonNetConverter : IRT.Marshaller.JsonNetConverter<TraitBoolean>
    {

        /// <summary>
        /// new TraitBooleanStruct(true, "sound") is written as
        /// {"net.sylerex.services.common.traits.TraitBoolean.Struct": {"value": true, "name":
        /// "sound"}}.
        /// </summary>
        public override void WriteJson(JsonWriter writer, TraitBoolean value, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName(value.GetFullClassName());
            serializer.Serialize(writer, value);
            writer.WriteEndObject();
        }
        public override TraitBoolean ReadJson(JsonReader reader, Type objectType, TraitBoolean existingValue, bool hasExistingValue, JsonSerializer serializer)
        {

            var jo = JObject.Load(reader);
            // Only the first property is read, and its name must be a key in TraitBooleanStruct's
            // registry. With the registry built from this assembly, an instance written by
            // WriteJson reads back as the same class.
            var jp = jo.Properties().First();
            var res = TraitBooleanStruct.CreateInstance(jp.Name);
            serializer.Populate(jp.Value.CreateReader(), res);
            return (TraitBoolean) res;
        }
    }
    public partial class TraitBooleanStruct_JsonNetConverter : IRT.Marshaller.JsonNetConverter<TraitBooleanStruct>
    {
        public override void WriteJson(JsonWriter writer, TraitBooleanStruct v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            // [!] Default boolean value
            writer.WritePropertyName("value");
            // Written as a JSON boolean, not a string, which is the form the Value<bool> read in
            // ReadJson takes back.
            writer.WriteValue(v.Value);
        
            writer.WritePropertyName("name");
            writer.WriteValue(v.Name);
            writer.WriteEndObject();
        }
        public override TraitBooleanStruct ReadJson(JsonReader reader, Type objectType, TraitBooleanStruct existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);

            // Both keys are required and matched case-sensitively. A missing "value" or "name"
            // makes the read throw, so {"Value": true} is rejected.
            return new TraitBooleanStruct(
                        // [!] Default boolean value
        value: jo["value"].Value<bool>(),

                        name: jo["name"].Value<string>()
                      );
        }
    }
    #endregion
}
