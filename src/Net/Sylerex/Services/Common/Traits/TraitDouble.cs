/*
 * Defines a double trait, a named floating-point value, as an interface extending TraitBase, with
 * a concrete class and two converters. On first use, the class's static constructor scans the
 * executing assembly and registers a constructor for each class that implements TraitDouble and
 * has RTTI_FULLCLASSNAME. When reading through the interface, that registry turns the wrapper key
 * into an empty instance, which the serializer then populates. The class converter alone decides
 * the inner field layout, a numeric "value" and a string "name".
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

    
    [JsonConverter(typeof(TraitDouble_JsonNetConverter))]
    public partial interface TraitDouble: TraitBase
    {


        // [!] Default double value
        double Value { get; set; }

        // Conveys the name of the field
        new string Name { get; set; }
    }

    
    [JsonConverter(typeof(TraitDoubleStruct_JsonNetConverter))]
    public partial class TraitDoubleStruct : TraitBase, TraitDouble, IRTTI
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.common.traits.TraitDouble";
        public static readonly string RTTI_CLASSNAME = "Struct";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.common.traits.TraitDouble.Struct";
        /// <summary>
        /// Filled by the static constructor and changed only through Register and Unregister. It is
        /// separate from the TraitBase registry, which also lists TraitDoubleStruct.
        /// </summary>
        private static Dictionary<String, Func<object>> __ctors;
        static TraitDoubleStruct()
        {
            __ctors = new Dictionary<string, Func<object>>();
            var trg = typeof(TraitDouble);
            var asss = new [] {Assembly.GetExecutingAssembly()};
            foreach (var ass in asss)
            {
                Type[] types = null;
                try
                {
                    types = ass.GetTypes();
                }
                catch (Exception e)
                {
                    // An assembly whose types cannot be listed is skipped, leaving this registry
                    // empty and every CreateInstance call failing.
                    continue;
                }
                foreach(var tp in types)
                if (trg.IsAssignableFrom(tp))
                        if (!tp.IsInterface) {
                            var fi = tp.GetField("RTTI_FULLCLASSNAME");
                            if (fi != null) {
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
        public TraitDoubleStruct() { }
        /// <summary>
        /// Used by the class converter's ReadJson. The parameterless constructor is the one the
        /// registry's Activator call requires.
        /// </summary>
        public TraitDoubleStruct(double value, string  name) { this.Value = value; this.Name = name; }

        // Field Value
        // [!] Default double value
        public double Value { get; set; }

        // Field Name
        // Conveys the name of the field
        public new string Name { get; set; }

        public static void Register(string id, Func<object> ctor)
        {
            // A second registration under the same id replaces the first, with no error.
            __ctors[id] = ctor;
        }
        public static void Unregister(string id)
        {
            __ctors.Remove(id);
        }
        public static object CreateInstance(string id)
        {
            Func<object> ctor;
            // A lookup succeeds only for an exact, case-sensitive match with a registered full
            // class name.
            if (!__ctors.TryGetValue(id, out ctor))
            {
                throw new Exception("Unknown class name: " + id + " for interface TraitDouble.");
            }
            return ctor();
        }
    }

    #region JsonConverters
    public partial class TraitDouble_JsonNetConverter : IRT.Marshaller.JsonNetConverter<TraitDouble>
    {

        /// <summary>
        /// Writes {"net.sylerex.services.common.traits.TraitDouble.Struct": {...}} for this class;
        /// ReadJson resolves that key in this registry.
        /// </summary>
        public override void WriteJson(JsonWriter writer, TraitDouble value, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName(value.GetFullClassName());
            serializer.Serialize(writer, value);
            writer.WriteEndObject();
        }
        public override TraitDouble ReadJson(JsonReader reader, Type objectType, TraitDouble existingValue, bool hasExistingValue, JsonSerializer serializer)
        {

            var jo = JObject.Load(reader);
            // Keys beyond the first property are ignored. The cast throws if the registered
            // constructor builds something that does not implement TraitDouble.
            var jp = jo.Properties().First();
            var res = TraitDoubleStruct.CreateInstance(jp.Name);
            serializer.Populate(jp.Value.CreateReader(), res);
            return (TraitDouble) res;
        }
    }
    public partial class TraitDoubleStruct_JsonNetConverter : IRT.Marshaller.JsonNetConverter<TraitDoubleStruct>
    {
        public override void WriteJson(JsonWriter writer, TraitDoubleStruct v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            // [!] Default double value
            writer.WritePropertyName("value");
            // WriteValue(double) writes a JSON number. Value<double> in ReadJson also accepts an
            // integer token, so {"value": 3} reads back as 3.0.
            writer.WriteValue(v.Value);
        
            writer.WritePropertyName("name");
            writer.WriteValue(v.Name);
            writer.WriteEndObject();
        }
        public override TraitDoubleStruct ReadJson(JsonReader reader, Type objectType, TraitDoubleStruct existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);

            // Both keys must be present under exactly these lowercase names, or the read throws.
            return new TraitDoubleStruct(
                        // [!] Default double value
        value: jo["value"].Value<double>(),

                        name: jo["name"].Value<string>()
                      );
        }
    }
    #endregion
}
