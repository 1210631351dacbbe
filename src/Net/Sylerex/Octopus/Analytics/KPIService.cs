/*
 * Defines the KPI query contract and its reply. A client sends a Query with a Common.Environment
 * and receives a KPIService.OutQuery through its callback, while the server returns that value
 * directly. OutQuery is a closed union of QueryResult and BasicFailure. Its converter writes and
 * reads it as a JSON object with one property named after the case.
 */
namespace Net.Sylerex.Octopus.Analytics
{
	using Net.Sylerex.Services.Crawler;
	using Net.Sylerex.Octopus.Common;
	using IRT;
	using IRT.Transport.Client;
	using static IRT.Monadic;
	using System;
	using System.Linq;
	using IRT.Marshaller;
	using Newtonsoft.Json;
	using Newtonsoft.Json.Linq;
	public interface IKPIServiceClient<C> where C : class, IClientTransportContext
	{
		void Query(Query query, Common.Environment env, Action<KPIService.OutQuery> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
	}

	public interface IKPIServiceServer<C>
	{
		KPIService.OutQuery Query(C ctx, Query query, Common.Environment env);
	}

    /// <summary>
    /// Messages of KPIService: a query answers with the crawler's QueryResult or a BasicFailure.
    /// </summary>
    public static class KPIService
    {
        [JsonConverter(typeof(OutQuery_JsonNetConverter))]
        public abstract class OutQuery
        {
            /// <summary>
            /// The private constructor leaves the two nested classes as the only possible
            /// subclasses, so a converter that handles both cases covers every instance.
            /// </summary>
            private OutQuery() {}

            public sealed class QueryResult : OutQuery
            {
                public QueryResult(global::Net.Sylerex.Services.Crawler.QueryResult value) { Value = value; }
                public global::Net.Sylerex.Services.Crawler.QueryResult Value { get; private set; }
            }

            public sealed class BasicFailure : OutQuery
            {
                public BasicFailure(global::Net.Sylerex.Octopus.Common.BasicFailure value) { Value = value; }
                public global::Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }
            }
        }

        /// <summary>
        /// Writes a one-property object keyed by the case name, e.g. {"QueryResult": {...}}, and reads it back.
        /// </summary>
        public class OutQuery_JsonNetConverter : JsonNetConverter<OutQuery>
        {
            public override void WriteJson(JsonWriter writer, OutQuery al, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                // Each branch serializes only the wrapped Value with the same serializer, so its
                // converters and settings apply; for example, a BasicFailure wrapping f becomes
                // {"BasicFailure": <f as JSON>}. Any other value, null included, since `is` is
                // false for null, falls through to the throw.
                if (al is OutQuery.QueryResult) { writer.WritePropertyName("QueryResult"); serializer.Serialize(writer, ((OutQuery.QueryResult)al).Value); }
                else if (al is OutQuery.BasicFailure) { writer.WritePropertyName("BasicFailure"); serializer.Serialize(writer, ((OutQuery.BasicFailure)al).Value); }
                else throw new Exception("Unknown OutQuery type: " + al);
                writer.WriteEndObject();
            }

            public override OutQuery ReadJson(JsonReader reader, Type objectType, OutQuery existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                // The whole object is loaded but only its first property is used: an empty object
                // makes First throw, and any further properties are ignored.
                var property = JObject.Load(reader).Properties().First();
                switch (property.Name)
                {
                    // The value is converted with the same serializer, mirroring WriteJson, so
                    // {"QueryResult": {...}} reads back as an OutQuery.QueryResult.
                    case "QueryResult": return new OutQuery.QueryResult(property.Value.ToObject<global::Net.Sylerex.Services.Crawler.QueryResult>(serializer));
                    case "BasicFailure": return new OutQuery.BasicFailure(property.Value.ToObject<global::Net.Sylerex.Octopus.Common.BasicFailure>(serializer));
                    // A property name other than the two case names raises an exception instead of
                    // yielding null.
                    default: throw new Exception("Unknown OutQuery type: " + property.Name);
                }
            }
        }
    }
}
