/*
 * Tracks two reward chests for the KingsChallenge limited-time level event, with their claim
 * states stored in ApiManager by event id and chest id. Start waits for LimitedTimeEventAssistant,
 * caches the event, then promotes chests that were earned earlier from UNLOCKED to AWARDED. Only
 * after that does it subscribe to level and star events, whose handlers move a chest from LOCKED
 * to UNLOCKED and schedule its rewards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LTLE : MonoSingleton<LTLE>
{
    /// <summary>
    /// Chests move LOCKED -&gt; UNLOCKED when earned, then UNLOCKED -&gt; AWARDED on a later start.
    /// STANDBY is the skinnable events' name for LOCKED: a reward still waiting to be earned.
    /// </summary>
    public enum LTLERewardState
    {
        LOCKED = 0,
        /// <summary>
        /// STANDBY has the same value 0 as LOCKED, so a check against LOCKED also matches STANDBY.
        /// </summary>
        STANDBY = LOCKED,
        UNLOCKED = 1,
        AWARDED = 2
    }

    /// <summary>
    /// Null when no event of this type exists, or when the fetched event is not a
    /// LimitedTimeLevelEvent, because the cast uses as.
    /// </summary>
    public static LimitedTimeLevelEvent CurrentEvent;

    public int ChestFirstId = 0;
    public int Chest3StarId = 1;

    public static int GetCurrentLTLEId
    {
        get
        {
            // Returns -1 when there is no current event.
            return CurrentEvent != null ? CurrentEvent.GameEvent.Id : -1;
        }
    }

    protected IEnumerator Start()
    {
        // The wait relies on Unity's bool conversion, so it ends once the service instance exists
        // and has not been destroyed.
        yield return new WaitUntil(() => MonoService<LimitedTimeEventAssistant>.Instance);

        CurrentEvent = MonoService<LimitedTimeEventAssistant>.Instance.GetEvent(LimitedTimeEventAssistant.EventType.KingsChallenge) as LimitedTimeLevelEvent;

        RestroreRewards();

        CharmKing.OnLevelPassed += OnLevelCompleted;
        CharmKing.OnStarsGained += OnStarGained;
    }

    void RestroreRewards()
    {
        if (CurrentEvent == null)
        {
            return;
        }

        // A chest is awarded on a later start only if it was unlocked and its completion condition
        // still holds.
        if (MonoSingleton<ApiManager>.Instance.GetLTLEClaimState(CurrentEvent.GameEvent.Id, ChestFirstId) == LTLERewardState.UNLOCKED
            && CurrentEvent.IsAllLevelsCompleted())
        {
            MonoSingleton<ApiManager>.Instance.SetLTLEClaimState(CurrentEvent.GameEvent.Id, ChestFirstId, LTLERewardState.AWARDED);
        }

        if (MonoSingleton<ApiManager>.Instance.GetLTLEClaimState(CurrentEvent.GameEvent.Id, Chest3StarId) == LTLERewardState.UNLOCKED
            && CurrentEvent.Is3StarCompleted())
        {
            MonoSingleton<ApiManager>.Instance.SetLTLEClaimState(CurrentEvent.GameEvent.Id, Chest3StarId, LTLERewardState.AWARDED);
        }
    }

    void OnLevelCompleted(int levels, bool isOnMainMap)
    {
        // Main-map progress is ignored, because only event levels count toward the chests.
        if (isOnMainMap || CurrentEvent == null)
        {
            return;
        }

        if (MonoSingleton<ApiManager>.Instance.GetLTLEClaimState(CurrentEvent.GameEvent.Id, ChestFirstId) == LTLERewardState.LOCKED
            && CurrentEvent.IsAllLevelsCompleted())
        {
            MonoSingleton<ApiManager>.Instance.SetLTLEClaimState(CurrentEvent.GameEvent.Id, ChestFirstId, LTLERewardState.UNLOCKED);
            // The schedule key joins the event Id with the chest id, so the first chest's key ends
            // in 0 and the three-star chest's key ends in 1.
            MonoService<RewardAssistant>.Instance.OverwriteScheduledRewardsRestore(CurrentEvent.GetRewards(ChestFirstId), CurrentEvent.Id + ChestFirstId.ToString());
        }
    }

    void OnStarGained(int levels, bool isOnMainMap)
    {
        if (isOnMainMap || CurrentEvent == null)
        {
            return;
        }

        if (MonoSingleton<ApiManager>.Instance.GetLTLEClaimState(CurrentEvent.GameEvent.Id, Chest3StarId) == LTLERewardState.LOCKED
            && CurrentEvent.Is3StarCompleted())
        {
            MonoSingleton<ApiManager>.Instance.SetLTLEClaimState(CurrentEvent.GameEvent.Id, Chest3StarId, LTLERewardState.UNLOCKED);
            MonoService<RewardAssistant>.Instance.OverwriteScheduledRewardsRestore(CurrentEvent.GetRewards(Chest3StarId), CurrentEvent.Id + Chest3StarId.ToString());
        }
    }
}
