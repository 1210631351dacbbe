/*
 * Defines the AppConfigCreated notification, which adds a numeric version to the shared app
 * fields, and its Json.NET converter. The writer always emits appName, version, at, status, class
 * and appID. It omits message, userID and userName when they are null. The reader loads the whole
 * object, turns missing or JSON-null optional keys into null, and reads the required ones
 * directly. Everything then goes into the full constructor. Conversion to and from
 * NotificationWithApp carries every field except Version.
 */
using System;
using IRT;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Net.Sylerex.Octopus.Auth;

namespace Net.Sylerex.Octopus.Notifications
{
    public class AppConfigCreated_JsonNetConverter : IRT.Marshaller.JsonNetConverter<AppConfigCreated>
    {
        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, AppConfigCreated v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("appName"); writer.WriteValue(v.AppName);
            writer.WritePropertyName("version"); writer.WriteValue(v.Version);
            // A UTC value is written with TsuDefault and any other kind with TszDefault. ReadJson
            // parses it back with JsonNetTimeFormats.Tsz and DateTimeStyles.None.
            writer.WritePropertyName("at"); writer.WriteValue(v.At.ToString(v.At.Kind == DateTimeKind.Utc ? JsonNetTimeFormats.TsuDefault : JsonNetTimeFormats.TszDefault));
            // Status and Class are written by enum name and read back through StatusHelpers.From
            // and ClassHelpers.From, so those helpers must accept the names ToString produces.
            writer.WritePropertyName("status"); writer.WriteValue(v.Status.ToString());
            if (v.Message != null) { writer.WritePropertyName("message"); writer.WriteValue(v.Message); }
            writer.WritePropertyName("class"); writer.WriteValue(v.Class.ToString());
            // UserID round-trips through its ToString text and UserID.From; a null id leaves the
            // key out.
            if (v.UserID != null) { writer.WritePropertyName("userID"); writer.WriteValue(v.UserID.ToString()); }
            if (v.UserName != null) { writer.WritePropertyName("userName"); writer.WriteValue(v.UserName); }
            writer.WritePropertyName("appID"); writer.WriteValue(v.AppID);
            writer.WriteEndObject();
        }
        public override AppConfigCreated ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, AppConfigCreated existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // The whole object is buffered before any key is read, so property order in the input
            // does not matter.
            var j = JObject.Load(reader);
            string vmessage = null; if (j["message"] != null && j["message"].Type != JTokenType.Null) vmessage = j["message"].Value<string>();
            // Absent or JSON-null "userID" leaves vuserID null; otherwise the string is parsed
            // with UserID.From.
            Net.Sylerex.Octopus.Auth.UserID vuserID = null;  if (j["userID"] != null && j["userID"].Type != JTokenType.Null) vuserID = Net.Sylerex.Octopus.Auth.UserID.From(j["userID"].Value<string>());
            string vuserName = null; if (j["userName"] != null && j["userName"].Type != JTokenType.Null) vuserName = j["userName"].Value<string>();
            // Arguments follow the constructor's order: appName, version, at, status, message,
            // class, userID, userName, appID. Version and appID are both read as long.
            return new AppConfigCreated(j["appName"].Value<string>(), j["version"].Value<long>(), DateTime.ParseExact(j["at"].Value<string>(), JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None), StatusHelpers.From(j["status"].Value<string>()), vmessage, ClassHelpers.From(j["class"].Value<string>()), vuserID, vuserName, j["appID"].Value<long>());
        }
    }
    /// <summary>
    /// Tells Json.NET to use the converter above for this type.
    /// </summary>
    [JsonConverter(typeof(AppConfigCreated_JsonNetConverter))]
    public class AppConfigCreated : NotificationWithApp, Notification, IRTTI {
        /// <summary>
        /// The three RTTI strings are returned by GetPackageName, GetClassName and
        /// GetFullClassName.
        /// </summary>
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.notifications";
        public static readonly string RTTI_CLASSNAME = "AppConfigCreated";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.notifications.AppConfigCreated";
        /// <summary>
        /// Leaves every property at its default, e.g. Version 0 and UserID null.
        /// </summary>
        public AppConfigCreated() { }
        public AppConfigCreated(string appName, long version, DateTime at, Status status, string message, Class @class, UserID userID, string userName, long appID
        ) {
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
        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
        public string AppName { get; set; }
        public long Version { get; set; }
        public DateTime At { get; set; }
        public Status Status { get; set; }
        public string Message { get; set; }
        public Class Class { get; set; }
        public UserID UserID { get; set; }
        public string UserName { get; set; }
        public long AppID { get; set; }
        /// <summary>
        /// Copies the eight shared fields into a new struct; Version is the one field not carried
        /// over.
        /// </summary>
        public NotificationWithApp ToNotificationWithApp() {
             return new NotificationWithAppStruct {
             AppName = AppName,  At = At,  Status = Status,  Message = Message,  Class = Class,  UserID = UserID,  UserName = UserName,  AppID = AppID}; 
        }
        /// <summary>
        /// Overwrites the shared fields from value and leaves Version unchanged.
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
}
