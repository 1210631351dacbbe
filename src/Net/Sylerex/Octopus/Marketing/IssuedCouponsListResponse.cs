/*
 * Carries a list of issued coupons together with an Iterator value, written as {"all": [...],
 * "iterator": ...}. Both members go through the serializer, so IdentifiedCoupon and Iterator are
 * written and read by their own converters. Reading loads the whole object first, so property
 * order in the input does not matter.
 */
using System;
using System.Collections.Generic;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Net.Sylerex.Octopus.Common;
using Net.Sylerex.Services.Bookkeeper;

namespace Net.Sylerex.Octopus.Marketing
{
    [JsonConverter(typeof(IssuedCouponsListResponse_JsonNetConverter))]
    public class IssuedCouponsListResponse
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.marketing";
        public static readonly string RTTI_CLASSNAME = "IssuedCouponsListResponse";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.marketing.IssuedCouponsListResponse";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        /// <summary>
        /// Only All is initialised here. Iterator stays null, and writing such an instance emits
        /// "iterator": null.
        /// </summary>
        public IssuedCouponsListResponse() { All = new List<IdentifiedCoupon>(); }
        public IssuedCouponsListResponse(List<IdentifiedCoupon> all, Iterator iterator) { All = all; Iterator = iterator; }

        public List<IdentifiedCoupon> All { get; set; }
        public Iterator Iterator { get; set; }
    }

    public class IssuedCouponsListResponse_JsonNetConverter : JsonNetConverter<IssuedCouponsListResponse>
    {
        public override void WriteJson(JsonWriter writer, IssuedCouponsListResponse v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("all"); serializer.Serialize(writer, v.All);
            writer.WritePropertyName("iterator"); serializer.Serialize(writer, v.Iterator);
            writer.WriteEndObject();
        }

        public override IssuedCouponsListResponse ReadJson(JsonReader reader, Type objectType, IssuedCouponsListResponse existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // Both properties are looked up by exact name, and extra properties in the input are
            // ignored.
            return new IssuedCouponsListResponse(jo["all"].ToObject<List<IdentifiedCoupon>>(serializer), jo["iterator"].ToObject<Iterator>(serializer));
        }
    }
}
