/*
 * Describes an inventory disposal as a list of ItemUnit entries plus an optional BucketID,
 * together with its JSON converter. Writing emits an "items" array, each element produced by the
 * shared serializer, and adds "bucket" as a string only when one is set. Reading loads the object,
 * deserializes each array element back into an ItemUnit in order, and rebuilds the bucket with
 * BucketID.From when the key holds a non-null value.
 */
using System.Collections.Generic;


using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Services.Bookkeeper {
    [JsonConverter(typeof(InventoryDispose_JsonNetConverter))]
    public class InventoryDispose {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        public static readonly string RTTI_CLASSNAME = "InventoryDispose";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.InventoryDispose";

        public InventoryDispose() {
            // Starting with an empty list lets a default-built instance be serialized, since
            // WriteJson enumerates Items without a null check.
            Items = new System.Collections.Generic.List<ItemUnit>();
        }

        /// <summary>
        /// The given list is stored as is, so later changes made by the caller show up in Items.
        /// </summary>
        public InventoryDispose(System.Collections.Generic.List<ItemUnit> items, BucketID bucket) {
            Items = items;
            Bucket = bucket;
        }

        public string GetPackageName() {
            return RTTI_PACKAGE;
        }

        public string GetClassName() {
            return RTTI_CLASSNAME;
        }

        public string GetFullClassName() {
            return RTTI_FULLCLASSNAME;
        }
        //SecMemberStart
        public System.Collections.Generic.List<ItemUnit> Items { get; set; }
        /// <summary>
        /// Optional: a null bucket leaves the key out of the JSON entirely.
        /// </summary>
        public BucketID Bucket { get; set; }
        //SecMemberEnd
    }

    public class InventoryDispose_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InventoryDispose> {
        public InventoryDispose_JsonNetConverter() {
        }

        public override void WriteJson(JsonWriter writer, InventoryDispose v, JsonSerializer serializer) {
            writer.WriteStartObject();

            writer.WritePropertyName("items");
            writer.WriteStartArray();
            foreach(ItemUnit item in v.Items) {
                // Passing each item through the serializer applies ItemUnit's own converter and
                // settings rather than writing fields here.
                serializer.Serialize(writer, item);
            }
            writer.WriteEndArray();
            if(v.Bucket != null) {
                writer.WritePropertyName("bucket");
                writer.WriteValue(v.Bucket.ToString());
            }
            writer.WriteEndObject();
        }

        public override InventoryDispose ReadJson(JsonReader reader, System.Type objectType, InventoryDispose existingValue,
                                       bool hasExistingValue, JsonSerializer serializer) {
            JObject jo = JObject.Load(reader);
            System.Collections.Generic.List<ItemUnit> t0 = new System.Collections.Generic.List<ItemUnit>();
            // "items" is required and must be an array, because the cast and loop use it without a
            // presence check.
            foreach(JToken item in (JArray)jo["items"]) {
                // Each element gets its own reader, so it is deserialized on its own without
                // moving the outer reader.
                ItemUnit uitem = serializer.Deserialize<ItemUnit>(item.CreateReader());
                t0.Add(uitem);
            }
            BucketID t1 = null;
            // A missing key and an explicit JSON null both leave the bucket null, which matches
            // WriteJson leaving the key out.
            if(jo["bucket"] != null && jo["bucket"].Type != JTokenType.Null) {
                t1 = BucketID.From(jo["bucket"].Value<string>());
            }
            return new InventoryDispose
            (t0,
             t1
            );
        }
    }
}
