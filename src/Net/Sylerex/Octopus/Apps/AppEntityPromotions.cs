/*
 * Holds a map from environment to that environment's promotion data, and converts it to and from
 * JSON as an object with one "environments" member. That member is a nested object keyed by each
 * environment's string form. Writing names each property with the key's ToString and hands each
 * value to the serializer. Reading maps each property name back to an environment with
 * EnvironmentHelpers.From and deserializes the value through the same serializer.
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
	/// <summary>
	/// With OptIn, Json.NET's default member handling only sees members marked with JsonProperty,
	/// which here is just Environments.
	/// </summary>
	[JsonObjectAttribute(MemberSerialization.OptIn)]
 public class AppEntityPromotions {
  public AppEntityPromotions(Dictionary<Net.Sylerex.Octopus.Common.Environment, AppEntityEnvironmentPromotions> environments) {
   this.Environments = environments;
  }
  	[JsonPropertyAttribute("environments")]
  public Dictionary<Net.Sylerex.Octopus.Common.Environment, AppEntityEnvironmentPromotions> Environments { get; set;}
 }
  public class AppEntityPromotions_JsonNetConverter : JsonNetConverter<AppEntityPromotions> {
   public override void WriteJson(JsonWriter writer, AppEntityPromotions v, JsonSerializer serializer) {
    writer.WriteStartObject();
    writer.WritePropertyName("environments");
    writer.WriteStartObject();
    // Property names come from each key's ToString, so two keys with the same string form would
    // write duplicate property names.
    foreach(var pair in v.Environments) {
     writer.WritePropertyName(pair.Key.ToString());
     serializer.Serialize(writer, pair.Value);
    }
    writer.WriteEndObject();
    writer.WriteEndObject();
   }
   public override AppEntityPromotions ReadJson(JsonReader reader, Type objectType, AppEntityPromotions existingValue, bool hasExistingValue, JsonSerializer serializer) {
    JObject obj = JObject.Load(reader);
    Dictionary<Net.Sylerex.Octopus.Common.Environment, AppEntityEnvironmentPromotions> environments = new Dictionary<Net.Sylerex.Octopus.Common.Environment, AppEntityEnvironmentPromotions>();
    // If "environments" is missing, the indexer returns null and Properties() throws a
    // NullReferenceException; if it is not an object, the cast throws.
    foreach (var prop in ((JObject)obj["environments"]).Properties()) {
     var _environments_value = serializer.Deserialize<AppEntityEnvironmentPromotions>(prop.Value.CreateReader());
     // Add throws ArgumentException when two property names map to the same environment.
     environments.Add(Net.Sylerex.Octopus.Common.EnvironmentHelpers.From(prop.Name), _environments_value);
    }
    return new AppEntityPromotions(environments);
   }
  }
}
