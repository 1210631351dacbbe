/*
 * Wraps one Guid as a notification identifier. Its text form is "NotificationID#" followed by the
 * escaped Guid, and the converter writes and reads it as one JSON string. ToString and From are
 * mirror images: changing the prefix or the separator on one side makes values produced by the
 * other side fail to parse.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Sonar
{
    /// <summary>
    /// Written as one JSON string: "NotificationID#" followed by the escaped id.
    /// </summary>
    [JsonConverter(typeof(NotificationID_JsonNetConverter))]
    public class NotificationID
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.sonar";
        public static readonly string RTTI_CLASSNAME = "NotificationID";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.sonar.NotificationID";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public NotificationID() {}
        public NotificationID(Guid id) { Id = id; }

        public Guid Id { get; set; }

        public override string ToString()
        {
            // Hyphenated Guid text passes through EscapeDataString unchanged, giving for example
            // "NotificationID#3f2504e0-4f89-11d3-9a0c-0305e82c3301".
            return "NotificationID#" + Uri.EscapeDataString(Id.ToString());
        }

        public static NotificationID From(string value)
        {
            if (value == null) throw new ArgumentNullException("value");
            // An ordinal, case-sensitive check: another type's identifier, such as "AppId#…", is
            // rejected with ArgumentException before any parsing.
            if (!value.StartsWith("NotificationID#", StringComparison.Ordinal)) throw new ArgumentException(string.Format("Expected identifier for type NotificationID, got {0}", value));
            // Substring(15) drops the fifteen characters of "NotificationID#". Any ':' left in the
            // rest produces extra parts.
            var parts = value.Substring(15).Split(idSplitter);
            // Exactly one part is allowed; "NotificationID#a:b" yields 2 and throws.
            if (parts.Length != 1) throw new ArgumentException(string.Format("Expected identifier for type NotificationID with 1 parts, got {0} in string {1}", parts.Length, value));
            // The part is unescaped and then parsed; text that is not a Guid makes new Guid throw
            // FormatException.
            return new NotificationID { Id = new Guid(Uri.UnescapeDataString(parts[0])) };
        }

        private static readonly char[] idSplitter = new char[] { ':' };
    }

    public class NotificationID_JsonNetConverter : JsonNetConverter<NotificationID>
    {
        public override void WriteJson(JsonWriter writer, NotificationID value, JsonSerializer serializer)
        {
            writer.WriteValue(value.ToString());
        }

        public override NotificationID ReadJson(JsonReader reader, Type objectType, NotificationID existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // A JSON null reaches From as null and throws ArgumentNullException, and a non-string
            // token fails the string cast.
            return NotificationID.From((string)reader.Value);
        }
    }
}
