/*
 * Carries the outcome of one KPI: a list of single-or-breakdown values, the KPI itself, and a time
 * precision. Its converter writes {"result":[...],"kpi":...,"precision":"..."}. Each list element
 * goes to the KPIBreakdownResult converter, and the KPI goes to whatever converter the serializer
 * resolves for it. The same shape is read back through the three-argument constructor.
 */
using System;
using System.Collections.Generic;
using IRT;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Net.Sylerex.Services.Shared;

namespace Net.Sylerex.Services.Crawler {

[JsonConverter(typeof(KPIResult_JsonNetConverter))]
public class KPIResult {
    public KPIResult() {
        // Result starts as an empty list, so serialization writes "result":[]; Kpi and Precision
        // keep their defaults.
        Result = new List<KPIBreakdownResult>();
    }

    public KPIResult(List<KPIBreakdownResult> result, KPI kpi, TimePrecision precision) {
        Result = result;
        Kpi = kpi;
        Precision = precision;
    }

    public static readonly string RTTI_PACKAGE = "net.sylerex.services.crawler";
    public static readonly string RTTI_CLASSNAME = "KPIResult";
    public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.crawler.KPIResult";

    public string GetPackageName() { return RTTI_PACKAGE; }
    public string GetClassName() { return RTTI_CLASSNAME; }
    public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
    public List<KPIBreakdownResult> Result { get; set; }
    public KPI Kpi { get; set; }
    public TimePrecision Precision { get; set; }
}

public class KPIResult_JsonNetConverter : JsonNetConverter<KPIResult> {
    public KPIResult_JsonNetConverter() { }

    public override void WriteJson(JsonWriter writer, KPIResult v, JsonSerializer serializer) {

        writer.WriteStartObject();
        writer.WritePropertyName("result");
        writer.WriteStartArray();
        // Elements are written in list order, so the array order matches Result.
        foreach (var tmp1 in v.Result) {
            serializer.Serialize(writer, tmp1);
        }
        writer.WriteEndArray();
        writer.WritePropertyName("kpi"); serializer.Serialize(writer, v.Kpi);
        writer.WritePropertyName("precision"); writer.WriteValue(v.Precision.ToString());
        writer.WriteEndObject();
    }

    public override KPIResult ReadJson(JsonReader reader, Type objectType, KPIResult existingValue, bool hasExistingValue, JsonSerializer serializer) {
        var jsonObject = Newtonsoft.Json.Linq.JObject.Load(reader);
        List<KPIBreakdownResult> result1 = new List<KPIBreakdownResult>();
        // A missing "result" property casts to null and the foreach throws; each element is read
        // through its own token reader.
        foreach (var e in (Newtonsoft.Json.Linq.JArray)jsonObject["result"]) {
            var tmp1 = serializer.Deserialize<KPIBreakdownResult>(e.CreateReader()); result1.Add(tmp1);
        }

        // Precision round-trips only if TimePrecisionHelpers.From accepts the string that ToString
        // wrote.
        var tmp = new KPIResult(result1,  serializer.Deserialize<KPI>(jsonObject["kpi"].CreateReader()), TimePrecisionHelpers.From(jsonObject["precision"].Value<string>()));

        return tmp;
    }
} // KPIResult_JsonNetConverter

} // Net.Sylerex.Services.Crawler
