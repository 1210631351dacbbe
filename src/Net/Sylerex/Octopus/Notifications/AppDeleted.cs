/*
 * Defines the AppDeleted notification with its JSON mapping for Newtonsoft.Json. The class carries
 * the eight NotificationWithApp fields as settable properties and names itself through the IRTTI
 * constants. The attached converter serializes those properties into one JSON object, omitting
 * null optional values. It deserializes by reading the object whole and calling the eight-argument
 * constructor.
 */
#pragma warning disable CS0105
using IRT;
using Newtonsoft.Json.Linq;
#pragma warning restore CS0105


#pragma warning restore 0105
namespace Net.Sylerex.Octopus.Notifications {
[Newtonsoft.Json.JsonConverter(typeof(Net.Sylerex.Octopus.Notifications.AppDeleted_JsonNetConverter))]
public class AppDeleted: NotificationWithApp, Notification, IRT.IRTTI {
  public AppDeleted(): base() {
  }
  /// <summary>
  /// Plain assignment of each argument; the converter depends on this parameter order.
  /// </summary>
  public AppDeleted(
      string appName,
      System.DateTime at,
      Status status,
      string message,
      Class @class,
      Net.Sylerex.Octopus.Auth.UserID userID,
      string userName,
      long appID) : base() {
    AppName = appName;
    At = at;
    Status = status;
    Message = message;
    Class = @class;
    UserID = userID;
    UserName = userName;
    AppID = appID;
  }
  public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.notifications";
  public static readonly string RTTI_CLASSNAME = "AppDeleted";
  /// <summary>
  /// Must stay equal to RTTI_PACKAGE + "." + RTTI_CLASSNAME.
  /// </summary>
  public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.notifications.AppDeleted";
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
  /// Returns a NotificationWithAppStruct holding all eight properties of this object.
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
  /// Copies all eight properties from value, replacing what this object held.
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
public class AppDeleted_JsonNetConverter: IRT.Marshaller.JsonNetConverter<AppDeleted> {
  public AppDeleted_JsonNetConverter(): base() {
  }
  /// <summary>
  /// appName, at, status, class and appID are always emitted; message, userID and userName are
  /// emitted only when non-null.
  /// </summary>
  public override void WriteJson(Newtonsoft.Json.JsonWriter writer, AppDeleted v, Newtonsoft.Json.JsonSerializer serializer) {
    writer.WriteStartObject();
    writer.WritePropertyName("appName");
    writer.WriteValue(v.AppName);
    writer.WritePropertyName("at");
    // The format depends on At.Kind: Utc selects TsuDefault, and any other Kind selects
    // TszDefault.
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
  /// Builds a fresh AppDeleted from a fully loaded JObject; the existing value passed in plays no
  /// part.
  /// </summary>
  public override AppDeleted  ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, AppDeleted existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
    var v = Newtonsoft.Json.Linq.JObject.Load(reader);
    string __message = null;
    // An absent message and a null message both give null.
    if(v["message"] != null && v["message"].Type != Newtonsoft.Json.Linq.JTokenType.Null) {
      __message = v["message"].Value<string>();
    }
    Net.Sylerex.Octopus.Auth.UserID __userID = null;
    // UserID.From rebuilds the identifier from the string that WriteJson produced with ToString;
    // an absent or null key leaves it null.
    if(v["userID"] != null && v["userID"].Type != Newtonsoft.Json.Linq.JTokenType.Null) {
      __userID = Net.Sylerex.Octopus.Auth.UserID.From(v["userID"].Value<string>());
    }
    string __userName = null;
    if(v["userName"] != null && v["userName"].Type != Newtonsoft.Json.Linq.JTokenType.Null) {
      __userName = v["userName"].Value<string>();
    }
    // Status and Class come back through StatusHelpers.From and ClassHelpers.From from the
    // ToString text that WriteJson emitted; at is parsed with the Tsz format.
    return new AppDeleted(
      v["appName"].Value<string>(),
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
