/*
 * Declares the AppMeta interface, an implementation AppMetaStruct, and a registry that maps RTTI
 * full class names to factories. The registry lets polymorphic AppMeta JSON be turned back into
 * objects. The static constructor fills it by scanning the executing assembly for concrete AppMeta
 * types. AppMeta_JsonNetConverter then calls CreateInstance to unwrap values, and
 * AppMetaStruct_JsonNetConverter handles the inner fields.
 */
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;



using IRT;
using IRT.Marshaller;





namespace Net.Sylerex.Services.Fingerprint
{
  [Newtonsoft.Json.JsonConverterAttribute(typeof(AppMeta_JsonNetConverter))]
  public interface AppMeta : IRTTI
  {
    Net.Sylerex.Services.Shared.AppId CreatedByApp { get; set; }
    DateTime CreatedAt { get; set; }
  }

  [Newtonsoft.Json.JsonConverterAttribute(typeof(AppMetaStruct_JsonNetConverter))]
  public class AppMetaStruct : AppMeta, IRT.IRTTI
  {
    public static readonly string RTTI_PACKAGE = "net.sylerex.services.fingerprint.AppMeta";
    public static readonly string RTTI_CLASSNAME = "Struct";
    public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.fingerprint.AppMeta.Struct";

    public AppMetaStruct() {
    }

    public AppMetaStruct(Net.Sylerex.Services.Shared.AppId createdByApp, System.DateTime createdAt) {
      CreatedByApp = createdByApp;
      CreatedAt = createdAt;
    }

    public string GetPackageName() { return RTTI_PACKAGE; }
    public string GetClassName() { return RTTI_CLASSNAME; }
    public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
    public Net.Sylerex.Services.Shared.AppId CreatedByApp { get; set; }
    public System.DateTime CreatedAt { get; set; }

    /// <summary>
    /// Returns a new AppMetaStruct holding the same two property values, so later assignments to
    /// this instance's properties do not change the returned one.
    /// </summary>
    public AppMeta ToAppMeta() {
      return new AppMetaStruct() {
        CreatedByApp = CreatedByApp,
        CreatedAt = CreatedAt
      };
    }

    /// <summary>
    /// Overwrites both properties from value; a null value throws NullReferenceException.
    /// </summary>
    public void LoadAppMeta(AppMeta value) {
      CreatedByApp = value.CreatedByApp;
      CreatedAt = value.CreatedAt;
    }

    /// <summary>
    /// Runs once before the type is first used, so the first CreateInstance call already sees the
    /// scan's results. It registers every non-interface type in the executing assembly that
    /// implements AppMeta and has a public field RTTI_FULLCLASSNAME, keyed by that field's value;
    /// for example, AppMetaStruct goes under "net.sylerex.services.fingerprint.AppMeta.Struct".
    /// Activator.CreateInstance needs a public parameterless constructor on each registered type.
    /// </summary>
    static AppMetaStruct() {
      {
        var baseType = typeof(AppMeta);
        var asms = new System.Reflection.Assembly[]{System.Reflection.Assembly.GetExecutingAssembly()};
        foreach (var asm in asms) {
          System.Type[] types = null;
          try {
            types = asm.GetTypes();
          }
          catch (Exception) {
            continue;
          }
          foreach (var tp in types) {
            if (baseType.IsAssignableFrom(tp) && !tp.IsInterface) {
              var rttiField = tp.GetField("RTTI_FULLCLASSNAME");
              if (null != rttiField)
              {
                var rtti = (string) rttiField.GetValue(null);
                Register(rtti, () => Activator.CreateInstance(tp));
              }
            }
          }
        }
      }
    } // ctor

    static Dictionary<string /* class name */, Func<object>> __ctors = new Dictionary<string /* class name */, Func<object>>();
    public static void Register(string id, Func<object> ctor) {
      // The indexer assignment replaces any factory already registered under id rather than
      // throwing on a duplicate.
      __ctors[id] = ctor;
    }

    public static void Unregister(string id) {
      __ctors.Remove(id);
    }

    public static object CreateInstance(string id) {
      Func<object> ctor;
      if (!__ctors.TryGetValue(id, out ctor)) {
        throw new Exception("Unknown class name: " + id + " for interface AppMeta.");
      }
      return ctor();
    }
  } // AppMetaStruct

  public class AppMetaStruct_JsonNetConverter : JsonNetConverter<AppMetaStruct> {
    public override void WriteJson(JsonWriter writer, AppMetaStruct v, JsonSerializer serializer) {
      writer.WriteStartObject();
      writer.WritePropertyName("createdByApp");
      writer.WriteValue(v.CreatedByApp.ToString());
      writer.WritePropertyName("createdAt");
      // UTC values use TsuDefault, and values of every other Kind use TszDefault.
      writer.WriteValue(v.CreatedAt.ToString(v.CreatedAt.Kind == DateTimeKind.Utc ? JsonNetTimeFormats.TsuDefault : JsonNetTimeFormats.TszDefault));
      writer.WriteEndObject();
    }

    public override AppMetaStruct ReadJson(JsonReader reader, Type objectType, AppMetaStruct existingValue, bool hasExistingValue, JsonSerializer serializer) {
      var jo = JObject.Load(reader);
      var q0 = Net.Sylerex.Services.Shared.AppId.From(jo["createdByApp"].Value<string>());
      var q1 = System.DateTime.ParseExact(jo["createdAt"].Value<string>(), JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None);
      return new AppMetaStruct(q0, q1);
    }
  }

} // Net.Sylerex.Services.Fingerprint
