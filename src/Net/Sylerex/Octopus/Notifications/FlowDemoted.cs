/*
 * Holds one flow-demotion notification as a plain property bag and lets its app-notification part
 * be copied out to, or loaded in from, a NotificationWithApp value. The RTTI constants name the
 * type for polymorphic JSON, and the converter named in the attribute handles the wire format. The
 * two copy methods touch the eight shared fields only, so a round trip through
 * ToNotificationWithApp and LoadNotificationWithApp leaves Method, Id, SpaceName and SpaceID as
 * they were.
 */
using System;
using IRT;
using Newtonsoft.Json;
using Net.Sylerex.Octopus.Auth;

namespace Net.Sylerex.Octopus.Notifications
{
    /// <summary>
    /// JSON reading and writing go through FlowDemoted_JsonNetConverter rather than default
    /// property reflection.
    /// </summary>
    [JsonConverter(typeof(FlowDemoted_JsonNetConverter))]
    public class FlowDemoted : NotificationWithApp, Notification, IRTTI {
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.notifications";
        public static readonly string RTTI_CLASSNAME = "FlowDemoted";
        /// <summary>
        /// Must equal RTTI_PACKAGE plus a dot plus RTTI_CLASSNAME.
        /// </summary>
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.notifications.FlowDemoted";
        public FlowDemoted() { }
        /// <summary>
        /// Assigns every argument unchanged and checks nothing, so null strings or a null UserID
        /// are stored as given.
        /// </summary>
        public FlowDemoted(DemotedMethod method, string appName, DateTime at, long id, string spaceName, Status status, string message, Class @class, string spaceID, UserID userID, string userName, long appID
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
        /// <summary>
        /// These three return the static constants, so every instance reports the same names as the
        /// type itself.
        /// </summary>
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
        /// Copies only the NotificationWithApp fields; Method, Id, SpaceName and SpaceID are not
        /// carried over.
        /// </summary>
        public NotificationWithApp ToNotificationWithApp() {
             // Builds a new NotificationWithAppStruct on each call rather than returning this
             // object.
             return new NotificationWithAppStruct {
             AppName = AppName,  At = At,  Status = Status,  Message = Message,  Class = Class,  UserID = UserID,  UserName = UserName,  AppID = AppID}; 
        }
        /// <summary>
        /// Overwrites the shared fields only, leaving Method, Id, SpaceName and SpaceID as they
        /// were.
        /// </summary>
        public void LoadNotificationWithApp(NotificationWithApp value) {
                    // A null value throws NullReferenceException on this first read, before any
                    // field has been changed.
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
