/*
 * Holds an InventorySupportNotification: a list of ItemUnit values, an InventorySupportOperation,
 * a bookkeeper BucketID and a non-nullable Environment, plus the fields shared through
 * NotificationWithApp. Json.NET serializes it through
 * InventorySupportNotification_JsonNetConverter, the converter named in the attribute.
 * ToNotificationWithApp and LoadNotificationWithApp move only the shared fields.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using IRT;
using Net.Sylerex.Services.Bookkeeper;
using Net.Sylerex.Octopus.Auth;

namespace Net.Sylerex.Octopus.Notifications
{

    [JsonConverter(typeof(InventorySupportNotification_JsonNetConverter))]
    public class InventorySupportNotification : NotificationWithApp, Notification, IRTTI
    {
    public static readonly String RTTI_PACKAGE = "net.sylerex.octopus.notifications";
    public static readonly String RTTI_CLASSNAME = "InventorySupportNotification";
    public static readonly String RTTI_FULLCLASSNAME = "net.sylerex.octopus.notifications.InventorySupportNotification";
    /// <summary>
    /// Starts Items as an empty list, so code that enumerates it, such as the converter's
    /// WriteJson, works on a freshly constructed instance.
    /// </summary>
    public InventorySupportNotification() : base() {
    this.Items = new List<ItemUnit>();
    }
    /// <summary>
    /// Stores the items list reference as given, without copying, so later changes the caller makes
    /// to that list appear here. Passing null leaves Items null, and WriteJson cannot enumerate a
    /// null list.
    /// </summary>
    public InventorySupportNotification(String appName, List<ItemUnit> items, DateTime at, InventorySupportOperation operation, Status status, BucketID bucket, String message, Class clazz, UserID userID, Net.Sylerex.Octopus.Common.Environment env, String userName, long appID) : base() {
    this.AppName = appName;
    this.Items = items;
    this.At = at;
    this.Operation = operation;
    this.Status = status;
    this.Bucket = bucket;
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
    /// <summary>
    /// Items must be non-null whenever the object is serialized, because WriteJson enumerates it
    /// without a check.
    /// </summary>
    public List<ItemUnit> Items  { get; set; }
    public DateTime At  { get; set; }
    public Net.Sylerex.Octopus.Notifications.InventorySupportOperation Operation  { get; set; }
    public Net.Sylerex.Octopus.Notifications.Status Status  { get; set; }
    public Net.Sylerex.Services.Bookkeeper.BucketID Bucket  { get; set; }
    public String Message  { get; set; }
    public Net.Sylerex.Octopus.Notifications.Class Class  { get; set; }
    public Net.Sylerex.Octopus.Auth.UserID UserID  { get; set; }
    /// <summary>
    /// Env is not nullable, unlike InventoryNotification.Env, so the converter always writes an env
    /// key and always expects one when reading.
    /// </summary>
    public Net.Sylerex.Octopus.Common.Environment Env  { get; set; }
    public String UserName  { get; set; }
    public long AppID  { get; set; }


    /// <summary>
    /// Copies the shared fields only. Items, Operation, Bucket and Env are left behind.
    /// </summary>
    public NotificationWithApp ToNotificationWithApp() {
        return new NotificationWithAppStruct() { AppName = AppName, At = At, Status = Status, Message = Message, Class = Class, UserID = UserID, UserName = UserName, AppID = AppID };
    }

    /// <summary>
    /// Overwrites the shared fields and leaves Items, Operation, Bucket and Env untouched.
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
