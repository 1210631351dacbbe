/*
 * Describes a flow: its name, update time, design, tags, id, content and creator. It implements
 * the FlowData and FlowBriefData interfaces. ToFlowData and LoadFlowData move the shared subset of
 * fields between an AppFlow and any FlowData. The Json.NET converter writes the flow as one
 * object, with the time formatted by its DateTimeKind, the tags as an array that the serializer
 * fills, and the id and creator as strings. Reading reverses each step and passes the values to
 * the seven-argument constructor in its parameter order.
 */
using System;
using System.Collections.Generic;
using IRT;
using IRT.Marshaller;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Octopus.Apps
{
	[JsonConverter(typeof(Net.Sylerex.Octopus.Apps.AppFlow_JsonNetConverter))]
 public class AppFlow : Net.Sylerex.Octopus.Apps.FlowData, Net.Sylerex.Octopus.Apps.FlowBriefData, IRTTI {
  /// <summary>
  /// Tags starts as an empty list so that WriteJson can enumerate it. The other constructor stores
  /// whatever list it is given, even null.
  /// </summary>
  public AppFlow() {
   Tags = new List<Net.Sylerex.Octopus.Common.Tag>();
  }
  public AppFlow(string name, DateTime updatedAt, string design, List<Net.Sylerex.Octopus.Common.Tag> tags, Net.Sylerex.Octopus.Apps.FlowID id, string content, Net.Sylerex.Octopus.Auth.UserID createdBy) {
   this.Name = name;
   this.UpdatedAt = updatedAt;
   this.Design = design;
   this.Tags = tags;
   this.Id = id;
   this.Content = content;
   this.CreatedBy = createdBy;
  }

  public string GetPackageName() { return RTTI_PACKAGE; }
  public string GetClassName() { return RTTI_CLASSNAME; }
  public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
  public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps";
  public static readonly string RTTI_CLASSNAME = "AppFlow";
  public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.AppFlow";
  public string Name { get; set;}
  public DateTime UpdatedAt { get; set;}
  public string Design { get; set;}
  public List<Net.Sylerex.Octopus.Common.Tag> Tags { get; set;}
  public Net.Sylerex.Octopus.Apps.FlowID Id { get; set;}
  public string Content { get; set;}
  public Net.Sylerex.Octopus.Auth.UserID CreatedBy { get; set;}
  /// <summary>
  /// Only five fields are copied; UpdatedAt and Id are left out. The result holds the same Tags
  /// list object, so later changes to that list show through both.
  /// </summary>
  public Net.Sylerex.Octopus.Apps.FlowData ToFlowData() {
   return new FlowDataStruct 
   {
    Name = this.Name,
    Design = this.Design,
    Tags = this.Tags,
    Content = this.Content,
    CreatedBy = this.CreatedBy,
   };
  }
  /// <summary>
  /// Overwrites the same five fields and leaves UpdatedAt and Id as they were. Tags takes the list
  /// object from value itself rather than a copy.
  /// </summary>
  public void LoadFlowData(Net.Sylerex.Octopus.Apps.FlowData value) {
   this.Name = value.Name;
   this.Design = value.Design;
   this.Tags = value.Tags;
   this.Content = value.Content;
   this.CreatedBy = value.CreatedBy;
 }
 }
  public class AppFlow_JsonNetConverter : JsonNetConverter<AppFlow> {
   public override void WriteJson(JsonWriter writer, AppFlow v, JsonSerializer serializer) {
    writer.WriteStartObject();
    writer.WritePropertyName("name");
    writer.WriteValue((string) v.Name);
    writer.WritePropertyName("updatedAt");
    // Utc values use TsuDefault, and Local or Unspecified values use TszDefault. ReadJson always
    // parses with Tsz.
    writer.WriteValue((string) v.UpdatedAt.ToString(v.UpdatedAt.Kind == DateTimeKind.Utc ? IRT.Marshaller.JsonNetTimeFormats.TsuDefault : IRT.Marshaller.JsonNetTimeFormats.TszDefault));
    writer.WritePropertyName("design");
    writer.WriteValue((string) v.Design);
    writer.WritePropertyName("tags");
    writer.WriteStartArray();
    // Each tag goes through the serializer, so its JSON shape comes from whatever the serializer
    // uses for Tag. If Tags is null, the foreach throws.
    foreach(var _tags_value in v.Tags) {
     serializer.Serialize(writer, _tags_value);
    }
    writer.WriteEndArray();
    writer.WritePropertyName("id");
    // The id and the creator are written with ToString; ReadJson rebuilds them with FlowID.From
    // and UserID.From.
    writer.WriteValue(v.Id.ToString());
    writer.WritePropertyName("content");
    writer.WriteValue((string) v.Content);
    writer.WritePropertyName("createdBy");
    writer.WriteValue(v.CreatedBy.ToString());
    writer.WriteEndObject();
   }
   public override AppFlow ReadJson(JsonReader reader, Type objectType, AppFlow existingValue, bool hasExistingValue, JsonSerializer serializer) {
    JObject obj = JObject.Load(reader);
    List<Net.Sylerex.Octopus.Common.Tag> tags = new List<Net.Sylerex.Octopus.Common.Tag>();
    // When "tags" is missing, the cast yields null and the foreach throws. An empty array gives an
    // empty list.
    foreach(var _tags_value in (JArray)obj["tags"]) {
     var tags_value = serializer.Deserialize<Net.Sylerex.Octopus.Common.Tag>(_tags_value.CreateReader());
     tags.Add(tags_value);
    }
    // The arguments follow the constructor's order: name, updatedAt, design, tags, id, content,
    // createdBy.
    return new AppFlow(obj["name"].Value<string>(),DateTime.ParseExact(obj["updatedAt"].Value<string>(), IRT.Marshaller.JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None),obj["design"].Value<string>(),tags,Net.Sylerex.Octopus.Apps.FlowID.From(obj["id"].Value<string>()),obj["content"].Value<string>(),Net.Sylerex.Octopus.Auth.UserID.From(obj["createdBy"].Value<string>()));
   }
  }
}
