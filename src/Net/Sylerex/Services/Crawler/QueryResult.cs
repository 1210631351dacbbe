/*
 * Carries a query's answer: a list of KPIResult values, together with the app id, time range,
 * filters and optional breakdown that it shares with the other QueryData types.
 */
using System.Collections.Generic;
using IRT;
using IRT.Marshaller;
using Newtonsoft.Json;
using Net.Sylerex.Services.Shared;

namespace Net.Sylerex.Services.Crawler {
[JsonConverter(typeof(QueryResult_JsonNetConverter))]
public class QueryResult : QueryData, IRTTI {
    public QueryResult() {
        // Both lists start empty; Breakdown stays null, and TimeRange and AppId keep their
        // defaults.
        Results = new List<KPIResult>();
        Filters = new List<Filter>();
    }

    public QueryResult(Dimension? breakdown, TimeRange timeRange, List<KPIResult> results, List<Filter> filters, AppId appId) {
        Breakdown = breakdown;
        TimeRange = timeRange;
        Results = results;
        Filters = filters;
        AppId = appId;
    }

    public static readonly string RTTI_PACKAGE = "net.sylerex.services.crawler";
    public static readonly string RTTI_CLASSNAME = "QueryResult";
    public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.crawler.QueryResult";

    public string GetPackageName() { return RTTI_PACKAGE; }
    public string GetClassName() { return RTTI_CLASSNAME; }
    public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
    public Dimension? Breakdown { get; set; }
    public TimeRange TimeRange { get; set; }
    public List<KPIResult> Results { get; set; }
    public List<Filter> Filters { get; set; }
    public AppId AppId { get; set; }

    /// <summary>
    /// Copies the shared fields into a new QueryDataStruct and leaves out Results; the Filters list
    /// is the same object in both.
    /// </summary>
    public QueryData ToQueryData() { return new QueryDataStruct(){ TimeRange = TimeRange, Filters = Filters, AppId = AppId, Breakdown = Breakdown }; }

    /// <summary>
    /// Results is untouched, so loading from a Query or a struct keeps any existing results.
    /// </summary>
    public void LoadQueryData(QueryData value) { this.TimeRange = value.TimeRange; this.Filters = value.Filters; this.AppId = value.AppId; this.Breakdown = value.Breakdown; }
}

} // Net.Sylerex.Services.Crawler
