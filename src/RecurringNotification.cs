using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The basic notification will be scheduled immediately. When the return to the application occurs,
/// the notification will be rescheduled. To avoid a 99% failed notification rate, it seems wiser to
/// reschedule recurring notifications relative to a minimum time. Where this is too close to the present
/// time, the notifications can be scheduled for a time relative to a time of day. In the case of this
/// design, the message will be sent nine am the next day.
///
/// To save memory, this object falls somewhat outside the ownership of the 
/// LocalNotificationManager, however. Notifications do not belong here... Simply a blueprint which is 
/// handed off to the manager for execution.
/// </summary>
public class RecurringNotification : ScriptableObject
{
    /// <summary>
    /// None keeps the given time. Offset adds minutes. TimeOfDay moves the time to a fixed local
    /// clock time.
    /// </summary>
    public enum SchedulingRestrictions
    {
        None,
        Offset,
        TimeOfDay
    }

    #pragma warning disable 0649

    [SerializeField, Tooltip("How should be notification be time shifted.")]
    SchedulingRestrictions SchedulingRestriction;

    /// <summary>
    /// Shifts the scheduled notifications later by this many minutes
    /// </summary>
    [ShowIf("SchedulingRestriction", SchedulingRestrictions.Offset), SerializeField, Range(1, 1439)]
    int OffsetInMinutes = 1;

    /// <summary>
    /// Hour of the day (24 hours) to send the notification
    /// </summary>
    [ShowIf("SchedulingRestriction", SchedulingRestrictions.TimeOfDay), SerializeField, Range(0, 23)]
    int HourOfDay = 9;

    /// <summary>
    /// And what minute.
    /// </summary>
    [ShowIf("SchedulingRestriction", SchedulingRestrictions.TimeOfDay), SerializeField, Range(0, 59)]
    int MinuteOfHour;

    private TimeSpan _offsetTimeSpan;
    private bool _offsetInitialized;

    /// <summary>
    /// Group relevant notifications with the, same ID - see UTNotifications/mobile OS documentation
    /// </summary>
    [ValidateInput("GroupValid", "Provide Group ID", InfoMessageType.Error), Tooltip("Group relevant notifications with the same ID - see UTNotifications/mobile OS documentation. Must be unique between notification groups.")]
    public int GroupId;

    /// <summary>
    /// Starting ID value which should be awarded to the first notification.
    /// All values between StartID and StartID + <see cref="MaxCount"/> 
    /// (inclusive) must be a unique ID.
    /// </summary>
    [ValidateInput("IdValid", "Provide ID", InfoMessageType.Error), InlineButton("ShowIds", "Reference"), Tooltip("All values between this and this + MaxCount (inclusive) should be unique across ALL local notifications.")]
    public int StartId;

    /// <summary>
    /// Maximum number of iterations for this notification
    /// </summary>
    [ValidateInput("MaxCountValid", "Provide maximum occurrences of this notification", InfoMessageType.Error), Tooltip("The maximum number of times that this notification can recur.")]
    public int MaxCount = 30;

    /// <summary>
    /// Specify the localization key
    /// </summary>
    [ValidateInput("LocKeyValid", "Localization key required", InfoMessageType.Error), Tooltip("The localization key to be used to generate the notification text.")]
    public string LocalizationKey;

    #pragma warning restore

    /// <summary>
    /// Locator string for generating a message
    /// </summary>
    public string Message
    {
        get
        {
            // The lookup is retried while the result is empty. Once found, the text is kept even
            // if the language changes later.
            if(string.IsNullOrEmpty(_cachedMessage))
            {
                I2.Loc.LocalizationManager.TryGetTermTranslation(LocalizationKey, out _cachedMessage);
            }

            return _cachedMessage;
        }
    }
    string _cachedMessage;

    /// <summary>
    /// Schedules a MaxCount number of notifications based upon a list
    /// </summary>
    public void ScheduleNotifications(IList<System.DateTime> times)
    {
        // The whole id range is cleared first, so rescheduling replaces earlier ones instead of
        // adding to them.
        LocalNotificationManager.ClearNotificationGroup(StartId, MaxCount);

        // At most MaxCount are scheduled, with ids StartId + i. For example, StartId 500, MaxCount
        // 30 and 40 times give ids 500 to 529, and the last 10 times are dropped.
        for(int i = 0; i < times.Count && i < MaxCount; i++)
        {
            LocalNotificationManager.TryScheduleNotification(StartId + i, ApplyRestrictionToDatetime(times[i], SchedulingRestriction), Message, GroupId);
        }
    }

    /// <summary>
    /// Shifts the time according to the scheduling restriction
    /// </summary>
    private DateTime ApplyRestrictionToDatetime(DateTime time, SchedulingRestrictions restriction)
    {
        InitializeOffset();

        switch(SchedulingRestriction)
        {
            case SchedulingRestrictions.Offset:
                // For example, OffsetInMinutes 90 moves the time 1 h 30 min later.
                return time += _offsetTimeSpan;
            case SchedulingRestrictions.TimeOfDay:
                // Keeps the local date and sets the local clock time, for example 09:00, then
                // converts back to UTC. This can be earlier than the input on that day. An
                // Unspecified Kind is treated as UTC by ToLocalTime.
                return (time.ToLocalTime().Date + _offsetTimeSpan).ToUniversalTime();
            case SchedulingRestrictions.None:
            default:
                return time;
        }
    }

    void InitializeOffset()
    {
        // Computed once per loaded instance. Changing the restriction, offset or hour afterwards
        // has no effect until it is reloaded.
        if(!_offsetInitialized)
        {
            switch(SchedulingRestriction)
            {
                case SchedulingRestrictions.Offset:
                    _offsetTimeSpan = new TimeSpan(0, OffsetInMinutes, 0);
                    break;

                case SchedulingRestrictions.TimeOfDay:
                    _offsetTimeSpan = new TimeSpan(HourOfDay, MinuteOfHour, 0);
                    break;

                default:
                case SchedulingRestrictions.None:
                    _offsetTimeSpan = TimeSpan.Zero;
                    break;
            }
            _offsetInitialized = true;
        }
    }

}
