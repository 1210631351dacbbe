/*
 * Defines the JSON request and response messages for a set of matchmaking endpoints. The endpoints
 * list match configurations, create, update and delete one, and register or unregister one in an
 * environment. Each endpoint has an In class that holds its parameters and an Out class that is a
 * closed two-case union, and an attribute ties each class to the converter declared beside it. In
 * converters write a flat object keyed by lowercase parameter names, and they turn identifiers and
 * environments into strings with ToString and back again with From. Out converters write an object
 * with one key that names the case, such as "BasicFailure", and read it back by switching on that
 * first key; callers then branch through the visitor interface or unwrap with the explicit casts.
 */
namespace Net.Sylerex.Octopus.Multiplayer
{
  using Newtonsoft.Json;
  using Newtonsoft.Json.Linq;
  using System;
  using System.Linq;
  using JsonWriter = Newtonsoft.Json.JsonWriter;
  using Net.Sylerex.Octopus.Apps;
  using IRT.Marshaller;

  ///
  /// Matchmaking service
  ///
  public static class MatchmakingService
  {

    ///
    /// Endpoint to retrieve match configurations 
    /// appID - security context
    ///
    [JsonConverter(typeof(InAll_JsonNetConverter))]
    public class InAll
    {
      /// <summary>
      /// ReadJson never uses this empty constructor; it always builds through the one-argument
      /// constructor below.
      /// </summary>
      public InAll() { }
      /// <summary>
      /// ReadJson calls this with the AppID parsed from the "app" string.
      /// </summary>
      public InAll(AppID app)
      {
        App = app;
      }

      /// <summary>
      /// RTTI_FULLCLASSNAME is always RTTI_PACKAGE, then ".", then RTTI_CLASSNAME:
      /// "net.sylerex.octopus.multiplayer.MatchmakingService" + "." + "InAll". Rename all three
      /// together so they stay in step.
      /// </summary>
      public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.multiplayer.MatchmakingService";
      public static readonly string RTTI_CLASSNAME = "InAll";
      public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.multiplayer.MatchmakingService.InAll";
      /// <summary>
      /// These instance getters return the static constants, so every InAll reports the same three
      /// names.
      /// </summary>
      public string GetPackageName() { return RTTI_PACKAGE; }
      public string GetClassName() { return RTTI_CLASSNAME; }
      public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
      /// <summary>
      /// Written as the "app" string through ToString and read back through AppID.From, so From
      /// must accept whatever ToString produces or the value will not round-trip.
      /// </summary>
      public AppID App { get; set; }
    }

    /// <summary>
    /// The JsonConverter attribute on InAll names this class, so reads and writes of InAll are
    /// routed here rather than through the properties.
    /// </summary>
    public class InAll_JsonNetConverter : JsonNetConverter<InAll>
    {
      /// <summary>
      /// Writes {"app": "&lt;App.ToString()&gt;"}; App is the only field, so the object always has
      /// exactly one property.
      /// </summary>
      public override void WriteJson(JsonWriter writer, InAll v, JsonSerializer serializer)
      {
        writer.WriteStartObject();
        writer.WritePropertyName("app");
        writer.WriteValue(v.App.ToString());
        writer.WriteEndObject();
      }

      /// <summary>
      /// Ignores existingValue and always returns a new InAll. The whole object is loaded first, so
      /// the position of "app" does not matter and any other keys are skipped.
      /// </summary>
      public override InAll ReadJson(JsonReader reader, System.Type objectType, InAll existingValue, bool hasExistingValue, JsonSerializer serializer)
      {
        // JObject.Load expects the reader to sit on an object; an array or a primitive makes it
        // throw.
        JObject jsonObject = JObject.Load(reader);
        // When "app" is absent, the lookup yields null and the string conversion throws, so no
        // InAll is produced without an App.
        return new InAll
          (
            Net.Sylerex.Octopus.Apps.AppID.From(jsonObject["app"].Value<string>())
          );
      }
    }
    /// <summary>
    /// Result of the list endpoint: either a GetAllMatchConfigsResponse payload or a BasicFailure.
    /// </summary>
    [JsonConverter(typeof(OutAll_JsonNetConverter))]
    public abstract class OutAll
    {
      /// <summary>
      /// Lets callers branch on the case without type tests. Each subclass's Visit calls the
      /// overload that matches its own static type.
      /// </summary>
      public interface IOutAllVisitor
      {
        void Visit(GetAllMatchConfigsResponse visitor);
        void Visit(BasicFailure visitor);
      }

      /// <summary>
      /// Each case overrides this to call visitor.Visit(this). Adding a case needs a new overload
      /// in the visitor and a new branch in both converter methods.
      /// </summary>
      public abstract void Visit(IOutAllVisitor visitor);
      /// <summary>
      /// The constructor is private, so only classes nested inside OutAll can derive from it, and
      /// the two cases below are the whole set.
      /// </summary>
      private OutAll() { }
      /// <summary>
      /// Wraps the namespace-level type of the same name. Inside OutAll the nested name hides it,
      /// which is why the constructor and Value spell out the full type.
      /// </summary>
      public sealed class GetAllMatchConfigsResponse : OutAll
      {
        public GetAllMatchConfigsResponse(Net.Sylerex.Octopus.Multiplayer.GetAllMatchConfigsResponse value)
        {
          Value = value; 
        }
        /// <summary>
        /// The setter is private, so the wrapped payload cannot be replaced after construction.
        /// </summary>
        public Net.Sylerex.Octopus.Multiplayer.GetAllMatchConfigsResponse Value { get; private set; }
        public override void Visit(IOutAllVisitor visitor) { visitor.Visit(this); }
    /// <summary>
    /// Casting a wrapper to the payload returns Value.
    /// </summary>
    public static explicit operator Net.Sylerex.Octopus.Multiplayer.GetAllMatchConfigsResponse(GetAllMatchConfigsResponse m) { return m.Value; }
    /// <summary>
    /// Casting a payload to the wrapper builds a new wrapper each time, so two casts of one payload
    /// give two distinct wrapper objects.
    /// </summary>
    public static explicit operator GetAllMatchConfigsResponse(Net.Sylerex.Octopus.Multiplayer.GetAllMatchConfigsResponse m) { return new GetAllMatchConfigsResponse(m); }

      }
      /// <summary>
      /// The same BasicFailure payload type appears in every Out union here, but each union
      /// declares its own nested wrapper class, and those wrappers are unrelated types.
      /// </summary>
      public sealed class BasicFailure : OutAll
      {
        public BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure value)
        {
          Value = value; 
        }
        public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }
        public override void Visit(IOutAllVisitor visitor) { visitor.Visit(this); }
    public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(BasicFailure m) { return m.Value; }
    public static explicit operator BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure m) { return new BasicFailure(m); }

      }
    }

    public class OutAll_JsonNetConverter : JsonNetConverter<OutAll>
    {
      /// <summary>
      /// Writes a single-key object that names the case; for example, a failure becomes
      /// {"BasicFailure": &lt;serialized BasicFailure&gt;}. The payload goes through serializer, so
      /// any converter registered for the payload type is used for it.
      /// </summary>
      public override void WriteJson(JsonWriter writer, OutAll al, JsonSerializer serializer)
      {
        writer.WriteStartObject();
        // Cases are tested in order. Only these two subclasses can exist, so the final else is
        // reached only when al is null.
        if (al is OutAll.GetAllMatchConfigsResponse)
        {
          writer.WritePropertyName("GetAllMatchConfigsResponse");
          var v = (al as OutAll.GetAllMatchConfigsResponse).Value;
          serializer.Serialize(writer, v);
        }
        else if (al is OutAll.BasicFailure)
        {
          writer.WritePropertyName("BasicFailure");
          var v = (al as OutAll.BasicFailure).Value;
          serializer.Serialize(writer, v);
        }
        else
        {
          // When al is null, the concatenation adds nothing after the prefix, because string
          // concatenation treats null as empty.
          throw new System.Exception("Unknown OutAll type: " + al);
        }

        writer.WriteEndObject();
      }

      /// <summary>
      /// The case is chosen from the name of the first property alone. For {"BasicFailure": {...}}
      /// the switch takes the failure branch and deserializes the inner object.
      /// </summary>
      public override OutAll ReadJson(JsonReader reader, System.Type objectType, OutAll existingValue, bool hasExistingValue, JsonSerializer serializer)
      {
        JObject jsonObject = JObject.Load(reader);
        // First() throws on an empty object {}. Any properties after the first are never read, so
        // the case key has to come first.
        JProperty firstProperty = jsonObject.Properties().First();

        switch (firstProperty.Name)
        {
          case "GetAllMatchConfigsResponse":
          {
            // The unqualified type here is the namespace-level payload, not the OutAll case class,
            // because that nested class is not in scope inside this converter. CreateReader gives
            // a fresh reader over the property's value only.
            var v = serializer.Deserialize<GetAllMatchConfigsResponse>(firstProperty.Value.CreateReader());
            return new OutAll.GetAllMatchConfigsResponse(v);
          }
          case "BasicFailure":
          {
            var v = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(firstProperty.Value.CreateReader());
            return new OutAll.BasicFailure(v);
          }
          // Names are matched exactly, so a different casing such as "basicFailure" lands here and
          // throws.
          default:
            throw new System.Exception("Unknown OutAll type: " + firstProperty.Name);
        }
      }
    }

    ///
    /// Endpoint to request match configuration generation from backend use cases
    /// appID - security context
    /// data - service specific parameters inside tagged union used to generate match configuration
    ///
    [JsonConverter(typeof(InCreate_JsonNetConverter))]
    public class InCreate
    {
      /// <summary>
      /// Leaves App and Data at their defaults; ReadJson does not use this constructor.
      /// </summary>
      public InCreate() { }
      /// <summary>
      /// Data holds the service-specific parameters, and its GetFullClassName result becomes the
      /// tag that WriteJson places around it.
      /// </summary>
      public InCreate(AppID app, Net.Sylerex.Services.Rush.MatchConfigData data)
      {
        App = app;
        Data = data;
      }

      public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.multiplayer.MatchmakingService";
      public static readonly string RTTI_CLASSNAME = "InCreate";
      public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.multiplayer.MatchmakingService.InCreate";
      public string GetPackageName() { return RTTI_PACKAGE; }
      public string GetClassName() { return RTTI_CLASSNAME; }
      public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
      public AppID App { get; set; }
      public Net.Sylerex.Services.Rush.MatchConfigData Data { get; set; }
    }

    /// <summary>
    /// Unlike InAll, this converter wraps one of its values in a tag object on output.
    /// </summary>
    public class InCreate_JsonNetConverter : JsonNetConverter<InCreate>
    {
      /// <summary>
      /// Produces {"app": "&lt;app&gt;", "data": {"&lt;Data.GetFullClassName()&gt;": &lt;serialized
      /// Data&gt;}}. The inner object has exactly one key, and that key comes from the Data value
      /// being written.
      /// </summary>
      public override void WriteJson(JsonWriter writer, InCreate v, JsonSerializer serializer)
      {
        writer.WriteStartObject();
        writer.WritePropertyName("app");
        writer.WriteValue(v.App.ToString());
        writer.WritePropertyName("data");
        // Opens the tag wrapper. The first WriteEndObject below closes it and the second closes
        // the outer object, so those two calls must stay in this order.
        writer.WriteStartObject();
        writer.WritePropertyName(v.Data.GetFullClassName());
        // Data is passed back to serializer, so its own conversion, if any, writes the value under
        // the tag.
        serializer.Serialize(writer, v.Data);
        writer.WriteEndObject();
        writer.WriteEndObject();
      }

      /// <summary>
      /// Hands the whole "data" object to MatchConfigData deserialization, tag key included, so
      /// that type's deserialization deals with the tag.
      /// </summary>
      public override InCreate ReadJson(JsonReader reader, System.Type objectType, InCreate existingValue, bool hasExistingValue, JsonSerializer serializer)
      {
        JObject jsonObject = JObject.Load(reader);
        // Arguments follow the constructor order: the AppID from "app", then Data. A missing
        // "data" key makes the lookup null, and calling CreateReader on null throws.
        return new InCreate
          (
            Net.Sylerex.Octopus.Apps.AppID.From(jsonObject["app"].Value<string>()), serializer.Deserialize<Net.Sylerex.Services.Rush.MatchConfigData>(jsonObject["data"].CreateReader())
          );
      }
    }
    /// <summary>
    /// Result of the create endpoint: either the generated MatchConfig or a BasicFailure.
    /// </summary>
    [JsonConverter(typeof(OutCreate_JsonNetConverter))]
    public abstract class OutCreate
    {
      /// <summary>
      /// Same two-overload shape as the visitor for the list result, with MatchConfig in place of
      /// the list payload.
      /// </summary>
      public interface IOutCreateVisitor
      {
        void Visit(MatchConfig visitor);
        void Visit(BasicFailure visitor);
      }

      public abstract void Visit(IOutCreateVisitor visitor);
      /// <summary>
      /// The private constructor limits the union to MatchConfig and BasicFailure.
      /// </summary>
      private OutCreate() { }
      /// <summary>
      /// Holds the full configuration returned by create. InUpdate takes this same type as its Id.
      /// </summary>
      public sealed class MatchConfig : OutCreate
      {
        public MatchConfig(Net.Sylerex.Services.Rush.MatchConfig value)
        {
          Value = value; 
        }
        public Net.Sylerex.Services.Rush.MatchConfig Value { get; private set; }
        public override void Visit(IOutCreateVisitor visitor) { visitor.Visit(this); }
    /// <summary>
    /// Unwraps to the MatchConfig held in Value; the reverse cast below builds a new wrapper.
    /// </summary>
    public static explicit operator Net.Sylerex.Services.Rush.MatchConfig(MatchConfig m) { return m.Value; }
    public static explicit operator MatchConfig(Net.Sylerex.Services.Rush.MatchConfig m) { return new MatchConfig(m); }

      }
      public sealed class BasicFailure : OutCreate
      {
        public BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure value)
        {
          Value = value; 
        }
        public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }
        public override void Visit(IOutCreateVisitor visitor) { visitor.Visit(this); }
    public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(BasicFailure m) { return m.Value; }
    public static explicit operator BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure m) { return new BasicFailure(m); }

      }
    }

    /// <summary>
    /// Same single-key layout as the list result, with the keys "MatchConfig" and "BasicFailure".
    /// </summary>
    public class OutCreate_JsonNetConverter : JsonNetConverter<OutCreate>
    {
      /// <summary>
      /// A created configuration is written as {"MatchConfig": &lt;serialized MatchConfig&gt;}.
      /// </summary>
      public override void WriteJson(JsonWriter writer, OutCreate al, JsonSerializer serializer)
      {
        writer.WriteStartObject();
        if (al is OutCreate.MatchConfig)
        {
          writer.WritePropertyName("MatchConfig");
          var v = (al as OutCreate.MatchConfig).Value;
          serializer.Serialize(writer, v);
        }
        else if (al is OutCreate.BasicFailure)
        {
          writer.WritePropertyName("BasicFailure");
          var v = (al as OutCreate.BasicFailure).Value;
          serializer.Serialize(writer, v);
        }
        else
        {
          // Reached only when al is null, since these are the only two cases that can exist.
          throw new System.Exception("Unknown OutCreate type: " + al);
        }

        writer.WriteEndObject();
      }

      /// <summary>
      /// The case comes from an exact match on the first key's name.
      /// </summary>
      public override OutCreate ReadJson(JsonReader reader, System.Type objectType, OutCreate existingValue, bool hasExistingValue, JsonSerializer serializer)
      {
        JObject jsonObject = JObject.Load(reader);
        // An empty object makes First() throw, and keys after the first are never examined.
        JProperty firstProperty = jsonObject.Properties().First();

        switch (firstProperty.Name)
        {
          case "MatchConfig":
          {
            var v = serializer.Deserialize<Net.Sylerex.Services.Rush.MatchConfig>(firstProperty.Value.CreateReader());
            return new OutCreate.MatchConfig(v);
          }
          case "BasicFailure":
          {
            var v = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(firstProperty.Value.CreateReader());
            return new OutCreate.BasicFailure(v);
          }
          default:
            // An unknown tag is not skipped: the read fails, and the message carries the name that
            // did not match.
            throw new System.Exception("Unknown OutCreate type: " + firstProperty.Name);
        }
      }
    }

    ///
    /// Endpoint to update a match configuration
    ///
    [JsonConverter(typeof(InUpdate_JsonNetConverter))]
    public class InUpdate
    {
      public InUpdate() { }
      /// <summary>
      /// Takes a whole MatchConfig under the name id rather than a MatchConfigID, so the full
      /// configuration is sent.
      /// </summary>
      public InUpdate(Net.Sylerex.Services.Rush.MatchConfig id)
      {
        Id = id;
      }

      public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.multiplayer.MatchmakingService";
      public static readonly string RTTI_CLASSNAME = "InUpdate";
      public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.multiplayer.MatchmakingService.InUpdate";
      public string GetPackageName() { return RTTI_PACKAGE; }
      public string GetClassName() { return RTTI_CLASSNAME; }
      public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
      /// <summary>
      /// InDelete, InRegister and InUnregister send their Id as a MatchConfigID string; this Id is
      /// written as a nested JSON object instead.
      /// </summary>
      public Net.Sylerex.Services.Rush.MatchConfig Id { get; set; }
    }

    public class InUpdate_JsonNetConverter : JsonNetConverter<InUpdate>
    {
      /// <summary>
      /// Writes {"id": &lt;serialized MatchConfig&gt;}. The configuration goes through serializer
      /// rather than ToString, so it keeps its own JSON shape.
      /// </summary>
      public override void WriteJson(JsonWriter writer, InUpdate v, JsonSerializer serializer)
      {
        writer.WriteStartObject();
        writer.WritePropertyName("id");
        serializer.Serialize(writer, v.Id);
        writer.WriteEndObject();
      }

      /// <summary>
      /// Reads "id" back through serializer as a MatchConfig. If the key is missing, CreateReader
      /// is called on null and throws.
      /// </summary>
      public override InUpdate ReadJson(JsonReader reader, System.Type objectType, InUpdate existingValue, bool hasExistingValue, JsonSerializer serializer)
      {
        JObject jsonObject = JObject.Load(reader);
        return new InUpdate
          (
            serializer.Deserialize<Net.Sylerex.Services.Rush.MatchConfig>(jsonObject["id"].CreateReader())
          );
      }
    }
    /// <summary>
    /// Result of the update endpoint: BasicSuccess or BasicFailure, with no other payload.
    /// </summary>
    [JsonConverter(typeof(OutUpdate_JsonNetConverter))]
    public abstract class OutUpdate
    {
      /// <summary>
      /// Visitor for update results: one overload for success and one for failure.
      /// </summary>
      public interface IOutUpdateVisitor
      {
        void Visit(BasicSuccess visitor);
        void Visit(BasicFailure visitor);
      }

      public abstract void Visit(IOutUpdateVisitor visitor);
      /// <summary>
      /// The private constructor limits the union to the two nested cases.
      /// </summary>
      private OutUpdate() { }
      /// <summary>
      /// Wraps the shared BasicSuccess type. OutDelete, OutRegister and OutUnregister each declare
      /// their own nested BasicSuccess; these are distinct types and cannot be cast to one another.
      /// </summary>
      public sealed class BasicSuccess : OutUpdate
      {
        public BasicSuccess(Net.Sylerex.Octopus.Common.BasicSuccess value)
        {
          Value = value; 
        }
        public Net.Sylerex.Octopus.Common.BasicSuccess Value { get; private set; }
        public override void Visit(IOutUpdateVisitor visitor) { visitor.Visit(this); }
    public static explicit operator Net.Sylerex.Octopus.Common.BasicSuccess(BasicSuccess m) { return m.Value; }
    public static explicit operator BasicSuccess(Net.Sylerex.Octopus.Common.BasicSuccess m) { return new BasicSuccess(m); }

      }
      public sealed class BasicFailure : OutUpdate
      {
        public BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure value)
        {
          Value = value; 
        }
        public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }
        public override void Visit(IOutUpdateVisitor visitor) { visitor.Visit(this); }
    public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(BasicFailure m) { return m.Value; }
    public static explicit operator BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure m) { return new BasicFailure(m); }

      }
    }

    /// <summary>
    /// Same single-key layout as the other Out converters, with the keys "BasicSuccess" and
    /// "BasicFailure".
    /// </summary>
    public class OutUpdate_JsonNetConverter : JsonNetConverter<OutUpdate>
    {
      /// <summary>
      /// A successful update is written as {"BasicSuccess": &lt;serialized BasicSuccess&gt;}.
      /// </summary>
      public override void WriteJson(JsonWriter writer, OutUpdate al, JsonSerializer serializer)
      {
        writer.WriteStartObject();
        if (al is OutUpdate.BasicSuccess)
        {
          writer.WritePropertyName("BasicSuccess");
          var v = (al as OutUpdate.BasicSuccess).Value;
          serializer.Serialize(writer, v);
        }
        else if (al is OutUpdate.BasicFailure)
        {
          writer.WritePropertyName("BasicFailure");
          var v = (al as OutUpdate.BasicFailure).Value;
          serializer.Serialize(writer, v);
        }
        else
        {
          throw new System.Exception("Unknown OutUpdate type: " + al);
        }

        writer.WriteEndObject();
      }

      public override OutUpdate ReadJson(JsonReader reader, System.Type objectType, OutUpdate existingValue, bool hasExistingValue, JsonSerializer serializer)
      {
        JObject jsonObject = JObject.Load(reader);
        // First() throws on an empty object, and only the first key decides the case.
        JProperty firstProperty = jsonObject.Properties().First();

        switch (firstProperty.Name)
        {
          case "BasicSuccess":
          {
            var v = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicSuccess>(firstProperty.Value.CreateReader());
            return new OutUpdate.BasicSuccess(v);
          }
          case "BasicFailure":
          {
            var v = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(firstProperty.Value.CreateReader());
            return new OutUpdate.BasicFailure(v);
          }
          default:
            // Any name other than the two cases throws, and the message includes that name.
            throw new System.Exception("Unknown OutUpdate type: " + firstProperty.Name);
        }
      }
    }

    ///
    /// Endpoint to delete a match configuration
    ///
    [JsonConverter(typeof(InDelete_JsonNetConverter))]
    public class InDelete
    {
      public InDelete() { }
      /// <summary>
      /// Identifies the configuration by its MatchConfigID alone, not by the whole configuration.
      /// </summary>
      public InDelete(Net.Sylerex.Services.Rush.MatchConfigID id)
      {
        Id = id;
      }

      public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.multiplayer.MatchmakingService";
      public static readonly string RTTI_CLASSNAME = "InDelete";
      public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.multiplayer.MatchmakingService.InDelete";
      public string GetPackageName() { return RTTI_PACKAGE; }
      public string GetClassName() { return RTTI_CLASSNAME; }
      public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
      /// <summary>
      /// Written as a plain string with ToString and read back with MatchConfigID.From, so the two
      /// must round-trip.
      /// </summary>
      public Net.Sylerex.Services.Rush.MatchConfigID Id { get; set; }
    }

    public class InDelete_JsonNetConverter : JsonNetConverter<InDelete>
    {
      /// <summary>
      /// Writes {"id": "&lt;id&gt;"}, an object with exactly one string property.
      /// </summary>
      public override void WriteJson(JsonWriter writer, InDelete v, JsonSerializer serializer)
      {
        writer.WriteStartObject();
        writer.WritePropertyName("id");
        writer.WriteValue(v.Id.ToString());
        writer.WriteEndObject();
      }

      /// <summary>
      /// Parses "id" with MatchConfigID.From. A missing key makes the string conversion throw
      /// before From is reached.
      /// </summary>
      public override InDelete ReadJson(JsonReader reader, System.Type objectType, InDelete existingValue, bool hasExistingValue, JsonSerializer serializer)
      {
        JObject jsonObject = JObject.Load(reader);
        return new InDelete
          (
            Net.Sylerex.Services.Rush.MatchConfigID.From(jsonObject["id"].Value<string>())
          );
      }
    }
    /// <summary>
    /// Result of the delete endpoint: BasicSuccess or BasicFailure.
    /// </summary>
    [JsonConverter(typeof(OutDelete_JsonNetConverter))]
    public abstract class OutDelete
    {
      public interface IOutDeleteVisitor
      {
        void Visit(BasicSuccess visitor);
        void Visit(BasicFailure visitor);
      }

      /// <summary>
      /// Each case calls back the overload that matches its own type.
      /// </summary>
      public abstract void Visit(IOutDeleteVisitor visitor);
      private OutDelete() { }
      public sealed class BasicSuccess : OutDelete
      {
        public BasicSuccess(Net.Sylerex.Octopus.Common.BasicSuccess value)
        {
          Value = value; 
        }
        public Net.Sylerex.Octopus.Common.BasicSuccess Value { get; private set; }
        public override void Visit(IOutDeleteVisitor visitor) { visitor.Visit(this); }
    public static explicit operator Net.Sylerex.Octopus.Common.BasicSuccess(BasicSuccess m) { return m.Value; }
    public static explicit operator BasicSuccess(Net.Sylerex.Octopus.Common.BasicSuccess m) { return new BasicSuccess(m); }

      }
      public sealed class BasicFailure : OutDelete
      {
        public BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure value)
        {
          Value = value; 
        }
        public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }
        public override void Visit(IOutDeleteVisitor visitor) { visitor.Visit(this); }
    public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(BasicFailure m) { return m.Value; }
    public static explicit operator BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure m) { return new BasicFailure(m); }

      }
    }

    /// <summary>
    /// Same layout and case keys as the update result converter; only the result type differs.
    /// </summary>
    public class OutDelete_JsonNetConverter : JsonNetConverter<OutDelete>
    {
      public override void WriteJson(JsonWriter writer, OutDelete al, JsonSerializer serializer)
      {
        writer.WriteStartObject();
        if (al is OutDelete.BasicSuccess)
        {
          writer.WritePropertyName("BasicSuccess");
          var v = (al as OutDelete.BasicSuccess).Value;
          serializer.Serialize(writer, v);
        }
        else if (al is OutDelete.BasicFailure)
        {
          writer.WritePropertyName("BasicFailure");
          var v = (al as OutDelete.BasicFailure).Value;
          serializer.Serialize(writer, v);
        }
        else
        {
          throw new System.Exception("Unknown OutDelete type: " + al);
        }

        writer.WriteEndObject();
      }

      /// <summary>
      /// The case is picked from the first property's exact name, and later properties are ignored.
      /// </summary>
      public override OutDelete ReadJson(JsonReader reader, System.Type objectType, OutDelete existingValue, bool hasExistingValue, JsonSerializer serializer)
      {
        JObject jsonObject = JObject.Load(reader);
        JProperty firstProperty = jsonObject.Properties().First();

        switch (firstProperty.Name)
        {
          case "BasicSuccess":
          {
            var v = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicSuccess>(firstProperty.Value.CreateReader());
            return new OutDelete.BasicSuccess(v);
          }
          case "BasicFailure":
          {
            var v = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(firstProperty.Value.CreateReader());
            return new OutDelete.BasicFailure(v);
          }
          default:
            // An empty object throws earlier, in First(); a non-empty object with an unknown first
            // key throws here.
            throw new System.Exception("Unknown OutDelete type: " + firstProperty.Name);
        }
      }
    }

    ///
    /// Endpoint to register match configuration in realtime of passed environment
    ///
    [JsonConverter(typeof(InRegister_JsonNetConverter))]
    public class InRegister
    {
      public InRegister() { }
      /// <summary>
      /// The wire format carries both values: WriteJson emits "id" and "env", and ReadJson reads
      /// both.
      /// </summary>
      public InRegister(Net.Sylerex.Services.Rush.MatchConfigID id, Net.Sylerex.Octopus.Common.Environment env)
      {
        Id = id;
        Env = env;
      }

      public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.multiplayer.MatchmakingService";
      public static readonly string RTTI_CLASSNAME = "InRegister";
      public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.multiplayer.MatchmakingService.InRegister";
      public string GetPackageName() { return RTTI_PACKAGE; }
      public string GetClassName() { return RTTI_CLASSNAME; }
      public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
      public Net.Sylerex.Services.Rush.MatchConfigID Id { get; set; }
      /// <summary>
      /// Written with ToString and parsed with EnvironmentHelpers.From, so From must accept the
      /// text that ToString produces for each Environment value.
      /// </summary>
      public Net.Sylerex.Octopus.Common.Environment Env { get; set; }
    }

    public class InRegister_JsonNetConverter : JsonNetConverter<InRegister>
    {
      /// <summary>
      /// Writes {"id": "&lt;id&gt;", "env": "&lt;env&gt;"}. Output always has id before env, but
      /// ReadJson looks keys up by name, so input order does not matter.
      /// </summary>
      public override void WriteJson(JsonWriter writer, InRegister v, JsonSerializer serializer)
      {
        writer.WriteStartObject();
        writer.WritePropertyName("id");
        writer.WriteValue(v.Id.ToString());
        writer.WritePropertyName("env");
        writer.WriteValue(v.Env.ToString());
        writer.WriteEndObject();
      }

      /// <summary>
      /// Loads the whole object and looks up each key by name; a missing "id" or "env" makes its
      /// string conversion throw.
      /// </summary>
      public override InRegister ReadJson(JsonReader reader, System.Type objectType, InRegister existingValue, bool hasExistingValue, JsonSerializer serializer)
      {
        JObject jsonObject = JObject.Load(reader);
        // Arguments follow the constructor order: the MatchConfigID first, then the Environment.
        return new InRegister
          (
            Net.Sylerex.Services.Rush.MatchConfigID.From(jsonObject["id"].Value<string>()), Net.Sylerex.Octopus.Common.EnvironmentHelpers.From(jsonObject["env"].Value<string>())
          );
      }
    }
    /// <summary>
    /// Result of the register endpoint: BasicSuccess or BasicFailure.
    /// </summary>
    [JsonConverter(typeof(OutRegister_JsonNetConverter))]
    public abstract class OutRegister
    {
      public interface IOutRegisterVisitor
      {
        void Visit(BasicSuccess visitor);
        void Visit(BasicFailure visitor);
      }

      /// <summary>
      /// Each case overrides this with a single callback to the matching visitor overload.
      /// </summary>
      public abstract void Visit(IOutRegisterVisitor visitor);
      private OutRegister() { }
      public sealed class BasicSuccess : OutRegister
      {
        public BasicSuccess(Net.Sylerex.Octopus.Common.BasicSuccess value)
        {
          Value = value; 
        }
        public Net.Sylerex.Octopus.Common.BasicSuccess Value { get; private set; }
        public override void Visit(IOutRegisterVisitor visitor) { visitor.Visit(this); }
    public static explicit operator Net.Sylerex.Octopus.Common.BasicSuccess(BasicSuccess m) { return m.Value; }
    public static explicit operator BasicSuccess(Net.Sylerex.Octopus.Common.BasicSuccess m) { return new BasicSuccess(m); }

      }
      public sealed class BasicFailure : OutRegister
      {
        public BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure value)
        {
          Value = value; 
        }
        public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }
        public override void Visit(IOutRegisterVisitor visitor) { visitor.Visit(this); }
    public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(BasicFailure m) { return m.Value; }
    public static explicit operator BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure m) { return new BasicFailure(m); }

      }
    }

    /// <summary>
    /// Writes and reads {"BasicSuccess": ...} or {"BasicFailure": ...}, in the same way as the
    /// other Out converters.
    /// </summary>
    public class OutRegister_JsonNetConverter : JsonNetConverter<OutRegister>
    {
      public override void WriteJson(JsonWriter writer, OutRegister al, JsonSerializer serializer)
      {
        writer.WriteStartObject();
        if (al is OutRegister.BasicSuccess)
        {
          writer.WritePropertyName("BasicSuccess");
          var v = (al as OutRegister.BasicSuccess).Value;
          serializer.Serialize(writer, v);
        }
        else if (al is OutRegister.BasicFailure)
        {
          writer.WritePropertyName("BasicFailure");
          var v = (al as OutRegister.BasicFailure).Value;
          serializer.Serialize(writer, v);
        }
        else
        {
          throw new System.Exception("Unknown OutRegister type: " + al);
        }

        writer.WriteEndObject();
      }

      public override OutRegister ReadJson(JsonReader reader, System.Type objectType, OutRegister existingValue, bool hasExistingValue, JsonSerializer serializer)
      {
        JObject jsonObject = JObject.Load(reader);
        // First() throws on {}, and only this first key is used to pick the case.
        JProperty firstProperty = jsonObject.Properties().First();

        switch (firstProperty.Name)
        {
          case "BasicSuccess":
          {
            var v = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicSuccess>(firstProperty.Value.CreateReader());
            return new OutRegister.BasicSuccess(v);
          }
          case "BasicFailure":
          {
            var v = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(firstProperty.Value.CreateReader());
            return new OutRegister.BasicFailure(v);
          }
          default:
            // Unknown first keys throw, naming the key in the message.
            throw new System.Exception("Unknown OutRegister type: " + firstProperty.Name);
        }
      }
    }

    ///
    /// Endpoint to unregister match configuration in realtime of passed environment
    ///
    [JsonConverter(typeof(InUnregister_JsonNetConverter))]
    public class InUnregister
    {
      public InUnregister() { }
      /// <summary>
      /// Same fields, order and wire format as InRegister; only the class names and the naming
      /// constants differ.
      /// </summary>
      public InUnregister(Net.Sylerex.Services.Rush.MatchConfigID id, Net.Sylerex.Octopus.Common.Environment env)
      {
        Id = id;
        Env = env;
      }

      public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.multiplayer.MatchmakingService";
      public static readonly string RTTI_CLASSNAME = "InUnregister";
      public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.multiplayer.MatchmakingService.InUnregister";
      public string GetPackageName() { return RTTI_PACKAGE; }
      public string GetClassName() { return RTTI_CLASSNAME; }
      public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
      /// <summary>
      /// Round-trips as a string through ToString and MatchConfigID.From, as in InRegister.
      /// </summary>
      public Net.Sylerex.Services.Rush.MatchConfigID Id { get; set; }
      public Net.Sylerex.Octopus.Common.Environment Env { get; set; }
    }

    public class InUnregister_JsonNetConverter : JsonNetConverter<InUnregister>
    {
      public override void WriteJson(JsonWriter writer, InUnregister v, JsonSerializer serializer)
      {
        writer.WriteStartObject();
        writer.WritePropertyName("id");
        writer.WriteValue(v.Id.ToString());
        writer.WritePropertyName("env");
        // Env is written with ToString, and ReadJson parses it back with EnvironmentHelpers.From.
        writer.WriteValue(v.Env.ToString());
        writer.WriteEndObject();
      }

      /// <summary>
      /// Builds a new InUnregister from the "id" and "env" strings and ignores existingValue.
      /// </summary>
      public override InUnregister ReadJson(JsonReader reader, System.Type objectType, InUnregister existingValue, bool hasExistingValue, JsonSerializer serializer)
      {
        JObject jsonObject = JObject.Load(reader);
        // A missing "id" or "env" key makes its string conversion throw.
        return new InUnregister
          (
            Net.Sylerex.Services.Rush.MatchConfigID.From(jsonObject["id"].Value<string>()), Net.Sylerex.Octopus.Common.EnvironmentHelpers.From(jsonObject["env"].Value<string>())
          );
      }
    }
    /// <summary>
    /// Result of the unregister endpoint: BasicSuccess or BasicFailure.
    /// </summary>
    [JsonConverter(typeof(OutUnregister_JsonNetConverter))]
    public abstract class OutUnregister
    {
      public interface IOutUnregisterVisitor
      {
        void Visit(BasicSuccess visitor);
        void Visit(BasicFailure visitor);
      }

      public abstract void Visit(IOutUnregisterVisitor visitor);
      private OutUnregister() { }
      /// <summary>
      /// A success wrapper of its own, separate from the BasicSuccess classes nested in the other
      /// Out unions.
      /// </summary>
      public sealed class BasicSuccess : OutUnregister
      {
        public BasicSuccess(Net.Sylerex.Octopus.Common.BasicSuccess value)
        {
          Value = value; 
        }
        public Net.Sylerex.Octopus.Common.BasicSuccess Value { get; private set; }
        public override void Visit(IOutUnregisterVisitor visitor) { visitor.Visit(this); }
    public static explicit operator Net.Sylerex.Octopus.Common.BasicSuccess(BasicSuccess m) { return m.Value; }
    public static explicit operator BasicSuccess(Net.Sylerex.Octopus.Common.BasicSuccess m) { return new BasicSuccess(m); }

      }
      public sealed class BasicFailure : OutUnregister
      {
        public BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure value)
        {
          Value = value; 
        }
        public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }
        public override void Visit(IOutUnregisterVisitor visitor) { visitor.Visit(this); }
    public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(BasicFailure m) { return m.Value; }
    public static explicit operator BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure m) { return new BasicFailure(m); }

      }
    }

    /// <summary>
    /// Last converter here, using the same single-key layout and case names as the register result.
    /// </summary>
    public class OutUnregister_JsonNetConverter : JsonNetConverter<OutUnregister>
    {
      /// <summary>
      /// Produces {"BasicSuccess": &lt;payload&gt;} or {"BasicFailure": &lt;payload&gt;}, and
      /// throws only for a null value.
      /// </summary>
      public override void WriteJson(JsonWriter writer, OutUnregister al, JsonSerializer serializer)
      {
        writer.WriteStartObject();
        if (al is OutUnregister.BasicSuccess)
        {
          writer.WritePropertyName("BasicSuccess");
          var v = (al as OutUnregister.BasicSuccess).Value;
          serializer.Serialize(writer, v);
        }
        else if (al is OutUnregister.BasicFailure)
        {
          writer.WritePropertyName("BasicFailure");
          var v = (al as OutUnregister.BasicFailure).Value;
          serializer.Serialize(writer, v);
        }
        else
        {
          throw new System.Exception("Unknown OutUnregister type: " + al);
        }

        writer.WriteEndObject();
      }

      public override OutUnregister ReadJson(JsonReader reader, System.Type objectType, OutUnregister existingValue, bool hasExistingValue, JsonSerializer serializer)
      {
        JObject jsonObject = JObject.Load(reader);
        // Throws on an empty object, and looks only at the first key.
        JProperty firstProperty = jsonObject.Properties().First();

        switch (firstProperty.Name)
        {
          case "BasicSuccess":
          {
            var v = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicSuccess>(firstProperty.Value.CreateReader());
            return new OutUnregister.BasicSuccess(v);
          }
          case "BasicFailure":
          {
            var v = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(firstProperty.Value.CreateReader());
            return new OutUnregister.BasicFailure(v);
          }
          default:
            // Any first key other than "BasicSuccess" or "BasicFailure", compared exactly, ends
            // the read with this exception.
            throw new System.Exception("Unknown OutUnregister type: " + firstProperty.Name);
        }
      }
    }
  }

}
