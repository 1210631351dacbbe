/*
 * Defines the AppTraitCreated notification and its Newtonsoft.Json converter. Besides the eight
 * NotificationWithApp fields, the class holds a Version number. The converter writes and reads
 * Version as the required key version, but ToNotificationWithApp and LoadNotificationWithApp leave
 * it out. WriteJson emits a single object with null optional values omitted. ReadJson loads the
 * object into a JObject and passes the values to the nine-argument constructor in its parameter
 * order.
 */
#pragma warning disable CS0105
using IRT;
using Newtonsoft.Json.Linq;
#pragma warning restore CS0105


#pragma warning restore 0105
namespace Net.Sylerex.Octopus.Notifications {
[Newtonsoft.Json.JsonConverter(typeof(Net.Sylerex.Octopus.Notifications.AppTraitCreated_JsonNetConverter))]
public class AppTraitCreated: NotificationWithApp, Notification, IRT.IRTTI {
  public AppTraitCreated(): base() {
  }
  /// <summary>
  /// Each argument is stored in its like-named property; ReadJson relies on this exact parameter
  /// order.
  /// </summary>
  public AppTraitCreated(
      string appName,
      long version,
      System.DateTime at,
      Status status,
      string message,
      Class @class,
      Net.Sylerex.Octopus.Auth.UserID userID,
      string userName,
      long appID) : base() {
    AppName = appName;
    Version = version;
    At = at;
    Status = status;
    Message = message;
    Class = @class;
    UserID = userID;
    UserName = userName;
    AppID = appID;
  }
  public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.notifications";
  public static readonly string RTTI_CLASSNAME = "AppTraitCreated";
  /// <summary>
  /// Equals RTTI_PACKAGE joined to RTTI_CLASSNAME with a dot.
  /// </summary>
  public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.notifications.AppTraitCreated";
  public string GetPackageName() {
    return RTTI_PACKAGE;
  }
  public string GetClassName() {
    return RTTI_CLASSNAME;
  }
  public string GetFullClassName() {
    return RTTI_FULLCLASSNAME;
  }
  public string AppName {
    get; set;
  }
  public long Version {
    get; set;
  }
  public System.DateTime At {
    get; set;
  }

  public Status Status {
    get; set;
  }
  public string Message {
    get; set;
  }

  public Class Class {
    get; set;
  }

  public Net.Sylerex.Octopus.Auth.UserID UserID {
    get; set;
  }
  public string UserName {
    get; set;
  }
  public long AppID {
    get; set;
  }

  /// <summary>
  /// Only the eight shared fields are copied; Version is dropped.
  /// </summary>
  public NotificationWithApp ToNotificationWithApp() {
    return new NotificationWithAppStruct() {
      AppName = AppName,
      At = At,
      Status = Status,
      Message = Message,
      Class = Class,
      UserID = UserID,
      UserName = UserName,
      AppID = AppID
    };
  }
  /// <summary>
  /// Version keeps its current value; only the eight shared fields are replaced from value.
  /// </summary>
  public void LoadNotificationWithApp(NotificationWithApp value) {
    AppName = value.AppName;
    At = value.At;
    Status = value.Status;
    Message = value.Message;
    Class = value.Class;
    UserID = value.UserID;
    UserName = value.UserName;
    AppID = value.AppID;
  }
}
public class AppTraitCreated_JsonNetConverter: IRT.Marshaller.JsonNetConverter<AppTraitCreated> {
  public AppTraitCreated_JsonNetConverter(): base() {
  }
  /// <summary>
  /// Keys are written in a fixed order. appName, version, at, status, class and appID are always
  /// present, while message, userID and userName appear only when non-null.
  /// </summary>
  public override void WriteJson(Newtonsoft.Json.JsonWriter writer, AppTraitCreated v, Newtonsoft.Json.JsonSerializer serializer) {
    writer.WriteStartObject();
    writer.WritePropertyName("appName");
    writer.WriteValue(v.AppName);
    writer.WritePropertyName("version");
    writer.WriteValue(v.Version);
    writer.WritePropertyName("at");
    // Utc times use TsuDefault, and all others use TszDefault.
    writer.WriteValue(v.At.ToString(v.At.Kind == System.DateTimeKind.Utc ? IRT.Marshaller.JsonNetTimeFormats.TsuDefault: IRT.Marshaller.JsonNetTimeFormats.TszDefault));
    writer.WritePropertyName("status");
    writer.WriteValue(v.Status.ToString());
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
  /// The whole object is loaded before any field is read, so key order is free; the passed
  /// existingValue is not used.
  /// </summary>
  public override AppTraitCreated  ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, AppTraitCreated existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
    var v = Newtonsoft.Json.Linq.JObject.Load(reader);
    string __message = null;
    // A missing key and a JSON null both map to null.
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
    // version and appID are read as long and the other required keys as strings, with no presence
    // check; at is parsed with the Tsz format under the invariant culture.
    return new AppTraitCreated(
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
