using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

/// <summary>
/// Tracks the level milestones that install attribution reports on (level started, level ended).
/// Present only where a scene holds one; Instance is null otherwise.
/// </summary>
public class KochavaHelper : MonoBehaviour
{
    public static KochavaHelper Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public void kochavaSendLevelStart(int level)
    {
        SendLevelEvent("level_start", level);
    }

    public void kochavaLevelEnd(int level)
    {
        SendLevelEvent("level_end", level);
    }

    private static void SendLevelEvent(string eventName, int level)
    {
        AnalyticsResult result = Analytics.CustomEvent(eventName, new Dictionary<string, object> { { "level", level } });
        if (result != AnalyticsResult.Ok)
        {
            Log.Warning("Attribution event " + eventName + " not sent: " + result);
        }
    }
}
