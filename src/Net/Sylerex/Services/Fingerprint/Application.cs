/*
 * Holds an application's security settings, company id, integrations and AppId. It maps them to a
 * JSON object with the keys "security", "companyId", "integrations" and "id". Nested objects go
 * through the serializer, while the id travels as a string.
 */
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System;



using IRT;
using IRT.Marshaller;





namespace Net.Sylerex.Services.Fingerprint
{
  [Newtonsoft.Json.JsonConverterAttribute(typeof(Application_JsonNetConverter))]
  public class Application
  {
    public static readonly string RTTI_PACKAGE = "net.sylerex.services.fingerprint";
    public static readonly string RTTI_CLASSNAME = "Application";
    public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.fingerprint.Application";

    public Application() {
    }

    public Application(ApplicationSecurity security, long companyId, ApplicationIntegrations integrations, Net.Sylerex.Services.Shared.AppId id) {
      Security = security;
      CompanyId = companyId;
      Integrations = integrations;
      Id = id;
    }

    public string GetPackageName() { return RTTI_PACKAGE; }
    public string GetClassName() { return RTTI_CLASSNAME; }
    public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
    public ApplicationSecurity Security { get; set; }
    public long CompanyId { get; set; }
    public ApplicationIntegrations Integrations { get; set; }
    public Net.Sylerex.Services.Shared.AppId Id { get; set; }
  } // Application

  public class Application_JsonNetConverter : JsonNetConverter<Application> {
    public override void WriteJson(JsonWriter writer, Application v, JsonSerializer serializer) {
      writer.WriteStartObject();
      writer.WritePropertyName("security");
      // The serializer writes Security using the converter that ApplicationSecurity's attribute
      // binds to it.
      serializer.Serialize(writer, v.Security);
      writer.WritePropertyName("companyId");
      // Written as a JSON integer and read back with Value<long>().
      writer.WriteValue(v.CompanyId);
      writer.WritePropertyName("integrations");
      serializer.Serialize(writer, v.Integrations);
      writer.WritePropertyName("id");
      // AppId is stored in its ToString form and rebuilt with AppId.From in ReadJson, so those two
      // must round-trip.
      writer.WriteValue(v.Id.ToString());
      writer.WriteEndObject();
    }

    public override Application ReadJson(JsonReader reader, Type objectType, Application existingValue, bool hasExistingValue, JsonSerializer serializer) {
      // Loading the whole object first lets fields be read by key in any order; keys must match
      // exactly, and extra keys are ignored.
      var jo = JObject.Load(reader);
      var q0 = serializer.Deserialize<ApplicationSecurity>(jo["security"].CreateReader());
      var q1 = jo["companyId"].Value<long>();
      var q2 = serializer.Deserialize<ApplicationIntegrations>(jo["integrations"].CreateReader());
      var q3 = Net.Sylerex.Services.Shared.AppId.From(jo["id"].Value<string>());
      return new Application(q0, q1, q2, q3);
    }
  }

} // Net.Sylerex.Services.Fingerprint
