/*
 * Converts a MassCouponDataStruct to and from a flat JSON object keyed by camelCase field names,
 * with no type wrapper. Writing emits fields in a fixed order and leaves out validTill, validFrom,
 * message and limit when they are null; name, code, goods, claims and disabled are always present.
 * Reading looks each key up by name, so input order does not matter. It treats absent and
 * JSON-null optional keys alike and builds the result through the nine-argument constructor.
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
    
    
    public class MassCouponDataStruct_JsonNetConverter : JsonNetConverter<MassCouponDataStruct>
    {
        public MassCouponDataStruct_JsonNetConverter() { }
        
        public override void WriteJson(JsonWriter writer, MassCouponDataStruct v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("name");
            // Name and code are written even when null, and then appear as JSON null.
            writer.WriteValue(v.Name);
            {
                if (v.ValidTill != null)
                {
                    writer.WritePropertyName("validTill");
                    // A UTC DateTime is formatted with TsuDefault, and any other Kind (Local or
                    // Unspecified) with TszDefault. The text therefore depends on Kind as well as
                    // on the instant.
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
            writer.WritePropertyName("goods");
            {
                writer.WriteStartArray();
                {
                    // Each ItemUnit is passed back to the serializer. Goods must not be null,
                    // because it is enumerated directly.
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
            if (v.Limit != null)
            {
                writer.WritePropertyName("limit");
                writer.WriteValue(v.Limit.Value);
            }
            writer.WriteEndObject();
        }
        
        /// <summary>
        /// The required keys are name, code, goods, claims and disabled. If one is missing, the
        /// lookup yields null and reading fails with an exception. existingValue is never updated;
        /// a new instance is returned instead.
        /// </summary>
        public override MassCouponDataStruct ReadJson(JsonReader reader, Type objectType, MassCouponDataStruct existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            var name = jo["name"].Value<String>();
            System.Nullable<DateTime> validTill = default(System.Nullable<DateTime>);
            {
                if (jo["validTill"] != null && jo["validTill"].Type != Newtonsoft.Json.Linq.JTokenType.Null)
                {
                    // Both date keys are parsed with the single Tsz pattern under the invariant
                    // culture. Text that does not match makes ParseExact throw FormatException.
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
            var goods = new System.Collections.Generic.List<ItemUnit>();
            {
                // A goods value that is not a JSON array makes the as-cast yield null, and the
                // loop then throws. An empty array gives an empty list.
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
            // An absent key and an explicit null both leave message null, which matches WriteJson
            // dropping the key when message is null.
            if (jo["message"] != null && jo["message"].Type != Newtonsoft.Json.Linq.JTokenType.Null)
            {
                message = jo["message"].Value<String>();
            }
            var disabled = jo["disabled"].Value<Boolean>();
            System.Nullable<Int64> limit = default(System.Nullable<Int64>);
            {
                if (jo["limit"] != null && jo["limit"].Type != Newtonsoft.Json.Linq.JTokenType.Null)
                {
                    // Only an absent or null key yields a null Limit. Any other token must convert
                    // to Int64, or Value throws.
                    limit = jo["limit"].Value<Int64>();
                }
            }
            // The returned record owns the goods list built above.
            return new MassCouponDataStruct(name, validTill, validFrom, code, goods, claims, message, disabled, limit);
        }
    }
}
