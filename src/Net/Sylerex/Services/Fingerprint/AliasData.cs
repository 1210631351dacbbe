/*
 * Defines fingerprint alias identifiers and two closed unions, along with the Json.NET converters
 * that carry them through JSON. Six identifier classes (AliasAppleGameCenter, AliasBrowser,
 * AliasDevice, AliasEmail, AliasFacebook, AliasGooglePlay) each turn themselves into one string: a
 * type prefix, then '#', then their percent-escaped fields joined by ':'. Each class's static From
 * parses that string back, so its converter writes and reads a plain JSON string. AliasData and
 * AliasId are closed hierarchies whose nested cases each wrap one payload object and call the
 * visitor overload for their own case. AliasData's converter writes a one-property object whose
 * property name selects the case, and reads it back by switching on that name.
 */
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Services.Fingerprint {
    /// <summary>
    /// Generated code: do not change manually
    /// </summary>
    using RTTI = IRT.Marshaller.JsonClassInfo;
    using TYPEID = IRT.Marshaller.JsonTypeId;
    using NOTNULL = System.Diagnostics.CodeAnalysis.NotNullAttribute;
    
    using IJsonWriter = Newtonsoft.Json.JsonWriter;
    using ISerializer = Newtonsoft.Json.JsonSerializer;
    using Newtonsoft.Json.Linq;
    
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization.Formatters;
    using Newtonsoft.Json;
    using IRT.Marshaller;
    using IRT.Marshaller.JsonDotNet;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// The attribute makes Json.NET use AliasAppleGameCenter_JsonNetConverter for this type, so it
    /// appears in JSON as a single string rather than as an object with a Value property.
    /// </summary>
    [JsonConverter(typeof(AliasAppleGameCenter_JsonNetConverter))]
    public class AliasAppleGameCenter {
        /// <summary>
        /// Leaves Value null; Value must be set before ToString is called, because
        /// Uri.EscapeDataString throws ArgumentNullException on null.
        /// </summary>
        public AliasAppleGameCenter() {}
        public AliasAppleGameCenter(string value) {
            this.Value = value;
        }

        /// <summary>
        /// These accessors return the static RTTI strings below: the dotted lower-case package, the
        /// short class name, and the two joined by a dot.
        /// </summary>
        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
        public string Value { get; set; }
        /// <summary>
        /// Percent-escapes Value so that any ':' or '#' inside it becomes %3A or %23, which lets
        /// From split on ':' without cutting the value apart. Example: Value "a:b" gives
        /// "AliasAppleGameCenter#a%3Ab", and From turns that back into "a:b".
        /// </summary>
        public override string ToString() {
            var s_proxy1 = Uri.EscapeDataString(Value);
            return "AliasAppleGameCenter#"+s_proxy1;
        }

        public static readonly string RTTI_PACKAGE = "net.sylerex.services.fingerprint";
        public static readonly string RTTI_CLASSNAME = "AliasAppleGameCenter";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.fingerprint.AliasAppleGameCenter";

        /// <summary>
        /// Inverse of ToString. It checks the exact, case-sensitive prefix, strips it, splits the
        /// rest on ':', requires exactly one piece, then unescapes that piece. An empty remainder
        /// splits into one empty piece, so "AliasAppleGameCenter#" yields an empty Value. Any raw
        /// ':' gives two or more pieces and throws ArgumentException.
        /// </summary>
        public static AliasAppleGameCenter From(string value) {
            if (value == null) { throw new ArgumentNullException(nameof(value)); }
            if (!value.StartsWith("AliasAppleGameCenter#", StringComparison.Ordinal)) { throw new ArgumentException($"Expected identifier for type AliasAppleGameCenter, got "+value); }
            // 21 is the length of the prefix checked just above. If that prefix text changes, this
            // count must change with it, or the parsed Value will keep or lose characters at its
            // start.
            var proxy = value.Remove(0, 21 /*"AliasAppleGameCenter#".Length*/).Split(idSplitter);
            if (proxy.Length != 1) { throw new ArgumentException($"Expected identifier for type AliasAppleGameCenter with "+1+" parts, got "+proxy.Length+" in string "+value);}

            var result = new AliasAppleGameCenter {
            Value = Uri.UnescapeDataString(proxy[0])
        };
            return result;
        }

        /// <summary>
        /// The separator that ToString's format relies on. It is created once for the type and
        /// reused by every From call.
        /// </summary>
        static readonly char[] idSplitter = new[] {':'};
    }



    /// <summary>
    /// Writes the identifier as the JSON string produced by ToString and reads it back through
    /// From, so the JSON form and the ToString form are the same text.
    /// </summary>
    public class AliasAppleGameCenter_JsonNetConverter : JsonNetConverter<AliasAppleGameCenter> {
        public override void WriteJson(IJsonWriter writer, AliasAppleGameCenter value, ISerializer serializer) {
            writer.WriteValue(value.ToString());
        }
        public override AliasAppleGameCenter ReadJson(JsonReader reader, System.Type objectType, AliasAppleGameCenter existingValue, bool hasExistingValue, ISerializer serializer) {
            // reader.Value is cast to string, so the JSON token must be a string. A null reaching
            // From throws ArgumentNullException, and a string with the wrong prefix or part count
            // throws ArgumentException.
            return AliasAppleGameCenter.From((string)reader.Value);
        }
    }



    /// <summary>
    /// Routes AliasBrowser through its own converter so that it serializes as a single string.
    /// </summary>
    [JsonConverter(typeof(AliasBrowser_JsonNetConverter))]
    public class AliasBrowser {
        public AliasBrowser() {}
        public AliasBrowser(string value) {
            this.Value = value;
        }

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
        public string Value { get; set; }
        public override string ToString() {
            // Example: Value "x y" is written as "AliasBrowser#x%20y", and From turns %20 back
            // into a space.
            var s_proxy1 = Uri.EscapeDataString(Value);
            return "AliasBrowser#"+s_proxy1;
        }

        public static readonly string RTTI_PACKAGE = "net.sylerex.services.fingerprint";
        public static readonly string RTTI_CLASSNAME = "AliasBrowser";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.fingerprint.AliasBrowser";

        /// <summary>
        /// Same rules as the other single-part identifiers: exact prefix, then exactly one ':'-free
        /// piece after it, which is then unescaped.
        /// </summary>
        public static AliasBrowser From(string value) {
            if (value == null) { throw new ArgumentNullException(nameof(value)); }
            if (!value.StartsWith("AliasBrowser#", StringComparison.Ordinal)) { throw new ArgumentException($"Expected identifier for type AliasBrowser, got "+value); }
            // 13 is the length of "AliasBrowser#" and must stay in step with the prefix check.
            var proxy = value.Remove(0, 13 /*"AliasBrowser#".Length*/).Split(idSplitter);
            if (proxy.Length != 1) { throw new ArgumentException($"Expected identifier for type AliasBrowser with "+1+" parts, got "+proxy.Length+" in string "+value);}

            var result = new AliasBrowser {
            Value = Uri.UnescapeDataString(proxy[0])
        };
            return result;
        }

        static readonly char[] idSplitter = new[] {':'};
    }



    /// <summary>
    /// Keeps the JSON form of AliasBrowser identical to its ToString output.
    /// </summary>
    public class AliasBrowser_JsonNetConverter : JsonNetConverter<AliasBrowser> {
        public override void WriteJson(IJsonWriter writer, AliasBrowser value, ISerializer serializer) {
            writer.WriteValue(value.ToString());
        }
        public override AliasBrowser ReadJson(JsonReader reader, System.Type objectType, AliasBrowser existingValue, bool hasExistingValue, ISerializer serializer) {
            return AliasBrowser.From((string)reader.Value);
        }
    }



    /// <summary>
    /// The attribute routes AliasData values through AliasData_JsonNetConverter, which writes the
    /// case name alongside the payload.
    /// </summary>
    [JsonConverter(typeof(AliasData_JsonNetConverter))]
    public abstract class AliasData {
        /// <summary>
        /// Each case overrides this to call the visitor overload for its own type, so callers can
        /// handle every case through IAliasDataVisitor without type tests.
        /// </summary>
        public abstract void Visit(IAliasDataVisitor visitor);

        /// <summary>
        /// Because this constructor is private, only the nested case classes can reach it, so only
        /// they can derive from AliasData and the set of cases is fixed to those declared here.
        /// </summary>
        private AliasData() {}

        /// <summary>
        /// Wraps an IdentityAliasData payload. The payload type is written with its full namespace
        /// because, inside AliasData, the short name refers to this nested class.
        /// </summary>
        public sealed class IdentityAliasData : AliasData {
            public IdentityAliasData(Net.Sylerex.Services.Fingerprint.IdentityAliasData value) { Value = value; }

            /// <summary>
            /// The setter is private, so the wrapped payload reference can only be set by the
            /// constructor.
            /// </summary>
            public Net.Sylerex.Services.Fingerprint.IdentityAliasData Value { get; private set; }

            /// <summary>
            /// Here `this` has the static type IdentityAliasData, so overload resolution picks
            /// Visit(IdentityAliasData) at compile time. The same pattern gives each case its own
            /// visitor call.
            /// </summary>
            public override void Visit(IAliasDataVisitor visitor) {
                visitor.Visit(this);
            }

            /// <summary>
            /// The first operator returns the wrapped Value. The second builds a new case instance
            /// around the given payload.
            /// </summary>
            public static explicit operator Net.Sylerex.Services.Fingerprint.IdentityAliasData(IdentityAliasData m) { return m.Value; }
            public static explicit operator IdentityAliasData(Net.Sylerex.Services.Fingerprint.IdentityAliasData m) { return new IdentityAliasData(m); }
        }

        /// <summary>
        /// Wraps a DeviceAliasData payload; it is fully qualified for the same name-shadowing
        /// reason as the other cases.
        /// </summary>
        public sealed class DeviceAliasData : AliasData {
            public DeviceAliasData(Net.Sylerex.Services.Fingerprint.DeviceAliasData value) { Value = value; }

            public Net.Sylerex.Services.Fingerprint.DeviceAliasData Value { get; private set; }

            public override void Visit(IAliasDataVisitor visitor) {
                visitor.Visit(this);
            }

            public static explicit operator Net.Sylerex.Services.Fingerprint.DeviceAliasData(DeviceAliasData m) { return m.Value; }
            public static explicit operator DeviceAliasData(Net.Sylerex.Services.Fingerprint.DeviceAliasData m) { return new DeviceAliasData(m); }
        }

        /// <summary>
        /// Wraps a BrowserAliasData payload.
        /// </summary>
        public sealed class BrowserAliasData : AliasData {
            public BrowserAliasData(Net.Sylerex.Services.Fingerprint.BrowserAliasData value) { Value = value; }

            public Net.Sylerex.Services.Fingerprint.BrowserAliasData Value { get; private set; }

            public override void Visit(IAliasDataVisitor visitor) {
                visitor.Visit(this);
            }

            public static explicit operator Net.Sylerex.Services.Fingerprint.BrowserAliasData(BrowserAliasData m) { return m.Value; }
            public static explicit operator BrowserAliasData(Net.Sylerex.Services.Fingerprint.BrowserAliasData m) { return new BrowserAliasData(m); }
        }

        /// <summary>
        /// Wraps a FacebookAliasData payload.
        /// </summary>
        public sealed class FacebookAliasData : AliasData {
            public FacebookAliasData(Net.Sylerex.Services.Fingerprint.FacebookAliasData value) { Value = value; }

            public Net.Sylerex.Services.Fingerprint.FacebookAliasData Value { get; private set; }

            public override void Visit(IAliasDataVisitor visitor) {
                visitor.Visit(this);
            }

            public static explicit operator Net.Sylerex.Services.Fingerprint.FacebookAliasData(FacebookAliasData m) { return m.Value; }
            public static explicit operator FacebookAliasData(Net.Sylerex.Services.Fingerprint.FacebookAliasData m) { return new FacebookAliasData(m); }
        }

        /// <summary>
        /// Wraps an EmailAliasData payload.
        /// </summary>
        public sealed class EmailAliasData : AliasData {
            public EmailAliasData(Net.Sylerex.Services.Fingerprint.EmailAliasData value) { Value = value; }

            public Net.Sylerex.Services.Fingerprint.EmailAliasData Value { get; private set; }

            public override void Visit(IAliasDataVisitor visitor) {
                visitor.Visit(this);
            }

            public static explicit operator Net.Sylerex.Services.Fingerprint.EmailAliasData(EmailAliasData m) { return m.Value; }
            public static explicit operator EmailAliasData(Net.Sylerex.Services.Fingerprint.EmailAliasData m) { return new EmailAliasData(m); }
        }

        /// <summary>
        /// Wraps a GooglePlayAliasData payload.
        /// </summary>
        public sealed class GooglePlayAliasData : AliasData {
            public GooglePlayAliasData(Net.Sylerex.Services.Fingerprint.GooglePlayAliasData value) { Value = value; }

            public Net.Sylerex.Services.Fingerprint.GooglePlayAliasData Value { get; private set; }

            public override void Visit(IAliasDataVisitor visitor) {
                visitor.Visit(this);
            }

            public static explicit operator Net.Sylerex.Services.Fingerprint.GooglePlayAliasData(GooglePlayAliasData m) { return m.Value; }
            public static explicit operator GooglePlayAliasData(Net.Sylerex.Services.Fingerprint.GooglePlayAliasData m) { return new GooglePlayAliasData(m); }
        }

        /// <summary>
        /// Wraps an AppleGameCenterAliasData payload.
        /// </summary>
        public sealed class AppleGameCenterAliasData : AliasData {
            public AppleGameCenterAliasData(Net.Sylerex.Services.Fingerprint.AppleGameCenterAliasData value) { Value = value; }

            public Net.Sylerex.Services.Fingerprint.AppleGameCenterAliasData Value { get; private set; }

            public override void Visit(IAliasDataVisitor visitor) {
                visitor.Visit(this);
            }

            public static explicit operator Net.Sylerex.Services.Fingerprint.AppleGameCenterAliasData(AppleGameCenterAliasData m) { return m.Value; }
            public static explicit operator AppleGameCenterAliasData(Net.Sylerex.Services.Fingerprint.AppleGameCenterAliasData m) { return new AppleGameCenterAliasData(m); }
        }


        /// <summary>
        /// Has one overload per case, seven in all. Adding a case means adding an overload here, a
        /// Visit override in the new case, and a branch in both WriteJson and ReadJson below.
        /// </summary>
        public interface IAliasDataVisitor {
            void Visit(IdentityAliasData visitor);
            void Visit(DeviceAliasData visitor);
            void Visit(BrowserAliasData visitor);
            void Visit(FacebookAliasData visitor);
            void Visit(EmailAliasData visitor);
            void Visit(GooglePlayAliasData visitor);
            void Visit(AppleGameCenterAliasData visitor);

        }
    }



    /// <summary>
    /// Converts AliasData to and from a JSON object with a single property: the property name is
    /// the case's name and the property value is its payload.
    /// </summary>
    public class AliasData_JsonNetConverter : JsonNetConverter<AliasData> {

        static Dictionary<string, int> dnd = new Dictionary<string, int>{
            {"IdentityAliasData", 0},{"DeviceAliasData", 1},{"BrowserAliasData", 2},{"FacebookAliasData", 3},{"EmailAliasData", 4},{"GooglePlayAliasData", 5},{"AppleGameCenterAliasData", 6}
        };

        /// <summary>
        /// Example: a DeviceAliasData case becomes {"DeviceAliasData": &lt;payload JSON&gt;}, where
        /// the payload is serialized by the same serializer.
        /// </summary>
        public override void WriteJson(IJsonWriter writer, AliasData al, ISerializer serializer) {
            writer.WriteStartObject();
            // The type tests run in declaration order. Each case class is sealed and distinct, so
            // at most one test matches.
            if (al is AliasData.IdentityAliasData) {
                writer.WritePropertyName("IdentityAliasData");
                var proxy = (al as AliasData.IdentityAliasData).Value;
                // Passing the caller's serializer applies its settings, and any converters
                // registered on it, to the payload.
                serializer.Serialize(writer, proxy);
            } else if (al is AliasData.DeviceAliasData) {
                writer.WritePropertyName("DeviceAliasData");
                var proxy = (al as AliasData.DeviceAliasData).Value;
                serializer.Serialize(writer, proxy);
            } else if (al is AliasData.BrowserAliasData) {
                writer.WritePropertyName("BrowserAliasData");
                var proxy = (al as AliasData.BrowserAliasData).Value;
                serializer.Serialize(writer, proxy);
            } else if (al is AliasData.FacebookAliasData) {
                writer.WritePropertyName("FacebookAliasData");
                var proxy = (al as AliasData.FacebookAliasData).Value;
                serializer.Serialize(writer, proxy);
            } else if (al is AliasData.EmailAliasData) {
                writer.WritePropertyName("EmailAliasData");
                var proxy = (al as AliasData.EmailAliasData).Value;
                serializer.Serialize(writer, proxy);
            } else if (al is AliasData.GooglePlayAliasData) {
                writer.WritePropertyName("GooglePlayAliasData");
                var proxy = (al as AliasData.GooglePlayAliasData).Value;
                serializer.Serialize(writer, proxy);
            } else if (al is AliasData.AppleGameCenterAliasData) {
                writer.WritePropertyName("AppleGameCenterAliasData");
                var proxy = (al as AliasData.AppleGameCenterAliasData).Value;
                serializer.Serialize(writer, proxy);
            } else {
                // Reached for an AliasData that is none of the seven cases. The object's start has
                // already been written when this throws.
                throw new System.Exception("Unknown AliasData type: "+al);
            }
            writer.WriteEndObject();
        }

        public override AliasData ReadJson(JsonReader reader, System.Type objectType, AliasData existingValue, bool hasExistingValue, ISerializer serializer) {
            // Loads the whole JSON object into a JObject so its property name can be read before
            // choosing which payload type to deserialize.
            JObject jobj = JObject.Load(reader);
            // Only the first property is used and any later ones are ignored. An empty object
            // makes First throw InvalidOperationException.
            var property = jobj.Properties().First();
            // Names are matched exactly and case-sensitively, so they must equal the names
            // WriteJson emits.
            switch (property.Name) {
            case "IdentityAliasData": {
            // CreateReader replays the property's value so the caller's serializer can deserialize
            // the payload with its own settings.
            var v_Net_Sylerex_Services_Fingerprint_IdentityAliasData = serializer.Deserialize<Net.Sylerex.Services.Fingerprint.IdentityAliasData>(property.Value.CreateReader());
            return new AliasData.IdentityAliasData(v_Net_Sylerex_Services_Fingerprint_IdentityAliasData);
            }
            case "DeviceAliasData": {
            var v_Net_Sylerex_Services_Fingerprint_DeviceAliasData = serializer.Deserialize<Net.Sylerex.Services.Fingerprint.DeviceAliasData>(property.Value.CreateReader());
            return new AliasData.DeviceAliasData(v_Net_Sylerex_Services_Fingerprint_DeviceAliasData);
            }
            case "BrowserAliasData": {
            var v_Net_Sylerex_Services_Fingerprint_BrowserAliasData = serializer.Deserialize<Net.Sylerex.Services.Fingerprint.BrowserAliasData>(property.Value.CreateReader());
            return new AliasData.BrowserAliasData(v_Net_Sylerex_Services_Fingerprint_BrowserAliasData);
            }
            case "FacebookAliasData": {
            var v_Net_Sylerex_Services_Fingerprint_FacebookAliasData = serializer.Deserialize<Net.Sylerex.Services.Fingerprint.FacebookAliasData>(property.Value.CreateReader());
            return new AliasData.FacebookAliasData(v_Net_Sylerex_Services_Fingerprint_FacebookAliasData);
            }
            case "EmailAliasData": {
            var v_Net_Sylerex_Services_Fingerprint_EmailAliasData = serializer.Deserialize<Net.Sylerex.Services.Fingerprint.EmailAliasData>(property.Value.CreateReader());
            return new AliasData.EmailAliasData(v_Net_Sylerex_Services_Fingerprint_EmailAliasData);
            }
            case "GooglePlayAliasData": {
            var v_Net_Sylerex_Services_Fingerprint_GooglePlayAliasData = serializer.Deserialize<Net.Sylerex.Services.Fingerprint.GooglePlayAliasData>(property.Value.CreateReader());
            return new AliasData.GooglePlayAliasData(v_Net_Sylerex_Services_Fingerprint_GooglePlayAliasData);
            }
            case "AppleGameCenterAliasData": {
            var v_Net_Sylerex_Services_Fingerprint_AppleGameCenterAliasData = serializer.Deserialize<Net.Sylerex.Services.Fingerprint.AppleGameCenterAliasData>(property.Value.CreateReader());
            return new AliasData.AppleGameCenterAliasData(v_Net_Sylerex_Services_Fingerprint_AppleGameCenterAliasData);
            }
            }
            // Reached when the first property's name matches none of the seven cases.
            throw new System.Exception("Unknown AliasData type: "+property.Name);
        }
    }



    /// <summary>
    /// Routes AliasDevice through its converter; unlike the other identifiers, its string form
    /// holds two fields.
    /// </summary>
    [JsonConverter(typeof(AliasDevice_JsonNetConverter))]
    public class AliasDevice {
        public AliasDevice() {}
        /// <summary>
        /// Sets both parts; ToString needs both to be set before it is called.
        /// </summary>
        public AliasDevice(OS os, string installationId) {
            this.Os = os;
            this.InstallationId = installationId;
        }

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
        /// <summary>
        /// Os is the second part of the identifier and is parsed back through OSHelpers.From.
        /// </summary>
        public OS Os { get; set; }
        public string InstallationId { get; set; }
        public override string ToString() {
            // Joins InstallationId first and Os second with ':'. Each part is escaped on its own,
            // so only the joining ':' stays raw. Example: InstallationId "id:1" becomes "id%3A1"
            // in the first part. Os.ToString() must produce text that OSHelpers.From accepts, or
            // the value will not parse back.
            var s_proxy1 = Uri.EscapeDataString(InstallationId)+ ":" +Uri.EscapeDataString(Os.ToString());
            return "AliasDevice#"+s_proxy1;
        }

        public static readonly string RTTI_PACKAGE = "net.sylerex.services.fingerprint";
        public static readonly string RTTI_CLASSNAME = "AliasDevice";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.fingerprint.AliasDevice";

        /// <summary>
        /// Requires exactly two pieces after the prefix. A string with no ':' gives one piece and
        /// one with an extra raw ':' gives three; both throw ArgumentException.
        /// </summary>
        public static AliasDevice From(string value) {
            if (value == null) { throw new ArgumentNullException(nameof(value)); }
            if (!value.StartsWith("AliasDevice#", StringComparison.Ordinal)) { throw new ArgumentException($"Expected identifier for type AliasDevice, got "+value); }
            // 12 is the length of "AliasDevice#".
            var proxy = value.Remove(0, 12 /*"AliasDevice#".Length*/).Split(idSplitter);
            if (proxy.Length != 2) { throw new ArgumentException($"Expected identifier for type AliasDevice with "+2+" parts, got "+proxy.Length+" in string "+value);}

            // The piece order mirrors ToString: index 0 holds InstallationId and index 1 holds Os.
            var result = new AliasDevice {
            InstallationId = Uri.UnescapeDataString(proxy[0]),
            Os = OSHelpers.From(Uri.UnescapeDataString(proxy[1]))
        };
            return result;
        }

        static readonly char[] idSplitter = new[] {':'};
    }



    /// <summary>
    /// Writes and reads AliasDevice in the same two-part string form as its ToString.
    /// </summary>
    public class AliasDevice_JsonNetConverter : JsonNetConverter<AliasDevice> {
        public override void WriteJson(IJsonWriter writer, AliasDevice value, ISerializer serializer) {
            writer.WriteValue(value.ToString());
        }
        public override AliasDevice ReadJson(JsonReader reader, System.Type objectType, AliasDevice existingValue, bool hasExistingValue, ISerializer serializer) {
            return AliasDevice.From((string)reader.Value);
        }
    }



    /// <summary>
    /// Routes AliasEmail through its converter so that it serializes as a single string.
    /// </summary>
    [JsonConverter(typeof(AliasEmail_JsonNetConverter))]
    public class AliasEmail {
        public AliasEmail() {}
        public AliasEmail(string email) {
            this.Email = email;
        }

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
        public string Email { get; set; }
        public override string ToString() {
            // Characters that are not unreserved are escaped; for example '@' becomes %40, and
            // From restores it.
            var s_proxy1 = Uri.EscapeDataString(Email);
            return "AliasEmail#"+s_proxy1;
        }

        public static readonly string RTTI_PACKAGE = "net.sylerex.services.fingerprint";
        public static readonly string RTTI_CLASSNAME = "AliasEmail";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.fingerprint.AliasEmail";

        /// <summary>
        /// Accepts only "AliasEmail#" followed by a single piece with no raw ':'; a raw ':' in the
        /// address would produce two pieces and throw.
        /// </summary>
        public static AliasEmail From(string value) {
            if (value == null) { throw new ArgumentNullException(nameof(value)); }
            if (!value.StartsWith("AliasEmail#", StringComparison.Ordinal)) { throw new ArgumentException($"Expected identifier for type AliasEmail, got "+value); }
            // 11 is the length of "AliasEmail#".
            var proxy = value.Remove(0, 11 /*"AliasEmail#".Length*/).Split(idSplitter);
            if (proxy.Length != 1) { throw new ArgumentException($"Expected identifier for type AliasEmail with "+1+" parts, got "+proxy.Length+" in string "+value);}

            var result = new AliasEmail {
            Email = Uri.UnescapeDataString(proxy[0])
        };
            return result;
        }

        static readonly char[] idSplitter = new[] {':'};
    }



    /// <summary>
    /// Keeps the JSON form of AliasEmail identical to its ToString output.
    /// </summary>
    public class AliasEmail_JsonNetConverter : JsonNetConverter<AliasEmail> {
        public override void WriteJson(IJsonWriter writer, AliasEmail value, ISerializer serializer) {
            writer.WriteValue(value.ToString());
        }
        public override AliasEmail ReadJson(JsonReader reader, System.Type objectType, AliasEmail existingValue, bool hasExistingValue, ISerializer serializer) {
            return AliasEmail.From((string)reader.Value);
        }
    }



    /// <summary>
    /// Routes AliasFacebook through its converter so that it serializes as a single string.
    /// </summary>
    [JsonConverter(typeof(AliasFacebook_JsonNetConverter))]
    public class AliasFacebook {
        public AliasFacebook() {}
        public AliasFacebook(string value) {
            this.Value = value;
        }

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
        public string Value { get; set; }
        public override string ToString() {
            // The escaping here is what lets the ':'-split in From accept any Value text.
            var s_proxy1 = Uri.EscapeDataString(Value);
            return "AliasFacebook#"+s_proxy1;
        }

        public static readonly string RTTI_PACKAGE = "net.sylerex.services.fingerprint";
        public static readonly string RTTI_CLASSNAME = "AliasFacebook";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.fingerprint.AliasFacebook";

        /// <summary>
        /// Accepts only the exact "AliasFacebook#" prefix followed by one piece; anything else
        /// throws ArgumentException.
        /// </summary>
        public static AliasFacebook From(string value) {
            if (value == null) { throw new ArgumentNullException(nameof(value)); }
            if (!value.StartsWith("AliasFacebook#", StringComparison.Ordinal)) { throw new ArgumentException($"Expected identifier for type AliasFacebook, got "+value); }
            // 14 is the length of "AliasFacebook#".
            var proxy = value.Remove(0, 14 /*"AliasFacebook#".Length*/).Split(idSplitter);
            if (proxy.Length != 1) { throw new ArgumentException($"Expected identifier for type AliasFacebook with "+1+" parts, got "+proxy.Length+" in string "+value);}

            var result = new AliasFacebook {
            Value = Uri.UnescapeDataString(proxy[0])
        };
            return result;
        }

        static readonly char[] idSplitter = new[] {':'};
    }



    /// <summary>
    /// Keeps the JSON form of AliasFacebook identical to its ToString output.
    /// </summary>
    public class AliasFacebook_JsonNetConverter : JsonNetConverter<AliasFacebook> {
        public override void WriteJson(IJsonWriter writer, AliasFacebook value, ISerializer serializer) {
            writer.WriteValue(value.ToString());
        }
        public override AliasFacebook ReadJson(JsonReader reader, System.Type objectType, AliasFacebook existingValue, bool hasExistingValue, ISerializer serializer) {
            return AliasFacebook.From((string)reader.Value);
        }
    }



    /// <summary>
    /// Routes AliasGooglePlay through its converter so that it serializes as a single string.
    /// </summary>
    [JsonConverter(typeof(AliasGooglePlay_JsonNetConverter))]
    public class AliasGooglePlay {
        public AliasGooglePlay() {}
        public AliasGooglePlay(string value) {
            this.Value = value;
        }

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
        public string Value { get; set; }
        public override string ToString() {
            // Example: Value "p#q" gives "AliasGooglePlay#p%23q", so the '#' in the value does not
            // mix with the prefix separator.
            var s_proxy1 = Uri.EscapeDataString(Value);
            return "AliasGooglePlay#"+s_proxy1;
        }

        public static readonly string RTTI_PACKAGE = "net.sylerex.services.fingerprint";
        public static readonly string RTTI_CLASSNAME = "AliasGooglePlay";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.fingerprint.AliasGooglePlay";

        /// <summary>
        /// Accepts only the exact "AliasGooglePlay#" prefix followed by one piece; anything else
        /// throws ArgumentException.
        /// </summary>
        public static AliasGooglePlay From(string value) {
            if (value == null) { throw new ArgumentNullException(nameof(value)); }
            if (!value.StartsWith("AliasGooglePlay#", StringComparison.Ordinal)) { throw new ArgumentException($"Expected identifier for type AliasGooglePlay, got "+value); }
            // 16 is the length of "AliasGooglePlay#".
            var proxy = value.Remove(0, 16 /*"AliasGooglePlay#".Length*/).Split(idSplitter);
            if (proxy.Length != 1) { throw new ArgumentException($"Expected identifier for type AliasGooglePlay with "+1+" parts, got "+proxy.Length+" in string "+value);}

            var result = new AliasGooglePlay {
            Value = Uri.UnescapeDataString(proxy[0])
        };
            return result;
        }

        static readonly char[] idSplitter = new[] {':'};
    }



    /// <summary>
    /// Keeps the JSON form of AliasGooglePlay identical to its ToString output.
    /// </summary>
    public class AliasGooglePlay_JsonNetConverter : JsonNetConverter<AliasGooglePlay> {
        public override void WriteJson(IJsonWriter writer, AliasGooglePlay value, ISerializer serializer) {
            writer.WriteValue(value.ToString());
        }
        public override AliasGooglePlay ReadJson(JsonReader reader, System.Type objectType, AliasGooglePlay existingValue, bool hasExistingValue, ISerializer serializer) {
            return AliasGooglePlay.From((string)reader.Value);
        }
    }



    [JsonConverter(typeof(AliasId_JsonNetConverter))]
    public abstract class AliasId {
        /// <summary>
        /// Each case overrides this to call the IAliasIdVisitor overload for its own type.
        /// </summary>
        public abstract void Visit(IAliasIdVisitor visitor);

        /// <summary>
        /// Because this constructor is private, only the nested cases can derive from AliasId,
        /// which fixes its cases to the seven declared here.
        /// </summary>
        private AliasId() {}

        /// <summary>
        /// Wraps an IdentityId payload; it is fully qualified because the short name refers to this
        /// nested class.
        /// </summary>
        public sealed class IdentityId : AliasId {
            public IdentityId(Net.Sylerex.Services.Fingerprint.IdentityId value) { Value = value; }

            public Net.Sylerex.Services.Fingerprint.IdentityId Value { get; private set; }

            public override void Visit(IAliasIdVisitor visitor) {
                visitor.Visit(this);
            }

            public static explicit operator Net.Sylerex.Services.Fingerprint.IdentityId(IdentityId m) { return m.Value; }
            public static explicit operator IdentityId(Net.Sylerex.Services.Fingerprint.IdentityId m) { return new IdentityId(m); }
        }

        /// <summary>
        /// This case has the same short name as the identifier class it wraps. Inside AliasId the
        /// payload type therefore needs its full namespace, and outside code refers to the case as
        /// AliasId.AliasDevice.
        /// </summary>
        public sealed class AliasDevice : AliasId {
            public AliasDevice(Net.Sylerex.Services.Fingerprint.AliasDevice value) { Value = value; }

            public Net.Sylerex.Services.Fingerprint.AliasDevice Value { get; private set; }

            /// <summary>
            /// Dispatches by the static type of `this`, which selects Visit(AliasDevice) at compile
            /// time.
            /// </summary>
            public override void Visit(IAliasIdVisitor visitor) {
                visitor.Visit(this);
            }

            /// <summary>
            /// The first operator unwraps the payload; the second wraps an identifier in a new case
            /// instance.
            /// </summary>
            public static explicit operator Net.Sylerex.Services.Fingerprint.AliasDevice(AliasDevice m) { return m.Value; }
            public static explicit operator AliasDevice(Net.Sylerex.Services.Fingerprint.AliasDevice m) { return new AliasDevice(m); }
        }

        /// <summary>
        /// Wraps an AliasBrowser identifier under the same shadowed name.
        /// </summary>
        public sealed class AliasBrowser : AliasId {
            public AliasBrowser(Net.Sylerex.Services.Fingerprint.AliasBrowser value) { Value = value; }

            public Net.Sylerex.Services.Fingerprint.AliasBrowser Value { get; private set; }

            public override void Visit(IAliasIdVisitor visitor) {
                visitor.Visit(this);
            }

            public static explicit operator Net.Sylerex.Services.Fingerprint.AliasBrowser(AliasBrowser m) { return m.Value; }
            public static explicit operator AliasBrowser(Net.Sylerex.Services.Fingerprint.AliasBrowser m) { return new AliasBrowser(m); }
        }

        /// <summary>
        /// Wraps an AliasFacebook identifier under the same shadowed name.
        /// </summary>
        public sealed class AliasFacebook : AliasId {
            public AliasFacebook(Net.Sylerex.Services.Fingerprint.AliasFacebook value) { Value = value; }

            public Net.Sylerex.Services.Fingerprint.AliasFacebook Value { get; private set; }

            public override void Visit(IAliasIdVisitor visitor) {
                visitor.Visit(this);
            }

            public static explicit operator Net.Sylerex.Services.Fingerprint.AliasFacebook(AliasFacebook m) { return m.Value; }
            public static explicit operator AliasFacebook(Net.Sylerex.Services.Fingerprint.AliasFacebook m) { return new AliasFacebook(m); }
        }

        /// <summary>
        /// Wraps an AliasEmail identifier under the same shadowed name.
        /// </summary>
        public sealed class AliasEmail : AliasId {
            public AliasEmail(Net.Sylerex.Services.Fingerprint.AliasEmail value) { Value = value; }

            public Net.Sylerex.Services.Fingerprint.AliasEmail Value { get; private set; }

            public override void Visit(IAliasIdVisitor visitor) {
                visitor.Visit(this);
            }

            public static explicit operator Net.Sylerex.Services.Fingerprint.AliasEmail(AliasEmail m) { return m.Value; }
            public static explicit operator AliasEmail(Net.Sylerex.Services.Fingerprint.AliasEmail m) { return new AliasEmail(m); }
        }

        /// <summary>
        /// Wraps an AliasGooglePlay identifier under the same shadowed name.
        /// </summary>
        public sealed class AliasGooglePlay : AliasId {
            public AliasGooglePlay(Net.Sylerex.Services.Fingerprint.AliasGooglePlay value) { Value = value; }

            public Net.Sylerex.Services.Fingerprint.AliasGooglePlay Value { get; private set; }

            public override void Visit(IAliasIdVisitor visitor) {
                visitor.Visit(this);
            }

            public static explicit operator Net.Sylerex.Services.Fingerprint.AliasGooglePlay(AliasGooglePlay m) { return m.Value; }
            public static explicit operator AliasGooglePlay(Net.Sylerex.Services.Fingerprint.AliasGooglePlay m) { return new AliasGooglePlay(m); }
        }

        /// <summary>
        /// Wraps an AliasAppleGameCenter identifier under the same shadowed name.
        /// </summary>
        public sealed class AliasAppleGameCenter : AliasId {
            public AliasAppleGameCenter(Net.Sylerex.Services.Fingerprint.AliasAppleGameCenter value) { Value = value; }

            public Net.Sylerex.Services.Fingerprint.AliasAppleGameCenter Value { get; private set; }

            public override void Visit(IAliasIdVisitor visitor) {
                visitor.Visit(this);
            }

            public static explicit operator Net.Sylerex.Services.Fingerprint.AliasAppleGameCenter(AliasAppleGameCenter m) { return m.Value; }
            public static explicit operator AliasAppleGameCenter(Net.Sylerex.Services.Fingerprint.AliasAppleGameCenter m) { return new AliasAppleGameCenter(m); }
        }


        /// <summary>
        /// Has one overload per AliasId case, seven in all. Inside this interface the parameter
        /// types resolve to the nested cases, not to the identifier classes.
        /// </summary>
        public interface IAliasIdVisitor {
            void Visit(IdentityId visitor);
            void Visit(AliasDevice visitor);
            void Visit(AliasBrowser visitor);
            void Visit(AliasFacebook visitor);
            void Visit(AliasEmail visitor);
            void Visit(AliasGooglePlay visitor);
            void Visit(AliasAppleGameCenter visitor);

        }
    }
}
