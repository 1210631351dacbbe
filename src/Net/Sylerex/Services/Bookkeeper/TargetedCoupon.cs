/*
 * TargetedCoupon is a coupon record holding a name, an optional validity window, a code, an id, a
 * list of goods, a claim count, a message and a disabled flag. Its Json.NET converter writes it
 * under camelCase keys and rebuilds it through the full constructor. The two dates are the only
 * fields that may be absent on the wire: they are left out when null and read back as null when
 * absent or JSON null. Every other key is written every time and read without a presence check.
 */
using System;
using System.Collections.Generic;
using IRT;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Services.Bookkeeper
{
    [JsonConverter(typeof(TargetedCoupon_JsonNetConverter))]
    public class TargetedCoupon : IdentifiedCoupon, AbstractCouponData, IRTTI
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        public static readonly string RTTI_CLASSNAME = "TargetedCoupon";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.TargetedCoupon";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        /// <summary>
        /// The parameterless constructor sets Goods to an empty list so callers can add to it
        /// directly; the other constructor assigns each argument as given.
        /// </summary>
        public TargetedCoupon() { Goods = new List<ItemUnit>(); }
        public TargetedCoupon(string name, DateTime? validTill, DateTime? validFrom, string code, CouponID id, List<ItemUnit> goods, long claims, string message, bool disabled) { Name = name; ValidTill = validTill; ValidFrom = validFrom; Code = code; Id = id; Goods = goods; Claims = claims; Message = message; Disabled = disabled; }

        public string Name { get; set; }
        public DateTime? ValidTill { get; set; }
        public DateTime? ValidFrom { get; set; }
        public string Code { get; set; }
        public CouponID Id { get; set; }
        public List<ItemUnit> Goods { get; set; }
        public long Claims { get; set; }
        public string Message { get; set; }
        public bool Disabled { get; set; }
    }

    public class TargetedCoupon_JsonNetConverter : JsonNetConverter<TargetedCoupon>
    {
        public override void WriteJson(JsonWriter writer, TargetedCoupon v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("name"); writer.WriteValue(v.Name);
            // The write format depends on Kind: a UTC value uses TsuDefault, while Local or
            // Unspecified uses TszDefault. The date is written as a string, not as a JSON date.
            if (v.ValidTill != null) { writer.WritePropertyName("validTill"); writer.WriteValue(v.ValidTill.Value.ToString(v.ValidTill.Value.Kind == DateTimeKind.Utc ? JsonNetTimeFormats.TsuDefault : JsonNetTimeFormats.TszDefault)); }
            if (v.ValidFrom != null) { writer.WritePropertyName("validFrom"); writer.WriteValue(v.ValidFrom.Value.ToString(v.ValidFrom.Value.Kind == DateTimeKind.Utc ? JsonNetTimeFormats.TsuDefault : JsonNetTimeFormats.TszDefault)); }
            writer.WritePropertyName("code"); writer.WriteValue(v.Code);
            // Id and Goods go through the serializer, so whatever converters their own types carry
            // decide their JSON shape.
            writer.WritePropertyName("id"); serializer.Serialize(writer, v.Id);
            writer.WritePropertyName("goods"); serializer.Serialize(writer, v.Goods);
            writer.WritePropertyName("claims"); writer.WriteValue(v.Claims);
            writer.WritePropertyName("message"); writer.WriteValue(v.Message);
            writer.WritePropertyName("disabled"); writer.WriteValue(v.Disabled);
            writer.WriteEndObject();
        }

        public override TargetedCoupon ReadJson(JsonReader reader, Type objectType, TargetedCoupon existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // Both dates are parsed with the single Tsz format, the invariant culture and
            // DateTimeStyles.None, so a string that does not match throws FormatException. Id and
            // Goods are rebuilt with the same serializer so their converters apply.
            return new TargetedCoupon(jo["name"].Value<string>(), jo["validTill"] == null || jo["validTill"].Type == JTokenType.Null ? (DateTime?)null : DateTime.ParseExact(jo["validTill"].Value<string>(), JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None), jo["validFrom"] == null || jo["validFrom"].Type == JTokenType.Null ? (DateTime?)null : DateTime.ParseExact(jo["validFrom"].Value<string>(), JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None), jo["code"].Value<string>(), jo["id"].ToObject<CouponID>(serializer), jo["goods"].ToObject<List<ItemUnit>>(serializer), jo["claims"].Value<long>(), jo["message"].Value<string>(), jo["disabled"].Value<bool>());
        }
    }
}
