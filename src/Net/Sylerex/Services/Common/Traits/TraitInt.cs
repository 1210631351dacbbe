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
 
    
    [JsonConverter(typeof(TraitInt_JsonNetConverter))]
    public partial interface TraitInt: TraitBase
    {


        // [!] Default int value
        int Value { get; set; }

        // Conveys the name of the field
        new string Name { get; set; }
    }

    
    public partial class TraitIntStruct : TraitBase, TraitInt, IRTTI
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.common.traits.TraitInt";
        public static readonly string RTTI_CLASSNAME = "Struct";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.common.traits.TraitInt.Struct";
        private static Dictionary<String, Func<object>> __ctors;
        /// <summary>
        /// This registry is separate from the other trait registries. TraitIntStruct itself is
        /// found by this scan.
        /// </summary>
        static TraitIntStruct()
        {
            __ctors = new Dictionary<string, Func<object>>();
            var trg = typeof(TraitInt);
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
        public TraitIntStruct() { }
        /// <summary>
        /// Sets both fields. The parameterless constructor leaves Value 0 and Name null.
        /// </summary>
        public TraitIntStruct(int value, string  name) { this.Value = value; this.Name = name; }

        // Field Value
        // [!] Default int value
        public int Value { get; set; }

        // Field Name
        // Conveys the name of the field
        public new string Name { get; set; }
    }

    #region JsonConverters
    public partial class TraitInt_JsonNetConverter : IRT.Marshaller.JsonNetConverter<TraitInt>
    {

        /// <summary>
        /// The key is the runtime instance's full class name, which ReadJson resolves through this
        /// registry.
        /// </summary>
        public override void WriteJson(JsonWriter writer, TraitInt value, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName(value.GetFullClassName());
            serializer.Serialize(writer, value);
            writer.WriteEndObject();
        }
        public override TraitInt ReadJson(JsonReader reader, Type objectType, TraitInt existingValue, bool hasExistingValue, JsonSerializer serializer)
        {

            var jo = JObject.Load(reader);
            var jp = jo.Properties().First();
            // An id missing from this registry throws, even if the TraitBase registry knows it.
            var res = TraitIntStruct.CreateInstance(jp.Name);
            serializer.Populate(jp.Value.CreateReader(), res);
            return (TraitInt) res;
        }
    }
    public partial class TraitIntStruct_JsonNetConverter : IRT.Marshaller.JsonNetConverter<TraitIntStruct>
    {
        public override void WriteJson(JsonWriter writer, TraitIntStruct v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            // [!] Default int value
            writer.WritePropertyName("value");
            writer.WriteValue(v.Value);
        
            writer.WritePropertyName("name");
            writer.WriteValue(v.Name);
            writer.WriteEndObject();
        }
        public override TraitIntStruct ReadJson(JsonReader reader, Type objectType, TraitIntStruct existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);

            return new TraitIntStruct(
                        // [!] Default int value
        value: (int)jo["value"],

                        name: (string)jo["name"]
                      );
        }
    }
    #endregion
}
