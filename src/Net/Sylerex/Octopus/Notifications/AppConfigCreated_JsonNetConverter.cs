/*
 * Turns an AppConfigCreated notification into a flat JSON object and back through Newtonsoft.Json.
 * WriteJson emits the keys in one fixed order and leaves out the nullable ones that are null.
 * ReadJson loads the whole object as a JObject, decodes the nullable keys first, then passes every
 * value positionally to the AppConfigCreated constructor.
 */
#pragma warning disable CS0105
using IRT;
using Newtonsoft.Json.Linq;
#pragma warning restore CS0105


#pragma warning restore 0105
namespace Net.Sylerex.Octopus.Notifications {
public class AppConfigCreated_JsonNetConverter: IRT.Marshaller.JsonNetConverter<AppConfigCreated> {
  public AppConfigCreated_JsonNetConverter(): base() {
  }
  public override void WriteJson(Newtonsoft.Json.JsonWriter writer, AppConfigCreated v, Newtonsoft.Json.JsonSerializer serializer) {
    writer.WriteStartObject();
    writer.WritePropertyName("appName");
    writer.WriteValue(v.AppName);
    writer.WritePropertyName("version");
    writer.WriteValue(v.Version);
    writer.WritePropertyName("at");
    // The choice rests only on At.Kind: Utc picks TsuDefault, while Local and Unspecified both
    // pick TszDefault.
    writer.WriteValue(v.At.ToString(v.At.Kind == System.DateTimeKind.Utc ? IRT.Marshaller.JsonNetTimeFormats.TsuDefault: IRT.Marshaller.JsonNetTimeFormats.TszDefault));
    writer.WritePropertyName("status");
    writer.WriteValue(v.Status.ToString());
    // message, userID and userName are written only when non-null, so a missing value shows up as
    // an absent key rather than a JSON null.
    if(v.Message != null) {
      writer.WritePropertyName("message");
      writer.WriteValue(v.Message);
    }
    writer.WritePropertyName("class");
    writer.WriteValue(v.Class.ToString());
    if(v.UserID != null) {
      writer.WritePropertyName("userID");
      writer.WriteValue(v.UserID.ToString());
    }
    if(v.UserName != null) {
      writer.WritePropertyName("userName");
      writer.WriteValue(v.UserName);
    }
    writer.WritePropertyName("appID");
    writer.WriteValue(v.AppID);
    writer.WriteEndObject();
  }
  /// <summary>
  /// existingValue and hasExistingValue are ignored; a new object is built on each call.
  /// </summary>
  public override AppConfigCreated  ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, AppConfigCreated existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
    var v = Newtonsoft.Json.Linq.JObject.Load(reader);
    string __message = null;
    // A missing key and an explicit JSON null both leave the local null.
    if(v["message"] != null && v["message"].Type != Newtonsoft.Json.Linq.JTokenType.Null) {
      __message = v["message"].Value<string>();
    }
    Net.Sylerex.Octopus.Auth.UserID __userID = null;
    if(v["userID"] != null && v["userID"].Type != Newtonsoft.Json.Linq.JTokenType.Null) {
      __userID = Net.Sylerex.Octopus.Auth.UserID.From(v["userID"].Value<string>());
    }
    string __userName = null;
    if(v["userName"] != null && v["userName"].Type != Newtonsoft.Json.Linq.JTokenType.Null) {
      __userName = v["userName"].Value<string>();
    }
    // Keys other than the three optional ones are read without a presence check; at is parsed with
    // the Tsz format under the invariant culture.
    return new AppConfigCreated(
      v["appName"].Value<string>(),
      v["version"].Value<long>(),
      System.DateTime.ParseExact(v["at"].Value<string>(), IRT.Marshaller.JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None),
      StatusHelpers.From(v["status"].Value<string>()),
      __message,
      ClassHelpers.From(v["class"].Value<string>()),
      __userID,
      __userName,
      v["appID"].Value<long>()
    );
  }
}
}
#pragma warning disable 1591
