/*
 * Defines the AppConfigPromoted notification and its Newtonsoft.Json converter, which the
 * JsonConverter attribute ties to the class. The class holds twelve settable properties and
 * reports fixed type names through IRTTI. It can copy the eight fields it shares with
 * NotificationWithApp into a NotificationWithAppStruct or load them back. The converter writes the
 * properties as one JSON object, leaving out the nullable strings and userID when they are null.
 * It reads such an object back through the twelve-argument constructor.
 */
#pragma warning disable CS0105
using IRT;
using Newtonsoft.Json.Linq;
#pragma warning restore CS0105


#pragma warning restore 0105
namespace Net.Sylerex.Octopus.Notifications {
[Newtonsoft.Json.JsonConverter(typeof(Net.Sylerex.Octopus.Notifications.AppConfigPromoted_JsonNetConverter))]
public class AppConfigPromoted: NotificationWithApp, Notification, IRT.IRTTI {
  /// <summary>
  /// Sets nothing, so each property keeps its type's default.
  /// </summary>
  public AppConfigPromoted(): base() {
  }
  /// <summary>
  /// Assigns each argument to the property of the same name. The converter's ReadJson calls this
  /// overload with its arguments in exactly this order.
  /// </summary>
  public AppConfigPromoted(
      string appName,
      long version,
      System.DateTime at,
      string spaceName,
      Status status,
      string message,
      Class @class,
      string spaceID,
      Net.Sylerex.Octopus.Auth.UserID userID,
      Net.Sylerex.Octopus.Common.Environment env,
      string userName,
      long appID) : base() {
    AppName = appName;
    Version = version;
    At = at;
    SpaceName = spaceName;
    Status = status;
    Message = message;
    Class = @class;
    SpaceID = spaceID;
    UserID = userID;
    Env = env;
    UserName = userName;
    AppID = appID;
  }
  public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.notifications";
  public static readonly string RTTI_CLASSNAME = "AppConfigPromoted";
  /// <summary>
  /// Must equal RTTI_PACKAGE + "." + RTTI_CLASSNAME, here "net.sylerex.octopus.notifications" + "."
  /// + "AppConfigPromoted".
  /// </summary>
  public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.notifications.AppConfigPromoted";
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
  public string SpaceName {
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
  public string SpaceID {
    get; set;
  }

  public Net.Sylerex.Octopus.Auth.UserID UserID {
    get; set;
  }
  public Net.Sylerex.Octopus.Common.Environment Env {
    get; set;
  }
  public string UserName {
    get; set;
  }
  public long AppID {
    get; set;
  }

  /// <summary>
  /// Copies only the eight fields NotificationWithApp shares; Version, SpaceName, SpaceID and Env
  /// are left out of the result.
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
  /// Overwrites the same eight fields from value and leaves Version, SpaceName, SpaceID and Env as
  /// they were. Passing this object's own ToNotificationWithApp result back in therefore keeps
  /// those four values.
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
public class AppConfigPromoted_JsonNetConverter: IRT.Marshaller.JsonNetConverter<AppConfigPromoted> {
  public AppConfigPromoted_JsonNetConverter(): base() {
  }
  /// <summary>
  /// Writes the keys in declaration order. spaceName, message, spaceID, userID and userName are
  /// skipped when null, while env, status and class are always written through ToString.
  /// </summary>
  public override void WriteJson(Newtonsoft.Json.JsonWriter writer, AppConfigPromoted v, Newtonsoft.Json.JsonSerializer serializer) {
    writer.WriteStartObject();
    writer.WritePropertyName("appName");
    writer.WriteValue(v.AppName);
    writer.WritePropertyName("version");
    writer.WriteValue(v.Version);
    writer.WritePropertyName("at");
    // A UTC value uses TsuDefault; Local and Unspecified values use TszDefault.
    writer.WriteValue(v.At.ToString(v.At.Kind == System.DateTimeKind.Utc ? IRT.Marshaller.JsonNetTimeFormats.TsuDefault: IRT.Marshaller.JsonNetTimeFormats.TszDefault));
    if(v.SpaceName != null) {
      writer.WritePropertyName("spaceName");
      writer.WriteValue(v.SpaceName);
    }
    writer.WritePropertyName("status");
    writer.WriteValue(v.Status.ToString());
    if(v.Message != null) {
      writer.WritePropertyName("message");
      writer.WriteValue(v.Message);
    }
    writer.WritePropertyName("class");
    writer.WriteValue(v.Class.ToString());
    if(v.SpaceID != null) {
      writer.WritePropertyName("spaceID");
      writer.WriteValue(v.SpaceID);
    }
    if(v.UserID != null) {
      writer.WritePropertyName("userID");
      writer.WriteValue(v.UserID.ToString());
    }
    writer.WritePropertyName("env");
    writer.WriteValue(v.Env.ToString());
    if(v.UserName != null) {
      writer.WritePropertyName("userName");
      writer.WriteValue(v.UserName);
    }
    writer.WritePropertyName("appID");
    writer.WriteValue(v.AppID);
    writer.WriteEndObject();
  }
  /// <summary>
  /// Loads the whole object into a JObject first, so keys may arrive in any order. existingValue is
  /// ignored and a new instance is returned.
  /// </summary>
  public override AppConfigPromoted  ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, AppConfigPromoted existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
    var v = Newtonsoft.Json.Linq.JObject.Load(reader);
    string __spaceName = null;
    // Both an absent key and a JSON null leave the optional value null, matching the keys
    // WriteJson omits.
    if(v["spaceName"] != null && v["spaceName"].Type != Newtonsoft.Json.Linq.JTokenType.Null) {
      __spaceName = v["spaceName"].Value<string>();
    }
    string __message = null;
    if(v["message"] != null && v["message"].Type != Newtonsoft.Json.Linq.JTokenType.Null) {
      __message = v["message"].Value<string>();
    }
    string __spaceID = null;
    if(v["spaceID"] != null && v["spaceID"].Type != Newtonsoft.Json.Linq.JTokenType.Null) {
      __spaceID = v["spaceID"].Value<string>();
    }
    Net.Sylerex.Octopus.Auth.UserID __userID = null;
    if(v["userID"] != null && v["userID"].Type != Newtonsoft.Json.Linq.JTokenType.Null) {
      // The string written from UserID.ToString is handed to UserID.From to rebuild the value.
      __userID = Net.Sylerex.Octopus.Auth.UserID.From(v["userID"].Value<string>());
    }
    string __userName = null;
    if(v["userName"] != null && v["userName"].Type != Newtonsoft.Json.Linq.JTokenType.Null) {
      __userName = v["userName"].Value<string>();
    }
    // Required keys are read with no presence check. at is parsed with the Tsz format under the
    // invariant culture, and env, status and class go through their helpers' From methods.
    return new AppConfigPromoted(
      v["appName"].Value<string>(),
      v["version"].Value<long>(),
      System.DateTime.ParseExact(v["at"].Value<string>(), IRT.Marshaller.JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None),
      __spaceName,
      StatusHelpers.From(v["status"].Value<string>()),
      __message,
      ClassHelpers.From(v["class"].Value<string>()),
      __spaceID,
      __userID,
      Net.Sylerex.Octopus.Common.EnvironmentHelpers.From(v["env"].Value<string>()),
      __userName,
      v["appID"].Value<long>()
    );
  }
}
}
#pragma warning disable 1591
