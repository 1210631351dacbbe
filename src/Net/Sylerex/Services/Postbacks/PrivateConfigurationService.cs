/*
 * Defines the wire contract for three remote calls, cleanup, configure and getConfiguration, and
 * both ends of it. Each call has an In class that carries its request arguments and an Out class
 * that is a closed union of possible replies. Each In and Out class has a Json.NET converter that
 * fixes its JSON shape. The generic client wraps the arguments in the In class and hands it to its
 * transport under the service name and a lower-camel method name. The dispatcher matches that same
 * name, unmarshals the In class, calls the server and marshals the Out result back, so the
 * client's method strings and the dispatcher's case labels must stay identical.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using IRT;
using IRT.Transport.Client;
using IRT.Marshaller;

namespace Net.Sylerex.Services.Postbacks
{
    /// <summary>
    /// Has no state or methods of its own; it only nests the request, reply and converter types of
    /// the three calls.
    /// </summary>
    public static class PrivateConfigurationService
    {
        /// <summary>
        /// The attribute sends every Json.NET read and write of InCleanup through
        /// InCleanup_JsonNetConverter instead of reflection over properties, so renaming AppId does
        /// not change the "appId" key on the wire.
        /// </summary>
        [JsonConverter(typeof(InCleanup_JsonNetConverter))]
        
        public class InCleanup
        {
            
            /// <summary>
            /// RTTI_FULLCLASSNAME equals RTTI_PACKAGE, a dot and RTTI_CLASSNAME, but the three are
            /// separate literals, so renaming one means editing the others to match.
            /// </summary>
            public static readonly string RTTI_PACKAGE = "net.sylerex.services.postbacks.PrivateConfigurationService";
            public static readonly string RTTI_CLASSNAME = "InCleanup";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.postbacks.PrivateConfigurationService.InCleanup";
            
            /// <summary>
            /// The parameterless constructor leaves AppId null, and WriteJson then throws when it
            /// calls AppId.ToString().
            /// </summary>
            public InCleanup() { }
            public InCleanup(Net.Sylerex.Services.Shared.AppId appId)
            {
                AppId = appId;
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
            
            public Net.Sylerex.Services.Shared.AppId AppId {get;set;}
            
        }
        public class InCleanup_JsonNetConverter : JsonNetConverter<InCleanup>
        {
            /// <summary>
            /// Produces {"appId": "&lt;text&gt;"}, with AppId flattened to a JSON string by its
            /// ToString(); a null AppId throws NullReferenceException after the opening brace has
            /// already been written.
            /// </summary>
            public override void WriteJson(JsonWriter writer, InCleanup v, JsonSerializer serializer)
            {
                
                writer.WriteStartObject();
                
                writer.WritePropertyName("appId");
                writer.WriteValue(v.AppId.ToString());
                
                writer.WriteEndObject();
                
            }
            
            public override InCleanup ReadJson(JsonReader reader, Type objectType, InCleanup existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                
                // Loading the whole object first makes key order irrelevant, and any keys other
                // than appId are ignored.
                var obj = Newtonsoft.Json.Linq.JObject.Load(reader);
                
                // A missing appId key yields a null token, which the string cast turns into null
                // before it reaches AppId.From; reading back works only if AppId.From accepts
                // exactly the text that AppId.ToString writes.
                var appId_1 = Net.Sylerex.Services.Shared.AppId.From((string) obj["appId"]);
                
                return 
                new InCleanup(
                    appId: appId_1
                )
                ;
                
            }
        }
        /// <summary>
        /// This is the closed union of the two cleanup replies. Only the nested CommonSuccess and
        /// CommonFailure can call the private constructor, so no outside type can derive from it.
        /// Callers tell the cases apart with a type test or through IOutCleanupVisitor.
        /// </summary>
        [JsonConverter(typeof(OutCleanup_JsonNetConverter))]
        
        public abstract class OutCleanup
        {
            
            /// <summary>
            /// Double dispatch: each case overrides this with visitor.Visit(this), and since this
            /// has the concrete nested type there, overload resolution picks the matching interface
            /// method at compile time.
            /// </summary>
            public abstract void Visit(IOutCleanupVisitor visitor);
            
            private OutCleanup() { }
            
            public sealed class CommonSuccess : OutCleanup
            {
                /// <summary>
                /// Value can be set only inside this class, and the constructor accepts null
                /// without checking.
                /// </summary>
                public CommonSuccess(Net.Sylerex.Services.Shared.CommonSuccess value) { Value = value; }
                public Net.Sylerex.Services.Shared.CommonSuccess Value { get; private set; }
                
                public override void Visit(IOutCleanupVisitor visitor)
                {
                    visitor.Visit(this);
                }
                
                /// <summary>
                /// Casting to the shared type just returns Value and throws NullReferenceException
                /// on a null wrapper. Casting back allocates a new wrapper each time, so two casts
                /// of the same value give two distinct objects.
                /// </summary>
                public static explicit operator Net.Sylerex.Services.Shared.CommonSuccess(CommonSuccess m)
                {
                    return m.Value;
                }
                
                public static explicit operator CommonSuccess(Net.Sylerex.Services.Shared.CommonSuccess m)
                {
                    return new CommonSuccess(m);
                }
            }
            
            /// <summary>
            /// Same wrapper shape and conversions as CommonSuccess, around the shared failure
            /// value.
            /// </summary>
            public sealed class CommonFailure : OutCleanup
            {
                public CommonFailure(Net.Sylerex.Services.Shared.CommonFailure value) { Value = value; }
                public Net.Sylerex.Services.Shared.CommonFailure Value { get; private set; }
                
                public override void Visit(IOutCleanupVisitor visitor)
                {
                    visitor.Visit(this);
                }
                
                public static explicit operator Net.Sylerex.Services.Shared.CommonFailure(CommonFailure m)
                {
                    return m.Value;
                }
                
                public static explicit operator CommonFailure(Net.Sylerex.Services.Shared.CommonFailure m)
                {
                    return new CommonFailure(m);
                }
            }
                
            /// <summary>
            /// Has one overload per case. Adding a case means adding an overload here, a Visit
            /// override in the new class, and a branch in both converter methods.
            /// </summary>
            public interface IOutCleanupVisitor
            {
                void Visit(CommonSuccess visitor);
                void Visit(CommonFailure visitor);
            }
            
        }
        public class OutCleanup_JsonNetConverter : JsonNetConverter<OutCleanup>
        {
            public override void WriteJson(JsonWriter writer, OutCleanup al, JsonSerializer serializer)
            {
                
                // The object is opened before the type tests. A null al fails both is checks, so
                // it lands in the throw along with any unrecognised subtype, leaving the writer
                // mid-object.
                writer.WriteStartObject();
                
                if (al is OutCleanup.CommonSuccess)
                {
                    // Encodes the case as the single property name. For example, a CommonSuccess
                    // holding s becomes {"CommonSuccess": <s as the serializer writes it>}.
                    writer.WritePropertyName("CommonSuccess");
                    // The as cast cannot yield null here because the is test above already
                    // matched.
                    var v = (al as OutCleanup.CommonSuccess).Value;
                    
                    // The inner value goes through the serializer, so any converter and settings
                    // for the shared type apply to it.
                    serializer.Serialize(writer, v);
                }
                
                else 
                if (al is OutCleanup.CommonFailure)
                {
                    writer.WritePropertyName("CommonFailure");
                    var v = (al as OutCleanup.CommonFailure).Value;
                    
                    serializer.Serialize(writer, v);
                }
                
                else 
                    throw new System.Exception("Unknown OutCleanup type: " + al);
                
                writer.WriteEndObject();
                
            }
            
            public override OutCleanup ReadJson(JsonReader reader, Type objectType, OutCleanup existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                
                // Only the first property of the loaded object is examined. An empty {} makes
                // First() throw InvalidOperationException, and any later properties are ignored.
                var obj = Newtonsoft.Json.Linq.JObject.Load(reader);
                
                var jsonType = obj.Properties().First();
                
                // Matching is case-sensitive and must use the literals WriteJson writes; any other
                // name throws with that name in the message.
                switch (jsonType.Name)
                {
                    
                    case "CommonSuccess":
                        
                        // The property value is re-read through its own reader so the serializer,
                        // with its settings and converters, builds the shared CommonSuccess.
                        var commonSuccess = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonSuccess>(jsonType.Value.CreateReader());
                        return new OutCleanup.CommonSuccess(commonSuccess);
                        
                    
                    case "CommonFailure":
                        
                        var commonFailure = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonFailure>(jsonType.Value.CreateReader());
                        return new OutCleanup.CommonFailure(commonFailure);
                        
                    
                    default:
                        throw new System.Exception("Unknown OutCleanup type: " + jsonType.Name);
                }
            }
        }
        /// <summary>
        /// The configure request carries an app id and a PostbackConfiguration, and its converter
        /// fixes the keys "appId" and "config".
        /// </summary>
        [JsonConverter(typeof(InConfigure_JsonNetConverter))]
        
        public class InConfigure
        {
            
            public static readonly string RTTI_PACKAGE = "net.sylerex.services.postbacks.PrivateConfigurationService";
            public static readonly string RTTI_CLASSNAME = "InConfigure";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.postbacks.PrivateConfigurationService.InConfigure";
            
            public InConfigure() { }
            /// <summary>
            /// Here PostbackConfiguration resolves to the namespace type; only inside
            /// OutGetConfiguration does the nested case of the same name shadow it.
            /// </summary>
            public InConfigure(Net.Sylerex.Services.Shared.AppId appId, PostbackConfiguration config)
            {
                AppId = appId;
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
            
            public Net.Sylerex.Services.Shared.AppId AppId {get;set;}
            public PostbackConfiguration Config {get;set;}
            
        }
        public class InConfigure_JsonNetConverter : JsonNetConverter<InConfigure>
        {
            public override void WriteJson(JsonWriter writer, InConfigure v, JsonSerializer serializer)
            {
                
                writer.WriteStartObject();
                
                writer.WritePropertyName("appId");
                // appId is written as a plain string via ToString, while config is handed to the
                // serializer, so PostbackConfiguration's own serialization decides its shape.
                writer.WriteValue(v.AppId.ToString());
                writer.WritePropertyName("config");
                
                serializer.Serialize(writer, v.Config);
                
                writer.WriteEndObject();
                
            }
            
            public override InConfigure ReadJson(JsonReader reader, Type objectType, InConfigure existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                
                var obj = Newtonsoft.Json.Linq.JObject.Load(reader);
                
                var appId_1 = Net.Sylerex.Services.Shared.AppId.From((string) obj["appId"]);
                // Populate fills an object built by the parameterless constructor instead of
                // deserializing a fresh one, so members absent from the "config" JSON keep the
                // values that constructor gives them.
                var config_2 = new PostbackConfiguration(); 
                // A missing "config" key makes obj["config"] null, and CreateReader on it then
                // throws NullReferenceException.
                serializer.Populate(obj["config"].CreateReader(), config_2);
                
                return 
                new InConfigure(
                    appId: appId_1, 
                    config: config_2
                )
                ;
                
            }
        }
        /// <summary>
        /// This is the configure reply union, with the same cases and encoding as OutCleanup. Its
        /// cases are distinct types, so an OutCleanup value cannot be passed where an OutConfigure
        /// is expected.
        /// </summary>
        [JsonConverter(typeof(OutConfigure_JsonNetConverter))]
        
        public abstract class OutConfigure
        {
            
            /// <summary>
            /// Same double dispatch as OutCleanup.Visit, resolved against IOutConfigureVisitor.
            /// </summary>
            public abstract void Visit(IOutConfigureVisitor visitor);
            
            private OutConfigure() { }
            
            public sealed class CommonSuccess : OutConfigure
            {
                public CommonSuccess(Net.Sylerex.Services.Shared.CommonSuccess value) { Value = value; }
                public Net.Sylerex.Services.Shared.CommonSuccess Value { get; private set; }
                
                public override void Visit(IOutConfigureVisitor visitor)
                {
                    visitor.Visit(this);
                }
                
                /// <summary>
                /// Wrap and unwrap only; every cast to CommonSuccess allocates a new wrapper.
                /// </summary>
                public static explicit operator Net.Sylerex.Services.Shared.CommonSuccess(CommonSuccess m)
                {
                    return m.Value;
                }
                
                public static explicit operator CommonSuccess(Net.Sylerex.Services.Shared.CommonSuccess m)
                {
                    return new CommonSuccess(m);
                }
            }
            
            public sealed class CommonFailure : OutConfigure
            {
                public CommonFailure(Net.Sylerex.Services.Shared.CommonFailure value) { Value = value; }
                public Net.Sylerex.Services.Shared.CommonFailure Value { get; private set; }
                
                public override void Visit(IOutConfigureVisitor visitor)
                {
                    visitor.Visit(this);
                }
                
                public static explicit operator Net.Sylerex.Services.Shared.CommonFailure(CommonFailure m)
                {
                    return m.Value;
                }
                
                public static explicit operator CommonFailure(Net.Sylerex.Services.Shared.CommonFailure m)
                {
                    return new CommonFailure(m);
                }
            }
                
            public interface IOutConfigureVisitor
            {
                void Visit(CommonSuccess visitor);
                void Visit(CommonFailure visitor);
            }
            
        }
        public class OutConfigure_JsonNetConverter : JsonNetConverter<OutConfigure>
        {
            public override void WriteJson(JsonWriter writer, OutConfigure al, JsonSerializer serializer)
            {
                
                // Uses the same single-property encoding as the cleanup reply, {"CommonSuccess":
                // ...} or {"CommonFailure": ...}. A null or unknown al throws after the object is
                // opened.
                writer.WriteStartObject();
                
                if (al is OutConfigure.CommonSuccess)
                {
                    writer.WritePropertyName("CommonSuccess");
                    var v = (al as OutConfigure.CommonSuccess).Value;
                    
                    serializer.Serialize(writer, v);
                }
                
                else 
                if (al is OutConfigure.CommonFailure)
                {
                    writer.WritePropertyName("CommonFailure");
                    var v = (al as OutConfigure.CommonFailure).Value;
                    
                    serializer.Serialize(writer, v);
                }
                
                else 
                    throw new System.Exception("Unknown OutConfigure type: " + al);
                
                writer.WriteEndObject();
                
            }
            
            public override OutConfigure ReadJson(JsonReader reader, Type objectType, OutConfigure existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                
                var obj = Newtonsoft.Json.Linq.JObject.Load(reader);
                
                // An empty object throws from First(), and properties after the first are ignored.
                var jsonType = obj.Properties().First();
                
                // Case names must match the literals in WriteJson exactly; anything else throws.
                switch (jsonType.Name)
                {
                    
                    case "CommonSuccess":
                        
                        var commonSuccess = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonSuccess>(jsonType.Value.CreateReader());
                        return new OutConfigure.CommonSuccess(commonSuccess);
                        
                    
                    case "CommonFailure":
                        
                        var commonFailure = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonFailure>(jsonType.Value.CreateReader());
                        return new OutConfigure.CommonFailure(commonFailure);
                        
                    
                    default:
                        throw new System.Exception("Unknown OutConfigure type: " + jsonType.Name);
                }
            }
        }
        /// <summary>
        /// The getConfiguration request has the same shape and "appId" encoding as InCleanup. It is
        /// a separate type so the call keeps its own RTTI names and converter.
        /// </summary>
        [JsonConverter(typeof(InGetConfiguration_JsonNetConverter))]
        
        public class InGetConfiguration
        {
            
            public static readonly string RTTI_PACKAGE = "net.sylerex.services.postbacks.PrivateConfigurationService";
            public static readonly string RTTI_CLASSNAME = "InGetConfiguration";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.postbacks.PrivateConfigurationService.InGetConfiguration";
            
            public InGetConfiguration() { }
            public InGetConfiguration(Net.Sylerex.Services.Shared.AppId appId)
            {
                AppId = appId;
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
            
            public Net.Sylerex.Services.Shared.AppId AppId {get;set;}
            
        }
        public class InGetConfiguration_JsonNetConverter : JsonNetConverter<InGetConfiguration>
        {
            public override void WriteJson(JsonWriter writer, InGetConfiguration v, JsonSerializer serializer)
            {
                
                writer.WriteStartObject();
                
                writer.WritePropertyName("appId");
                // Same ToString flattening as the other requests; a null AppId throws here.
                writer.WriteValue(v.AppId.ToString());
                
                writer.WriteEndObject();
                
            }
            
            public override InGetConfiguration ReadJson(JsonReader reader, Type objectType, InGetConfiguration existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                
                var obj = Newtonsoft.Json.Linq.JObject.Load(reader);
                
                // A missing key reaches AppId.From as null, just as in the cleanup request.
                var appId_1 = Net.Sylerex.Services.Shared.AppId.From((string) obj["appId"]);
                
                return 
                new InGetConfiguration(
                    appId: appId_1
                )
                ;
                
            }
        }
        /// <summary>
        /// This is the getConfiguration reply union, with three cases: the configuration itself,
        /// NotExistConfigFailure or CommonFailure. Its visitor interface has one overload for each.
        /// </summary>
        [JsonConverter(typeof(OutGetConfiguration_JsonNetConverter))]
        
        public abstract class OutGetConfiguration
        {
            
            public abstract void Visit(IOutGetConfigurationVisitor visitor);
            
            private OutGetConfiguration() { }
            
            /// <summary>
            /// This case's name shadows Net.Sylerex.Services.Postbacks.PostbackConfiguration inside
            /// OutGetConfiguration, which is why the wrapped type is written fully qualified here
            /// and in the converter.
            /// </summary>
            public sealed class PostbackConfiguration : OutGetConfiguration
            {
                public PostbackConfiguration(Net.Sylerex.Services.Postbacks.PostbackConfiguration value) { Value = value; }
                public Net.Sylerex.Services.Postbacks.PostbackConfiguration Value { get; private set; }
                
                public override void Visit(IOutGetConfigurationVisitor visitor)
                {
                    visitor.Visit(this);
                }
                
                /// <summary>
                /// Casting to the namespace type returns Value, and casting back allocates a new
                /// wrapper.
                /// </summary>
                public static explicit operator Net.Sylerex.Services.Postbacks.PostbackConfiguration(PostbackConfiguration m)
                {
                    return m.Value;
                }
                
                public static explicit operator PostbackConfiguration(Net.Sylerex.Services.Postbacks.PostbackConfiguration m)
                {
                    return new PostbackConfiguration(m);
                }
            }
            
            /// <summary>
            /// Wraps the service's own NotExistConfigFailure rather than the shared CommonFailure,
            /// so a visitor gets a separate overload for a missing configuration.
            /// </summary>
            public sealed class NotExistConfigFailure : OutGetConfiguration
            {
                public NotExistConfigFailure(Net.Sylerex.Services.Postbacks.NotExistConfigFailure value) { Value = value; }
                public Net.Sylerex.Services.Postbacks.NotExistConfigFailure Value { get; private set; }
                
                public override void Visit(IOutGetConfigurationVisitor visitor)
                {
                    visitor.Visit(this);
                }
                
                public static explicit operator Net.Sylerex.Services.Postbacks.NotExistConfigFailure(NotExistConfigFailure m)
                {
                    return m.Value;
                }
                
                public static explicit operator NotExistConfigFailure(Net.Sylerex.Services.Postbacks.NotExistConfigFailure m)
                {
                    return new NotExistConfigFailure(m);
                }
            }
            
            public sealed class CommonFailure : OutGetConfiguration
            {
                public CommonFailure(Net.Sylerex.Services.Shared.CommonFailure value) { Value = value; }
                public Net.Sylerex.Services.Shared.CommonFailure Value { get; private set; }
                
                public override void Visit(IOutGetConfigurationVisitor visitor)
                {
                    visitor.Visit(this);
                }
                
                public static explicit operator Net.Sylerex.Services.Shared.CommonFailure(CommonFailure m)
                {
                    return m.Value;
                }
                
                public static explicit operator CommonFailure(Net.Sylerex.Services.Shared.CommonFailure m)
                {
                    return new CommonFailure(m);
                }
            }
                
            /// <summary>
            /// Has three overloads, one per case; a visitor must handle all three to compile.
            /// </summary>
            public interface IOutGetConfigurationVisitor
            {
                void Visit(PostbackConfiguration visitor);
                void Visit(NotExistConfigFailure visitor);
                void Visit(CommonFailure visitor);
            }
            
        }
        public class OutGetConfiguration_JsonNetConverter : JsonNetConverter<OutGetConfiguration>
        {
            public override void WriteJson(JsonWriter writer, OutGetConfiguration al, JsonSerializer serializer)
            {
                
                // The object is opened before the three-way type test, so a null or unknown al
                // throws with the writer mid-object.
                writer.WriteStartObject();
                
                if (al is OutGetConfiguration.PostbackConfiguration)
                {
                    // For example, a PostbackConfiguration case holding p becomes
                    // {"PostbackConfiguration": <p serialized>}; the property name names the case,
                    // not the wrapped type.
                    writer.WritePropertyName("PostbackConfiguration");
                    var v = (al as OutGetConfiguration.PostbackConfiguration).Value;
                    
                    serializer.Serialize(writer, v);
                }
                
                else 
                if (al is OutGetConfiguration.NotExistConfigFailure)
                {
                    writer.WritePropertyName("NotExistConfigFailure");
                    var v = (al as OutGetConfiguration.NotExistConfigFailure).Value;
                    
                    serializer.Serialize(writer, v);
                }
                
                else 
                if (al is OutGetConfiguration.CommonFailure)
                {
                    writer.WritePropertyName("CommonFailure");
                    var v = (al as OutGetConfiguration.CommonFailure).Value;
                    
                    serializer.Serialize(writer, v);
                }
                
                else 
                    throw new System.Exception("Unknown OutGetConfiguration type: " + al);
                
                writer.WriteEndObject();
                
            }
            
            public override OutGetConfiguration ReadJson(JsonReader reader, Type objectType, OutGetConfiguration existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                
                var obj = Newtonsoft.Json.Linq.JObject.Load(reader);
                
                // Only the first property decides the case; {} throws InvalidOperationException
                // from First().
                var jsonType = obj.Properties().First();
                
                switch (jsonType.Name)
                {
                    
                    // This literal must match WriteJson's, even if the wrapped type is later
                    // renamed.
                    case "PostbackConfiguration":
                        
                        var postbackConfiguration = serializer.Deserialize<Net.Sylerex.Services.Postbacks.PostbackConfiguration>(jsonType.Value.CreateReader());
                        return new OutGetConfiguration.PostbackConfiguration(postbackConfiguration);
                        
                    
                    case "NotExistConfigFailure":
                        
                        var notExistConfigFailure = serializer.Deserialize<Net.Sylerex.Services.Postbacks.NotExistConfigFailure>(jsonType.Value.CreateReader());
                        return new OutGetConfiguration.NotExistConfigFailure(notExistConfigFailure);
                        
                    
                    case "CommonFailure":
                        
                        var commonFailure = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonFailure>(jsonType.Value.CreateReader());
                        return new OutGetConfiguration.CommonFailure(commonFailure);
                        
                    
                    default:
                        // Any name other than the three written by WriteJson ends here.
                        throw new System.Exception("Unknown OutGetConfiguration type: " + jsonType.Name);
                }
            }
        }
    }
    /// <summary>
    /// This is the client for the three calls, generic over the transport context C. It holds one
    /// replaceable transport, and each call method only builds the request object and passes it to
    /// Transport.Send with the callbacks.
    /// </summary>
    public class PrivateConfigurationServiceClientGeneric<C> : IPrivateConfigurationServiceClient<C>
        where C : class, IRT.Transport.Client.IClientTransportContext
    {
        public PrivateConfigurationServiceClientGeneric(IClientTransport<C> t)
        {
            Transport = t;
        }
        
        /// <summary>
        /// Only the constructor and SetHTTPTransport change this, and every call made after a
        /// change goes through the new transport.
        /// </summary>
        public IClientTransport<C> Transport { get; private set; }
        
        /// <summary>
        /// blocking true selects SyncHttpTransportGeneric, otherwise AsyncHttpTransportGeneric.
        /// endpoint, marshaller and timeout pass through unchanged, and timeout defaults to 60.
        /// </summary>
        public void SetHTTPTransport(string endpoint, IJsonMarshaller marshaller, bool blocking = false, int timeout = 60)
        {
            if (blocking)
            {
                Transport = new SyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
            }
            else
            {
                Transport = new AsyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
            }
        }
        
        /// <summary>
        /// Sends InCleanup as service "PrivateConfigurationService", method "cleanup", which are
        /// the strings the dispatcher switches on. onSuccess, onFailure and the optional onAny are
        /// bundled into one ClientTransportCallback, and ctx defaults to null.
        /// </summary>
        public void Cleanup(Net.Sylerex.Services.Shared.AppId appId, System.Action<PrivateConfigurationService.OutCleanup> onSuccess, System.Action<System.Exception> onFailure, System.Action onAny = null, C ctx = null)
        {
            var indata = new PrivateConfigurationService.InCleanup(appId: appId);
            Transport.Send<PrivateConfigurationService.InCleanup, PrivateConfigurationService.OutCleanup>("PrivateConfigurationService", "cleanup", indata, new ClientTransportCallback<PrivateConfigurationService.OutCleanup>(onSuccess, onFailure, onAny), ctx);
        }
        
        /// <summary>
        /// Same flow as Cleanup, with InConfigure carrying both appId and config under method
        /// "configure".
        /// </summary>
        public void Configure(Net.Sylerex.Services.Shared.AppId appId, PostbackConfiguration config, System.Action<PrivateConfigurationService.OutConfigure> onSuccess, System.Action<System.Exception> onFailure, System.Action onAny = null, C ctx = null)
        {
            var indata = new PrivateConfigurationService.InConfigure(appId: appId, config: config);
            Transport.Send<PrivateConfigurationService.InConfigure, PrivateConfigurationService.OutConfigure>("PrivateConfigurationService", "configure", indata, new ClientTransportCallback<PrivateConfigurationService.OutConfigure>(onSuccess, onFailure, onAny), ctx);
        }
        
        /// <summary>
        /// Same flow as Cleanup, with method "getConfiguration" and an OutGetConfiguration reply.
        /// </summary>
        public void GetConfiguration(Net.Sylerex.Services.Shared.AppId appId, System.Action<PrivateConfigurationService.OutGetConfiguration> onSuccess, System.Action<System.Exception> onFailure, System.Action onAny = null, C ctx = null)
        {
            var indata = new PrivateConfigurationService.InGetConfiguration(appId: appId);
            Transport.Send<PrivateConfigurationService.InGetConfiguration, PrivateConfigurationService.OutGetConfiguration>("PrivateConfigurationService", "getConfiguration", indata, new ClientTransportCallback<PrivateConfigurationService.OutGetConfiguration>(onSuccess, onFailure, onAny), ctx);
        }
    }
    
    /// <summary>
    /// Non-generic form that fixes C to IClientTransportContext.
    /// </summary>
    public class PrivateConfigurationServiceClient : PrivateConfigurationServiceClientGeneric<IRT.Transport.Client.IClientTransportContext>
    {
        public PrivateConfigurationServiceClient(IClientTransport<IRT.Transport.Client.IClientTransportContext> t) : base(t) {}
    }
    
    /// <summary>
    /// Server-side router: for a method name and marshalled data of type D, it unmarshals the
    /// matching In class, calls the server with ctx and the unpacked fields, and marshals the
    /// returned Out value back to D.
    /// </summary>
    public class PrivateConfigurationServiceDispatcher<C, D> : IRT.IServiceDispatcher<C, D>
    {
        protected IMarshaller<D> marshaller;
        protected IPrivateConfigurationServiceServer<C> server;
        
        public PrivateConfigurationServiceDispatcher(IMarshaller<D> marshaller, IPrivateConfigurationServiceServer<C> server)
        {
            this.marshaller = marshaller;
            this.server = server;
        }
        public string GetSupportedService()
        {
            return "PrivateConfigurationService";
        }
        /// <summary>
        /// Returns the shared static array itself, not a copy, so a caller that writes into it
        /// changes what every dispatcher instance reports.
        /// </summary>
        public string[] GetSupportedMethods()
        {
            return methods;
        }
        
        public D Dispatch(C ctx, string method, D data)
        {
            // Method names are matched case-sensitively against the literals the client sends. For
            // example, "configure" unmarshals InConfigure and passes its AppId and Config to
            // server.Configure.
            switch(method)
            {
                case "cleanup":
                    {
                        var indata = marshaller.Unmarshal<PrivateConfigurationService.InCleanup>(data);
                        return marshaller.Marshal<PrivateConfigurationService.OutCleanup>(server.Cleanup(ctx, indata.AppId));
                    }
                case "configure":
                    {
                        var indata = marshaller.Unmarshal<PrivateConfigurationService.InConfigure>(data);
                        return marshaller.Marshal<PrivateConfigurationService.OutConfigure>(server.Configure(ctx, indata.AppId, indata.Config));
                    }
                case "getConfiguration":
                    {
                        var indata = marshaller.Unmarshal<PrivateConfigurationService.InGetConfiguration>(data);
                        return marshaller.Marshal<PrivateConfigurationService.OutGetConfiguration>(server.GetConfiguration(ctx, indata.AppId));
                    }
                default:
                    // An unrecognised method name throws DispatcherException instead of returning
                    // data.
                    throw new DispatcherException(String.Format("Method {0} is not supported by PrivateConfigurationServiceDispatcher.", method));
            }
        }
        
        /// <summary>
        /// Must list exactly the case labels in Dispatch; the two are separate literals and have to
        /// be kept in step.
        /// </summary>
        private static readonly string[] methods = new string[] { "cleanup", "configure", "getConfiguration" };
    }
    
    /// <summary>
    /// Base for a concrete server that acts as its own dispatcher target, so a subclass overrides
    /// the call methods and the object can be used directly as the dispatcher.
    /// </summary>
    public abstract class PrivateConfigurationServiceServer<C, D> : PrivateConfigurationServiceDispatcher<C, D>, IPrivateConfigurationServiceServer<C>
    {
        /// <summary>
        /// C# does not allow this in a constructor initializer, so the base receives null and the
        /// body then points server back at this object.
        /// </summary>
        public PrivateConfigurationServiceServer(IMarshaller<D> marshaller) : base(marshaller, null)
        {
            base.server = this;
        }
        
        /// <summary>
        /// Each default returns null, which Dispatch hands straight to marshaller.Marshal for any
        /// method a subclass does not override.
        /// </summary>
        public virtual PrivateConfigurationService.OutCleanup Cleanup(C ctx, Net.Sylerex.Services.Shared.AppId appId)
        {
            return null;
        }
        
        public virtual PrivateConfigurationService.OutConfigure Configure(C ctx, Net.Sylerex.Services.Shared.AppId appId, PostbackConfiguration config)
        {
            return null;
        }
        
        public virtual PrivateConfigurationService.OutGetConfiguration GetConfiguration(C ctx, Net.Sylerex.Services.Shared.AppId appId)
        {
            return null;
        }
    }
}
