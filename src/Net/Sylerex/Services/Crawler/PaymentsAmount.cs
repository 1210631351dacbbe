/*
 * Another marker type with no fields, serialized as {}. Reading ignores the incoming content and
 * always returns a new empty instance, so any JSON value in this position deserializes to the same
 * thing.
 */
using System;
using IRT;
using IRT.Marshaller;
using Newtonsoft.Json;
using Net.Sylerex.Services.Shared;

namespace Net.Sylerex.Services.Crawler {
[JsonConverter(typeof(PaymentsAmount_JsonNetConverter))]
public class PaymentsAmount {
    public PaymentsAmount() {}

    public static readonly string RTTI_PACKAGE = "net.sylerex.services.crawler";
    public static readonly string RTTI_CLASSNAME = "PaymentsAmount";
    public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.crawler.PaymentsAmount";

    public string GetPackageName() { return RTTI_PACKAGE; }
    public string GetClassName() { return RTTI_CLASSNAME; }
    public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
}

public class PaymentsAmount_JsonNetConverter : JsonNetConverter<PaymentsAmount> {
    public PaymentsAmount_JsonNetConverter() { }

    /// <summary>
    /// Only the empty braces are written, since there are no properties to emit.
    /// </summary>
    public override void WriteJson(JsonWriter writer, PaymentsAmount v, JsonSerializer serializer) {

        writer.WriteStartObject();
        writer.WriteEndObject();
    }

    public override PaymentsAmount ReadJson(JsonReader reader, Type objectType, PaymentsAmount existingValue, bool hasExistingValue, JsonSerializer serializer) {
        // The whole value is skipped unread, nested content included, so the reader ends on its
        // closing token.
        reader.Skip();

        var tmp = new PaymentsAmount();

        return tmp;
    }
} // PaymentsAmount_JsonNetConverter

} // Net.Sylerex.Services.Crawler
