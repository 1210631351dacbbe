/*
 * Holds one KPI value per key of a breakdown dimension and turns it to and from JSON shaped like
 * {"data":{"a":1.5,"b":3.0},"breakdown":"..."}. The class only holds data. Its converter, attached
 * through the JsonConverter attribute, writes the map as a nested object and the dimension as a
 * string. It reads by loading the whole object and rebuilding through the two-argument
 * constructor.
 */
using System;
using System.Collections.Generic;
using IRT;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Net.Sylerex.Services.Shared;

namespace Net.Sylerex.Services.Crawler {

[JsonConverter(typeof(KPIBreakdown_JsonNetConverter))]
public class KPIBreakdown {
    public KPIBreakdown() {
        // Data starts as an empty map, so a fresh instance writes "data":{}; Breakdown keeps its
        // default value.
        Data = new Dictionary<string, double>();
    }

    public KPIBreakdown(Dictionary<string, double> data, Dimension breakdown) {
        Data = data;
        Breakdown = breakdown;
    }

    public static readonly string RTTI_PACKAGE = "net.sylerex.services.crawler";
    public static readonly string RTTI_CLASSNAME = "KPIBreakdown";
    public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.crawler.KPIBreakdown";

    public string GetPackageName() { return RTTI_PACKAGE; }
    public string GetClassName() { return RTTI_CLASSNAME; }
    public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
    public Dictionary<string, double> Data { get; set; }
    public Dimension Breakdown { get; set; }
}

public class KPIBreakdown_JsonNetConverter : JsonNetConverter<KPIBreakdown> {
    public KPIBreakdown_JsonNetConverter() { }

    public override void WriteJson(JsonWriter writer, KPIBreakdown v, JsonSerializer serializer) {

        writer.WriteStartObject();
        writer.WritePropertyName("data");
        writer.WriteStartObject();
        // Each key becomes a property name, in the dictionary's enumeration order; a null Data
        // throws here.
        foreach (var kv in v.Data) {
            writer.WritePropertyName(kv.Key.ToString()); writer.WriteValue(kv.Value);
        }
        writer.WriteEndObject();
        writer.WritePropertyName("breakdown"); writer.WriteValue(v.Breakdown.ToString());
        writer.WriteEndObject();
    }

    public override KPIBreakdown ReadJson(JsonReader reader, Type objectType, KPIBreakdown existingValue, bool hasExistingValue, JsonSerializer serializer) {
        var jsonObject = Newtonsoft.Json.Linq.JObject.Load(reader);
        Dictionary<string, double> data1 = new Dictionary<string, double>();
        // A missing "data" property makes the cast yield null, and the Properties call then
        // throws. A JSON integer such as 3 is read as 3.0 by Value<double>.
        foreach (var jprop1 in ((Newtonsoft.Json.Linq.JObject)jsonObject["data"]).Properties()) {
            var tmp1 = jprop1.Value.Value<double>(); data1.Add(jprop1.Name, tmp1);
        }

        // A round trip works only if DimensionHelpers.From accepts the string that
        // Breakdown.ToString wrote.
        var tmp = new KPIBreakdown(data1,  DimensionHelpers.From(jsonObject["breakdown"].Value<string>()));

        return tmp;
    }
} // KPIBreakdown_JsonNetConverter

} // Net.Sylerex.Services.Crawler
