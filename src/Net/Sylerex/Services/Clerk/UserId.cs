/*
 * UserId wraps a Guid and round-trips it through a prefixed string form, which the converter
 * writes as a bare JSON string rather than an object. ToString and From are inverses. ToString
 * adds the prefix and escapes the Guid text. From checks the prefix, splits the rest on ':'
 * expecting exactly one part, unescapes it and parses it as a Guid.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Clerk
{
    /// <summary>
    /// Written as one JSON string: "UserId#" followed by the escaped value.
    /// </summary>
    [JsonConverter(typeof(UserId_JsonNetConverter))]
    public class UserId
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.clerk";
        public static readonly string RTTI_CLASSNAME = "UserId";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.clerk.UserId";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public UserId() {}
        public UserId(Guid value) { Value = value; }

        public Guid Value { get; set; }

        public override string ToString()
        {
            // Guid.ToString() gives the hyphenated 32-hex-digit form, which contains only
            // characters EscapeDataString leaves unchanged. The result is therefore "UserId#" plus
            // the plain Guid text.
            return "UserId#" + Uri.EscapeDataString(Value.ToString());
        }

        public static UserId From(string value)
        {
            if (value == null) throw new ArgumentNullException("value");
            // The prefix check is ordinal, so "userid#..." is rejected.
            if (!value.StartsWith("UserId#", StringComparison.Ordinal)) throw new ArgumentException(string.Format("Expected identifier for type UserId, got {0}", value));
            // 7 is the length of "UserId#", so only the text after the prefix is split.
            var parts = value.Substring(7).Split(idSplitter);
            // Any ':' after the prefix yields two or more parts and is rejected. For example,
            // "UserId#a:b" reports 2 parts.
            if (parts.Length != 1) throw new ArgumentException(string.Format("Expected identifier for type UserId with 1 parts, got {0} in string {1}", parts.Length, value));
            // new Guid throws FormatException when the unescaped text is not a valid Guid,
            // including the empty text left by "UserId#" alone.
            return new UserId { Value = new Guid(Uri.UnescapeDataString(parts[0])) };
        }

        private static readonly char[] idSplitter = new char[] { ':' };
    }

    public class UserId_JsonNetConverter : JsonNetConverter<UserId>
    {
        public override void WriteJson(JsonWriter writer, UserId value, JsonSerializer serializer)
        {
            writer.WriteValue(value.ToString());
        }

        public override UserId ReadJson(JsonReader reader, Type objectType, UserId existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // A JSON null gives a null string here, and From throws ArgumentNullException. A
            // non-string token makes the cast throw.
            return UserId.From((string)reader.Value);
        }
    }
}
