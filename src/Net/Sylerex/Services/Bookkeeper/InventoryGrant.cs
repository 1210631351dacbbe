/*
 * Describes an inventory grant as a list of ItemUnit entries plus an optional BucketID, with its
 * JSON converter. Serialization emits an "items" array in list order, each entry written by the
 * shared serializer, and adds "bucket" only when it is set. Deserialization reverses this: it
 * rebuilds every array element as an ItemUnit and creates the bucket through BucketID.From only
 * when a non-null value is present.
 */
using System.Collections.Generic;


using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Services.Bookkeeper {
    [JsonConverter(typeof(InventoryGrant_JsonNetConverter))]
    public class InventoryGrant {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        public static readonly string RTTI_CLASSNAME = "InventoryGrant";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.InventoryGrant";

        public InventoryGrant() {
            // An empty list keeps WriteJson working for default-built instances, because it loops
            // over Items directly.
            Items = new System.Collections.Generic.List<ItemUnit>();
        }

        /// <summary>
        /// Both arguments are stored without copying or validation; items must not be null before
        /// serialization.
        /// </summary>
        public InventoryGrant(System.Collections.Generic.List<ItemUnit> items, BucketID bucket) {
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
        /// Null is allowed and results in no "bucket" key on output.
        /// </summary>
        public BucketID Bucket { get; set; }
        //SecMemberEnd
    }

    public class InventoryGrant_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InventoryGrant> {
        public InventoryGrant_JsonNetConverter() {
        }

        public override void WriteJson(JsonWriter writer, InventoryGrant v, JsonSerializer serializer) {
            writer.WriteStartObject();

            writer.WritePropertyName("items");
            writer.WriteStartArray();
            foreach(ItemUnit item in v.Items) {
                // Delegating to the serializer lets ItemUnit's own converter decide how each entry
                // looks.
                serializer.Serialize(writer, item);
            }
            writer.WriteEndArray();
            if(v.Bucket != null) {
                writer.WritePropertyName("bucket");
                writer.WriteValue(v.Bucket.ToString());
            }
            writer.WriteEndObject();
        }

        public override InventoryGrant ReadJson(JsonReader reader, System.Type objectType, InventoryGrant existingValue,
                                       bool hasExistingValue, JsonSerializer serializer) {
            JObject jo = JObject.Load(reader);
            System.Collections.Generic.List<ItemUnit> t0 = new System.Collections.Generic.List<ItemUnit>();
            // The cast assumes "items" exists as an array; an empty array produces an empty list.
            foreach(JToken item in (JArray)jo["items"]) {
                // CreateReader gives each element a separate reader, so the element is read on its
                // own.
                ItemUnit uitem = serializer.Deserialize<ItemUnit>(item.CreateReader());
                t0.Add(uitem);
            }
            BucketID t1 = null;
            // Both checks are needed: the indexer returns null for a missing key, while an
            // explicit null arrives as a token of type Null.
            if(jo["bucket"] != null && jo["bucket"].Type != JTokenType.Null) {
                t1 = BucketID.From(jo["bucket"].Value<string>());
            }
            return new InventoryGrant
            (t0,
             t1
            );
        }
    }
}
