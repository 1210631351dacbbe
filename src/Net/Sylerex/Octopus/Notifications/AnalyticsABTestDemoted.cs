/*
 * Defines the AnalyticsABTestDemoted notification and its Json.NET converter. The converter writes
 * enums through ToString and writes the "at" timestamp in a format chosen by its DateTimeKind. The
 * optional strings and the user id are left out when null. Reading loads the whole object, fills
 * optional fields only when present and not JSON null, and reads required fields with no presence
 * check. It then builds the notification through the full constructor. The class also converts to
 * and from the shared NotificationWithApp shape, which carries only part of its fields.
 */
using System;
using IRT;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Net.Sylerex.Octopus.Auth;

namespace Net.Sylerex.Octopus.Notifications
{
    public class AnalyticsABTestDemoted_JsonNetConverter : IRT.Marshaller.JsonNetConverter<AnalyticsABTestDemoted>
    {
        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, AnalyticsABTestDemoted v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("method"); writer.WriteValue(v.Method.ToString());
            writer.WritePropertyName("appName"); writer.WriteValue(v.AppName);
            // A UTC value is written with TsuDefault and any other kind with TszDefault. ReadJson
            // parses both with JsonNetTimeFormats.Tsz, so a change to any of these formats affects
            // round trips.
            writer.WritePropertyName("at"); writer.WriteValue(v.At.ToString(v.At.Kind == DateTimeKind.Utc ? JsonNetTimeFormats.TsuDefault : JsonNetTimeFormats.TszDefault));
            writer.WritePropertyName("id"); writer.WriteValue(v.Id);
            // SpaceName, Message, SpaceID, UserID and UserName are optional: a null value omits
            // the property entirely rather than writing JSON null.
            if (v.SpaceName != null) { writer.WritePropertyName("spaceName"); writer.WriteValue(v.SpaceName); }
            writer.WritePropertyName("status"); writer.WriteValue(v.Status.ToString());
            if (v.Message != null) { writer.WritePropertyName("message"); writer.WriteValue(v.Message); }
            writer.WritePropertyName("class"); writer.WriteValue(v.Class.ToString());
            if (v.SpaceID != null) { writer.WritePropertyName("spaceID"); writer.WriteValue(v.SpaceID); }
            // UserID is written as its ToString text and read back through UserID.From, so those
            // two must stay inverse for the value to round-trip.
            if (v.UserID != null) { writer.WritePropertyName("userID"); writer.WriteValue(v.UserID.ToString()); }
            if (v.UserName != null) { writer.WritePropertyName("userName"); writer.WriteValue(v.UserName); }
            writer.WritePropertyName("appID"); writer.WriteValue(v.AppID);
            writer.WriteEndObject();
        }
        public override AnalyticsABTestDemoted ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, AnalyticsABTestDemoted existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // JObject.Load reads the whole object first, so properties may arrive in any order.
            var j = JObject.Load(reader);
            // An absent key and an explicit JSON null both leave the value null, matching what
            // WriteJson omits.
            string vspaceName = null; if (j["spaceName"] != null && j["spaceName"].Type != JTokenType.Null) vspaceName = j["spaceName"].Value<string>();
            string vmessage = null; if (j["message"] != null && j["message"].Type != JTokenType.Null) vmessage = j["message"].Value<string>();
            string vspaceID = null; if (j["spaceID"] != null && j["spaceID"].Type != JTokenType.Null) vspaceID = j["spaceID"].Value<string>();
            Net.Sylerex.Octopus.Auth.UserID vuserID = null;  if (j["userID"] != null && j["userID"].Type != JTokenType.Null) vuserID = Net.Sylerex.Octopus.Auth.UserID.From(j["userID"].Value<string>());
            string vuserName = null; if (j["userName"] != null && j["userName"].Type != JTokenType.Null) vuserName = j["userName"].Value<string>();
            // Arguments must follow the constructor's order: method, appName, at, id, spaceName,
            // status, message, class, spaceID, userID, userName, appID. Method, status and class
            // are parsed from their names by the helper From methods; id and appID are read as
            // long.
            return new AnalyticsABTestDemoted(DemotedMethodHelpers.From(j["method"].Value<string>()), j["appName"].Value<string>(), DateTime.ParseExact(j["at"].Value<string>(), JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None), j["id"].Value<long>(), vspaceName, StatusHelpers.From(j["status"].Value<string>()), vmessage, ClassHelpers.From(j["class"].Value<string>()), vspaceID, vuserID, vuserName, j["appID"].Value<long>());
        }
    }
    /// <summary>
    /// Makes Json.NET use the converter above whenever it serializes or deserializes this type.
    /// </summary>
    [JsonConverter(typeof(AnalyticsABTestDemoted_JsonNetConverter))]
    public class AnalyticsABTestDemoted : NotificationWithApp, Notification, IRTTI {
        /// <summary>
        /// Returned by GetPackageName, GetClassName and GetFullClassName. The full name is the
        /// package and class name joined with a dot.
        /// </summary>
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.notifications";
        public static readonly string RTTI_CLASSNAME = "AnalyticsABTestDemoted";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.notifications.AnalyticsABTestDemoted";
        /// <summary>
        /// Leaves every property at its default, e.g. At as DateTime.MinValue and the strings null.
        /// </summary>
        public AnalyticsABTestDemoted() { }
        public AnalyticsABTestDemoted(DemotedMethod method, string appName, DateTime at, long id, string spaceName, Status status, string message, Class @class, string spaceID, UserID userID, string userName, long appID
        ) {
            Method = method;
            AppName = appName;
            At = at;
            Id = id;
            SpaceName = spaceName;
            Status = status;
            Message = message;
            Class = @class;
            SpaceID = spaceID;
            UserID = userID;
            UserName = userName;
            AppID = appID;
        }
        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
        public DemotedMethod Method { get; set; }
        public string AppName { get; set; }
        public DateTime At { get; set; }
        public long Id { get; set; }
        public string SpaceName { get; set; }
        public Status Status { get; set; }
        public string Message { get; set; }
        public Class Class { get; set; }
        public string SpaceID { get; set; }
        public UserID UserID { get; set; }
        public string UserName { get; set; }
        public long AppID { get; set; }
        /// <summary>
        /// Copies only the eight shared fields; Method, Id, SpaceName and SpaceID are not carried
        /// into the struct.
        /// </summary>
        public NotificationWithApp ToNotificationWithApp() {
             return new NotificationWithAppStruct {
             AppName = AppName,  At = At,  Status = Status,  Message = Message,  Class = Class,  UserID = UserID,  UserName = UserName,  AppID = AppID}; 
        }
        /// <summary>
        /// Overwrites only the shared fields and leaves Method, Id, SpaceName and SpaceID as they
        /// were.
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
