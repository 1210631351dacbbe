/*
 * Two-Guid identifier for a match configuration that travels as one prefixed string. ToString and
 * From are inverses, and the converter uses them for JSON.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Rush
{
    /// <summary>
    /// Written as one JSON string: "MatchConfigID#" followed by the escaped app, id joined by ':'.
    /// </summary>
    [JsonConverter(typeof(MatchConfigID_JsonNetConverter))]
    public class MatchConfigID
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.rush";
        public static readonly string RTTI_CLASSNAME = "MatchConfigID";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.rush.MatchConfigID";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public MatchConfigID() {}
        public MatchConfigID(Guid app, Guid id) { App = app; Id = id; }

        public Guid App { get; set; }
        public Guid Id { get; set; }

        public override string ToString()
        {
            // Guid.ToString gives 36 characters of hex digits and hyphens, which EscapeDataString
            // leaves unchanged, so the result is the prefix, the app Guid, a colon and the id
            // Guid.
            return "MatchConfigID#" + Uri.EscapeDataString(App.ToString()) + ":" + Uri.EscapeDataString(Id.ToString());
        }

        public static MatchConfigID From(string value)
        {
            if (value == null) throw new ArgumentNullException("value");
            if (!value.StartsWith("MatchConfigID#", StringComparison.Ordinal)) throw new ArgumentException(string.Format("Expected identifier for type MatchConfigID, got {0}", value));
            // 14 is the length of "MatchConfigID#". Split must yield exactly two parts, which
            // holds for escaped Guids since they contain no colon.
            var parts = value.Substring(14).Split(idSplitter);
            if (parts.Length != 2) throw new ArgumentException(string.Format("Expected identifier for type MatchConfigID with 2 parts, got {0} in string {1}", parts.Length, value));
            // new Guid throws FormatException when a part is not valid Guid text.
            return new MatchConfigID { App = new Guid(Uri.UnescapeDataString(parts[0])), Id = new Guid(Uri.UnescapeDataString(parts[1])) };
        }

        private static readonly char[] idSplitter = new char[] { ':' };
    }

    public class MatchConfigID_JsonNetConverter : JsonNetConverter<MatchConfigID>
    {
        public override void WriteJson(JsonWriter writer, MatchConfigID value, JsonSerializer serializer)
        {
            writer.WriteValue(value.ToString());
        }

        public override MatchConfigID ReadJson(JsonReader reader, Type objectType, MatchConfigID existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // The reader must sit on a string token. JSON null gives a null value, so From throws
            // ArgumentNullException, and a non-string token makes the cast throw
            // InvalidCastException.
            return MatchConfigID.From((string)reader.Value);
        }
    }
}
