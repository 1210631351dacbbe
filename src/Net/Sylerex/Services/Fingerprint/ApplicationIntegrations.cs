/*
 * Holds an application's Facebook credentials and writes them as {"facebook": ...}. The inner
 * shape is left to whatever converter the serializer applies to FacebookCredentials.
 */
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System;



using IRT;
using IRT.Marshaller;





namespace Net.Sylerex.Services.Fingerprint
{
  [Newtonsoft.Json.JsonConverterAttribute(typeof(ApplicationIntegrations_JsonNetConverter))]
  public class ApplicationIntegrations
  {
    public static readonly string RTTI_PACKAGE = "net.sylerex.services.fingerprint";
    public static readonly string RTTI_CLASSNAME = "ApplicationIntegrations";
    public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.fingerprint.ApplicationIntegrations";

    public ApplicationIntegrations() {
    }

    public ApplicationIntegrations(FacebookCredentials facebook) {
      // ReadJson uses this constructor; the parameterless one leaves Facebook null.
      this.Facebook = facebook;
    }

    public string GetPackageName() { return RTTI_PACKAGE; }
    public string GetClassName() { return RTTI_CLASSNAME; }
    public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
    public FacebookCredentials Facebook { get; set; }
  } // ApplicationIntegrations

  public class ApplicationIntegrations_JsonNetConverter : JsonNetConverter<ApplicationIntegrations> {
    public override void WriteJson(JsonWriter writer, ApplicationIntegrations v, JsonSerializer serializer) {
      writer.WriteStartObject();
      writer.WritePropertyName("facebook");
      // The serializer writes a null Facebook as JSON null.
      serializer.Serialize(writer, v.Facebook);
      writer.WriteEndObject();
    }

    public override ApplicationIntegrations ReadJson(JsonReader reader, Type objectType, ApplicationIntegrations existingValue, bool hasExistingValue, JsonSerializer serializer) {
      var jo = JObject.Load(reader);
      // The "facebook" value is re-read through its own token reader so the serializer can apply
      // FacebookCredentials' converter to it. A missing key yields a null token here, and calling
      // CreateReader on it throws NullReferenceException.
      var q0 = serializer.Deserialize<FacebookCredentials>(jo["facebook"].CreateReader());
      return new ApplicationIntegrations(q0);
    }
  }

} // Net.Sylerex.Services.Fingerprint
