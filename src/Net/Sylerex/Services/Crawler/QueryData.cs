/*
 * QueryData is the contract for a crawler query: a time range, filters, an application id and a
 * nullable Breakdown dimension.
 */
using System;
using System.Collections.Generic;
using IRT;
using Newtonsoft.Json;
using Net.Sylerex.Services.Shared;

namespace Net.Sylerex.Services.Crawler
{
    [JsonConverter(typeof(QueryData_JsonNetConverter))]
    public interface QueryData : IRTTI
    {
        TimeRange TimeRange { get; set; }
        List<Filter> Filters { get; set; }
        AppId AppId { get; set; }
        Dimension? Breakdown { get; set; }
    }
}
