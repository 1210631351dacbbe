/*
 * Defines the states and transitions of a coroutine-driven game-flow state machine. States supply
 * enter and exit coroutines, and transitions supply begin and end coroutines, all run on the
 * MonoBehaviour each returns as its coroutine owner. The region states load a map region through
 * RegionManager, let a subclass configure it while it is inactive, then activate it, and unload it
 * when going back to the main map. Most transitions cover the switch with a Loading dialog, wait
 * for UI tweens, and set Level.CurrentProgressionType at the end. Messenger broadcasts and shared
 * static flags link states and transitions beyond their serialized State references.
 */
using System;
using System.Collections;
using SharedCore;
using SharedCore.FiniteStateMachine;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using State = SharedCore.FiniteStateMachine.State;

/// <summary>
/// Base for states that show a separate map region. Subclasses supply the region through
/// GetRegionDefinition, which returns null here, so a subclass that does not override it always
/// ends in the recovery exit to MainMapState.
/// </summary>
[System.Serializable]
public class OffPathRegionBaseState : CoroutineConcreteState
{
    /// <summary>
    /// Compared by reference with the state entered from, to detect a return from a level.
    /// </summary>
    [SerializeField]
    private State LevelGameplayState;

    /// <summary>
    /// Target of the recovery exit and of the region cleanup on exit; OnEnable logs an error when
    /// it is unassigned.
    /// </summary>
    [SerializeField]
    protected State MainMapState;
    /// <summary>
    /// Assigned by LoadRegion from ShowRegionByDefinition; EnterStateCoroutine treats null as a
    /// failed load.
    /// </summary>
    protected GameObject eventRegionGo;
    /// <summary>
    /// Only read here to add the event title and id to the LoadRegion error message.
    /// </summary>
    protected LimitedTimeLevelEvent limitedTimeEvent;
    protected bool _exitRequested;
    protected override MonoBehaviour _coroutineOwner { get { return CharmKing.Instance; } }

    protected virtual ProgressionType GetProgressionType()
    {
        return ProgressionType.LimitedTimeEvent;
    }

    protected virtual void OnEnable()
    {
        _exitRequested = false;
        if (MainMapState == null)
        {
            Debug.LogError("MainMapState == null, please assign state in inspector. State: " + name);
        }
    }

    protected override IEnumerator EnterStateCoroutine(State from)
    {
        // LoadRegion is started as its own coroutine on the owner and awaited, so eventRegionGo
        // holds its result before the check below.
        yield return _coroutineOwner.StartCoroutine(LoadRegion());
        // A null region means the load failed, either with no definition (already logged in
        // LoadRegion) or with ShowRegion returning nothing; the state then schedules a return to
        // the main map and skips the level-return broadcast.
        if (eventRegionGo == null)
        {
            Debug.LogError("Can't load region because RegionDefinition is null");
            ScheduleRecoveryExit(MainMapState);
            yield break;
        }
        // The event fires only when arriving directly from LevelGameplayState after a successful
        // attempt, passing the level value of the last successful level.
        if (from == LevelGameplayState && SessionAssistant.main.LastLevelAttemptSuccessful)
        {
            Messenger.Broadcast(SessionAssistantEvents.OnReturnToMapFromSuccessfulLevel, SessionAssistant.main.LastSuccessfulLevel.level);
        }
    }

    protected override IEnumerator ExitStateCoroutine(State to)
    {
        // Region cleanup runs only when the target's Data has the same unique id as MainMapState's
        // Data. The region is unloaded only if RegionManager still shows it. Moving to any other
        // state keeps the region loaded.
        if (to.Data.UniqueIdEquals(MainMapState.Data))
        {
            RegionManager.RegionDefinition def = GetRegionDefinition();
            if (def == null)
            {
                Debug.LogError("Can't load region because RegionDefinition is null");
                // Leaving here also skips the event-map-hidden broadcast below, which otherwise
                // fires on every exit whatever the target.
                yield break;
            }
            if (MonoService<RegionManager>.Instance.IsShowingRegion(def)) 
                MonoService<RegionManager>.Instance.UnloadRegion(def);
            AudioAssistant.main.SetMapMusicOverride(string.Empty);
            AudioAssistant.main.SetGamePlayMusicOverride(string.Empty);
        }
        Messenger.Broadcast("MessengerEvents.GameEventsOnEventMapHidden");
    }

    /// <summary>
    /// Reuses the loaded GameObject when the region is already showing, otherwise asks
    /// RegionManager to show it, passing loadRegionAssets. Both paths log an error and return null
    /// on failure. The local variable shadows the field; LoadRegion stores the returned value in
    /// the field.
    /// </summary>
    protected virtual GameObject ShowRegionByDefinition(RegionManager.RegionDefinition regionDefinition, bool loadRegionAssets = true)
    {
        GameObject eventRegionGo = null;
        if (MonoService<RegionManager>.Instance.IsShowingRegion(regionDefinition))
        {
            eventRegionGo = MonoService<RegionManager>.Instance.GetLoadedRegionGameObject(regionDefinition);
            if (!eventRegionGo)
                Debug.LogError("Can't load OPE GameObject. RegionManager.Instance.GetLoadedRegionGameObject(regionDefinition)");
        }
        else
        {
            eventRegionGo = MonoService<RegionManager>.Instance.ShowRegion(regionDefinition, loadRegionAssets);
            if (!eventRegionGo)
                Debug.LogError("Can't load OPE GameObject. RegionManager.Instance.GetLoadedRegionGameObject(regionDefinition)");
        }
        return eventRegionGo;
    }

    /// <summary>
    /// Hook called after the region object exists but before SetActive(true), so subclasses can
    /// configure it while it is inactive.
    /// </summary>
    protected virtual void SetupRegionBeforeActivate()
    {

    }

    /// <summary>
    /// Null here; subclasses return their region, and a null result makes LoadRegion log and
    /// schedule the recovery exit.
    /// </summary>
    protected virtual RegionManager.RegionDefinition GetRegionDefinition()
    {
        return null;
    }

    /// <summary>
    /// Runs in a fixed order: check the definition, wait until RegionManager.IsInit, unload earlier
    /// regions, broadcast OnGoToLTLEMap, show the region, run the setup hook, then activate the
    /// object.
    /// </summary>
    protected virtual IEnumerator LoadRegion()
    {
        RegionManager.RegionDefinition regionDefinition = GetRegionDefinition();
        if (regionDefinition == null)
        {
            Debug.LogError("Can't load region because RegionDefinition is null");
            ScheduleRecoveryExit(MainMapState);
            // Ends without touching eventRegionGo.
            yield break;
        }
        yield return new WaitUntil(() => RegionManager.IsInit);
        MonoService<RegionManager>.Instance.UnloadPreviousRegions();
        Messenger.Broadcast(SessionAssistantEvents.OnGoToLTLEMap);
        eventRegionGo = ShowRegionByDefinition(regionDefinition);

        // When the region could not be shown, the setup hook and activation are skipped. The
        // message includes the event title and id only when limitedTimeEvent is set.
        if (!eventRegionGo)
        {
            var ftlEvent = string.Empty;
            if (limitedTimeEvent != null)
                ftlEvent = string.Format("Event name: {0} Id: {1}", limitedTimeEvent.Title, limitedTimeEvent.Id);
            Debug.LogError("[OPEMapBaseState] eventRegionGo == null. Can't spawn or get OPE event prefab. " + ftlEvent);
            yield break;
        }
        SetupRegionBeforeActivate();
        eventRegionGo.gameObject.SetActive(true);
    }
}
/// <summary>
/// Placeholder state whose enter and exit each last one frame; leaving it asks GraphicsHelper to
/// clean the loading image, passing 5f.
/// </summary>
public class PreloadState : CoroutineConcreteState
{
    protected override MonoBehaviour _coroutineOwner => CharmKing.Instance;

    protected override IEnumerator EnterStateCoroutine(State from)
    {
        yield return null;
    }

    protected override IEnumerator ExitStateCoroutine(State to)
    {
        MonoService<GraphicsHelper>.Instance.CleanLoadingImage(5f);
        yield return null;
    }
}

/// <summary>
/// Region state for the active royal tournament event. It finds the event on entry, shows the
/// event's region, and runs tournament flow operations on a parallel queue that other code fills
/// through Messenger.
/// </summary>
[System.Serializable]
public class RoyalTournamentState : OffPathRegionBaseState
{
    protected RoyalTournamentEvent _currentTournament;
    /// <summary>
    /// Filled by the RoyalTournamentAddOperation message, emptied by the cancel message, and
    /// advanced only from ManualUpdate.
    /// </summary>
    private readonly FlowQueueOperatorParallel _operator = new FlowQueueOperatorParallel();
    /// <summary>
    /// Listeners are added per instance at construction and removed in the finalizer, so the queue
    /// takes operations even while this state is not current.
    /// </summary>
    public RoyalTournamentState()
    {
        Messenger.AddListener<FlowOperationBase> ("MessengerEvents.RoyalTournamentAddOperation", AddOperation);
        Messenger.AddListener("MessengerEvents.RoyalTournamentCancelFlowQueue", CancelQueue);
    }
    ~RoyalTournamentState()
    {
        Messenger.RemoveListener<FlowOperationBase>("MessengerEvents.RoyalTournamentAddOperation", AddOperation);
        Messenger.RemoveListener("MessengerEvents.RoyalTournamentCancelFlowQueue", CancelQueue);
    }

    private void AddOperation(FlowOperationBase operation)
    {
        _operator.AddOperation(operation);
    }
    private void CancelQueue()
    {
        _operator.Cancel();
    }
    /// <summary>
    /// Each update ticks the base state, then the operation queue. It then broadcasts the expired
    /// message while there is no tournament or the tournament has expired. OnRTEventExpired is
    /// subscribed only between enter and exit, so outside the state no handler of this class
    /// reacts.
    /// </summary>
    public override void ManualUpdate(float deltaTime)
    {
        base.ManualUpdate(deltaTime);
        _operator.ManualUpdate(deltaTime);
        if (_currentTournament == null || _currentTournament.HasExpired)
        {
            Messenger.Broadcast("MessengerEvents.RoyalTournamentOnRoyalTournamentExpired");
        }
    }
    public FlowQueueOperatorBase Operator()
    {
        return _operator;
    }
    /// <summary>
    /// True while an operation is running or waiting in the queue; false once both are empty.
    /// </summary>
    public bool IsBusy()
    {
        return _operator != null && (_operator.HasCurrentOperation() || _operator.HasQueuedOperations());
    }
    /// <summary>
    /// The tournament is looked up before the base enter runs, because GetRegionDefinition reads
    /// _currentTournament to pick the region. UI input stays disabled for the whole sequence and is
    /// re-enabled on both ways out of the method.
    /// </summary>
    protected override IEnumerator EnterStateCoroutine(State from)
    {
        ControlAssistant.main.DisableUIInput();
        Level.CurrentProgressionType = ProgressionType.RoyalTournament;

        _currentTournament = MonoService<LimitedTimeEventAssistant>.Instance.GetFirstActiveEvent(LimitedTimeEventAssistant.EventType.RoyalTournamentEvent) as RoyalTournamentEvent;

        yield return base.EnterStateCoroutine(from);
        // With no tournament, the base enter has already logged the error and scheduled the return
        // to MainMapState, so only input is restored here.
        if (_currentTournament == null)
        {
            ControlAssistant.main.EnableUIInput();
            yield break;
        }
        UIAssistant.Instance.HideDialog("MainMenuBottomBar");
        UIAssistant.Instance.ShowDialog("MainMenuTopBar");
        UIAssistant.Instance.ShowDialog("MapUI", true, false);


        _currentTournament.TryToInjectDockedEventIcon();
        Messenger.Broadcast("MessengerEvents.DockedEventIconsUpdateDockedEventIcons");

        // Removed again in ExitStateCoroutine, so expiry leads to the main map only while this
        // state is current.
        Messenger.AddListener("MessengerEvents.RoyalTournamentOnRoyalTournamentExpired", OnRTEventExpired);
        Messenger.Broadcast("MessengerEvents.RoyalTournamentSceduleRoyalTournamentOperations");
        Messenger.Broadcast("RegionManager.UpdateRegionUiEvent");
        LoadAudio();
        // Runs after the region and UI are shown; it resets daily scroll data when this is a
        // different tournament from the stored one.
        UpdateRTData();
        ControlAssistant.main.EnableUIInput();
    }
    public override bool IsReenterAllowed => false;
    protected override IEnumerator ExitStateCoroutine(State to)
    {
        // The base exit runs first and unloads the region when the target is the main map; the
        // expired listener is removed afterwards.
        yield return base.ExitStateCoroutine(to);
        Messenger.RemoveListener("MessengerEvents.RoyalTournamentOnRoyalTournamentExpired", OnRTEventExpired);
    }
    protected override ProgressionType GetProgressionType()
    {
        return ProgressionType.RoyalTournament;
    }
    /// <summary>
    /// Null when no tournament is cached, which makes LoadRegion log an error and schedule the
    /// recovery exit.
    /// </summary>
    protected override RegionManager.RegionDefinition GetRegionDefinition()
    {
        if (_currentTournament != null)
            return _currentTournament.GetRegionDefinition();
        return null;
    }
    /// <summary>
    /// Reading this property also refreshes _currentTournament as a side effect. Entry is allowed
    /// only while a royal tournament event is active.
    /// </summary>
    public override bool IsEnterAllowed
    {
        get
        {
            _currentTournament = MonoService<LimitedTimeEventAssistant>.Instance.GetFirstActiveEvent(LimitedTimeEventAssistant.EventType.RoyalTournamentEvent) as RoyalTournamentEvent;
            return _currentTournament != null;
        }
    }
  
    /// <summary>
    /// Requests the change to MainMapState, or only logs when that state is unassigned.
    /// </summary>
    private void OnRTEventExpired()
    {
        if (MainMapState == null)
        {
            Debug.LogError("_mainMapState == null, please assign state in inspector");
            return;
        }
        GameFlowAssistant.RequestStateChange(MainMapState);
    }

    /// <summary>
    /// Switches the SFX groups from gameplay to map, then starts the menu music with a fade.
    /// </summary>
    private void LoadAudio()
    {
        AudioAssistant.main.AddAudioSFXgroup(AudioAssistant.AudioGroup.map);
        AudioAssistant.main.SubtractAudioSFXgroup(AudioAssistant.AudioGroup.gameplay);
        AudioAssistant.main.PlayMusic("Menu", false, true);
        AudioAssistant.FadeMusicInOut(1f, 1.0f);
    }

    /// <summary>
    /// Resets per-tournament scroll data when the stored participation id differs from the current
    /// tournament's id. Example: stored A, current B. The stored id becomes B and scrolls granted
    /// today become 0. Data is saved locally, the meter cache is set to -1 and refreshed if a meter
    /// exists, and listeners hear that the scroll amount changed. Entering again with B changes
    /// nothing.
    /// </summary>
    private void UpdateRTData()
    {
        if (_currentTournament == null) return;

        if (MonoSingleton<ApiManager>.main.LastRoyalTournamentIdParticipation != _currentTournament.Id)
        {
            MonoSingleton<ApiManager>.main.LastRoyalTournamentIdParticipation = _currentTournament.Id;
            MonoSingleton<ApiManager>.Instance.RoyalTournamentScrollsGrantedToday = 0;
            MonoSingleton<ApiManager>.Instance.SaveLocal();

            RoyalTournamentScrollMeter._cachedScrolls = -1;
            if (RoyalTournamentScrollMeter.m != null)
            {
                RoyalTournamentScrollMeter.m.UpdateUI();
            }
            Messenger.Broadcast(TalesManager.Events.OnScrollsAmountChanged);
        }
    }
}
/// <summary>
/// Keeps OPEMapBaseState behaviour and only reports SkinnableCloudyClimb as its progression type.
/// </summary>
public class SCCMapState : OPEMapBaseState
{
    protected override ProgressionType GetProgressionType()
    {
        return ProgressionType.SkinnableCloudyClimb;
    }
}

/// <summary>
/// Keeps OPEMapBaseState behaviour and only reports SkinnableLimitedTimeLevelEvent as its
/// progression type.
/// </summary>
public class SLTLEMapState : OPEMapBaseState
{
    protected override ProgressionType GetProgressionType()
    {
        return ProgressionType.SkinnableLimitedTimeLevelEvent;
    }
}

/// <summary>
/// Screen state that plays the main map music on entry, does nothing on exit and refuses re-entry.
/// </summary>
[System.Serializable]
public class ShopScreenState : CoroutineConcreteState
{
    protected override MonoBehaviour _coroutineOwner { get { return CharmKing.Instance; } }

    protected override IEnumerator EnterStateCoroutine(State from)
    {
        MainMapState.PlayMainMapMusic();
        yield return null;
    }

    protected override IEnumerator ExitStateCoroutine(State to)
    {
        yield return null;
    }

    protected override void OnAndroidBackButtonPressed()
    {
        // The back button is ignored while CherryTree reports a tutorial in progress; otherwise it
        // is handed to MainMapState.
        if (!MonoSingleton<CherryTree>.Instance.IsInTutorial)
        {
            MainMapState.DoAndroidBackButton();
        }
    }

	public override bool IsReenterAllowed { get { return false; } }
}

/// <summary>
/// Like ShopScreenState, but the back button is forwarded to MainMapState without a tutorial check.
/// </summary>
[System.Serializable]
public class SocialScreenState : CoroutineConcreteState {
    protected override MonoBehaviour _coroutineOwner { get { return CharmKing.Instance; } }

    protected override IEnumerator EnterStateCoroutine(State from){
        MainMapState.PlayMainMapMusic();
        yield return null;
    }

    protected override IEnumerator ExitStateCoroutine(State to){
        yield return null;
    }

    protected override void OnAndroidBackButtonPressed() {
        MainMapState.DoAndroidBackButton();
    }
	
	public override bool IsReenterAllowed { get { return false; } }
}

/// <summary>
/// State for playing a tale. Its coroutine owner is the TalesManager service, and both entering and
/// re-entering run TalesManager.EnterTale.
/// </summary>
public class TaleGameplayState : CoroutineConcreteState
{
    [SerializeField]
    private State TalesHubState;

    protected override MonoBehaviour _coroutineOwner
    {
        get
        {
            return MonoService<TalesManager>.Instance;
        }
    }

    protected override IEnumerator EnterStateCoroutine(State from)
    {
        yield return MonoService<TalesManager>.Instance.EnterTale();
    }

    protected override IEnumerator ExitStateCoroutine(State to)
    {
        // True only when leaving for TalesHubState; TalesButton reads this flag to name the hub
        // screen instead of the tale loading screen.
        TalesManager.IsNeedToAnimateHubReturn = to == TalesHubState;
        MonoService<TalesManager>.Instance.HideAllTalesVisualInstant();
        MonoService<TalesManager>.Instance.ExitFromTale(true);
        // One frame passes after exiting the tale before unused assets and garbage are unloaded.
        yield return null;
        yield return MonoService<TalesManager>.Instance.UnloadUnusedAssetsAndGarbage();
    }

    protected override IEnumerator ReenterCoroutine()
    {
        yield return MonoService<TalesManager>.Instance.EnterTale();
    }

    protected override void OnAndroidBackButtonPressed()
    {
        ReturnToMap();
    }

    // Static used by hub state too
    public static void ReturnToMap()
    {
        // Back button quit when tutorials are not active (not necessary unless there is a tutorial dialog). Edge case mostly in android.
        if (!MonoSingleton<TalesTutorials>.HasInstance() || !MonoSingleton<TalesTutorials>.Instance.IsActive)
        {
            // Shows the quit dialog instead of changing state, and does nothing while a tutorial
            // instance exists and is active.
            UIAssistant.main.ShowDialog("QuitGameDialog");
        }
    }
}

/// <summary>
/// Shows the TalesHub dialog and waits for its tweens before starting the main map music. On exit
/// it clears TalesHubScreen.OnHubNow before hiding the dialog. The back button shows the same quit
/// dialog as tale gameplay.
/// </summary>
public class TalesHubState : CoroutineConcreteState
{
    protected override MonoBehaviour _coroutineOwner { get { return CharmKing.Instance;}}

    protected override IEnumerator EnterStateCoroutine(State from)
    {
        UIAssistant.Instance.ShowDialog("TalesHub");
        yield return UIAssistant.WaitWhileAnyTweenOrAnimations(false);
        MainMapState.PlayMainMapMusic();
    }

    protected override IEnumerator ExitStateCoroutine(State to)
    {
        TalesHubScreen.OnHubNow = false;
        UIAssistant.Instance.HideDialog("TalesHub");
        yield return UIAssistant.WaitWhileAnyTweenOrAnimations(false);
    }

    protected override void OnAndroidBackButtonPressed()
    {
        TaleGameplayState.ReturnToMap();
    }
	public override bool IsReenterAllowed { get { return false; } }
}
/// <summary>
/// Names the screen LoadingMap while a tale is playing, otherwise the default name;
/// NavigationScreenTransition hides the LoadingMap dialog when it reaches MainMapState.
/// </summary>
public class MainMapButton : TransitionScreenName
{
    public override string GetName()
    {
        if (MonoService<TalesManager>.Instance.IsPlayingTale)
        {
            return "LoadingMap";
        }
        else
        {
            return base.GetName();
        }
    }
}

/// <summary>
/// Transition between bottom-bar navigation screens; UI input is disabled at the start of
/// BeginCoroutine and enabled only at the end of EndCoroutine.
/// </summary>
public class NavigationScreenTransition : CoroutineTransition
{
    [SerializeField]
    private State TaleGameplayState;
    [SerializeField]
    private State MainMapState;

    [SerializeField]
    private TransitionScreenName ToScreen;
    [SerializeField]
    private TransitionScreenName FromScreen;

    protected override MonoBehaviour _coroutineOwner { get { return CharmKing.Instance; } }

    protected override IEnumerator BeginCoroutine(State to, State from)
    {
        ControlAssistant.main.DisableUIInput();
        MainMenuBottomBarController.UpdateVisuals(from, to);
        // Leaving a tale uses the screenshot transition and ignores FromScreen. Otherwise the main
        // map region is shown from the cached region id before the bottom bar animates from
        // FromScreen to ToScreen.
        if (from == TaleGameplayState)
        {
            yield return LeaveTale();
        }
        else
        {
            if(to == MainMapState)
                MonoService<RegionManager>.Instance.ShowRegion(MonoSingleton<ApiManager>.Instance.UserData.CachedRegionIdForDisplay);
            yield return MainMenuBottomBarController.DoTransition(FromScreen.GetName(), ToScreen.GetName());
        }
        yield return UIAssistant.WaitWhileAnyTweenOrAnimations(false);
    }

    protected override IEnumerator EndCoroutine(State to, State from)
    {
        // Hides the LoadingMap dialog that MainMapButton names while a tale is playing.
        if (to == MainMapState)
        {
            UIAssistant.main.HideDialog("LoadingMap");
        }
        yield return UIAssistant.WaitWhileAnyTweenOrAnimations(false);
        // Runs after the tweens finish, so the current region stays visible during the animation
        // and is then hidden for every target but the main map.
        if (to != MainMapState)
        {
            MonoService<RegionManager>.Instance.HideCurrentRegion();
        }
        ControlAssistant.main.EnableUIInput();
    }

    /// <summary>
    /// Stops all TalesManager coroutines, shows the top bar and captures a screenshot. A frame
    /// later it shows the capture as the TalesScreenshoot dialog. After one more frame the bottom
    /// bar animates from that dialog to ToScreen, and the dialog is hidden.
    /// </summary>
    protected IEnumerator LeaveTale()
    {
        MonoService<TalesManager>.Instance.StopAllCoroutines();
        UIAssistant.Instance.ShowDialog("MainMenuTopBar", new object[0]);
        TalesScreenShootDialog.MakeScreenshoot();
        yield return null;
        UIAssistant.Instance.ShowDialog("TalesScreenshoot", new object[0]);
        yield return null;
        yield return MainMenuBottomBarController.DoTransition("TalesScreenshoot", ToScreen.GetName());
        UIAssistant.Instance.HideDialog("TalesScreenshoot");
    }
}
/// <summary>
/// Returns TalesHub when coming back from tale gameplay to the hub. Otherwise it returns
/// LoadingTales if TalesManager can show tale gameplay, else TalesHub.
/// </summary>
public class TalesButton : TransitionScreenName
{
    public override string GetName()
    {
        if (TalesManager.IsNeedToAnimateHubReturn)
            return "TalesHub";
        if (MonoService<TalesManager>.Instance.CanShowTaleGameplay())
            return "LoadingTales";
        else
            return "TalesHub";
    }
}

/// <summary>
/// Screen-name asset read by navigation transitions; the base returns the serialized DefaultName
/// and subclasses override GetName to pick the name at runtime.
/// </summary>
public class TransitionScreenName : RuntimeScriptableObject
{
    [SerializeField]
    private string DefaultName;

    public virtual string GetName()
    {
        return DefaultName;
    }
}
/// <summary>
/// Transition with no visible effect; each phase waits one frame.
/// </summary>
public class EmptyScreenTransition : CoroutineTransition
{
    protected override MonoBehaviour _coroutineOwner { get { return CharmKing.Instance; } }

    protected override IEnumerator BeginCoroutine(State to, State from)
    {
        yield return null;
    }

    protected override IEnumerator EndCoroutine(State to, State from)
    {
        yield return null;
    }
}

/// <summary>
/// Sets Level.CurrentProgressionType to TransitionTo at the end without showing any screen.
/// </summary>
public class EmptyScreenTransitionProgressionSet : CoroutineTransition {
    protected override MonoBehaviour _coroutineOwner { get { return CharmKing.Instance; } }

    public ProgressionType TransitionTo;

    protected override IEnumerator BeginCoroutine(State to, State from){
        yield return null;
    }

    protected override IEnumerator EndCoroutine(State to, State from){
        Level.CurrentProgressionType = TransitionTo;
        yield return null;
    }
}

/// <summary>
/// Covers the switch from a level with the Loading dialog. At the end it hides the dialog and sets
/// the progression type. After one frame it broadcasts the two main map scheduling messages.
/// </summary>
public class LevelGameplayToMainMapTransition : CoroutineTransition {
    protected override MonoBehaviour _coroutineOwner { get { return CharmKing.Instance; } }

    public ProgressionType TransitionTo;

    protected override IEnumerator BeginCoroutine(State to, State from){
        UIAssistant.main.ShowDialog("Loading");
        yield return UIAssistant.WaitWhileAnyTweenOrAnimations(true);
    }

    protected override IEnumerator EndCoroutine(State to, State from){
        UIAssistant.main.HideDialog("Loading");
        Level.CurrentProgressionType = TransitionTo;
        yield return null;
        Messenger.Broadcast("MessengerEvents.MainMapStateSceduleMapOperations");
        Messenger.Broadcast("MessengerEvents.MainMapStateSceduleDialogsForMapProgression");
    }
}
/// <summary>
/// Same pattern with RoyalTournament as the default TransitionTo, broadcasting only the map
/// operations scheduling message.
/// </summary>
public class LevelGameplayToRoyalTournamentTransition : CoroutineTransition
{
    protected override MonoBehaviour _coroutineOwner { get { return CharmKing.Instance; } }

    public ProgressionType TransitionTo = ProgressionType.RoyalTournament;

    protected override IEnumerator BeginCoroutine(State to, State from)
    {
        UIAssistant.main.ShowDialog("Loading");
        yield return UIAssistant.WaitWhileAnyTweenOrAnimations(true);
    }

    protected override IEnumerator EndCoroutine(State to, State from)
    {
        UIAssistant.main.HideDialog("Loading");
        Level.CurrentProgressionType = TransitionTo;
        yield return null;
        Messenger.Broadcast("MessengerEvents.MainMapStateSceduleMapOperations");
    }
}

/// <summary>
/// Shows the top and bottom bars before the base transition's LoadingTales dialog.
/// </summary>
public class LoadingHubTransition : LoadingTalesTransition
{
    protected override IEnumerator BeginCoroutine(State to, State from)
    {
        UIAssistant.Instance.ShowDialog("MainMenuTopBar");
        UIAssistant.Instance.ShowDialog("MainMenuBottomBar");
        yield return base.BeginCoroutine(to, from);
    }
}
/// <summary>
/// Shows the Loading dialog before the switch and hides it after, without touching the progression
/// type.
/// </summary>
public class LoadingScreenTransition : CoroutineTransition
{
    protected override MonoBehaviour _coroutineOwner { get { return CharmKing.Instance; } }
    protected override IEnumerator BeginCoroutine(State to, State from)
    {
        UIAssistant.main.ShowDialog("Loading");
        yield return UIAssistant.WaitWhileAnyTweenOrAnimations(true);
    }

    protected override IEnumerator EndCoroutine(State to, State from)
    {
        UIAssistant.main.HideDialog("Loading");
        yield return null;
    }
}
/// <summary>
/// Runs the base begin on the owner and waits for it, so the Loading dialog is showing before the
/// current region is unloaded; the next two classes repeat this body.
/// </summary>
public class LoadingScreenTransitionFromCurrentRegionToOPE : LoadingScreenTransitionProgressionSet
{
    protected override IEnumerator BeginCoroutine(State to, State from)
    {
        yield return _coroutineOwner.StartCoroutine(base.BeginCoroutine(to, from));
        MonoService<RegionManager>.Instance.UnloadCurrentRegion(false);
    }
}
/// <summary>
/// Same body as LoadingScreenTransitionFromCurrentRegionToOPE.
/// </summary>
public class LoadingScreenTransitionFromMainMapToOPE : LoadingScreenTransitionProgressionSet
{
    protected override IEnumerator BeginCoroutine(State to, State from)
    {
        yield return _coroutineOwner.StartCoroutine(base.BeginCoroutine(to, from));
        MonoService<RegionManager>.Instance.UnloadCurrentRegion(false);
    }

}
/// <summary>
/// Same body as LoadingScreenTransitionFromCurrentRegionToOPE.
/// </summary>
public class LoadingScreenTransitionFromMainMapToRoyalTournament : LoadingScreenTransitionProgressionSet
{
    protected override IEnumerator BeginCoroutine(State to, State from)
    {
        yield return _coroutineOwner.StartCoroutine(base.BeginCoroutine(to, from));
        MonoService<RegionManager>.Instance.UnloadCurrentRegion(false);
    }
}

/// <summary>
/// Shows Loading and waits for tweens before the switch; at the end it hides the dialog and assigns
/// TransitionTo to Level.CurrentProgressionType.
/// </summary>
public class LoadingScreenTransitionProgressionSet : CoroutineTransition
{
    protected override MonoBehaviour _coroutineOwner { get { return CharmKing.Instance; } }

    public ProgressionType TransitionTo;

    protected override IEnumerator BeginCoroutine(State to, State from)
    {
        UIAssistant.main.ShowDialog("Loading");

        yield return UIAssistant.WaitWhileAnyTweenOrAnimations(true);
    }

    protected override IEnumerator EndCoroutine(State to, State from)
    {
        UIAssistant.main.HideDialog("Loading");
        Level.CurrentProgressionType = TransitionTo;
        yield return null;
    }
}

/// <summary>
/// Covers the switch with the LoadingTales dialog and waits for tweens both after showing and after
/// hiding it.
/// </summary>
public class LoadingTalesTransition : CoroutineTransition
{
    protected override MonoBehaviour _coroutineOwner
    {
        get
        {
            return CharmKing.Instance;
        }
    }

    protected override IEnumerator BeginCoroutine(State to, State from)
    {
        UIAssistant.Instance.ShowDialog("LoadingTales");
        yield return UIAssistant.WaitWhileAnyTweenOrAnimations(false);
    }

    protected override IEnumerator EndCoroutine(State to, State from)
    {
        UIAssistant.Instance.HideDialog("LoadingTales");
        yield return UIAssistant.WaitWhileAnyTweenOrAnimations(false);
    }
}

/// <summary>
/// Waits for running tweens before showing Loading, then waits again. It then broadcasts the
/// go-to-main-map and event-map-exit messages and clears the preloaded backdrop. At the end the
/// MainMapState field, a ProgressionType, becomes the current progression type.
/// </summary>
public class OPEToMainMapTransition : CoroutineTransition
{
    protected override MonoBehaviour _coroutineOwner { get { return CharmKing.Instance; } }
    public ProgressionType MainMapState;

    protected override IEnumerator BeginCoroutine(State to, State from)
    {
        yield return UIAssistant.WaitWhileAnyTweenOrAnimations(true);
        UIAssistant.main.ShowDialog("Loading");
        yield return UIAssistant.WaitWhileAnyTweenOrAnimations(true);
        Messenger.Broadcast(SessionAssistantEvents.OnGoToMainMap);
        Messenger.Broadcast("MessengerEvents.GameEventsOnEventMapExit");
        FieldAssistant.main.SetPreloadedBackdrop(null);
        yield return null;
    }

    protected override IEnumerator EndCoroutine(State to, State from)
    {
        UIAssistant.main.HideDialog("Loading");
        Level.CurrentProgressionType = MainMapState;
        yield return null;
    }
}
/// <summary>
/// Follows the LoadingScreenTransitionProgressionSet pattern, setting TransitionTo once the Loading
/// dialog is hidden.
/// </summary>
public class PreloadToGameplayTransition : CoroutineTransition {
    protected override MonoBehaviour _coroutineOwner { get { return CharmKing.Instance; } }

    public ProgressionType TransitionTo;

    protected override IEnumerator BeginCoroutine(State to, State from){
        UIAssistant.main.ShowDialog("Loading");
        yield return UIAssistant.WaitWhileAnyTweenOrAnimations(true);
    }

    protected override IEnumerator EndCoroutine(State to, State from){
        UIAssistant.main.HideDialog("Loading");
        Level.CurrentProgressionType = TransitionTo;
        yield return null;
    }
}
