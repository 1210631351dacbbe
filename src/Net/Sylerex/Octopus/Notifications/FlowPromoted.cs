/*
 * Holds the fields of a FlowPromoted notification as a mutable object whose JSON form comes from
 * FlowPromoted_JsonNetConverter, the converter named in the attribute. Besides its own fields (id,
 * space name and ID, start and end times, env), it carries the fields shared through
 * NotificationWithApp. The two bridge methods copy only those shared fields out of and into the
 * object.
 */
using System;
using Newtonsoft.Json;
using IRT;
using Net.Sylerex.Octopus.Auth;

namespace Net.Sylerex.Octopus.Notifications
{

    [JsonConverter(typeof(FlowPromoted_JsonNetConverter))]
    public class FlowPromoted : NotificationWithApp, Notification, IRTTI
    {
    public static readonly String RTTI_PACKAGE = "net.sylerex.octopus.notifications";
    public static readonly String RTTI_CLASSNAME = "FlowPromoted";
    /// <summary>
    /// Must equal RTTI_PACKAGE + "." + RTTI_CLASSNAME, e.g. "net.sylerex.octopus.notifications" +
    /// "." + "FlowPromoted".
    /// </summary>
    public static readonly String RTTI_FULLCLASSNAME = "net.sylerex.octopus.notifications.FlowPromoted";
    /// <summary>
    /// Leaves every property at its default: null for the strings and UserID, zero for Id and
    /// AppID, and default values for the enums and DateTimes.
    /// </summary>
    public FlowPromoted() : base() {
    }
    /// <summary>
    /// Assigns each argument to its property without validation or copying. The three DateTime
    /// parameters (at, end, start) are spread through the list, so a caller passing them by
    /// position must keep exactly this order.
    /// </summary>
    public FlowPromoted(String appName, DateTime at, long id, String spaceName, Status status, DateTime end, String message, Class clazz, DateTime start, String spaceID, UserID userID, String env, String userName, long appID) : base() {
    this.AppName = appName;
    this.At = at;
    this.Id = id;
    this.SpaceName = spaceName;
    this.Status = status;
    this.End = end;
    this.Message = message;
    this.Class = clazz;
    this.Start = start;
    this.SpaceID = spaceID;
    this.UserID = userID;
    this.Env = env;
    this.UserName = userName;
    this.AppID = appID;
    }

        public String GetPackageName() { return RTTI_PACKAGE; }

        public String GetClassName() { return RTTI_CLASSNAME; }

        public String GetFullClassName() { return RTTI_FULLCLASSNAME; }

    public String AppName  { get; set; }
    public DateTime At  { get; set; }
    public long Id  { get; set; }
    public String SpaceName  { get; set; }
    public Net.Sylerex.Octopus.Notifications.Status Status  { get; set; }
    public DateTime End  { get; set; }
    public String Message  { get; set; }
    public Net.Sylerex.Octopus.Notifications.Class Class  { get; set; }
    public DateTime Start  { get; set; }
    public String SpaceID  { get; set; }
    public Net.Sylerex.Octopus.Auth.UserID UserID  { get; set; }
    public String Env  { get; set; }
    public String UserName  { get; set; }
    public long AppID  { get; set; }


    /// <summary>
    /// Builds a new NotificationWithAppStruct from the eight shared fields only. Id, SpaceName,
    /// End, Start, SpaceID and Env are dropped, and the UserID reference is shared rather than
    /// cloned.
    /// </summary>
    public NotificationWithApp ToNotificationWithApp() {
        return new NotificationWithAppStruct() { AppName = AppName, At = At, Status = Status, Message = Message, Class = Class, UserID = UserID, UserName = UserName, AppID = AppID };
    }

    /// <summary>
    /// Overwrites just the eight shared fields from value and leaves Id, SpaceName, End, Start,
    /// SpaceID and Env as they were. A null value throws as soon as its first member is read.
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
