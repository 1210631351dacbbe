/*
 * Service status model read from the "health", "version" and "timestamp" JSON fields: a list of
 * health checks, a version and a timestamp.
 */
using System;
using Newtonsoft.Json;
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json.Converters;

namespace SyleRex.TG.Core.Model
{
    public class ServiceInfo : ModelBase
    {
        [JsonProperty("health")]
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public System.Collections.Generic.List<HealthCheck> Health;

        [JsonProperty("version")]
        public ServiceVersion Version;

        [JsonProperty("timestamp")]
        public DateTime TimeStamp;
    }
}
