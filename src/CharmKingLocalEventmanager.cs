/*
 * Forwards each state change of an inspector-assigned finite state machine to TGLocalEvents as a
 * GameStateChanged event, adding sale count, current level, region bounds and streak. It
 * subscribes only in Awake, so an unassigned machine means no events are sent.
 */
using SharedCore;
using SharedCore.FiniteStateMachine;
using System;
using UnityEngine;
using SyleRex.TG;

public class CharmKingLocalEventManager : MonoBehaviour
{
    [SerializeField]
    private FiniteStateMachine GameflowFsm;

    void Awake()
    {
        if (GameflowFsm)
        {
            GameflowFsm.OnStateChange += ReactToGameStateChange;
        }
    }

    private void ReactToGameStateChange(Guid fromState, Guid toState)
    {
       
        var eventData = new TGLocalEvents.GameStateChanged_EventData();

        eventData.OriginState = fromState.ToString();
        eventData.DestinationState = toState.ToString();
        eventData.ActiveSales = SkinnableSaleAssistant.ActiveSalesCount;

        if (MonoService<RegionManager>.HasInstance())
        {
            // A cached display region id of 0 or more wins; otherwise the region is derived from
            // the current level. Without a RegionManager or a matching definition the region
            // fields keep their defaults.
            var regionId = MonoSingleton<ApiManager>.Instance.UserData.CachedRegionIdForDisplay >= 0
                ? MonoSingleton<ApiManager>.Instance.UserData.CachedRegionIdForDisplay
                : MonoService<RegionManager>.Instance.GetRegionIdForLevel(MonoSingleton<ApiManager>.Instance.CurrentLevel);
            var regionDefinition = MonoService<RegionManager>.Instance.GetRegionDefinition(regionId);
            if (regionDefinition != null)
            {
                eventData.PlayerCurrentRegionFirstLevel = regionDefinition.LevelIdMin;
                eventData.PlayerCurrentRegionLevelCount = regionDefinition.LevelsCount;
            }
        }

        eventData.PlayerMaxLevel = MonoSingleton<ApiManager>.Instance.CurrentLevel;

        var event_instance = SunshineStreakEvent.GetActiveEvent();
        // -1 means no streak event is active.
        eventData.ActiveStreak = event_instance != null ? event_instance.CurrentStreak : -1;

        TGLocalEvents.SubmitGameStateChanged_Event(eventData);
    }
}
