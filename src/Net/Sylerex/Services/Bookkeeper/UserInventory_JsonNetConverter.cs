/*
 * Reads and writes UserInventory as an object holding detached and additional arrays of buckets
 * and a single primary bucket. Every Bucket is handed to the serializer, so its JSON shape is
 * whatever the serializer produces for Bucket. Reading loads the whole object first and rebuilds
 * each list element by element in array order before calling the three-argument constructor.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using IRT.Transport;
using IRT.Marshaller;

namespace Net.Sylerex.Services.Bookkeeper
{
    public class UserInventory_JsonNetConverter : JsonNetConverter<UserInventory>
    {
        public UserInventory_JsonNetConverter()
        {
        }

        override public void WriteJson(JsonWriter writer, UserInventory v, JsonSerializer serializer)
        {
            writer.WriteStartObject();

            writer.WritePropertyName("detached");
            writer.WriteStartArray();
            for (int i=0 ; i<v.Detached.Count ; i++)
            {
                serializer.Serialize(writer, v.Detached[i]);
            }
            writer.WriteEndArray();

            writer.WritePropertyName("additional");
            writer.WriteStartArray();
            for (int i=0 ; i<v.Additional.Count ; i++)
            {
                serializer.Serialize(writer, v.Additional[i]);
            }
            writer.WriteEndArray();

            writer.WritePropertyName("primary");
            // Primary is written as a single value, not an array; a null Primary is passed to the
            // serializer as null.
            serializer.Serialize(writer, v.Primary);

            writer.WriteEndObject();
        }

        override public UserInventory ReadJson(JsonReader reader, Type objectType, UserInventory existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            JObject jsonObj = JObject.Load(reader);
            List<Bucket> DetachedValue = new List<Bucket>();
            foreach (var k in ((JArray)jsonObj["detached"]))
            {
                Bucket k_value = (Bucket)serializer.Deserialize<Bucket>(k.CreateReader());
                DetachedValue.Add(k_value);
            }
            List<Bucket> AdditionalValue = new List<Bucket>();
            foreach (var k in ((JArray)jsonObj["additional"]))
            {
                Bucket k_value = (Bucket)serializer.Deserialize<Bucket>(k.CreateReader());
                AdditionalValue.Add(k_value);
            }
            // An absent primary property makes the indexer return null, so CreateReader throws;
            // the property must be present.
            Bucket PrimaryValue = (Bucket)serializer.Deserialize<Bucket>(jsonObj["primary"].CreateReader());
            return new UserInventory(DetachedValue, AdditionalValue, PrimaryValue);
        }
    }
}
