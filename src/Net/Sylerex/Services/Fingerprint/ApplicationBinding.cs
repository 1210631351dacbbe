/*
 * Wraps a single timestamp, AddedTimestamp, and stores it in JSON as {"addedTimestamp":
 * "<formatted time>"}, with the format chosen by the value's DateTime.Kind.
 */
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System;
using System.Globalization;



using IRT;
using IRT.Marshaller;





namespace Net.Sylerex.Services.Fingerprint
{
  [Newtonsoft.Json.JsonConverterAttribute(typeof(ApplicationBinding_JsonNetConverter))]
  public class ApplicationBinding
  {
    public static readonly string RTTI_PACKAGE = "net.sylerex.services.fingerprint";
    public static readonly string RTTI_CLASSNAME = "ApplicationBinding";
    public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.fingerprint.ApplicationBinding";

    public ApplicationBinding() {
    }

    /// <summary>
    /// Keeps the DateTime as given, including its Kind, which WriteJson later uses to choose the
    /// output format.
    /// </summary>
    public ApplicationBinding(System.DateTime addedTimestamp) {
      AddedTimestamp = addedTimestamp;
    }

    public string GetPackageName() { return RTTI_PACKAGE; }
    public string GetClassName() { return RTTI_CLASSNAME; }
    public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
    public System.DateTime AddedTimestamp { get; set; }
  } // ApplicationBinding

  public class ApplicationBinding_JsonNetConverter : JsonNetConverter<ApplicationBinding> {
    public override void WriteJson(JsonWriter writer, ApplicationBinding v, JsonSerializer serializer) {
      writer.WriteStartObject();
      writer.WritePropertyName("addedTimestamp");
      // A Kind of Utc is written with JsonNetTimeFormats.TsuDefault, while Local or Unspecified
      // values use TszDefault.
      writer.WriteValue(v.AddedTimestamp.ToString(v.AddedTimestamp.Kind == DateTimeKind.Utc ? JsonNetTimeFormats.TsuDefault : JsonNetTimeFormats.TszDefault));
      writer.WriteEndObject();
    }

    public override ApplicationBinding ReadJson(JsonReader reader, Type objectType, ApplicationBinding existingValue, bool hasExistingValue, JsonSerializer serializer) {
      var jo = JObject.Load(reader);
      // ParseExact with the invariant culture accepts only strings that match
      // JsonNetTimeFormats.Tsz, and throws FormatException for anything else.
      var q0 = System.DateTime.ParseExact(jo["addedTimestamp"].Value<string>(), JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None);
      return new ApplicationBinding(q0);
    }
  }

} // Net.Sylerex.Services.Fingerprint
