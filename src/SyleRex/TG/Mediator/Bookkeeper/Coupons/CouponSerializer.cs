/*
 * CouponsState holds the unclaimed targeted coupons and the claimed coupons. Its converter is
 * write-only and turns it into one JSON object with Version, Unclaimed and Claimed properties.
 */
using System;
using System.Collections.Generic;
using IRT.Marshaller;
using Net.Sylerex.Services.Bookkeeper;
using Newtonsoft.Json;

namespace SyleRex.TG.Mediator.Bookkeeper.Coupons
{
    [JsonConverter(typeof(CouponsStateSerializer))]
    public class CouponsState : Controller.BaseControllerState 
    {
        public List<TargetedCoupon> Unclaimed = new List<TargetedCoupon>();
        public List<IdentifiedCoupon> Claimed = new List<IdentifiedCoupon>();
    }

    public class CouponsStateSerializer : JsonNetConverter<CouponsState> 
    {
        /// <summary>
        /// With CanRead false Json.NET does not call ReadJson, so this converter only takes part in
        /// writing.
        /// </summary>
        public override bool CanRead
        {
            get
            {
                return false;
            }
        }

        public override void WriteJson(JsonWriter writer, CouponsState value, JsonSerializer serializer)
        {
            writer.WriteStartObject();

            // save state version
            writer.WritePropertyName("Version");
            writer.WriteValue(value.Version);

            //save TargetedCoupon
            writer.WritePropertyName("Unclaimed");
            serializer.Serialize(writer, value.Unclaimed);

            //save IdentifiedCoupon
            writer.WritePropertyName("Claimed");
            writer.WriteStartArray();
            // Each claimed coupon is wrapped in a single-property object keyed by its
            // GetFullClassName value, so every entry in the written array carries its concrete
            // type name; Unclaimed above is serialized as a plain list with no such wrapper.
            foreach (var bucket in value.Claimed)
            {
                writer.WriteStartObject();
                writer.WritePropertyName(bucket.GetFullClassName());
                serializer.Serialize(writer, bucket);
                writer.WriteEndObject();
            }
            writer.WriteEndArray();

            writer.WriteEndObject();
            
        }

        public override CouponsState ReadJson(JsonReader reader, Type objectType, CouponsState existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            throw new NotImplementedException();
        }
    }
}
