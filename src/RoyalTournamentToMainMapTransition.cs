/*
 * Transition from the tournament back to the main map: input is blocked and a Loading dialog shown
 * while the map region is swapped, and both are undone when the transition ends.
 */
using System.Collections;
using SharedCore.FiniteStateMachine;
using SharedCore;

public class RoyalTournamentToMainMapTransition : CoroutineTransition
{
    public ProgressionType MainMapState;

    protected override UnityEngine.MonoBehaviour _coroutineOwner
    {
        get { return CharmKing.Instance; }
    }

    protected override IEnumerator BeginCoroutine(State to, State from)
    {
        ControlAssistant.main.EnableAllInput(false);
        UIAssistant.main.ShowDialog("Loading");
        // Waits for running tweens and animations to finish before the region is unloaded.
        yield return UIAssistant.WaitWhileAnyTweenOrAnimations(true);
        
        // unload current region and show the cached display region
        MonoService<RegionManager>.Instance.UnloadCurrentRegion(true);
        MonoService<RegionManager>.Instance.ShowRegion(MonoSingleton<ApiManager>.Instance.UserData.CachedRegionIdForDisplay, true);
        
        Messenger.Broadcast(SessionAssistantEvents.OnGoToMainMap);
        Messenger.Broadcast("MessengerEvents.GameEventsOnEventMapExit");
        FieldAssistant.main.SetPreloadedBackdrop(null);
        yield return null;

    }

    protected override IEnumerator EndCoroutine(State to, State from)
    {
        UIAssistant.main.HideDialog("Loading", false, true);
        Level.CurrentProgressionType = MainMapState;
        yield return null;
        // Input is restored only one frame after the dialog is hidden and the progression type
        // set.
        ControlAssistant.main.EnableAllInput(true);
    }
}
