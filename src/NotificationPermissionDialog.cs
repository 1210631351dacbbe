/*
 * Handles the two buttons of the notification permission dialog. Accepting asks for push
 * registration and enables local notifications, but only on iPhone, while refusing records an
 * analytics event. In both cases exceptions are logged rather than rethrown, and the dialog is
 * hidden afterwards.
 */
using UnityEngine;
using UTNotifications;

public class NotificationPermissionDialog : MonoBehaviour
{
    public void RegisterNotifications()
    {
        try
        {
            Log.Message("show native popup... RegisterNotifications()");
            if (Application.isMobilePlatform)
            {
                if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    // Push registration has its own try block, so a failure there does not stop
                    // local notifications from being enabled.
                    AskForPushNotification();
                    AskForLocalNotificationPermissions();
                }
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError("NotificationPermissionDialog error: " + e);
        }

        UIAssistant.Instance.HideDialog("NotificationPermissionDialog", false, true);
    }

    private static void AskForPushNotification()
    {
        try
        {
            PushNotificationManager.RegisterForNotifications();
        }
        catch (System.Exception e)
        {
            Debug.LogError("NotificationPermissionDialog error: " + e);
        }
    }

    private static void AskForLocalNotificationPermissions()
    {
        UTNotifications.Manager.Instance.SetNotificationsEnabled(true);
    }

    public void SendNotificationPermissionRefusal()
    {
        try
        {
            MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<NotificationPermissionEventMonitor>(new object[0]);
        }
        catch (System.Exception e)
        {
            Debug.LogError("NotificationPermissionDialog error: " + e);
        }

        UIAssistant.Instance.HideDialog("NotificationPermissionDialog", false, true);
    }
}
