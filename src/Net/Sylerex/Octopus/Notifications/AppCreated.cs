/*
 * Defines the AppCreated notification, which holds eight settable properties that match
 * NotificationWithApp, and the Newtonsoft.Json converter that the JsonConverter attribute attaches
 * to it. The IRTTI methods return the fixed package and class names. The converter writes one JSON
 * object, leaving out nullable fields that are null, and rebuilds the object by passing the
 * decoded values to the eight-argument constructor.
 */
#pragma warning disable CS0105
using IRT;
using Newtonsoft.Json.Linq;
#pragma warning restore CS0105


#pragma warning restore 0105
namespace Net.Sylerex.Octopus.Notifications {
[Newtonsoft.Json.JsonConverter(typeof(Net.Sylerex.Octopus.Notifications.AppCreated_JsonNetConverter))]
public class AppCreated: NotificationWithApp, Notification, IRT.IRTTI {
  public AppCreated(): base() {
  }
  /// <summary>
  /// ReadJson in the converter below calls this overload positionally, so reordering the parameters
  /// changes which JSON key fills which property.
  /// </summary>
  public AppCreated(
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
  public static readonly string RTTI_CLASSNAME = "AppCreated";
  /// <summary>
  /// Kept equal to RTTI_PACKAGE, a dot and RTTI_CLASSNAME.
  /// </summary>
  public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.notifications.AppCreated";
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
  /// All eight properties go into a new NotificationWithAppStruct, so it holds every field this
  /// notification has.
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
  /// Overwrites every property from value, so afterwards this object reads the same as value.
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
public class AppCreated_JsonNetConverter: IRT.Marshaller.JsonNetConverter<AppCreated> {
  public AppCreated_JsonNetConverter(): base() {
  }
  /// <summary>
  /// The optional fields message, userID and userName are omitted when null; the other five keys
  /// are always written.
  /// </summary>
  public override void WriteJson(Newtonsoft.Json.JsonWriter writer, AppCreated v, Newtonsoft.Json.JsonSerializer serializer) {
    writer.WriteStartObject();
    writer.WritePropertyName("appName");
    writer.WriteValue(v.AppName);
    writer.WritePropertyName("at");
    // Utc values take TsuDefault; Local and Unspecified values take TszDefault.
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
  /// Reads the whole object first, so key order does not matter; existingValue is ignored.
  /// </summary>
  public override AppCreated  ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, AppCreated existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
    var v = Newtonsoft.Json.Linq.JObject.Load(reader);
    string __message = null;
    // A missing key and a JSON null are treated alike and leave the field null.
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
    // appName, at, status, class and appID are read with no presence check; at uses the Tsz format
    // with the invariant culture.
    return new AppCreated(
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
