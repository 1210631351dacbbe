/*
 * ContextId wraps a Guid and round-trips it through a prefixed string form, which the converter
 * writes as a bare JSON string. ToString and From are inverses. ToString adds the prefix and
 * escapes the Guid text. From verifies the prefix, splits the rest on ':' requiring exactly one
 * part, unescapes it and parses the Guid.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Fingerprint
{
    /// <summary>
    /// Written as one JSON string: "ContextId#" followed by the escaped value.
    /// </summary>
    [JsonConverter(typeof(ContextId_JsonNetConverter))]
    public class ContextId
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.fingerprint";
        public static readonly string RTTI_CLASSNAME = "ContextId";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.fingerprint.ContextId";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public ContextId() {}
        public ContextId(Guid value) { Value = value; }

        public Guid Value { get; set; }

        public override string ToString()
        {
            // Guid.ToString() uses the hyphenated hex form, whose characters EscapeDataString
            // leaves unchanged. The result is "ContextId#" followed by the plain Guid text.
            return "ContextId#" + Uri.EscapeDataString(Value.ToString());
        }

        public static ContextId From(string value)
        {
            if (value == null) throw new ArgumentNullException("value");
            // The ordinal check is case-sensitive, so "contextid#..." is rejected.
            if (!value.StartsWith("ContextId#", StringComparison.Ordinal)) throw new ArgumentException(string.Format("Expected identifier for type ContextId, got {0}", value));
            // 10 is the length of "ContextId#", so only the text after the prefix is split.
            var parts = value.Substring(10).Split(idSplitter);
            // Any ':' after the prefix produces two or more parts and is rejected. For example,
            // "ContextId#x:y" reports 2 parts.
            if (parts.Length != 1) throw new ArgumentException(string.Format("Expected identifier for type ContextId with 1 parts, got {0} in string {1}", parts.Length, value));
            // new Guid throws FormatException on text that is not a valid Guid, including the
            // empty string left by the bare prefix.
            return new ContextId { Value = new Guid(Uri.UnescapeDataString(parts[0])) };
        }

        private static readonly char[] idSplitter = new char[] { ':' };
    }

    public class ContextId_JsonNetConverter : JsonNetConverter<ContextId>
    {
        public override void WriteJson(JsonWriter writer, ContextId value, JsonSerializer serializer)
        {
            writer.WriteValue(value.ToString());
        }

        public override ContextId ReadJson(JsonReader reader, Type objectType, ContextId existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // A JSON null becomes a null string here, and From throws ArgumentNullException. A
            // number or other non-string token makes the cast throw instead.
            return ContextId.From((string)reader.Value);
        }
    }
}
