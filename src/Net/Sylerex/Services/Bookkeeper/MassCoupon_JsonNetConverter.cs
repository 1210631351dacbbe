/*
 * Converts a MassCoupon to and from a flat JSON object with camelCase keys. The layout matches the
 * MassCouponDataStruct converter, except for an added "id" key between code and goods that carries
 * the CouponID as a string. Null dates, message and limit are omitted on write and read back as
 * null. Every other key is always written and is required on read. Reading builds the result
 * through the ten-argument constructor and ignores existingValue.
 */
#pragma warning disable 219, 162

namespace Net.Sylerex.Services.Bookkeeper
{
    using System;
    using System.Collections.Generic;
    
    using IRT;
    using IRT.Marshaller;
    
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    
    
    public class MassCoupon_JsonNetConverter : JsonNetConverter<MassCoupon>
    {
        public MassCoupon_JsonNetConverter() { }
        
        public override void WriteJson(JsonWriter writer, MassCoupon v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("name");
            writer.WriteValue(v.Name);
            {
                if (v.ValidTill != null)
                {
                    writer.WritePropertyName("validTill");
                    // The format is chosen per value: DateTimeKind.Utc selects TsuDefault, and
                    // Local or Unspecified selects TszDefault.
                    writer.WriteValue(v.ValidTill.Value.ToString(v.ValidTill.Value.Kind == System.DateTimeKind.Utc ? IRT.Marshaller.JsonNetTimeFormats.TsuDefault : IRT.Marshaller.JsonNetTimeFormats.TszDefault));
                }
            }
            {
                if (v.ValidFrom != null)
                {
                    writer.WritePropertyName("validFrom");
                    writer.WriteValue(v.ValidFrom.Value.ToString(v.ValidFrom.Value.Kind == System.DateTimeKind.Utc ? IRT.Marshaller.JsonNetTimeFormats.TsuDefault : IRT.Marshaller.JsonNetTimeFormats.TszDefault));
                }
            }
            writer.WritePropertyName("code");
            writer.WriteValue(v.Code);
            writer.WritePropertyName("id");
            // Id is written through its ToString, and ReadJson reverses this with CouponID.From,
            // so the two must agree on the text form.
            writer.WriteValue(v.Id.ToString());
            writer.WritePropertyName("goods");
            {
                writer.WriteStartArray();
                {
                    // Goods is enumerated directly and must be non-null. Each item's JSON is
                    // whatever the serializer produces for ItemUnit.
                    foreach (var item in v.Goods)
                    {
                        serializer.Serialize(writer, item);
                    }
                }
                writer.WriteEndArray();
            }
            writer.WritePropertyName("claims");
            writer.WriteValue(v.Claims);
            if (v.Message != null)
            {
                writer.WritePropertyName("message");
                writer.WriteValue(v.Message);
            }
            writer.WritePropertyName("disabled");
            writer.WriteValue(v.Disabled);
            // Limit and message are the only non-date fields that can be left out; claims and
            // disabled are always written.
            if (v.Limit != null)
            {
                writer.WritePropertyName("limit");
                writer.WriteValue(v.Limit.Value);
            }
            writer.WriteEndObject();
        }
        
        public override MassCoupon ReadJson(JsonReader reader, Type objectType, MassCoupon existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Keys are fetched by name from the loaded JObject, so their order in the input does
            // not matter. A missing required key (name, code, id, goods, claims or disabled) makes
            // reading throw.
            var jo = JObject.Load(reader);
            var name = jo["name"].Value<String>();
            System.Nullable<DateTime> validTill = default(System.Nullable<DateTime>);
            {
                if (jo["validTill"] != null && jo["validTill"].Type != Newtonsoft.Json.Linq.JTokenType.Null)
                {
                    // Uses ParseExact with the Tsz pattern and the invariant culture, so a string
                    // in any other shape throws FormatException.
                    validTill = DateTime.ParseExact(jo["validTill"].Value<String>(), IRT.Marshaller.JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture);
                }
            }
            System.Nullable<DateTime> validFrom = default(System.Nullable<DateTime>);
            {
                if (jo["validFrom"] != null && jo["validFrom"].Type != Newtonsoft.Json.Linq.JTokenType.Null)
                {
                    validFrom = DateTime.ParseExact(jo["validFrom"].Value<String>(), IRT.Marshaller.JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture);
                }
            }
            var code = jo["code"].Value<String>();
            // Unlike the optional keys, id has no null check before CouponID.From turns its text
            // back into a CouponID.
            var id = CouponID.From(jo["id"].Value<String>());
            var goods = new System.Collections.Generic.List<ItemUnit>();
            {
                // The as-cast gives null for a non-array goods value, which makes the loop throw.
                // Each element is deserialized as an ItemUnit in array order.
                foreach (var item in jo["goods"] as JArray)
                {
                    {
                        var item_item = serializer.Deserialize<ItemUnit>(item.CreateReader());
                        goods.Add(item_item);
                    }
                }
            }
            var claims = jo["claims"].Value<Int64>();
            String message = null;
            // An absent message and a JSON-null message both give null.
            if (jo["message"] != null && jo["message"].Type != Newtonsoft.Json.Linq.JTokenType.Null)
            {
                message = jo["message"].Value<String>();
            }
            var disabled = jo["disabled"].Value<Boolean>();
            System.Nullable<Int64> limit = default(System.Nullable<Int64>);
            {
                // Limit stays null unless the key holds a non-null token, and that token must
                // convert to Int64.
                if (jo["limit"] != null && jo["limit"].Type != Newtonsoft.Json.Linq.JTokenType.Null)
                {
                    limit = jo["limit"].Value<Int64>();
                }
            }
            // Returns a fresh MassCoupon that owns the newly built goods list.
            return new MassCoupon(name, validTill, validFrom, code, id, goods, claims, message, disabled, limit);
        }
    }
}
