/*
 * Carries an application's security settings, company id and integrations, and converts them to
 * and from a JSON object with the keys "security", "companyId" and "integrations". These are the
 * same keys and encodings Application uses, minus "id". Because ReadJson looks keys up by name, an
 * Application's JSON also reads as ApplicationData, with its "id" ignored.
 */
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System;



using IRT;
using IRT.Marshaller;





namespace Net.Sylerex.Services.Fingerprint
{
  [Newtonsoft.Json.JsonConverterAttribute(typeof(ApplicationData_JsonNetConverter))]
  public class ApplicationData
  {
    public static readonly string RTTI_PACKAGE = "net.sylerex.services.fingerprint";
    public static readonly string RTTI_CLASSNAME = "ApplicationData";
    public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.fingerprint.ApplicationData";

    public ApplicationData() {
    }

    public ApplicationData(ApplicationSecurity security, long companyId, ApplicationIntegrations integrations) {
      Security = security;
      CompanyId = companyId;
      Integrations = integrations;
    }

    public string GetPackageName() { return RTTI_PACKAGE; }
    public string GetClassName() { return RTTI_CLASSNAME; }
    public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
    public ApplicationSecurity Security { get; set; }
    public long CompanyId { get; set; }
    public ApplicationIntegrations Integrations { get; set; }
  } // ApplicationData

  public class ApplicationData_JsonNetConverter : JsonNetConverter<ApplicationData> {
    public override void WriteJson(JsonWriter writer, ApplicationData v, JsonSerializer serializer) {
      writer.WriteStartObject();
      writer.WritePropertyName("security");
      // The serializer writes the nested objects using the converters that the ApplicationSecurity
      // and ApplicationIntegrations attributes bind to them.
      serializer.Serialize(writer, v.Security);
      writer.WritePropertyName("companyId");
      writer.WriteValue(v.CompanyId);
      writer.WritePropertyName("integrations");
      serializer.Serialize(writer, v.Integrations);
      writer.WriteEndObject();
    }

    public override ApplicationData ReadJson(JsonReader reader, Type objectType, ApplicationData existingValue, bool hasExistingValue, JsonSerializer serializer) {
      var jo = JObject.Load(reader);
      var q0 = serializer.Deserialize<ApplicationSecurity>(jo["security"].CreateReader());
      // companyId must be a JSON value convertible to long; for example, 42 gives 42L.
      var q1 = jo["companyId"].Value<long>();
      var q2 = serializer.Deserialize<ApplicationIntegrations>(jo["integrations"].CreateReader());
      return new ApplicationData(q0, q1, q2);
    }
  }

} // Net.Sylerex.Services.Fingerprint
