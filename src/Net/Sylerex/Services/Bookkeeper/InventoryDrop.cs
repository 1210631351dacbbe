/*
 * Describes an inventory drop that names a single BucketID, along with its JSON converter. The
 * bucket is required in both directions. Writing always emits it as a string taken from ToString,
 * and reading always passes the "bucket" value to BucketID.From. Neither side checks for absence
 * or null.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Services.Bookkeeper {
    [JsonConverter(typeof(InventoryDrop_JsonNetConverter))]
    public class InventoryDrop {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        public static readonly string RTTI_CLASSNAME = "InventoryDrop";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.InventoryDrop";

        /// <summary>
        /// The parameterless constructor leaves Bucket null, so Bucket has to be set before
        /// WriteJson runs, because WriteJson calls ToString on it directly.
        /// </summary>
        public InventoryDrop() {
        }

        public InventoryDrop(BucketID bucket) {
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
        public BucketID Bucket { get; set; }
        //SecMemberEnd
    }

    public class InventoryDrop_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InventoryDrop> {
        public InventoryDrop_JsonNetConverter() {
        }

        public override void WriteJson(JsonWriter writer, InventoryDrop v, JsonSerializer serializer) {
            writer.WriteStartObject();

            writer.WritePropertyName("bucket");
            // There is no null guard here, unlike the optional bucket in InventoryGrant and
            // InventoryDispose.
            writer.WriteValue(v.Bucket.ToString());

            writer.WriteEndObject();
        }

        public override InventoryDrop ReadJson(JsonReader reader, System.Type objectType, InventoryDrop existingValue,
                                       bool hasExistingValue, JsonSerializer serializer) {
            // The whole object is loaded first, so "bucket" is found no matter where it sits among
            // the properties.
            JObject jo = JObject.Load(reader);
            return new InventoryDrop
            (BucketID.From(jo["bucket"].Value<string>())
            );
        }
    }
}
