using System;
using SharedCore;
using SyleRex.TG;

/// <summary>
/// Sunshine Streak: every main-map level won in a row on the player's max level raises the streak,
/// a loss ends it. The streak tier (1 to 3) picks the map dot and the sunshine window's animation.
/// After a loss the player may watch a video, once a day, to start again at tier 1.
/// </summary>
public class SunshineStreakEvent : ChallengeEvent
{
    public const int MaxTier = 3;

    /// <summary>
    /// Flow of the video offer, read from the event config ("flow").
    /// </summary>
    public static long flowID;

    private bool _playingMaxLevel;

    public SunshineStreakEvent(TGBaseGameEvent gameEvent) : base(gameEvent)
    {
        gameEvent.TryGetFlowId("flow", out flowID);
    }

    public static SunshineStreakEvent GetActiveEvent()
    {
        if (!MonoService<LimitedTimeEventAssistant>.HasInstance())
        {
            return null;
        }
        return MonoService<LimitedTimeEventAssistant>.Instance.GetFirstActiveEvent(LimitedTimeEventAssistant.EventType.SunshineStreak) as SunshineStreakEvent;
    }

    public static int? GetCurrentlyActiveStreak()
    {
        return GetActiveEvent()?.CurrentStreak;
    }

    public SunshineStreakEventData Data
    {
        get
        {
            var progress = MonoSingleton<ApiManager>.Instance.SunshineStreakProgress;
            if (!progress.TryGetValue(Id, out SunshineStreakEventData data) || data == null)
            {
                progress[Id] = data = new SunshineStreakEventData();
            }
            return data;
        }
    }

    /// <summary>
    /// The streak tier: 0 without a streak, at most MaxTier.
    /// </summary>
    public int CurrentStreak
    {
        get { return Math.Min(Data.Streak, MaxTier); }
    }

    public override string GetConfigIntervalPath(LimitedTimeEventAssistant.EventType eventType)
    {
        // A streak has no intervals.
        return "none";
    }

    protected override void AddAllListeners()
    {
        base.AddAllListeners();
        Messenger.AddListener(SessionAssistantEvents.OnLevelStarted, OnLevelStarted);
        Messenger.AddListener<bool>("SessionAssistant.LevelEndedEvent", OnLevelEnded);
    }

    protected override void RemoveAllListeners()
    {
        base.RemoveAllListeners();
        Messenger.RemoveListener(SessionAssistantEvents.OnLevelStarted, OnLevelStarted);
        Messenger.RemoveListener<bool>("SessionAssistant.LevelEndedEvent", OnLevelEnded);
    }

    private void OnLevelStarted()
    {
        _playingMaxLevel = Level.ProgressionIsMainPath() && SessionAssistant.IsUserPlayingCurrentMaxLevel();
    }

    private void OnLevelEnded(bool passed)
    {
        if (!_playingMaxLevel || !IsEligible())
        {
            return;
        }
        _playingMaxLevel = false;
        CollectTargetMap(passed ? 1 : -Data.Streak);
    }

    public bool IsEligible()
    {
        return IsActive && IsUnlocked(this);
    }

    /// <summary>
    /// Adds to the streak (a negative amount lowers it, never below 0) and saves.
    /// </summary>
    public void CollectTargetMap(int amount)
    {
        Data.Streak = Math.Max(0, Data.Streak + amount);
        MonoSingleton<ApiManager>.Instance.SaveLocal();
    }

    public override int GetCollected()
    {
        return Data.Streak;
    }

    public override int GetCollectedVisual()
    {
        return Data.Streak;
    }

    public override bool IsEventCompleted()
    {
        return false;
    }

    /// <summary>
    /// The video is offered when the streak is lost, the day's video was not used yet and an ad
    /// is ready.
    /// </summary>
    public bool CheckRVreadyShow()
    {
        return Data.Streak == 0 && TGTime.ReliableUtcNow >= Data.NextAdTime
               && MonoSingleton<AdService>.HasInstance() && MonoSingleton<AdService>.Instance.IsRewardedVideoAvailable(GetSSRVplacement());
    }

    /// <summary>
    /// Called after a video was watched: the next one waits until the next UTC day.
    /// </summary>
    public void CacheAdDelay()
    {
        Data.NextAdTime = TGTime.ReliableUtcNow.Date.AddDays(1);
        MonoSingleton<ApiManager>.Instance.SaveLocal();
    }

    public AdSource GetSSRVplacement()
    {
        return AdSource.level_start;
    }

    /// <summary>
    /// The video gives streak tier 1.
    /// </summary>
    public RewardData GetSSRVreward()
    {
        return new RewardData { Type = RewardType.streak_tier, Amount = 1 };
    }
}
