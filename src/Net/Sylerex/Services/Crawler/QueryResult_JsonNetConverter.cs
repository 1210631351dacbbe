/*
 * Converts QueryResult to and from a JSON object keyed breakdown, timeRange, results, filters and
 * appId. Every field except breakdown is delegated to the serializer's own converters. Breakdown
 * travels as a Dimension name string and is left out entirely when null.
 */
using System;
using System.Collections.Generic;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Net.Sylerex.Services.Shared;

namespace Net.Sylerex.Services.Crawler
{
    public class QueryResult_JsonNetConverter : JsonNetConverter<QueryResult>
    {
        public override void WriteJson(JsonWriter writer, QueryResult v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            // Breakdown.Value.ToString() uses Enum's instance method and yields the member name,
            // such as "Platform", which DimensionHelpers.From accepts on read.
            if (v.Breakdown != null) { writer.WritePropertyName("breakdown"); writer.WriteValue(v.Breakdown.Value.ToString()); }
            writer.WritePropertyName("timeRange"); serializer.Serialize(writer, v.TimeRange);
            writer.WritePropertyName("results"); serializer.Serialize(writer, v.Results);
            writer.WritePropertyName("filters"); serializer.Serialize(writer, v.Filters);
            writer.WritePropertyName("appId"); serializer.Serialize(writer, v.AppId);
            writer.WriteEndObject();
        }

        public override QueryResult ReadJson(JsonReader reader, Type objectType, QueryResult existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // Arguments follow the constructor order: breakdown, timeRange, results, filters,
            // appId. A missing key and an explicit null both read breakdown as null. A missing key
            // for any other field makes the indexer return null, and the ToObject call on it
            // throws NullReferenceException.
            return new QueryResult(jo["breakdown"] == null || jo["breakdown"].Type == JTokenType.Null ? (Dimension?)null : DimensionHelpers.From(jo["breakdown"].Value<string>()), jo["timeRange"].ToObject<TimeRange>(serializer), jo["results"].ToObject<List<KPIResult>>(serializer), jo["filters"].ToObject<List<Filter>>(serializer), jo["appId"].ToObject<AppId>(serializer));
        }
    }
}
