using System.Globalization;
using UnityEngine;

/// <summary>
/// What the device itself says: its country and whether it lets the game show notifications.
/// </summary>
public static class DeviceUtility
{
    /// <summary>
    /// Two-letter ISO code of the device's region.
    /// </summary>
    public static string GetCountryCode()
    {
        return RegionInfo.CurrentRegion.TwoLetterISORegionName;
    }

    /// <summary>
    /// iOS shows local notifications only with the player's notification permission; Android always
    /// does.
    /// </summary>
    public static bool IsLocalNotificationsEnabled()
    {
        return Application.platform != RuntimePlatform.IPhonePlayer || SyleRexNativeServices.GetPushNotificationsEnabled();
    }
}
