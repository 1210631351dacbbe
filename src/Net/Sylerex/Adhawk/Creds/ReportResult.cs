/*
 * Outcome of a report call: error text, success flag and content, with JSON handled by
 * ReportResult_JsonNetConverter.
 */
using System;
using IRT;
using Newtonsoft.Json;

namespace Net.Sylerex.Adhawk.Creds
{
    [JsonConverter(typeof(ReportResult_JsonNetConverter))]
    public interface ReportResult : IRTTI
    {
        string Error { get; set; }
        bool Success { get; set; }
        string Content { get; set; }
    }
}
