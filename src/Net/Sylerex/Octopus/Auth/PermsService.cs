/*
 * Defines the wire contract of a permissions RPC service: request classes that carry each method's
 * arguments, success-or-failure result unions for three of the four methods, and Json.NET
 * converters that fix the JSON shape of every one of them. A client wraps the arguments in a
 * request object and hands it to a transport together with the service name and a method name. On
 * the receiving side the dispatcher switches on that method name, unmarshals the same request
 * type, calls the server implementation and marshals its return value. Because of that, the
 * method-name strings in the client, in the dispatcher switch and in the methods array have to
 * stay identical. PermsServiceServer registers itself as the dispatcher's target, so a subclass
 * only overrides the four service methods.
 */
using System;
using System.Linq;
using IRT;
using IRT.Transport;
using IRT.Transport.Client;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Bson;
// Namespace imports
using Net.Sylerex.Octopus.Common;

namespace Net.Sylerex.Octopus.Auth
{
    // package net.sylerex.octopus.auth
    public static class PermsService
    {
        // action InGetPerms
        // Service: PermsService
        [JsonConverter(typeof(InGetPerms_JsonNetConverter))]
        public class InGetPerms
        {
            /// <summary>
            /// The three names follow one pattern: RTTI_FULLCLASSNAME is RTTI_PACKAGE, a dot, then
            /// RTTI_CLASSNAME, as in "net.sylerex.octopus.auth.PermsService" + "." + "InGetPerms".
            /// When one of them changes, change the others to match.
            /// </summary>
            public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.auth.PermsService";
            public static readonly string RTTI_CLASSNAME = "InGetPerms";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.auth.PermsService.InGetPerms";


            /// <summary>
            /// The parameterless constructor leaves AppId at its default Guid value until the
            /// property is set.
            /// </summary>
            public InGetPerms() 
            { }

            public InGetPerms(Guid appId)
            {
                this.AppId = appId;
            }


            /// <summary>
            /// These three accessors return the static RTTI strings, so any instance can report its
            /// wire identity without reflection.
            /// </summary>
            public string GetPackageName() => RTTI_PACKAGE;

            public string GetClassName() => RTTI_CLASSNAME;

            public string GetFullClassName() => RTTI_FULLCLASSNAME;

            public Guid AppId
            {
                get;
                set;
            }

        }

        public class InGetPerms_JsonNetConverter : JsonNetConverter<InGetPerms>
        {
            public InGetPerms_JsonNetConverter()
            { }

            /// <summary>
            /// Produces {"appId": "&lt;guid&gt;"}; Guid.ToString() gives the hyphenated
            /// 32-hex-digit form, which the Guid(string) constructor in ReadJson parses back
            /// unchanged.
            /// </summary>
            public override void WriteJson(JsonWriter writer, InGetPerms v, JsonSerializer serializer)
            {
                writer.WriteStartObject();

                writer.WritePropertyName("appId");
                writer.WriteValue(v.AppId.ToString());

                writer.WriteEndObject();
            }

            public override InGetPerms ReadJson(JsonReader reader, Type objectType, InGetPerms existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                // JObject.Load buffers the whole object, so keys are looked up by exact,
                // case-sensitive name and the order in which they arrive does not matter.
                JObject obj = JObject.Load(reader);

                // A malformed appId string makes the Guid constructor throw FormatException; there
                // is no fallback value.
                return new InGetPerms(new Guid(obj["appId"].Value<string>()));
            }
        }

        // action InGetTargetPerms
        // Service: PermsService
        [JsonConverter(typeof(InGetTargetPerms_JsonNetConverter))]
        public class InGetTargetPerms
        {
            public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.auth.PermsService";
            public static readonly string RTTI_CLASSNAME = "InGetTargetPerms";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.auth.PermsService.InGetTargetPerms";


            public InGetTargetPerms() 
            { }

            /// <summary>
            /// Both ReadJson and the client's GetTargetPerms pass arguments in this order: appId
            /// first, then targetId.
            /// </summary>
            public InGetTargetPerms(Guid appId, PermTarget targetId)
            {
                this.AppId = appId;
                this.TargetId = targetId;
            }


            public string GetPackageName() => RTTI_PACKAGE;

            public string GetClassName() => RTTI_CLASSNAME;

            public string GetFullClassName() => RTTI_FULLCLASSNAME;

            public Guid AppId
            {
                get;
                set;
            }

            public PermTarget TargetId
            {
                get;
                set;
            }

        }

        public class InGetTargetPerms_JsonNetConverter : JsonNetConverter<InGetTargetPerms>
        {
            public InGetTargetPerms_JsonNetConverter()
            { }

            public override void WriteJson(JsonWriter writer, InGetTargetPerms v, JsonSerializer serializer)
            {
                writer.WriteStartObject();

                writer.WritePropertyName("appId");
                writer.WriteValue(v.AppId.ToString());

                writer.WritePropertyName("targetId");
                // TargetId is handed to the serializer rather than written directly, so the JSON
                // shape of PermTarget comes from whatever converter the serializer applies to that
                // type; ReadJson mirrors this with serializer.Deserialize.
                serializer.Serialize(writer, v.TargetId);

                writer.WriteEndObject();
            }

            public override InGetTargetPerms ReadJson(JsonReader reader, Type objectType, InGetTargetPerms existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                JObject obj = JObject.Load(reader);

                // CreateReader opens a fresh reader over the buffered targetId token, so the
                // nested deserialization reads only that subtree and does not advance the outer
                // reader.
                return new InGetTargetPerms(new Guid(obj["appId"].Value<string>()), serializer.Deserialize<PermTarget>(obj["targetId"].CreateReader()));
            }
        }

        // action OutGetTargetPerms
        // Service: PermsService
        [JsonConverter(typeof(OutGetTargetPerms_JsonNetConverter))]
        public abstract class OutGetTargetPerms
        { 
            /// <summary>
            /// A private constructor means only types nested inside this class can derive from it,
            /// which closes the union to the two variants declared here.
            /// </summary>
            private OutGetTargetPerms()
            { }

            /// <summary>
            /// This nested name hides the outer Net.Sylerex.Octopus.Auth type with the same name,
            /// which is why the payload type is written fully qualified.
            /// </summary>
            public sealed class GetTargetPermsReponse : OutGetTargetPerms
            {
                public GetTargetPermsReponse(Net.Sylerex.Octopus.Auth.GetTargetPermsReponse value)
                {
                    Value = value;
                }

                public Net.Sylerex.Octopus.Auth.GetTargetPermsReponse Value { get; private set; }

                /// <summary>
                /// Double dispatch: because the static type of this is the variant, the call binds
                /// to the matching overload of the visitor interface, so callers can branch on the
                /// variant without type tests.
                /// </summary>
                public override void Visit(IOutGetTargetPermsVisitor visitor)
                {
                    visitor.Visit(this);
                }

                /// <summary>
                /// Unwraps the variant to its payload; the cast is explicit because the wrapper and
                /// the payload share a name but are different types.
                /// </summary>
                public static explicit operator Net.Sylerex.Octopus.Auth.GetTargetPermsReponse(GetTargetPermsReponse m)
                {
                    return m.Value;
                }

                /// <summary>
                /// Wraps a bare payload in the union variant, the same as calling the constructor.
                /// </summary>
                public static explicit operator GetTargetPermsReponse(Net.Sylerex.Octopus.Auth.GetTargetPermsReponse m)
                {
                    return new GetTargetPermsReponse(m);
                }
            }

            public sealed class AuthServiceFailure : OutGetTargetPerms
            {
                public AuthServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value)
                {
                    Value = value;
                }

                /// <summary>
                /// The failure payload is the shared BasicFailure type from the Common namespace;
                /// the other two result unions in this service use the same type.
                /// </summary>
                public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

                public override void Visit(IOutGetTargetPermsVisitor visitor)
                {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(AuthServiceFailure m)
                {
                    return m.Value;
                }

                public static explicit operator AuthServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m)
                {
                    return new AuthServiceFailure(m);
                }
            }

            /// <summary>
            /// Every variant must override this and call visitor.Visit(this), so that visitors
            /// receive the concrete variant.
            /// </summary>
            public abstract void Visit(IOutGetTargetPermsVisitor visitor);
            
            /// <summary>
            /// Adding a variant means adding an overload here, a Visit override in the new class,
            /// and matching branches in both WriteJson and ReadJson of the converter.
            /// </summary>
            public interface IOutGetTargetPermsVisitor
            {
                void Visit(GetTargetPermsReponse visitor);
                void Visit(AuthServiceFailure visitor);
            }
        }

        public class OutGetTargetPerms_JsonNetConverter : JsonNetConverter<OutGetTargetPerms>
        {
            public OutGetTargetPerms_JsonNetConverter()
            { }

            /// <summary>
            /// Writes a one-property object whose name tags the variant, e.g.
            /// {"AuthServiceFailure": {...failure fields...}}; the payload itself goes through the
            /// serializer.
            /// </summary>
            public override void WriteJson(JsonWriter writer, OutGetTargetPerms al, JsonSerializer serializer)
            {
                writer.WriteStartObject();

                if (al is OutGetTargetPerms.GetTargetPermsReponse)
                {
                    writer.WritePropertyName("GetTargetPermsReponse");
                    var val = (((OutGetTargetPerms.GetTargetPermsReponse)al).Value);
                    serializer.Serialize(writer, val);
                }
                else if (al is OutGetTargetPerms.AuthServiceFailure)
                {
                    writer.WritePropertyName("AuthServiceFailure");
                    var val = (((OutGetTargetPerms.AuthServiceFailure)al).Value);
                    serializer.Serialize(writer, val);
                }
                else
                {
                    // Reached for a null value or for any subclass not listed above;
                    // WriteStartObject has already run by then, so the writer is left holding an
                    // unclosed object.
                    throw new Exception("Unknown OutGetTargetPerms type: " + al);
                }

                writer.WriteEndObject();
            }

            public override OutGetTargetPerms ReadJson(JsonReader reader, Type objectType, OutGetTargetPerms existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                JObject obj = JObject.Load(reader);
                // Only the first property is read, so any extra properties are ignored; an empty
                // object {} makes First() throw InvalidOperationException.
                JProperty prop = obj.Properties().First();

                // The tag must match exactly the property name that WriteJson writes for the
                // variant; renaming one side breaks round-tripping.
                switch (prop.Name)
                {
                    case "GetTargetPermsReponse":
                        var val1 = serializer.Deserialize<Net.Sylerex.Octopus.Auth.GetTargetPermsReponse>(prop.Value.CreateReader());
                        return new OutGetTargetPerms.GetTargetPermsReponse(val1);
                    case "AuthServiceFailure":
                        var val2 = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(prop.Value.CreateReader());
                        return new OutGetTargetPerms.AuthServiceFailure(val2);
                    default:
                        // Any unknown tag fails the whole read instead of yielding a default
                        // variant.
                        throw new Exception("Unknown OutGetTargetPerms type: " + prop.Name);
                }
            }
        }

        // action InGetPermTargets
        // Service: PermsService
        [JsonConverter(typeof(InGetPermTargets_JsonNetConverter))]
        public class InGetPermTargets
        {
            public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.auth.PermsService";
            public static readonly string RTTI_CLASSNAME = "InGetPermTargets";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.auth.PermsService.InGetPermTargets";


            public InGetPermTargets() 
            { }

            public InGetPermTargets(Guid appId)
            {
                this.AppId = appId;
            }


            public string GetPackageName() => RTTI_PACKAGE;

            public string GetClassName() => RTTI_CLASSNAME;

            public string GetFullClassName() => RTTI_FULLCLASSNAME;

            public Guid AppId
            {
                get;
                set;
            }

        }

        public class InGetPermTargets_JsonNetConverter : JsonNetConverter<InGetPermTargets>
        {
            public InGetPermTargets_JsonNetConverter()
            { }

            public override void WriteJson(JsonWriter writer, InGetPermTargets v, JsonSerializer serializer)
            {
                writer.WriteStartObject();

                writer.WritePropertyName("appId");
                writer.WriteValue(v.AppId.ToString());

                writer.WriteEndObject();
            }

            public override InGetPermTargets ReadJson(JsonReader reader, Type objectType, InGetPermTargets existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                JObject obj = JObject.Load(reader);

                return new InGetPermTargets(new Guid(obj["appId"].Value<string>()));
            }
        }

        // action OutGetPermTargets
        // Service: PermsService
        [JsonConverter(typeof(OutGetPermTargets_JsonNetConverter))]
        public abstract class OutGetPermTargets
        { 
            /// <summary>
            /// The private constructor closes this union the same way as OutGetTargetPerms: only
            /// its nested variants can derive.
            /// </summary>
            private OutGetPermTargets()
            { }

            /// <summary>
            /// This nested name hides the outer Net.Sylerex.Octopus.Auth.GetPermTargetsResponse, so
            /// the payload type has to be written fully qualified.
            /// </summary>
            public sealed class GetPermTargetsResponse : OutGetPermTargets
            {
                public GetPermTargetsResponse(Net.Sylerex.Octopus.Auth.GetPermTargetsResponse value)
                {
                    Value = value;
                }

                public Net.Sylerex.Octopus.Auth.GetPermTargetsResponse Value { get; private set; }

                /// <summary>
                /// Binds to the GetPermTargetsResponse overload of the visitor, which lets callers
                /// handle each result without casting.
                /// </summary>
                public override void Visit(IOutGetPermTargetsVisitor visitor)
                {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Octopus.Auth.GetPermTargetsResponse(GetPermTargetsResponse m)
                {
                    return m.Value;
                }

                public static explicit operator GetPermTargetsResponse(Net.Sylerex.Octopus.Auth.GetPermTargetsResponse m)
                {
                    return new GetPermTargetsResponse(m);
                }
            }

            public sealed class AuthServiceFailure : OutGetPermTargets
            {
                public AuthServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value)
                {
                    Value = value;
                }

                public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

                public override void Visit(IOutGetPermTargetsVisitor visitor)
                {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(AuthServiceFailure m)
                {
                    return m.Value;
                }

                public static explicit operator AuthServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m)
                {
                    return new AuthServiceFailure(m);
                }
            }

            /// <summary>
            /// Both variants override this; a new variant also needs an overload in
            /// IOutGetPermTargetsVisitor below.
            /// </summary>
            public abstract void Visit(IOutGetPermTargetsVisitor visitor);
            
            public interface IOutGetPermTargetsVisitor
            {
                void Visit(GetPermTargetsResponse visitor);
                void Visit(AuthServiceFailure visitor);
            }
        }

        public class OutGetPermTargets_JsonNetConverter : JsonNetConverter<OutGetPermTargets>
        {
            public OutGetPermTargets_JsonNetConverter()
            { }

            public override void WriteJson(JsonWriter writer, OutGetPermTargets al, JsonSerializer serializer)
            {
                writer.WriteStartObject();

                // Same tagging scheme as OutGetTargetPerms: {"GetPermTargetsResponse": {...}} or
                // {"AuthServiceFailure": {...}}.
                if (al is OutGetPermTargets.GetPermTargetsResponse)
                {
                    writer.WritePropertyName("GetPermTargetsResponse");
                    var val = (((OutGetPermTargets.GetPermTargetsResponse)al).Value);
                    serializer.Serialize(writer, val);
                }
                else if (al is OutGetPermTargets.AuthServiceFailure)
                {
                    writer.WritePropertyName("AuthServiceFailure");
                    var val = (((OutGetPermTargets.AuthServiceFailure)al).Value);
                    serializer.Serialize(writer, val);
                }
                else
                {
                    throw new Exception("Unknown OutGetPermTargets type: " + al);
                }

                writer.WriteEndObject();
            }

            public override OutGetPermTargets ReadJson(JsonReader reader, Type objectType, OutGetPermTargets existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                JObject obj = JObject.Load(reader);
                // As in the other unions, only the first property is examined, and an empty object
                // throws from First().
                JProperty prop = obj.Properties().First();

                switch (prop.Name)
                {
                    case "GetPermTargetsResponse":
                        var val1 = serializer.Deserialize<Net.Sylerex.Octopus.Auth.GetPermTargetsResponse>(prop.Value.CreateReader());
                        return new OutGetPermTargets.GetPermTargetsResponse(val1);
                    case "AuthServiceFailure":
                        var val2 = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(prop.Value.CreateReader());
                        return new OutGetPermTargets.AuthServiceFailure(val2);
                    default:
                        // The error message carries the unrecognised tag name, which helps trace
                        // mismatched variant names between sender and receiver.
                        throw new Exception("Unknown OutGetPermTargets type: " + prop.Name);
                }
            }
        }

        // action InUpdatePerm
        // Service: PermsService
        [JsonConverter(typeof(InUpdatePerm_JsonNetConverter))]
        public class InUpdatePerm
        {
            public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.auth.PermsService";
            public static readonly string RTTI_CLASSNAME = "InUpdatePerm";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.auth.PermsService.InUpdatePerm";


            public InUpdatePerm() 
            { }

            /// <summary>
            /// ReadJson and the client's UpdatePerm both rely on this parameter order: target,
            /// appId, module, access.
            /// </summary>
            public InUpdatePerm(PermTarget target, Guid appId, PermModule module, AccessLevel access)
            {
                this.Target = target;
                this.AppId = appId;
                this.Module = module;
                this.Access = access;
            }


            public string GetPackageName() => RTTI_PACKAGE;

            public string GetClassName() => RTTI_CLASSNAME;

            public string GetFullClassName() => RTTI_FULLCLASSNAME;

            public PermTarget Target
            {
                get;
                set;
            }

            public Guid AppId
            {
                get;
                set;
            }

            public PermModule Module
            {
                get;
                set;
            }

            public AccessLevel Access
            {
                get;
                set;
            }

        }

        public class InUpdatePerm_JsonNetConverter : JsonNetConverter<InUpdatePerm>
        {
            public InUpdatePerm_JsonNetConverter()
            { }

            public override void WriteJson(JsonWriter writer, InUpdatePerm v, JsonSerializer serializer)
            {
                writer.WriteStartObject();

                writer.WritePropertyName("target");
                // Target goes through the serializer so that PermTarget keeps the shape given by
                // its own converter, matching how InGetTargetPerms writes targetId.
                serializer.Serialize(writer, v.Target);

                writer.WritePropertyName("appId");
                writer.WriteValue(v.AppId.ToString());

                writer.WritePropertyName("module");
                // Module and Access are written as their ToString() text, and ReadJson turns that
                // text back through PermModuleHelpers.From and AccessLevelHelpers.From, so the
                // written and the accepted spellings must stay paired.
                writer.WriteValue(v.Module.ToString());

                writer.WritePropertyName("access");
                writer.WriteValue(v.Access.ToString());

                writer.WriteEndObject();
            }

            public override InUpdatePerm ReadJson(JsonReader reader, Type objectType, InUpdatePerm existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                JObject obj = JObject.Load(reader);

                // All four keys must be present; each one is looked up by exact name on the
                // buffered object, and a malformed appId throws FormatException from the Guid
                // constructor.
                return new InUpdatePerm(serializer.Deserialize<PermTarget>(obj["target"].CreateReader()), new Guid(obj["appId"].Value<string>()), PermModuleHelpers.From(obj["module"].Value<string>()), AccessLevelHelpers.From(obj["access"].Value<string>()));
            }
        }

        // action OutUpdatePerm
        // Service: PermsService
        [JsonConverter(typeof(OutUpdatePerm_JsonNetConverter))]
        public abstract class OutUpdatePerm
        { 
            /// <summary>
            /// Closed union again; unlike the other two, its success variant carries the shared
            /// BasicSuccess type rather than a service-specific response.
            /// </summary>
            private OutUpdatePerm()
            { }

            public sealed class AuthServiceSuccess : OutUpdatePerm
            {
                public AuthServiceSuccess(Net.Sylerex.Octopus.Common.BasicSuccess value)
                {
                    Value = value;
                }

                public Net.Sylerex.Octopus.Common.BasicSuccess Value { get; private set; }

                public override void Visit(IOutUpdatePermVisitor visitor)
                {
                    // Dispatches to the AuthServiceSuccess overload of IOutUpdatePermVisitor.
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Octopus.Common.BasicSuccess(AuthServiceSuccess m)
                {
                    return m.Value;
                }

                public static explicit operator AuthServiceSuccess(Net.Sylerex.Octopus.Common.BasicSuccess m)
                {
                    return new AuthServiceSuccess(m);
                }
            }

            public sealed class AuthServiceFailure : OutUpdatePerm
            {
                public AuthServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value)
                {
                    Value = value;
                }

                public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

                public override void Visit(IOutUpdatePermVisitor visitor)
                {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(AuthServiceFailure m)
                {
                    return m.Value;
                }

                public static explicit operator AuthServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m)
                {
                    return new AuthServiceFailure(m);
                }
            }

            public abstract void Visit(IOutUpdatePermVisitor visitor);
            
            public interface IOutUpdatePermVisitor
            {
                void Visit(AuthServiceSuccess visitor);
                void Visit(AuthServiceFailure visitor);
            }
        }

        public class OutUpdatePerm_JsonNetConverter : JsonNetConverter<OutUpdatePerm>
        {
            public OutUpdatePerm_JsonNetConverter()
            { }

            public override void WriteJson(JsonWriter writer, OutUpdatePerm al, JsonSerializer serializer)
            {
                writer.WriteStartObject();

                // Resulting JSON is {"AuthServiceSuccess": {...}} or {"AuthServiceFailure":
                // {...}}, with the payload written by the serializer.
                if (al is OutUpdatePerm.AuthServiceSuccess)
                {
                    writer.WritePropertyName("AuthServiceSuccess");
                    var val = (((OutUpdatePerm.AuthServiceSuccess)al).Value);
                    serializer.Serialize(writer, val);
                }
                else if (al is OutUpdatePerm.AuthServiceFailure)
                {
                    writer.WritePropertyName("AuthServiceFailure");
                    var val = (((OutUpdatePerm.AuthServiceFailure)al).Value);
                    serializer.Serialize(writer, val);
                }
                else
                {
                    throw new Exception("Unknown OutUpdatePerm type: " + al);
                }

                writer.WriteEndObject();
            }

            public override OutUpdatePerm ReadJson(JsonReader reader, Type objectType, OutUpdatePerm existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                JObject obj = JObject.Load(reader);
                // The first property names the variant; any later properties are ignored, and {}
                // throws from First().
                JProperty prop = obj.Properties().First();

                switch (prop.Name)
                {
                    case "AuthServiceSuccess":
                        var val1 = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicSuccess>(prop.Value.CreateReader());
                        return new OutUpdatePerm.AuthServiceSuccess(val1);
                    case "AuthServiceFailure":
                        var val2 = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(prop.Value.CreateReader());
                        return new OutUpdatePerm.AuthServiceFailure(val2);
                    default:
                        // A tag other than the two handled above fails the read with this
                        // exception.
                        throw new Exception("Unknown OutUpdatePerm type: " + prop.Name);
                }
            }
        }
    }

    // PermsService client
    public class PermsServiceClientGeneric<C> :
        IPermsServiceClient<C>
        where C: class, IClientTransportContext
    {
        // Client transport
        public IClientTransport<C> Transport { get; private set; }

        /// <summary>
        /// The transport is stored as given; every call below goes through it, so it must be set
        /// before any method is invoked.
        /// </summary>
        public PermsServiceClientGeneric(IClientTransport<C> t)
        {
            this.Transport = t;
        }

        /// <summary>
        /// Replaces whatever transport was passed to the constructor. The marshaller and timeout
        /// are handed unchanged to the new HTTP transport, and blocking selects the synchronous
        /// class.
        /// </summary>
        public void SetHTTPTransport(string endpoint, IJsonMarshaller marshaller, bool blocking = false, int timeout = 60)
        {
            if(blocking)
                this.Transport = new SyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
            else
                this.Transport = new AsyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
        }

        /// <summary>
        /// Method getPerms
        /// </summary>
        public void GetPerms(Guid appId, Action<Net.Sylerex.Octopus.Auth.Perms> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null)
        {
            var data = new PermsService.InGetPerms(appId);
            // The strings "PermsService" and "getPerms" must equal the dispatcher's service name
            // and switch case. Results and errors come back only through the callback, which wraps
            // onSuccess, onFailure and the optional onAny.
            Transport.Send<PermsService.InGetPerms, Net.Sylerex.Octopus.Auth.Perms>("PermsService", "getPerms", data, new ClientTransportCallback<Net.Sylerex.Octopus.Auth.Perms>(onSuccess, onFailure, onAny), ctx);
        }

        /// <summary>
        /// Method getTargetPerms
        /// </summary>
        public void GetTargetPerms(Guid appId, PermTarget targetId, Action<PermsService.OutGetTargetPerms> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null)
        {
            var data = new PermsService.InGetTargetPerms(appId, targetId);
            // The success callback receives the OutGetTargetPerms union, so a server-side failure
            // arrives as the AuthServiceFailure variant through onSuccess, while onFailure
            // receives an Exception.
            Transport.Send<PermsService.InGetTargetPerms, PermsService.OutGetTargetPerms>("PermsService", "getTargetPerms", data, new ClientTransportCallback<PermsService.OutGetTargetPerms>(onSuccess, onFailure, onAny), ctx);
        }

        /// <summary>
        /// Method getPermTargets
        /// </summary>
        public void GetPermTargets(Guid appId, Action<PermsService.OutGetPermTargets> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null)
        {
            var data = new PermsService.InGetPermTargets(appId);
            // Same pattern: the request goes out under "getPermTargets" and the union result is
            // passed to onSuccess.
            Transport.Send<PermsService.InGetPermTargets, PermsService.OutGetPermTargets>("PermsService", "getPermTargets", data, new ClientTransportCallback<PermsService.OutGetPermTargets>(onSuccess, onFailure, onAny), ctx);
        }

        /// <summary>
        /// Method updatePerm
        /// </summary>
        public void UpdatePerm(PermTarget target, Guid appId, PermModule module, AccessLevel access, Action<PermsService.OutUpdatePerm> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null)
        {
            var data = new PermsService.InUpdatePerm(target, appId, module, access);
            // Arguments are packed into InUpdatePerm in constructor order; the result arrives as
            // OutUpdatePerm, whose success variant carries BasicSuccess.
            Transport.Send<PermsService.InUpdatePerm, PermsService.OutUpdatePerm>("PermsService", "updatePerm", data, new ClientTransportCallback<PermsService.OutUpdatePerm>(onSuccess, onFailure, onAny), ctx);
        }
    }
    // PermsService client with no context object
    public class PermsServiceClient : PermsServiceClientGeneric<IClientTransportContext>
    {
        /// <summary>
        /// Fixes the context type to the bare IClientTransportContext interface, so callers need
        /// not supply their own context type.
        /// </summary>
        public PermsServiceClient(IClientTransport<IClientTransportContext> t) : base(t) { }
    }

    // PermsService dispatcher and server
    public class PermsServiceDispatcher<C, D> : IServiceDispatcher<C, D>
    {
        /// <summary>
        /// The marshaller converts between the wire type D and the request and result classes; the
        /// server receives the unpacked arguments.
        /// </summary>
        protected IMarshaller<D> marshaller;
        /// <summary>
        /// PermsServiceServer sets this field to itself after passing null to the base constructor.
        /// </summary>
        protected IPermsServiceServer<C> server;
        public PermsServiceDispatcher(IMarshaller<D> marshaller, IPermsServiceServer<C> server)
        {
            this.marshaller = marshaller;
            this.server = server;
        }

        public string GetSupportedService()
        {
            // Must match the service name that the client passes to Transport.Send.
            return "PermsService";
        }

        public string[] GetSupportedMethods()
        {
            return methods;
        }

        /// <summary>
        /// Each case unmarshals its request class, calls the server with the context and the
        /// unpacked fields in order, and marshals the typed return value back to D.
        /// </summary>
        public D Dispatch(C ctx, string method, D data)
        {
            switch(method) 
            {
                case "getPerms":
                    var trData = marshaller.Unmarshal<PermsService.InGetPerms>(data);
                    // The server's return value is marshalled as is, with no null check, so a null
                    // result reaches the marshaller unchanged.
                    var trRet = server.GetPerms(ctx, trData.AppId);
                    return marshaller.Marshal<Net.Sylerex.Octopus.Auth.Perms>(trRet);
                case "getTargetPerms":
                    var audData = marshaller.Unmarshal<PermsService.InGetTargetPerms>(data);
                    var audRet = server.GetTargetPerms(ctx, audData.AppId, audData.TargetId);
                    return marshaller.Marshal<PermsService.OutGetTargetPerms>(audRet);
                case "getPermTargets":
                    var gpt2Data = marshaller.Unmarshal<PermsService.InGetPermTargets>(data);
                    var gpt2Ret = server.GetPermTargets(ctx, gpt2Data.AppId);
                    return marshaller.Marshal<PermsService.OutGetPermTargets>(gpt2Ret);
                case "updatePerm":
                    var updpData = marshaller.Unmarshal<PermsService.InUpdatePerm>(data);
                    var updpRet = server.UpdatePerm(ctx, updpData.Target, updpData.AppId, updpData.Module, updpData.Access);
                    return marshaller.Marshal<PermsService.OutUpdatePerm>(updpRet);
                default:
                    // An unknown method name throws DispatcherException instead of returning an
                    // empty result.
                    throw new DispatcherException(String.Format("Method {0} is not supported by PermsServiceDispatcher.", method));
            }
            
        }

        /// <summary>
        /// Lists exactly the four case labels in Dispatch; a new method needs an entry here as well
        /// as a case.
        /// </summary>
        private static readonly string[] methods = new string[] {
            "getPerms",
            "getTargetPerms",
            "getPermTargets",
            "updatePerm"
        };
    }

    // PermsService server
    public abstract class PermsServiceServer<C, D> :
        PermsServiceDispatcher<C, D>,
        IPermsServiceServer<C>
    {
        /// <summary>
        /// Passing null for server and then assigning this lets one object act as both the
        /// dispatcher and the implementation it dispatches to.
        /// </summary>
        public PermsServiceServer(IMarshaller<D> marshaller)
            : base(marshaller, null)
        {
            this.server = this;
        }

        /// <summary>
        /// Method getPerms
        /// </summary>
        public virtual Net.Sylerex.Octopus.Auth.Perms GetPerms(C ctx, Guid appId)
        {
            // Each virtual method returns null unless overridden, and Dispatch then marshals that
            // null as the reply.
            return null;
        }

        /// <summary>
        /// Method getTargetPerms
        /// </summary>
        public virtual PermsService.OutGetTargetPerms GetTargetPerms(C ctx, Guid appId, PermTarget targetId)
        {
            return null;
        }

        /// <summary>
        /// Method getPermTargets
        /// </summary>
        public virtual PermsService.OutGetPermTargets GetPermTargets(C ctx, Guid appId)
        {
            return null;
        }

        /// <summary>
        /// Method updatePerm
        /// </summary>
        public virtual PermsService.OutUpdatePerm UpdatePerm(C ctx, PermTarget target, Guid appId, PermModule module, AccessLevel access)
        {
            return null;
        }
    }
}
