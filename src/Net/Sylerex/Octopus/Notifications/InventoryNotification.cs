/*
 * Holds the fields of an InventoryNotification, which is identified by a Guid and carries an
 * EconomyOperation, and names InventoryNotification_JsonNetConverter as its Json.NET converter.
 * Env is a nullable Environment, so "not set" is stored as no value rather than as some enum
 * member. The bridge methods move only the fields shared with NotificationWithApp.
 */
using System;
using Newtonsoft.Json;
using IRT;
using Net.Sylerex.Octopus.Auth;

namespace Net.Sylerex.Octopus.Notifications
{

    [JsonConverter(typeof(InventoryNotification_JsonNetConverter))]
    public class InventoryNotification : NotificationWithApp, Notification, IRTTI
    {
    public static readonly String RTTI_PACKAGE = "net.sylerex.octopus.notifications";
    public static readonly String RTTI_CLASSNAME = "InventoryNotification";
    public static readonly String RTTI_FULLCLASSNAME = "net.sylerex.octopus.notifications.InventoryNotification";
    /// <summary>
    /// Leaves Id as Guid.Empty, Env as null and every other property at its default.
    /// </summary>
    public InventoryNotification() : base() {
    }
    /// <summary>
    /// Stores each argument as given. A null env is kept as null, and WriteJson then leaves out the
    /// env key.
    /// </summary>
    public InventoryNotification(String appName, DateTime at, Guid id, EconomyOperation operation, Status status, String message, Class clazz, UserID userID, Net.Sylerex.Octopus.Common.Environment? env, String userName, long appID) : base() {
    this.AppName = appName;
    this.At = at;
    this.Id = id;
    this.Operation = operation;
    this.Status = status;
    this.Message = message;
    this.Class = clazz;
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
    public Guid Id  { get; set; }
    public Net.Sylerex.Octopus.Notifications.EconomyOperation Operation  { get; set; }
    public Net.Sylerex.Octopus.Notifications.Status Status  { get; set; }
    public String Message  { get; set; }
    public Net.Sylerex.Octopus.Notifications.Class Class  { get; set; }
    public Net.Sylerex.Octopus.Auth.UserID UserID  { get; set; }
    /// <summary>
    /// Null means no environment is set. The converter checks HasValue and writes the key only when
    /// a value is present.
    /// </summary>
    public Net.Sylerex.Octopus.Common.Environment? Env  { get; set; }
    public String UserName  { get; set; }
    public long AppID  { get; set; }


    /// <summary>
    /// Copies the eight shared fields into a new struct. Id, Operation and Env are not carried
    /// over.
    /// </summary>
    public NotificationWithApp ToNotificationWithApp() {
        return new NotificationWithAppStruct() { AppName = AppName, At = At, Status = Status, Message = Message, Class = Class, UserID = UserID, UserName = UserName, AppID = AppID };
    }

    /// <summary>
    /// Overwrites only the shared fields and keeps Id, Operation and Env unchanged. A null value
    /// throws on its first member access.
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
