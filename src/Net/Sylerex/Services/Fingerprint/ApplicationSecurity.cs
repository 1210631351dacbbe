/*
 * Holds one string, ClientSideSecret, and converts it to and from the JSON object
 * {"clientSideSecret": "<value>"}; the parameterless constructor leaves it null.
 */
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System;



using IRT;
using IRT.Marshaller;





namespace Net.Sylerex.Services.Fingerprint
{
  [Newtonsoft.Json.JsonConverterAttribute(typeof(ApplicationSecurity_JsonNetConverter))]
  public class ApplicationSecurity
  {
    public static readonly string RTTI_PACKAGE = "net.sylerex.services.fingerprint";
    public static readonly string RTTI_CLASSNAME = "ApplicationSecurity";
    public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.fingerprint.ApplicationSecurity";

    public ApplicationSecurity() {
    }

    /// <summary>
    /// Stores the string as given; nothing here checks it for null or empty.
    /// </summary>
    public ApplicationSecurity(string clientSideSecret) {
      ClientSideSecret = clientSideSecret;
    }

    public string GetPackageName() { return RTTI_PACKAGE; }
    public string GetClassName() { return RTTI_CLASSNAME; }
    public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
    public string ClientSideSecret { get; set; }
  } // ApplicationSecurity

  public class ApplicationSecurity_JsonNetConverter : JsonNetConverter<ApplicationSecurity> {
    public override void WriteJson(JsonWriter writer, ApplicationSecurity v, JsonSerializer serializer) {
      writer.WriteStartObject();
      writer.WritePropertyName("clientSideSecret");
      // The string is written unchanged, and a null value is written as JSON null.
      writer.WriteValue(v.ClientSideSecret);
      writer.WriteEndObject();
    }

    public override ApplicationSecurity ReadJson(JsonReader reader, Type objectType, ApplicationSecurity existingValue, bool hasExistingValue, JsonSerializer serializer) {
      var jo = JObject.Load(reader);
      // Value<string>() returns the token's text, and a JSON null gives back null, so a null
      // ClientSideSecret round-trips.
      var q0 = jo["clientSideSecret"].Value<string>();
      return new ApplicationSecurity(q0);
    }
  }

} // Net.Sylerex.Services.Fingerprint
