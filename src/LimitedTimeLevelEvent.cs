/*
 * Tracks a limited-time level event. Stars are summed from user data over the event's levels,
 * which are numbered from 1, while the claim states for the Collect and Perfect rewards and the
 * current event level come from the API manager. The event counts as completed once the Collect
 * reward is awarded and, when a second reward list exists, every level has three stars. The
 * current reward pair offers Collect first and Perfect once Collect is awarded. Notifications stop
 * once the event is completed.
 */
using SharedCore;
using SyleRex.TG;
using SyleRex.TG.Core.Model.Responses;
using System.Collections.Generic;


public class LimitedTimeLevelEvent : LimitedTimeEventAssistant.EventBase
{
    public LimitedTimeLevelEvent(TGBaseGameEvent gameEvent) : base(gameEvent) { }

    public int IdInt { get { return GameEvent.Id; } }

    public bool Is3StarCompleted()
    {
        // Compares against three stars per level; e.g. 4 levels need 12 collected stars.
        return GetStarsCollectedOnEvent() == GetStarsTotal();
    }
    
    public int GetStarsCollectedOnEvent()
    {
        int totalStars = 0;

        // Event levels are numbered from 1, so the loop runs from 1 through Levels.Count
        // inclusive.
        for(int i = 1; i <= Levels.Count; i++)
        {
            totalStars += UserData.GetStarsForEventLevel(GameEvent.Id, i);
        }

        return totalStars;
    }

    public bool IsEnabled
    {
        get
        {
            bool enabled;
            GameEvent.TryGetBool(IsEnabledKey, out enabled, true);
            return enabled;
        }
    }
    
    public int GetStarsTotal()
    {
        return Levels.Count * 3;
    }
    
    public bool IsClaimed()
    {
        return MonoSingleton<ApiManager>.Instance.GetLTLEClaimState(IdInt, (int)LTLEReward.Collect) == LTLE.LTLERewardState.AWARDED;
    }
    
    public bool Is3StarClaimed()
    {
        return MonoSingleton<ApiManager>.Instance.GetLTLEClaimState(IdInt, (int)LTLEReward.Perfect) == LTLE.LTLERewardState.AWARDED;
    }

    public override bool IsEventCompleted()
    {
        // The Perfect reward's claim state is not checked here: with a second reward list, full
        // stars alone finish the event once Collect is awarded.
        return IsClaimed() && (!Is3StarAvailable() || Is3StarCompleted());
    }
    
    public bool IsAllLevelsCompleted()
    {
        // The API's current level moves past the last level once all are beaten; e.g. with 5
        // levels, a current level of 6 returns true.
        return MonoSingleton<ApiManager>.Instance.GetLTLECurrentLevel(IdInt) > Levels.Count;
    }
    
    public static bool IsAllLevelsCompleted(LimitedTimeEventAssistant.EventType eventType)
    {
        // Returns false when no event of that type exists, when it is not a level event, or when
        // its game event is null.
        LimitedTimeLevelEvent eventBase = MonoService<LimitedTimeEventAssistant>.Instance.GetEvent(eventType) as LimitedTimeLevelEvent;

        if (eventBase == null || eventBase.GameEvent == null)
            return false;

        return eventBase.IsAllLevelsCompleted();
    }
    
    public bool IsEventActiveUnlockedAndNotComplete()
    {
        bool isEventActiveAndUnlock = IsActive && MonoService<ChallengeEventAssistant>.Instance.IsUnlocked(this);
        bool isEventActiveAndUnlockAndNotComplete = isEventActiveAndUnlock && !IsEventCompleted();

        return isEventActiveAndUnlockAndNotComplete;
    }

    public bool Is3StarAvailable()
    {
        // A second entry in Rewards is what makes the three-star Perfect reward available.
        return Rewards.Count > 1;
    }
    
    protected override void BroadcastAdditionalEventFinishInfo()
    {
        Messenger.Broadcast("LimitedTimeEventAssistant.OnBaseLimitedTimeEventFinished", (LimitedTimeEventAssistant.EventBase)this);
    }


    public List<RewardData> GetRewards(int index)
    {
        if (Rewards == null)
            return null;

        // The index is used directly as a list index; callers pass the integer value of an
        // LTLEReward member.
        return Rewards[index];
    }

    public void SetRewardClaimedStatus(int rewardId, LTLE.LTLERewardState state)
    {
        MonoSingleton<ApiManager>.Instance.SetLTLEClaimState(IdInt, rewardId, state);
    }

    /// <summary>
    /// True while a chest is earned (unlocked) but not yet awarded.
    /// </summary>
    public override bool IsNewThresholdReached()
    {
        return MonoSingleton<ApiManager>.Instance.GetLTLEClaimState(IdInt, (int)LTLEReward.Collect) == LTLE.LTLERewardState.UNLOCKED
               || MonoSingleton<ApiManager>.Instance.GetLTLEClaimState(IdInt, (int)LTLEReward.Perfect) == LTLE.LTLERewardState.UNLOCKED;
    }

    /// <summary>
    /// The chest played for: Collect until it is claimed, then Perfect.
    /// </summary>
    public override KeyValuePair<int, List<RewardData>> GetCurrentRewardPair()
    {
        // E.g. with Collect awarded and two reward lists this picks Perfect; otherwise it picks
        // Collect, even when only one list exists.
        int index = IsClaimed() && Is3StarAvailable() ? (int)LTLEReward.Perfect : (int)LTLEReward.Collect;
        return new KeyValuePair<int, List<RewardData>>(index, GetRewards(index));
    }

    /// <summary>
    /// Level events give reward lists, not reward packs.
    /// </summary>
    public override KeyValuePair<int, RewardPack> GetCurentRewardPackPair()
    {
        throw new System.NotSupportedException();
    }

    public override void ScheduleNotifications(NotificationCollection bundledNotifications)
    {
        // Completed events schedule no further reminders.
        if (IsEventCompleted())
            return;

        base.ScheduleNotifications(bundledNotifications);
    }
    
    protected override bool LevelIsPartOfEvent(LevelProfile level)
    {
        return Level.CurrentProgressionType == ProgressionType.LimitedTimeEvent;
    }
}
