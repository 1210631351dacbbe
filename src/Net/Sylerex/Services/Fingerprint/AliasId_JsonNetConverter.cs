/*
 * Converts an AliasId, in one of seven variant types, to and from JSON. The JSON is an object with
 * a single property: its name is the variant's name and its value is the wrapped Value, serialized
 * by the serializer. WriteJson first rejects any instance that matches none of the seven, then
 * picks the property name by type test. ReadJson reads the first property name back and builds the
 * matching variant. Both methods list the same seven names, so adding a variant means updating
 * both.
 */
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;



using IRT;
using IRT.Marshaller;







namespace Net.Sylerex.Services.Fingerprint
{
  public class AliasId_JsonNetConverter : JsonNetConverter<AliasId> {
    private static Dictionary<string, int> dne;

    public override void WriteJson(JsonWriter writer, AliasId al, JsonSerializer serializer) {
      writer.WriteStartObject();
      // The nested ifs reach the throw only when every as-cast gives null, that is, when al
      // matches none of the seven variants; a null al also ends up there.
      if (null == (al as AliasId.IdentityId))
      if (null == (al as AliasId.AliasDevice))
      if (null == (al as AliasId.AliasBrowser))
      if (null == (al as AliasId.AliasFacebook))
      if (null == (al as AliasId.AliasEmail))
      if (null == (al as AliasId.AliasGooglePlay))
      if (null == (al as AliasId.AliasAppleGameCenter))
      {
        throw new Exception("Unknown AliasId type: " + al);
      }

      if (al is AliasId.IdentityId) {
        writer.WritePropertyName("IdentityId");
        // Example: an AliasDevice whose Value is d is written as {"AliasDevice": <d serialized>}.
        var q = ((AliasId.IdentityId) al).Value;
        serializer.Serialize(writer, q);
      }
      else if (al is AliasId.AliasDevice) {
        writer.WritePropertyName("AliasDevice");
        var q = ((AliasId.AliasDevice) al).Value;
        serializer.Serialize(writer, q);
      }
      else if (al is AliasId.AliasBrowser) {
        writer.WritePropertyName("AliasBrowser");
        var q = ((AliasId.AliasBrowser) al).Value;
        serializer.Serialize(writer, q);
      }
      else if (al is AliasId.AliasFacebook) {
        writer.WritePropertyName("AliasFacebook");
        var q = ((AliasId.AliasFacebook) al).Value;
        serializer.Serialize(writer, q);
      }
      else if (al is AliasId.AliasEmail) {
        writer.WritePropertyName("AliasEmail");
        var q = ((AliasId.AliasEmail) al).Value;
        serializer.Serialize(writer, q);
      }
      else if (al is AliasId.AliasGooglePlay) {
        writer.WritePropertyName("AliasGooglePlay");
        var q = ((AliasId.AliasGooglePlay) al).Value;
        serializer.Serialize(writer, q);
      }
      else if (al is AliasId.AliasAppleGameCenter) {
        writer.WritePropertyName("AliasAppleGameCenter");
        var q = ((AliasId.AliasAppleGameCenter) al).Value;
        serializer.Serialize(writer, q);
      }
      writer.WriteEndObject();
    }

    public override AliasId ReadJson(JsonReader reader, Type objectType, AliasId existingValue, bool hasExistingValue, JsonSerializer serializer) {
      var jo = JObject.Load(reader);
      // Only the first property is read and any further ones are ignored; an empty object makes
      // First() throw InvalidOperationException.
      var f = jo.Properties().First();
      switch (f.Name) {
        case "IdentityId": {
          // Each case deserializes the property's value into its payload type and wraps it in the
          // same-named variant, which mirrors WriteJson.
          var q = serializer.Deserialize<IdentityId>(f.Value.CreateReader());
          return new AliasId.IdentityId(q);
        }
        case "AliasDevice": {
          var q = serializer.Deserialize<AliasDevice>(f.Value.CreateReader());
          return new AliasId.AliasDevice(q);
        }
        case "AliasBrowser": {
          var q = serializer.Deserialize<AliasBrowser>(f.Value.CreateReader());
          return new AliasId.AliasBrowser(q);
        }
        case "AliasFacebook": {
          var q = serializer.Deserialize<AliasFacebook>(f.Value.CreateReader());
          return new AliasId.AliasFacebook(q);
        }
        case "AliasEmail": {
          var q = serializer.Deserialize<AliasEmail>(f.Value.CreateReader());
          return new AliasId.AliasEmail(q);
        }
        case "AliasGooglePlay": {
          var q = serializer.Deserialize<AliasGooglePlay>(f.Value.CreateReader());
          return new AliasId.AliasGooglePlay(q);
        }
        case "AliasAppleGameCenter": {
          var q = serializer.Deserialize<AliasAppleGameCenter>(f.Value.CreateReader());
          return new AliasId.AliasAppleGameCenter(q);
        }
      }
      // Reached for any property name that is not one of the seven cases.
      throw new Exception("Unknown AliasId type: " + f.Name);
    }
  }
} // Net.Sylerex.Services.Fingerprint
