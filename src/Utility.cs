using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Time and text helpers of the game: unix time in seconds, countdown codes, number formats, and
/// where a UI image sits in the game world.
/// </summary>
public static class Utility
{
    private static readonly DateTime _epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    public static int TimeUnixCurrent()
    {
        return TimeUnix(DateTime.UtcNow);
    }

    public static int TimeUnix(DateTime time)
    {
        return (int)(time.ToUniversalTime() - _epoch).TotalSeconds;
    }

    /// <summary>
    /// The local time of a unix time.
    /// </summary>
    public static DateTime TimeUnixToDateTime(int time)
    {
        return _epoch.AddSeconds(time).ToLocalTime();
    }

    /// <summary>
    /// mm:ss, or h:mm:ss from an hour on; with clamp the seconds are first held to [0, max].
    /// </summary>
    public static string SecondsToTimeCode(int seconds, bool clamp = false, TimeSpan max = default(TimeSpan))
    {
        if (clamp)
            seconds = (int)Math.Min(seconds, max.TotalSeconds);
        TimeSpan time = TimeSpan.FromSeconds(Math.Max(0, seconds));
        return time.TotalHours >= 1
            ? string.Format("{0}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds)
            : string.Format("{0:00}:{1:00}", time.Minutes, time.Seconds);
    }

    /// <summary>
    /// 1234567 gives "1,234,567".
    /// </summary>
    public static string InsertCommasToInt(int value)
    {
        return value.ToString("#,0", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The world position (on the main camera's plane z = 0) of a UI image, and the transform of
    /// its canvas; false when the image is on no canvas.
    /// </summary>
    public static bool UIPosition(Image image, out Vector3 worldPosition, out Transform canvasTransform)
    {
        worldPosition = Vector3.zero;
        canvasTransform = null;
        Canvas canvas = image != null ? image.canvas : null;
        if (canvas == null || Camera.main == null)
            return false;
        canvasTransform = canvas.transform;
        Vector3 screen = canvas.renderMode == RenderMode.ScreenSpaceOverlay || canvas.worldCamera == null
            ? image.transform.position
            : canvas.worldCamera.WorldToScreenPoint(image.transform.position);
        worldPosition = Camera.main.ScreenToWorldPoint(screen);
        worldPosition.z = 0f;
        return true;
    }
}
