/*
 * Defines the wire types, client, dispatcher and server base for a two-method remote service named
 * "UserProfileService", with methods "retrieve" and "mutate". Each method has an input class and
 * an output union class, and each of these has its own Json.NET converter that fixes its JSON
 * shape. On the client side, a call packs its arguments into the input class and hands it to an
 * IClientTransport together with the service and method names. On the server side, the dispatcher
 * picks a branch by method name, unmarshals the input, calls an IUserProfileServiceServer and
 * marshals that server's union result back. The service and method strings used by the client must
 * match the ones the dispatcher switches on.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;
using IRT;
using IRT.Transport.Client;
using IRT.Marshaller;

namespace Net.Sylerex.Services.Bookkeeper
{
    /// <summary>
    /// Static container that groups the per-method input and output types and their converters
    /// under one service name.
    /// </summary>
    public static class UserProfileService
    {
        /// <summary>
        /// Request arguments for "retrieve"; every field is optional and is left out of the JSON
        /// when it is null.
        /// </summary>
        [JsonConverter(typeof(InRetrieve_JsonNetConverter))]
        public class InRetrieve
        {
            public InRetrieve() { }
            /// <summary>
            /// The converter's ReadJson uses this constructor to rebuild the object from the fields
            /// it parsed.
            /// </summary>
            public InRetrieve(int? timezone, System.DateTime? testTime, Net.Sylerex.Services.Shared.OffsetLimit paymentsIterator)
            {
                Timezone = timezone;
                TestTime = testTime;
                PaymentsIterator = paymentsIterator;
            }

            /// <summary>
            /// These getters return the static RTTI strings below, so every instance reports the
            /// same names.
            /// </summary>
            public string GetPackageName() { return RTTI_PACKAGE; }
            public string GetClassName() { return RTTI_CLASSNAME; }
            public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
            
            public int? Timezone { get; set; }
            public System.DateTime? TestTime { get; set; }
            public Net.Sylerex.Services.Shared.OffsetLimit PaymentsIterator { get; set; }

            /// <summary>
            /// The package string is the service name with the nested class name appended in
            /// RTTI_FULLCLASSNAME.
            /// </summary>
            public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper.UserProfileService";
            public static readonly string RTTI_CLASSNAME = "InRetrieve";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.UserProfileService.InRetrieve";
        }

        /// <summary>
        /// Writes and reads InRetrieve as a flat object with the keys "timezone", "testTime" and
        /// "paymentsIterator".
        /// </summary>
        public class InRetrieve_JsonNetConverter : JsonNetConverter<Net.Sylerex.Services.Bookkeeper.UserProfileService.InRetrieve>
        {
            public override void WriteJson(JsonWriter writer, Net.Sylerex.Services.Bookkeeper.UserProfileService.InRetrieve v, JsonSerializer serializer)
            {
                writer.WriteStartObject();

                // A null field writes no key at all rather than a JSON null, so an all-null
                // request serializes to {}.
                if (v.Timezone != null)
                {
                    writer.WritePropertyName("timezone");
                    writer.WriteValue((System.Int32)v.Timezone);
                }

                if (v.TestTime != null)
                {
                    writer.WritePropertyName("testTime");
                    // The format follows the value's Kind: a DateTime with Kind Utc is formatted
                    // with TsuDefault, and one with Kind Local or Unspecified is formatted with
                    // TszDefault.
                    writer.WriteValue(((System.DateTime)v.TestTime).ToString((v.TestTime.Value.Kind == System.DateTimeKind.Utc) ? JsonNetTimeFormats.TsuDefault : JsonNetTimeFormats.TszDefault));
                }

                if (v.PaymentsIterator != null)
                {
                    writer.WritePropertyName("paymentsIterator");
                    // The nested value goes back through the serializer, so whatever converter is
                    // registered for OffsetLimit decides its shape.
                    serializer.Serialize(writer, v.PaymentsIterator);
                }

                writer.WriteEndObject();
            }

            public override Net.Sylerex.Services.Bookkeeper.UserProfileService.InRetrieve ReadJson(JsonReader reader, System.Type objectType, Net.Sylerex.Services.Bookkeeper.UserProfileService.InRetrieve existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                // Loading the whole object first lets the keys be looked up by name in any order.
                JObject jo = JObject.Load(reader);

                int? _timezone = null;
                // A missing key and an explicit JSON null are treated the same, and both leave the
                // field null.
                if (jo["timezone"] != null && jo["timezone"].Type != JTokenType.Null)
                {
                    _timezone = (int?)jo["timezone"].Value<System.Int32>();
                }

                System.DateTime? _testTime = null;
                if (jo["testTime"] != null && jo["testTime"].Type != JTokenType.Null)
                {
                    // Parsing uses the single Tsz pattern with the invariant culture, so a string
                    // that does not match that pattern exactly makes ParseExact throw a
                    // FormatException.
                    _testTime = System.DateTime.ParseExact(jo["testTime"].Value<string>(), JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture);
                }

                Net.Sylerex.Services.Shared.OffsetLimit _paymentsIterator = null;
                if (jo["paymentsIterator"] != null && jo["paymentsIterator"].Type != JTokenType.Null)
                {
                    // Passing the serializer on makes the nested object use the same converters
                    // and settings as the outer read.
                    _paymentsIterator = jo["paymentsIterator"].ToObject<Net.Sylerex.Services.Shared.OffsetLimit>(serializer);
                }

                return new Net.Sylerex.Services.Bookkeeper.UserProfileService.InRetrieve(_timezone, _testTime, _paymentsIterator);
            }
        }

        /// <summary>
        /// Result of "retrieve", which is either a UserProfile or a CommonFailure. The private
        /// constructor means only the nested classes can derive from it, so these two are the only
        /// cases.
        /// </summary>
        [JsonConverter(typeof(OutRetrieve_JsonNetConverter))]
        public abstract class OutRetrieve
        {
            private OutRetrieve() { }

            /// <summary>
            /// A visitor must handle both cases. Adding a case to the union changes this interface
            /// and so breaks every implementer at compile time.
            /// </summary>
            public interface IOutRetrieveVisitor
            {
                void Visit(Net.Sylerex.Services.Bookkeeper.UserProfileService.OutRetrieve.UserProfile visitor);
                void Visit(Net.Sylerex.Services.Bookkeeper.UserProfileService.OutRetrieve.CommonFailure visitor);
            }

            public sealed class UserProfile : Net.Sylerex.Services.Bookkeeper.UserProfileService.OutRetrieve
            {
                public UserProfile(Net.Sylerex.Services.Bookkeeper.UserProfile value) { Value = value; }
                public Net.Sylerex.Services.Bookkeeper.UserProfile Value { get; private set; }

                /// <summary>
                /// Double dispatch: the override calls the Visit overload that matches this
                /// concrete case, so callers need no type tests.
                /// </summary>
                public override void Visit(Net.Sylerex.Services.Bookkeeper.UserProfileService.OutRetrieve.IOutRetrieveVisitor visitor)
                {
                    visitor.Visit(this);
                }

                /// <summary>
                /// Unwraps the case to the payload it carries.
                /// </summary>
                public static explicit operator Net.Sylerex.Services.Bookkeeper.UserProfile(Net.Sylerex.Services.Bookkeeper.UserProfileService.OutRetrieve.UserProfile m)
                {
                    return m.Value;
                }

                /// <summary>
                /// Wraps a bare profile as the success case of the union.
                /// </summary>
                public static explicit operator Net.Sylerex.Services.Bookkeeper.UserProfileService.OutRetrieve.UserProfile(Net.Sylerex.Services.Bookkeeper.UserProfile m)
                {
                    return new Net.Sylerex.Services.Bookkeeper.UserProfileService.OutRetrieve.UserProfile(m);
                }
            }

            /// <summary>
            /// Failure case of "retrieve"; it carries the shared failure type.
            /// </summary>
            public sealed class CommonFailure : Net.Sylerex.Services.Bookkeeper.UserProfileService.OutRetrieve
            {
                public CommonFailure(Net.Sylerex.Services.Shared.CommonFailure value) { Value = value; }
                public Net.Sylerex.Services.Shared.CommonFailure Value { get; private set; }

                public override void Visit(Net.Sylerex.Services.Bookkeeper.UserProfileService.OutRetrieve.IOutRetrieveVisitor visitor)
                {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Services.Shared.CommonFailure(Net.Sylerex.Services.Bookkeeper.UserProfileService.OutRetrieve.CommonFailure m)
                {
                    return m.Value;
                }

                public static explicit operator Net.Sylerex.Services.Bookkeeper.UserProfileService.OutRetrieve.CommonFailure(Net.Sylerex.Services.Shared.CommonFailure m)
                {
                    return new Net.Sylerex.Services.Bookkeeper.UserProfileService.OutRetrieve.CommonFailure(m);
                }
            }

            public abstract void Visit(IOutRetrieveVisitor visitor);
        }

        /// <summary>
        /// Encodes the union as an object with a single key, where the key names the case and the
        /// value is the payload, for example {"UserProfile": {...}}.
        /// </summary>
        public class OutRetrieve_JsonNetConverter : JsonNetConverter<Net.Sylerex.Services.Bookkeeper.UserProfileService.OutRetrieve>
        {
            public override void WriteJson(JsonWriter writer, Net.Sylerex.Services.Bookkeeper.UserProfileService.OutRetrieve al, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                // Cases are tested by runtime type, so the key written always matches the concrete
                // subclass.
                if (al is Net.Sylerex.Services.Bookkeeper.UserProfileService.OutRetrieve.UserProfile)
                {
                    writer.WritePropertyName("UserProfile");
                    var v = (al as Net.Sylerex.Services.Bookkeeper.UserProfileService.OutRetrieve.UserProfile).Value;
                    serializer.Serialize(writer, v);

                }
                else if (al is Net.Sylerex.Services.Bookkeeper.UserProfileService.OutRetrieve.CommonFailure)
                {
                    writer.WritePropertyName("CommonFailure");
                    var v = (al as Net.Sylerex.Services.Bookkeeper.UserProfileService.OutRetrieve.CommonFailure).Value;
                    serializer.Serialize(writer, v);

                }
                else
                {
                    // A null value fails both type tests and lands here, and the message then has
                    // nothing after the colon.
                    throw new Exception("Unknown OutRetrieve type: " + al);
                }
                writer.WriteEndObject();
            }

            public override Net.Sylerex.Services.Bookkeeper.UserProfileService.OutRetrieve ReadJson(JsonReader reader, System.Type objectType, Net.Sylerex.Services.Bookkeeper.UserProfileService.OutRetrieve existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                JObject jo = JObject.Load(reader);
                // Only the first property is read, and any later keys are ignored. An empty object
                // makes First() throw an InvalidOperationException.
                JProperty tp = jo.Properties().First();

                // For example, {"CommonFailure": {...}} deserializes the inner object as
                // Shared.CommonFailure and wraps it in OutRetrieve.CommonFailure.
                switch (tp.Name)
                {
                    case "UserProfile":
                    {
                        var o = tp.Value.ToObject<Net.Sylerex.Services.Bookkeeper.UserProfile>(serializer);
                        return new Net.Sylerex.Services.Bookkeeper.UserProfileService.OutRetrieve.UserProfile(o);

                    }
                    case "CommonFailure":
                    {
                        var o = tp.Value.ToObject<Net.Sylerex.Services.Shared.CommonFailure>(serializer);
                        return new Net.Sylerex.Services.Bookkeeper.UserProfileService.OutRetrieve.CommonFailure(o);

                    }
                    default:
                        throw new Exception("Unknown OutRetrieve type: " + tp.Name);
                }
            }
        }

        /// <summary>
        /// Request arguments for "mutate": a list of operations that is sent as one batch.
        /// </summary>
        [JsonConverter(typeof(InMutate_JsonNetConverter))]
        public class InMutate
        {
            /// <summary>
            /// The parameterless constructor starts with an empty list, so Ops is not null on a
            /// fresh instance.
            /// </summary>
            public InMutate() { Ops = new System.Collections.Generic.List<BookkeeperOperation>(); }
            public InMutate(System.Collections.Generic.List<BookkeeperOperation> ops)
            {
                Ops = ops;
            }

            public string GetPackageName() { return RTTI_PACKAGE; }
            public string GetClassName() { return RTTI_CLASSNAME; }
            public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
            
            public System.Collections.Generic.List<BookkeeperOperation> Ops { get; set; }

            public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper.UserProfileService";
            public static readonly string RTTI_CLASSNAME = "InMutate";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.UserProfileService.InMutate";
        }

        public class InMutate_JsonNetConverter : JsonNetConverter<Net.Sylerex.Services.Bookkeeper.UserProfileService.InMutate>
        {
            public override void WriteJson(JsonWriter writer, Net.Sylerex.Services.Bookkeeper.UserProfileService.InMutate v, JsonSerializer serializer)
            {
                writer.WriteStartObject();

                // The "ops" array is always written, and an empty list produces "ops": []. A null
                // Ops throws when the loop reaches it.
                writer.WritePropertyName("ops");
                writer.WriteStartArray();
                foreach (var e in v.Ops)
                {
                    serializer.Serialize(writer, e);
                }
                writer.WriteEndArray();

                writer.WriteEndObject();
            }

            public override Net.Sylerex.Services.Bookkeeper.UserProfileService.InMutate ReadJson(JsonReader reader, System.Type objectType, Net.Sylerex.Services.Bookkeeper.UserProfileService.InMutate existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                JObject jo = JObject.Load(reader);

                var _ops = new System.Collections.Generic.List<BookkeeperOperation>();
                // The "ops" key must be present. If it is missing, jo["ops"] is null and the
                // foreach throws a NullReferenceException.
                foreach (var je in jo["ops"])
                {
                    // Each element goes through the serializer, so the converter registered for
                    // BookkeeperOperation decides how it is read.
                    var e = je.ToObject<BookkeeperOperation>(serializer);
                    _ops.Add(e);
                }

                return new Net.Sylerex.Services.Bookkeeper.UserProfileService.InMutate(_ops);
            }
        }

        /// <summary>
        /// Result of "mutate", which is either a BatchOperationResponse or a CommonFailure. It is
        /// closed in the same way as OutRetrieve, through a private constructor.
        /// </summary>
        [JsonConverter(typeof(OutMutate_JsonNetConverter))]
        public abstract class OutMutate
        {
            private OutMutate() { }

            public interface IOutMutateVisitor
            {
                void Visit(Net.Sylerex.Services.Bookkeeper.UserProfileService.OutMutate.BatchOperationResponse visitor);
                void Visit(Net.Sylerex.Services.Bookkeeper.UserProfileService.OutMutate.CommonFailure visitor);
            }

            public sealed class BatchOperationResponse : Net.Sylerex.Services.Bookkeeper.UserProfileService.OutMutate
            {
                public BatchOperationResponse(Net.Sylerex.Services.Bookkeeper.BatchOperationResponse value) { Value = value; }
                public Net.Sylerex.Services.Bookkeeper.BatchOperationResponse Value { get; private set; }

                public override void Visit(Net.Sylerex.Services.Bookkeeper.UserProfileService.OutMutate.IOutMutateVisitor visitor)
                {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Services.Bookkeeper.BatchOperationResponse(Net.Sylerex.Services.Bookkeeper.UserProfileService.OutMutate.BatchOperationResponse m)
                {
                    return m.Value;
                }

                public static explicit operator Net.Sylerex.Services.Bookkeeper.UserProfileService.OutMutate.BatchOperationResponse(Net.Sylerex.Services.Bookkeeper.BatchOperationResponse m)
                {
                    return new Net.Sylerex.Services.Bookkeeper.UserProfileService.OutMutate.BatchOperationResponse(m);
                }
            }

            public sealed class CommonFailure : Net.Sylerex.Services.Bookkeeper.UserProfileService.OutMutate
            {
                public CommonFailure(Net.Sylerex.Services.Shared.CommonFailure value) { Value = value; }
                public Net.Sylerex.Services.Shared.CommonFailure Value { get; private set; }

                public override void Visit(Net.Sylerex.Services.Bookkeeper.UserProfileService.OutMutate.IOutMutateVisitor visitor)
                {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Services.Shared.CommonFailure(Net.Sylerex.Services.Bookkeeper.UserProfileService.OutMutate.CommonFailure m)
                {
                    return m.Value;
                }

                public static explicit operator Net.Sylerex.Services.Bookkeeper.UserProfileService.OutMutate.CommonFailure(Net.Sylerex.Services.Shared.CommonFailure m)
                {
                    return new Net.Sylerex.Services.Bookkeeper.UserProfileService.OutMutate.CommonFailure(m);
                }
            }

            public abstract void Visit(IOutMutateVisitor visitor);
        }

        public class OutMutate_JsonNetConverter : JsonNetConverter<Net.Sylerex.Services.Bookkeeper.UserProfileService.OutMutate>
        {
            public override void WriteJson(JsonWriter writer, Net.Sylerex.Services.Bookkeeper.UserProfileService.OutMutate al, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                // The encoding is the same single-key shape as OutRetrieve, with the key
                // "BatchOperationResponse" or "CommonFailure".
                if (al is Net.Sylerex.Services.Bookkeeper.UserProfileService.OutMutate.BatchOperationResponse)
                {
                    writer.WritePropertyName("BatchOperationResponse");
                    var v = (al as Net.Sylerex.Services.Bookkeeper.UserProfileService.OutMutate.BatchOperationResponse).Value;
                    serializer.Serialize(writer, v);

                }
                else if (al is Net.Sylerex.Services.Bookkeeper.UserProfileService.OutMutate.CommonFailure)
                {
                    writer.WritePropertyName("CommonFailure");
                    var v = (al as Net.Sylerex.Services.Bookkeeper.UserProfileService.OutMutate.CommonFailure).Value;
                    serializer.Serialize(writer, v);

                }
                else
                {
                    throw new Exception("Unknown OutMutate type: " + al);
                }
                writer.WriteEndObject();
            }

            public override Net.Sylerex.Services.Bookkeeper.UserProfileService.OutMutate ReadJson(JsonReader reader, System.Type objectType, Net.Sylerex.Services.Bookkeeper.UserProfileService.OutMutate existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                JObject jo = JObject.Load(reader);
                // As in OutRetrieve, only the first key selects the case, and an empty object
                // throws.
                JProperty tp = jo.Properties().First();

                switch (tp.Name)
                {
                    case "BatchOperationResponse":
                    {
                        var o = tp.Value.ToObject<Net.Sylerex.Services.Bookkeeper.BatchOperationResponse>(serializer);
                        return new Net.Sylerex.Services.Bookkeeper.UserProfileService.OutMutate.BatchOperationResponse(o);

                    }
                    case "CommonFailure":
                    {
                        var o = tp.Value.ToObject<Net.Sylerex.Services.Shared.CommonFailure>(serializer);
                        return new Net.Sylerex.Services.Bookkeeper.UserProfileService.OutMutate.CommonFailure(o);

                    }
                    default:
                        throw new Exception("Unknown OutMutate type: " + tp.Name);
                }
            }
        }
    }

    /// <summary>
    /// Typed client. C is the per-call context type that passes through the transport, and it must
    /// be a reference type so that null can serve as the default.
    /// </summary>
    public class UserProfileServiceClientGeneric<C> : Net.Sylerex.Services.Bookkeeper.IUserProfileServiceClient<C>
        where C : class, IClientTransportContext
    {
        public UserProfileServiceClientGeneric(IClientTransport<C> t)
        {
            Transport = t;
        }

        /// <summary>
        /// The transport can be replaced after construction through SetHTTPTransport, and later
        /// calls use the new one.
        /// </summary>
        public IClientTransport<C> Transport { get; private set; }

        /// <summary>
        /// Replaces the current transport: blocking selects the synchronous HTTP transport, and
        /// otherwise the asynchronous one is used. Endpoint, marshaller and timeout are passed
        /// through unchanged.
        /// </summary>
        public void SetHTTPTransport(string endpoint, IJsonMarshaller marshaller, bool blocking = false, int timeout = 60)
        {
            if (blocking) {
                Transport = new IRT.Transport.Client.SyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
            } else {
                Transport = new IRT.Transport.Client.AsyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
            }
        }

        /// <summary>
        /// Packs the three arguments into InRetrieve and returns at once. The outcome arrives
        /// through onSuccess or onFailure, and onAny is also handed to the transport callback.
        /// </summary>
        public void Retrieve(int? timezone, System.DateTime? testTime, Net.Sylerex.Services.Shared.OffsetLimit paymentsIterator, System.Action<Net.Sylerex.Services.Bookkeeper.UserProfileService.OutRetrieve> onSuccess, System.Action<System.Exception> onFailure, System.Action onAny = null, C ctx = null)
        {
            var in_ = new Net.Sylerex.Services.Bookkeeper.UserProfileService.InRetrieve(timezone, testTime, paymentsIterator);
            // "UserProfileService" and "retrieve" must equal the strings the dispatcher checks, or
            // the server rejects the call.
            Transport.Send<Net.Sylerex.Services.Bookkeeper.UserProfileService.InRetrieve, Net.Sylerex.Services.Bookkeeper.UserProfileService.OutRetrieve>("UserProfileService", "retrieve", in_, new IRT.Transport.Client.ClientTransportCallback<Net.Sylerex.Services.Bookkeeper.UserProfileService.OutRetrieve>(onSuccess, onFailure, onAny), ctx);
        }

        /// <summary>
        /// Same flow as Retrieve, but the operation list is wrapped in InMutate and sent as
        /// "mutate".
        /// </summary>
        public void Mutate(System.Collections.Generic.List<BookkeeperOperation> ops, System.Action<Net.Sylerex.Services.Bookkeeper.UserProfileService.OutMutate> onSuccess, System.Action<System.Exception> onFailure, System.Action onAny = null, C ctx = null)
        {
            var in_ = new Net.Sylerex.Services.Bookkeeper.UserProfileService.InMutate(ops);
            Transport.Send<Net.Sylerex.Services.Bookkeeper.UserProfileService.InMutate, Net.Sylerex.Services.Bookkeeper.UserProfileService.OutMutate>("UserProfileService", "mutate", in_, new IRT.Transport.Client.ClientTransportCallback<Net.Sylerex.Services.Bookkeeper.UserProfileService.OutMutate>(onSuccess, onFailure, onAny), ctx);
        }
    }

    /// <summary>
    /// Non-generic form that fixes the context type to IClientTransportContext itself.
    /// </summary>
    public class UserProfileServiceClient : UserProfileServiceClientGeneric<IClientTransportContext>
    {
        public UserProfileServiceClient(IClientTransport<IClientTransportContext> t) : base(t) { }
    }

    /// <summary>
    /// Routes raw requests of payload type D to a server implementation. The marshaller turns D
    /// into the input classes and turns the union results back into D.
    /// </summary>
    public class UserProfileServiceDispatcher<C, D> : IServiceDispatcher<C, D>
    {
        protected IMarshaller<D> marshaller;
        protected Net.Sylerex.Services.Bookkeeper.IUserProfileServiceServer<C> server;

        public UserProfileServiceDispatcher(IMarshaller<D> marshaller, Net.Sylerex.Services.Bookkeeper.IUserProfileServiceServer<C> server)
        {
            this.marshaller = marshaller;
            this.server = server;
        }

        public string GetSupportedService()
        {
            return "UserProfileService";
        }

        /// <summary>
        /// Returns the shared static array, which lists the same names that Dispatch handles.
        /// </summary>
        public string[] GetSupportedMethods()
        {
            return UserProfileServiceDispatcher<C, D>.methods;
        }

        /// <summary>
        /// Selects a branch by exact, case-sensitive method name, then unmarshals the input, calls
        /// the server, and marshals whatever the server returns.
        /// </summary>
        public D Dispatch(C ctx, string method, D data)
        {
            switch (method)
            {
                case "retrieve":
                {
                    var in_ = marshaller.Unmarshal<Net.Sylerex.Services.Bookkeeper.UserProfileService.InRetrieve>(data);
                    // The input object is unpacked into separate arguments, so the server method
                    // sees the fields rather than InRetrieve itself.
                    var out_ = server.Retrieve(ctx, in_.Timezone, in_.TestTime, in_.PaymentsIterator);
                    return marshaller.Marshal(out_);
                }
                case "mutate":
                {
                    var in_ = marshaller.Unmarshal<Net.Sylerex.Services.Bookkeeper.UserProfileService.InMutate>(data);
                    var out_ = server.Mutate(ctx, in_.Ops);
                    return marshaller.Marshal(out_);
                }
            }

            // Any name other than "retrieve" or "mutate" ends up here.
            throw new DispatcherException(string.Format("Method {0} is not supported by UserProfileServiceDispatcher.", method));
        }

        private static readonly string[] methods = { "retrieve", "mutate" };
    }

    /// <summary>
    /// Base class for a service implementation, which acts as its own dispatcher target: derive
    /// from it and override Retrieve and Mutate.
    /// </summary>
    public abstract class UserProfileServiceServer<C, D> : UserProfileServiceDispatcher<C, D>, Net.Sylerex.Services.Bookkeeper.IUserProfileServiceServer<C>
    {
        /// <summary>
        /// A constructor initializer cannot refer to this, so null is passed to the base
        /// constructor and the field is set to this right afterwards.
        /// </summary>
        public UserProfileServiceServer(IMarshaller<D> marshaller) : base(marshaller, null)
        {
            server = this;
        }

        public virtual Net.Sylerex.Services.Bookkeeper.UserProfileService.OutRetrieve Retrieve(C ctx,
            System.Nullable<System.Int32> timezone,
            System.Nullable<System.DateTime> testTime,
            Net.Sylerex.Services.Shared.OffsetLimit paymentsIterator)
        {
            // Returns null unless a subclass overrides it, and Dispatch then marshals that null.
            return null;
        }

        public virtual Net.Sylerex.Services.Bookkeeper.UserProfileService.OutMutate Mutate(C ctx,
            System.Collections.Generic.List<BookkeeperOperation> ops)
        {
            return null;
        }
    }
}
