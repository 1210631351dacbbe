/*
 * Defines the messages, JSON converters, client and dispatcher for a remote service with two
 * calls: storing a bookkeeper config for an app, and fetching it back. The client wraps its
 * arguments in an input message and passes it to its transport with a service name and method
 * string. On the receiving side the dispatcher matches the same strings, unmarshals the input,
 * calls the server's Configure or GetConfiguration, and marshals the output union back. Input
 * messages write the app id as its string form. Outputs are closed unions sent as a JSON object
 * whose single property name picks the variant. The abstract server points the dispatcher at
 * itself, so a subclass answers calls by overriding the two virtual methods.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Services.Bookkeeper
{
/// <summary>
/// Groups the wire types and their converters; the client and dispatcher below refer to every
/// nested type through this class name.
/// </summary>
public static class PrivateBookkeeperConfigurationService {
  /// <summary>
  /// The attribute makes any JsonSerializer use InConfigure_JsonNetConverter for this type, so the
  /// JSON shape comes from that converter and not from the property names.
  /// </summary>
  [JsonConverterAttribute(typeof(InConfigure_JsonNetConverter))]
  public class InConfigure {
    /// <summary>
    /// ReadJson builds instances through this parameterless constructor with an object initializer.
    /// </summary>
    public InConfigure() {}
    public InConfigure(Net.Sylerex.Services.Shared.AppId app, BookkeeperConfig config) {
      App = app;
      Config = config;
    }

    /// <summary>
    /// Package and class name together give the full class name; the three getters below return
    /// these constants unchanged.
    /// </summary>
    public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper.PrivateBookkeeperConfigurationService";
    public static readonly string RTTI_CLASSNAME = "InConfigure";
    public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.PrivateBookkeeperConfigurationService.InConfigure";
    public string GetPackageName() { return RTTI_PACKAGE; }
    public string GetClassName() { return RTTI_CLASSNAME; }
    public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
    public Net.Sylerex.Services.Shared.AppId App { get; set; }
    public BookkeeperConfig Config { get; set; }
  }

  public class InConfigure_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InConfigure> {
    /// <summary>
    /// Produces {"app": &lt;App.ToString()&gt;, "config": &lt;serialized Config&gt;}; App must be
    /// set, because ToString is called on it directly.
    /// </summary>
    public override void WriteJson(JsonWriter writer, InConfigure v, JsonSerializer serializer) {
      writer.WriteStartObject();
      writer.WritePropertyName("app");
      writer.WriteValue(v.App.ToString());
      writer.WritePropertyName("config");
      // Config goes through the serializer, so whatever converter or contract BookkeeperConfig has
      // also applies here.
      serializer.Serialize(writer, v.Config);
      writer.WriteEndObject();
    }

    /// <summary>
    /// Loads the whole object first so "app" and "config" are found by key in any order; both are
    /// required, since a missing key gives null from the indexer and the call made on it throws.
    /// </summary>
    public override InConfigure ReadJson(JsonReader reader, Type objectType, InConfigure existingValue, bool hasExistingValue, JsonSerializer serializer) {
      JObject obj = JObject.Load(reader);
      Net.Sylerex.Services.Bookkeeper.BookkeeperConfig t_Config = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.BookkeeperConfig>(obj["config"].CreateReader());
      // The app id is rebuilt with AppId.From from the same string form that WriteJson wrote, so
      // the two have to agree for a round trip.
      return new InConfigure{App = Net.Sylerex.Services.Shared.AppId.From(obj["app"].Value<String>()), Config = t_Config};
    }
  }

  /// <summary>
  /// Result of configure: either a shared success or a shared failure, told apart by subtype.
  /// </summary>
  [JsonConverterAttribute(typeof(OutConfigure_JsonNetConverter))]
  public abstract class OutConfigure {
    /// <summary>
    /// A private constructor means only the nested classes can derive, so the set of variants is
    /// closed at two.
    /// </summary>
    private OutConfigure() {}

    /// <summary>
    /// Success variant; the explicit operators below convert to and from the wrapped shared value
    /// in either direction.
    /// </summary>
    public sealed class CommonSuccess : OutConfigure {
      public CommonSuccess(Net.Sylerex.Services.Shared.CommonSuccess value) {
        Value = value;
      }

      public Net.Sylerex.Services.Shared.CommonSuccess Value { get; private set; }

      /// <summary>
      /// Double dispatch: calls the visitor overload for this exact variant, so callers handle each
      /// case without type tests.
      /// </summary>
      public override void Visit(IOutConfigureVisitor visitor) {
        visitor.Visit(this);
      }

      public static explicit operator Net.Sylerex.Services.Shared.CommonSuccess(CommonSuccess m) {
        return m.Value;
      }

      public static explicit operator CommonSuccess(Net.Sylerex.Services.Shared.CommonSuccess m) {
        return new CommonSuccess(m);
      }
    }

    /// <summary>
    /// Failure variant, built the same way as CommonSuccess around the shared failure value.
    /// </summary>
    public sealed class CommonFailure : OutConfigure {
      public CommonFailure(Net.Sylerex.Services.Shared.CommonFailure value) {
        Value = value;
      }

      public Net.Sylerex.Services.Shared.CommonFailure Value { get; private set; }

      public override void Visit(IOutConfigureVisitor visitor) {
        visitor.Visit(this);
      }

      public static explicit operator Net.Sylerex.Services.Shared.CommonFailure(CommonFailure m) {
        return m.Value;
      }

      public static explicit operator CommonFailure(Net.Sylerex.Services.Shared.CommonFailure m) {
        return new CommonFailure(m);
      }
    }

    /// <summary>
    /// One method per variant; adding a variant needs a method here, a Visit override, and a branch
    /// in both converter methods.
    /// </summary>
    public interface IOutConfigureVisitor {
      void Visit(CommonSuccess visitor);
      void Visit(CommonFailure visitor);
    }

    public abstract void Visit(IOutConfigureVisitor visitor);
  }

  public class OutConfigure_JsonNetConverter : IRT.Marshaller.JsonNetConverter<OutConfigure> {
    /// <summary>
    /// Wraps the payload in an object with one property named after the variant, e.g. a
    /// CommonFailure value becomes {"CommonFailure": &lt;serialized failure&gt;}.
    /// </summary>
    public override void WriteJson(JsonWriter writer, OutConfigure value, JsonSerializer serializer) {
      writer.WriteStartObject();
      OutConfigure al = value;
      if (al is OutConfigure.CommonSuccess) {
        writer.WritePropertyName("CommonSuccess");
        Net.Sylerex.Services.Shared.CommonSuccess item = (al as OutConfigure.CommonSuccess).Value;
        serializer.Serialize(writer, item);

      } else if (al is OutConfigure.CommonFailure) {
        writer.WritePropertyName("CommonFailure");
        Net.Sylerex.Services.Shared.CommonFailure item = (al as OutConfigure.CommonFailure).Value;
        serializer.Serialize(writer, item);

      } else {
        // A null value fails both is tests and also ends up at this throw.
        throw new Exception("Unknown OutConfigure type: " + al);
      }

      writer.WriteEndObject();
    }

    /// <summary>
    /// Reads only the first property: its name selects the variant and its value is the payload,
    /// and any later properties are ignored. An empty object makes First() throw
    /// InvalidOperationException.
    /// </summary>
    public override OutConfigure ReadJson(JsonReader reader, Type objectType, OutConfigure existingValue, bool hasExistingValue, JsonSerializer serializer) {
      JObject obj = JObject.Load(reader);
      JProperty prop = obj.Properties().First();
      switch(prop.Name) {
      
        case "CommonSuccess": 
          Net.Sylerex.Services.Shared.CommonSuccess t_CommonSuccess = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonSuccess>(prop.Value.CreateReader());
          return new OutConfigure.CommonSuccess(t_CommonSuccess);

        case "CommonFailure": 
          Net.Sylerex.Services.Shared.CommonFailure t_CommonFailure = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonFailure>(prop.Value.CreateReader());
          return new OutConfigure.CommonFailure(t_CommonFailure);

        // Any name other than the two written by WriteJson is rejected with an exception.
        default: throw new Exception("Unknown OutConfigure type: " + prop.Name);
      }
    }
  }

  /// <summary>
  /// Request for getConfiguration; same JSON handling as InConfigure, with only the app id.
  /// </summary>
  [JsonConverterAttribute(typeof(InGetConfiguration_JsonNetConverter))]
  public class InGetConfiguration {
    public InGetConfiguration() {}
    public InGetConfiguration(Net.Sylerex.Services.Shared.AppId app) {
      App = app;
    }

    public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper.PrivateBookkeeperConfigurationService";
    public static readonly string RTTI_CLASSNAME = "InGetConfiguration";
    public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.PrivateBookkeeperConfigurationService.InGetConfiguration";
    public string GetPackageName() { return RTTI_PACKAGE; }
    public string GetClassName() { return RTTI_CLASSNAME; }
    public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
    public Net.Sylerex.Services.Shared.AppId App { get; set; }
  }

  public class InGetConfiguration_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InGetConfiguration> {
    /// <summary>
    /// Produces {"app": &lt;App.ToString()&gt;}; as in InConfigure, App must be non-null.
    /// </summary>
    public override void WriteJson(JsonWriter writer, InGetConfiguration v, JsonSerializer serializer) {
      writer.WriteStartObject();
      writer.WritePropertyName("app");
      writer.WriteValue(v.App.ToString());
      writer.WriteEndObject();
    }

    /// <summary>
    /// The "app" key is required; the string is turned back into an AppId with AppId.From.
    /// </summary>
    public override InGetConfiguration ReadJson(JsonReader reader, Type objectType, InGetConfiguration existingValue, bool hasExistingValue, JsonSerializer serializer) {
      JObject obj = JObject.Load(reader);
      return new InGetConfiguration{App = Net.Sylerex.Services.Shared.AppId.From(obj["app"].Value<String>())};
    }
  }

  /// <summary>
  /// Result of getConfiguration: the stored config, a not-exist failure, or a shared failure.
  /// </summary>
  [JsonConverterAttribute(typeof(OutGetConfiguration_JsonNetConverter))]
  public abstract class OutGetConfiguration {
    /// <summary>
    /// The private constructor closes the union at these three nested variants.
    /// </summary>
    private OutGetConfiguration() {}

    /// <summary>
    /// This nested type shadows Net.Sylerex.Services.Bookkeeper.BookkeeperConfig inside
    /// OutGetConfiguration, which is why the payload type is written fully qualified here and in
    /// the converter.
    /// </summary>
    public sealed class BookkeeperConfig : OutGetConfiguration {
      public BookkeeperConfig(Net.Sylerex.Services.Bookkeeper.BookkeeperConfig value) {
        Value = value;
      }

      public Net.Sylerex.Services.Bookkeeper.BookkeeperConfig Value { get; private set; }

      public override void Visit(IOutGetConfigurationVisitor visitor) {
        visitor.Visit(this);
      }

      public static explicit operator Net.Sylerex.Services.Bookkeeper.BookkeeperConfig(BookkeeperConfig m) {
        return m.Value;
      }

      public static explicit operator BookkeeperConfig(Net.Sylerex.Services.Bookkeeper.BookkeeperConfig m) {
        return new BookkeeperConfig(m);
      }
    }

    /// <summary>
    /// Variant for an app that has no stored config; it wraps the bookkeeper-specific failure
    /// value.
    /// </summary>
    public sealed class NotExistConfigFailure : OutGetConfiguration {
      public NotExistConfigFailure(Net.Sylerex.Services.Bookkeeper.NotExistConfigFailure value) {
        Value = value;
      }

      public Net.Sylerex.Services.Bookkeeper.NotExistConfigFailure Value { get; private set; }

      public override void Visit(IOutGetConfigurationVisitor visitor) {
        visitor.Visit(this);
      }

      public static explicit operator Net.Sylerex.Services.Bookkeeper.NotExistConfigFailure(NotExistConfigFailure m) {
        return m.Value;
      }

      public static explicit operator NotExistConfigFailure(Net.Sylerex.Services.Bookkeeper.NotExistConfigFailure m) {
        return new NotExistConfigFailure(m);
      }
    }

    /// <summary>
    /// Shared failure variant, the same in shape as the one in OutConfigure.
    /// </summary>
    public sealed class CommonFailure : OutGetConfiguration {
      public CommonFailure(Net.Sylerex.Services.Shared.CommonFailure value) {
        Value = value;
      }

      public Net.Sylerex.Services.Shared.CommonFailure Value { get; private set; }

      public override void Visit(IOutGetConfigurationVisitor visitor) {
        visitor.Visit(this);
      }

      public static explicit operator Net.Sylerex.Services.Shared.CommonFailure(CommonFailure m) {
        return m.Value;
      }

      public static explicit operator CommonFailure(Net.Sylerex.Services.Shared.CommonFailure m) {
        return new CommonFailure(m);
      }
    }

    /// <summary>
    /// The visitor needs a handler for each of the three outcomes, so switching on the result is
    /// checked at compile time.
    /// </summary>
    public interface IOutGetConfigurationVisitor {
      void Visit(BookkeeperConfig visitor);
      void Visit(NotExistConfigFailure visitor);
      void Visit(CommonFailure visitor);
    }

    public abstract void Visit(IOutGetConfigurationVisitor visitor);
  }

  public class OutGetConfiguration_JsonNetConverter : IRT.Marshaller.JsonNetConverter<OutGetConfiguration> {
    /// <summary>
    /// Same one-property shape as OutConfigure, e.g. a found config becomes {"BookkeeperConfig":
    /// &lt;serialized config&gt;}.
    /// </summary>
    public override void WriteJson(JsonWriter writer, OutGetConfiguration value, JsonSerializer serializer) {
      writer.WriteStartObject();
      OutGetConfiguration al = value;
      if (al is OutGetConfiguration.BookkeeperConfig) {
        writer.WritePropertyName("BookkeeperConfig");
        Net.Sylerex.Services.Bookkeeper.BookkeeperConfig item = (al as OutGetConfiguration.BookkeeperConfig).Value;
        serializer.Serialize(writer, item);

      } else if (al is OutGetConfiguration.NotExistConfigFailure) {
        writer.WritePropertyName("NotExistConfigFailure");
        Net.Sylerex.Services.Bookkeeper.NotExistConfigFailure item = (al as OutGetConfiguration.NotExistConfigFailure).Value;
        serializer.Serialize(writer, item);

      } else if (al is OutGetConfiguration.CommonFailure) {
        writer.WritePropertyName("CommonFailure");
        Net.Sylerex.Services.Shared.CommonFailure item = (al as OutGetConfiguration.CommonFailure).Value;
        serializer.Serialize(writer, item);

      } else {
        throw new Exception("Unknown OutGetConfiguration type: " + al);
      }

      writer.WriteEndObject();
    }

    /// <summary>
    /// The first property's name chooses among the three variants, and the property value is
    /// deserialized as that variant's payload type.
    /// </summary>
    public override OutGetConfiguration ReadJson(JsonReader reader, Type objectType, OutGetConfiguration existingValue, bool hasExistingValue, JsonSerializer serializer) {
      JObject obj = JObject.Load(reader);
      JProperty prop = obj.Properties().First();
      switch(prop.Name) {
      
        case "BookkeeperConfig": 
          Net.Sylerex.Services.Bookkeeper.BookkeeperConfig t_BookkeeperConfig = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.BookkeeperConfig>(prop.Value.CreateReader());
          return new OutGetConfiguration.BookkeeperConfig(t_BookkeeperConfig);

        case "NotExistConfigFailure": 
          Net.Sylerex.Services.Bookkeeper.NotExistConfigFailure t_NotExistConfigFailure = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.NotExistConfigFailure>(prop.Value.CreateReader());
          return new OutGetConfiguration.NotExistConfigFailure(t_NotExistConfigFailure);

        case "CommonFailure": 
          Net.Sylerex.Services.Shared.CommonFailure t_CommonFailure = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonFailure>(prop.Value.CreateReader());
          return new OutGetConfiguration.CommonFailure(t_CommonFailure);

        // Unknown variant names throw, so a reply with a new variant fails here until a case is
        // added.
        default: throw new Exception("Unknown OutGetConfiguration type: " + prop.Name);
      }
    }
  }
}



/// <summary>
/// C is the per-call context type; it goes to the transport with each call and is limited to
/// reference types that implement IClientTransportContext.
/// </summary>
public class PrivateBookkeeperConfigurationServiceClientGeneric<C> : IPrivateBookkeeperConfigurationServiceClient<C>
    where C : class, IRT.Transport.Client.IClientTransportContext {

  public PrivateBookkeeperConfigurationServiceClientGeneric(IRT.Transport.Client.IClientTransport<C> t) {
    this.Transport = t;
  }

  public IRT.Transport.Client.IClientTransport<C> Transport { get; private set; }

  /// <summary>
  /// Replaces the current transport. blocking picks the synchronous HTTP transport, otherwise the
  /// asynchronous one, and endpoint, marshaller and timeout are passed to either.
  /// </summary>
  public void SetHTTPTransport(string endpoint, IRT.Marshaller.IJsonMarshaller marshaller, bool blocking = false, int timeout = 60) {
    if (blocking) {
      Transport = new IRT.Transport.Client.SyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
    } else  {
      Transport = new IRT.Transport.Client.AsyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
    }
  }
  /// <summary>
  /// onSuccess takes the whole OutConfigure union, so a CommonFailure reply is handled there by its
  /// variant type; onFailure takes an Exception, and the three callbacks are bundled into one
  /// ClientTransportCallback.
  /// </summary>
  public void Configure(
      Net.Sylerex.Services.Shared.AppId app, BookkeeperConfig config
      , Action<PrivateBookkeeperConfigurationService.OutConfigure> onSuccess
      , Action<Exception> onFailure, Action onAny = null, C ctx = default(C)) {
    var inConfigure = new PrivateBookkeeperConfigurationService.InConfigure(app, config);
    // The service and method strings must equal GetSupportedService and the "configure" case in
    // the dispatcher, or the server rejects the call.
    Transport.Send<PrivateBookkeeperConfigurationService.InConfigure, PrivateBookkeeperConfigurationService.OutConfigure>(
        "PrivateBookkeeperConfigurationService", "configure", inConfigure, new IRT.Transport.Client.ClientTransportCallback<PrivateBookkeeperConfigurationService.OutConfigure>(onSuccess, onFailure, onAny), ctx);
  }

  /// <summary>
  /// Same pattern as Configure, sending only the app id under "getConfiguration" and typing the
  /// reply as OutGetConfiguration.
  /// </summary>
  public void GetConfiguration(
      Net.Sylerex.Services.Shared.AppId app
      , Action<PrivateBookkeeperConfigurationService.OutGetConfiguration> onSuccess
      , Action<Exception> onFailure, Action onAny = null, C ctx = default(C)) {
    var inGetConfiguration = new PrivateBookkeeperConfigurationService.InGetConfiguration(app);
    Transport.Send<PrivateBookkeeperConfigurationService.InGetConfiguration, PrivateBookkeeperConfigurationService.OutGetConfiguration>(
        "PrivateBookkeeperConfigurationService", "getConfiguration", inGetConfiguration, new IRT.Transport.Client.ClientTransportCallback<PrivateBookkeeperConfigurationService.OutGetConfiguration>(onSuccess, onFailure, onAny), ctx);
  }
}
/// <summary>
/// Fixes the context type to the base interface so that callers without a custom context need no
/// type argument.
/// </summary>
public class PrivateBookkeeperConfigurationServiceClient : PrivateBookkeeperConfigurationServiceClientGeneric<IRT.Transport.Client.IClientTransportContext> {
  public PrivateBookkeeperConfigurationServiceClient(IRT.Transport.Client.IClientTransport<IRT.Transport.Client.IClientTransportContext> t) : base(t) {
  }
}

/// <summary>
/// D is the wire data type; the marshaller turns D into the input messages and the output unions
/// back into D.
/// </summary>
public class PrivateBookkeeperConfigurationServiceDispatcher<C, D> : IRT.IServiceDispatcher<C, D> {
  protected IRT.Marshaller.IMarshaller<D> marshaller;
  protected IPrivateBookkeeperConfigurationServiceServer<C> server;
  public PrivateBookkeeperConfigurationServiceDispatcher(
      IRT.Marshaller.IMarshaller<D> marshaller,
      IPrivateBookkeeperConfigurationServiceServer<C> server) {
    this.marshaller = marshaller;
    this.server = server;
  }

  public string GetSupportedService() { return "PrivateBookkeeperConfigurationService"; }
  /// <summary>
  /// Must list exactly the method names handled by the switch in Dispatch.
  /// </summary>
  private static readonly string[] methods = { "configure", "getConfiguration", };
  public string[] GetSupportedMethods() { return PrivateBookkeeperConfigurationServiceDispatcher<C, D>.methods; }

  /// <summary>
  /// Unmarshals data into the input message for the named method, passes its fields as separate
  /// arguments to the server along with ctx, and marshals the returned union.
  /// </summary>
  public D Dispatch(C ctx, string method, D data) {
    switch (method) {
      case "configure":
        var inConfigure = marshaller.Unmarshal<PrivateBookkeeperConfigurationService.InConfigure>(data);
        return marshaller.Marshal<PrivateBookkeeperConfigurationService.OutConfigure>(
                server.Configure(ctx,
                  inConfigure.App, inConfigure.Config
                  ));

      case "getConfiguration":
        var inGetConfiguration = marshaller.Unmarshal<PrivateBookkeeperConfigurationService.InGetConfiguration>(data);
        return marshaller.Marshal<PrivateBookkeeperConfigurationService.OutGetConfiguration>(
                server.GetConfiguration(ctx,
                  inGetConfiguration.App
                  ));

      // A method name with no case throws DispatcherException instead of returning data.
      default:
        throw new IRT.DispatcherException(string.Format("Method {0} is not supported by PrivateBookkeeperConfigurationServiceDispatcher.", method));
    }
  }
}

public abstract class PrivateBookkeeperConfigurationServiceServer<C, D> : PrivateBookkeeperConfigurationServiceDispatcher<C, D>, IPrivateBookkeeperConfigurationServiceServer<C> {
  /// <summary>
  /// The base constructor stores null as the server, so this assignment is what makes Dispatch call
  /// this object's overrides.
  /// </summary>
  public PrivateBookkeeperConfigurationServiceServer(IRT.Marshaller.IMarshaller<D> marshaller) : base(marshaller, null) {
    this.server = this;
  }

  /// <summary>
  /// Returns null unless overridden, and Dispatch passes that null straight to marshaller.Marshal;
  /// subclasses override to return a real OutConfigure.
  /// </summary>
  public virtual PrivateBookkeeperConfigurationService.OutConfigure Configure(C ctx, Net.Sylerex.Services.Shared.AppId app, BookkeeperConfig config) {
    return null;
  }

  /// <summary>
  /// Same default as Configure; an override should return one of the three OutGetConfiguration
  /// variants.
  /// </summary>
  public virtual PrivateBookkeeperConfigurationService.OutGetConfiguration GetConfiguration(C ctx, Net.Sylerex.Services.Shared.AppId app) {
    return null;
  }
}
}
