/*
 * A marker type with no fields whose JSON form is an empty object. Writing always produces {}.
 * Reading discards the incoming token and its children and returns a new instance, so its content
 * never affects the result.
 */
using System;
using IRT;
using IRT.Marshaller;
using Newtonsoft.Json;
using Net.Sylerex.Services.Shared;

namespace Net.Sylerex.Services.Crawler {
[JsonConverter(typeof(PaymentsCount_JsonNetConverter))]
public class PaymentsCount {
    public PaymentsCount() {}

    public static readonly string RTTI_PACKAGE = "net.sylerex.services.crawler";
    public static readonly string RTTI_CLASSNAME = "PaymentsCount";
    public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.crawler.PaymentsCount";

    public string GetPackageName() { return RTTI_PACKAGE; }
    public string GetClassName() { return RTTI_CLASSNAME; }
    public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
}

public class PaymentsCount_JsonNetConverter : JsonNetConverter<PaymentsCount> {
    public PaymentsCount_JsonNetConverter() { }

    /// <summary>
    /// No properties exist, so the output is always an empty object.
    /// </summary>
    public override void WriteJson(JsonWriter writer, PaymentsCount v, JsonSerializer serializer) {

        writer.WriteStartObject();
        writer.WriteEndObject();
    }

    public override PaymentsCount ReadJson(JsonReader reader, Type objectType, PaymentsCount existingValue, bool hasExistingValue, JsonSerializer serializer) {
        // Skip moves past the entire value, so a non-empty object or any other token still yields
        // an empty instance.
        reader.Skip();

        var tmp = new PaymentsCount();

        return tmp;
    }
} // PaymentsCount_JsonNetConverter

} // Net.Sylerex.Services.Crawler
