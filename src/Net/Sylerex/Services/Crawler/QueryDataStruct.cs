/*
 * Provides a concrete type for the four fields every QueryData shares, plus a registry that maps
 * class names to factories for rebuilding QueryData values from JSON. The static constructor fills
 * the registry once, by reflecting over the running assembly. QueryData_JsonNetConverter then
 * calls CreateInstance with the tag it read. The struct's own converter reads and writes the flat
 * object of shared fields, with breakdown optional.
 */
using System;
using System.Collections.Generic;
using IRT;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Net.Sylerex.Services.Shared;

namespace Net.Sylerex.Services.Crawler {

/// <summary>
/// Plain holder of the fields every QueryData shares. It is registered under
/// net.sylerex.services.crawler.QueryData.Struct.
/// </summary>
[JsonConverter(typeof(QueryDataStruct_JsonNetConverter))]
public class QueryDataStruct : QueryData, IRTTI {
    public QueryDataStruct() {
        // Only Filters gets a default; TimeRange, AppId and Breakdown keep their default values.
        Filters = new List<Filter>();
    }

    public QueryDataStruct(TimeRange timeRange, List<Filter> filters, AppId appId, Dimension? breakdown) {
        TimeRange = timeRange;
        Filters = filters;
        AppId = appId;
        Breakdown = breakdown;
    }

    public static readonly string RTTI_PACKAGE = "net.sylerex.services.crawler.QueryData";
    public static readonly string RTTI_CLASSNAME = "Struct";
    public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.crawler.QueryData.Struct";

    public string GetPackageName() { return RTTI_PACKAGE; }
    public string GetClassName() { return RTTI_CLASSNAME; }
    public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
    public TimeRange TimeRange { get; set; }
    public List<Filter> Filters { get; set; }
    public AppId AppId { get; set; }
    public Dimension? Breakdown { get; set; }

    /// <summary>
    /// Returns a new struct rather than this one, but the Filters list is shared between the two.
    /// </summary>
    public QueryData ToQueryData() { return new QueryDataStruct(){ TimeRange = TimeRange, Filters = Filters, AppId = AppId, Breakdown = Breakdown }; }

    public void LoadQueryData(QueryData value) { this.TimeRange = value.TimeRange; this.Filters = value.Filters; this.AppId = value.AppId; this.Breakdown = value.Breakdown; }

    /// <summary>
    /// Runs once before any static member is used, so Register, Unregister and CreateInstance
    /// always find a built dictionary.
    /// </summary>
    static QueryDataStruct() {
        __ctors = new Dictionary<string, Func<object>>();
        var interfaceType = typeof(QueryData);
        var assemblies = new[] { System.Reflection.Assembly.GetExecutingAssembly() };
        foreach (var assembly in assemblies) {
            Type[] types = null;
            try {
                // GetTypes can throw when some types fail to load. The whole assembly is then
                // skipped, and because only the executing assembly is scanned, the registry stays
                // empty.
                types = assembly.GetTypes();
            } catch (Exception) {
                continue;
            }
            foreach (var tp in types) {
                // Every non-interface type that implements QueryData is checked, such as Query,
                // QueryResult and this struct.
                if (interfaceType.IsAssignableFrom(tp) && !tp.IsInterface) {
                    // GetField with no binding flags finds only public fields, static or instance,
                    // so a type without a public RTTI_FULLCLASSNAME is not registered.
                    var fld = tp.GetField("RTTI_FULLCLASSNAME");
                    // Since C# 5, each foreach iteration has its own tp, so every factory creates
                    // its own type. Activator needs a public parameterless constructor, which the
                    // shown types have.
                    if (fld != null) Register((string)fld.GetValue(null), ( ) => Activator.CreateInstance(tp));
                }
            }
        }
    }

    /// <summary>
    /// Registering an id again replaces its factory, so a later Register call overrides the one
    /// found by reflection.
    /// </summary>
    public static void Register(string id, Func<object> ctor) { __ctors[id] = ctor; }
    public static void Unregister(string id) { __ctors.Remove(id); }
    /// <summary>
    /// Each call builds a new instance. An unknown id, for example one removed with Unregister,
    /// throws with the id in the message.
    /// </summary>
    public static object CreateInstance(string id) { Func<object> ctor; if (!__ctors.TryGetValue(id, out ctor)) { throw new Exception("Unknown class name: " + id + " for interface QueryData."); } return ctor(); }
    private static Dictionary<string, Func<object>> __ctors;
}

public class QueryDataStruct_JsonNetConverter : JsonNetConverter<QueryDataStruct> {
    public QueryDataStruct_JsonNetConverter() { }

    public override void WriteJson(JsonWriter writer, QueryDataStruct v, JsonSerializer serializer) {

        writer.WriteStartObject();
        writer.WritePropertyName("timeRange"); serializer.Serialize(writer, v.TimeRange);
        writer.WritePropertyName("filters");
        writer.WriteStartArray();
        foreach (var tmp1 in v.Filters) {
            serializer.Serialize(writer, tmp1);
        }
        writer.WriteEndArray();
        writer.WritePropertyName("appId"); writer.WriteValue(v.AppId.ToString());
        // Breakdown is written last, and only when it has a value.
        if (v.Breakdown.HasValue) {
            writer.WritePropertyName("breakdown"); writer.WriteValue(v.Breakdown.Value.ToString());
        }
        writer.WriteEndObject();
    }

    public override QueryDataStruct ReadJson(JsonReader reader, Type objectType, QueryDataStruct existingValue, bool hasExistingValue, JsonSerializer serializer) {
        var jsonObject = Newtonsoft.Json.Linq.JObject.Load(reader);

        List<Filter> filters1 = new List<Filter>();
        // filters must be an array that is present, and timeRange and appId are also required;
        // breakdown may be missing or null.
        foreach (var e in (Newtonsoft.Json.Linq.JArray)jsonObject["filters"]) {
            var tmp1 = serializer.Deserialize<Filter>(e.CreateReader()); filters1.Add(tmp1);
        }
        Dimension? breakdown1 = new Dimension?();
        if (jsonObject["breakdown"] != null && jsonObject["breakdown"].Type != Newtonsoft.Json.Linq.JTokenType.Null) {
            breakdown1 = DimensionHelpers.From(jsonObject["breakdown"].Value<string>());
        }

        var tmp = new QueryDataStruct( serializer.Deserialize<TimeRange>(jsonObject["timeRange"].CreateReader()), filters1,  AppId.From(jsonObject["appId"].Value<string>()), breakdown1);

        return tmp;
    }
} // QueryDataStruct_JsonNetConverter

} // Net.Sylerex.Services.Crawler
