// Stand-in for the IronSource ads SDK: no ad network here, so no rewarded video is ever available and showing one fails.
using System;

public class IronSource
{
    public static readonly IronSource Agent = new IronSource();

    public static string unityVersion() { return "stand-in"; }

    public void reportAppStarted() { }

    public string getAdvertiserId() { return string.Empty; }

    public void setUserId(string id) { }

    public void init(string appKey) { IronSourceEvents.onRewardedVideoAvailabilityChangedEvent?.Invoke(false); }

    public void onApplicationPause(bool isPaused) { }

    public bool isRewardedVideoAvailable() { return false; }

    public bool isRewardedVideoPlacementCapped(string placementName) { return false; }

    /// <summary>
    /// Always fires the show-failed event, whereas the real SDK plays a loaded video and fires the
    /// opened, rewarded and closed events.
    /// </summary>
    public void showRewardedVideo(string placementName)
    {
        IronSourceEvents.onRewardedVideoAdShowFailedEvent?.Invoke(new IronSourceError("No rewarded video available"));
    }
}

public static class IronSourceEvents
{
    public static Action onRewardedVideoAdOpenedEvent, onRewardedVideoAdClosedEvent, onRewardedVideoAdStartedEvent, onRewardedVideoAdEndedEvent;
    public static Action<bool> onRewardedVideoAvailabilityChangedEvent;
    public static Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
    public static Action<IronSourceError> onRewardedVideoAdShowFailedEvent;
}

public class IronSourceError
{
    public readonly string Description;

    public IronSourceError(string description) { Description = description; }

    public override string ToString() { return Description; }
}

public class IronSourcePlacement { }
