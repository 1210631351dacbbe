/*
 * Converts a pair of device data and a list of trait contexts to and from JSON. Both directions
 * hand each element to the serializer, so the device data and each trait are written and read by
 * whatever converters their types carry. This converter only builds the outer object and the
 * "contexts" array.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using IRT;
using IRT.Marshaller;

namespace Net.Sylerex.Services.Vortex {
    public class ClientTraitData_JsonNetConverter: IRT.Marshaller.JsonNetConverter<ClientTraitData> {
        public override void WriteJson(JsonWriter writer, ClientTraitData v, JsonSerializer serializer) {
            writer.WriteStartObject();
            writer.WritePropertyName("deviceData");
            serializer.Serialize(writer, v.DeviceData);
            writer.WritePropertyName("contexts");
            writer.WriteStartArray();
            // Contexts must be non-null here; the constructor with arguments can store a null
            // list.
            foreach (var item in v.Contexts) {
                serializer.Serialize(writer, item);
            }
            writer.WriteEndArray();
            writer.WriteEndObject();
        }
        public override ClientTraitData ReadJson(JsonReader reader, Type objectType, ClientTraitData existingValue, bool hasExistingValue, JsonSerializer serializer) {
            var obj = JObject.Load(reader);
            var rdContexts = new List<Net.Sylerex.Services.Common.Traits.Trait>();
            // Both "contexts" and "deviceData" must be present: a missing array makes the loop
            // throw, and a missing device entry makes CreateReader fail.
            foreach (var item in (JArray)obj["contexts"]) {
                // Each element is read as the Trait type, so which class each element becomes is
                // decided by the serializer's handling of that type; list order is kept.
                var val = serializer.Deserialize<Net.Sylerex.Services.Common.Traits.Trait>(item.CreateReader());
                rdContexts.Add(val);
            }
            return new ClientTraitData(
              serializer.Deserialize<DeviceData>(obj["deviceData"].CreateReader()),
              rdContexts
            );
        }
    }
    [Newtonsoft.Json.JsonConverter(typeof(ClientTraitData_JsonNetConverter))]
    public class ClientTraitData {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.vortex";
        public static readonly string RTTI_CLASSNAME = "ClientTraitData";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.vortex.ClientTraitData";
        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        /// <summary>
        /// Starts with an empty list so a fresh object can be written without a null check;
        /// DeviceData stays null until set, and a null DeviceData is written as JSON null.
        /// </summary>
        public ClientTraitData() {
            Contexts = new List<Net.Sylerex.Services.Common.Traits.Trait>() ;
        }

        public ClientTraitData(DeviceData deviceData, List<Net.Sylerex.Services.Common.Traits.Trait> contexts)
            : this() {
            DeviceData = deviceData;
            Contexts = contexts;
        }

        public DeviceData DeviceData { get; set; }
        public List<Net.Sylerex.Services.Common.Traits.Trait> Contexts { get; set; }
    }
}
