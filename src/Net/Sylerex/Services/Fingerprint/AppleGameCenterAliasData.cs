/*
 * Defines AppleGameCenterAliasData, which holds only its RTTI names. Its converter writes an empty
 * JSON object; when reading, it skips the whole incoming value and returns a new instance.
 */
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System;
using System.Linq;



using IRT;
using IRT.Marshaller;







namespace Net.Sylerex.Services.Fingerprint
{
  [Newtonsoft.Json.JsonConverterAttribute(typeof(AppleGameCenterAliasData_JsonNetConverter))]
  public class AppleGameCenterAliasData
  {
    public static readonly string RTTI_PACKAGE = "net.sylerex.services.fingerprint";
    public static readonly string RTTI_CLASSNAME = "AppleGameCenterAliasData";
    public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.fingerprint.AppleGameCenterAliasData";

    public AppleGameCenterAliasData() {
    }

    public string GetPackageName() { return RTTI_PACKAGE; }
    public string GetClassName() { return RTTI_CLASSNAME; }
    public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
  } // AppleGameCenterAliasData

  public class AppleGameCenterAliasData_JsonNetConverter : JsonNetConverter<AppleGameCenterAliasData> {
    public override void WriteJson(JsonWriter writer, AppleGameCenterAliasData v, JsonSerializer serializer) {
      writer.WriteStartObject();
      writer.WriteEndObject();
    }

    public override AppleGameCenterAliasData ReadJson(JsonReader reader, Type objectType, AppleGameCenterAliasData existingValue, bool hasExistingValue, JsonSerializer serializer) {
      // Skipping rather than loading advances the reader past the value and discards any fields it
      // carries, so the caller's reader does not stop inside the object.
      reader.Skip();
      return new AppleGameCenterAliasData();
    }
  }

} // Net.Sylerex.Services.Fingerprint
