/*
 * Defines the request and response types for four remote calls of a matchmaking service (register,
 * update, unregister, fetchConfigs), their JSON encodings, and a client that sends them. Each
 * request is a small class holding one argument. Each response is a closed two-case union with a
 * visitor interface. The JsonConverter attributes make Json.NET use the paired converter whenever
 * it writes or reads one of these types. The client builds the request from its arguments and
 * passes it to the transport with the service and method names as plain strings. It wraps the
 * caller's three callbacks in a ClientTransportCallback; the transport can be swapped before later
 * calls.
 */
using System;
using System.Linq;
using IRT;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Net.Sylerex.Services.Shared;
using Net.Sylerex.Services.Rush;

namespace Net.Sylerex.Services.Rush
{
    /// <summary>
    /// Static container only: it holds no state or behaviour of its own and just groups the nested
    /// request, response and converter types for this service.
    /// </summary>
    public static class MatchmakingPrivateService
    {
        /// <summary>
        /// The attribute binds InRegister_JsonNetConverter, so Json.NET uses its fixed {"config":
        /// ...} layout instead of reflecting over the public properties.
        /// </summary>
        [JsonConverter(typeof(InRegister_JsonNetConverter))]
        public class InRegister
        {
            /// <summary>
            /// Leaves Config null; WriteJson still emits the "config" key and hands the null to the
            /// serializer.
            /// </summary>
            public InRegister() { }
            public InRegister(MatchConfig config)
            {
                this.Config = config;
            }
            /// <summary>
            /// The RTTI strings are static, so every instance reports the same names; the full name
            /// is the package, a dot, then the class name.
            /// </summary>
            public static readonly string RTTI_PACKAGE = "net.sylerex.services.rush.MatchmakingPrivateService";
            public static readonly string RTTI_CLASSNAME = "InRegister";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.rush.MatchmakingPrivateService.InRegister";
            /// <summary>
            /// Instance accessors over the static RTTI strings, so callers holding an object can
            /// ask for its names without knowing its static type.
            /// </summary>
            public string GetPackageName() { return RTTI_PACKAGE; }
            public string GetClassName() { return RTTI_CLASSNAME; }
            public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
            public MatchConfig Config { get; set; }
        }

        public class InRegister_JsonNetConverter : JsonNetConverter<InRegister>
        {
            /// <summary>
            /// Produces exactly {"config": &lt;MatchConfig&gt;}. The nested value goes through the
            /// passed serializer, so any converter registered for MatchConfig is applied to it.
            /// </summary>
            public override void WriteJson(JsonWriter writer, InRegister v, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("config");
                serializer.Serialize(writer, v.Config);
                writer.WriteEndObject();
            }
            /// <summary>
            /// Loads the whole object into a JObject first, then picks the "config" key
            /// (case-sensitive) and ignores any other keys. If "config" is absent the indexer
            /// yields null and the CreateReader call on it throws.
            /// </summary>
            public override InRegister ReadJson(JsonReader reader, Type objectType, InRegister existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                var jsonObject = JObject.Load(reader);
                var _config = serializer.Deserialize<MatchConfig>(jsonObject["config"].CreateReader());
                return new InRegister(_config);
            }
        }

        /// <summary>
        /// Closed union for the result of register: an instance is exactly one of the nested cases,
        /// and the converter encodes which one as the single JSON key.
        /// </summary>
        [JsonConverter(typeof(OutRegister_JsonNetConverter))]
        public abstract class OutRegister
        {
            /// <summary>
            /// A private constructor is reachable only from types declared inside OutRegister, so
            /// no outside code can add a case beyond the nested ones.
            /// </summary>
            private OutRegister() { }
            /// <summary>
            /// Inside OutRegister the simple name CommonSuccess means this nested case, which is
            /// why the wrapped shared type is written with its full namespace throughout.
            /// </summary>
            public sealed class CommonSuccess : OutRegister
            {
                public CommonSuccess(Net.Sylerex.Services.Shared.CommonSuccess value) { this.Value = value; }
                public Net.Sylerex.Services.Shared.CommonSuccess Value { get; private set; }
                /// <summary>
                /// Double dispatch: the call resolves to the visitor overload for this exact case,
                /// so callers branch on the case without type checks or casts.
                /// </summary>
                public override void Visit(IOutRegisterVisitor visitor) { visitor.Visit(this); }
                /// <summary>
                /// Unwrapping returns the stored Value itself; the opposite operator allocates a
                /// new case object around the given value.
                /// </summary>
                public static explicit operator Net.Sylerex.Services.Shared.CommonSuccess (CommonSuccess m) { return m.Value; }
                public static explicit operator CommonSuccess (Net.Sylerex.Services.Shared.CommonSuccess m) { return new CommonSuccess(m); }
            }
            public sealed class CommonFailure : OutRegister
            {
                public CommonFailure(Net.Sylerex.Services.Shared.CommonFailure value) { this.Value = value; }
                public Net.Sylerex.Services.Shared.CommonFailure Value { get; private set; }
                public override void Visit(IOutRegisterVisitor visitor) { visitor.Visit(this); }
                public static explicit operator Net.Sylerex.Services.Shared.CommonFailure (CommonFailure m) { return m.Value; }
                public static explicit operator CommonFailure (Net.Sylerex.Services.Shared.CommonFailure m) { return new CommonFailure(m); }
            }
            /// <summary>
            /// Every case must implement this, and the visitor interface has one overload per case.
            /// Adding a case therefore forces every visitor implementation to handle it.
            /// </summary>
            public abstract void Visit(IOutRegisterVisitor visitor);
            public interface IOutRegisterVisitor
            {
                void Visit(CommonSuccess visitor);
                void Visit(CommonFailure visitor);
            }
        }
        public class OutRegister_JsonNetConverter : JsonNetConverter<OutRegister>
        {
            /// <summary>
            /// Writes a one-key object whose key names the case, e.g. a success becomes
            /// {"CommonSuccess": &lt;value&gt;}. ReadJson switches on that same key, so the names
            /// here and there must stay identical.
            /// </summary>
            public override void WriteJson(JsonWriter writer, OutRegister al, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                if (al is OutRegister.CommonSuccess)
                {
                    writer.WritePropertyName("CommonSuccess");
                    var v = (al as OutRegister.CommonSuccess).Value;
                    serializer.Serialize(writer, v);
                }
                else if (al is OutRegister.CommonFailure)
                {
                    writer.WritePropertyName("CommonFailure");
                    var v = (al as OutRegister.CommonFailure).Value;
                    serializer.Serialize(writer, v);
                }
                else
                    throw new Exception("Unknown OutRegister type: " + al);
                writer.WriteEndObject();
            }
            /// <summary>
            /// Decodes the case from the first property's name. For {"CommonFailure": {...}}, the
            /// second branch deserializes the inner object as the shared CommonFailure and wraps
            /// it.
            /// </summary>
            public override OutRegister ReadJson(JsonReader reader, Type objectType, OutRegister existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                var jsonObject = JObject.Load(reader);
                // Only the first property counts and later ones are ignored. An empty object makes
                // First() throw InvalidOperationException.
                var prop = jsonObject.Properties().First();
                // Case names are compared case-sensitively, so "commonSuccess" falls through to
                // the default branch and throws.
                switch (prop.Name)
                {
                    case "CommonSuccess":
                    {
                        var v = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonSuccess>(prop.Value.CreateReader());
                        return new OutRegister.CommonSuccess(v);
                    }
                    case "CommonFailure":
                    {
                        var v = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonFailure>(prop.Value.CreateReader());
                        return new OutRegister.CommonFailure(v);
                    }
                    default:
                        throw new Exception("Unknown OutRegister type: " + prop.Name);
                }
            }
        }
        /// <summary>
        /// Request for update: it carries only the config identifier, not a MatchConfig.
        /// </summary>
        [JsonConverter(typeof(InUpdate_JsonNetConverter))]
        public class InUpdate
        {
            /// <summary>
            /// Leaves Id unset; WriteJson calls Id.ToString(), so an Id that is null would throw
            /// there.
            /// </summary>
            public InUpdate() { }
            public InUpdate(MatchConfigID id)
            {
                this.Id = id;
            }
            public static readonly string RTTI_PACKAGE = "net.sylerex.services.rush.MatchmakingPrivateService";
            public static readonly string RTTI_CLASSNAME = "InUpdate";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.rush.MatchmakingPrivateService.InUpdate";
            public string GetPackageName() { return RTTI_PACKAGE; }
            public string GetClassName() { return RTTI_CLASSNAME; }
            public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
            public MatchConfigID Id { get; set; }
        }

        public class InUpdate_JsonNetConverter : JsonNetConverter<InUpdate>
        {
            /// <summary>
            /// The id is written as a string through ToString and read back through
            /// MatchConfigID.From. Those two must remain inverses for a value to survive the round
            /// trip.
            /// </summary>
            public override void WriteJson(JsonWriter writer, InUpdate v, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("id");
                writer.WriteValue(v.Id.ToString());
                writer.WriteEndObject();
            }
            public override InUpdate ReadJson(JsonReader reader, Type objectType, InUpdate existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                var jsonObject = JObject.Load(reader);
                // Value<string> takes the "id" token as a string before parsing; the key lookup is
                // case-sensitive.
                var _id = MatchConfigID.From(jsonObject["id"].Value<string>());
                return new InUpdate(_id);
            }
        }

        /// <summary>
        /// Result union for update, with the same two shared success and failure cases and the same
        /// one-key encoding as OutRegister.
        /// </summary>
        [JsonConverter(typeof(OutUpdate_JsonNetConverter))]
        public abstract class OutUpdate
        {
            /// <summary>
            /// Private constructor: only the nested cases can derive, keeping the visitor overloads
            /// exhaustive.
            /// </summary>
            private OutUpdate() { }
            public sealed class CommonSuccess : OutUpdate
            {
                public CommonSuccess(Net.Sylerex.Services.Shared.CommonSuccess value) { this.Value = value; }
                public Net.Sylerex.Services.Shared.CommonSuccess Value { get; private set; }
                /// <summary>
                /// Dispatches to the IOutUpdateVisitor overload for this case.
                /// </summary>
                public override void Visit(IOutUpdateVisitor visitor) { visitor.Visit(this); }
                public static explicit operator Net.Sylerex.Services.Shared.CommonSuccess (CommonSuccess m) { return m.Value; }
                public static explicit operator CommonSuccess (Net.Sylerex.Services.Shared.CommonSuccess m) { return new CommonSuccess(m); }
            }
            public sealed class CommonFailure : OutUpdate
            {
                public CommonFailure(Net.Sylerex.Services.Shared.CommonFailure value) { this.Value = value; }
                public Net.Sylerex.Services.Shared.CommonFailure Value { get; private set; }
                public override void Visit(IOutUpdateVisitor visitor) { visitor.Visit(this); }
                public static explicit operator Net.Sylerex.Services.Shared.CommonFailure (CommonFailure m) { return m.Value; }
                public static explicit operator CommonFailure (Net.Sylerex.Services.Shared.CommonFailure m) { return new CommonFailure(m); }
            }
            public abstract void Visit(IOutUpdateVisitor visitor);
            public interface IOutUpdateVisitor
            {
                void Visit(CommonSuccess visitor);
                void Visit(CommonFailure visitor);
            }
        }
        public class OutUpdate_JsonNetConverter : JsonNetConverter<OutUpdate>
        {
            /// <summary>
            /// Same layout as the OutRegister writer: one key naming the case, holding the
            /// serialized shared value.
            /// </summary>
            public override void WriteJson(JsonWriter writer, OutUpdate al, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                if (al is OutUpdate.CommonSuccess)
                {
                    writer.WritePropertyName("CommonSuccess");
                    var v = (al as OutUpdate.CommonSuccess).Value;
                    serializer.Serialize(writer, v);
                }
                else if (al is OutUpdate.CommonFailure)
                {
                    writer.WritePropertyName("CommonFailure");
                    var v = (al as OutUpdate.CommonFailure).Value;
                    serializer.Serialize(writer, v);
                }
                else
                    throw new Exception("Unknown OutUpdate type: " + al);
                writer.WriteEndObject();
            }
            public override OutUpdate ReadJson(JsonReader reader, Type objectType, OutUpdate existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                var jsonObject = JObject.Load(reader);
                // The first property selects the case; further keys are ignored, and an empty
                // object throws from First().
                var prop = jsonObject.Properties().First();
                switch (prop.Name)
                {
                    case "CommonSuccess":
                    {
                        var v = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonSuccess>(prop.Value.CreateReader());
                        return new OutUpdate.CommonSuccess(v);
                    }
                    case "CommonFailure":
                    {
                        var v = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonFailure>(prop.Value.CreateReader());
                        return new OutUpdate.CommonFailure(v);
                    }
                    default:
                        throw new Exception("Unknown OutUpdate type: " + prop.Name);
                }
            }
        }
        /// <summary>
        /// Request for unregister; like InUpdate it identifies the config only by its
        /// MatchConfigID.
        /// </summary>
        [JsonConverter(typeof(InUnregister_JsonNetConverter))]
        public class InUnregister
        {
            public InUnregister() { }
            public InUnregister(MatchConfigID id)
            {
                this.Id = id;
            }
            public static readonly string RTTI_PACKAGE = "net.sylerex.services.rush.MatchmakingPrivateService";
            public static readonly string RTTI_CLASSNAME = "InUnregister";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.rush.MatchmakingPrivateService.InUnregister";
            public string GetPackageName() { return RTTI_PACKAGE; }
            public string GetClassName() { return RTTI_CLASSNAME; }
            public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
            public MatchConfigID Id { get; set; }
        }

        public class InUnregister_JsonNetConverter : JsonNetConverter<InUnregister>
        {
            /// <summary>
            /// Same string round trip as InUpdate: ToString on write and MatchConfigID.From on read
            /// under the key "id".
            /// </summary>
            public override void WriteJson(JsonWriter writer, InUnregister v, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("id");
                writer.WriteValue(v.Id.ToString());
                writer.WriteEndObject();
            }
            public override InUnregister ReadJson(JsonReader reader, Type objectType, InUnregister existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                var jsonObject = JObject.Load(reader);
                var _id = MatchConfigID.From(jsonObject["id"].Value<string>());
                return new InUnregister(_id);
            }
        }

        /// <summary>
        /// Result union for unregister, using the shared success and failure payloads.
        /// </summary>
        [JsonConverter(typeof(OutUnregister_JsonNetConverter))]
        public abstract class OutUnregister
        {
            /// <summary>
            /// Private constructor keeps the case set fixed to the two nested types.
            /// </summary>
            private OutUnregister() { }
            public sealed class CommonSuccess : OutUnregister
            {
                public CommonSuccess(Net.Sylerex.Services.Shared.CommonSuccess value) { this.Value = value; }
                public Net.Sylerex.Services.Shared.CommonSuccess Value { get; private set; }
                public override void Visit(IOutUnregisterVisitor visitor) { visitor.Visit(this); }
                public static explicit operator Net.Sylerex.Services.Shared.CommonSuccess (CommonSuccess m) { return m.Value; }
                public static explicit operator CommonSuccess (Net.Sylerex.Services.Shared.CommonSuccess m) { return new CommonSuccess(m); }
            }
            public sealed class CommonFailure : OutUnregister
            {
                public CommonFailure(Net.Sylerex.Services.Shared.CommonFailure value) { this.Value = value; }
                public Net.Sylerex.Services.Shared.CommonFailure Value { get; private set; }
                public override void Visit(IOutUnregisterVisitor visitor) { visitor.Visit(this); }
                public static explicit operator Net.Sylerex.Services.Shared.CommonFailure (CommonFailure m) { return m.Value; }
                public static explicit operator CommonFailure (Net.Sylerex.Services.Shared.CommonFailure m) { return new CommonFailure(m); }
            }
            public abstract void Visit(IOutUnregisterVisitor visitor);
            public interface IOutUnregisterVisitor
            {
                void Visit(CommonSuccess visitor);
                void Visit(CommonFailure visitor);
            }
        }
        public class OutUnregister_JsonNetConverter : JsonNetConverter<OutUnregister>
        {
            /// <summary>
            /// Writes {"CommonSuccess": ...} or {"CommonFailure": ...}, matching the names the
            /// reader switches on.
            /// </summary>
            public override void WriteJson(JsonWriter writer, OutUnregister al, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                if (al is OutUnregister.CommonSuccess)
                {
                    writer.WritePropertyName("CommonSuccess");
                    var v = (al as OutUnregister.CommonSuccess).Value;
                    serializer.Serialize(writer, v);
                }
                else if (al is OutUnregister.CommonFailure)
                {
                    writer.WritePropertyName("CommonFailure");
                    var v = (al as OutUnregister.CommonFailure).Value;
                    serializer.Serialize(writer, v);
                }
                else
                    throw new Exception("Unknown OutUnregister type: " + al);
                writer.WriteEndObject();
            }
            public override OutUnregister ReadJson(JsonReader reader, Type objectType, OutUnregister existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                var jsonObject = JObject.Load(reader);
                // Only the first property's name decides the case; an unknown name throws with
                // that name in the message.
                var prop = jsonObject.Properties().First();
                switch (prop.Name)
                {
                    case "CommonSuccess":
                    {
                        var v = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonSuccess>(prop.Value.CreateReader());
                        return new OutUnregister.CommonSuccess(v);
                    }
                    case "CommonFailure":
                    {
                        var v = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonFailure>(prop.Value.CreateReader());
                        return new OutUnregister.CommonFailure(v);
                    }
                    default:
                        throw new Exception("Unknown OutUnregister type: " + prop.Name);
                }
            }
        }
        /// <summary>
        /// Request for fetchConfigs, keyed by application rather than by config identifier.
        /// </summary>
        [JsonConverter(typeof(InFetchConfigs_JsonNetConverter))]
        public class InFetchConfigs
        {
            public InFetchConfigs() { }
            public InFetchConfigs(AppId appID)
            {
                this.AppID = appID;
            }
            public static readonly string RTTI_PACKAGE = "net.sylerex.services.rush.MatchmakingPrivateService";
            public static readonly string RTTI_CLASSNAME = "InFetchConfigs";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.rush.MatchmakingPrivateService.InFetchConfigs";
            public string GetPackageName() { return RTTI_PACKAGE; }
            public string GetClassName() { return RTTI_CLASSNAME; }
            public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
            public AppId AppID { get; set; }
        }

        public class InFetchConfigs_JsonNetConverter : JsonNetConverter<InFetchConfigs>
        {
            /// <summary>
            /// Writes the AppId as a string under "appID" (note the casing); ReadJson looks up the
            /// same exact key and rebuilds it with AppId.From.
            /// </summary>
            public override void WriteJson(JsonWriter writer, InFetchConfigs v, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("appID");
                writer.WriteValue(v.AppID.ToString());
                writer.WriteEndObject();
            }
            public override InFetchConfigs ReadJson(JsonReader reader, Type objectType, InFetchConfigs existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                var jsonObject = JObject.Load(reader);
                var _appID = AppId.From(jsonObject["appID"].Value<string>());
                return new InFetchConfigs(_appID);
            }
        }

        /// <summary>
        /// Result union for fetchConfigs: unlike the other three, its success case carries a
        /// MatchConfigsResponse payload instead of the shared CommonSuccess.
        /// </summary>
        [JsonConverter(typeof(OutFetchConfigs_JsonNetConverter))]
        public abstract class OutFetchConfigs
        {
            private OutFetchConfigs() { }
            /// <summary>
            /// The nested case has the same simple name as the Rush payload type, so the payload
            /// must be written with its full namespace inside this class.
            /// </summary>
            public sealed class MatchConfigsResponse : OutFetchConfigs
            {
                public MatchConfigsResponse(Net.Sylerex.Services.Rush.MatchConfigsResponse value) { this.Value = value; }
                public Net.Sylerex.Services.Rush.MatchConfigsResponse Value { get; private set; }
                public override void Visit(IOutFetchConfigsVisitor visitor) { visitor.Visit(this); }
                public static explicit operator Net.Sylerex.Services.Rush.MatchConfigsResponse (MatchConfigsResponse m) { return m.Value; }
                public static explicit operator MatchConfigsResponse (Net.Sylerex.Services.Rush.MatchConfigsResponse m) { return new MatchConfigsResponse(m); }
            }
            public sealed class CommonFailure : OutFetchConfigs
            {
                public CommonFailure(Net.Sylerex.Services.Shared.CommonFailure value) { this.Value = value; }
                public Net.Sylerex.Services.Shared.CommonFailure Value { get; private set; }
                public override void Visit(IOutFetchConfigsVisitor visitor) { visitor.Visit(this); }
                public static explicit operator Net.Sylerex.Services.Shared.CommonFailure (CommonFailure m) { return m.Value; }
                public static explicit operator CommonFailure (Net.Sylerex.Services.Shared.CommonFailure m) { return new CommonFailure(m); }
            }
            public abstract void Visit(IOutFetchConfigsVisitor visitor);
            public interface IOutFetchConfigsVisitor
            {
                void Visit(MatchConfigsResponse visitor);
                void Visit(CommonFailure visitor);
            }
        }
        public class OutFetchConfigs_JsonNetConverter : JsonNetConverter<OutFetchConfigs>
        {
            public override void WriteJson(JsonWriter writer, OutFetchConfigs al, JsonSerializer serializer)
            {
                // The success key is "MatchConfigsResponse" here, not "CommonSuccess", so a reader
                // for the other unions would reject it.
                writer.WriteStartObject();
                if (al is OutFetchConfigs.MatchConfigsResponse)
                {
                    writer.WritePropertyName("MatchConfigsResponse");
                    var v = (al as OutFetchConfigs.MatchConfigsResponse).Value;
                    serializer.Serialize(writer, v);
                }
                else if (al is OutFetchConfigs.CommonFailure)
                {
                    writer.WritePropertyName("CommonFailure");
                    var v = (al as OutFetchConfigs.CommonFailure).Value;
                    serializer.Serialize(writer, v);
                }
                else
                    throw new Exception("Unknown OutFetchConfigs type: " + al);
                writer.WriteEndObject();
            }
            public override OutFetchConfigs ReadJson(JsonReader reader, Type objectType, OutFetchConfigs existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                var jsonObject = JObject.Load(reader);
                // As with the other unions, the first property picks the case, and an empty object
                // makes First() throw.
                var prop = jsonObject.Properties().First();
                switch (prop.Name)
                {
                    case "MatchConfigsResponse":
                    {
                        var v = serializer.Deserialize<Net.Sylerex.Services.Rush.MatchConfigsResponse>(prop.Value.CreateReader());
                        return new OutFetchConfigs.MatchConfigsResponse(v);
                    }
                    case "CommonFailure":
                    {
                        var v = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonFailure>(prop.Value.CreateReader());
                        return new OutFetchConfigs.CommonFailure(v);
                    }
                    default:
                        throw new Exception("Unknown OutFetchConfigs type: " + prop.Name);
                }
            }
        }
    }
    /// <summary>
    /// Generic client over a transport context type C. The class constraint on C is what lets each
    /// call default ctx to null.
    /// </summary>
    public class MatchmakingPrivateServiceClientGeneric<C>
        : IMatchmakingPrivateServiceClient<C>
        where C : class, IRT.Transport.Client.IClientTransportContext
    {
        /// <summary>
        /// Starts from the supplied transport; SetHTTPTransport can later replace it for subsequent
        /// calls.
        /// </summary>
        public MatchmakingPrivateServiceClientGeneric(IRT.Transport.Client.IClientTransport<C> t) { this.Transport = t; }
        public IRT.Transport.Client.IClientTransport<C> Transport { get; private set; }
        /// <summary>
        /// Replaces Transport with a new HTTP transport for the given endpoint and marshaller.
        /// blocking picks the synchronous or asynchronous transport, and timeout is passed through
        /// unchanged (default 60).
        /// </summary>
        public void SetHTTPTransport(string endpoint, IJsonMarshaller marshaller, bool blocking = false, int timeout = 60)
        {
            if (blocking)
                this.Transport = new IRT.Transport.Client.SyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
            else
                this.Transport = new IRT.Transport.Client.AsyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
        }

        /// <summary>
        /// Wraps config in InRegister and sends it as method "register" of
        /// "MatchmakingPrivateService". onSuccess receives the decoded OutRegister, which may
        /// itself be the CommonFailure case, so callers still need to inspect it, e.g. via Visit;
        /// onFailure takes an Exception, and onAny and ctx are optional.
        /// </summary>
        public void Register(Net.Sylerex.Services.Rush.MatchConfig config, Action<MatchmakingPrivateService.OutRegister> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null) {
            
            var param = new MatchmakingPrivateService.InRegister(config);
            this.Transport.Send<MatchmakingPrivateService.InRegister, MatchmakingPrivateService.OutRegister>("MatchmakingPrivateService", "register", param, new IRT.Transport.Client.ClientTransportCallback<MatchmakingPrivateService.OutRegister>(onSuccess, onFailure, onAny), ctx);
        }
        /// <summary>
        /// Sends an InUpdate built from id as method "update"; the callbacks are wrapped the same
        /// way as in Register.
        /// </summary>
        public void Update(Net.Sylerex.Services.Rush.MatchConfigID id, Action<MatchmakingPrivateService.OutUpdate> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null) {
            
            var param = new MatchmakingPrivateService.InUpdate(id);
            this.Transport.Send<MatchmakingPrivateService.InUpdate, MatchmakingPrivateService.OutUpdate>("MatchmakingPrivateService", "update", param, new IRT.Transport.Client.ClientTransportCallback<MatchmakingPrivateService.OutUpdate>(onSuccess, onFailure, onAny), ctx);
        }
        /// <summary>
        /// Sends an InUnregister built from id as method "unregister"; the reply arrives as
        /// OutUnregister on onSuccess.
        /// </summary>
        public void Unregister(Net.Sylerex.Services.Rush.MatchConfigID id, Action<MatchmakingPrivateService.OutUnregister> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null) {
            
            var param = new MatchmakingPrivateService.InUnregister(id);
            this.Transport.Send<MatchmakingPrivateService.InUnregister, MatchmakingPrivateService.OutUnregister>("MatchmakingPrivateService", "unregister", param, new IRT.Transport.Client.ClientTransportCallback<MatchmakingPrivateService.OutUnregister>(onSuccess, onFailure, onAny), ctx);
        }
        /// <summary>
        /// Sends an InFetchConfigs for appID as method "fetchConfigs". The success case here is
        /// MatchConfigsResponse rather than CommonSuccess.
        /// </summary>
        public void FetchConfigs(Net.Sylerex.Services.Shared.AppId appID, Action<MatchmakingPrivateService.OutFetchConfigs> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null) {
            
            var param = new MatchmakingPrivateService.InFetchConfigs(appID);
            this.Transport.Send<MatchmakingPrivateService.InFetchConfigs, MatchmakingPrivateService.OutFetchConfigs>("MatchmakingPrivateService", "fetchConfigs", param, new IRT.Transport.Client.ClientTransportCallback<MatchmakingPrivateService.OutFetchConfigs>(onSuccess, onFailure, onAny), ctx);
        }
    }
    /// <summary>
    /// Convenience subclass that fixes the context type to the base IClientTransportContext
    /// interface, so callers need no type argument.
    /// </summary>
    public class MatchmakingPrivateServiceClient
        : MatchmakingPrivateServiceClientGeneric<IRT.Transport.Client.IClientTransportContext> {
        public MatchmakingPrivateServiceClient(IRT.Transport.Client.IClientTransport<IRT.Transport.Client.IClientTransportContext> t) : base(t) { }
    }
}
