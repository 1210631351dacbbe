/*
 * Defines the wire contract, the client and the server dispatch for a subscription service with
 * two methods, retrieve and collect. Each method has an input class whose converter writes
 * optional fields only when they are set. Each also has an output class that is a closed union of
 * result cases, written as a JSON object with one property named after the case. The client packs
 * its arguments into an input object and sends it over a transport under the service and method
 * names. The dispatcher matches those same names, unmarshals the input, calls the server and
 * marshals its result.
 */
using System;
using System.Globalization;
using System.Linq;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using IRT;
using IRT.Marshaller;
using IRT.Transport;
using IRT.Transport.Client;

namespace Net.Sylerex.Services.Bookkeeper
{
    /// <summary>
    /// This class is only a container for the nested request and result types and holds no state.
    /// </summary>
    public static class SubscriptionService {

// >>> RetrieveInClass
      [JsonConverterAttribute(typeof(InRetrieve_JsonNetConverter))]
      public class InRetrieve
      {
          /// <summary>
          /// The package constant includes the enclosing service name, so the full class name is
          /// this package plus the class name, joined by a dot.
          /// </summary>
          public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper.SubscriptionService";
          public static readonly string RTTI_CLASSNAME = "InRetrieve";
          public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.SubscriptionService.InRetrieve";
          public InRetrieve() {}
          public string GetPackageName() { return RTTI_PACKAGE; }
          public string GetClassName() { return RTTI_CLASSNAME; }
          public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
          /// <summary>
          /// Both fields are nullable, and a null field is left out when the converter writes the
          /// JSON.
          /// </summary>
          public InRetrieve(Int32? timezone, DateTime? testTime) :
              base() { this.Timezone = timezone; this.TestTime = testTime; }
          public Int32? Timezone { get; set; }
          public DateTime? TestTime { get; set; }
      }

      public class InRetrieve_JsonNetConverter : JsonNetConverter<InRetrieve>
      {
        public InRetrieve_JsonNetConverter() : base() {}

        public override void WriteJson(JsonWriter writer, InRetrieve v, JsonSerializer serializer) {
writer.WriteStartObject();
// Null fields are skipped rather than written as JSON null. The reader below treats a missing key
// and an explicit JSON null the same way.
if (v.Timezone != null) {
writer.WritePropertyName("timezone");
writer.WriteValue(v.Timezone);
}
if (v.TestTime != null) {
writer.WritePropertyName("testTime");
// This uses the same Kind-based format choice as the Subscription converter: UTC values use
// TsuDefault, and all other values use TszDefault.
writer.WriteValue(
v.TestTime.Value.ToString(v.TestTime.Value.Kind == DateTimeKind.Utc ? JsonNetTimeFormats.TsuDefault : JsonNetTimeFormats.TszDefault));
}
writer.WriteEndObject();

        }

        public override InRetrieve ReadJson(JsonReader reader, Type objectType, InRetrieve existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
var jsonRoot = JObject.Load(reader);
Int32? Timezone;
{
Int32? x2 = null;
// A key that is missing and a key holding JSON null both read back as a null field.
if (jsonRoot["timezone"] != null && jsonRoot["timezone"].Type != JTokenType.Null) {
x2 = (Int32?)jsonRoot["timezone"];
}
Timezone = x2;
}
DateTime? TestTime;
{
DateTime? x2 = null;
if (jsonRoot["testTime"] != null && jsonRoot["testTime"].Type != JTokenType.Null) {
// A test time that is present is parsed with the Tsz format under the invariant culture, and text
// that doesn't match throws FormatException.
x2 = (DateTime?)DateTime.ParseExact((string)jsonRoot["testTime"], JsonNetTimeFormats.Tsz, CultureInfo.InvariantCulture);
}
TestTime = x2;
}
return new InRetrieve(Timezone, TestTime);

        }
      }


// <<< RetrieveInClass

// >>> RetrieveOutClass
      [JsonConverterAttribute(typeof(OutRetrieve_JsonNetConverter))]
      public abstract class OutRetrieve
      {
        /// <summary>
        /// This is double dispatch: each case calls the visitor overload for its own type, so a
        /// visitor can handle every result without type tests or casts.
        /// </summary>
        public abstract void Visit(IOutRetrieveVisitor visitor);

        /// <summary>
        /// Wraps the namespace-level type of the same name. The two explicit operators convert
        /// between the wrapper and the wrapped value in either direction.
        /// </summary>
        public sealed class UserSubsAndDeliveries : OutRetrieve
        {
            public UserSubsAndDeliveries(Net.Sylerex.Services.Bookkeeper.UserSubsAndDeliveries value) : base() { this.Value = value; }
            public Net.Sylerex.Services.Bookkeeper.UserSubsAndDeliveries Value { get; private set; }
            public override void Visit(IOutRetrieveVisitor visitor)    { visitor.Visit(this); }
            public static explicit operator Net.Sylerex.Services.Bookkeeper.UserSubsAndDeliveries(UserSubsAndDeliveries m) { return m.Value; }
            public static explicit operator UserSubsAndDeliveries(Net.Sylerex.Services.Bookkeeper.UserSubsAndDeliveries m) { return new UserSubsAndDeliveries(m); }
    }

        public sealed class CommonFailure : OutRetrieve
        {
            public CommonFailure(Net.Sylerex.Services.Shared.CommonFailure value) : base() { this.Value = value; }
            public Net.Sylerex.Services.Shared.CommonFailure Value { get; private set; }
            public override void Visit(IOutRetrieveVisitor visitor)    { visitor.Visit(this); }
            public static explicit operator Net.Sylerex.Services.Shared.CommonFailure(CommonFailure m) { return m.Value; }
            public static explicit operator CommonFailure(Net.Sylerex.Services.Shared.CommonFailure m) { return new CommonFailure(m); }
    }

        /// <summary>
        /// The constructor is private, so only the nested case classes can derive. That keeps the
        /// set of cases closed at the two declared here, and both converter methods handle exactly
        /// those two.
        /// </summary>
        private OutRetrieve() { }
        public interface IOutRetrieveVisitor
        {
            void Visit(UserSubsAndDeliveries visitor);
            void Visit(CommonFailure visitor);
        }
    }

      public class OutRetrieve_JsonNetConverter : JsonNetConverter<OutRetrieve>
      {
        public OutRetrieve_JsonNetConverter() : base() {}

        public override void WriteJson(JsonWriter writer, OutRetrieve al, JsonSerializer serializer) {
writer.WriteStartObject();
// The result is written as an object with a single property. Its name is the case name and its
// value is the wrapped payload, e.g. {"CommonFailure": {...}}. Any value that matches neither case
// reaches the final branch and throws.
if (al is OutRetrieve.UserSubsAndDeliveries) {
writer.WritePropertyName("UserSubsAndDeliveries");
var m = (al as OutRetrieve.UserSubsAndDeliveries).Value;
serializer.Serialize(writer, m);
} else if (al is OutRetrieve.CommonFailure) {
writer.WritePropertyName("CommonFailure");
var m = (al as OutRetrieve.CommonFailure).Value;
serializer.Serialize(writer, m);
} else {
throw new Exception("Unknown OutRetrieve type: " + al);
}
writer.WriteEndObject();

        }

        public override OutRetrieve ReadJson(JsonReader reader, Type objectType, OutRetrieve existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
var jsonRoot = JObject.Load(reader);
// Only the first property is read, so any further properties are ignored, and an empty object
// makes First() throw InvalidOperationException. The property name selects the case and must match
// the names WriteJson writes.
var p = jsonRoot.Properties().First();
switch (p.Name)
{
case "UserSubsAndDeliveries":
{
// The unqualified UserSubsAndDeliveries resolves to the namespace-level payload type, not to the
// nested case. That happens because this converter sits outside OutRetrieve. The payload is
// deserialized first and then wrapped in the case.
var v = serializer.Deserialize<UserSubsAndDeliveries>(p.Value.CreateReader());
return new OutRetrieve.UserSubsAndDeliveries(v);
}
case "CommonFailure":
{
var v = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonFailure>(p.Value.CreateReader());
return new OutRetrieve.CommonFailure(v);
}
// A property name that matches no case throws, and the unknown name is included in the message.
default: throw new Exception("Unknown OutRetrieve type: " + p.Name);
 }

        }
      }


// <<< RetrieveOutClass



// >>> CollectInClass
      [JsonConverterAttribute(typeof(InCollect_JsonNetConverter))]
      public class InCollect
      {
          public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper.SubscriptionService";
          public static readonly string RTTI_CLASSNAME = "InCollect";
          public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.SubscriptionService.InCollect";
          public InCollect() {}
          public string GetPackageName() { return RTTI_PACKAGE; }
          public string GetClassName() { return RTTI_CLASSNAME; }
          public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
          /// <summary>
          /// Package is required. The target bucket, timezone and test time may be null, and in
          /// that case they are omitted from the JSON.
          /// </summary>
          public InCollect(PackageID package, BucketID targetBucket, Int32? timezone, DateTime? testTime) :
              base() { this.Package = package; this.TargetBucket = targetBucket; this.Timezone = timezone; this.TestTime = testTime; }
          public PackageID Package { get; set; }
          public BucketID TargetBucket { get; set; }
          public Int32? Timezone { get; set; }
          public DateTime? TestTime { get; set; }
      }

      public class InCollect_JsonNetConverter : JsonNetConverter<InCollect>
      {
        public InCollect_JsonNetConverter() : base() {}

        public override void WriteJson(JsonWriter writer, InCollect v, JsonSerializer serializer) {
writer.WriteStartObject();
writer.WritePropertyName("package");
// Package is written without a null check, so a null Package throws NullReferenceException at the
// ToString call.
writer.WriteValue(v.Package.ToString());
if (v.TargetBucket != null) {
writer.WritePropertyName("targetBucket");
writer.WriteValue(v.TargetBucket.ToString());
}
if (v.Timezone != null) {
writer.WritePropertyName("timezone");
writer.WriteValue(v.Timezone);
}
if (v.TestTime != null) {
writer.WritePropertyName("testTime");
writer.WriteValue(
v.TestTime.Value.ToString(v.TestTime.Value.Kind == DateTimeKind.Utc ? JsonNetTimeFormats.TsuDefault : JsonNetTimeFormats.TszDefault));
}
writer.WriteEndObject();

        }

        public override InCollect ReadJson(JsonReader reader, Type objectType, InCollect existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
var jsonRoot = JObject.Load(reader);
BucketID TargetBucket;
{
BucketID x2 = null;
// An optional field reads as null when its key is missing or holds JSON null. Otherwise
// BucketID.From parses the string that WriteJson produced through ToString.
if (jsonRoot["targetBucket"] != null && jsonRoot["targetBucket"].Type != JTokenType.Null) {
x2 = BucketID.From((string)jsonRoot["targetBucket"]);
}
TargetBucket = x2;
}
Int32? Timezone;
{
Int32? x2 = null;
if (jsonRoot["timezone"] != null && jsonRoot["timezone"].Type != JTokenType.Null) {
x2 = (Int32?)jsonRoot["timezone"];
}
Timezone = x2;
}
DateTime? TestTime;
{
DateTime? x2 = null;
if (jsonRoot["testTime"] != null && jsonRoot["testTime"].Type != JTokenType.Null) {
x2 = (DateTime?)DateTime.ParseExact((string)jsonRoot["testTime"], JsonNetTimeFormats.Tsz, CultureInfo.InvariantCulture);
}
TestTime = x2;
}
return new InCollect(
PackageID.From((string)jsonRoot["package"]),
TargetBucket,
Timezone,
TestTime
);

        }
      }
// <<< CollectInClass

// >>> CollectOutClass
      [JsonConverterAttribute(typeof(OutCollect_JsonNetConverter))]
      public abstract class OutCollect
      {
        /// <summary>
        /// Each case forwards to the matching visitor overload, so a new case also needs a new
        /// method on IOutCollectVisitor.
        /// </summary>
        public abstract void Visit(IOutCollectVisitor visitor);

        public sealed class UserInventory : OutCollect
        {
            public UserInventory(Net.Sylerex.Services.Bookkeeper.UserInventory value) : base() { this.Value = value; }
            public Net.Sylerex.Services.Bookkeeper.UserInventory Value { get; private set; }
            public override void Visit(IOutCollectVisitor visitor)    { visitor.Visit(this); }
            public static explicit operator Net.Sylerex.Services.Bookkeeper.UserInventory(UserInventory m) { return m.Value; }
            public static explicit operator UserInventory(Net.Sylerex.Services.Bookkeeper.UserInventory m) { return new UserInventory(m); }
    }

        /// <summary>
        /// Despite its name this is a result case, not something that is thrown. It wraps the
        /// bookkeeper payload type and travels as ordinary data.
        /// </summary>
        public sealed class PackageNotFoundException : OutCollect
        {
            public PackageNotFoundException(Net.Sylerex.Services.Bookkeeper.PackageNotFoundException value) : base() { this.Value = value; }
            public Net.Sylerex.Services.Bookkeeper.PackageNotFoundException Value { get; private set; }
            public override void Visit(IOutCollectVisitor visitor)    { visitor.Visit(this); }
            public static explicit operator Net.Sylerex.Services.Bookkeeper.PackageNotFoundException(PackageNotFoundException m) { return m.Value; }
            public static explicit operator PackageNotFoundException(Net.Sylerex.Services.Bookkeeper.PackageNotFoundException m) { return new PackageNotFoundException(m); }
    }

        public sealed class CollectNotAvailableFailure : OutCollect
        {
            public CollectNotAvailableFailure(Net.Sylerex.Services.Bookkeeper.CollectNotAvailableFailure value) : base() { this.Value = value; }
            public Net.Sylerex.Services.Bookkeeper.CollectNotAvailableFailure Value { get; private set; }
            public override void Visit(IOutCollectVisitor visitor)    { visitor.Visit(this); }
            public static explicit operator Net.Sylerex.Services.Bookkeeper.CollectNotAvailableFailure(CollectNotAvailableFailure m) { return m.Value; }
            public static explicit operator CollectNotAvailableFailure(Net.Sylerex.Services.Bookkeeper.CollectNotAvailableFailure m) { return new CollectNotAvailableFailure(m); }
    }

        public sealed class CommonFailure : OutCollect
        {
            public CommonFailure(Net.Sylerex.Services.Shared.CommonFailure value) : base() { this.Value = value; }
            public Net.Sylerex.Services.Shared.CommonFailure Value { get; private set; }
            public override void Visit(IOutCollectVisitor visitor)    { visitor.Visit(this); }
            public static explicit operator Net.Sylerex.Services.Shared.CommonFailure(CommonFailure m) { return m.Value; }
            public static explicit operator CommonFailure(Net.Sylerex.Services.Shared.CommonFailure m) { return new CommonFailure(m); }
    }

        public sealed class UnknownItemsFailure : OutCollect
        {
            public UnknownItemsFailure(Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure value) : base() { this.Value = value; }
            public Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure Value { get; private set; }
            public override void Visit(IOutCollectVisitor visitor)    { visitor.Visit(this); }
            public static explicit operator Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure(UnknownItemsFailure m) { return m.Value; }
            public static explicit operator UnknownItemsFailure(Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure m) { return new UnknownItemsFailure(m); }
    }

        /// <summary>
        /// The private constructor limits the union to the five nested cases. Each of them has a
        /// branch in WriteJson and a label in ReadJson.
        /// </summary>
        private OutCollect() { }
        public interface IOutCollectVisitor
        {
            void Visit(UserInventory visitor);
            void Visit(PackageNotFoundException visitor);
            void Visit(CollectNotAvailableFailure visitor);
            void Visit(CommonFailure visitor);
            void Visit(UnknownItemsFailure visitor);
        }
    }

      public class OutCollect_JsonNetConverter : JsonNetConverter<OutCollect>
      {
        public OutCollect_JsonNetConverter() : base() {}

        public override void WriteJson(JsonWriter writer, OutCollect al, JsonSerializer serializer) {
writer.WriteStartObject();
// Each case maps to a property named after it. These names must match the switch labels in
// ReadJson for a value to survive the trip through JSON.
if (al is OutCollect.UserInventory) {
writer.WritePropertyName("UserInventory");
var m = (al as OutCollect.UserInventory).Value;
serializer.Serialize(writer, m);
} else if (al is OutCollect.PackageNotFoundException) {
writer.WritePropertyName("PackageNotFoundException");
var m = (al as OutCollect.PackageNotFoundException).Value;
serializer.Serialize(writer, m);
} else if (al is OutCollect.CollectNotAvailableFailure) {
writer.WritePropertyName("CollectNotAvailableFailure");
var m = (al as OutCollect.CollectNotAvailableFailure).Value;
serializer.Serialize(writer, m);
} else if (al is OutCollect.CommonFailure) {
writer.WritePropertyName("CommonFailure");
var m = (al as OutCollect.CommonFailure).Value;
serializer.Serialize(writer, m);
} else if (al is OutCollect.UnknownItemsFailure) {
writer.WritePropertyName("UnknownItemsFailure");
var m = (al as OutCollect.UnknownItemsFailure).Value;
serializer.Serialize(writer, m);
} else {
throw new Exception("Unknown OutCollect type: " + al);
}
writer.WriteEndObject();

        }

        public override OutCollect ReadJson(JsonReader reader, Type objectType, OutCollect existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
var jsonRoot = JObject.Load(reader);
// As in the OutRetrieve reader, only the first property decides the case, and an empty object
// throws InvalidOperationException.
var p = jsonRoot.Properties().First();
switch (p.Name)
{
case "UserInventory":
{
var v = serializer.Deserialize<UserInventory>(p.Value.CreateReader());
return new OutCollect.UserInventory(v);
}
case "PackageNotFoundException":
{
// Unqualified payload type names here resolve to the namespace-level types, and the case
// constructors accept only those types.
var v = serializer.Deserialize<PackageNotFoundException>(p.Value.CreateReader());
return new OutCollect.PackageNotFoundException(v);
}
case "CollectNotAvailableFailure":
{
var v = serializer.Deserialize<CollectNotAvailableFailure>(p.Value.CreateReader());
return new OutCollect.CollectNotAvailableFailure(v);
}
case "CommonFailure":
{
var v = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonFailure>(p.Value.CreateReader());
return new OutCollect.CommonFailure(v);
}
case "UnknownItemsFailure":
{
var v = serializer.Deserialize<UnknownItemsFailure>(p.Value.CreateReader());
return new OutCollect.UnknownItemsFailure(v);
}
default: throw new Exception("Unknown OutCollect type: " + p.Name);
 }

        }
      }


// <<< CollectOutClass

    } // end of static class SubscriptionService
} // end of namespace net.sylerex.services.bookkeeper

namespace Net.Sylerex.Services.Bookkeeper
{
      /// <summary>
      /// Client for the service, generic over the transport context type C. Each call returns
      /// immediately, and its outcome reaches the caller only through the callbacks handed to the
      /// transport.
      /// </summary>
      public class SubscriptionServiceClientGeneric<C> : ISubscriptionServiceClient<C>
      where C : class,IClientTransportContext
      {
        public SubscriptionServiceClientGeneric(IClientTransport<C> t) : base() {
          Transport = t;
        }

        /// <summary>
        /// SetHTTPTransport can replace this after construction, and each call reads the current
        /// value at the moment it sends.
        /// </summary>
        public IClientTransport<C> Transport { get; private set; }

        /// <summary>
        /// Update client transport to use http with the provided endpoint
        /// </summary>
        public void SetHTTPTransport(string endpoint, IJsonMarshaller marshaller, bool blocking = false, int timeout = 60) {
          // blocking selects the synchronous HTTP transport and otherwise the asynchronous one.
          // Both receive the same endpoint, marshaller and timeout.
          if (blocking) {
            Transport = new SyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
          } else {
            Transport = new AsyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
          }
        }

        
        public void Retrieve(int? timezone, DateTime? testTime, Action<SubscriptionService.OutRetrieve> onSuccess,
            Action<Exception> onFailure, Action onAny = null, C ctx = null)
        {
// The arguments are copied into InRetrieve in constructor order, and null arguments stay null in
// the request.
SubscriptionService.InRetrieve inv = new SubscriptionService.InRetrieve(timezone, testTime);

          // The method name must match a case label in SubscriptionServiceDispatcher.Dispatch,
          // because an unknown name throws DispatcherException there. The service name matches the
          // dispatcher's GetSupportedService. onAny and ctx are passed through and may be null.
          Transport.Send<SubscriptionService.InRetrieve,SubscriptionService.OutRetrieve>(
"SubscriptionService", "retrieve", inv,
new ClientTransportCallback<SubscriptionService.OutRetrieve>(onSuccess, onFailure, onAny), ctx);
        }

        
        public void Collect(PackageID package, BucketID targetBucket, int? timezone, DateTime? testTime, Action<SubscriptionService.OutCollect> onSuccess,
            Action<Exception> onFailure, Action onAny = null, C ctx = null)
        {
// The request carries the package, optional bucket, timezone and test time, in the order the
// InCollect constructor takes them.
SubscriptionService.InCollect inv = new SubscriptionService.InCollect(package, targetBucket, timezone, testTime);

          // This uses the same routing contract as Retrieve, under the method name "collect".
          Transport.Send<SubscriptionService.InCollect,SubscriptionService.OutCollect>(
"SubscriptionService", "collect", inv,
new ClientTransportCallback<SubscriptionService.OutCollect>(onSuccess, onFailure, onAny), ctx);
        }
      }

      /// <summary>
      /// Fixes the context type to the base IClientTransportContext interface, for callers that
      /// need no custom context.
      /// </summary>
      public class SubscriptionServiceClient : SubscriptionServiceClientGeneric<IClientTransportContext>
      {
        public SubscriptionServiceClient(IClientTransport<IClientTransportContext> t) : base(t) { }
      }

      /// <summary>
      /// Server side of the service. C is the call context passed through to the server, and D is
      /// the marshalled data form, so the dispatcher does not depend on any particular encoding.
      /// </summary>
      public class SubscriptionServiceDispatcher<C, D> : IServiceDispatcher<C, D>
      {
        protected IMarshaller<D> marshaller;
        protected ISubscriptionServiceServer<C> server;
        public SubscriptionServiceDispatcher(IMarshaller<D> marshaller, ISubscriptionServiceServer<C> server) {
          this.marshaller = marshaller;
          this.server = server;
        }
        
        public string GetSupportedService() { return "SubscriptionService"; }
        /// <summary>
        /// This list and the case labels in Dispatch must name the same methods, so adding a method
        /// means adding it in both places.
        /// </summary>
        private static readonly string[] methods = { "retrieve", "collect" };
        public string[] GetSupportedMethods() { return methods; }

        public D Dispatch(C ctx, string method, D data)
        {
          switch (method) {

              case "retrieve": {
                // The input is unmarshalled into InRetrieve, and its fields are passed to the
                // server together with the context. The server's OutRetrieve result is then
                // marshalled back as the reply.
                var inv = marshaller.Unmarshal<SubscriptionService.InRetrieve>(data);
            return marshaller.Marshal<SubscriptionService.OutRetrieve>(server.Retrieve(ctx
, inv.Timezone, inv.TestTime
            ));
          }

              case "collect": {
                // There is no catch here, so an exception from Unmarshal, the server or Marshal
                // propagates out of Dispatch unchanged.
                var inv = marshaller.Unmarshal<SubscriptionService.InCollect>(data);
            return marshaller.Marshal<SubscriptionService.OutCollect>(server.Collect(ctx
, inv.Package, inv.TargetBucket, inv.Timezone, inv.TestTime
            ));
            }

            default:
              // Any method name outside the list above throws, and the name is included in the
              // message.
              throw new DispatcherException(String.Format("Method {0} is not supported by SubscriptionServiceDispatcher.", method));
          }
        } // end of Dispatch
      }
} // end of namespace net.sylerex.services.bookkeeper
