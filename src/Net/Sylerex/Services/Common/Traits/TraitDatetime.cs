/*
 * Defines a datetime trait, a named DateTime value, as an interface extending TraitBase, with a
 * concrete class that keeps its own constructor registry, and two converters. The static
 * constructor fills the registry from the executing assembly's classes that implement
 * TraitDatetime and carry RTTI_FULLCLASSNAME. The interface converter uses the registry to build
 * the class named by the wrapper key. The class converter writes the DateTime as text, choosing
 * the format by the value's Kind, and reads it back with an exact parse against one fixed format.
 */
using IRT;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
namespace Net.Sylerex.Services.Common.Traits
{

    
    [JsonConverter(typeof(TraitDatetime_JsonNetConverter))]
    public partial interface TraitDatetime: TraitBase
    {


        // [!] Default datetime value

        System.DateTime Value { get; set; }

        // Conveys the name of the field
        new string Name { get; set; }
    }

    
    [JsonConverter(typeof(TraitDatetimeStruct_JsonNetConverter))]
    public partial class TraitDatetimeStruct : TraitBase, TraitDatetime, IRTTI
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.common.traits.TraitDatetime";
        public static readonly string RTTI_CLASSNAME = "Struct";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.common.traits.TraitDatetime.Struct";
        /// <summary>
        /// Holds only classes assignable to TraitDatetime and is separate from the other trait
        /// registries, so a boolean or double key is unknown here.
        /// </summary>
        private static Dictionary<String, Func<object>> __ctors;
        static TraitDatetimeStruct()
        {
            __ctors = new Dictionary<string, Func<object>>();
            var trg = typeof(TraitDatetime);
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
        public TraitDatetimeStruct() { }
        /// <summary>
        /// Stores the DateTime as given, including its Kind, which WriteJson later uses to choose
        /// the output format.
        /// </summary>
        public TraitDatetimeStruct(System.DateTime  value, string  name) { this.Value = value; this.Name = name; }

        // Field Value
        // [!] Default datetime value

        public System.DateTime Value { get; set; }

        // Field Name
        // Conveys the name of the field
        public new string Name { get; set; }

        /// <summary>
        /// Overwrites any constructor already registered under the same id.
        /// </summary>
        public static void Register(string id, Func<object> ctor)
        {
            __ctors[id] = ctor;
        }
        public static void Unregister(string id)
        {
            __ctors.Remove(id);
        }
        public static object CreateInstance(string id)
        {
            Func<object> ctor;
            // Throws for any id that the scan or Register did not add; keys are compared
            // case-sensitively.
            if (!__ctors.TryGetValue(id, out ctor))
            {
                throw new Exception("Unknown class name: " + id + " for interface TraitDatetime.");
            }
            return ctor();
        }
    }

    #region JsonConverters
    public partial class TraitDatetime_JsonNetConverter : IRT.Marshaller.JsonNetConverter<TraitDatetime>
    {

        public override void WriteJson(JsonWriter writer, TraitDatetime value, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            // Writes the same class-name wrapper as the other trait interfaces. The DateTime
            // formatting happens inside it, in the class converter.
            writer.WritePropertyName(value.GetFullClassName());
            serializer.Serialize(writer, value);
            writer.WriteEndObject();
        }
        public override TraitDatetime ReadJson(JsonReader reader, Type objectType, TraitDatetime existingValue, bool hasExistingValue, JsonSerializer serializer)
        {

            var jo = JObject.Load(reader);
            var jp = jo.Properties().First();
            // The wrapper key selects the class from TraitDatetimeStruct's registry, and Populate
            // then fills the new, empty instance from the inner object.
            var res = TraitDatetimeStruct.CreateInstance(jp.Name);
            serializer.Populate(jp.Value.CreateReader(), res);
            return (TraitDatetime) res;
        }
    }
    public partial class TraitDatetimeStruct_JsonNetConverter : IRT.Marshaller.JsonNetConverter<TraitDatetimeStruct>
    {
        public override void WriteJson(JsonWriter writer, TraitDatetimeStruct v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            // [!] Default datetime value

            writer.WritePropertyName("value");
            // A value whose Kind is Utc is written with JsonNetTimeFormats.TsuDefault, and Local
            // and Unspecified values both use TszDefault. Either way the result is written as a
            // JSON string.
            writer.WriteValue(v.Value.ToString(v.Value.Kind == DateTimeKind.Utc ? JsonNetTimeFormats.TsuDefault : JsonNetTimeFormats.TszDefault));
        
            writer.WritePropertyName("name");
            writer.WriteValue(v.Name);
            writer.WriteEndObject();
        }
        public override TraitDatetimeStruct ReadJson(JsonReader reader, Type objectType, TraitDatetimeStruct existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);

            // The first argument is passed by position as value. ParseExact accepts only text
            // matching JsonNetTimeFormats.Tsz under the invariant culture and throws
            // FormatException for anything else; a missing "name" key also makes the read throw.
            return new TraitDatetimeStruct(
                        // [!] Default datetime value

                        DateTime.ParseExact(jo["value"].Value<string>(), JsonNetTimeFormats.Tsz, CultureInfo.InvariantCulture, DateTimeStyles.None)
, 

                        name: jo["name"].Value<string>()
                      );
        }
    }
    #endregion
}
