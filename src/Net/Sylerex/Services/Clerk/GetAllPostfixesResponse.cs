/*
 * Holds a list of ClientLadderId values and maps it to JSON as {"all": [...]}, with one array
 * element per list entry, in list order. The RTTI constants give the package-qualified name that
 * the three Get methods report. Each element is written and read through the serializer, so
 * ClientLadderId's own JSON form decides what appears inside the array.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using IRT;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using IRT.Marshaller;

namespace Net.Sylerex.Services.Clerk
{

[JsonConverter(typeof(GetAllPostfixesResponse_JsonNetConverter))]
public class GetAllPostfixesResponse
{
    // IDL FQN of this struct that is independent on the implementation classname/packagename
    public static readonly string RTTI_PACKAGE = "net.sylerex.services.clerk";
    public static readonly string RTTI_CLASSNAME = "GetAllPostfixesResponse";
    public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.clerk.GetAllPostfixesResponse";

    /// <summary>
    /// Starting with an empty list lets a default-built instance be written as {"all": []} instead
    /// of failing on a null list.
    /// </summary>
    public GetAllPostfixesResponse()
    {
        All = new System.Collections.Generic.List<ClientLadderId>();
    }

    /// <summary>
    /// The given list is stored as is, not copied, so later changes to it show through All.
    /// </summary>
    public GetAllPostfixesResponse(
        List<ClientLadderId> all)
    {
        this.All = all;
    }
    public string GetPackageName()
    {
        return RTTI_PACKAGE;
    }

    public string GetClassName()
    {
        return RTTI_CLASSNAME;
    }

    public string GetFullClassName()
    {
        return RTTI_FULLCLASSNAME;
    }

    public List<ClientLadderId> All { get; set; }
}


public class GetAllPostfixesResponse_JsonNetConverter : JsonNetConverter<GetAllPostfixesResponse>
{
    public GetAllPostfixesResponse_JsonNetConverter()
    {
    }

    public override void WriteJson(JsonWriter writer, GetAllPostfixesResponse v, JsonSerializer serializer)
    {

        writer.WriteStartObject();

        writer.WritePropertyName("all");
        writer.WriteStartArray();
        foreach(var vXa in v.All)
            serializer.Serialize(writer, vXa);
        writer.WriteEndArray();

        writer.WriteEndObject();
    }

    public override GetAllPostfixesResponse ReadJson(JsonReader reader, Type objectType, GetAllPostfixesResponse existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        JObject jObject = JObject.Load(reader);
            var vAll = new List<ClientLadderId>();
        // The "all" key must be present as an array. A missing key makes the cast give null, and
        // the foreach then throws.
        foreach(var vXa in ((JArray)jObject["all"]))
        {
            var vXb = serializer.Deserialize<ClientLadderId>(vXa.CreateReader());
            vAll.Add(vXb);
        }
        return new GetAllPostfixesResponse(vAll);
    }
}
}
