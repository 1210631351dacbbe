/*
 * Describes a KPI query: which KPIs to compute for one app over a time range, with a list of
 * filters and an optional breakdown dimension. Query shares its time range, filters, app id and
 * breakdown with every QueryData type. ToQueryData copies those four fields into a
 * QueryDataStruct, and LoadQueryData pulls them back from any QueryData, leaving Kpis unchanged.
 * Query_JsonNetConverter handles the flat JSON of a Query. QueryData_JsonNetConverter adds the
 * outer wrapper and, when reading, resolves the tag through the QueryDataStruct registry before
 * filling the instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IRT;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Net.Sylerex.Services.Shared;

namespace Net.Sylerex.Services.Crawler {

[JsonConverter(typeof(Query_JsonNetConverter))]
public class Query : QueryData, IRTTI {
    public Query() {
        // The lists start empty, so a default Query writes [] arrays. Breakdown stays null and is
        // then left out.
        Kpis = new List<KPI>();
        Filters = new List<Filter>();
    }

    public Query(Dimension? breakdown, List<KPI> kpis, TimeRange timeRange, List<Filter> filters, AppId appId) {
        Breakdown = breakdown;
        Kpis = kpis;
        TimeRange = timeRange;
        Filters = filters;
        AppId = appId;
    }

    public static readonly string RTTI_PACKAGE = "net.sylerex.services.crawler";
    public static readonly string RTTI_CLASSNAME = "Query";
    public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.crawler.Query";

    public string GetPackageName() { return RTTI_PACKAGE; }
    public string GetClassName() { return RTTI_CLASSNAME; }
    public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
    public Dimension? Breakdown { get; set; }
    public List<KPI> Kpis { get; set; }
    public TimeRange TimeRange { get; set; }
    public List<Filter> Filters { get; set; }
    public AppId AppId { get; set; }

    /// <summary>
    /// The new struct shares the Filters list rather than copying it, so a filter added through one
    /// is seen by the other.
    /// </summary>
    public QueryData ToQueryData() { return new QueryDataStruct(){ TimeRange = TimeRange, Filters = Filters, AppId = AppId, Breakdown = Breakdown }; }

    /// <summary>
    /// Kpis is not part of QueryData, so it keeps its current value.
    /// </summary>
    public void LoadQueryData(QueryData value) { this.TimeRange = value.TimeRange; this.Filters = value.Filters; this.AppId = value.AppId; this.Breakdown = value.Breakdown; }
}

public class Query_JsonNetConverter : JsonNetConverter<Query> {
    public Query_JsonNetConverter() { }

    public override void WriteJson(JsonWriter writer, Query v, JsonSerializer serializer) {

        writer.WriteStartObject();
        // A null breakdown is left out rather than written as null; ReadJson treats a missing or
        // null property the same way.
        if (v.Breakdown.HasValue) {
            writer.WritePropertyName("breakdown"); writer.WriteValue(v.Breakdown.Value.ToString());
        }
        writer.WritePropertyName("kpis");
        writer.WriteStartArray();
        foreach (var tmp1 in v.Kpis) {
            serializer.Serialize(writer, tmp1);
        }
        writer.WriteEndArray();
        writer.WritePropertyName("timeRange"); serializer.Serialize(writer, v.TimeRange);
        writer.WritePropertyName("filters");
        writer.WriteStartArray();
        foreach (var tmp1 in v.Filters) {
            serializer.Serialize(writer, tmp1);
        }
        writer.WriteEndArray();
        // AppId is written in its string form and read back with AppId.From, so the two must
        // agree.
        writer.WritePropertyName("appId"); writer.WriteValue(v.AppId.ToString());
        writer.WriteEndObject();
    }

    public override Query ReadJson(JsonReader reader, Type objectType, Query existingValue, bool hasExistingValue, JsonSerializer serializer) {
        var jsonObject = Newtonsoft.Json.Linq.JObject.Load(reader);
        Dimension? breakdown1 = new Dimension?();
        if (jsonObject["breakdown"] != null && jsonObject["breakdown"].Type != Newtonsoft.Json.Linq.JTokenType.Null) {
            breakdown1 = DimensionHelpers.From(jsonObject["breakdown"].Value<string>());
        }
        List<KPI> kpis1 = new List<KPI>();
        // Both kpis and filters must be arrays that are present; if either is missing, the cast
        // yields null and its foreach throws.
        foreach (var e in (Newtonsoft.Json.Linq.JArray)jsonObject["kpis"]) {
            var tmp1 = serializer.Deserialize<KPI>(e.CreateReader()); kpis1.Add(tmp1);
        }
        List<Filter> filters1 = new List<Filter>();
        foreach (var e in (Newtonsoft.Json.Linq.JArray)jsonObject["filters"]) {
            var tmp1 = serializer.Deserialize<Filter>(e.CreateReader()); filters1.Add(tmp1);
        }

        var tmp = new Query(breakdown1, kpis1,  serializer.Deserialize<TimeRange>(jsonObject["timeRange"].CreateReader()), filters1,  AppId.From(jsonObject["appId"].Value<string>()));

        return tmp;
    }
} // Query_JsonNetConverter
/// <summary>
/// Wraps any QueryData under its full class name, e.g.
/// {"net.sylerex.services.crawler.Query":{...}}.
/// </summary>
public class QueryData_JsonNetConverter : JsonNetConverter<QueryData> {
  public QueryData_JsonNetConverter() { }

  public override void WriteJson(JsonWriter writer, QueryData value, JsonSerializer serializer) {
    writer.WriteStartObject();
    // The tag comes from the value's own GetFullClassName, so each implementing type supplies the
    // name it will be read back by.
    writer.WritePropertyName(value.GetFullClassName());
    // Serializing the value itself writes the inner object. For a Query, that is the flat object
    // written by its own converter.
    serializer.Serialize(writer, value);
    writer.WriteEndObject();
  }

  public override QueryData ReadJson(JsonReader reader, Type objectType, QueryData existingValue, bool hasExistingValue, JsonSerializer serializer) {
      var jsonObject = Newtonsoft.Json.Linq.JObject.Load(reader);
      // Only the first property is read. Its name must be registered in QueryDataStruct, or
      // CreateInstance throws.
      var jprop = jsonObject.Properties( ).First( );
      // CreateInstance returns a new object from the registered factory, and Populate then fills
      // it from the inner value.
      var tmp = QueryDataStruct.CreateInstance(jprop.Name);
      serializer.Populate(jprop.Value.CreateReader( ), tmp);
      return (QueryData)tmp;
  }
}
} // Net.Sylerex.Services.Crawler
