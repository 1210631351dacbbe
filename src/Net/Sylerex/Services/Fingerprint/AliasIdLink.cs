/*
 * Holds a list of IdentityId values together with one AliasId, and converts them to and from JSON
 * of the form {"primary": [...], "sid": ...}. The converter bound by the attribute writes each
 * list entry as a string and leaves the sid to the serializer.
 */
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;



using IRT;
using IRT.Marshaller;







namespace Net.Sylerex.Services.Fingerprint
{
  [Newtonsoft.Json.JsonConverterAttribute(typeof(AliasIdLink_JsonNetConverter))]
  public class AliasIdLink
  {
    public static readonly string RTTI_PACKAGE = "net.sylerex.services.fingerprint";
    public static readonly string RTTI_CLASSNAME = "AliasIdLink";
    public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.fingerprint.AliasIdLink";

    public AliasIdLink() {
      // Starts with an empty list so that WriteJson can iterate Primary on a default-constructed
      // instance; a null Primary would make its foreach throw.
      Primary = new System.Collections.Generic.List<IdentityId>();
    }

    public AliasIdLink(System.Collections.Generic.List<IdentityId> primary, AliasId sid) {
      Primary = primary;
      Sid = sid;
    }

    public string GetPackageName() { return RTTI_PACKAGE; }
    public string GetClassName() { return RTTI_CLASSNAME; }
    public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
    public System.Collections.Generic.List<IdentityId> Primary { get; set; }
    public AliasId Sid { get; set; }
  } // AliasIdLink

  public class AliasIdLink_JsonNetConverter : JsonNetConverter<AliasIdLink> {
    public override void WriteJson(JsonWriter writer, AliasIdLink v, JsonSerializer serializer) {
      writer.WriteStartObject();
      writer.WritePropertyName("primary");
      writer.WriteStartArray();
      foreach (var q in v.Primary) {
        // Entries are written with ToString and rebuilt with IdentityId.From in ReadJson, so those
        // two must round-trip.
        writer.WriteValue(q.ToString());
      }
      writer.WriteEndArray();
      writer.WritePropertyName("sid");
      serializer.Serialize(writer, v.Sid);
      writer.WriteEndObject();
    }

    public override AliasIdLink ReadJson(JsonReader reader, Type objectType, AliasIdLink existingValue, bool hasExistingValue, JsonSerializer serializer) {
      var jo = JObject.Load(reader);
      var primary = new System.Collections.Generic.List<IdentityId>();
      // A missing "primary" key yields null here, and the foreach below then throws; an empty
      // array gives an empty list.
      var primaryArr = (JArray) jo["primary"];
      foreach (var jo1 in primaryArr) {
        var v1 = IdentityId.From(jo1.Value<string>());
        primary.Add(v1);
      }
      var sid = serializer.Deserialize<AliasId>(jo["sid"].CreateReader());
      return new AliasIdLink(primary, sid);
    }
  }

} // Net.Sylerex.Services.Fingerprint
