/*
 * Defines the request and response shapes of two remote calls, connect and retrieveMessages, and
 * the code that carries them over JSON between a client and a server. Each request is a plain
 * class holding a token. Each response is a closed two-case union with a visitor, and each has its
 * own converter that writes it as a single-property object named after the case. The client builds
 * a request and hands it to its transport under a service name and a method name. On the server,
 * the dispatcher matches those same names, unmarshals the request, calls the server's method and
 * marshals the returned union, so the strings must agree on both sides.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using IRT;
using IRT.Transport.Client;

namespace Net.Sylerex.Services.Rush {
  /// <summary>
  /// Groups the message types: each In class is what the client sends, and each Out class is what
  /// the server returns.
  /// </summary>
  public static class RoomPrivateService {
    // INPUT:
    [Newtonsoft.Json.JsonConverter(typeof(InConnect_JsonNetConverter))]
    public class InConnect {
      /// <summary>
      /// The full name is the package, a dot, then the class name:
      /// "net.sylerex.services.rush.RoomPrivateService" + "." + "InConnect".
      /// </summary>
      public static readonly string RTTI_PACKAGE = "net.sylerex.services.rush.RoomPrivateService";
      public static readonly string RTTI_CLASSNAME = "InConnect";
      public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.rush.RoomPrivateService.InConnect";

      public InConnect() {
      }

      public InConnect(string token) {
        Token = token;
      }

      /// <summary>
      /// These instance accessors return the static RTTI strings, so code holding an object can
      /// read its type name without knowing its class.
      /// </summary>
      public string GetPackageName() {
        return RTTI_PACKAGE;
      }

      public string GetClassName() {
        return RTTI_CLASSNAME;
      }

      public string GetFullClassName() {
        return RTTI_FULLCLASSNAME;
      }

      /// <summary>
      /// The converter below writes this under the lowercase key "token", so the JSON key, not this
      /// property name, fixes the wire format.
      /// </summary>
      public string Token { get; set; }
    }
    /// <summary>
    /// Writes an InConnect as {"token": ...} and reads it back from the same shape.
    /// </summary>
    public class InConnect_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InConnect> {
      public override void WriteJson(Newtonsoft.Json.JsonWriter writer, InConnect v, Newtonsoft.Json.JsonSerializer serializer) {
        writer.WriteStartObject();
        writer.WritePropertyName("token");
        writer.WriteValue(v.Token);
        writer.WriteEndObject();
      }

      public override InConnect ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, InConnect existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
        var obj = Newtonsoft.Json.Linq.JObject.Load(reader);
        // Only the token key is read, and any other keys in the object are ignored.
        var str1 = obj["token"].Value<string>();
        var v = new InConnect(str1);
        return v;
      }
    }

    // OUTPUT:
    [Newtonsoft.Json.JsonConverter(typeof(OutConnect_JsonNetConverter))]
    public abstract class OutConnect {
      /// <summary>
      /// Double dispatch: each case calls the visitor overload for its own type, so a visitor
      /// handles success and failure without type tests.
      /// </summary>
      public abstract void Visit(IOutConnectVisitor visitor);

      /// <summary>
      /// Private, so only the nested case classes can derive from OutConnect, which keeps the union
      /// closed at these two cases; the converter's final else branch relies on this.
      /// </summary>
      private OutConnect() {
      }

      public interface IOutConnectVisitor {
        void Visit(CommonSuccess visitor);

        void Visit(CommonFailure visitor);
      }

      /// <summary>
      /// Wraps the shared success value as one case of the union.
      /// </summary>
      public sealed class CommonSuccess : OutConnect {
        public CommonSuccess(Net.Sylerex.Services.Shared.CommonSuccess value) {
          Value = value;
        }

        public Net.Sylerex.Services.Shared.CommonSuccess Value { get; private set; }
        public override void Visit(IOutConnectVisitor visitor) {
          visitor.Visit(this);
        }

        /// <summary>
        /// The explicit casts convert between wrapper and shared value in both directions:
        /// (OutConnect.CommonSuccess)s wraps s, and casting back returns that same Value.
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
      /// The failure case mirrors CommonSuccess but wraps the shared failure value.
      /// </summary>
      public sealed class CommonFailure : OutConnect {
        public CommonFailure(Net.Sylerex.Services.Shared.CommonFailure value) {
          Value = value;
        }

        public Net.Sylerex.Services.Shared.CommonFailure Value { get; private set; }
        public override void Visit(IOutConnectVisitor visitor) {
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
    }
    /// <summary>
    /// Encodes the union as an object whose single property names the case, so a success becomes
    /// {"CommonSuccess": &lt;serialized value&gt;}; ReadJson reverses this.
    /// </summary>
    public class OutConnect_JsonNetConverter : IRT.Marshaller.JsonNetConverter<OutConnect> {
      public override void WriteJson(Newtonsoft.Json.JsonWriter writer, OutConnect al, Newtonsoft.Json.JsonSerializer serializer) {
        writer.WriteStartObject();
        // Because no other subclass can exist, the final else is reached only when al is null.
        if (al is OutConnect.CommonSuccess) {
          writer.WritePropertyName("CommonSuccess");
          var v = (al as OutConnect.CommonSuccess).Value;
          // The inner value goes through the serializer rather than being written by hand.
          serializer.Serialize(writer, v);
        }
        else if (al is OutConnect.CommonFailure) {
          writer.WritePropertyName("CommonFailure");
          var v = (al as OutConnect.CommonFailure).Value;
          serializer.Serialize(writer, v);
        }
        else {
          throw new Exception("Unknown OutConnect type: " + al);
        }
        writer.WriteEndObject();
      }

      public override OutConnect ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, OutConnect existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
        var obj = Newtonsoft.Json.Linq.JObject.Load(reader);
        // Only the first property decides the case and later ones are ignored; an empty object
        // makes First() throw InvalidOperationException.
        var prop = obj.Properties().First();
        switch(prop.Name) {
          case "CommonSuccess": {
            var m = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonSuccess>(prop.Value.CreateReader());
            return new OutConnect.CommonSuccess(m);
          }
          case "CommonFailure": {
            var m = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonFailure>(prop.Value.CreateReader());
            return new OutConnect.CommonFailure(m);
          }
          // Any property name other than the two case names throws, so {"Other": {}} fails here.
          default: throw new Exception("Unknown OutConnect type: " + prop.Name);
        }
      }
    }

    // INPUT:
    [Newtonsoft.Json.JsonConverter(typeof(InRetrieveMessages_JsonNetConverter))]
    public class InRetrieveMessages {
      public static readonly string RTTI_PACKAGE = "net.sylerex.services.rush.RoomPrivateService";
      public static readonly string RTTI_CLASSNAME = "InRetrieveMessages";
      public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.rush.RoomPrivateService.InRetrieveMessages";

      public InRetrieveMessages() {
      }

      public InRetrieveMessages(string token, Net.Sylerex.Services.Shared.OffsetLimit messages) {
        Token = token;
        Messages = messages;
      }

      public string GetPackageName() {
        return RTTI_PACKAGE;
      }

      public string GetClassName() {
        return RTTI_CLASSNAME;
      }

      public string GetFullClassName() {
        return RTTI_FULLCLASSNAME;
      }

      public string Token { get; set; }
      /// <summary>
      /// Written under the key "messages", with its own encoding left to the serializer.
      /// </summary>
      public Net.Sylerex.Services.Shared.OffsetLimit Messages { get; set; }
    }
    /// <summary>
    /// Follows the same pattern as InConnect's converter with a second key, giving {"token": "...",
    /// "messages": {...}}.
    /// </summary>
    public class InRetrieveMessages_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InRetrieveMessages> {
      public override void WriteJson(Newtonsoft.Json.JsonWriter writer, InRetrieveMessages v, Newtonsoft.Json.JsonSerializer serializer) {
        writer.WriteStartObject();
        writer.WritePropertyName("token");
        writer.WriteValue(v.Token);
        writer.WritePropertyName("messages");
        serializer.Serialize(writer, v.Messages);
        writer.WriteEndObject();
      }

      public override InRetrieveMessages ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, InRetrieveMessages existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
        var obj = Newtonsoft.Json.Linq.JObject.Load(reader);
        // The order in which the two keys are read does not matter, because both are looked up by
        // name in the loaded JObject.
        var obj1 = serializer.Deserialize<Net.Sylerex.Services.Shared.OffsetLimit>(obj["messages"].CreateReader());
        var str1 = obj["token"].Value<string>();
        var v = new InRetrieveMessages(str1, obj1);
        return v;
      }
    }

    // OUTPUT:
    [Newtonsoft.Json.JsonConverter(typeof(OutRetrieveMessages_JsonNetConverter))]
    public abstract class OutRetrieveMessages {
      public abstract void Visit(IOutRetrieveMessagesVisitor visitor);

      private OutRetrieveMessages() {
      }

      /// <summary>
      /// Has one overload per case, so adding a case would need a new overload here and a new
      /// branch in both converter methods.
      /// </summary>
      public interface IOutRetrieveMessagesVisitor {
        void Visit(MessagesResponse visitor);

        void Visit(CommonFailure visitor);
      }

      /// <summary>
      /// This nested class has the same simple name as the type it wraps, so the wrapped value is
      /// written with its full namespace to tell the two apart.
      /// </summary>
      public sealed class MessagesResponse : OutRetrieveMessages {
        public MessagesResponse(Net.Sylerex.Services.Rush.MessagesResponse value) {
          Value = value;
        }

        public Net.Sylerex.Services.Rush.MessagesResponse Value { get; private set; }
        public override void Visit(IOutRetrieveMessagesVisitor visitor) {
          visitor.Visit(this);
        }

        public static explicit operator Net.Sylerex.Services.Rush.MessagesResponse(MessagesResponse m)
        {
            return m.Value;
        }

        public static explicit operator MessagesResponse(Net.Sylerex.Services.Rush.MessagesResponse m)
        {
            return new MessagesResponse(m);
        }
      }

      public sealed class CommonFailure : OutRetrieveMessages {
        public CommonFailure(Net.Sylerex.Services.Shared.CommonFailure value) {
          Value = value;
        }

        public Net.Sylerex.Services.Shared.CommonFailure Value { get; private set; }
        public override void Visit(IOutRetrieveMessagesVisitor visitor) {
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
    }
    /// <summary>
    /// Uses the same encoding as OutConnect's converter, with MessagesResponse as the success key.
    /// </summary>
    public class OutRetrieveMessages_JsonNetConverter : IRT.Marshaller.JsonNetConverter<OutRetrieveMessages> {
      public override void WriteJson(Newtonsoft.Json.JsonWriter writer, OutRetrieveMessages al, Newtonsoft.Json.JsonSerializer serializer) {
        writer.WriteStartObject();
        if (al is OutRetrieveMessages.MessagesResponse) {
          writer.WritePropertyName("MessagesResponse");
          var v = (al as OutRetrieveMessages.MessagesResponse).Value;
          serializer.Serialize(writer, v);
        }
        else if (al is OutRetrieveMessages.CommonFailure) {
          writer.WritePropertyName("CommonFailure");
          var v = (al as OutRetrieveMessages.CommonFailure).Value;
          serializer.Serialize(writer, v);
        }
        else {
          throw new Exception("Unknown OutRetrieveMessages type: " + al);
        }
        writer.WriteEndObject();
      }

      public override OutRetrieveMessages ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, OutRetrieveMessages existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
        var obj = Newtonsoft.Json.Linq.JObject.Load(reader);
        // As with OutConnect, the first property selects the case.
        var prop = obj.Properties().First();
        switch(prop.Name) {
          case "MessagesResponse": {
            var m = serializer.Deserialize<Net.Sylerex.Services.Rush.MessagesResponse>(prop.Value.CreateReader());
            return new OutRetrieveMessages.MessagesResponse(m);
          }
          case "CommonFailure": {
            var m = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonFailure>(prop.Value.CreateReader());
            return new OutRetrieveMessages.CommonFailure(m);
          }
          default: throw new Exception("Unknown OutRetrieveMessages type: " + prop.Name);
        }
      }
    }
  }

  /// <summary>
  /// The client is generic over a transport context type C, which must be a reference type so the
  /// ctx arguments can default to null.
  /// </summary>
  public class RoomPrivateServiceClientGeneric<C>: IRoomPrivateServiceClient<C> where C : class, IClientTransportContext {
    // Implementations:
    public RoomPrivateServiceClientGeneric(IClientTransport<C> t) {
      Transport = t;
    }

    /// <summary>
    /// SetHTTPTransport can replace this, and later calls use whichever transport was set last.
    /// </summary>
    public IClientTransport<C> Transport { get; private set; }

    /// <summary>
    /// blocking selects the synchronous HTTP transport and otherwise the asynchronous one;
    /// endpoint, marshaller and timeout are passed unchanged to either.
    /// </summary>
    public void SetHTTPTransport(string endpoint, IRT.Marshaller.IJsonMarshaller marshaller, bool blocking = false, int timeout = 60) {
      if(blocking) {
        Transport = new SyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
      } else {
        Transport = new AsyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
      }
    }
    /// <summary>
    /// Wraps the token in InConnect and sends it under the names the dispatcher matches; the result
    /// or error reaches the caller only through onSuccess, onFailure and onAny, not through a
    /// return value.
    /// </summary>
    public void Connect(string token, Action<RoomPrivateService.OutConnect> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null) {
      var m = new RoomPrivateService.InConnect(token);
      Transport.Send("RoomPrivateService", "connect", m, new ClientTransportCallback<RoomPrivateService.OutConnect>(onSuccess, onFailure, onAny), ctx);
    }
    /// <summary>
    /// Follows the same flow as Connect, with the offset-limit value carried in the request's
    /// messages field.
    /// </summary>
    public void RetrieveMessages(string token, Net.Sylerex.Services.Shared.OffsetLimit messages, Action<RoomPrivateService.OutRetrieveMessages> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null) {
      var m = new RoomPrivateService.InRetrieveMessages(token, messages);
      Transport.Send("RoomPrivateService", "retrieveMessages", m, new ClientTransportCallback<RoomPrivateService.OutRetrieveMessages>(onSuccess, onFailure, onAny), ctx);
    }
  }

  /// <summary>
  /// Fixes the context type to the interface itself, for callers that need no custom context.
  /// </summary>
  public class RoomPrivateServiceClient: RoomPrivateServiceClientGeneric<IClientTransportContext> {
    // Implementations:
    public RoomPrivateServiceClient(IClientTransport<IClientTransportContext> t) : base(t) {}
  }

  /// <summary>
  /// Server side: routes a named method call to an IRoomPrivateServiceServer, with D as the
  /// marshalled data form.
  /// </summary>
  public class RoomPrivateServiceDispatcher<C, D> : IServiceDispatcher<C, D> {
    protected IRT.Marshaller.IMarshaller<D> marshaller;
    protected IRoomPrivateServiceServer<C> server;

    public RoomPrivateServiceDispatcher(IRT.Marshaller.IMarshaller<D> marshaller, IRoomPrivateServiceServer<C> server) {
      this.marshaller = marshaller;
      this.server = server;
    }

    /// <summary>
    /// Must equal the service name the client sends.
    /// </summary>
    public string GetSupportedService() { 
      return "RoomPrivateService";
    }

    /// <summary>
    /// Holds the same method names the client uses, so Dispatch's switch must stay in step with
    /// this list.
    /// </summary>
    static readonly string[] methods = new string[] {"connect", "retrieveMessages"};
    public string[] GetSupportedMethods() {
      return methods;
    }

    /// <summary>
    /// Unmarshals data into the request type for the method, unpacks its fields into the server
    /// call, and marshals the returned union back to D; an unknown method throws
    /// DispatcherException naming it.
    /// </summary>
    public D Dispatch(C ctx, string method, D data) {
      switch(method) {
        case "connect": {
          var m = marshaller.Unmarshal<RoomPrivateService.InConnect>(data);
          return marshaller.Marshal<RoomPrivateService.OutConnect>(server.Connect(ctx, m.Token));
        }
        case "retrieveMessages": {
          var m = marshaller.Unmarshal<RoomPrivateService.InRetrieveMessages>(data);
          return marshaller.Marshal<RoomPrivateService.OutRetrieveMessages>(server.RetrieveMessages(ctx, m.Token, m.Messages));
        }
        default: throw new DispatcherException(string.Format("Method {0} is not supported by RoomPrivateServiceDispatcher.", method));
      }
    }
  }

  public abstract class RoomPrivateServiceServer<C, D>: RoomPrivateServiceDispatcher<C, D>, IRoomPrivateServiceServer<C> {
    /// <summary>
    /// Passes null to the base and then points server at itself, so Dispatch calls this object's
    /// overrides and server is set before any Dispatch call.
    /// </summary>
    public RoomPrivateServiceServer(IRT.Marshaller.IMarshaller<D> marshaller) : base(marshaller, null) {
      server = this;
    }

    /// <summary>
    /// Both defaults return null, which Dispatch hands to the marshaller as is; a subclass
    /// overrides them to give a real answer.
    /// </summary>
    public virtual RoomPrivateService.OutConnect Connect(C ctx, string token) { return default(RoomPrivateService.OutConnect); }

    public virtual RoomPrivateService.OutRetrieveMessages RetrieveMessages(C ctx, string token, Net.Sylerex.Services.Shared.OffsetLimit messages) { return default(RoomPrivateService.OutRetrieveMessages); }
  }
}
