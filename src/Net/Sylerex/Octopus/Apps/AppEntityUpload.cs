/*
 * Carries a comment, a content string and a numeric version for an upload. Its Json.NET converter
 * writes them as a flat object with "comment", "content" and "version" and reads those three
 * properties back through the three-argument constructor. The RTTI getters return fixed package
 * and class name strings.
 */
using System;
using IRT;
using IRT.Marshaller;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Octopus.Apps
{
	[JsonConverter(typeof(Net.Sylerex.Octopus.Apps.AppEntityUpload_JsonNetConverter))]
 public class AppEntityUpload {
  /// <summary>
  /// Leaves Comment and Content null and Version at 0 until the properties are set.
  /// </summary>
  public AppEntityUpload() {}
  public AppEntityUpload(string comment, string content, long version) {
   this.Comment = comment;
   this.Content = content;
   this.Version = version;
  }

  public string GetPackageName() { return RTTI_PACKAGE; }
  public string GetClassName() { return RTTI_CLASSNAME; }
  public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
  public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps";
  public static readonly string RTTI_CLASSNAME = "AppEntityUpload";
  public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.AppEntityUpload";
  public string Comment { get; set;}
  public string Content { get; set;}
  public long Version { get; set;}
 }
  public class AppEntityUpload_JsonNetConverter : JsonNetConverter<AppEntityUpload> {
   public override void WriteJson(JsonWriter writer, AppEntityUpload v, JsonSerializer serializer) {
    writer.WriteStartObject();
    writer.WritePropertyName("comment");
    // A null Comment or Content is written as a JSON null rather than being skipped.
    writer.WriteValue((string) v.Comment);
    writer.WritePropertyName("content");
    writer.WriteValue((string) v.Content);
    writer.WritePropertyName("version");
    writer.WriteValue((long) v.Version);
    writer.WriteEndObject();
   }
   public override AppEntityUpload ReadJson(JsonReader reader, Type objectType, AppEntityUpload existingValue, bool hasExistingValue, JsonSerializer serializer) {
    JObject obj = JObject.Load(reader);
    // All three properties are required: a missing key gives null from the indexer, and Value<T>
    // then throws. A JSON null for "version" cannot become a long either.
    return new AppEntityUpload(obj["comment"].Value<string>(),obj["content"].Value<string>(),obj["version"].Value<long>());
   }
  }
}
