/*
 * Joins an app Guid and a user Guid into one composite identifier, "AppUserId#" + app + ':' +
 * user, with each half escaped. The converter writes it as a single JSON string and parses it back
 * with From. Position carries the meaning: the first part always becomes App and the second User,
 * so swapping either the ToString order or the From order silently exchanges the two ids.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Shared
{
    /// <summary>
    /// Written as one JSON string: "AppUserId#" followed by the escaped app, user joined by ':'.
    /// </summary>
    [JsonConverter(typeof(AppUserId_JsonNetConverter))]
    public class AppUserId
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.shared";
        public static readonly string RTTI_CLASSNAME = "AppUserId";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.shared.AppUserId";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public AppUserId() {}
        public AppUserId(Guid app, Guid user) { App = app; User = user; }

        public Guid App { get; set; }
        public Guid User { get; set; }

        public override string ToString()
        {
            // Hyphenated Guid text contains no ':', so the separator added here is the only one
            // and From always finds exactly two parts in this method's own output.
            return "AppUserId#" + Uri.EscapeDataString(App.ToString()) + ":" + Uri.EscapeDataString(User.ToString());
        }

        public static AppUserId From(string value)
        {
            if (value == null) throw new ArgumentNullException("value");
            if (!value.StartsWith("AppUserId#", StringComparison.Ordinal)) throw new ArgumentException(string.Format("Expected identifier for type AppUserId, got {0}", value));
            // Substring(10) removes the ten characters of "AppUserId#" before the rest is split on
            // ':'.
            var parts = value.Substring(10).Split(idSplitter);
            // Exactly two parts are accepted: "AppUserId#a" gives 1 and "AppUserId#a:b:c" gives 3,
            // and both throw ArgumentException quoting the count and the input.
            if (parts.Length != 2) throw new ArgumentException(string.Format("Expected identifier for type AppUserId with 2 parts, got {0} in string {1}", parts.Length, value));
            // Each half is unescaped and parsed separately; a malformed half makes new Guid throw
            // FormatException, and no object is returned.
            return new AppUserId { App = new Guid(Uri.UnescapeDataString(parts[0])), User = new Guid(Uri.UnescapeDataString(parts[1])) };
        }

        private static readonly char[] idSplitter = new char[] { ':' };
    }

    public class AppUserId_JsonNetConverter : JsonNetConverter<AppUserId>
    {
        public override void WriteJson(JsonWriter writer, AppUserId value, JsonSerializer serializer)
        {
            writer.WriteValue(value.ToString());
        }

        public override AppUserId ReadJson(JsonReader reader, Type objectType, AppUserId existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // A JSON null or a non-string token fails here, as in the AppId converter: null throws
            // inside From and other tokens fail the cast.
            return AppUserId.From((string)reader.Value);
        }
    }
}
