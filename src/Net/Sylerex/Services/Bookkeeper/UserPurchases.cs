/*
 * Holds one page of a user's payments together with the total count and the OffsetLimit that
 * describes the page. Its converter writes each payment wrapped in an object keyed by that
 * payment's full class name. Every key is required on read.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using IRT;

namespace Net.Sylerex.Services.Bookkeeper {
    [JsonConverter(typeof(UserPurchases_JsonNetConverter))]
    public class UserPurchases
    {
        /// <summary>
        /// The parameterless constructor starts with an empty payment list, so WriteJson can loop
        /// over it without a null check.
        /// </summary>
        public UserPurchases() { Payments = new System.Collections.Generic.List<Net.Sylerex.Services.Bookkeeper.Payment>(); }
        public UserPurchases(int paymentsCount, Net.Sylerex.Services.Shared.OffsetLimit iterator, System.Collections.Generic.List<Net.Sylerex.Services.Bookkeeper.Payment> payments)
        {
            PaymentsCount = paymentsCount;
            Iterator = iterator;
            Payments = payments;
        }
        
        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
        
        /// <summary>
        /// PaymentsCount is a plain int, so it is always written; 0 is written as 0 and never left
        /// out.
        /// </summary>
        public int PaymentsCount { get; set; }
        public Net.Sylerex.Services.Shared.OffsetLimit Iterator { get; set; }
        public System.Collections.Generic.List<Net.Sylerex.Services.Bookkeeper.Payment> Payments { get; set; }

        public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        public static readonly string RTTI_CLASSNAME = "UserPurchases";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.UserPurchases";
    }

    public class UserPurchases_JsonNetConverter : IRT.Marshaller.JsonNetConverter<UserPurchases>
    {
        public override void WriteJson(JsonWriter writer, UserPurchases v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            
            writer.WritePropertyName("paymentsCount");
            writer.WriteValue(v.PaymentsCount);
            
            writer.WritePropertyName("iterator");
            serializer.Serialize(writer, v.Iterator);
            
            writer.WritePropertyName("payments");
            writer.WriteStartArray();
            foreach (var e in v.Payments)
            {
                writer.WriteStartObject();
                // The runtime class name becomes the key, so each element looks like {"<full class
                // name>": {...}} and records its concrete Payment type.
                writer.WritePropertyName(e.GetFullClassName());
                serializer.Serialize(writer, e);
                writer.WriteEndObject();
            }
            writer.WriteEndArray();
            
            writer.WriteEndObject();
        }

        public override UserPurchases ReadJson(JsonReader reader, System.Type objectType, UserPurchases existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            JObject jo = JObject.Load(reader);
            
            // The "iterator" key must be present; if it is missing, jo["iterator"] is null and the
            // call throws.
            var _iterator = jo["iterator"].ToObject<Net.Sylerex.Services.Shared.OffsetLimit>(serializer);
            
            var _payments = new System.Collections.Generic.List<Net.Sylerex.Services.Bookkeeper.Payment>();
            foreach (var je in jo["payments"])
            {
                // The wrapped element is handed to whatever converter is registered for Payment.
                var e = je.ToObject<Net.Sylerex.Services.Bookkeeper.Payment>(serializer);
                _payments.Add(e);
            }
            
            // The count is read last but passed first, to match the constructor's parameter order.
            return new UserPurchases(jo["paymentsCount"].Value<System.Int32>(), _iterator, _payments);
        }
    }
}
