/*
 * Defines the JSON request and result messages for reading and writing three kinds of
 * per-application service configuration: fingerprint, bookkeeper and sonar. Each is keyed by an
 * application identifier and an environment. Each operation has an In class with the request
 * fields and an Out class that is a closed set of nested case classes, one per outcome. An
 * attribute binds each of the twelve message types to its own Json.NET converter. Request
 * converters write app and env as strings and, for set requests, embed the config through the
 * serializer. Result converters write a one-property object whose key names the case, and
 * consumers branch on the case through the nested visitor interfaces.
 */
using IRT;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace Net.Sylerex.Octopus.Apps
{
    /// <summary>
    /// Static, so it holds only static members and nested types. It is the enclosing scope for
    /// every message class and converter below, and each RTTI_PACKAGE string in it ends with this
    /// class's name.
    /// </summary>
    public static class ServicesConfigService
    {/// <summary>Get a fingerprint config<para>Implemented by ApplicationIntegrations</para></summary>
    /// <summary>
    /// The attribute makes Json.NET hand every serialization of this type to
    /// InGetFingerprintConfig_JsonNetConverter. The JSON keys are therefore the lower-case app and
    /// env written there, not the property names App and Env: renaming the properties leaves the
    /// wire format unchanged, but editing the literal keys in the converter changes it.
    /// </summary>
    [JsonConverter(typeof(InGetFingerprintConfig_JsonNetConverter))]
    public class InGetFingerprintConfig
    {


        /// <summary>
        /// Package part of the type name, identical in every request class of this file. Because
        /// the field is static readonly rather than const, the string is read at run time, so other
        /// assemblies see a changed value without being recompiled.
        /// </summary>
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps.ServicesConfigService";
        /// <summary>
        /// Simple class name, kept equal to the C# class name by hand; nothing derives it from the
        /// type, so renaming the class leaves this string as it is.
        /// </summary>
        public static readonly string RTTI_CLASSNAME = "InGetFingerprintConfig";
        /// <summary>
        /// The full name is the package, a dot, then the class name:
        /// "net.sylerex.octopus.apps.ServicesConfigService" + "." + "InGetFingerprintConfig". The
        /// three strings are stored separately, so changing one means changing the others by hand.
        /// </summary>
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.ServicesConfigService.InGetFingerprintConfig";

        /// <summary>
        /// Leaves App and Env at their default values. ReadJson never calls this constructor, but
        /// it allows object-initializer syntax and callers that assign the properties afterwards.
        /// </summary>
        public InGetFingerprintConfig()
        {
        }

        /// <summary>
        /// Stores both arguments as given, without checks. ReadJson creates instances only through
        /// this constructor, passing the values it parsed from the app and env keys.
        /// </summary>
        public InGetFingerprintConfig(AppID app, Net.Sylerex.Octopus.Common.Environment env)
        {
            this.App = app;
            Env = env;
        }

        /// <summary>
        /// These three getters return the static strings, so every instance reports the same names
        /// whatever its App and Env hold.
        /// </summary>
        public string GetPackageName()
        {
            return RTTI_PACKAGE;
        }

        public string GetClassName()
        {
            return RTTI_CLASSNAME;
        }

        public string GetFullClassName()
        {
            return RTTI_FULLCLASSNAME;
        }

        //required AppID  app; // Application RTTI
        public AppID App { get; set; }

        //required Net.Sylerex.Octopus.Common.Environment  env; // Environment
        public Net.Sylerex.Octopus.Common.Environment Env { get; set; }

    }
    /// <summary>
    /// Maps InGetFingerprintConfig to a flat JSON object with two string members. The bookkeeper
    /// and sonar get-request converters below use the same shape and the same parsing helpers.
    /// </summary>
    public class InGetFingerprintConfig_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InGetFingerprintConfig> {
        /// <summary>
        /// Writes the members in a fixed order, app then env. For example, an instance whose App
        /// prints as A and whose Env prints as E becomes {"app":"A","env":"E"}. A null App or Env
        /// makes its ToString call throw NullReferenceException after the opening brace has already
        /// been written.
        /// </summary>
        public override void WriteJson(JsonWriter writer, InGetFingerprintConfig v, JsonSerializer serializer)
        {
                writer.WriteStartObject();

                writer.WritePropertyName("app");
            // The identifier goes out as its ToString text, and ReadJson turns it back with
            // AppID.From. A round trip reproduces the value only if From accepts the text that
            // ToString produces.
            writer.WriteValue(v.App.ToString());
            writer.WritePropertyName("env");
            // Env is written the same way but read back through EnvironmentHelpers.From rather
            // than a member of its own type, so that helper and the ToString form must stay in
            // step.
            writer.WriteValue(v.Env.ToString());

                // Closes the object opened at the start. Every path that gets here has written
                // both members.
                writer.WriteEndObject();
        }

        /// <summary>
        /// Ignores existingValue and hasExistingValue and always returns a new instance, so
        /// populating an existing object never happens for this type.
        /// </summary>
        public override InGetFingerprintConfig ReadJson(JsonReader reader, Type objectType, InGetFingerprintConfig existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Buffers the whole object into a JObject so the keys can be looked up by name,
            // whatever order they arrive in. Json.NET throws a JsonReaderException here if the
            // reader is not positioned on an object.
            JObject obj = JObject.Load(reader);

            // Only the app and env keys are read, and any other keys in the object are skipped
            // without error. Each string is parsed by its From helper, and anything those helpers
            // throw on bad text propagates out of ReadJson.
            return new InGetFingerprintConfig(
                app : AppID.From(obj["app"].Value<string>()),
                env : Net.Sylerex.Octopus.Common.EnvironmentHelpers.From(obj["env"].Value<string>())
            );

        }
    }

    /// <summary>Output for a GetFingerprintConfigCommand</summary>
    [JsonConverter(typeof(OutGetFingerprintConfig_JsonNetConverter))]
    public abstract class OutGetFingerprintConfig
    {

        /// <summary>
        /// Use the Visitor Pattern to switch on the Choice type.
        /// </summary>
        public abstract void Visit(IOutGetFingerprintConfigVisitor visitor);

        /// <summary>
        /// Visitor Interface
        /// </summary>
        public interface IOutGetFingerprintConfigVisitor
        {
            /// <summary>
            /// One overload per case, so an implementer must handle all three outcomes to compile.
            /// Adding a case means adding an overload here, and every existing visitor then fails
            /// to compile until it handles the new case.
            /// </summary>
            void Visit(FingerprintAppConfig visitor);
            void Visit(NotFoundFailure visitor);
            void Visit(AppsServiceFailure visitor);
        }

        /// <summary>Ok response type</summary>
        public sealed class FingerprintAppConfig : OutGetFingerprintConfig
        {
            /// <summary>constructor for FingerprintAppConfig</summary>
            public FingerprintAppConfig(Net.Sylerex.Services.Fingerprint.ApplicationIntegrations value)
            {
                // The wrapped payload is set once here. The private setter stops code outside this
                // class from replacing it, so the case keeps the same payload reference for its
                // whole life.
                Value = value;
            }

            //required Net.Sylerex.Services.Fingerprint.ApplicationIntegrations  config;
            public Net.Sylerex.Services.Fingerprint.ApplicationIntegrations Value { get; private set; }

            /// <summary>
            /// Visitor pattern support for this type.
            /// </summary>
            public override void Visit(IOutGetFingerprintConfigVisitor visitor)
            {
                // Inside this class the static type of this is FingerprintAppConfig, so overload
                // resolution binds to Visit(FingerprintAppConfig) at compile time. That is why
                // each case repeats this line instead of the base class doing it: no overload
                // takes the base type, so the call would not compile there.
                visitor.Visit(this);
            }

            /// <summary>
            /// Convert type to given type if we are the matching type.
            /// </summary>
            public static explicit operator Net.Sylerex.Services.Fingerprint.ApplicationIntegrations(FingerprintAppConfig m)
            {
                // Unwraps the payload; casting a null FingerprintAppConfig throws
                // NullReferenceException at m.Value. The cast is explicit, so the caller must
                // already know the result is this case, for instance from a visitor callback.
                return m.Value;
            }

            /// <summary>
            /// Convert type to ourself from given type.
            /// </summary>
            public static explicit operator FingerprintAppConfig(Net.Sylerex.Services.Fingerprint.ApplicationIntegrations m)
            {
                // Wraps the payload in a new case instance without checking it, so casting a null
                // ApplicationIntegrations yields a case whose Value is null.
                return new FingerprintAppConfig(m);
            }
        }

        /// <summary>Custom error response type: message</summary>
        public sealed class NotFoundFailure : OutGetFingerprintConfig
        {
            /// <summary>constructor for NotFoundFailure</summary>
            public NotFoundFailure(Net.Sylerex.Octopus.Common.NotFoundFailure value)
            {
                // The payload type carries its full namespace because, inside
                // OutGetFingerprintConfig, the bare name NotFoundFailure means this nested case
                // class, not the common failure type it wraps.
                Value = value;
            }

            //required Net.Sylerex.Octopus.Common.NotFoundFailure  not_found_error;
            public Net.Sylerex.Octopus.Common.NotFoundFailure Value { get; private set; }

            /// <summary>
            /// Visitor pattern support for this type.
            /// </summary>
            public override void Visit(IOutGetFingerprintConfigVisitor visitor)
            {
                // Binds to the Visit(NotFoundFailure) overload taking the nested case type, not
                // the common type with the same simple name.
                visitor.Visit(this);
            }

            /// <summary>
            /// Convert type to given type if we are the matching type.
            /// </summary>
            public static explicit operator Net.Sylerex.Octopus.Common.NotFoundFailure(NotFoundFailure m)
            {
                // Converts between two types that share a simple name, from the nested case to the
                // common failure it holds. A null operand throws NullReferenceException.
                return m.Value;
            }

            /// <summary>
            /// Convert type to ourself from given type.
            /// </summary>
            public static explicit operator NotFoundFailure(Net.Sylerex.Octopus.Common.NotFoundFailure m)
            {
                // Wraps a common failure into this case. When this converter writes the result, it
                // goes out under the key NotFoundFailure.
                return new NotFoundFailure(m);
            }
        }

        /// <summary>Custom error response type: message</summary>
        public sealed class AppsServiceFailure : OutGetFingerprintConfig
        {
            /// <summary>constructor for AppsServiceFailure</summary>
            public AppsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value)
            {
                // The same case name and BasicFailure payload occur in all six result unions of
                // this file. Each one is still a distinct nested type, so values cannot be passed
                // between unions.
                Value = value;
            }

            //required Net.Sylerex.Octopus.Common.BasicFailure  service_error;
            public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

            /// <summary>
            /// Visitor pattern support for this type.
            /// </summary>
            public override void Visit(IOutGetFingerprintConfigVisitor visitor)
            {
                // Dispatches to Visit(AppsServiceFailure), the third overload of this union's
                // visitor.
                visitor.Visit(this);
            }

            /// <summary>
            /// Convert type to given type if we are the matching type.
            /// </summary>
            public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(AppsServiceFailure m)
            {
                // Unwraps the BasicFailure; a null case throws NullReferenceException.
                return m.Value;
            }

            /// <summary>
            /// Convert type to ourself from given type.
            /// </summary>
            public static explicit operator AppsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m)
            {
                // Wraps the failure as given, including null, in a new case instance.
                return new AppsServiceFailure(m);
            }
        }

        /// <summary>Hide constructor so only we can create instances.</summary>
        private OutGetFingerprintConfig() { }
    }

    /// <summary>
    /// Writes and reads a result as an object with exactly one property: the key is the case name
    /// and the value is the serialized payload. For example, a NotFoundFailure case becomes
    /// {"NotFoundFailure": …}, with the common failure's own JSON as the value.
    /// </summary>
    public class OutGetFingerprintConfig_JsonNetConverter : IRT.Marshaller.JsonNetConverter<OutGetFingerprintConfig>
    {

        /// <summary>
        /// Tests the runtime type against each case in turn. The three cases are sealed and
        /// unrelated, so at most one test matches and the order of the tests does not matter.
        /// </summary>
        public override void WriteJson(JsonWriter writer, OutGetFingerprintConfig al, JsonSerializer serializer)
        {
                writer.WriteStartObject();

                if (al is OutGetFingerprintConfig.FingerprintAppConfig) {
                // The key is a string literal, not taken from the type, so it must match the case
                // label in ReadJson character for character. Renaming the nested class leaves the
                // JSON unchanged.
                writer.WritePropertyName("FingerprintAppConfig");
                // The as-cast cannot give null here, because the is-test just above has confirmed
                // the type.
                var value = (al as OutGetFingerprintConfig.FingerprintAppConfig).Value;
                // Serializing through the serializer, rather than writing fields by hand, writes
                // the payload with the serializer's settings and any converter that applies to
                // ApplicationIntegrations.
                serializer.Serialize(writer, value);

            } else if (al is OutGetFingerprintConfig.NotFoundFailure) {
                writer.WritePropertyName("NotFoundFailure");
                var value = (al as OutGetFingerprintConfig.NotFoundFailure).Value;
                serializer.Serialize(writer, value);

            } else if (al is OutGetFingerprintConfig.AppsServiceFailure) {
                writer.WritePropertyName("AppsServiceFailure");
                var value = (al as OutGetFingerprintConfig.AppsServiceFailure).Value;
                serializer.Serialize(writer, value);

            } else {
                // The private base constructor lets only nested classes derive, so this branch is
                // reached only by a null argument, which fails every is-test, or by a case added
                // to the union without a branch here. The opening brace has already been written
                // when it throws.
                throw new Exception("Unknown OutGetFingerprintConfig type: " + al);
            }

            // Closes the wrapper; each path that reaches here has written exactly one name and one
            // value.
            writer.WriteEndObject();
        }

        /// <summary>
        /// Reads the shape that WriteJson produces. Like the request converters, it always returns
        /// a new object and never uses existingValue.
        /// </summary>
        public override OutGetFingerprintConfig ReadJson(JsonReader reader, Type objectType, OutGetFingerprintConfig existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Loads the whole wrapper first so its property name can be inspected before any
            // payload is deserialized.
            JObject root = JObject.Load(reader);

            // Only the first property decides the case, and any later properties are ignored. An
            // empty object makes First throw InvalidOperationException, while non-object input has
            // already failed at JObject.Load.
            var property = root.Properties().First();
            // A switch on a string uses ordinal, case-sensitive comparison, so a key such as
            // "notfoundfailure" falls through to the default branch.
            switch (property.Name)
            {case "FingerprintAppConfig": {
                    // CreateReader gives a reader over just this property's value, so the nested
                    // Deserialize sees only the payload and cannot read into the rest of the
                    // wrapper.
                    var value = serializer.Deserialize<Net.Sylerex.Services.Fingerprint.ApplicationIntegrations>(property.Value.CreateReader());
                    return new OutGetFingerprintConfig.FingerprintAppConfig(value);
                }
            case "NotFoundFailure": {
                    // Deserializes into the common failure type, named in full because the bare
                    // name here would mean the nested case class.
                    var value = serializer.Deserialize<Net.Sylerex.Octopus.Common.NotFoundFailure>(property.Value.CreateReader());
                    return new OutGetFingerprintConfig.NotFoundFailure(value);
                }
            case "AppsServiceFailure": {
                    var value = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(property.Value.CreateReader());
                    return new OutGetFingerprintConfig.AppsServiceFailure(value);
                }
                default:
                    // Unrecognized keys throw with the key in the message, so input naming a case
                    // this union lacks fails here instead of producing a partial result.
                    throw new Exception("Unknown OutGetFingerprintConfig type: " + property.Name);
            }
        }
    }
    /// <summary>Set a fingerprint config<para>Implemented by ApplicationIntegrations</para></summary>
    [JsonConverter(typeof(InSetFingerprintConfig_JsonNetConverter))]
    public class InSetFingerprintConfig
    {


        /// <summary>
        /// Same package string as the get request; among the request classes, only the class-name
        /// part differs.
        /// </summary>
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps.ServicesConfigService";
        public static readonly string RTTI_CLASSNAME = "InSetFingerprintConfig";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.ServicesConfigService.InSetFingerprintConfig";

        /// <summary>
        /// Leaves App, Env and Config at their defaults; the converter does not use this
        /// constructor.
        /// </summary>
        public InSetFingerprintConfig()
        {
        }

        /// <summary>
        /// Adds the configuration payload to the two values that identify the target application
        /// and environment; all three are stored as given.
        /// </summary>
        public InSetFingerprintConfig(AppID app, Net.Sylerex.Octopus.Common.Environment env, Net.Sylerex.Services.Fingerprint.ApplicationIntegrations config)
        {
            this.App = app;
            Env = env;
            Config = config;
        }

        public string GetPackageName()
        {
            return RTTI_PACKAGE;
        }

        public string GetClassName()
        {
            return RTTI_CLASSNAME;
        }

        public string GetFullClassName()
        {
            return RTTI_FULLCLASSNAME;
        }

        //required AppID  app; // Application RTTI
        public AppID App { get; set; }

        //required Net.Sylerex.Octopus.Common.Environment  env; // Environment
        public Net.Sylerex.Octopus.Common.Environment Env { get; set; }

        //required Net.Sylerex.Services.Fingerprint.ApplicationIntegrations  config;
        public Net.Sylerex.Services.Fingerprint.ApplicationIntegrations Config { get; set; }

    }
    /// <summary>
    /// Writes the same app and env strings as the get-request converter, plus a config member whose
    /// value is a nested JSON value rather than a string.
    /// </summary>
    public class InSetFingerprintConfig_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InSetFingerprintConfig> {
        /// <summary>
        /// Produces {"app":…,"env":…,"config":{…}} in that order, where config is whatever the
        /// serializer emits for ApplicationIntegrations.
        /// </summary>
        public override void WriteJson(JsonWriter writer, InSetFingerprintConfig v, JsonSerializer serializer)
        {
                writer.WriteStartObject();

                writer.WritePropertyName("app");
            writer.WriteValue(v.App.ToString());
            writer.WritePropertyName("env");
            writer.WriteValue(v.Env.ToString());
            writer.WritePropertyName("config");
                // The config goes through the serializer, so any converter or settings for
                // ApplicationIntegrations apply to it. A null Config is written as a JSON null.
                serializer.Serialize(writer, v.Config);

                writer.WriteEndObject();
        }

        /// <summary>
        /// Reads back the three members by name; other members in the object are ignored.
        /// </summary>
        public override InSetFingerprintConfig ReadJson(JsonReader reader, Type objectType, InSetFingerprintConfig existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Buffering the object lets config be read before app and env, even though they were
            // written after them.
            JObject obj = JObject.Load(reader);

            // The config is deserialized first, so a malformed config fails before app and env are
            // parsed. CreateReader confines the nested read to the config value alone.
            var config = serializer.Deserialize<Net.Sylerex.Services.Fingerprint.ApplicationIntegrations>(obj["config"].CreateReader());

            // Named arguments tie each parsed value to its constructor parameter, so reordering
            // the parameters cannot swap app and env.
            return new InSetFingerprintConfig(
                app : AppID.From(obj["app"].Value<string>()),
                env : Net.Sylerex.Octopus.Common.EnvironmentHelpers.From(obj["env"].Value<string>()),
                config : config
            );

        }
    }

    /// <summary>Result of that command</summary>
    [JsonConverter(typeof(OutSetFingerprintConfig_JsonNetConverter))]
    public abstract class OutSetFingerprintConfig
    {

        /// <summary>
        /// Use the Visitor Pattern to switch on the Choice type.
        /// </summary>
        public abstract void Visit(IOutSetFingerprintConfigVisitor visitor);

        /// <summary>
        /// Visitor Interface
        /// </summary>
        public interface IOutSetFingerprintConfigVisitor
        {
            /// <summary>
            /// Two overloads, one for success and one for failure, so a visitor of a set result
            /// handles exactly these two outcomes. Unlike the get results, this union has no
            /// not-found case.
            /// </summary>
            void Visit(AppsServiceSuccess visitor);
            void Visit(AppsServiceFailure visitor);
        }

        /// <summary>Success type: no content</summary>
        public sealed class AppsServiceSuccess : OutSetFingerprintConfig
        {
            /// <summary>constructor for AppsServiceSuccess</summary>
            public AppsServiceSuccess(Net.Sylerex.Octopus.Common.BasicSuccess value)
            {
                // Holds the BasicSuccess payload; this case is the only way a set result signals
                // success.
                Value = value;
            }

            //required Net.Sylerex.Octopus.Common.BasicSuccess  apps_success;
            public Net.Sylerex.Octopus.Common.BasicSuccess Value { get; private set; }

            /// <summary>
            /// Visitor pattern support for this type.
            /// </summary>
            public override void Visit(IOutSetFingerprintConfigVisitor visitor)
            {
                // Binds to Visit(AppsServiceSuccess), for the same static-type reason as in the
                // get-result cases.
                visitor.Visit(this);
            }

            /// <summary>
            /// Convert type to given type if we are the matching type.
            /// </summary>
            public static explicit operator Net.Sylerex.Octopus.Common.BasicSuccess(AppsServiceSuccess m)
            {
                // Unwraps the success payload; a null case throws NullReferenceException.
                return m.Value;
            }

            /// <summary>
            /// Convert type to ourself from given type.
            /// </summary>
            public static explicit operator AppsServiceSuccess(Net.Sylerex.Octopus.Common.BasicSuccess m)
            {
                // Wraps a BasicSuccess, unchecked, into a new success case.
                return new AppsServiceSuccess(m);
            }
        }

        /// <summary>Custom error response type: message</summary>
        public sealed class AppsServiceFailure : OutSetFingerprintConfig
        {
            /// <summary>constructor for AppsServiceFailure</summary>
            public AppsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value)
            {
                // Same payload type as the failure case of the get result, but a different nested
                // type, so a value of one union cannot be cast or assigned to the other.
                Value = value;
            }

            //required Net.Sylerex.Octopus.Common.BasicFailure  service_error;
            public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

            /// <summary>
            /// Visitor pattern support for this type.
            /// </summary>
            public override void Visit(IOutSetFingerprintConfigVisitor visitor)
            {
                // Dispatches to Visit(AppsServiceFailure), the second overload of the set-result
                // visitor.
                visitor.Visit(this);
            }

            /// <summary>
            /// Convert type to given type if we are the matching type.
            /// </summary>
            public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(AppsServiceFailure m)
            {
                return m.Value;
            }

            /// <summary>
            /// Convert type to ourself from given type.
            /// </summary>
            public static explicit operator AppsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m)
            {
                return new AppsServiceFailure(m);
            }
        }

        /// <summary>Hide constructor so only we can create instances.</summary>
        private OutSetFingerprintConfig() { }
    }

    /// <summary>
    /// Uses the same one-property wrapper as the get-result converter, with two possible keys
    /// instead of three.
    /// </summary>
    public class OutSetFingerprintConfig_JsonNetConverter : IRT.Marshaller.JsonNetConverter<OutSetFingerprintConfig>
    {

        /// <summary>
        /// Writes either {"AppsServiceSuccess": …} or {"AppsServiceFailure": …}, with the payload
        /// serialized as the value.
        /// </summary>
        public override void WriteJson(JsonWriter writer, OutSetFingerprintConfig al, JsonSerializer serializer)
        {
                writer.WriteStartObject();

                if (al is OutSetFingerprintConfig.AppsServiceSuccess) {
                writer.WritePropertyName("AppsServiceSuccess");
                var value = (al as OutSetFingerprintConfig.AppsServiceSuccess).Value;
                // The success payload also goes through the serializer, so whatever JSON the
                // serializer produces for BasicSuccess becomes the property value.
                serializer.Serialize(writer, value);

            } else if (al is OutSetFingerprintConfig.AppsServiceFailure) {
                writer.WritePropertyName("AppsServiceFailure");
                var value = (al as OutSetFingerprintConfig.AppsServiceFailure).Value;
                serializer.Serialize(writer, value);

            } else {
                // Reached only by null or by a case added to the union without a branch here; the
                // opening brace has already been written.
                throw new Exception("Unknown OutSetFingerprintConfig type: " + al);
            }

            writer.WriteEndObject();
        }

        public override OutSetFingerprintConfig ReadJson(JsonReader reader, Type objectType, OutSetFingerprintConfig existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            JObject root = JObject.Load(reader);

            // As in the get-result reader, the first property alone selects the case, and an empty
            // object throws in First.
            var property = root.Properties().First();
            switch (property.Name)
            {case "AppsServiceSuccess": {
                    var value = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicSuccess>(property.Value.CreateReader());
                    return new OutSetFingerprintConfig.AppsServiceSuccess(value);
                }
            // The failure key is spelled the same as in the get-result converter. The same failure
            // JSON therefore reads as an OutSetFingerprintConfig or an OutGetFingerprintConfig
            // failure, depending only on which type the caller requests.
            case "AppsServiceFailure": {
                    var value = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(property.Value.CreateReader());
                    return new OutSetFingerprintConfig.AppsServiceFailure(value);
                }
                default:
                    // Any key other than the two above throws, including NotFoundFailure, which
                    // only the get-result union accepts.
                    throw new Exception("Unknown OutSetFingerprintConfig type: " + property.Name);
            }
        }
    }
    /// <summary>Get a bookkeeper config<para>Implemented by ApplicationIntegrations</para></summary>
    [JsonConverter(typeof(InGetBookkeeperConfig_JsonNetConverter))]
    public class InGetBookkeeperConfig
    {


        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps.ServicesConfigService";
        public static readonly string RTTI_CLASSNAME = "InGetBookkeeperConfig";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.ServicesConfigService.InGetBookkeeperConfig";

        /// <summary>
        /// Leaves both properties at their defaults, for object-initializer use.
        /// </summary>
        public InGetBookkeeperConfig()
        {
        }

        /// <summary>
        /// Stores the application identifier and environment as given; ReadJson builds instances
        /// only through this constructor.
        /// </summary>
        public InGetBookkeeperConfig(AppID app, Net.Sylerex.Octopus.Common.Environment env)
        {
            this.App = app;
            Env = env;
        }

        public string GetPackageName()
        {
            return RTTI_PACKAGE;
        }

        public string GetClassName()
        {
            return RTTI_CLASSNAME;
        }

        public string GetFullClassName()
        {
            return RTTI_FULLCLASSNAME;
        }

        //required AppID  app; // Application RTTI
        public AppID App { get; set; }

        //required Net.Sylerex.Octopus.Common.Environment  env; // Environment
        public Net.Sylerex.Octopus.Common.Environment Env { get; set; }

    }
    /// <summary>
    /// Same flat two-string shape as the fingerprint get request; only the target type differs.
    /// </summary>
    public class InGetBookkeeperConfig_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InGetBookkeeperConfig> {
        /// <summary>
        /// Writes {"app":…,"env":…} from the ToString forms of App and Env, in that order.
        /// </summary>
        public override void WriteJson(JsonWriter writer, InGetBookkeeperConfig v, JsonSerializer serializer)
        {
                writer.WriteStartObject();

                writer.WritePropertyName("app");
            // A null App throws NullReferenceException here, after the opening brace has been
            // written.
            writer.WriteValue(v.App.ToString());
            writer.WritePropertyName("env");
            writer.WriteValue(v.Env.ToString());

                writer.WriteEndObject();
        }

        /// <summary>
        /// Always returns a new InGetBookkeeperConfig and ignores existingValue.
        /// </summary>
        public override InGetBookkeeperConfig ReadJson(JsonReader reader, Type objectType, InGetBookkeeperConfig existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Throws a JsonReaderException if the current token is not the start of an object.
            JObject obj = JObject.Load(reader);

            // Reads only app and env; parsing each back depends on AppID.From and
            // EnvironmentHelpers.From accepting the ToString text written above.
            return new InGetBookkeeperConfig(
                app : AppID.From(obj["app"].Value<string>()),
                env : Net.Sylerex.Octopus.Common.EnvironmentHelpers.From(obj["env"].Value<string>())
            );

        }
    }

    /// <summary>Output for a GetBookkeeperConfigCommand</summary>
    [JsonConverter(typeof(OutGetBookkeeperConfig_JsonNetConverter))]
    public abstract class OutGetBookkeeperConfig
    {

        /// <summary>
        /// Use the Visitor Pattern to switch on the Choice type.
        /// </summary>
        public abstract void Visit(IOutGetBookkeeperConfigVisitor visitor);

        /// <summary>
        /// Visitor Interface
        /// </summary>
        public interface IOutGetBookkeeperConfigVisitor
        {
            /// <summary>
            /// Three overloads, so a visitor must handle the config, not-found and service-failure
            /// outcomes to compile.
            /// </summary>
            void Visit(BookkeeperConfig visitor);
            void Visit(NotFoundFailure visitor);
            void Visit(AppsServiceFailure visitor);
        }

        /// <summary>Ok response type</summary>
        public sealed class BookkeeperConfig : OutGetBookkeeperConfig
        {
            /// <summary>constructor for BookkeeperConfig</summary>
            public BookkeeperConfig(Net.Sylerex.Services.Bookkeeper.BookkeeperConfig value)
            {
                // Inside OutGetBookkeeperConfig the bare name BookkeeperConfig means this nested
                // case, so the parameter gives the payload type its full namespace. The two types
                // share a simple name but are unrelated.
                Value = value;
            }

            //required Net.Sylerex.Services.Bookkeeper.BookkeeperConfig  config;
            public Net.Sylerex.Services.Bookkeeper.BookkeeperConfig Value { get; private set; }

            /// <summary>
            /// Visitor pattern support for this type.
            /// </summary>
            public override void Visit(IOutGetBookkeeperConfigVisitor visitor)
            {
                // Binds to Visit(BookkeeperConfig), the nested case overload, because this has
                // that static type here.
                visitor.Visit(this);
            }

            /// <summary>
            /// Convert type to given type if we are the matching type.
            /// </summary>
            public static explicit operator Net.Sylerex.Services.Bookkeeper.BookkeeperConfig(BookkeeperConfig m)
            {
                // Converts from the nested case to the service type of the same simple name; a
                // null case throws NullReferenceException.
                return m.Value;
            }

            /// <summary>
            /// Convert type to ourself from given type.
            /// </summary>
            public static explicit operator BookkeeperConfig(Net.Sylerex.Services.Bookkeeper.BookkeeperConfig m)
            {
                // Wraps a service configuration, unchecked, into a new nested case instance.
                return new BookkeeperConfig(m);
            }
        }

        /// <summary>Custom error response type: message</summary>
        public sealed class NotFoundFailure : OutGetBookkeeperConfig
        {
            /// <summary>constructor for NotFoundFailure</summary>
            public NotFoundFailure(Net.Sylerex.Octopus.Common.NotFoundFailure value)
            {
                // The payload is the common not-found failure, written with its full namespace to
                // avoid the nested class of the same name.
                Value = value;
            }

            //required Net.Sylerex.Octopus.Common.NotFoundFailure  not_found_error;
            public Net.Sylerex.Octopus.Common.NotFoundFailure Value { get; private set; }

            /// <summary>
            /// Visitor pattern support for this type.
            /// </summary>
            public override void Visit(IOutGetBookkeeperConfigVisitor visitor)
            {
                // Dispatches to Visit(NotFoundFailure) for this union's visitor.
                visitor.Visit(this);
            }

            /// <summary>
            /// Convert type to given type if we are the matching type.
            /// </summary>
            public static explicit operator Net.Sylerex.Octopus.Common.NotFoundFailure(NotFoundFailure m)
            {
                return m.Value;
            }

            /// <summary>
            /// Convert type to ourself from given type.
            /// </summary>
            public static explicit operator NotFoundFailure(Net.Sylerex.Octopus.Common.NotFoundFailure m)
            {
                return new NotFoundFailure(m);
            }
        }

        /// <summary>Custom error response type: message</summary>
        public sealed class AppsServiceFailure : OutGetBookkeeperConfig
        {
            /// <summary>constructor for AppsServiceFailure</summary>
            public AppsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value)
            {
                // Holds the general failure payload shared by every result union in this file.
                Value = value;
            }

            //required Net.Sylerex.Octopus.Common.BasicFailure  service_error;
            public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

            /// <summary>
            /// Visitor pattern support for this type.
            /// </summary>
            public override void Visit(IOutGetBookkeeperConfigVisitor visitor)
            {
                // Dispatches to Visit(AppsServiceFailure), the last overload of this union's
                // visitor.
                visitor.Visit(this);
            }

            /// <summary>
            /// Convert type to given type if we are the matching type.
            /// </summary>
            public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(AppsServiceFailure m)
            {
                return m.Value;
            }

            /// <summary>
            /// Convert type to ourself from given type.
            /// </summary>
            public static explicit operator AppsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m)
            {
                return new AppsServiceFailure(m);
            }
        }

        /// <summary>Hide constructor so only we can create instances.</summary>
        private OutGetBookkeeperConfig() { }
    }

    /// <summary>
    /// One-property wrapper converter for bookkeeper get results, with one key per case.
    /// </summary>
    public class OutGetBookkeeperConfig_JsonNetConverter : IRT.Marshaller.JsonNetConverter<OutGetBookkeeperConfig>
    {

        public override void WriteJson(JsonWriter writer, OutGetBookkeeperConfig al, JsonSerializer serializer)
        {
                writer.WriteStartObject();

                // Tested first, though the order is free because the sealed cases are disjoint.
                if (al is OutGetBookkeeperConfig.BookkeeperConfig) {
                // The key equals the nested class name, which here also matches the payload type's
                // simple name. ReadJson matches this literal string, not either type.
                writer.WritePropertyName("BookkeeperConfig");
                var value = (al as OutGetBookkeeperConfig.BookkeeperConfig).Value;
                // The service configuration is written through the serializer, so its own
                // converters and settings apply.
                serializer.Serialize(writer, value);

            } else if (al is OutGetBookkeeperConfig.NotFoundFailure) {
                writer.WritePropertyName("NotFoundFailure");
                var value = (al as OutGetBookkeeperConfig.NotFoundFailure).Value;
                serializer.Serialize(writer, value);

            } else if (al is OutGetBookkeeperConfig.AppsServiceFailure) {
                writer.WritePropertyName("AppsServiceFailure");
                var value = (al as OutGetBookkeeperConfig.AppsServiceFailure).Value;
                serializer.Serialize(writer, value);

            } else {
                // Reached only by a null argument or a case without a branch here, after the
                // opening brace has been written.
                throw new Exception("Unknown OutGetBookkeeperConfig type: " + al);
            }

            writer.WriteEndObject();
        }

        public override OutGetBookkeeperConfig ReadJson(JsonReader reader, Type objectType, OutGetBookkeeperConfig existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Loads the wrapper so its first property name can select the case.
            JObject root = JObject.Load(reader);

            // Later properties are ignored; an empty object throws InvalidOperationException from
            // First.
            var property = root.Properties().First();
            switch (property.Name)
            {case "BookkeeperConfig": {
                    // Deserializes the payload from a reader scoped to this property's value into
                    // the service type, named in full because the bare name means the nested case.
                    var value = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.BookkeeperConfig>(property.Value.CreateReader());
                    return new OutGetBookkeeperConfig.BookkeeperConfig(value);
                }
            case "NotFoundFailure": {
                    var value = serializer.Deserialize<Net.Sylerex.Octopus.Common.NotFoundFailure>(property.Value.CreateReader());
                    return new OutGetBookkeeperConfig.NotFoundFailure(value);
                }
            case "AppsServiceFailure": {
                    var value = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(property.Value.CreateReader());
                    return new OutGetBookkeeperConfig.AppsServiceFailure(value);
                }
                default:
                    // Unrecognized keys throw, so nothing is returned for an unknown case.
                    throw new Exception("Unknown OutGetBookkeeperConfig type: " + property.Name);
            }
        }
    }
    /// <summary>Set a bookkeeper config<para>Implemented by ApplicationIntegrations</para></summary>
    [JsonConverter(typeof(InSetBookkeeperConfig_JsonNetConverter))]
    public class InSetBookkeeperConfig
    {


        /// <summary>
        /// Same package string as every other request class here.
        /// </summary>
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps.ServicesConfigService";
        public static readonly string RTTI_CLASSNAME = "InSetBookkeeperConfig";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.ServicesConfigService.InSetBookkeeperConfig";

        /// <summary>
        /// Leaves App, Env and Config at their defaults; the converter does not call it.
        /// </summary>
        public InSetBookkeeperConfig()
        {
        }

        /// <summary>
        /// Stores the target identifiers and the new bookkeeper configuration as given, without
        /// checks.
        /// </summary>
        public InSetBookkeeperConfig(AppID app, Net.Sylerex.Octopus.Common.Environment env, Net.Sylerex.Services.Bookkeeper.BookkeeperConfig config)
        {
            this.App = app;
            Env = env;
            Config = config;
        }

        public string GetPackageName()
        {
            return RTTI_PACKAGE;
        }

        public string GetClassName()
        {
            return RTTI_CLASSNAME;
        }

        public string GetFullClassName()
        {
            return RTTI_FULLCLASSNAME;
        }

        //required AppID  app; // Application RTTI
        public AppID App { get; set; }

        //required Net.Sylerex.Octopus.Common.Environment  env; // Environment
        public Net.Sylerex.Octopus.Common.Environment Env { get; set; }

        //required Net.Sylerex.Services.Bookkeeper.BookkeeperConfig  config;
        public Net.Sylerex.Services.Bookkeeper.BookkeeperConfig Config { get; set; }

    }
    /// <summary>
    /// Writes app and env as strings and config as a nested JSON value, mirroring the fingerprint
    /// set-request converter.
    /// </summary>
    public class InSetBookkeeperConfig_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InSetBookkeeperConfig> {
        public override void WriteJson(JsonWriter writer, InSetBookkeeperConfig v, JsonSerializer serializer)
        {
                writer.WriteStartObject();

                writer.WritePropertyName("app");
            writer.WriteValue(v.App.ToString());
            writer.WritePropertyName("env");
            writer.WriteValue(v.Env.ToString());
            writer.WritePropertyName("config");
                // The configuration is written through the serializer, so a null Config becomes a
                // JSON null and any converter for the type applies.
                serializer.Serialize(writer, v.Config);

                writer.WriteEndObject();
        }

        /// <summary>
        /// Returns a new instance built from the app, env and config members; other members are
        /// ignored.
        /// </summary>
        public override InSetBookkeeperConfig ReadJson(JsonReader reader, Type objectType, InSetBookkeeperConfig existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            JObject obj = JObject.Load(reader);

            // Reads config before app and env, so a bad config fails first. The nested read is
            // confined to that member's value.
            var config = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.BookkeeperConfig>(obj["config"].CreateReader());

            // Named arguments bind each value to its parameter regardless of the parameter order.
            return new InSetBookkeeperConfig(
                app : AppID.From(obj["app"].Value<string>()),
                env : Net.Sylerex.Octopus.Common.EnvironmentHelpers.From(obj["env"].Value<string>()),
                config : config
            );

        }
    }

    /// <summary>Result of that command</summary>
    [JsonConverter(typeof(OutSetBookkeeperConfig_JsonNetConverter))]
    public abstract class OutSetBookkeeperConfig
    {

        /// <summary>
        /// Use the Visitor Pattern to switch on the Choice type.
        /// </summary>
        public abstract void Visit(IOutSetBookkeeperConfigVisitor visitor);

        /// <summary>
        /// Visitor Interface
        /// </summary>
        public interface IOutSetBookkeeperConfigVisitor
        {
            /// <summary>
            /// Two outcomes only, success or service failure; this union has no not-found case.
            /// </summary>
            void Visit(AppsServiceSuccess visitor);
            void Visit(AppsServiceFailure visitor);
        }

        /// <summary>Success type: no content</summary>
        public sealed class AppsServiceSuccess : OutSetBookkeeperConfig
        {
            /// <summary>constructor for AppsServiceSuccess</summary>
            public AppsServiceSuccess(Net.Sylerex.Octopus.Common.BasicSuccess value)
            {
                // Stores the BasicSuccess payload; the private setter keeps it fixed after
                // construction.
                Value = value;
            }

            //required Net.Sylerex.Octopus.Common.BasicSuccess  apps_success;
            public Net.Sylerex.Octopus.Common.BasicSuccess Value { get; private set; }

            /// <summary>
            /// Visitor pattern support for this type.
            /// </summary>
            public override void Visit(IOutSetBookkeeperConfigVisitor visitor)
            {
                // Dispatches to Visit(AppsServiceSuccess) through compile-time overload binding on
                // the static type of this.
                visitor.Visit(this);
            }

            /// <summary>
            /// Convert type to given type if we are the matching type.
            /// </summary>
            public static explicit operator Net.Sylerex.Octopus.Common.BasicSuccess(AppsServiceSuccess m)
            {
                return m.Value;
            }

            /// <summary>
            /// Convert type to ourself from given type.
            /// </summary>
            public static explicit operator AppsServiceSuccess(Net.Sylerex.Octopus.Common.BasicSuccess m)
            {
                return new AppsServiceSuccess(m);
            }
        }

        /// <summary>Custom error response type: message</summary>
        public sealed class AppsServiceFailure : OutSetBookkeeperConfig
        {
            /// <summary>constructor for AppsServiceFailure</summary>
            public AppsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value)
            {
                // Holds the failure payload; this type is distinct from the failure case of every
                // other union despite the shared name.
                Value = value;
            }

            //required Net.Sylerex.Octopus.Common.BasicFailure  service_error;
            public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

            /// <summary>
            /// Visitor pattern support for this type.
            /// </summary>
            public override void Visit(IOutSetBookkeeperConfigVisitor visitor)
            {
                // Dispatches to Visit(AppsServiceFailure) for the set-result visitor.
                visitor.Visit(this);
            }

            /// <summary>
            /// Convert type to given type if we are the matching type.
            /// </summary>
            public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(AppsServiceFailure m)
            {
                return m.Value;
            }

            /// <summary>
            /// Convert type to ourself from given type.
            /// </summary>
            public static explicit operator AppsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m)
            {
                return new AppsServiceFailure(m);
            }
        }

        /// <summary>Hide constructor so only we can create instances.</summary>
        private OutSetBookkeeperConfig() { }
    }

    /// <summary>
    /// Converter for bookkeeper set results, using the same wrapper shape as the fingerprint set
    /// results.
    /// </summary>
    public class OutSetBookkeeperConfig_JsonNetConverter : IRT.Marshaller.JsonNetConverter<OutSetBookkeeperConfig>
    {

        public override void WriteJson(JsonWriter writer, OutSetBookkeeperConfig al, JsonSerializer serializer)
        {
                writer.WriteStartObject();

                if (al is OutSetBookkeeperConfig.AppsServiceSuccess) {
                // Same literal key as in the other set-result converters, so success JSON is
                // interchangeable among them and only the requested target type decides the result
                // class.
                writer.WritePropertyName("AppsServiceSuccess");
                var value = (al as OutSetBookkeeperConfig.AppsServiceSuccess).Value;
                serializer.Serialize(writer, value);

            } else if (al is OutSetBookkeeperConfig.AppsServiceFailure) {
                writer.WritePropertyName("AppsServiceFailure");
                var value = (al as OutSetBookkeeperConfig.AppsServiceFailure).Value;
                serializer.Serialize(writer, value);

            } else {
                // Reached only by null or an unhandled case, with the opening brace already
                // written.
                throw new Exception("Unknown OutSetBookkeeperConfig type: " + al);
            }

            writer.WriteEndObject();
        }

        public override OutSetBookkeeperConfig ReadJson(JsonReader reader, Type objectType, OutSetBookkeeperConfig existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            JObject root = JObject.Load(reader);

            // Only the first property is examined; an empty object throws.
            var property = root.Properties().First();
            switch (property.Name)
            {case "AppsServiceSuccess": {
                    // Deserializes BasicSuccess from the property's own value and wraps it in the
                    // success case.
                    var value = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicSuccess>(property.Value.CreateReader());
                    return new OutSetBookkeeperConfig.AppsServiceSuccess(value);
                }
            case "AppsServiceFailure": {
                    var value = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(property.Value.CreateReader());
                    return new OutSetBookkeeperConfig.AppsServiceFailure(value);
                }
                default:
                    // Any other key, including a not-found key, throws here.
                    throw new Exception("Unknown OutSetBookkeeperConfig type: " + property.Name);
            }
        }
    }
    /// <summary>Get a sonar config<para>Implemented by ApplicationIntegrations</para></summary>
    [JsonConverter(typeof(InGetSonarConfig_JsonNetConverter))]
    public class InGetSonarConfig
    {


        /// <summary>
        /// Same package string as the other request classes in this file.
        /// </summary>
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps.ServicesConfigService";
        public static readonly string RTTI_CLASSNAME = "InGetSonarConfig";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.ServicesConfigService.InGetSonarConfig";

        /// <summary>
        /// Leaves App and Env at their defaults; used for object-initializer construction, not by
        /// ReadJson.
        /// </summary>
        public InGetSonarConfig()
        {
        }

        /// <summary>
        /// Stores the identifiers unchanged; this is the constructor ReadJson uses.
        /// </summary>
        public InGetSonarConfig(AppID app, Net.Sylerex.Octopus.Common.Environment env)
        {
            this.App = app;
            Env = env;
        }

        public string GetPackageName()
        {
            return RTTI_PACKAGE;
        }

        public string GetClassName()
        {
            return RTTI_CLASSNAME;
        }

        public string GetFullClassName()
        {
            return RTTI_FULLCLASSNAME;
        }

        //required AppID  app; // Application RTTI
        public AppID App { get; set; }

        //required Net.Sylerex.Octopus.Common.Environment  env; // Environment
        public Net.Sylerex.Octopus.Common.Environment Env { get; set; }

    }
    /// <summary>
    /// Flat two-string converter for sonar get requests, identical in shape to the other
    /// get-request converters.
    /// </summary>
    public class InGetSonarConfig_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InGetSonarConfig> {
        public override void WriteJson(JsonWriter writer, InGetSonarConfig v, JsonSerializer serializer)
        {
                writer.WriteStartObject();

                writer.WritePropertyName("app");
            // The identifier is written as its ToString text and parsed back with AppID.From, so
            // the two must agree for a round trip.
            writer.WriteValue(v.App.ToString());
            writer.WritePropertyName("env");
            writer.WriteValue(v.Env.ToString());

                writer.WriteEndObject();
        }

        public override InGetSonarConfig ReadJson(JsonReader reader, Type objectType, InGetSonarConfig existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Buffers the object; input that is not an object throws a JsonReaderException here.
            JObject obj = JObject.Load(reader);

            // Reads only app and env, parsing each with its From helper; anything those helpers
            // throw propagates.
            return new InGetSonarConfig(
                app : AppID.From(obj["app"].Value<string>()),
                env : Net.Sylerex.Octopus.Common.EnvironmentHelpers.From(obj["env"].Value<string>())
            );

        }
    }

    /// <summary>Output for a GetSonarConfigCommand</summary>
    [JsonConverter(typeof(OutGetSonarConfig_JsonNetConverter))]
    public abstract class OutGetSonarConfig
    {

        /// <summary>
        /// Use the Visitor Pattern to switch on the Choice type.
        /// </summary>
        public abstract void Visit(IOutGetSonarConfigVisitor visitor);

        /// <summary>
        /// Visitor Interface
        /// </summary>
        public interface IOutGetSonarConfigVisitor
        {
            /// <summary>
            /// Three overloads covering config, not-found and service failure, so every visitor
            /// must handle all three.
            /// </summary>
            void Visit(SonarConfiguration visitor);
            void Visit(NotFoundFailure visitor);
            void Visit(AppsServiceFailure visitor);
        }

        /// <summary>Ok response type</summary>
        public sealed class SonarConfiguration : OutGetSonarConfig
        {
            /// <summary>constructor for SonarConfiguration</summary>
            public SonarConfiguration(Net.Sylerex.Services.Sonar.SonarConfiguration value)
            {
                // The nested case shares its simple name with
                // Net.Sylerex.Services.Sonar.SonarConfiguration, so the payload type is written
                // with its full namespace to keep the two apart.
                Value = value;
            }

            //required Net.Sylerex.Services.Sonar.SonarConfiguration  config;
            public Net.Sylerex.Services.Sonar.SonarConfiguration Value { get; private set; }

            /// <summary>
            /// Visitor pattern support for this type.
            /// </summary>
            public override void Visit(IOutGetSonarConfigVisitor visitor)
            {
                // Binds to Visit(SonarConfiguration), the nested case overload.
                visitor.Visit(this);
            }

            /// <summary>
            /// Convert type to given type if we are the matching type.
            /// </summary>
            public static explicit operator Net.Sylerex.Services.Sonar.SonarConfiguration(SonarConfiguration m)
            {
                // Unwraps to the service type with the same simple name; a null case throws
                // NullReferenceException.
                return m.Value;
            }

            /// <summary>
            /// Convert type to ourself from given type.
            /// </summary>
            public static explicit operator SonarConfiguration(Net.Sylerex.Services.Sonar.SonarConfiguration m)
            {
                // Wraps the service configuration, including null, into a new nested case.
                return new SonarConfiguration(m);
            }
        }

        /// <summary>Custom error response type: message</summary>
        public sealed class NotFoundFailure : OutGetSonarConfig
        {
            /// <summary>constructor for NotFoundFailure</summary>
            public NotFoundFailure(Net.Sylerex.Octopus.Common.NotFoundFailure value)
            {
                // The payload is the common not-found failure, named in full to avoid the nested
                // class of the same name.
                Value = value;
            }

            //required Net.Sylerex.Octopus.Common.NotFoundFailure  not_found_error;
            public Net.Sylerex.Octopus.Common.NotFoundFailure Value { get; private set; }

            /// <summary>
            /// Visitor pattern support for this type.
            /// </summary>
            public override void Visit(IOutGetSonarConfigVisitor visitor)
            {
                visitor.Visit(this);
            }

            /// <summary>
            /// Convert type to given type if we are the matching type.
            /// </summary>
            public static explicit operator Net.Sylerex.Octopus.Common.NotFoundFailure(NotFoundFailure m)
            {
                return m.Value;
            }

            /// <summary>
            /// Convert type to ourself from given type.
            /// </summary>
            public static explicit operator NotFoundFailure(Net.Sylerex.Octopus.Common.NotFoundFailure m)
            {
                return new NotFoundFailure(m);
            }
        }

        /// <summary>Custom error response type: message</summary>
        public sealed class AppsServiceFailure : OutGetSonarConfig
        {
            /// <summary>constructor for AppsServiceFailure</summary>
            public AppsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value)
            {
                // General service failure payload, shared by name and type with the other unions
                // but a distinct nested type here.
                Value = value;
            }

            //required Net.Sylerex.Octopus.Common.BasicFailure  service_error;
            public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

            /// <summary>
            /// Visitor pattern support for this type.
            /// </summary>
            public override void Visit(IOutGetSonarConfigVisitor visitor)
            {
                visitor.Visit(this);
            }

            /// <summary>
            /// Convert type to given type if we are the matching type.
            /// </summary>
            public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(AppsServiceFailure m)
            {
                return m.Value;
            }

            /// <summary>
            /// Convert type to ourself from given type.
            /// </summary>
            public static explicit operator AppsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m)
            {
                return new AppsServiceFailure(m);
            }
        }

        /// <summary>Hide constructor so only we can create instances.</summary>
        private OutGetSonarConfig() { }
    }

    /// <summary>
    /// One-property wrapper converter for sonar get results.
    /// </summary>
    public class OutGetSonarConfig_JsonNetConverter : IRT.Marshaller.JsonNetConverter<OutGetSonarConfig>
    {

        public override void WriteJson(JsonWriter writer, OutGetSonarConfig al, JsonSerializer serializer)
        {
                writer.WriteStartObject();

                if (al is OutGetSonarConfig.SonarConfiguration) {
                // The literal key must match the case label in ReadJson; renaming the nested class
                // does not change it.
                writer.WritePropertyName("SonarConfiguration");
                var value = (al as OutGetSonarConfig.SonarConfiguration).Value;
                serializer.Serialize(writer, value);

            } else if (al is OutGetSonarConfig.NotFoundFailure) {
                writer.WritePropertyName("NotFoundFailure");
                var value = (al as OutGetSonarConfig.NotFoundFailure).Value;
                serializer.Serialize(writer, value);

            } else if (al is OutGetSonarConfig.AppsServiceFailure) {
                writer.WritePropertyName("AppsServiceFailure");
                var value = (al as OutGetSonarConfig.AppsServiceFailure).Value;
                serializer.Serialize(writer, value);

            } else {
                // Reached only by null or a case added without a branch, after the opening brace
                // has been written.
                throw new Exception("Unknown OutGetSonarConfig type: " + al);
            }

            writer.WriteEndObject();
        }

        public override OutGetSonarConfig ReadJson(JsonReader reader, Type objectType, OutGetSonarConfig existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            JObject root = JObject.Load(reader);

            // The first property selects the case, and later ones are ignored; an empty object
            // throws from First.
            var property = root.Properties().First();
            switch (property.Name)
            {case "SonarConfiguration": {
                    // Deserializes the service configuration from a reader limited to the
                    // property's value.
                    var value = serializer.Deserialize<Net.Sylerex.Services.Sonar.SonarConfiguration>(property.Value.CreateReader());
                    return new OutGetSonarConfig.SonarConfiguration(value);
                }
            case "NotFoundFailure": {
                    var value = serializer.Deserialize<Net.Sylerex.Octopus.Common.NotFoundFailure>(property.Value.CreateReader());
                    return new OutGetSonarConfig.NotFoundFailure(value);
                }
            case "AppsServiceFailure": {
                    var value = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(property.Value.CreateReader());
                    return new OutGetSonarConfig.AppsServiceFailure(value);
                }
                default:
                    // Unknown keys throw with the key in the message.
                    throw new Exception("Unknown OutGetSonarConfig type: " + property.Name);
            }
        }
    }
    /// <summary>Set a sonar config<para>Implemented by ApplicationIntegrations</para></summary>
    [JsonConverter(typeof(InSetSonarConfig_JsonNetConverter))]
    public class InSetSonarConfig
    {


        /// <summary>
        /// Same package string as the other request classes.
        /// </summary>
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps.ServicesConfigService";
        public static readonly string RTTI_CLASSNAME = "InSetSonarConfig";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.ServicesConfigService.InSetSonarConfig";

        public InSetSonarConfig()
        {
        }

        /// <summary>
        /// Stores the target identifiers and the new sonar configuration without checks.
        /// </summary>
        public InSetSonarConfig(AppID app, Net.Sylerex.Octopus.Common.Environment env, Net.Sylerex.Services.Sonar.SonarConfiguration config)
        {
            this.App = app;
            Env = env;
            Config = config;
        }

        public string GetPackageName()
        {
            return RTTI_PACKAGE;
        }

        public string GetClassName()
        {
            return RTTI_CLASSNAME;
        }

        public string GetFullClassName()
        {
            return RTTI_FULLCLASSNAME;
        }

        //required AppID  app; // Application RTTI
        public AppID App { get; set; }

        //required Net.Sylerex.Octopus.Common.Environment  env; // Environment
        public Net.Sylerex.Octopus.Common.Environment Env { get; set; }

        //required Net.Sylerex.Services.Sonar.SonarConfiguration  config;
        public Net.Sylerex.Services.Sonar.SonarConfiguration Config { get; set; }

    }
    /// <summary>
    /// Writes app and env as strings and config as a nested value, like the other set-request
    /// converters.
    /// </summary>
    public class InSetSonarConfig_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InSetSonarConfig> {
        public override void WriteJson(JsonWriter writer, InSetSonarConfig v, JsonSerializer serializer)
        {
                writer.WriteStartObject();

                writer.WritePropertyName("app");
            writer.WriteValue(v.App.ToString());
            writer.WritePropertyName("env");
            writer.WriteValue(v.Env.ToString());
            writer.WritePropertyName("config");
                // Serializes config with the serializer's settings; a null Config becomes a JSON
                // null.
                serializer.Serialize(writer, v.Config);

                writer.WriteEndObject();
        }

        public override InSetSonarConfig ReadJson(JsonReader reader, Type objectType, InSetSonarConfig existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            JObject obj = JObject.Load(reader);

            // Reads config first from its own scoped reader, so a malformed config fails before
            // app and env are parsed.
            var config = serializer.Deserialize<Net.Sylerex.Services.Sonar.SonarConfiguration>(obj["config"].CreateReader());

            return new InSetSonarConfig(
                app : AppID.From(obj["app"].Value<string>()),
                env : Net.Sylerex.Octopus.Common.EnvironmentHelpers.From(obj["env"].Value<string>()),
                config : config
            );

        }
    }

    /// <summary>Result of that command</summary>
    [JsonConverter(typeof(OutSetSonarConfig_JsonNetConverter))]
    public abstract class OutSetSonarConfig
    {

        /// <summary>
        /// Use the Visitor Pattern to switch on the Choice type.
        /// </summary>
        public abstract void Visit(IOutSetSonarConfigVisitor visitor);

        /// <summary>
        /// Visitor Interface
        /// </summary>
        public interface IOutSetSonarConfigVisitor
        {
            /// <summary>
            /// Success or service failure are the only two outcomes of a sonar set request.
            /// </summary>
            void Visit(AppsServiceSuccess visitor);
            void Visit(AppsServiceFailure visitor);
        }

        /// <summary>Success type: no content</summary>
        public sealed class AppsServiceSuccess : OutSetSonarConfig
        {
            /// <summary>constructor for AppsServiceSuccess</summary>
            public AppsServiceSuccess(Net.Sylerex.Octopus.Common.BasicSuccess value)
            {
                // Stores the BasicSuccess payload once, fixed by the private setter.
                Value = value;
            }

            //required Net.Sylerex.Octopus.Common.BasicSuccess  apps_success;
            public Net.Sylerex.Octopus.Common.BasicSuccess Value { get; private set; }

            /// <summary>
            /// Visitor pattern support for this type.
            /// </summary>
            public override void Visit(IOutSetSonarConfigVisitor visitor)
            {
                visitor.Visit(this);
            }

            /// <summary>
            /// Convert type to given type if we are the matching type.
            /// </summary>
            public static explicit operator Net.Sylerex.Octopus.Common.BasicSuccess(AppsServiceSuccess m)
            {
                return m.Value;
            }

            /// <summary>
            /// Convert type to ourself from given type.
            /// </summary>
            public static explicit operator AppsServiceSuccess(Net.Sylerex.Octopus.Common.BasicSuccess m)
            {
                return new AppsServiceSuccess(m);
            }
        }

        /// <summary>Custom error response type: message</summary>
        public sealed class AppsServiceFailure : OutSetSonarConfig
        {
            /// <summary>constructor for AppsServiceFailure</summary>
            public AppsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value)
            {
                // Holds the failure payload in a type distinct from the same-named failure cases
                // of the other unions.
                Value = value;
            }

            //required Net.Sylerex.Octopus.Common.BasicFailure  service_error;
            public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

            /// <summary>
            /// Visitor pattern support for this type.
            /// </summary>
            public override void Visit(IOutSetSonarConfigVisitor visitor)
            {
                visitor.Visit(this);
            }

            /// <summary>
            /// Convert type to given type if we are the matching type.
            /// </summary>
            public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(AppsServiceFailure m)
            {
                return m.Value;
            }

            /// <summary>
            /// Convert type to ourself from given type.
            /// </summary>
            public static explicit operator AppsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m)
            {
                return new AppsServiceFailure(m);
            }
        }

        /// <summary>Hide constructor so only we can create instances.</summary>
        private OutSetSonarConfig() { }
    }

    /// <summary>
    /// Converter for sonar set results, with the same two keys as the other set-result converters.
    /// </summary>
    public class OutSetSonarConfig_JsonNetConverter : IRT.Marshaller.JsonNetConverter<OutSetSonarConfig>
    {

        public override void WriteJson(JsonWriter writer, OutSetSonarConfig al, JsonSerializer serializer)
        {
                writer.WriteStartObject();

                if (al is OutSetSonarConfig.AppsServiceSuccess) {
                writer.WritePropertyName("AppsServiceSuccess");
                var value = (al as OutSetSonarConfig.AppsServiceSuccess).Value;
                serializer.Serialize(writer, value);

            } else if (al is OutSetSonarConfig.AppsServiceFailure) {
                writer.WritePropertyName("AppsServiceFailure");
                var value = (al as OutSetSonarConfig.AppsServiceFailure).Value;
                serializer.Serialize(writer, value);

            } else {
                // Reached only by null or an unhandled case, with the opening brace already
                // written.
                throw new Exception("Unknown OutSetSonarConfig type: " + al);
            }

            writer.WriteEndObject();
        }

        public override OutSetSonarConfig ReadJson(JsonReader reader, Type objectType, OutSetSonarConfig existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            JObject root = JObject.Load(reader);

            // Only the first property decides the case; an empty object throws
            // InvalidOperationException.
            var property = root.Properties().First();
            switch (property.Name)
            {case "AppsServiceSuccess": {
                    var value = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicSuccess>(property.Value.CreateReader());
                    return new OutSetSonarConfig.AppsServiceSuccess(value);
                }
            case "AppsServiceFailure": {
                    // Deserializes BasicFailure from the property's own value and wraps it in this
                    // union's failure case.
                    var value = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(property.Value.CreateReader());
                    return new OutSetSonarConfig.AppsServiceFailure(value);
                }
                default:
                    // Any other key throws, so an unknown case never yields a result object.
                    throw new Exception("Unknown OutSetSonarConfig type: " + property.Name);
            }
        }
    }

    }
}
