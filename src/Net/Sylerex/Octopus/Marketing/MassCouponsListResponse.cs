/*
 * Holds a list of MassCoupon entries plus an Iterator and converts them to and from {"all": [...],
 * "iterator": ...}. The converter only arranges the two property names and defers each value to
 * the serializer, so the element type and Iterator keep control of their own JSON.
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
    [JsonConverter(typeof(MassCouponsListResponse_JsonNetConverter))]
    public class MassCouponsListResponse
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.marketing";
        public static readonly string RTTI_CLASSNAME = "MassCouponsListResponse";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.marketing.MassCouponsListResponse";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        /// <summary>
        /// A fresh instance has an empty list but a null Iterator. The two-argument constructor
        /// keeps both references exactly as passed.
        /// </summary>
        public MassCouponsListResponse() { All = new List<MassCoupon>(); }
        public MassCouponsListResponse(List<MassCoupon> all, Iterator iterator) { All = all; Iterator = iterator; }

        public List<MassCoupon> All { get; set; }
        public Iterator Iterator { get; set; }
    }

    public class MassCouponsListResponse_JsonNetConverter : JsonNetConverter<MassCouponsListResponse>
    {
        public override void WriteJson(JsonWriter writer, MassCouponsListResponse v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("all"); serializer.Serialize(writer, v.All);
            writer.WritePropertyName("iterator"); serializer.Serialize(writer, v.Iterator);
            writer.WriteEndObject();
        }

        public override MassCouponsListResponse ReadJson(JsonReader reader, Type objectType, MassCouponsListResponse existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // Property order in the input does not matter, because the object is loaded whole
            // before the two lookups.
            return new MassCouponsListResponse(jo["all"].ToObject<List<MassCoupon>>(serializer), jo["iterator"].ToObject<Iterator>(serializer));
        }
    }
}
