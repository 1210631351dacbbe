/*
 * Defines the messages and the client for an admin login-as service. InLoginAs carries the user ID
 * for loginAs. OutLoginAs and OutLoginAsSelf are closed two-case results, each holding either a
 * LoginAsResponse or a BasicFailure. Each of these types has a Json.NET converter attached by
 * attribute. The client builds the input and hands it to an IClientTransport under the service
 * name "AdminService" and a method name, passing along success, failure and any callbacks for the
 * typed result; those strings must equal the ones the dispatcher switches on.
 */
using System;
using System.Linq;
using IRT;
using IRT.Marshaller;
using IRT.Transport.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Net.Sylerex.Octopus.Common;
using Net.Sylerex.Octopus.Auth;
using Net.Sylerex.Octopus.Auth;
namespace Net.Sylerex.Octopus.Auth {
    /// <summary>
    /// Static container only; it holds the message types and their converters, so each is named as
    /// AdminService.X.
    /// </summary>
    public static class AdminService
    {
        /// <summary>
        /// The attribute makes Json.NET use the custom converter wherever InLoginAs is serialized,
        /// giving a flat object with the lowercase key id.
        /// </summary>
        [JsonConverter(typeof(InLoginAs_JsonNetConverter))]
        public class InLoginAs
        {
            /// <summary>
            /// The full class name is the package and the class name joined by a dot; the three
            /// getters below return these strings unchanged.
            /// </summary>
            public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.auth.AdminService";
            public static readonly string RTTI_CLASSNAME = "InLoginAs";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.auth.AdminService.InLoginAs";

            public InLoginAs() { }
            public InLoginAs(
            UserID id  
            )
            {
                Id = id;
            }
            public string GetPackageName() { return RTTI_PACKAGE; }
            public string GetClassName() { return RTTI_CLASSNAME; }
            public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
                        
            public UserID Id { get; set; }
        }
        
        /// <summary>
        /// Hand-written converter for InLoginAs; it reads and writes only the id key.
        /// </summary>
        public class InLoginAs_JsonNetConverter: JsonNetConverter<InLoginAs>
        {
            public override void WriteJson(JsonWriter writer, InLoginAs v, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                      writer.WritePropertyName("id");
      // The ID goes out as its ToString text and comes back through UserID.From, so those two must
      // round-trip for a value to survive serialization.
      writer.WriteValue(v.Id.ToString());
    
                writer.WriteEndObject();
            }

            public override InLoginAs ReadJson(JsonReader reader, Type objectType, InLoginAs existingValue,
                bool hasExistingValue, JsonSerializer serializer)
            {
                // The whole object is loaded before anything is read, so key order does not matter
                // and keys other than id are ignored.
                JObject root = JObject.Load(reader);
                return new InLoginAs(
                      UserID.From(root["id"].Value<string>())
                      );
            }
        }
        
        
        /// <summary>
        /// Closed result of loginAs: a success wrapping LoginAsResponse or a failure wrapping
        /// BasicFailure; callers branch on it with Visit or with type tests.
        /// </summary>
        [JsonConverter(typeof(OutLoginAs_JsonNetConverter))]
        public abstract class OutLoginAs
        {
            /// <summary>
            /// Each case calls back the visitor overload that matches its own type, so a visitor
            /// handles both outcomes without casts.
            /// </summary>
            public abstract void Visit(IOutLoginAsVisitor visitor);

            /// <summary>
            /// A private constructor lets only the classes nested inside OutLoginAs derive from it,
            /// which keeps the cases to exactly the two below; the converter throws for anything
            /// else.
            /// </summary>
            private OutLoginAs()
            {
            }

            /// <summary>
            /// Inside OutLoginAs this nested name hides Net.Sylerex.Octopus.Auth.LoginAsResponse,
            /// which is why the payload type is written fully qualified.
            /// </summary>
            public sealed class LoginAsResponse : OutLoginAs
            {
                public LoginAsResponse(Net.Sylerex.Octopus.Auth.LoginAsResponse value)
                {
                    this.Value = value;
                }

                public Net.Sylerex.Octopus.Auth.LoginAsResponse Value { get; private set; }
                public override void Visit(IOutLoginAsVisitor visitor)
                {
                    visitor.Visit(this);
                }

                /// <summary>
                /// The explicit conversions wrap a payload in the case object and unwrap it again
                /// by returning Value as stored.
                /// </summary>
                public static explicit operator Net.Sylerex.Octopus.Auth.LoginAsResponse(LoginAsResponse m)
                {
                    return m.Value;
                }

                public static explicit operator LoginAsResponse(Net.Sylerex.Octopus.Auth.LoginAsResponse m)
                {
                    return new LoginAsResponse(m);
                }
            }


            public sealed class AdminServiceFailure : OutLoginAs
            {
                public AdminServiceFailure(BasicFailure value)
                {
                    this.Value = value;
                }

                public BasicFailure Value { get; private set; }
                public override void Visit(IOutLoginAsVisitor visitor)
                {
                    visitor.Visit(this);
                }

                public static explicit operator BasicFailure(AdminServiceFailure m)
                {
                    return m.Value;
                }

                public static explicit operator AdminServiceFailure(BasicFailure m)
                {
                    return new AdminServiceFailure(m);
                }
            }


            /// <summary>
            /// One overload per case; adding a case means adding an overload here and a branch in
            /// both converter methods.
            /// </summary>
            public interface IOutLoginAsVisitor
            {
                void Visit(LoginAsResponse visitor);
                void Visit(AdminServiceFailure visitor);
            }
        }
        
        /// <summary>
        /// Encodes OutLoginAs as a tagged object whose single key names the case.
        /// </summary>
        public class OutLoginAs_JsonNetConverter: JsonNetConverter<OutLoginAs>
        {
            public override void WriteJson(JsonWriter writer, OutLoginAs al, JsonSerializer serializer)
            {
                // For a failure the output is {"AdminServiceFailure": {...}}, where the inner
                // value is the BasicFailure written by the same serializer and its settings.
                writer.WriteStartObject();
                // A null al fails both is tests and reaches the throw, because is returns false
                // for null.
                if (al is OutLoginAs.LoginAsResponse)
                {
                    writer.WritePropertyName("LoginAsResponse");
                    Net.Sylerex.Octopus.Auth.LoginAsResponse v = (al as OutLoginAs.LoginAsResponse).Value;
                    serializer.Serialize(writer, (object)v);
                }
                else                        
                if (al is OutLoginAs.AdminServiceFailure)
                {
                    writer.WritePropertyName("AdminServiceFailure");
                    BasicFailure v = (al as OutLoginAs.AdminServiceFailure).Value;
                    serializer.Serialize(writer, (object)v);
                }
                else                        
                { 
                    throw new System.Exception("Unknown OutLoginAs type: " + al);
                }

                writer.WriteEndObject();
            }

            public override OutLoginAs ReadJson(JsonReader reader, Type objectType, OutLoginAs existingValue,
                bool hasExistingValue, JsonSerializer serializer)
            {
                // Only the first property is read, so the tag must come first; later keys are
                // ignored, and an empty object makes First throw InvalidOperationException.
                JObject root = JObject.Load(reader);
                
                var property = root.Properties().First();
                switch (property.Name)
                {
                    
                    case "LoginAsResponse": {
                        // CreateReader gives the payload its own reader over the loaded token, so
                        // it is deserialized with the serializer's converters after JObject.Load
                        // has already consumed the outer object.
                        var v = serializer.Deserialize<Net.Sylerex.Octopus.Auth.LoginAsResponse>(property.Value.CreateReader());
                        return new OutLoginAs.LoginAsResponse(v); 
                    }
                    
                    case "AdminServiceFailure": {
                        var v = serializer.Deserialize<BasicFailure>(property.Value.CreateReader());
                        return new OutLoginAs.AdminServiceFailure(v); 
                    }
                    
                    // An unknown tag throws instead of returning null, so callers never receive a
                    // result that matches no case.
                    default: throw new System.Exception("Unknown OutLoginAs type: " + property.Name);
                }
            }
        }
        
        
        
        
        /// <summary>
        /// Same two cases and the same JSON shape as OutLoginAs, but a separate type for
        /// loginAsSelf results, so a value of one cannot be passed where the other is expected.
        /// </summary>
        [JsonConverter(typeof(OutLoginAsSelf_JsonNetConverter))]
        public abstract class OutLoginAsSelf
        {
            public abstract void Visit(IOutLoginAsSelfVisitor visitor);

            private OutLoginAsSelf()
            {
            }

            public sealed class LoginAsResponse : OutLoginAsSelf
            {
                public LoginAsResponse(Net.Sylerex.Octopus.Auth.LoginAsResponse value)
                {
                    this.Value = value;
                }

                public Net.Sylerex.Octopus.Auth.LoginAsResponse Value { get; private set; }
                public override void Visit(IOutLoginAsSelfVisitor visitor)
                {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Octopus.Auth.LoginAsResponse(LoginAsResponse m)
                {
                    return m.Value;
                }

                public static explicit operator LoginAsResponse(Net.Sylerex.Octopus.Auth.LoginAsResponse m)
                {
                    return new LoginAsResponse(m);
                }
            }


            public sealed class AdminServiceFailure : OutLoginAsSelf
            {
                public AdminServiceFailure(BasicFailure value)
                {
                    this.Value = value;
                }

                public BasicFailure Value { get; private set; }
                public override void Visit(IOutLoginAsSelfVisitor visitor)
                {
                    visitor.Visit(this);
                }

                public static explicit operator BasicFailure(AdminServiceFailure m)
                {
                    return m.Value;
                }

                public static explicit operator AdminServiceFailure(BasicFailure m)
                {
                    return new AdminServiceFailure(m);
                }
            }


            public interface IOutLoginAsSelfVisitor
            {
                void Visit(LoginAsResponse visitor);
                void Visit(AdminServiceFailure visitor);
            }
        }
        
        /// <summary>
        /// Mirrors OutLoginAs_JsonNetConverter tag for tag, so both result types share one JSON
        /// layout.
        /// </summary>
        public class OutLoginAsSelf_JsonNetConverter: JsonNetConverter<OutLoginAsSelf>
        {
            public override void WriteJson(JsonWriter writer, OutLoginAsSelf al, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                if (al is OutLoginAsSelf.LoginAsResponse)
                {
                    writer.WritePropertyName("LoginAsResponse");
                    Net.Sylerex.Octopus.Auth.LoginAsResponse v = (al as OutLoginAsSelf.LoginAsResponse).Value;
                    serializer.Serialize(writer, (object)v);
                }
                else                        
                if (al is OutLoginAsSelf.AdminServiceFailure)
                {
                    writer.WritePropertyName("AdminServiceFailure");
                    BasicFailure v = (al as OutLoginAsSelf.AdminServiceFailure).Value;
                    serializer.Serialize(writer, (object)v);
                }
                else                        
                { 
                    throw new System.Exception("Unknown OutLoginAsSelf type: " + al);
                }

                writer.WriteEndObject();
            }

            public override OutLoginAsSelf ReadJson(JsonReader reader, Type objectType, OutLoginAsSelf existingValue,
                bool hasExistingValue, JsonSerializer serializer)
            {
                JObject root = JObject.Load(reader);
                
                // As in OutLoginAs, the first key decides the case and an empty object throws.
                var property = root.Properties().First();
                switch (property.Name)
                {
                    
                    case "LoginAsResponse": {
                        var v = serializer.Deserialize<Net.Sylerex.Octopus.Auth.LoginAsResponse>(property.Value.CreateReader());
                        return new OutLoginAsSelf.LoginAsResponse(v); 
                    }
                    
                    case "AdminServiceFailure": {
                        var v = serializer.Deserialize<BasicFailure>(property.Value.CreateReader());
                        return new OutLoginAsSelf.AdminServiceFailure(v); 
                    }
                    
                    default: throw new System.Exception("Unknown OutLoginAsSelf type: " + property.Name);
                }
            }
        }
    }

    /// <summary>
    /// C is the per-call context type passed to the transport; the class constraint is what lets
    /// ctx default to null.
    /// </summary>
    public class AdminServiceClientGeneric<C> : IAdminServiceClient<C> where C : class, IClientTransportContext
    {
        public AdminServiceClientGeneric(IClientTransport<C> t)
        {
            Transport = t;
        }
		
		/// <summary>
		/// The private setter means only the constructor and SetHTTPTransport change the transport.
		/// </summary>
		public IClientTransport<C> Transport { get; private set; }

        /// <summary>
        /// When blocking is true a synchronous HTTP transport is built, otherwise an asynchronous
        /// one; both get the same endpoint, marshaller and timeout, which defaults to 60.
        /// </summary>
        public void SetHTTPTransport(string endpoint, IJsonMarshaller marshaller, bool blocking = false, int timeout = 60)
        {
            if (blocking)
            {
                this.Transport = new SyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
            }
            else
            {
                this.Transport = new AsyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
            }
        }

        
        /// <summary>
        /// Wraps id in InLoginAs and sends it as the loginAs body; the reply is typed as OutLoginAs
        /// and handed to onSuccess, errors to onFailure, and onAny goes to the same callback
        /// object.
        /// </summary>
        public void LoginAs(UserID id, Action<AdminService.OutLoginAs> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null )
        {
            var i = new AdminService.InLoginAs(id);
            // "AdminService" and "loginAs" must equal the dispatcher's service name and switch
            // case, or the server cannot route the call.
            Transport.Send<AdminService.InLoginAs, AdminService.OutLoginAs>(
                "AdminService",
                "loginAs",         
                i,
                new ClientTransportCallback<AdminService.OutLoginAs>(onSuccess, onFailure, onAny), ctx);
        }
                    
        /// <summary>
        /// Sends no body: the input type is object and the value null, which matches the
        /// dispatcher, because it unmarshals nothing for loginAsSelf.
        /// </summary>
        public void LoginAsSelf(Action<AdminService.OutLoginAsSelf> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null )
        {    
            Transport.Send<object, AdminService.OutLoginAsSelf>(
                "AdminService",
                "loginAsSelf",                 
                null,
                new ClientTransportCallback<AdminService.OutLoginAsSelf>(onSuccess, onFailure, onAny), ctx);
        }
            }
    
    /// <summary>
    /// Fixes C to the base context interface for callers that need no custom context type.
    /// </summary>
    public class AdminServiceClient : AdminServiceClientGeneric<IClientTransportContext>
    {
        public AdminServiceClient(IClientTransport<IClientTransportContext> t) : base(t)
        {
        }
    }
}
