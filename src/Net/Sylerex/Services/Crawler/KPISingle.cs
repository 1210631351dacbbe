/*
 * Holds one numeric KPI value and maps it to and from {"data":<number>}. The converter writes the
 * number as is and reads it back with Value<double>, so a JSON integer such as 42 returns as 42.0.
 */
using System;
using IRT;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Net.Sylerex.Services.Shared;

namespace Net.Sylerex.Services.Crawler {
[JsonConverter(typeof(KPISingle_JsonNetConverter))]
public class KPISingle {
    /// <summary>
    /// Data is left at 0.
    /// </summary>
    public KPISingle() {}

    public KPISingle(double data) { Data = data; }

    public static readonly string RTTI_PACKAGE = "net.sylerex.services.crawler";
    public static readonly string RTTI_CLASSNAME = "KPISingle";
    public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.crawler.KPISingle";

    public string GetPackageName() { return RTTI_PACKAGE; }
    public string GetClassName() { return RTTI_CLASSNAME; }
    public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
    public double Data { get; set; }
}

public class KPISingle_JsonNetConverter : JsonNetConverter<KPISingle> {
    public KPISingle_JsonNetConverter() { }

    public override void WriteJson(JsonWriter writer, KPISingle v, JsonSerializer serializer) {

        writer.WriteStartObject();
        writer.WritePropertyName("data"); writer.WriteValue(v.Data);
        writer.WriteEndObject();
    }

    public override KPISingle ReadJson(JsonReader reader, Type objectType, KPISingle existingValue, bool hasExistingValue, JsonSerializer serializer) {
        var jsonObject = Newtonsoft.Json.Linq.JObject.Load(reader);

        // A missing "data" property gives a null token, and this line throws.
        var tmp = new KPISingle(jsonObject["data"].Value<double>());

        return tmp;
    }
} // KPISingle_JsonNetConverter

} // Net.Sylerex.Services.Crawler
