/*
 * Tracks the Cloudy Climb limited-time event and its first chest reward. Start waits for the event
 * service, caches the event in a static field, settles the chest claim state and then listens for
 * passed levels. The chest moves from its default state to UNLOCKED, with its rewards scheduled,
 * once every event level is completed off the main map. It moves from UNLOCKED to AWARDED on the
 * next start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SharedCore;

public class CloudyClimb : MonoSingleton<CloudyClimb>
{
    public static LimitedTimeLevelEvent CurrentEvent = null;
    /// <summary>
    /// Returns -1 when no Cloudy Climb event is loaded.
    /// </summary>
    public static int GetCurrentLTLEId => CurrentEvent != null ? CurrentEvent.GameEvent.Id : -1;

    public int ChestFirstId;

    protected IEnumerator Start()
    {
        // Waits until the service instance exists, since GetEvent is called on it next.
        yield return new WaitUntil(() => MonoService<LimitedTimeEventAssistant>.Instance);
        CurrentEvent = MonoService<LimitedTimeEventAssistant>.Instance.GetEvent(LimitedTimeEventAssistant.EventType.CloudyClimb) as LimitedTimeLevelEvent;
        RestoreRewards();
        CharmKing.OnLevelPassed += OnLevelCompleted;
    }

    void RestoreRewards()
    {
        if (CurrentEvent == null)
            return;

        if (ApiManager.Instance.GetLTLEClaimState(CurrentEvent.GameEvent.Id, ChestFirstId) == LTLE.LTLERewardState.UNLOCKED && CurrentEvent.IsAllLevelsCompleted())
        {
            ApiManager.Instance.SetLTLEClaimState(CurrentEvent.GameEvent.Id, ChestFirstId, LTLE.LTLERewardState.AWARDED);
        }
    }

    private static Func<bool> coi;

    void OnLevelCompleted(int levels, bool isOnMainMap)
    {
        if (isOnMainMap)
            return;
        if (CurrentEvent == null)
            return;

        if (ApiManager.Instance.GetLTLEClaimState(CurrentEvent.GameEvent.Id, ChestFirstId) == default(LTLE.LTLERewardState) && CurrentEvent.IsAllLevelsCompleted())
        {
            ApiManager.Instance.SetLTLEClaimState(CurrentEvent.GameEvent.Id, ChestFirstId, LTLE.LTLERewardState.UNLOCKED);
            // The restore key is the event Id with the chest id appended as text.
            MonoService<RewardAssistant>.Instance.OverwriteScheduledRewardsRestore(CurrentEvent.GetRewards(ChestFirstId), CurrentEvent.Id + ChestFirstId.ToString());
        }
    }

    public IEnumerator ShowEventDialogWhileActive(LimitedTimeLevelEvent currentEvent)
    {
        // Starts blocking only for Cloudy Climb, so other event types finish at once; the dialog's
        // close callback clears it.
        ObservableValue<bool> eventScreenBlocker = new ObservableValue<bool>(currentEvent.GetEventType() == LimitedTimeEventAssistant.EventType.CloudyClimb);

        if (currentEvent.GetEventType() == LimitedTimeEventAssistant.EventType.CloudyClimb)
        {
            CloudyClimbAnnouncementDialog.ShowEventAnnouncement(currentEvent.GetEventType(), () =>
            {
                eventScreenBlocker.Value = false;
            });
        }

        yield return new WaitWhile(() => eventScreenBlocker.Value);
    }
}
