/*
 * Carries the reason a coupon was rejected and stores it in JSON as {"kind": name}, where name is
 * the BadCouponType member.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Services.Bookkeeper
{
    [JsonConverter(typeof(BadCouponFailure_JsonNetConverter))]
    public class BadCouponFailure
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        public static readonly string RTTI_CLASSNAME = "BadCouponFailure";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.BadCouponFailure";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public BadCouponFailure() {}
        /// <summary>
        /// Stores the kind as given.
        /// </summary>
        public BadCouponFailure(BadCouponType kind) { Kind = kind; }

        public BadCouponType Kind { get; set; }
    }

    public class BadCouponFailure_JsonNetConverter : JsonNetConverter<BadCouponFailure>
    {
        public override void WriteJson(JsonWriter writer, BadCouponFailure v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            // Calls the enum's own ToString, which writes the member name. A number outside the
            // defined members is written as digits, and BadCouponTypeHelpers.From rejects it on
            // read.
            writer.WritePropertyName("kind"); writer.WriteValue(v.Kind.ToString());
            writer.WriteEndObject();
        }

        public override BadCouponFailure ReadJson(JsonReader reader, Type objectType, BadCouponFailure existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // A missing kind key throws, and an unknown name throws ArgumentOutOfRangeException
            // from From.
            return new BadCouponFailure(BadCouponTypeHelpers.From(jo["kind"].Value<string>()));
        }
    }
}
