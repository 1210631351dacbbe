/*
 * Defines the JSON shapes for five AuthService calls (login, getRole, refreshToken,
 * invalidateToken, resetPassword), a client that sends them, and a dispatcher with a server base
 * class that receives them. Request wrappers (the In* classes) serialize as objects with one named
 * field. Response types (the Out* classes) are closed two-case unions whose JSON is an object with
 * one property named after the case. A client method wraps its arguments in an In* object and
 * passes it to Transport.Send with "AuthService" and the method's wire name. Dispatch switches on
 * the same wire names, unmarshals the In* object, calls the matching IAuthServiceServer method and
 * marshals the result, so these name strings must agree across client, dispatcher and the
 * supported-methods array.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using IRT;
using IRT.Marshaller;
using IRT.Transport;
using IRT.Transport.Client;

namespace Net.Sylerex.Octopus.Auth {
    /// <summary>
    /// Groups the request and response types for each call. Case names such as AuthServiceFailure
    /// repeat in every union, so each is reached through its outer type, e.g.
    /// AuthService.OutLogin.AuthServiceFailure.
    /// </summary>
    public static class AuthService {
        
        /// <summary>
        /// The attribute makes Json.NET use InLogin_JsonNetConverter for this type, so the JSON
        /// layout comes from that converter rather than from the property names; Data travels under
        /// the key "data".
        /// </summary>
        [JsonConverter(typeof(InLogin_JsonNetConverter))]
        public class InLogin {
            /// <summary>
            /// Leaves Data null until it is set; the parameterless form lets the object be built
            /// and filled by property.
            /// </summary>
            public InLogin() {}
            public InLogin(LoginRequest data) {
                Data = data;
            }
        
            /// <summary>
            /// The three name getters return the static strings below. The full name is the
            /// package, a dot and the class name: "net.sylerex.octopus.auth.AuthService" + "." +
            /// "InLogin".
            /// </summary>
            public string GetPackageName() { return RTTI_PACKAGE; }
            public string GetClassName() { return RTTI_CLASSNAME; }
            public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
            public LoginRequest Data { get; set; }

            /// <summary>
            /// Static readonly, so every instance reports the same names.
            /// </summary>
            public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.auth.AuthService";
            public static readonly string RTTI_CLASSNAME = "InLogin";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.auth.AuthService.InLogin";
        }
    
        public class InLogin_JsonNetConverter : JsonNetConverter<InLogin> {
            /// <summary>
            /// Produces {"data": ...}. The inner LoginRequest is handed back to the serializer, so
            /// whatever converter or contract LoginRequest has decides its nested layout.
            /// </summary>
            public override void WriteJson(JsonWriter writer, InLogin v, JsonSerializer serializer) {
                writer.WriteStartObject();

                writer.WritePropertyName("data");
                serializer.Serialize(writer, v.Data);

                writer.WriteEndObject();
            }
            
            public override InLogin ReadJson(JsonReader reader, System.Type objectType, InLogin existingValue, bool hasExistingValue, JsonSerializer serializer) {
                // The whole object is loaded into a JObject first, so the order of keys in the
                // input does not matter. If "data" is absent, j["data"] is null and the
                // CreateReader call throws NullReferenceException.
                var j = JObject.Load(reader);
                
                return new InLogin(
                    serializer.Deserialize<LoginRequest>(j["data"].CreateReader()));
            }
        }
        
        /// <summary>
        /// A closed union for the login result. The private constructor means only classes nested
        /// here can derive from it, so LoginResponse and AuthServiceFailure are the only two cases.
        /// </summary>
        [JsonConverter(typeof(OutLogin_JsonNetConverter))]
        public abstract class OutLogin {
            /// <summary>
            /// Double dispatch: each case calls the visitor overload for its own type, so callers
            /// can handle both outcomes without type tests or casts.
            /// </summary>
            public abstract void Visit(IOutLoginVisitor visitor);
        
            /// <summary>
            /// Private so that no type outside OutLogin can add a case. The converter and the
            /// visitor interface both depend on there being exactly two.
            /// </summary>
            private OutLogin() {}
        
            public sealed class LoginResponse : OutLogin {
                /// <summary>
                /// Inside OutLogin the simple name LoginResponse means this nested case. The
                /// payload type is therefore written in full to reach the class of the same name in
                /// Net.Sylerex.Octopus.Auth.
                /// </summary>
                public LoginResponse(Net.Sylerex.Octopus.Auth.LoginResponse value) {
                    Value = value;
                }
    
                /// <summary>
                /// Set only through the constructor; the private setter keeps the case from being
                /// re-pointed at another payload after construction.
                /// </summary>
                public Net.Sylerex.Octopus.Auth.LoginResponse Value { get; private set; }
    
                /// <summary>
                /// Because `this` has the static type LoginResponse here, overload resolution picks
                /// Visit(LoginResponse) when this code is compiled.
                /// </summary>
                public override void Visit(IOutLoginVisitor visitor) {
                    visitor.Visit(this);
                }
                
                /// <summary>
                /// Unwraps the case to its payload. Passing a null case throws
                /// NullReferenceException at m.Value.
                /// </summary>
                public static explicit operator Net.Sylerex.Octopus.Auth.LoginResponse(LoginResponse m) { 
                    return m.Value; 
                }
                /// <summary>
                /// Wraps a payload in a new case object on each conversion, e.g.
                /// (AuthService.OutLogin.LoginResponse)resp.
                /// </summary>
                public static explicit operator LoginResponse(Net.Sylerex.Octopus.Auth.LoginResponse m) { 
                    return new LoginResponse(m); 
                }
            }
        
            /// <summary>
            /// The failure case carries a BasicFailure from the Common namespace. Each union
            /// declares its own AuthServiceFailure, and these are distinct, unrelated types.
            /// </summary>
            public sealed class AuthServiceFailure : OutLogin {
                public AuthServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value) {
                    Value = value;
                }
    
                public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }
    
                public override void Visit(IOutLoginVisitor visitor) {
                    visitor.Visit(this);
                }
                
                public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(AuthServiceFailure m) { 
                    return m.Value; 
                }
                public static explicit operator AuthServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m) { 
                    return new AuthServiceFailure(m); 
                }
            }
        
            /// <summary>
            /// One overload per case. Adding a case means adding an overload here, implementing it
            /// in every visitor, and adding matching branches to both methods of the converter.
            /// </summary>
            public interface IOutLoginVisitor {
                void Visit(LoginResponse visitor);
                void Visit(AuthServiceFailure visitor);
            }
        }
    
        public class OutLogin_JsonNetConverter : JsonNetConverter<OutLogin> {
            /// <summary>
            /// Writes a one-property object keyed by the case name. A LoginResponse case becomes
            /// {"LoginResponse": {...}} and a failure becomes {"AuthServiceFailure": {...}}. Any
            /// value that is neither case reaches the else branch and throws.
            /// </summary>
            public override void WriteJson(JsonWriter writer, OutLogin al, JsonSerializer serializer) {
                writer.WriteStartObject();
        
                if (al is OutLogin.LoginResponse) {
                    writer.WritePropertyName("LoginResponse");
                    var v = (al as OutLogin.LoginResponse).Value;
                    serializer.Serialize(writer, v);
                } else if (al is OutLogin.AuthServiceFailure) {
                    writer.WritePropertyName("AuthServiceFailure");
                    var v = (al as OutLogin.AuthServiceFailure).Value;
                    serializer.Serialize(writer, v);
                } else {
                    throw new System.Exception("Unknown OutLogin type: " + al);
                }
        
                writer.WriteEndObject();
            }
        
            /// <summary>
            /// Reads the union back by the key written above. The key comparison is an exact,
            /// case-sensitive string switch.
            /// </summary>
            public override OutLogin ReadJson(JsonReader reader, System.Type objectType, OutLogin existingValue, bool hasExistingValue, JsonSerializer serializer) {
                var j = JObject.Load(reader);
                // Only the first property decides the case, and any later properties are ignored.
                // An empty object {} makes First() throw InvalidOperationException.
                var p = j.Properties().First();
                switch (p.Name) {
                    case "LoginResponse": {
                        // The payload is deserialized from that property's value alone, so
                        // LoginResponse's own converter or contract applies to it.
                        var v = serializer.Deserialize<Net.Sylerex.Octopus.Auth.LoginResponse>(p.Value.CreateReader());
                        return new OutLogin.LoginResponse(v);
                    }
                    case "AuthServiceFailure": {
                        var v = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(p.Value.CreateReader());
                        return new OutLogin.AuthServiceFailure(v);
                    }
                    default:
                        // An unrecognised key is reported as a plain System.Exception carrying the
                        // key, not as a Json.NET exception type.
                        throw new System.Exception("Unknown OutLogin type: " + p.Name);
                }
            }
        }
        
        /// <summary>
        /// Request wrapper for refreshToken. It carries the token string alone and is written under
        /// the key "refreshToken".
        /// </summary>
        [JsonConverter(typeof(InRefreshToken_JsonNetConverter))]
        public class InRefreshToken {
            public InRefreshToken() {}
            public InRefreshToken(string refreshToken) {
                RefreshToken = refreshToken;
            }
        
            public string GetPackageName() { return RTTI_PACKAGE; }
            public string GetClassName() { return RTTI_CLASSNAME; }
            public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
            public string RefreshToken { get; set; }

            public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.auth.AuthService";
            public static readonly string RTTI_CLASSNAME = "InRefreshToken";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.auth.AuthService.InRefreshToken";
        }
    
        public class InRefreshToken_JsonNetConverter : JsonNetConverter<InRefreshToken> {
            public override void WriteJson(JsonWriter writer, InRefreshToken v, JsonSerializer serializer) {
                writer.WriteStartObject();

                writer.WritePropertyName("refreshToken");
                // Written as a raw string value; a null RefreshToken is written as JSON null.
                writer.WriteValue(v.RefreshToken);

                writer.WriteEndObject();
            }
            
            public override InRefreshToken ReadJson(JsonReader reader, System.Type objectType, InRefreshToken existingValue, bool hasExistingValue, JsonSerializer serializer) {
                // Looks the key up by name in the loaded object, so key order is irrelevant; a
                // JSON null value yields a null string.
                var j = JObject.Load(reader);
                
                return new InRefreshToken(
                    j["refreshToken"].Value<string>());
            }
        }
        
        /// <summary>
        /// Result of refreshToken, either a RefreshTokenResponse payload or a BasicFailure. It has
        /// the same closed shape as OutLogin, with a private constructor and exactly two nested
        /// cases.
        /// </summary>
        [JsonConverter(typeof(OutRefreshToken_JsonNetConverter))]
        public abstract class OutRefreshToken {
            public abstract void Visit(IOutRefreshTokenVisitor visitor);
        
            private OutRefreshToken() {}
        
            /// <summary>
            /// Inside this union, the simple name RefreshTokenResponse means this case, so the
            /// payload type is written with its full namespace.
            /// </summary>
            public sealed class RefreshTokenResponse : OutRefreshToken {
                public RefreshTokenResponse(Net.Sylerex.Octopus.Auth.RefreshTokenResponse value) {
                    Value = value;
                }
    
                public Net.Sylerex.Octopus.Auth.RefreshTokenResponse Value { get; private set; }
    
                public override void Visit(IOutRefreshTokenVisitor visitor) {
                    visitor.Visit(this);
                }
                
                /// <summary>
                /// Unwrap and wrap conversions between the case and its payload, as in the other
                /// unions.
                /// </summary>
                public static explicit operator Net.Sylerex.Octopus.Auth.RefreshTokenResponse(RefreshTokenResponse m) { 
                    return m.Value; 
                }
                public static explicit operator RefreshTokenResponse(Net.Sylerex.Octopus.Auth.RefreshTokenResponse m) { 
                    return new RefreshTokenResponse(m); 
                }
            }
        
            /// <summary>
            /// Separate from OutLogin.AuthServiceFailure even though both hold a BasicFailure; a
            /// visitor for one union cannot accept the other's case.
            /// </summary>
            public sealed class AuthServiceFailure : OutRefreshToken {
                public AuthServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value) {
                    Value = value;
                }
    
                public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }
    
                public override void Visit(IOutRefreshTokenVisitor visitor) {
                    visitor.Visit(this);
                }
                
                public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(AuthServiceFailure m) { 
                    return m.Value; 
                }
                public static explicit operator AuthServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m) { 
                    return new AuthServiceFailure(m); 
                }
            }
        
            /// <summary>
            /// Visitors must handle both the response and the failure outcome.
            /// </summary>
            public interface IOutRefreshTokenVisitor {
                void Visit(RefreshTokenResponse visitor);
                void Visit(AuthServiceFailure visitor);
            }
        }
    
        public class OutRefreshToken_JsonNetConverter : JsonNetConverter<OutRefreshToken> {
            /// <summary>
            /// Uses the case names "RefreshTokenResponse" and "AuthServiceFailure" as the single
            /// JSON key.
            /// </summary>
            public override void WriteJson(JsonWriter writer, OutRefreshToken al, JsonSerializer serializer) {
                writer.WriteStartObject();
        
                if (al is OutRefreshToken.RefreshTokenResponse) {
                    writer.WritePropertyName("RefreshTokenResponse");
                    var v = (al as OutRefreshToken.RefreshTokenResponse).Value;
                    serializer.Serialize(writer, v);
                } else if (al is OutRefreshToken.AuthServiceFailure) {
                    writer.WritePropertyName("AuthServiceFailure");
                    var v = (al as OutRefreshToken.AuthServiceFailure).Value;
                    serializer.Serialize(writer, v);
                } else {
                    throw new System.Exception("Unknown OutRefreshToken type: " + al);
                }
        
                writer.WriteEndObject();
            }
        
            public override OutRefreshToken ReadJson(JsonReader reader, System.Type objectType, OutRefreshToken existingValue, bool hasExistingValue, JsonSerializer serializer) {
                var j = JObject.Load(reader);
                // The first property selects the case; {} throws from First().
                var p = j.Properties().First();
                switch (p.Name) {
                    case "RefreshTokenResponse": {
                        var v = serializer.Deserialize<Net.Sylerex.Octopus.Auth.RefreshTokenResponse>(p.Value.CreateReader());
                        return new OutRefreshToken.RefreshTokenResponse(v);
                    }
                    case "AuthServiceFailure": {
                        var v = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(p.Value.CreateReader());
                        return new OutRefreshToken.AuthServiceFailure(v);
                    }
                    default:
                        throw new System.Exception("Unknown OutRefreshToken type: " + p.Name);
                }
            }
        }
        
        /// <summary>
        /// Result of invalidateToken. Its success case carries an AuthTokens pair. There is no
        /// request wrapper for this call because it takes no arguments, and the client sends null.
        /// </summary>
        [JsonConverter(typeof(OutInvalidateToken_JsonNetConverter))]
        public abstract class OutInvalidateToken {
            public abstract void Visit(IOutInvalidateTokenVisitor visitor);
        
            private OutInvalidateToken() {}
        
            /// <summary>
            /// Inside this union, AuthTokens means this case and hides the top-level AuthTokens
            /// class of the same namespace, hence the fully qualified payload type.
            /// </summary>
            public sealed class AuthTokens : OutInvalidateToken {
                public AuthTokens(Net.Sylerex.Octopus.Auth.AuthTokens value) {
                    Value = value;
                }
    
                public Net.Sylerex.Octopus.Auth.AuthTokens Value { get; private set; }
    
                public override void Visit(IOutInvalidateTokenVisitor visitor) {
                    visitor.Visit(this);
                }
                
                /// <summary>
                /// Unwraps to the top-level token pair; the reverse operator wraps a pair in a new
                /// case.
                /// </summary>
                public static explicit operator Net.Sylerex.Octopus.Auth.AuthTokens(AuthTokens m) { 
                    return m.Value; 
                }
                public static explicit operator AuthTokens(Net.Sylerex.Octopus.Auth.AuthTokens m) { 
                    return new AuthTokens(m); 
                }
            }
        
            /// <summary>
            /// Failure case for invalidateToken, holding a BasicFailure.
            /// </summary>
            public sealed class AuthServiceFailure : OutInvalidateToken {
                public AuthServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value) {
                    Value = value;
                }
    
                public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }
    
                public override void Visit(IOutInvalidateTokenVisitor visitor) {
                    visitor.Visit(this);
                }
                
                public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(AuthServiceFailure m) { 
                    return m.Value; 
                }
                public static explicit operator AuthServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m) { 
                    return new AuthServiceFailure(m); 
                }
            }
        
            /// <summary>
            /// Visitor with one overload for each of the two cases.
            /// </summary>
            public interface IOutInvalidateTokenVisitor {
                void Visit(AuthTokens visitor);
                void Visit(AuthServiceFailure visitor);
            }
        }
    
        public class OutInvalidateToken_JsonNetConverter : JsonNetConverter<OutInvalidateToken> {
            public override void WriteJson(JsonWriter writer, OutInvalidateToken al, JsonSerializer serializer) {
                writer.WriteStartObject();
        
                // Writes {"AuthTokens": {...}} or {"AuthServiceFailure": {...}}. The inner
                // AuthTokens is then written by AuthTokens_JsonNetConverter through the
                // serializer.
                if (al is OutInvalidateToken.AuthTokens) {
                    writer.WritePropertyName("AuthTokens");
                    var v = (al as OutInvalidateToken.AuthTokens).Value;
                    serializer.Serialize(writer, v);
                } else if (al is OutInvalidateToken.AuthServiceFailure) {
                    writer.WritePropertyName("AuthServiceFailure");
                    var v = (al as OutInvalidateToken.AuthServiceFailure).Value;
                    serializer.Serialize(writer, v);
                } else {
                    throw new System.Exception("Unknown OutInvalidateToken type: " + al);
                }
        
                writer.WriteEndObject();
            }
        
            public override OutInvalidateToken ReadJson(JsonReader reader, System.Type objectType, OutInvalidateToken existingValue, bool hasExistingValue, JsonSerializer serializer) {
                var j = JObject.Load(reader);
                // Case chosen from the first property name; unknown names reach the default branch
                // and throw.
                var p = j.Properties().First();
                switch (p.Name) {
                    case "AuthTokens": {
                        var v = serializer.Deserialize<Net.Sylerex.Octopus.Auth.AuthTokens>(p.Value.CreateReader());
                        return new OutInvalidateToken.AuthTokens(v);
                    }
                    case "AuthServiceFailure": {
                        var v = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(p.Value.CreateReader());
                        return new OutInvalidateToken.AuthServiceFailure(v);
                    }
                    default:
                        throw new System.Exception("Unknown OutInvalidateToken type: " + p.Name);
                }
            }
        }
        
        /// <summary>
        /// Request wrapper for resetPassword, carrying the email address as its only field.
        /// </summary>
        [JsonConverter(typeof(InResetPassword_JsonNetConverter))]
        public class InResetPassword {
            public InResetPassword() {}
            public InResetPassword(string email) {
                Email = email;
            }
        
            public string GetPackageName() { return RTTI_PACKAGE; }
            public string GetClassName() { return RTTI_CLASSNAME; }
            public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
            public string Email { get; set; }

            public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.auth.AuthService";
            public static readonly string RTTI_CLASSNAME = "InResetPassword";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.auth.AuthService.InResetPassword";
        }
    
        public class InResetPassword_JsonNetConverter : JsonNetConverter<InResetPassword> {
            public override void WriteJson(JsonWriter writer, InResetPassword v, JsonSerializer serializer) {
                writer.WriteStartObject();

                // The email is written under the lowercase key "email", as a raw string or as JSON
                // null when it is unset.
                writer.WritePropertyName("email");
                writer.WriteValue(v.Email);

                writer.WriteEndObject();
            }
            
            public override InResetPassword ReadJson(JsonReader reader, System.Type objectType, InResetPassword existingValue, bool hasExistingValue, JsonSerializer serializer) {
                // Reads "email" by name from the loaded object.
                var j = JObject.Load(reader);
                
                return new InResetPassword(
                    j["email"].Value<string>());
            }
        }
        
        /// <summary>
        /// Result of resetPassword. Unlike the other unions, its positive case carries a
        /// BasicSuccess from Common rather than a service-specific payload.
        /// </summary>
        [JsonConverter(typeof(OutResetPassword_JsonNetConverter))]
        public abstract class OutResetPassword {
            public abstract void Visit(IOutResetPasswordVisitor visitor);
        
            private OutResetPassword() {}
        
            /// <summary>
            /// Success case wrapping a BasicSuccess; the explicit operators below convert between
            /// the two.
            /// </summary>
            public sealed class AuthServiceSuccess : OutResetPassword {
                public AuthServiceSuccess(Net.Sylerex.Octopus.Common.BasicSuccess value) {
                    Value = value;
                }
    
                public Net.Sylerex.Octopus.Common.BasicSuccess Value { get; private set; }
    
                public override void Visit(IOutResetPasswordVisitor visitor) {
                    visitor.Visit(this);
                }
                
                public static explicit operator Net.Sylerex.Octopus.Common.BasicSuccess(AuthServiceSuccess m) { 
                    return m.Value; 
                }
                public static explicit operator AuthServiceSuccess(Net.Sylerex.Octopus.Common.BasicSuccess m) { 
                    return new AuthServiceSuccess(m); 
                }
            }
        
            public sealed class AuthServiceFailure : OutResetPassword {
                public AuthServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value) {
                    Value = value;
                }
    
                public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }
    
                public override void Visit(IOutResetPasswordVisitor visitor) {
                    visitor.Visit(this);
                }
                
                public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(AuthServiceFailure m) { 
                    return m.Value; 
                }
                public static explicit operator AuthServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m) { 
                    return new AuthServiceFailure(m); 
                }
            }
        
            /// <summary>
            /// Visitor over the success and failure outcomes of resetPassword.
            /// </summary>
            public interface IOutResetPasswordVisitor {
                void Visit(AuthServiceSuccess visitor);
                void Visit(AuthServiceFailure visitor);
            }
        }
    
        public class OutResetPassword_JsonNetConverter : JsonNetConverter<OutResetPassword> {
            public override void WriteJson(JsonWriter writer, OutResetPassword al, JsonSerializer serializer) {
                writer.WriteStartObject();
        
                // Case keys written are "AuthServiceSuccess" and "AuthServiceFailure", and
                // ReadJson below expects exactly these.
                if (al is OutResetPassword.AuthServiceSuccess) {
                    writer.WritePropertyName("AuthServiceSuccess");
                    var v = (al as OutResetPassword.AuthServiceSuccess).Value;
                    serializer.Serialize(writer, v);
                } else if (al is OutResetPassword.AuthServiceFailure) {
                    writer.WritePropertyName("AuthServiceFailure");
                    var v = (al as OutResetPassword.AuthServiceFailure).Value;
                    serializer.Serialize(writer, v);
                } else {
                    throw new System.Exception("Unknown OutResetPassword type: " + al);
                }
        
                writer.WriteEndObject();
            }
        
            public override OutResetPassword ReadJson(JsonReader reader, System.Type objectType, OutResetPassword existingValue, bool hasExistingValue, JsonSerializer serializer) {
                var j = JObject.Load(reader);
                // Only the first property is read, so extra keys after it are dropped silently.
                var p = j.Properties().First();
                switch (p.Name) {
                    case "AuthServiceSuccess": {
                        var v = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicSuccess>(p.Value.CreateReader());
                        return new OutResetPassword.AuthServiceSuccess(v);
                    }
                    case "AuthServiceFailure": {
                        var v = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(p.Value.CreateReader());
                        return new OutResetPassword.AuthServiceFailure(v);
                    }
                    default:
                        throw new System.Exception("Unknown OutResetPassword type: " + p.Name);
                }
            }
        }
        
    }
    
    /// <summary>
    /// The class constraint on C lets ctx default to null in every call.
    /// </summary>
    public class AuthServiceClientGeneric<C> : IAuthServiceClient<C>
            where C : class, IClientTransportContext {
        /// <summary>
        /// The transport is supplied here and can be replaced later with SetHTTPTransport.
        /// </summary>
        public AuthServiceClientGeneric(IClientTransport<C> t) {
            Transport = t;
        }
    
        /// <summary>
        /// The private setter limits replacement to the constructor and SetHTTPTransport.
        /// </summary>
        public IClientTransport<C> Transport { get; private set; }

        /// <summary>
        /// Swaps in a new HTTP transport for all later calls. blocking = true selects the
        /// synchronous transport and false the asynchronous one; endpoint, marshaller and timeout
        /// (60 by default) are passed through unchanged.
        /// </summary>
        public void SetHTTPTransport(string endpoint,
                IJsonMarshaller marshaller, 
                bool blocking = false, 
                int timeout = 60) {
            if (blocking) {
                Transport = new SyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
            } else {
                Transport = new AsyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
            }
        }

        /// <summary>
        /// Wraps data in InLogin and sends it as AuthService/login. onSuccess receives the whole
        /// OutLogin union, so it must handle both LoginResponse and AuthServiceFailure, e.g. with
        /// an IOutLoginVisitor; onFailure takes an Exception.
        /// </summary>
        public void Login(LoginRequest data, 
                Action<AuthService.OutLogin> onSuccess,
                Action<Exception> onFailure,
                Action onAny = null, C ctx = null) {
            var inObj = new AuthService.InLogin(data);
            Transport.Send<AuthService.InLogin, AuthService.OutLogin>("AuthService", "login", inObj, 
                new ClientTransportCallback<AuthService.OutLogin>(onSuccess, onFailure, onAny), ctx);
        }
        /// <summary>
        /// getRole takes no arguments, so null is sent as the input typed as object. The dispatcher
        /// does not read the data for this method.
        /// </summary>
        public void GetRole(
                Action<GetRoleResponse> onSuccess,
                Action<Exception> onFailure,
                Action onAny = null, C ctx = null) {
            Transport.Send<object, GetRoleResponse>("AuthService", "getRole", null, 
                new ClientTransportCallback<GetRoleResponse>(onSuccess, onFailure, onAny), ctx);
        }
        /// <summary>
        /// Wraps the token in InRefreshToken, whose JSON is {"refreshToken": token}, and sends it
        /// as AuthService/refreshToken.
        /// </summary>
        public void RefreshToken(string refreshToken, 
                Action<AuthService.OutRefreshToken> onSuccess,
                Action<Exception> onFailure,
                Action onAny = null, C ctx = null) {
            var inObj = new AuthService.InRefreshToken(refreshToken);
            Transport.Send<AuthService.InRefreshToken, AuthService.OutRefreshToken>("AuthService", "refreshToken", inObj, 
                new ClientTransportCallback<AuthService.OutRefreshToken>(onSuccess, onFailure, onAny), ctx);
        }
        /// <summary>
        /// Argument-free like getRole: null input, with the result delivered as the
        /// OutInvalidateToken union.
        /// </summary>
        public void InvalidateToken(
                Action<AuthService.OutInvalidateToken> onSuccess,
                Action<Exception> onFailure,
                Action onAny = null, C ctx = null) {
            Transport.Send<object, AuthService.OutInvalidateToken>("AuthService", "invalidateToken", null, 
                new ClientTransportCallback<AuthService.OutInvalidateToken>(onSuccess, onFailure, onAny), ctx);
        }
        /// <summary>
        /// Sends {"email": email} as AuthService/resetPassword; the result is the OutResetPassword
        /// union.
        /// </summary>
        public void ResetPassword(string email, 
                Action<AuthService.OutResetPassword> onSuccess,
                Action<Exception> onFailure,
                Action onAny = null, C ctx = null) {
            var inObj = new AuthService.InResetPassword(email);
            Transport.Send<AuthService.InResetPassword, AuthService.OutResetPassword>("AuthService", "resetPassword", inObj, 
                new ClientTransportCallback<AuthService.OutResetPassword>(onSuccess, onFailure, onAny), ctx);
        }
    }

    /// <summary>
    /// Fixes the context type to the interface itself, so callers need no type parameter of their
    /// own.
    /// </summary>
    public class AuthServiceClient
            : AuthServiceClientGeneric<IClientTransportContext> {
        public AuthServiceClient(IClientTransport<IClientTransportContext> t)
            : base(t) {}
    }
    
    /// <summary>
    /// Routes incoming calls for one service to an IAuthServiceServer. C is the per-call context
    /// passed straight to the server, and D is the wire data type the marshaller reads and writes.
    /// </summary>
    public class AuthServiceDispatcher<C, D> : IServiceDispatcher<C, D> {
        /// <summary>
        /// Protected so that AuthServiceServer can point server at itself after the base
        /// constructor has run.
        /// </summary>
        protected IMarshaller<D> marshaller;

        protected IAuthServiceServer<C> server;
        
        public AuthServiceDispatcher(IMarshaller<D> marshaller, IAuthServiceServer<C> server) {
            this.marshaller = marshaller;
            this.server = server;
        }

        /// <summary>
        /// Must match the service name the client passes to Send, "AuthService".
        /// </summary>
        public string GetSupportedService() {
            return "AuthService";
        }
        
        /// <summary>
        /// Must list exactly the names handled in Dispatch's switch. The same static array instance
        /// is returned on every call.
        /// </summary>
        private static readonly string[] methods = new[] {"login", "getRole", "refreshToken", "invalidateToken", "resetPassword"};
        public string[] GetSupportedMethods() {
            return methods;
        }
        
        /// <summary>
        /// Example: for "refreshToken", data is unmarshalled to InRefreshToken, its RefreshToken
        /// string goes to server.RefreshToken along with ctx, and the returned OutRefreshToken is
        /// marshalled back as D. getRole and invalidateToken never read data. Any other name throws
        /// DispatcherException.
        /// </summary>
        public D Dispatch(C ctx, string method, D data) {
            switch (method) {
                case "login": {
                    var inObj = marshaller.Unmarshal<AuthService.InLogin>(data);
                    return marshaller.Marshal<AuthService.OutLogin>(server.Login(ctx, inObj.Data));
                }
                case "getRole": {
                    return marshaller.Marshal<GetRoleResponse>(server.GetRole(ctx));
                }
                case "refreshToken": {
                    var inObj = marshaller.Unmarshal<AuthService.InRefreshToken>(data);
                    return marshaller.Marshal<AuthService.OutRefreshToken>(server.RefreshToken(ctx, inObj.RefreshToken));
                }
                case "invalidateToken": {
                    return marshaller.Marshal<AuthService.OutInvalidateToken>(server.InvalidateToken(ctx));
                }
                case "resetPassword": {
                    var inObj = marshaller.Unmarshal<AuthService.InResetPassword>(data);
                    return marshaller.Marshal<AuthService.OutResetPassword>(server.ResetPassword(ctx, inObj.Email));
                }
                default:
                    throw new DispatcherException(string.Format("Method {0} is not supported by AuthServiceDispatcher.", method));
            }
        }
    }

    /// <summary>
    /// Combines dispatcher and server in one object: subclasses override the virtual methods, and
    /// Dispatch calls them through the server field.
    /// </summary>
    public abstract class AuthServiceServer<C, D> : AuthServiceDispatcher<C, D>, IAuthServiceServer<C> {
        /// <summary>
        /// null is passed up because `this` cannot be used in a base constructor argument. The base
        /// constructor runs first, then the body replaces null with this, so server is set before
        /// the constructor returns.
        /// </summary>
        public AuthServiceServer(IMarshaller<D> marshaller) : base(marshaller, null) {
            server = this;
        }

        /// <summary>
        /// Every default returns null, so a method left un-overridden makes Dispatch hand null to
        /// Marshal.
        /// </summary>
        public virtual AuthService.OutLogin Login(C ctx, LoginRequest data) { return null; }
        public virtual GetRoleResponse GetRole(C ctx) { return null; }
        public virtual AuthService.OutRefreshToken RefreshToken(C ctx, string refreshToken) { return null; }
        public virtual AuthService.OutInvalidateToken InvalidateToken(C ctx) { return null; }
        public virtual AuthService.OutResetPassword ResetPassword(C ctx, string email) { return null; }
    }
    /// <summary>
    /// The pair of token strings returned inside OutInvalidateToken.AuthTokens. Its package name
    /// has no AuthService segment because it is declared at namespace level.
    /// </summary>
    [JsonConverter(typeof(AuthTokens_JsonNetConverter))]
    public class AuthTokens {
        public AuthTokens() {}
        /// <summary>
        /// Argument order is refresh first, then access, which is the same order ReadJson passes
        /// them.
        /// </summary>
        public AuthTokens(string refresh, string access) {
            Refresh = refresh;
            Access = access;
        }
    
        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
        public string Refresh { get; set; }
        public string Access { get; set; }

        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.auth";
        public static readonly string RTTI_CLASSNAME = "AuthTokens";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.auth.AuthTokens";
    }

    public class AuthTokens_JsonNetConverter : JsonNetConverter<AuthTokens> {
        /// <summary>
        /// Produces {"refresh": ..., "access": ...}; null tokens are written as JSON null.
        /// </summary>
        public override void WriteJson(JsonWriter writer, AuthTokens v, JsonSerializer serializer) {
            writer.WriteStartObject();

            writer.WritePropertyName("refresh");
            writer.WriteValue(v.Refresh);

            writer.WritePropertyName("access");
            writer.WriteValue(v.Access);

            writer.WriteEndObject();
        }
        
        public override AuthTokens ReadJson(JsonReader reader, System.Type objectType, AuthTokens existingValue, bool hasExistingValue, JsonSerializer serializer) {
            // Both keys are looked up by name in the loaded object, so their order in the input
            // does not matter.
            var j = JObject.Load(reader);
            
            return new AuthTokens(
                j["refresh"].Value<string>(),
                j["access"].Value<string>());
        }
    }
}
