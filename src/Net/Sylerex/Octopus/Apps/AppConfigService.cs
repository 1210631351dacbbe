/*
 * Defines the JSON request and response messages for five operations named Get, Put, GetContent,
 * Promote and GetPromotions, each as an In type carrying the call's arguments and an Out type
 * carrying its result. Every message class names its Json.NET converter through a JsonConverter
 * attribute, so serializing or deserializing that class always runs the matching converter
 * declared just after it. Request converters write a flat object keyed by camel-cased argument
 * names, turning AppID and SpaceID values into strings with ToString and back with their From
 * factories. Response types are closed two-case unions, either a success payload or an
 * AppsServiceFailure wrapping a BasicFailure, and their converters encode the case as the key of a
 * one-property wrapper object. Callers branch on a response either through its visitor interface
 * or through the explicit casts to and from the payload.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Octopus.Apps {
  /// <summary>
  /// Static holder with no state of its own; the nested types reach one another by simple names,
  /// and every RTTI package string ends with this container's name after the namespace.
  /// </summary>
  public static class AppConfigService {
   
    /// <summary>
    /// Request for Get: which app to read plus two flags. The attribute makes Json.NET use
    /// InGet_JsonNetConverter for this type wherever it appears, including inside another object.
    /// </summary>
    [JsonConverter(typeof(InGet_JsonNetConverter))]
    public class InGet {
  
      /// <summary>
      /// RTTI strings are static and the same for every instance; the three Get…Name methods below
      /// only return them, so they describe the type, not the values an instance holds.
      /// </summary>
      public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps.AppConfigService";
      public static readonly string RTTI_CLASSNAME = "InGet";
      /// <summary>
      /// Equals RTTI_PACKAGE + "." + RTTI_CLASSNAME, for example
      /// "net.sylerex.octopus.apps.AppConfigService" + "." + "InGet".
      /// </summary>
      public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.AppConfigService.InGet";
  
      /// <summary>
      /// Leaves AppID at its default and both flags false; the converter never uses this
      /// constructor and always builds through the three-argument one.
      /// </summary>
      public InGet() {
      }
      public InGet(AppID appID, bool lastVersionContent, bool includePromotions) {
        AppID = appID;
        LastVersionContent = lastVersionContent;
        IncludePromotions = includePromotions;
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
  
      public AppID AppID { get; set; }
      public bool LastVersionContent { get; set; }
      public bool IncludePromotions { get; set; }
    }
  
    /// <summary>
    /// Fixed-shape converter: it writes exactly the keys appID, lastVersionContent and
    /// includePromotions, and reads all three back.
    /// </summary>
    public class InGet_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InGet> {
      /// <summary>
      /// Keys go out in a fixed order; for example an ID with LastVersionContent true and
      /// IncludePromotions false gives
      /// {"appID":"…","lastVersionContent":true,"includePromotions":false}.
      /// </summary>
      public override void WriteJson(JsonWriter writer, InGet v, JsonSerializer serializer) {
        writer.WriteStartObject();
          
        writer.WritePropertyName("appID");
        // AppID is written as its ToString text and ReadJson rebuilds it with AppID.From, so those
        // two must stay inverse for a round trip to return an equal ID.
        writer.WriteValue(v.AppID.ToString());
          
        writer.WritePropertyName("lastVersionContent");
        writer.WriteValue(v.LastVersionContent);
          
        writer.WritePropertyName("includePromotions");
        writer.WriteValue(v.IncludePromotions);
          
        writer.WriteEndObject();
      }

      /// <summary>
      /// Loads the whole object into a JObject first, so key order in the input does not matter and
      /// extra keys are ignored.
      /// </summary>
      public override InGet ReadJson(JsonReader reader, Type objectType, InGet existingValue, bool hasExistingValue, JsonSerializer serializer) {
        var jsonObject = Newtonsoft.Json.Linq.JObject.Load(reader);
        // All three keys are required here: indexing an absent key gives null, and Value<T> on
        // that fails rather than falling back to a default.
        var appID_JoVal = jsonObject["appID"].Value<string>();
        var lastVersionContent_JoVal = jsonObject["lastVersionContent"].Value<bool>();
        var includePromotions_JoVal = jsonObject["includePromotions"].Value<bool>();
        var value = new InGet(AppID.From(appID_JoVal), lastVersionContent_JoVal, includePromotions_JoVal);
        return value;
      }
    }
  

    /// <summary>
    /// Result of Get: either the AppEntities payload or an AppsServiceFailure. The private
    /// constructor means only classes nested here can derive from OutGet, so these two cases are
    /// the whole set.
    /// </summary>
    [JsonConverter(typeof(OutGet_JsonNetConverter))]
    public abstract class OutGet {
      private OutGet(){}
      
      /// <summary>
      /// One Visit overload per case; a caller implements both to handle every outcome without type
      /// tests.
      /// </summary>
      public interface IOutGetVisitor {
        void Visit(AppEntities visitor);
        void Visit(AppsServiceFailure visitor);
      }
      /// <summary>
      /// Each case overrides this by passing itself, so overload resolution on the case's own
      /// static type selects the matching Visit overload.
      /// </summary>
      public abstract void Visit(IOutGetVisitor visitor);

      /// <summary>
      /// Success case. Inside OutGet this name hides the namespace-level AppEntities type, which is
      /// why the constructor and Value use the fully qualified payload type.
      /// </summary>
      public sealed class AppEntities : OutGet {
        public AppEntities(Net.Sylerex.Octopus.Apps.AppEntities value) {
          Value = value;
        }
        public Net.Sylerex.Octopus.Apps.AppEntities Value { get; private set; }
        public override void Visit(IOutGetVisitor visitor) { visitor.Visit(this); }
        
 	    /// <summary>
 	    /// The explicit casts unwrap to the payload or wrap a payload in a new case object;
 	    /// wrapping allocates each time, so two casts of the same payload give distinct instances.
 	    /// </summary>
 	    public static explicit operator Net.Sylerex.Octopus.Apps.AppEntities(AppEntities m) {
 		    return m.Value;
 	    }

 	    public static explicit operator AppEntities(Net.Sylerex.Octopus.Apps.AppEntities m) {
 		    return new AppEntities(m);
 	    }
      }

      /// <summary>
      /// Failure case carrying a BasicFailure; each Out type declares its own AppsServiceFailure
      /// class, so a failure from one operation's result is a different type from another's.
      /// </summary>
      public sealed class AppsServiceFailure : OutGet {
        public AppsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value) {
          Value = value;
        }
        public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }
        public override void Visit(IOutGetVisitor visitor) { visitor.Visit(this); }
        
 	    public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(AppsServiceFailure m) {
 		    return m.Value;
 	    }

 	    public static explicit operator AppsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m) {
 		    return new AppsServiceFailure(m);
 	    }
      }
    }
  
    /// <summary>
    /// Encodes the case as a one-key wrapper: a failure becomes {"AppsServiceFailure": &lt;failure
    /// JSON&gt;} and a success becomes {"AppEntities": &lt;entities JSON&gt;}.
    /// </summary>
    public class OutGet_JsonNetConverter : IRT.Marshaller.JsonNetConverter<OutGet> {
      public override void WriteJson(JsonWriter writer, OutGet al, JsonSerializer serializer) {
        writer.WriteStartObject();
        // Type tests pick the case; their order does not matter because the two cases are sealed
        // and unrelated.
        if (al is OutGet.AppEntities) {
          writer.WritePropertyName("AppEntities");
          var v = (al as OutGet.AppEntities).Value;
          // The payload goes through the passed serializer, so its own converter or the
          // serializer's settings decide its inner shape.
          serializer.Serialize(writer, v);
        } else if (al is OutGet.AppsServiceFailure) {
          writer.WritePropertyName("AppsServiceFailure");
          var v = (al as OutGet.AppsServiceFailure).Value;
          serializer.Serialize(writer, v);
        } else {
          // With the two nested cases as the only possible subclasses, this branch is reached only
          // when al is null, and the message then has nothing after the colon.
          throw new System.Exception("Unknown OutGet type: " + al);
        }
        writer.WriteEndObject();
      }

      /// <summary>
      /// Reads the wrapper back: the first property's name picks the case, and that property's
      /// value is deserialized as the case's payload.
      /// </summary>
      public override OutGet ReadJson(JsonReader reader, Type objectType, OutGet existingValue, bool hasExistingValue, JsonSerializer serializer) {
        var jsonObject = Newtonsoft.Json.Linq.JObject.Load(reader);
        // Only the first property counts and later keys are ignored; an empty object {} makes
        // First() throw InvalidOperationException before the switch.
        var key = jsonObject.Properties().First().Name;
        switch(key) {
          case "AppEntities": {
            // Here the unqualified AppEntities is the namespace-level payload type, not
            // OutGet.AppEntities, because this converter sits outside OutGet; CreateReader hands
            // the serializer just that payload token.
            var v = serializer.Deserialize<AppEntities>(jsonObject[key].CreateReader());
            return new OutGet.AppEntities(v);
          }
          case "AppsServiceFailure": {
            var v = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(jsonObject[key].CreateReader());
            return new OutGet.AppsServiceFailure(v);
          }
        }
        // A key matching no case, such as "Failure", ends here with that key in the message.
        throw new System.Exception("Unknown OutGet type: " + key);
      }
    }
  
    /// <summary>
    /// Request for Put: target app plus an upload payload, with the same RTTI strings and
    /// constructor pattern as InGet.
    /// </summary>
    [JsonConverter(typeof(InPut_JsonNetConverter))]
    public class InPut {
  
      public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps.AppConfigService";
      public static readonly string RTTI_CLASSNAME = "InPut";
      public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.AppConfigService.InPut";
  
      public InPut() {
      }
      public InPut(AppID appID, AppEntityUpload upload) {
        AppID = appID;
        Upload = upload;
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
  
      public AppID AppID { get; set; }
      public AppEntityUpload Upload { get; set; }
    }
  
    public class InPut_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InPut> {
      public override void WriteJson(JsonWriter writer, InPut v, JsonSerializer serializer) {
        writer.WriteStartObject();
          
        writer.WritePropertyName("appID");
        writer.WriteValue(v.AppID.ToString());
          
        writer.WritePropertyName("upload");
        // Unlike the scalar fields, upload is a nested object, so it is written through the
        // serializer and follows AppEntityUpload's own JSON mapping.
        serializer.Serialize(writer, v.Upload);
          
        writer.WriteEndObject();
      }

      public override InPut ReadJson(JsonReader reader, Type objectType, InPut existingValue, bool hasExistingValue, JsonSerializer serializer) {
        var jsonObject = Newtonsoft.Json.Linq.JObject.Load(reader);
        var appID_JoVal = jsonObject["appID"].Value<string>();
        // upload is required: an absent key indexes to null and CreateReader on it throws; when
        // present, the serializer reads only that sub-object.
        var upload_JoVal = serializer.Deserialize<AppEntityUpload>(jsonObject["upload"].CreateReader());
        var value = new InPut(AppID.From(appID_JoVal), upload_JoVal);
        return value;
      }
    }
  

    /// <summary>
    /// Result of Put: the new AppEntityVersion or a failure, in the same closed two-case form as
    /// OutGet with its own visitor interface.
    /// </summary>
    [JsonConverter(typeof(OutPut_JsonNetConverter))]
    public abstract class OutPut {
      private OutPut(){}
      
      public interface IOutPutVisitor {
        void Visit(AppEntityVersion visitor);
        void Visit(AppsServiceFailure visitor);
      }
      public abstract void Visit(IOutPutVisitor visitor);

      public sealed class AppEntityVersion : OutPut {
        public AppEntityVersion(Net.Sylerex.Octopus.Apps.AppEntityVersion value) {
          Value = value;
        }
        public Net.Sylerex.Octopus.Apps.AppEntityVersion Value { get; private set; }
        public override void Visit(IOutPutVisitor visitor) { visitor.Visit(this); }
        
 	    public static explicit operator Net.Sylerex.Octopus.Apps.AppEntityVersion(AppEntityVersion m) {
 		    return m.Value;
 	    }

 	    public static explicit operator AppEntityVersion(Net.Sylerex.Octopus.Apps.AppEntityVersion m) {
 		    return new AppEntityVersion(m);
 	    }
      }

      public sealed class AppsServiceFailure : OutPut {
        public AppsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value) {
          Value = value;
        }
        public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }
        public override void Visit(IOutPutVisitor visitor) { visitor.Visit(this); }
        
 	    public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(AppsServiceFailure m) {
 		    return m.Value;
 	    }

 	    public static explicit operator AppsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m) {
 		    return new AppsServiceFailure(m);
 	    }
      }
    }
  
    /// <summary>
    /// Same wrapper encoding as OutGet_JsonNetConverter, with AppEntityVersion as the success key.
    /// </summary>
    public class OutPut_JsonNetConverter : IRT.Marshaller.JsonNetConverter<OutPut> {
      public override void WriteJson(JsonWriter writer, OutPut al, JsonSerializer serializer) {
        writer.WriteStartObject();
        if (al is OutPut.AppEntityVersion) {
          writer.WritePropertyName("AppEntityVersion");
          var v = (al as OutPut.AppEntityVersion).Value;
          serializer.Serialize(writer, v);
        } else if (al is OutPut.AppsServiceFailure) {
          writer.WritePropertyName("AppsServiceFailure");
          var v = (al as OutPut.AppsServiceFailure).Value;
          serializer.Serialize(writer, v);
        } else {
          throw new System.Exception("Unknown OutPut type: " + al);
        }
        writer.WriteEndObject();
      }

      public override OutPut ReadJson(JsonReader reader, Type objectType, OutPut existingValue, bool hasExistingValue, JsonSerializer serializer) {
        var jsonObject = Newtonsoft.Json.Linq.JObject.Load(reader);
        var key = jsonObject.Properties().First().Name;
        switch(key) {
          case "AppEntityVersion": {
            // AppEntityVersion here again names the namespace-level payload type, since this
            // converter is outside OutPut.
            var v = serializer.Deserialize<AppEntityVersion>(jsonObject[key].CreateReader());
            return new OutPut.AppEntityVersion(v);
          }
          case "AppsServiceFailure": {
            var v = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(jsonObject[key].CreateReader());
            return new OutPut.AppsServiceFailure(v);
          }
        }
        throw new System.Exception("Unknown OutPut type: " + key);
      }
    }
  
    /// <summary>
    /// Request for GetContent: an app and a version number of type long.
    /// </summary>
    [JsonConverter(typeof(InGetContent_JsonNetConverter))]
    public class InGetContent {
  
      public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps.AppConfigService";
      public static readonly string RTTI_CLASSNAME = "InGetContent";
      public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.AppConfigService.InGetContent";
  
      public InGetContent() {
      }
      public InGetContent(AppID appID, long version) {
        AppID = appID;
        Version = version;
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
  
      public AppID AppID { get; set; }
      public long Version { get; set; }
    }
  
    public class InGetContent_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InGetContent> {
      public override void WriteJson(JsonWriter writer, InGetContent v, JsonSerializer serializer) {
        writer.WriteStartObject();
          
        writer.WritePropertyName("appID");
        writer.WriteValue(v.AppID.ToString());
          
        writer.WritePropertyName("version");
        // Version is written as a JSON number rather than a string and is read back with
        // Value<long>.
        writer.WriteValue(v.Version);
          
        writer.WriteEndObject();
      }

      public override InGetContent ReadJson(JsonReader reader, Type objectType, InGetContent existingValue, bool hasExistingValue, JsonSerializer serializer) {
        var jsonObject = Newtonsoft.Json.Linq.JObject.Load(reader);
        var appID_JoVal = jsonObject["appID"].Value<string>();
        var version_JoVal = jsonObject["version"].Value<long>();
        var value = new InGetContent(AppID.From(appID_JoVal), version_JoVal);
        return value;
      }
    }
  

    /// <summary>
    /// Result of GetContent: AppEntityContent or a failure, in the same closed two-case form.
    /// </summary>
    [JsonConverter(typeof(OutGetContent_JsonNetConverter))]
    public abstract class OutGetContent {
      private OutGetContent(){}
      
      public interface IOutGetContentVisitor {
        void Visit(AppEntityContent visitor);
        void Visit(AppsServiceFailure visitor);
      }
      public abstract void Visit(IOutGetContentVisitor visitor);

      public sealed class AppEntityContent : OutGetContent {
        public AppEntityContent(Net.Sylerex.Octopus.Apps.AppEntityContent value) {
          Value = value;
        }
        public Net.Sylerex.Octopus.Apps.AppEntityContent Value { get; private set; }
        public override void Visit(IOutGetContentVisitor visitor) { visitor.Visit(this); }
        
 	    public static explicit operator Net.Sylerex.Octopus.Apps.AppEntityContent(AppEntityContent m) {
 		    return m.Value;
 	    }

 	    public static explicit operator AppEntityContent(Net.Sylerex.Octopus.Apps.AppEntityContent m) {
 		    return new AppEntityContent(m);
 	    }
      }

      public sealed class AppsServiceFailure : OutGetContent {
        public AppsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value) {
          Value = value;
        }
        public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }
        public override void Visit(IOutGetContentVisitor visitor) { visitor.Visit(this); }
        
 	    public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(AppsServiceFailure m) {
 		    return m.Value;
 	    }

 	    public static explicit operator AppsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m) {
 		    return new AppsServiceFailure(m);
 	    }
      }
    }
  
    /// <summary>
    /// Wrapper keys are AppEntityContent and AppsServiceFailure; reading follows the same first-key
    /// rule as the other result converters.
    /// </summary>
    public class OutGetContent_JsonNetConverter : IRT.Marshaller.JsonNetConverter<OutGetContent> {
      public override void WriteJson(JsonWriter writer, OutGetContent al, JsonSerializer serializer) {
        writer.WriteStartObject();
        if (al is OutGetContent.AppEntityContent) {
          writer.WritePropertyName("AppEntityContent");
          var v = (al as OutGetContent.AppEntityContent).Value;
          serializer.Serialize(writer, v);
        } else if (al is OutGetContent.AppsServiceFailure) {
          writer.WritePropertyName("AppsServiceFailure");
          var v = (al as OutGetContent.AppsServiceFailure).Value;
          serializer.Serialize(writer, v);
        } else {
          throw new System.Exception("Unknown OutGetContent type: " + al);
        }
        writer.WriteEndObject();
      }

      public override OutGetContent ReadJson(JsonReader reader, Type objectType, OutGetContent existingValue, bool hasExistingValue, JsonSerializer serializer) {
        var jsonObject = Newtonsoft.Json.Linq.JObject.Load(reader);
        var key = jsonObject.Properties().First().Name;
        switch(key) {
          case "AppEntityContent": {
            var v = serializer.Deserialize<AppEntityContent>(jsonObject[key].CreateReader());
            return new OutGetContent.AppEntityContent(v);
          }
          case "AppsServiceFailure": {
            var v = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(jsonObject[key].CreateReader());
            return new OutGetContent.AppsServiceFailure(v);
          }
        }
        throw new System.Exception("Unknown OutGetContent type: " + key);
      }
    }
  
    /// <summary>
    /// Request for Promote: app, version, environment, a forced flag and two space identifiers;
    /// FromSpace and ToSpace are the only fields in this container that may be left out of the
    /// JSON.
    /// </summary>
    [JsonConverter(typeof(InPromote_JsonNetConverter))]
    public class InPromote {
  
      public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps.AppConfigService";
      public static readonly string RTTI_CLASSNAME = "InPromote";
      public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.AppConfigService.InPromote";
  
      public InPromote() {
      }
      /// <summary>
      /// fromSpace and toSpace may be null; the converter passes null for either one when its key
      /// is missing.
      /// </summary>
      public InPromote(AppID appID, long version, Net.Sylerex.Octopus.Common.Environment env, bool forced, SpaceID fromSpace, SpaceID toSpace) {
        AppID = appID;
        Version = version;
        Env = env;
        Forced = forced;
        FromSpace = fromSpace;
        ToSpace = toSpace;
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
  
      public AppID AppID { get; set; }
      public long Version { get; set; }
      public Net.Sylerex.Octopus.Common.Environment Env { get; set; }
      public bool Forced { get; set; }
      public SpaceID FromSpace { get; set; }
      public SpaceID ToSpace { get; set; }
    }
  
    /// <summary>
    /// Writes appID, version, env and forced in every case, and fromSpace and toSpace only when
    /// they are set.
    /// </summary>
    public class InPromote_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InPromote> {
      public override void WriteJson(JsonWriter writer, InPromote v, JsonSerializer serializer) {
        writer.WriteStartObject();
          
        writer.WritePropertyName("appID");
        writer.WriteValue(v.AppID.ToString());
          
        writer.WritePropertyName("version");
        writer.WriteValue(v.Version);
          
        writer.WritePropertyName("env");
        // Env goes out as its ToString text and comes back through EnvironmentHelpers.From, so the
        // two must agree on the text form of every Environment value.
        writer.WriteValue(v.Env.ToString());
          
        writer.WritePropertyName("forced");
        writer.WriteValue(v.Forced);
        // A null space is left out rather than written as JSON null; with FromSpace null and
        // ToSpace set, the output is {"appID":…,"version":3,"env":…,"forced":false,"toSpace":…}.
        if (v.FromSpace != null) {
          writer.WritePropertyName("fromSpace");
          writer.WriteValue(v.FromSpace.ToString());
        }
        if (v.ToSpace != null) {
          writer.WritePropertyName("toSpace");
          writer.WriteValue(v.ToSpace.ToString());
        }
          
        writer.WriteEndObject();
      }

      public override InPromote ReadJson(JsonReader reader, Type objectType, InPromote existingValue, bool hasExistingValue, JsonSerializer serializer) {
        var jsonObject = Newtonsoft.Json.Linq.JObject.Load(reader);
        var appID_JoVal = jsonObject["appID"].Value<string>();
        var version_JoVal = jsonObject["version"].Value<long>();
        var env_JoVal = jsonObject["env"].Value<string>();
        var forced_JoVal = jsonObject["forced"].Value<bool>();
        SpaceID fromSpace_JoVal = null;
        // An absent key and an explicit JSON null both leave the space null, so input with or
        // without null entries reads the same.
        if (jsonObject["fromSpace"] != null && jsonObject["fromSpace"].Type != Newtonsoft.Json.Linq.JTokenType.Null) {
          fromSpace_JoVal = SpaceID.From(jsonObject["fromSpace"].Value<string>());
        }
        SpaceID toSpace_JoVal = null;
        if (jsonObject["toSpace"] != null && jsonObject["toSpace"].Type != Newtonsoft.Json.Linq.JTokenType.Null) {
          toSpace_JoVal = SpaceID.From(jsonObject["toSpace"].Value<string>());
        }
        var value = new InPromote(AppID.From(appID_JoVal), version_JoVal, Net.Sylerex.Octopus.Common.EnvironmentHelpers.From(env_JoVal), forced_JoVal, fromSpace_JoVal, toSpace_JoVal);
        return value;
      }
    }
  

    /// <summary>
    /// Result of Promote: AppEntityPromotion or a failure, with the usual visitor and casts.
    /// </summary>
    [JsonConverter(typeof(OutPromote_JsonNetConverter))]
    public abstract class OutPromote {
      private OutPromote(){}
      
      public interface IOutPromoteVisitor {
        void Visit(AppEntityPromotion visitor);
        void Visit(AppsServiceFailure visitor);
      }
      public abstract void Visit(IOutPromoteVisitor visitor);

      public sealed class AppEntityPromotion : OutPromote {
        public AppEntityPromotion(Net.Sylerex.Octopus.Apps.AppEntityPromotion value) {
          Value = value;
        }
        public Net.Sylerex.Octopus.Apps.AppEntityPromotion Value { get; private set; }
        public override void Visit(IOutPromoteVisitor visitor) { visitor.Visit(this); }
        
 	    public static explicit operator Net.Sylerex.Octopus.Apps.AppEntityPromotion(AppEntityPromotion m) {
 		    return m.Value;
 	    }

 	    public static explicit operator AppEntityPromotion(Net.Sylerex.Octopus.Apps.AppEntityPromotion m) {
 		    return new AppEntityPromotion(m);
 	    }
      }

      public sealed class AppsServiceFailure : OutPromote {
        public AppsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value) {
          Value = value;
        }
        public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }
        public override void Visit(IOutPromoteVisitor visitor) { visitor.Visit(this); }
        
 	    public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(AppsServiceFailure m) {
 		    return m.Value;
 	    }

 	    public static explicit operator AppsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m) {
 		    return new AppsServiceFailure(m);
 	    }
      }
    }
  
    /// <summary>
    /// Success is keyed AppEntityPromotion and failure AppsServiceFailure, one key per wrapper.
    /// </summary>
    public class OutPromote_JsonNetConverter : IRT.Marshaller.JsonNetConverter<OutPromote> {
      public override void WriteJson(JsonWriter writer, OutPromote al, JsonSerializer serializer) {
        writer.WriteStartObject();
        if (al is OutPromote.AppEntityPromotion) {
          writer.WritePropertyName("AppEntityPromotion");
          var v = (al as OutPromote.AppEntityPromotion).Value;
          serializer.Serialize(writer, v);
        } else if (al is OutPromote.AppsServiceFailure) {
          writer.WritePropertyName("AppsServiceFailure");
          var v = (al as OutPromote.AppsServiceFailure).Value;
          serializer.Serialize(writer, v);
        } else {
          throw new System.Exception("Unknown OutPromote type: " + al);
        }
        writer.WriteEndObject();
      }

      public override OutPromote ReadJson(JsonReader reader, Type objectType, OutPromote existingValue, bool hasExistingValue, JsonSerializer serializer) {
        var jsonObject = Newtonsoft.Json.Linq.JObject.Load(reader);
        var key = jsonObject.Properties().First().Name;
        switch(key) {
          case "AppEntityPromotion": {
            // The namespace-level AppEntityPromotion payload type is read from the first key's
            // value.
            var v = serializer.Deserialize<AppEntityPromotion>(jsonObject[key].CreateReader());
            return new OutPromote.AppEntityPromotion(v);
          }
          case "AppsServiceFailure": {
            var v = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(jsonObject[key].CreateReader());
            return new OutPromote.AppsServiceFailure(v);
          }
        }
        throw new System.Exception("Unknown OutPromote type: " + key);
      }
    }
  
    /// <summary>
    /// Request for GetPromotions: only the app identifier, so its JSON is the single key appID.
    /// </summary>
    [JsonConverter(typeof(InGetPromotions_JsonNetConverter))]
    public class InGetPromotions {
  
      public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps.AppConfigService";
      public static readonly string RTTI_CLASSNAME = "InGetPromotions";
      public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.AppConfigService.InGetPromotions";
  
      public InGetPromotions() {
      }
      public InGetPromotions(AppID appID) {
        AppID = appID;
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
  
      public AppID AppID { get; set; }
    }
  
    public class InGetPromotions_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InGetPromotions> {
      public override void WriteJson(JsonWriter writer, InGetPromotions v, JsonSerializer serializer) {
        writer.WriteStartObject();
          
        writer.WritePropertyName("appID");
        writer.WriteValue(v.AppID.ToString());
          
        writer.WriteEndObject();
      }

      public override InGetPromotions ReadJson(JsonReader reader, Type objectType, InGetPromotions existingValue, bool hasExistingValue, JsonSerializer serializer) {
        var jsonObject = Newtonsoft.Json.Linq.JObject.Load(reader);
        var appID_JoVal = jsonObject["appID"].Value<string>();
        var value = new InGetPromotions(AppID.From(appID_JoVal));
        return value;
      }
    }
  
    /// <summary>
    /// Result of GetPromotions: the AppEntityPromotions payload or a failure.
    /// </summary>
    [JsonConverter(typeof(OutGetPromotions_JsonNetConverter))]
    public abstract class OutGetPromotions {
      private OutGetPromotions(){}
      
      public interface IOutGetPromotionsVisitor {
        void Visit(AppEntityPromotions visitor);
        void Visit(AppsServiceFailure visitor);
      }
      public abstract void Visit(IOutGetPromotionsVisitor visitor);

      public sealed class AppEntityPromotions : OutGetPromotions {
        public AppEntityPromotions(Net.Sylerex.Octopus.Apps.AppEntityPromotions value) {
          Value = value;
        }
        public Net.Sylerex.Octopus.Apps.AppEntityPromotions Value { get; private set; }
        public override void Visit(IOutGetPromotionsVisitor visitor) { visitor.Visit(this); }
        
 	    public static explicit operator Net.Sylerex.Octopus.Apps.AppEntityPromotions(AppEntityPromotions m) {
 		    return m.Value;
 	    }

 	    public static explicit operator AppEntityPromotions(Net.Sylerex.Octopus.Apps.AppEntityPromotions m) {
 		    return new AppEntityPromotions(m);
 	    }
      }

      public sealed class AppsServiceFailure : OutGetPromotions {
        public AppsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value) {
          Value = value;
        }
        public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }
        public override void Visit(IOutGetPromotionsVisitor visitor) { visitor.Visit(this); }
        
 	    public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(AppsServiceFailure m) {
 		    return m.Value;
 	    }

 	    public static explicit operator AppsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m) {
 		    return new AppsServiceFailure(m);
 	    }
      }
    }
  
    public class OutGetPromotions_JsonNetConverter : IRT.Marshaller.JsonNetConverter<OutGetPromotions> {
      public override void WriteJson(JsonWriter writer, OutGetPromotions al, JsonSerializer serializer) {
        writer.WriteStartObject();
        if (al is OutGetPromotions.AppEntityPromotions) {
          writer.WritePropertyName("AppEntityPromotions");
          var v = (al as OutGetPromotions.AppEntityPromotions).Value;
          serializer.Serialize(writer, v);
        } else if (al is OutGetPromotions.AppsServiceFailure) {
          writer.WritePropertyName("AppsServiceFailure");
          var v = (al as OutGetPromotions.AppsServiceFailure).Value;
          serializer.Serialize(writer, v);
        } else {
          throw new System.Exception("Unknown OutGetPromotions type: " + al);
        }
        writer.WriteEndObject();
      }

      public override OutGetPromotions ReadJson(JsonReader reader, Type objectType, OutGetPromotions existingValue, bool hasExistingValue, JsonSerializer serializer) {
        var jsonObject = Newtonsoft.Json.Linq.JObject.Load(reader);
        // As in the other result converters, only the first key decides;
        // {"AppsServiceFailure":…,"AppEntityPromotions":…} reads as a failure.
        var key = jsonObject.Properties().First().Name;
        switch(key) {
          case "AppEntityPromotions": {
            // AppEntityPromotions names the namespace-level payload type here, not the nested case
            // class.
            var v = serializer.Deserialize<AppEntityPromotions>(jsonObject[key].CreateReader());
            return new OutGetPromotions.AppEntityPromotions(v);
          }
          case "AppsServiceFailure": {
            var v = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(jsonObject[key].CreateReader());
            return new OutGetPromotions.AppsServiceFailure(v);
          }
        }
        throw new System.Exception("Unknown OutGetPromotions type: " + key);
      }
    }
  }
}
