/*
 * Wraps local notifications and OneSignal push permission. SendPush schedules a local notification
 * for a given time. RegisterForNotifications shows the system permission prompt and, on any
 * answer, registers an analytics monitor. CheckPushNotificationsEverEnabled asks OneSignal for ids
 * and, when they arrive, records whether a push token exists and runs the queued callbacks once.
 */
using UnityEngine;
using System;
using System.Runtime;
using Facebook.Unity;
using MyUtil;
using SyleRex.TG;

#pragma warning disable 0108

public static class PushNotificationManager
{
    public static bool PushNotificationsEverEnabled { get; private set; }
    public static bool PushNotificationStatusKnown { get; private set; }
    private static Action _oneSignalPushEnabledQueryCallback;

    public static void SendPush(string title, string message, System.DateTime dateTime)
    {
        TGNotificationToSend notificationToSend = new TGNotificationToSend().SetTitle(title).SetMessage(message).SetDate(dateTime);

        TGNotifications.CreateNotification(notificationToSend, null, null);
    }

    public static void RegisterForNotifications()
    {
        Log.Message("OneSignal request native dialog for notification permissions");

        OneSignal.PromptForPushNotificationsWithUserResponse(
            (bool response) =>
            {
                if (MonoService<AnalyticsAssistant>.Instance)
                {
                    MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<NotificationPermissionEventMonitor>();
                }
                else
                {
                    Debug.LogError("AnalyticsAssistant == null");
                }
            });
    }

    public static void CheckPushNotificationsEverEnabled(Action callback = null)
    {
        // Removing before adding keeps the handler subscribed only once, however often this is
        // called.
        OneSignal.idsAvailableDelegate -= ReactToIdsAvailableDelegate;
        OneSignal.idsAvailableDelegate += ReactToIdsAvailableDelegate;
        // Callbacks build up across calls until the next reply, then all run together and are
        // cleared.
        if (callback != null) _oneSignalPushEnabledQueryCallback += callback;
        OneSignal.IdsAvailable();
    }

    private static void ReactToIdsAvailableDelegate(string id, string token)
    {
        PushNotificationStatusKnown = true;
        // A null or empty token counts as never enabled.
        PushNotificationsEverEnabled = !string.IsNullOrEmpty(token);
        if (_oneSignalPushEnabledQueryCallback != null) _oneSignalPushEnabledQueryCallback();
        _oneSignalPushEnabledQueryCallback = null;
    }
}
