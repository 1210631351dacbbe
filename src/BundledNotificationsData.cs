using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

public class BundledNotificationsData : ScriptableObject
{
    #pragma warning disable 0649

    public List<NotificationCollection> Notifications = new List<NotificationCollection>();
    #pragma warning restore

}

public class NotificationCollection : ScriptableObject
{
    [Serializable]
    public class NotificationData
    {
        /// <summary>
        /// Must be unique across ALL notifications
        /// </summary>
        [ValidateInput("IdValid", "Provide ID", InfoMessageType.Error), InlineButton("ShowIds", "Reference"), Tooltip("This should be unique across ALL local notifications.")]
        public int Id;

        /// <summary>
        /// The time before the end of the item on which this notification is based
        /// </summary>
        [ValidateInput("MinValid", "Must greater than 0", InfoMessageType.Error), Tooltip("The interval for which the notification should be scheduled. This is contextual to the system scheduling the notification. For example, events consider this \"minutes from the end of the event\".")]
        public int Minutes;

        /// <summary>
        /// Grouping: see UTNotifications documentation
        /// </summary>
        [ReadOnly, InlineButton("ShowIds", "Reference"), Tooltip("Group relevant notifications with the same ID - see UTNotifications/mobile OS documentation.")]
        public int Group = -1;

        /// <summary>
        /// Localization key for notification text
        /// </summary>
        [ValidateInput("LocKeyValid", "Localization key required", InfoMessageType.Error), Tooltip("The localization key to be used to generate the notification text.")]
        public string LocKey;

        /// <summary>
        /// Identifies the text to be replaced by time.
        /// </summary>
        [Tooltip("The text characters that will be replaced by the time interval in the notification text.")]
        public string LocTimeReplaceChars = "{0}";

        [InfoBox("Select 1 display checkbox", InfoMessageType.Error, "displayUnitsInvalid"), Tooltip("Uses the \"Minutes\" value to display in the notification text."), OnValueChanged("OnDisplayChanged_Min")]
        public bool DisplayInMinutes;

        [Tooltip("Converts the \"Minutes\" value into hours to display in the notification text."), OnValueChanged("OnDisplayChanged_Hrs")]
        public bool DisplayInHours = true;

        [Tooltip("Converts the \"Minutes\" value into days to display in the notification text."), OnValueChanged("OnDisplayChanged_Day")]
        public bool DisplayInDays;

        /// <summary>
        /// Composes the notification message, replacing the <see cref="LocTimeReplaceChars"/> with a time interval
        /// </summary>
        public string GetMessage()
        {
            string message;
            // Returns null when the term has no translation, so callers must handle a missing
            // message.
            if(!I2.Loc.LocalizationManager.TryGetTermTranslation(LocKey, out message))
            {
                return null;
            }

            string timeStr = string.Empty; 

            // Only the first set flag counts, in the order minutes, hours, days. If none is set,
            // the placeholder is replaced with an empty string.
            if(DisplayInMinutes)  
            {
                timeStr = Minutes.ToString();
            }else if(DisplayInHours)
            {
                // Integer division truncates. For example, 90 minutes shows "1" hour and 2000
                // minutes shows "1" day.
                timeStr = (Minutes / 60).ToString();
            }else if(DisplayInDays)
            {
                timeStr = (Minutes / 1440).ToString();
            }
            // Every occurrence is replaced. An empty LocTimeReplaceChars makes string.Replace
            // throw.
            message = message.Replace(LocTimeReplaceChars, timeStr);
            return message;
        }
    }
    #pragma warning disable 0649

    /// <summary>
    /// Group relevant notifications with the same ID
    /// - see UTNotifications/mobile OS documentation.
    /// - must be unique between notification groups
    /// </summary>
    [ValidateInput("GroupValid", "Provide Group ID", InfoMessageType.Error), OnValueChanged("SetGroupIdForCollection", false), Tooltip("Group relevant notifications with the same ID - see UTNotifications/mobile OS documentation. Must be unique between notification groups.")]
    public int GroupId;

    /// <summary>
    /// collection of notifications
    /// </summary>
    [OnValueChanged("SetGroupIdForCollection", false)]
    public List<NotificationData> Collection;

    /// <summary>
    /// If this is an event notification
    /// </summary>
    public bool EventNotification = true;

    /// <summary>
    /// The event type
    /// </summary>
    [ValidateInput("EventTypeValid", "Select Event Type", InfoMessageType.Error), ShowIf("EventNotification", true)]
#pragma warning restore
    public LimitedTimeEventAssistant.EventType EventType = LimitedTimeEventAssistant.EventType.OTHER;

    /// <summary>
    /// Registers each of the notifications with a notification manager
    /// </summary>
    public void RegisterNotifications()
    {
        // A null or empty collection only logs, and nothing is registered.
        if(Collection == null || Collection.Count < 1)
        {
            Log.Error("[NotificationCollection + " + name + "] Missing notification collection");
            return;
        }
        LocalNotificationManager.RegisterNotificationCollection(this);
    }
}
