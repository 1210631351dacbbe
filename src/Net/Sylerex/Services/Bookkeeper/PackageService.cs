/*
 * Defines the reply unions of the two PackageService calls and a client that sends those calls.
 * Each reply is a closed abstract class with one nested case per outcome. Its converter picks the
 * JSON key from the runtime case on write and picks the case from the key on read. The client
 * passes the service name, method name, a null body and a callback wrapping the caller's delegates
 * to the transport it holds. The reply type it expects is given as Send's second type argument.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;
using IRT.Transport.Client;

namespace Net.Sylerex.Services.Bookkeeper
{
    /// <summary>
    /// Messages of PackageService: both calls take no arguments and answer with a union of the
    /// app's packages (or their check) and CommonFailure.
    /// </summary>
    public static class PackageService
    {
        /// <summary>
        /// Reply of the retrieve call. It is exactly one of the two nested cases, told apart with
        /// is checks or a type switch.
        /// </summary>
        [JsonConverter(typeof(OutRetrieve_JsonNetConverter))]
        public abstract class OutRetrieve
        {
            /// <summary>
            /// The private constructor means only the nested classes can derive, so AppPackages and
            /// CommonFailure are the only possible cases.
            /// </summary>
            private OutRetrieve() {}

            public sealed class AppPackages : OutRetrieve
            {
                /// <summary>
                /// The case has the same name as the record it wraps, which is why the wrapped type
                /// is spelled with a global:: path.
                /// </summary>
                public AppPackages(global::Net.Sylerex.Services.Bookkeeper.AppPackages value) { Value = value; }
                public global::Net.Sylerex.Services.Bookkeeper.AppPackages Value { get; private set; }
            }

            public sealed class CommonFailure : OutRetrieve
            {
                public CommonFailure(global::Net.Sylerex.Services.Shared.CommonFailure value) { Value = value; }
                public global::Net.Sylerex.Services.Shared.CommonFailure Value { get; private set; }
            }
        }

        /// <summary>
        /// Writes a one-property object keyed by the case name, e.g. {"AppPackages": {...}}, and reads it back.
        /// </summary>
        public class OutRetrieve_JsonNetConverter : JsonNetConverter<OutRetrieve>
        {
            /// <summary>
            /// A null al matches neither is test and reaches the throw. So would any case added
            /// later without a branch here.
            /// </summary>
            public override void WriteJson(JsonWriter writer, OutRetrieve al, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                // Serialize writes the wrapped value with whatever converter its type has, so the
                // case-name key is the only wrapper added.
                if (al is OutRetrieve.AppPackages) { writer.WritePropertyName("AppPackages"); serializer.Serialize(writer, ((OutRetrieve.AppPackages)al).Value); }
                else if (al is OutRetrieve.CommonFailure) { writer.WritePropertyName("CommonFailure"); serializer.Serialize(writer, ((OutRetrieve.CommonFailure)al).Value); }
                else throw new Exception("Unknown OutRetrieve type: " + al);
                writer.WriteEndObject();
            }

            public override OutRetrieve ReadJson(JsonReader reader, Type objectType, OutRetrieve existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                // Only the first property decides the case. An empty object throws from First, and
                // extra properties are ignored.
                var property = JObject.Load(reader).Properties().First();
                switch (property.Name)
                {
                    // Passing serializer keeps the caller's settings and converters when the inner
                    // value is read.
                    case "AppPackages": return new OutRetrieve.AppPackages(property.Value.ToObject<global::Net.Sylerex.Services.Bookkeeper.AppPackages>(serializer));
                    case "CommonFailure": return new OutRetrieve.CommonFailure(property.Value.ToObject<global::Net.Sylerex.Services.Shared.CommonFailure>(serializer));
                    // Any key that does not match a case name exactly, including one that differs
                    // only in letter case, ends up here.
                    default: throw new Exception("Unknown OutRetrieve type: " + property.Name);
                }
            }
        }

        /// <summary>
        /// Reply of the check call, built the same way as OutRetrieve but with AppPackagesCheck in
        /// place of AppPackages.
        /// </summary>
        [JsonConverter(typeof(OutCheck_JsonNetConverter))]
        public abstract class OutCheck
        {
            private OutCheck() {}

            public sealed class AppPackagesCheck : OutCheck
            {
                public AppPackagesCheck(global::Net.Sylerex.Services.Bookkeeper.AppPackagesCheck value) { Value = value; }
                public global::Net.Sylerex.Services.Bookkeeper.AppPackagesCheck Value { get; private set; }
            }

            public sealed class CommonFailure : OutCheck
            {
                public CommonFailure(global::Net.Sylerex.Services.Shared.CommonFailure value) { Value = value; }
                public global::Net.Sylerex.Services.Shared.CommonFailure Value { get; private set; }
            }
        }

        /// <summary>
        /// Writes a one-property object keyed by the case name, e.g. {"AppPackagesCheck": {...}}, and reads it back.
        /// </summary>
        public class OutCheck_JsonNetConverter : JsonNetConverter<OutCheck>
        {
            public override void WriteJson(JsonWriter writer, OutCheck al, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                // The key strings here must match the case labels in ReadJson, otherwise a value
                // written by one side cannot be read back by the other.
                if (al is OutCheck.AppPackagesCheck) { writer.WritePropertyName("AppPackagesCheck"); serializer.Serialize(writer, ((OutCheck.AppPackagesCheck)al).Value); }
                else if (al is OutCheck.CommonFailure) { writer.WritePropertyName("CommonFailure"); serializer.Serialize(writer, ((OutCheck.CommonFailure)al).Value); }
                else throw new Exception("Unknown OutCheck type: " + al);
                writer.WriteEndObject();
            }

            public override OutCheck ReadJson(JsonReader reader, Type objectType, OutCheck existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                var property = JObject.Load(reader).Properties().First();
                switch (property.Name)
                {
                    // As in OutRetrieve, the inner value is read with the caller's serializer so
                    // that its converters and settings apply.
                    case "AppPackagesCheck": return new OutCheck.AppPackagesCheck(property.Value.ToObject<global::Net.Sylerex.Services.Bookkeeper.AppPackagesCheck>(serializer));
                    case "CommonFailure": return new OutCheck.CommonFailure(property.Value.ToObject<global::Net.Sylerex.Services.Shared.CommonFailure>(serializer));
                    default: throw new Exception("Unknown OutCheck type: " + property.Name);
                }
            }
        }
    }

    /// <summary>
    /// Sends each call through Transport under the service name "PackageService". No input record
    /// exists, so null is sent as the argument.
    /// </summary>
    public class PackageServiceClientGeneric<C> : IPackageServiceClient<C> where C : class, IClientTransportContext
    {
        /// <summary>
        /// The transport given here is used for every call until SetHTTPTransport replaces it.
        /// </summary>
        public PackageServiceClientGeneric(IClientTransport<C> t) { Transport = t; }

        public IClientTransport<C> Transport { get; private set; }

        public void SetHTTPTransport(string endpoint, IJsonMarshaller marshaller, bool blocking = false, int timeout = 60)
        {
            // Replaces the current transport outright. blocking selects SyncHttpTransportGeneric,
            // otherwise AsyncHttpTransportGeneric is used, and both get the same endpoint,
            // marshaller and timeout.
            if (blocking) Transport = new SyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
            else Transport = new AsyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
        }

        /// <summary>
        /// onSuccess receives an OutRetrieve, so it must handle the CommonFailure case as well as
        /// AppPackages. onFailure receives exceptions, and onAny and ctx may be left null.
        /// </summary>
        public void Retrieve(Action<PackageService.OutRetrieve> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null)
        {
            // The request type is object and the body is null because retrieve takes no arguments.
            Transport.Send<object, PackageService.OutRetrieve>("PackageService", "retrieve", null, new ClientTransportCallback<PackageService.OutRetrieve>(onSuccess, onFailure, onAny), ctx);
        }

        public void Check(Action<PackageService.OutCheck> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null)
        {
            // Same as Retrieve except for the method name "check" and the OutCheck reply type.
            Transport.Send<object, PackageService.OutCheck>("PackageService", "check", null, new ClientTransportCallback<PackageService.OutCheck>(onSuccess, onFailure, onAny), ctx);
        }
    }

    /// <summary>
    /// Fixes the context type to the plain IClientTransportContext, for callers that need no custom
    /// context.
    /// </summary>
    public class PackageServiceClient : PackageServiceClientGeneric<IClientTransportContext>
    {
        public PackageServiceClient(IClientTransport<IClientTransportContext> t) : base(t) {}
    }
}
