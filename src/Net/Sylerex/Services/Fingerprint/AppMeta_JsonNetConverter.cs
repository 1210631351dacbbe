/*
 * Wraps any AppMeta in an object keyed by its full class name. On read it unwraps the value by
 * asking AppMetaStruct's registry for an instance of that name, then filling it with Populate.
 */
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System;
using System.Linq;



using IRT;
using IRT.Marshaller;







namespace Net.Sylerex.Services.Fingerprint
{
  /// <summary>
  /// Writes the value wrapped in its full class name, e.g.
  /// {"net.sylerex.services.fingerprint.AppMeta.Struct": {...}}.
  /// </summary>
  public class AppMeta_JsonNetConverter : JsonNetConverter<AppMeta> {
    public override void WriteJson(JsonWriter writer, AppMeta value, JsonSerializer serializer) {
      writer.WriteStartObject();
      writer.WritePropertyName(value.GetFullClassName());
      serializer.Serialize(writer, value);
      writer.WriteEndObject();
    }

    public override AppMeta ReadJson(JsonReader reader, Type objectType, AppMeta existingValue, bool hasExistingValue, JsonSerializer serializer) {
      var jo = JObject.Load(reader);
      var f1 = jo.Properties().First();
      // Throws for a name that is not registered in AppMetaStruct's registry; only the first
      // property is used.
      var value = AppMetaStruct.CreateInstance(f1.Name);
      serializer.Populate(f1.Value.CreateReader(), value);
      return (AppMeta) value;
    }
  }

} // Net.Sylerex.Services.Fingerprint
