/*
 * Holds one payment record and a registry of factories for every Payment class, which is found by
 * reflection when the class is first used. PaymentStruct_JsonNetConverter writes the record as a
 * flat object with fixed lowercase keys and rebuilds it through the full constructor.
 * Payment_JsonNetConverter uses CreateInstance to pick the concrete class from a wrapper key
 * before filling it.
 */
using System;
using System.Collections.Generic;
using IRT;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Services.Bookkeeper
{
    [JsonConverter(typeof(PaymentStruct_JsonNetConverter))]
    public class PaymentStruct : Payment, IRTTI
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper.Payment";
        public static readonly string RTTI_CLASSNAME = "Struct";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.Payment.Struct";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        /// <summary>
        /// Shared across all uses of the class. The static constructor fills it before any member
        /// can run, and Register can add more entries later.
        /// </summary>
        private static readonly Dictionary<string, Func<object>> __ctors = new Dictionary<string, Func<object>>();

        /// <summary>
        /// Registers every class of this assembly that implements Payment and names itself in RTTI_FULLCLASSNAME.
        /// </summary>
        static PaymentStruct()
        {
            foreach (var tp in typeof(Payment).Assembly.GetTypes())
            {
                // Interfaces are skipped because they cannot be instantiated. Any other Payment
                // class exposing a public RTTI_FULLCLASSNAME field is registered, this class
                // included.
                var field = typeof(Payment).IsAssignableFrom(tp) && !tp.IsInterface ? tp.GetField("RTTI_FULLCLASSNAME") : null;
                // GetValue(null) reads the static field, so the key is the same string that the
                // class reports from GetFullClassName.
                if (field != null) Register((string)field.GetValue(null), () => Activator.CreateInstance(tp));
            }
        }

        public PaymentStruct() {}
        public PaymentStruct(PaymentID id, DateTime at, string currency, int amount, PackageID package) { Id = id; At = at; Currency = currency; Amount = amount; Package = package; }

        public PaymentID Id { get; set; }
        public DateTime At { get; set; }
        public string Currency { get; set; }
        public int Amount { get; set; }
        public PackageID Package { get; set; }

        /// <summary>
        /// A later registration under an existing name overwrites the earlier factory.
        /// </summary>
        public static void Register(string id, Func<object> ctor) { __ctors[id] = ctor; }

        public static object CreateInstance(string id)
        {
            Func<object> ctor;
            // An unknown name throws a plain Exception that names the interface;
            // Payment_JsonNetConverter lets it propagate.
            if (!__ctors.TryGetValue(id, out ctor)) throw new Exception("Unknown class name: " + id + " for interface Payment.");
            return ctor();
        }
    }

    public class PaymentStruct_JsonNetConverter : JsonNetConverter<PaymentStruct>
    {
        public override void WriteJson(JsonWriter writer, PaymentStruct v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("id"); serializer.Serialize(writer, v.Id);
            // UTC values are written with the TsuDefault format and all others with TszDefault,
            // chosen by DateTimeKind. Both formats come from JsonNetTimeFormats.
            writer.WritePropertyName("at"); writer.WriteValue(v.At.ToString(v.At.Kind == DateTimeKind.Utc ? JsonNetTimeFormats.TsuDefault : JsonNetTimeFormats.TszDefault));
            writer.WritePropertyName("currency"); writer.WriteValue(v.Currency);
            writer.WritePropertyName("amount"); writer.WriteValue(v.Amount);
            writer.WritePropertyName("package"); serializer.Serialize(writer, v.Package);
            writer.WriteEndObject();
        }

        public override PaymentStruct ReadJson(JsonReader reader, Type objectType, PaymentStruct existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // Keys are looked up exactly as written above. "at" is parsed with the Tsz format
            // under the invariant culture, and text that does not match it makes ParseExact throw
            // FormatException.
            return new PaymentStruct(jo["id"].ToObject<PaymentID>(serializer), DateTime.ParseExact(jo["at"].Value<string>(), JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None), jo["currency"].Value<string>(), jo["amount"].Value<int>(), jo["package"].ToObject<PackageID>(serializer));
        }
    }
}
