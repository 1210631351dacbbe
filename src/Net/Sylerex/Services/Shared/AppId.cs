/*
 * Wraps one Guid as a typed identifier whose text form is "AppId#" followed by the escaped Guid.
 * The converter writes that text as a single JSON string and reads it back through From. ToString
 * and From must agree on the prefix and on the ':' separator, or values already written can no
 * longer be parsed.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Shared
{
    /// <summary>
    /// Written as one JSON string: "AppId#" followed by the escaped id.
    /// </summary>
    [JsonConverter(typeof(AppId_JsonNetConverter))]
    public class AppId
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.shared";
        public static readonly string RTTI_CLASSNAME = "AppId";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.shared.AppId";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public AppId() {}
        public AppId(Guid id) { Id = id; }

        public Guid Id { get; set; }

        public override string ToString()
        {
            // The default Guid text is hyphenated hex, which EscapeDataString leaves as it is;
            // 3f2504e0-4f89-11d3-9a0c-0305e82c3301 becomes
            // "AppId#3f2504e0-4f89-11d3-9a0c-0305e82c3301".
            return "AppId#" + Uri.EscapeDataString(Id.ToString());
        }

        public static AppId From(string value)
        {
            if (value == null) throw new ArgumentNullException("value");
            // The prefix check is ordinal and case-sensitive, so "appid#…" is rejected here.
            if (!value.StartsWith("AppId#", StringComparison.Ordinal)) throw new ArgumentException(string.Format("Expected identifier for type AppId, got {0}", value));
            // Substring(6) drops the six characters of "AppId#". Splitting on ':' turns any stray
            // separator into extra parts, and the next line rejects those.
            var parts = value.Substring(6).Split(idSplitter);
            if (parts.Length != 1) throw new ArgumentException(string.Format("Expected identifier for type AppId with 1 parts, got {0} in string {1}", parts.Length, value));
            // The text is unescaped before parsing; new Guid throws FormatException when the
            // remainder is not a Guid, including when it is empty.
            return new AppId { Id = new Guid(Uri.UnescapeDataString(parts[0])) };
        }

        private static readonly char[] idSplitter = new char[] { ':' };
    }

    public class AppId_JsonNetConverter : JsonNetConverter<AppId>
    {
        public override void WriteJson(JsonWriter writer, AppId value, JsonSerializer serializer)
        {
            writer.WriteValue(value.ToString());
        }

        public override AppId ReadJson(JsonReader reader, Type objectType, AppId existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // reader.Value is cast straight to string, so a JSON null reaches From as null and
            // throws ArgumentNullException, and a number or boolean token fails the cast.
            return AppId.From((string)reader.Value);
        }
    }
}
