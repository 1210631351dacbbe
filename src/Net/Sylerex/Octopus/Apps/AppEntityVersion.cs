/*
 * Records a version entry with its comment, update time, author and version number. The converter
 * writes a flat JSON object in which the time becomes formatted text and the author its ToString
 * form. Reading parses the time text with one fixed format and rebuilds the author with
 * UserID.From.
 */
using System;
using IRT;
using IRT.Marshaller;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Octopus.Apps
{
	[JsonConverter(typeof(Net.Sylerex.Octopus.Apps.AppEntityVersion_JsonNetConverter))]
 public class AppEntityVersion {
  public AppEntityVersion() {}
  public AppEntityVersion(string comment, DateTime updatedAt, Net.Sylerex.Octopus.Auth.UserID author, long version) {
   this.Comment = comment;
   this.UpdatedAt = updatedAt;
   this.Author = author;
   this.Version = version;
  }

  public string GetPackageName() { return RTTI_PACKAGE; }
  public string GetClassName() { return RTTI_CLASSNAME; }
  public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
  public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps";
  public static readonly string RTTI_CLASSNAME = "AppEntityVersion";
  public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.AppEntityVersion";
  public string Comment { get; set;}
  public DateTime UpdatedAt { get; set;}
  public Net.Sylerex.Octopus.Auth.UserID Author { get; set;}
  public long Version { get; set;}
 }
  public class AppEntityVersion_JsonNetConverter : JsonNetConverter<AppEntityVersion> {
   public override void WriteJson(JsonWriter writer, AppEntityVersion v, JsonSerializer serializer) {
    writer.WriteStartObject();
    writer.WritePropertyName("comment");
    writer.WriteValue((string) v.Comment);
    writer.WritePropertyName("updatedAt");
    // The format is chosen by DateTime.Kind: a value from DateTime.UtcNow has Kind Utc and takes
    // TsuDefault, while both Local and Unspecified values take TszDefault.
    writer.WriteValue((string) v.UpdatedAt.ToString(v.UpdatedAt.Kind == DateTimeKind.Utc ? IRT.Marshaller.JsonNetTimeFormats.TsuDefault : IRT.Marshaller.JsonNetTimeFormats.TszDefault));
    writer.WritePropertyName("author");
    // The author is stored as its string form, and ReadJson turns it back with UserID.From.
    writer.WriteValue(v.Author.ToString());
    writer.WritePropertyName("version");
    writer.WriteValue((long) v.Version);
    writer.WriteEndObject();
   }
   public override AppEntityVersion ReadJson(JsonReader reader, Type objectType, AppEntityVersion existingValue, bool hasExistingValue, JsonSerializer serializer) {
    JObject obj = JObject.Load(reader);
    // updatedAt is parsed with ParseExact against Tsz under the invariant culture and
    // DateTimeStyles.None, so text in any other layout throws a FormatException. A missing
    // "comment", "updatedAt", "author" or "version" makes the indexer return null, and Value<T>
    // throws.
    return new AppEntityVersion(obj["comment"].Value<string>(),DateTime.ParseExact(obj["updatedAt"].Value<string>(), IRT.Marshaller.JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None),Net.Sylerex.Octopus.Auth.UserID.From(obj["author"].Value<string>()),obj["version"].Value<long>());
   }
  }
}
