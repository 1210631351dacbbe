/// <summary>
/// Device services reached through native plugins.
/// </summary>
public static class SyleRexNativeServices
{
    /// <summary>
    /// True when the player has allowed push notifications.
    /// </summary>
    public static bool GetPushNotificationsEnabled()
    {
        return OneSignal.GetPermissionSubscriptionState().permissionStatus.status == OSNotificationPermission.Authorized;
    }
}
