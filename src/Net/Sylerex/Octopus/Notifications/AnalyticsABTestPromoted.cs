/*
 * Defines the AnalyticsABTestPromoted notification and its Json.NET converter. The notification
 * carries "start" and "end" timestamps and an environment string on top of the shared app fields.
 * On write, each of the three timestamps gets a format chosen by its own DateTimeKind. Optional
 * strings and the user id are omitted when null, while Env is always written. On read, the whole
 * object is loaded, optional keys that are missing or JSON null become null, and required keys are
 * read without a check. The result is passed to the full constructor. The class also maps to and
 * from NotificationWithApp, which keeps only the shared fields.
 */
using System;
using IRT;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Net.Sylerex.Octopus.Auth;

namespace Net.Sylerex.Octopus.Notifications
{
    public class AnalyticsABTestPromoted_JsonNetConverter : IRT.Marshaller.JsonNetConverter<AnalyticsABTestPromoted>
    {
        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, AnalyticsABTestPromoted v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("appName"); writer.WriteValue(v.AppName);
            // A UTC value uses TsuDefault and any other kind uses TszDefault; the reader parses it
            // back with JsonNetTimeFormats.Tsz.
            writer.WritePropertyName("at"); writer.WriteValue(v.At.ToString(v.At.Kind == DateTimeKind.Utc ? JsonNetTimeFormats.TsuDefault : JsonNetTimeFormats.TszDefault));
            writer.WritePropertyName("id"); writer.WriteValue(v.Id);
            if (v.SpaceName != null) { writer.WritePropertyName("spaceName"); writer.WriteValue(v.SpaceName); }
            writer.WritePropertyName("status"); writer.WriteValue(v.Status.ToString());
            // Same rule as "at": the format depends on End.Kind alone, so End and Start may be
            // written in different formats.
            writer.WritePropertyName("end"); writer.WriteValue(v.End.ToString(v.End.Kind == DateTimeKind.Utc ? JsonNetTimeFormats.TsuDefault : JsonNetTimeFormats.TszDefault));
            if (v.Message != null) { writer.WritePropertyName("message"); writer.WriteValue(v.Message); }
            writer.WritePropertyName("class"); writer.WriteValue(v.Class.ToString());
            // Start follows the same Kind-based choice; all three timestamps are read back with
            // the same Tsz format.
            writer.WritePropertyName("start"); writer.WriteValue(v.Start.ToString(v.Start.Kind == DateTimeKind.Utc ? JsonNetTimeFormats.TsuDefault : JsonNetTimeFormats.TszDefault));
            if (v.SpaceID != null) { writer.WritePropertyName("spaceID"); writer.WriteValue(v.SpaceID); }
            // The user id is written as its ToString text and rebuilt by UserID.From on read.
            if (v.UserID != null) { writer.WritePropertyName("userID"); writer.WriteValue(v.UserID.ToString()); }
            // Unlike the other strings, Env has no null check here, and ReadJson reads "env"
            // without checking for presence.
            writer.WritePropertyName("env"); writer.WriteValue(v.Env);
            if (v.UserName != null) { writer.WritePropertyName("userName"); writer.WriteValue(v.UserName); }
            writer.WritePropertyName("appID"); writer.WriteValue(v.AppID);
            writer.WriteEndObject();
        }
        public override AnalyticsABTestPromoted ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, AnalyticsABTestPromoted existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Loading into a JObject first lets ReadJson look keys up by name, whatever their
            // order in the input.
            var j = JObject.Load(reader);
            // Yields null both for a missing "spaceName" key and for an explicit JSON null.
            string vspaceName = null; if (j["spaceName"] != null && j["spaceName"].Type != JTokenType.Null) vspaceName = j["spaceName"].Value<string>();
            string vmessage = null; if (j["message"] != null && j["message"].Type != JTokenType.Null) vmessage = j["message"].Value<string>();
            string vspaceID = null; if (j["spaceID"] != null && j["spaceID"].Type != JTokenType.Null) vspaceID = j["spaceID"].Value<string>();
            Net.Sylerex.Octopus.Auth.UserID vuserID = null;  if (j["userID"] != null && j["userID"].Type != JTokenType.Null) vuserID = Net.Sylerex.Octopus.Auth.UserID.From(j["userID"].Value<string>());
            string vuserName = null; if (j["userName"] != null && j["userName"].Type != JTokenType.Null) vuserName = j["userName"].Value<string>();
            // Arguments follow the constructor's order: appName, at, id, spaceName, status, end,
            // message, class, start, spaceID, userID, env, userName, appID. Swapping the DateTime
            // arguments end and start would compile but exchange the two values.
            return new AnalyticsABTestPromoted(j["appName"].Value<string>(), DateTime.ParseExact(j["at"].Value<string>(), JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None), j["id"].Value<long>(), vspaceName, StatusHelpers.From(j["status"].Value<string>()), DateTime.ParseExact(j["end"].Value<string>(), JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None), vmessage, ClassHelpers.From(j["class"].Value<string>()), DateTime.ParseExact(j["start"].Value<string>(), JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None), vspaceID, vuserID, j["env"].Value<string>(), vuserName, j["appID"].Value<long>());
        }
    }
    /// <summary>
    /// Routes Json.NET serialization of this type through the converter above.
    /// </summary>
    [JsonConverter(typeof(AnalyticsABTestPromoted_JsonNetConverter))]
    public class AnalyticsABTestPromoted : NotificationWithApp, Notification, IRTTI {
        /// <summary>
        /// Reported by the three Get*Name methods; the full name is the package and class name
        /// joined with a dot.
        /// </summary>
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.notifications";
        public static readonly string RTTI_CLASSNAME = "AnalyticsABTestPromoted";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.notifications.AnalyticsABTestPromoted";
        /// <summary>
        /// Leaves all properties at their defaults, e.g. Start and End at DateTime.MinValue.
        /// </summary>
        public AnalyticsABTestPromoted() { }
        public AnalyticsABTestPromoted(string appName, DateTime at, long id, string spaceName, Status status, DateTime end, string message, Class @class, DateTime start, string spaceID, UserID userID, string env, string userName, long appID
        ) {
            AppName = appName;
            At = at;
            Id = id;
            SpaceName = spaceName;
            Status = status;
            End = end;
            Message = message;
            Class = @class;
            Start = start;
            SpaceID = spaceID;
            UserID = userID;
            Env = env;
            UserName = userName;
            AppID = appID;
        }
        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
        public string AppName { get; set; }
        public DateTime At { get; set; }
        public long Id { get; set; }
        public string SpaceName { get; set; }
        public Status Status { get; set; }
        public DateTime End { get; set; }
        public string Message { get; set; }
        public Class Class { get; set; }
        public DateTime Start { get; set; }
        public string SpaceID { get; set; }
        public UserID UserID { get; set; }
        public string Env { get; set; }
        public string UserName { get; set; }
        public long AppID { get; set; }
        /// <summary>
        /// Copies only the eight shared fields; Id, SpaceName, End, Start, SpaceID and Env do not
        /// reach the struct.
        /// </summary>
        public NotificationWithApp ToNotificationWithApp() {
             return new NotificationWithAppStruct {
             AppName = AppName,  At = At,  Status = Status,  Message = Message,  Class = Class,  UserID = UserID,  UserName = UserName,  AppID = AppID}; 
        }
        /// <summary>
        /// Sets only the shared fields, leaving Id, SpaceName, End, Start, SpaceID and Env
        /// unchanged.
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
