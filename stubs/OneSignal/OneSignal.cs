// Stand-in for the OneSignal push SDK: no push service here, so the device never gets a push token and permission is never granted.
using System;
using System.Collections.Generic;

public class OneSignal
{
    public enum OSInFocusDisplayOption { None, InAppAlert, Notification }

    public delegate void NotificationOpened(OSNotificationOpenedResult result);

    public delegate void IdsAvailableCallback(string playerId, string pushToken);

    public static OSInFocusDisplayOption inFocusDisplayType;

    public static event IdsAvailableCallback idsAvailableDelegate;

    public static readonly Dictionary<string, string> Tags = new Dictionary<string, string>();

    static readonly OSPermissionSubscriptionState state = new OSPermissionSubscriptionState();

    public static Builder StartInit(string appId) { return new Builder(); }

    public static void SendTag(string key, string value) { Tags[key] = value; }

    public static OSPermissionSubscriptionState GetPermissionSubscriptionState() { return state; }

    /// <summary>
    /// Sets Denied and answers false at once without showing a prompt, whereas the real SDK asks
    /// the user and reports the answer they give.
    /// </summary>
    public static void PromptForPushNotificationsWithUserResponse(Action<bool> response)
    {
        state.permissionStatus.status = OSNotificationPermission.Denied;
        response?.Invoke(false);
    }

    public static void IdsAvailable() { idsAvailableDelegate?.Invoke(null, null); }

    public class Builder
    {
        public Builder Settings(Dictionary<string, bool> settings) { return this; }

        public Builder HandleNotificationOpened(NotificationOpened handler) { return this; }

        public void EndInit() { }
    }
}

public enum OSNotificationPermission { NotDetermined, Denied, Authorized }

public class OSPermissionState
{
    public OSNotificationPermission status;
}

public class OSSubscriptionState
{
    public bool subscribed;
}

public class OSPermissionSubscriptionState
{
    public OSPermissionState permissionStatus = new OSPermissionState();
    public OSSubscriptionState subscriptionStatus = new OSSubscriptionState();
}

public class OSNotificationOpenedResult { }
