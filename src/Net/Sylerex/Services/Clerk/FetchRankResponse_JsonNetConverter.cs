/*
 * Converts a FetchRankResponse to and from a JSON object with two keys. "limit" holds the
 * OffsetLimit as the serializer writes it, and "all" is an array of Rank values in list order.
 * Reading loads the whole object first, so the order of keys in the input does not matter.
 */
using System;
using Newtonsoft.Json;
using IRT.Marshaller;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using Net.Sylerex.Services.Shared;


namespace Net.Sylerex.Services.Clerk
{

public class FetchRankResponse_JsonNetConverter : JsonNetConverter<FetchRankResponse>
{
    public FetchRankResponse_JsonNetConverter()
    {
    }

    public override void WriteJson(JsonWriter writer, FetchRankResponse v, JsonSerializer serializer)
    {
        writer.WriteStartObject();

        writer.WritePropertyName("limit");
            serializer.Serialize(writer, v.Limit);
        writer.WritePropertyName("all");
        writer.WriteStartArray();
        foreach(var vXa in v.All)
            serializer.Serialize(writer, vXa);
        writer.WriteEndArray();

        writer.WriteEndObject();
    }

    public override FetchRankResponse ReadJson(JsonReader reader, Type objectType, FetchRankResponse existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        JObject jObject = JObject.Load(reader);
            // Both keys are required. A missing key gives a null token, and calling CreateReader
            // on it or iterating it throws.
            var vLimit = serializer.Deserialize<OffsetLimit>(jObject["limit"].CreateReader());
        var vAll = new List<Rank>();
        foreach(var vXa in ((JArray)jObject["all"]))
        {
            var vXb = serializer.Deserialize<Rank>(vXa.CreateReader());
            vAll.Add(vXb);
        }
                return new FetchRankResponse(vLimit, vAll);
    }
}

}
