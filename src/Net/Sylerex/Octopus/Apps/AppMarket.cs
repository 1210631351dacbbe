/*
 * Pairs a Market value with a string id, and converts them to and from a JSON object with "market"
 * and "id" members. The market is written as its ToString text and read back through
 * MarketHelpers.From.
 */
using System;
using IRT;
using IRT.Marshaller;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Octopus.Apps
{
	[JsonConverter(typeof(Net.Sylerex.Octopus.Apps.AppMarket_JsonNetConverter))]
 public class AppMarket {
  public AppMarket() {}
  public AppMarket(Net.Sylerex.Octopus.Apps.Market market, string id) {
   this.Market = market;
   this.Id = id;
  }

  public string GetPackageName() { return RTTI_PACKAGE; }
  public string GetClassName() { return RTTI_CLASSNAME; }
  public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
  public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps";
  public static readonly string RTTI_CLASSNAME = "AppMarket";
  public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.AppMarket";
  public Net.Sylerex.Octopus.Apps.Market Market { get; set;}
  public string Id { get; set;}
 }
  public class AppMarket_JsonNetConverter : JsonNetConverter<AppMarket> {
   public override void WriteJson(JsonWriter writer, AppMarket v, JsonSerializer serializer) {
    writer.WriteStartObject();
    writer.WritePropertyName("market");
    // The market goes out as ToString text, so reading depends on MarketHelpers.From accepting
    // that same text.
    writer.WriteValue(v.Market.ToString());
    writer.WritePropertyName("id");
    // A null Id is written as a JSON null.
    writer.WriteValue((string) v.Id);
    writer.WriteEndObject();
   }
   public override AppMarket ReadJson(JsonReader reader, Type objectType, AppMarket existingValue, bool hasExistingValue, JsonSerializer serializer) {
    JObject obj = JObject.Load(reader);
    // A missing "market" or "id" makes the indexer return null, and Value<string> throws on it.
    return new AppMarket(Net.Sylerex.Octopus.Apps.MarketHelpers.From(obj["market"].Value<string>()),obj["id"].Value<string>());
   }
  }
}
