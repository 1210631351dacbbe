/*
 * Represents a payment key made of an app Guid and a string id, and converts it to and from a
 * single tagged string that is also its JSON form. ToString and From are inverses. Each part is
 * percent-escaped before joining, so a ':' inside Id cannot be mistaken for the separator.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Bookkeeper
{
    /// <summary>
    /// Written as one JSON string: "PaymentID#" followed by the escaped app, id joined by ':'.
    /// </summary>
    [JsonConverter(typeof(PaymentID_JsonNetConverter))]
    public class PaymentID
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        public static readonly string RTTI_CLASSNAME = "PaymentID";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.PaymentID";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public PaymentID() {}
        public PaymentID(string id, Guid app) { Id = id; App = app; }

        public Guid App { get; set; }
        public string Id { get; set; }

        public override string ToString()
        {
            // Example: Id "ord:7" becomes "ord%3A7", giving "PaymentID#<app guid>:ord%3A7". The
            // Guid's default form holds only hex digits and hyphens, so escaping leaves it
            // unchanged. Id must not be null here.
            return "PaymentID#" + Uri.EscapeDataString(App.ToString()) + ":" + Uri.EscapeDataString(Id.ToString());
        }

        public static PaymentID From(string value)
        {
            if (value == null) throw new ArgumentNullException("value");
            if (!value.StartsWith("PaymentID#", StringComparison.Ordinal)) throw new ArgumentException(string.Format("Expected identifier for type PaymentID, got {0}", value));
            // 10 is the length of the "PaymentID#" prefix checked above. What remains must split
            // into exactly two parts.
            var parts = value.Substring(10).Split(idSplitter);
            if (parts.Length != 2) throw new ArgumentException(string.Format("Expected identifier for type PaymentID with 2 parts, got {0} in string {1}", parts.Length, value));
            // An App part that is not a valid Guid makes the Guid constructor throw
            // FormatException.
            return new PaymentID { App = new Guid(Uri.UnescapeDataString(parts[0])), Id = Uri.UnescapeDataString(parts[1]) };
        }

        private static readonly char[] idSplitter = new char[] { ':' };
    }

    public class PaymentID_JsonNetConverter : JsonNetConverter<PaymentID>
    {
        public override void WriteJson(JsonWriter writer, PaymentID value, JsonSerializer serializer)
        {
            writer.WriteValue(value.ToString());
        }

        public override PaymentID ReadJson(JsonReader reader, Type objectType, PaymentID existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Expects the reader to be on a string token. A JSON null passes null to From, which
            // throws ArgumentNullException.
            return PaymentID.From((string)reader.Value);
        }
    }
}
