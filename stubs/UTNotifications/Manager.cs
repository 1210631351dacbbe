// Stand-in for UTNotifications: local notifications are recorded (scheduled, cancelled, badge) and never shown.
using System;
using System.Collections.Generic;

namespace UTNotifications
{
    public class Manager
    {
        public class ScheduledNotification
        {
            public int Id, BadgeNumber;
            public DateTime FireTime;
            public string Title, Text, NotificationProfile;
            public IDictionary<string, string> UserData;
        }

        public static Manager Instance { get; } = new Manager();

        public readonly Dictionary<int, ScheduledNotification> Scheduled = new Dictionary<int, ScheduledNotification>();

        public bool Initialized { get; private set; }

        public bool NotificationsEnabled { get; private set; } = true;

        public int Badge { get; private set; }

        /// <summary>
        /// The argument is ignored and the call always succeeds, unlike UTNotifications, which sets
        /// up the platform's notification service and can fail.
        /// </summary>
        public bool Initialize(bool willHandleReceivedNotifications)
        {
            Initialized = true;
            return true;
        }

        public void SetNotificationsEnabled(bool enabled)
        {
            NotificationsEnabled = enabled;
            if (!enabled) Scheduled.Clear();
        }

        public void ScheduleNotification(int triggerInSeconds, string title, string text, int id, IDictionary<string, string> userData = null, string notificationProfile = null, int badgeNumber = -1)
        {
            if (!Initialized || !NotificationsEnabled) return;
            Scheduled[id] = new ScheduledNotification
            {
                Id = id, BadgeNumber = badgeNumber, FireTime = DateTime.Now.AddSeconds(triggerInSeconds),
                Title = title, Text = text, NotificationProfile = notificationProfile, UserData = userData
            };
        }

        public void CancelNotification(int id) { Scheduled.Remove(id); }

        public void CancelAllNotifications() { Scheduled.Clear(); }

        public void SetBadge(int badgeNumber) { Badge = badgeNumber; }
    }
}
