/*
 * Defines the base trait contract, which carries only a name, together with a concrete class, a
 * registry that maps full class names to constructors, and two converters. The static constructor
 * fills the registry once by scanning the executing assembly for every class that implements
 * TraitBase and exposes an RTTI_FULLCLASSNAME field. The boolean, datetime and double trait
 * classes satisfy both conditions, so they are registered here as well. The interface converter
 * wraps a value in an object keyed by its full class name and, on reading, uses that key to create
 * the instance from the registry before filling it. The class converter handles only the flat
 * {"name": ...} object.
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
    // Conveys the name of the field
    
    [JsonConverter(typeof(TraitBase_JsonNetConverter))]
    public partial interface TraitBase: IRTTI
    {


        string Name { get; set; }
    }

    
    [JsonConverter(typeof(TraitBaseStruct_JsonNetConverter))]
    public partial class TraitBaseStruct : TraitBase, IRTTI
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.common.traits.TraitBase";
        public static readonly string RTTI_CLASSNAME = "Struct";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.common.traits.TraitBase.Struct";
        /// <summary>
        /// Keyed by full class name. The static constructor and Register/Unregister write it,
        /// CreateInstance reads it, and it is shared by every caller of those static methods.
        /// </summary>
        private static Dictionary<String, Func<object>> __ctors;
        static TraitBaseStruct()
        {
            __ctors = new Dictionary<string, Func<object>>();
            var trg = typeof(TraitBase);
            var asss = new [] {Assembly.GetExecutingAssembly()};
            foreach (var ass in asss)
            {
                Type[] types = null;
                try
                {
                    // If GetTypes throws, for example when some type cannot be loaded, the
                    // assembly is skipped and adds no registrations. Later lookups then fail with
                    // the "Unknown class name" error.
                    types = ass.GetTypes();
                }
                catch (Exception e)
                {
                    continue;
                }
                foreach(var tp in types)
                if (trg.IsAssignableFrom(tp))
                        if (!tp.IsInterface) {
                            // Interfaces are skipped because Activator cannot create them. A class
                            // found here also needs a public parameterless constructor, or its
                            // delegate throws when CreateInstance calls it. GetField finds a
                            // public static field, and GetValue(null) reads it without an
                            // instance.
                            var fi = tp.GetField("RTTI_FULLCLASSNAME");
                            if (fi != null) {
                                // Register overwrites an existing key, so if two classes share one
                                // RTTI_FULLCLASSNAME, the one scanned last wins. Each lambda
                                // captures its own tp, because a foreach variable is fresh on
                                // every iteration.
                                Register((string) fi.GetValue(null),
                                    () => { var cc = Activator.CreateInstance(tp); return cc; });
                            }
                        }
            }

        }

        public string GetPackageName(){return RTTI_PACKAGE;}
        public string GetClassName(){return RTTI_CLASSNAME;}
        public string GetFullClassName(){return RTTI_FULLCLASSNAME;}
        
        // Constructors
        public TraitBaseStruct() { }
        public TraitBaseStruct(string  name) { this.Name = name; }

        // Field Name
        public string Name { get; set; }

        /// <summary>
        /// Builds a separate TraitBaseStruct holding only Name. Since strings are immutable, the
        /// copy and this instance do not affect each other afterwards.
        /// </summary>
        public TraitBase ToTraitBase()
        {
            return new TraitBaseStruct()
            {
                Name = Name
            };
        }
        public void LoadTraitBase(TraitBase value)
        {
            Name = value.Name;
        }

        public static void Register(string id, Func<object> ctor)
        {
            // Assigning through the indexer replaces any earlier constructor under the same id
            // instead of throwing on a duplicate.
            __ctors[id] = ctor;
        }
        public static void Unregister(string id)
        {
            __ctors.Remove(id);
        }
        public static object CreateInstance(string id)
        {
            Func<object> ctor;
            // An id that neither the scan nor Register added throws here. Otherwise each call runs
            // the stored delegate and returns a new object.
            if (!__ctors.TryGetValue(id, out ctor))
            {
                throw new Exception("Unknown class name: " + id + " for interface TraitBase.");
            }
            return ctor();
        }
    }

    #region JsonConverters
    public partial class TraitBase_JsonNetConverter : IRT.Marshaller.JsonNetConverter<TraitBase>
    {

        public override void WriteJson(JsonWriter writer, TraitBase value, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            // A TraitBaseStruct named x is written as
            // {"net.sylerex.services.common.traits.TraitBase.Struct": {"name": "x"}}. The inner
            // object comes from serializing the value by its runtime type.
            writer.WritePropertyName(value.GetFullClassName());
            serializer.Serialize(writer, value);
            writer.WriteEndObject();
        }
        public override TraitBase ReadJson(JsonReader reader, Type objectType, TraitBase existingValue, bool hasExistingValue, JsonSerializer serializer)
        {

            var jo = JObject.Load(reader);
            // The first property's name selects the class, and Populate fills the newly created,
            // empty instance from that property's value. The cast throws if an id added through
            // Register builds an object that does not implement TraitBase.
            var jp = jo.Properties().First();
            var res = TraitBaseStruct.CreateInstance(jp.Name);
            serializer.Populate(jp.Value.CreateReader(), res);
            return (TraitBase) res;
        }
    }
    public partial class TraitBaseStruct_JsonNetConverter : IRT.Marshaller.JsonNetConverter<TraitBaseStruct>
    {
        public override void WriteJson(JsonWriter writer, TraitBaseStruct v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
        
            writer.WritePropertyName("name");
            writer.WriteValue(v.Name);
            writer.WriteEndObject();
        }
        public override TraitBaseStruct ReadJson(JsonReader reader, Type objectType, TraitBaseStruct existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);

            // The "name" key is matched case-sensitively. A missing key makes the read throw,
            // while a JSON null gives a null Name.
            return new TraitBaseStruct(
                        name: jo["name"].Value<string>()
                      );
        }
    }
    #endregion
}
