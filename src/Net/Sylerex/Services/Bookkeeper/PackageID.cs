/*
 * Identifies a package by two Guids, an app and an id, and converts them to and from one string:
 * "PackageID#", the app Guid, a colon, then the id Guid. Because Guid text contains only hex
 * digits and hyphens, the escaping is a no-op and From(ToString()) returns an equal pair for any
 * two Guids. The converter stores the value in JSON as that bare string, not as an object.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace Net.Sylerex.Services.Bookkeeper
{
    /// <summary>
    ///  PackageID
    /// </summary>
    [JsonConverter(typeof(PackageID_JsonNetConverter))]
    public class PackageID
    {
        public static readonly System.String RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        public static readonly System.String RTTI_CLASSNAME = "PackageID";
        public static readonly System.String RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.PackageID";

        public PackageID() : base()
        {

        }

        public System.String GetPackageName()
        {
            return RTTI_PACKAGE;
        }

        public System.String GetClassName()
        {
            return RTTI_CLASSNAME;
        }

        public System.String GetFullClassName()
        {
            return RTTI_FULLCLASSNAME;
        }

        public PackageID(System.Guid id, System.Guid app)
        {
            Id = id;
            App = app;
        }

        public System.Guid Id
        {
            get;
            set;
        }

        public System.Guid App
        {
            get;
            set;
        }

        /// <summary>
        /// Guid.ToString gives hex digits and hyphens, which EscapeDataString leaves unchanged. For
        /// example, App 11111111-1111-1111-1111-111111111111 and Id
        /// 22222222-2222-2222-2222-222222222222 become
        /// "PackageID#11111111-1111-1111-1111-111111111111:22222222-2222-2222-2222-222222222222".
        /// </summary>
        public override String ToString()
        {
            string content = Uri.EscapeDataString(App.ToString()) + ':' + Uri.EscapeDataString(Id.ToString());
            return "PackageID#" + content;
        }
        /// <summary>
        /// The separator From splits on, matching the ':' that ToString inserts.
        /// </summary>
        private static char[] idSplitter = new char[] { ':' };
        public static PackageID From(string value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            if (!value.StartsWith("PackageID#", StringComparison.Ordinal))
            {
                throw new ArgumentException("Expected identifier for type PackageID, got " + value);
            }

            // 10 is the length of "PackageID#". The remainder is split at every colon.
            var parts = value.Substring(10, value.Length - 10).Split(idSplitter);

            // Exactly one colon is allowed. Text such as "PackageID#a:b:c" gives three parts and
            // throws.
            if (parts.Length != 2)
            {
                throw new ArgumentException("Expected identifier for type PackageID with 2 parts, got " + parts.Length + " in string " + value);
            }

            // parts[0] becomes App and parts[1] becomes Id, matching ToString's order. Text that
            // is not a valid Guid makes the Guid constructor throw a FormatException.
            return new PackageID()
            {
                App = new Guid(Uri.UnescapeDataString(parts[0])),
                Id = new Guid(Uri.UnescapeDataString(parts[1]))
            };
        }
    }

    /// <summary>
    ///  PackageID_JsonNetConverter
    /// </summary>
    public class PackageID_JsonNetConverter : IRT.Marshaller.JsonNetConverter<PackageID>
    {

        public PackageID_JsonNetConverter() : base()
        {

        }

        public override void WriteJson(JsonWriter writer, PackageID value, JsonSerializer serializer)
        {
            // Emits a plain JSON string rather than an object, so a PackageID appears as a string
            // wherever it is nested.
            writer.WriteValue(value.ToString());
        }

        public override PackageID ReadJson(JsonReader reader, Type objectType, PackageID existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // reader.Value must be a string token. A JSON null passes null, which makes From throw
            // an ArgumentNullException, and a number or boolean fails the string cast.
            return Net.Sylerex.Services.Bookkeeper.PackageID.From((string) reader.Value);
        }
    }
}
