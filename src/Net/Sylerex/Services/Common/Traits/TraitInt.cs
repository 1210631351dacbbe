/*
 * Declares the integer trait contract, a named int value extending TraitBase, and the converter
 * used wherever a TraitInt is written or read through the interface. Writing wraps the value in an
 * object keyed by its full class name. Reading takes that key, builds the instance through
 * TraitIntStruct's registry and then fills it from the inner object.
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
 
    
    [JsonConverter(typeof(TraitInt_JsonNetConverter))]
    public partial interface TraitInt: TraitBase
    {


        // [!] Default int value
        int Value { get; set; }

        // Conveys the name of the field
        new string Name { get; set; }
    }


    #region JsonConverters
    public partial class TraitInt_JsonNetConverter : IRT.Marshaller.JsonNetConverter<TraitInt>
    {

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
            // An unregistered key throws inside CreateInstance. The cast below then requires the
            // created object to implement TraitInt.
            var res = TraitIntStruct.CreateInstance(jp.Name);
            serializer.Populate(jp.Value.CreateReader(), res);
            return (TraitInt) res;
        }
    }
    #endregion
}
