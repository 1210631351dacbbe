/*
 * TradeTransactionSuccess pairs two InventoryTransactionSuccess results, one under
 * grandBucketVersion and one under consumeBucketVersion. Its converter writes both keys every time
 * and reads both back through the same serializer, so the nested type's own converter shapes each
 * value.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Services.Bookkeeper
{
    [JsonConverter(typeof(TradeTransactionSuccess_JsonNetConverter))]
    public class TradeTransactionSuccess
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        public static readonly string RTTI_CLASSNAME = "TradeTransactionSuccess";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.TradeTransactionSuccess";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public TradeTransactionSuccess() {}
        /// <summary>
        /// Both values are stored as given. The parameterless constructor leaves them null, and the
        /// writer then emits JSON null for each.
        /// </summary>
        public TradeTransactionSuccess(InventoryTransactionSuccess grandBucketVersion, InventoryTransactionSuccess consumeBucketVersion) { GrandBucketVersion = grandBucketVersion; ConsumeBucketVersion = consumeBucketVersion; }

        public InventoryTransactionSuccess GrandBucketVersion { get; set; }
        public InventoryTransactionSuccess ConsumeBucketVersion { get; set; }
    }

    public class TradeTransactionSuccess_JsonNetConverter : JsonNetConverter<TradeTransactionSuccess>
    {
        public override void WriteJson(JsonWriter writer, TradeTransactionSuccess v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            // The key order is fixed as grandBucketVersion then consumeBucketVersion, but reading
            // looks keys up by name, so order does not matter on input.
            writer.WritePropertyName("grandBucketVersion"); serializer.Serialize(writer, v.GrandBucketVersion);
            writer.WritePropertyName("consumeBucketVersion"); serializer.Serialize(writer, v.ConsumeBucketVersion);
            writer.WriteEndObject();
        }

        public override TradeTransactionSuccess ReadJson(JsonReader reader, Type objectType, TradeTransactionSuccess existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // Neither key is checked for presence. Each token is converted with the passed
            // serializer so its settings and converters carry through to the nested objects.
            return new TradeTransactionSuccess(jo["grandBucketVersion"].ToObject<InventoryTransactionSuccess>(serializer), jo["consumeBucketVersion"].ToObject<InventoryTransactionSuccess>(serializer));
        }
    }
}
