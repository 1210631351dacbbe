/*
 * Defines AllApps, a type with no data beyond its RTTI names. Its converter writes it as an empty
 * JSON object and reads any incoming value back as a fresh instance.
 */
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System;
using System.Linq;



using IRT;
using IRT.Marshaller;







namespace Net.Sylerex.Services.Fingerprint
{
  [Newtonsoft.Json.JsonConverterAttribute(typeof(AllApps_JsonNetConverter))]
  public class AllApps
  {
    public static readonly string RTTI_PACKAGE = "net.sylerex.services.fingerprint";
    public static readonly string RTTI_CLASSNAME = "AllApps";
    public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.fingerprint.AllApps";

    public AllApps() {
    }

    public string GetPackageName() { return RTTI_PACKAGE; }
    public string GetClassName() { return RTTI_CLASSNAME; }
    public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
  } // AllApps

  public class AllApps_JsonNetConverter : JsonNetConverter<AllApps> {
    public override void WriteJson(JsonWriter writer, AllApps v, JsonSerializer serializer) {
      writer.WriteStartObject();
      writer.WriteEndObject();
    }

    public override AllApps ReadJson(JsonReader reader, Type objectType, AllApps existingValue, bool hasExistingValue, JsonSerializer serializer) {
      // Skip consumes the whole current token, including any nested object content, so the reader
      // ends up past this value even though nothing in it is used.
      reader.Skip();
      return new AllApps();
    }
  }

} // Net.Sylerex.Services.Fingerprint
