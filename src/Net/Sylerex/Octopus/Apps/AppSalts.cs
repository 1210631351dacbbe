/*
 * Holds two salt strings, one for live and one for sandbox, and converts them to and from a JSON
 * object with "live" and "sandbox" members. The RTTI getters return fixed package and class names.
 */
using System;
using IRT;
using IRT.Marshaller;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Octopus.Apps
{
	[JsonConverter(typeof(Net.Sylerex.Octopus.Apps.AppSalts_JsonNetConverter))]
 public class AppSalts {
  /// <summary>
  /// Leaves both strings null until they are set.
  /// </summary>
  public AppSalts() {}
  public AppSalts(string live, string sandbox) {
   this.Live = live;
   this.Sandbox = sandbox;
  }

  public string GetPackageName() { return RTTI_PACKAGE; }
  public string GetClassName() { return RTTI_CLASSNAME; }
  public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
  public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps";
  public static readonly string RTTI_CLASSNAME = "AppSalts";
  public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.AppSalts";
  public string Live { get; set;}
  public string Sandbox { get; set;}
 }
  public class AppSalts_JsonNetConverter : JsonNetConverter<AppSalts> {
   public override void WriteJson(JsonWriter writer, AppSalts v, JsonSerializer serializer) {
    writer.WriteStartObject();
    writer.WritePropertyName("live");
    // Null strings are written as JSON nulls, and reading gives them back as null strings.
    writer.WriteValue((string) v.Live);
    writer.WritePropertyName("sandbox");
    writer.WriteValue((string) v.Sandbox);
    writer.WriteEndObject();
   }
   public override AppSalts ReadJson(JsonReader reader, Type objectType, AppSalts existingValue, bool hasExistingValue, JsonSerializer serializer) {
    JObject obj = JObject.Load(reader);
    // Both keys must be present: a missing one makes the indexer return null, and Value<string>
    // throws on it.
    return new AppSalts(obj["live"].Value<string>(),obj["sandbox"].Value<string>());
   }
  }
}
