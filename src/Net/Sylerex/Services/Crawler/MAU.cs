/*
 * Defines a marker type with no fields. Its converter writes it as an empty object and, on
 * reading, throws away whatever value it finds.
 */
using System;
using IRT;
using IRT.Marshaller;
using Newtonsoft.Json;
using Net.Sylerex.Services.Shared;

namespace Net.Sylerex.Services.Crawler {
[JsonConverter(typeof(MAU_JsonNetConverter))]
public class MAU {
    public MAU() {}

    public static readonly string RTTI_PACKAGE = "net.sylerex.services.crawler";
    public static readonly string RTTI_CLASSNAME = "MAU";
    public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.crawler.MAU";

    public string GetPackageName() { return RTTI_PACKAGE; }
    public string GetClassName() { return RTTI_CLASSNAME; }
    public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
}

public class MAU_JsonNetConverter : JsonNetConverter<MAU> {
    public MAU_JsonNetConverter() { }

    /// <summary>
    /// The type has no data, so the written object is always empty.
    /// </summary>
    public override void WriteJson(JsonWriter writer, MAU v, JsonSerializer serializer) {

        writer.WriteStartObject();
        writer.WriteEndObject();
    }

    public override MAU ReadJson(JsonReader reader, Type objectType, MAU existingValue, bool hasExistingValue, JsonSerializer serializer) {
        // Skip consumes the current token and any children, so input such as {"x":1} is accepted.
        // It leaves the reader on the value's last token, where the converter contract expects it.
        reader.Skip();

        var tmp = new MAU();

        return tmp;
    }
} // MAU_JsonNetConverter

} // Net.Sylerex.Services.Crawler
