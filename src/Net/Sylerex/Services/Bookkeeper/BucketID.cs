/*
 * Identifies a bucket by app, user and bucket name, and turns that triple into a single string and
 * back. ToString builds the string. From checks the prefix, splits on colons and unescapes each
 * part, so the two methods invert each other for any bucket name.
 */
using System;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Bookkeeper
{
    /// <summary>
    /// Written as one JSON string: "BucketID#" followed by the escaped app, user, bucket joined by ':'.
    /// </summary>
    [JsonConverter(typeof(BucketID_JsonNetConverter))]
    public class BucketID
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        public static readonly string RTTI_CLASSNAME = "BucketID";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.BucketID";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public BucketID() {}
        public BucketID(Guid app, Guid user, string bucket) { App = app; User = user; Bucket = bucket; }

        public Guid App { get; set; }
        public Guid User { get; set; }
        public string Bucket { get; set; }

        public override string ToString()
        {
            // Escaping turns a colon in the bucket name into %3A, so a name such as a:b still
            // splits into exactly three parts. A null Bucket throws here.
            return "BucketID#" + Uri.EscapeDataString(App.ToString()) + ":" + Uri.EscapeDataString(User.ToString()) + ":" + Uri.EscapeDataString(Bucket.ToString());
        }

        public static BucketID From(string value)
        {
            if (value == null) throw new ArgumentNullException("value");
            if (!value.StartsWith("BucketID#", StringComparison.Ordinal)) throw new ArgumentException(string.Format("Expected identifier for type BucketID, got {0}", value));
            // 9 is the length of the BucketID# prefix.
            var parts = value.Substring(9).Split(idSplitter);
            // For example, an input holding only the app and user gives two parts and throws here.
            if (parts.Length != 3) throw new ArgumentException(string.Format("Expected identifier for type BucketID with 3 parts, got {0} in string {1}", parts.Length, value));
            // The Guid constructor throws FormatException when the text is not a Guid.
            return new BucketID { App = new Guid(Uri.UnescapeDataString(parts[0])), User = new Guid(Uri.UnescapeDataString(parts[1])), Bucket = Uri.UnescapeDataString(parts[2]) };
        }

        private static readonly char[] idSplitter = new char[] { ':' };
    }
}
