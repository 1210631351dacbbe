/*
 * Identifies a user by two longs, Company and Id, and round-trips them through one tagged string.
 * ToString builds that string, From checks the tag and the part count before parsing, and the
 * converter uses the two so that the JSON form is a bare string.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Octopus.Auth
{
    /// <summary>
    /// Written as one JSON string: "UserID#" followed by the escaped company, id joined by ':'.
    /// </summary>
    [JsonConverter(typeof(UserID_JsonNetConverter))]
    public class UserID
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.auth";
        public static readonly string RTTI_CLASSNAME = "UserID";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.auth.UserID";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public UserID() {}
        public UserID(long company, long id) { Company = company; Id = id; }

        public long Company { get; set; }
        public long Id { get; set; }

        public override string ToString()
        {
            // Company 12 and Id 345 give "UserID#12:345". A negative value such as -7 keeps its
            // minus sign, because EscapeDataString leaves '-' as it is.
            return "UserID#" + Uri.EscapeDataString(Company.ToString()) + ":" + Uri.EscapeDataString(Id.ToString());
        }

        public static UserID From(string value)
        {
            if (value == null) throw new ArgumentNullException("value");
            // The ordinal comparison rejects a prefix written in another case, such as
            // "userid#12:345".
            if (!value.StartsWith("UserID#", StringComparison.Ordinal)) throw new ArgumentException(string.Format("Expected identifier for type UserID, got {0}", value));
            // 7 is the length of "UserID#", so the split runs only on the text after the tag.
            var parts = value.Substring(7).Split(idSplitter);
            // Exactly one ':' is accepted: "UserID#12:345:6" gives 3 parts and throws, and
            // "UserID#12" gives 1.
            if (parts.Length != 2) throw new ArgumentException(string.Format("Expected identifier for type UserID with 2 parts, got {0} in string {1}", parts.Length, value));
            // long.Parse throws FormatException for an empty or non-numeric part, as in
            // "UserID#:5", and OverflowException for a number outside the long range.
            return new UserID { Company = long.Parse(Uri.UnescapeDataString(parts[0])), Id = long.Parse(Uri.UnescapeDataString(parts[1])) };
        }

        /// <summary>
        /// One splitter array is reused by every From call.
        /// </summary>
        private static readonly char[] idSplitter = new char[] { ':' };
    }

    public class UserID_JsonNetConverter : JsonNetConverter<UserID>
    {
        public override void WriteJson(JsonWriter writer, UserID value, JsonSerializer serializer)
        {
            writer.WriteValue(value.ToString());
        }

        public override UserID ReadJson(JsonReader reader, Type objectType, UserID existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // The token must be a string. JSON null reaches From as null and throws
            // ArgumentNullException, and a numeric token fails the cast with InvalidCastException.
            return UserID.From((string)reader.Value);
        }
    }
}
