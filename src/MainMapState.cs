/*
 * Main map game state that loads the current region, shows the map UI, and then runs map-side work
 * such as dialogs and sale prompts through a parallel flow queue. Other code reaches it through
 * Messenger events registered at game start: adding an operation, scheduling the map-progression
 * dialogs, cancelling the queue and requesting a state change. Entering marks the map as loading
 * until the region, UI and services are ready; leaving lets the running operation finish, cancels
 * the rest and clears IsCurrentState. Reentering first loads a different region if needed, showing
 * a retry dialog when the download is slow, then runs the normal enter.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SharedCore;
using SharedCore.FiniteStateMachine;

/// <summary>
/// Map state
/// </summary>
[System.Serializable]
public class MainMapState : CoroutineConcreteState,IFlowQueueOperator
{
    /// <summary>
    /// Static so other code can wait on it through WaitWhileLoadingMap; it is true from the start
    /// of EnterStateCoroutine until WaitForDependencies has finished.
    /// </summary>
    private static bool _isLoadingMap;	
    public static bool isLoadingMap { get { return _isLoadingMap; } }

	bool _isTransitioningRegion;
	
    [SerializeField]
	[Sirenix.OdinInspector.Required( "Please assign MapUI panel dialog" )]
	AssetByGuidBundleReference _mapUI_AssetBundleRerefence;

    [Space]
    [Header("Signals")]
    [SerializeField]
    public ScriptableObjectSignal SaleSurfacingPointSignal;
    [SerializeField]
    public ScriptableObjectSignal SurfacingPointPauseSignal;
    [SerializeField]
    public ScriptableObjectSignal SurfacingPointResumeSignal;

    private FlowSignalOperator _mapSurfacingPointSignal;

    #region Timings

    [Header("Timings")]
    public float WaitShowDialogs = 1.3f;
    public float WaitBeforemapProgressionDelay = 0.3f;

    #endregion Timings
	/// <summary>
	/// Holds the queued map operations; it is advanced only through ManualUpdate below.
	/// </summary>
	FlowQueueOperatorParallel _operator = new FlowQueueOperatorParallel();

    protected override MonoBehaviour _coroutineOwner
    {
        get { return MonoSingleton<CharmKing>.Instance; }
    }

    [System.NonSerialized]
    private bool _isFirstLoadToMap = true;

    public static bool IsCurrentState { get; private set; }	

    /// <summary>
    /// Built lazily on first access from the three signal fields, so those fields must be assigned
    /// before the first access.
    /// </summary>
    public FlowSignalOperator MapSurfacingPointSignal
    {
        get
        {
            if ( _mapSurfacingPointSignal == null )
            {
                _mapSurfacingPointSignal = new FlowSignalOperator( SaleSurfacingPointSignal, SurfacingPointPauseSignal, SurfacingPointResumeSignal );
            }

            return _mapSurfacingPointSignal;
        }
    }


    public FlowQueueOperatorBase Operator(){ return _operator; }
	/// <summary>
	/// True while an operation runs or others wait in the queue; false when the operator is null.
	/// </summary>
	public bool IsBusy() { return _operator != null && ( _operator.HasCurrentOperation() || _operator.HasQueuedOperations() ); }

	public override void Init()
	{
		base.Init();
	}


    /// <summary>
    /// Each listener added here is removed in OnGameEnd under the same event name and handler; the
    /// order differs but every pair matches.
    /// </summary>
    protected override void OnGameStart()
    {
        base.OnGameStart();
		Messenger.AddListener<FlowOperationBase>( "MessengerEvents.MainMapStateAddOperation", AddOperation );
        Messenger.AddListener("MessengerEvents.MainMapStateSceduleDialogsForMapProgression", ScheduleDialogsForMapProgression);
        Messenger.AddListener("MessengerEvents.MainMapStateCancelFlowQueue", CancelQueue);
        Messenger.AddListener( "MessengerEvents.MainMapStateOnMapStateRequest", RequestStateChange );
    }

    protected override void OnGameEnd()
    {
        base.OnGameEnd();
		Messenger.RemoveListener<FlowOperationBase>( "MessengerEvents.MainMapStateAddOperation", AddOperation );
        Messenger.RemoveListener("MessengerEvents.MainMapStateCancelFlowQueue", CancelQueue);
        Messenger.RemoveListener("MessengerEvents.MainMapStateSceduleDialogsForMapProgression", ScheduleDialogsForMapProgression);
        Messenger.RemoveListener( "MessengerEvents.MainMapStateOnMapStateRequest", RequestStateChange );
    }

	void AddOperation( FlowOperationBase operation )
	{
		_operator.AddOperation( operation );
	}


	void CancelQueue()
	{
		_operator.Cancel();
	}

	public override void ManualUpdate( float deltaTime )
	{
		base.ManualUpdate( deltaTime );
		_operator.ManualUpdate( deltaTime );
	}


	/// <summary>
	/// Input is disabled for the whole load and enabled again only after all dependencies are
	/// ready.
	/// </summary>
	protected override IEnumerator EnterStateCoroutine(State from)
	{
		ApiManager.CheckConfigUpdates();
		ControlAssistant.main.DisableUIInput();
		_isLoadingMap = true;
		
		Level.CurrentProgressionType = ProgressionType.MainMap;		
		LoadAudioBanks();
		
		UIAssistant.Instance.ShowDialog("MainMenuBottomBar");
		UIAssistant.Instance.ShowDialog("MainMenuTopBar");
        UIAssistant.Instance.LoadDialogPanelSync(_mapUI_AssetBundleRerefence);
        UIAssistant.Instance.ShowDialog("MapUI", true);

        // When the previous state is this same state, the region load is treated as a transition.
        yield return LoadRegion(from == this);

        Messenger.Broadcast(SessionAssistantEvents.OnGoToMainMap);
		
		PlayMainMapMusic();

		yield return _coroutineOwner.StartCoroutine( WaitForDependencies() );
		_isLoadingMap = false;
		
		IsCurrentState = true;
		ControlAssistant.main.EnableUIInput();

		// Only when every level is completed does the map listen for a downloaded config, so the
		// update dialog is offered only then.
		if ( MonoService<RegionManager>.Instance.IsAllLevelsCompleted() )
		{
			Messenger.AddListener("ApiManager.OnPreparingConfigDownloaded", AddShowApplyUpdateOp );
		}
    }


	/// <summary>
	/// Wraps the update dialog in a flow operation and queues it through the add-operation event
	/// instead of starting it, so it waits its turn behind other map operations.
	/// </summary>
	void AddShowApplyUpdateOp()
	{
		CoroutineFlowOperation operation = new CoroutineFlowOperation( ShowApplyUpdateCoroutine(), _coroutineOwner );
		Messenger.Broadcast( "MessengerEvents.MainMapStateAddOperation", ( FlowOperationBase )operation );
	}


	IEnumerator ShowApplyUpdateCoroutine()
	{
		// Waits until no tween or animation runs or no dialog is open, then removes the config
		// listener so later downloads no longer queue this dialog.
		yield return new WaitWhile( () => { return UIAssistant.IsAnyTweenOrAnimations() && UIAssistant.Instance.CurrentDialog != null; } );
		Messenger.RemoveListener("ApiManager.OnPreparingConfigDownloaded",AddShowApplyUpdateOp );

		string key = "EOC_Update_Title"; string title;
		// When a localization term is missing, the key itself is shown as the text.
		if ( !I2.Loc.LocalizationManager.TryGetTermTranslation( key, out title ) )
		{
			title = key;
		}

		key = "EOC_Update_Desc"; string body;
		if ( !I2.Loc.LocalizationManager.TryGetTermTranslation( key, out body ) )
		{
			body = key;
		}
		StandardDialog.ShowDialog( title, body, false, "OK",
									() =>
									{
		                        		// Pressing OK requests a change to this same state, which
		                        		// this state allows through IsReenterAllowed.
		                        		GameFlowAssistant.RequestStateChange( this );
									} );
	}


	/// <summary>
	/// Always yields at least one frame, then keeps yielding while the map is loading.
	/// </summary>
	public static IEnumerator WaitWhileLoadingMap()
	{
		yield return null;
		while ( _isLoadingMap )
		{
			yield return null;
		}
	}


	private IEnumerator LoadRegion( bool isTransition )
	{
		
		yield return new WaitUntil( () => RegionManager.IsInit );

		// A negative cached display region means none is set, so it is first taken from the region
		// manager's current main map region.
		if ( ApiManager.Instance.UserData.CachedRegionIdForDisplay < 0 )
		{
			MonoSingleton<ApiManager>.Instance.UserData.CachedRegionIdForDisplay = MonoService<RegionManager>.Instance.GetCurrentRegionForMainMap(); 
		}
		
		// Failback when not set in UserData 
		if ( MonoSingleton<ApiManager>.Instance.UserData.CachedRegionIdForDisplay < 0 )
		{
			SharedCore.Core.KeyedCollectionGeneric<int, RegionManager.RegionDefinition> regionDefinitions = MonoService<RegionManager>.Instance.GetRegionDefinitions();
			// Regions are sorted by Id descending so the first entry is the highest region; the
			// player's level is capped at its LevelIdMax before the region is looked up. For
			// example, with a top LevelIdMax of 300 and current_level 350, the region of level 300
			// is used.
			List<RegionManager.RegionDefinition> regionDefinitionList = regionDefinitions.Select( ( RegionManager.RegionDefinition region ) => { return region; } ).OrderByDescending( ( RegionManager.RegionDefinition region ) => { return region.Id; } ).ToList();
			
			int maxLevelId = regionDefinitionList[0].LevelIdMax;
			int currentLevel = Mathf.Min( maxLevelId, MonoSingleton<ApiManager>.Instance.UserData.current_level );
			
			MonoSingleton<ApiManager>.Instance.UserData.CachedRegionIdForDisplay = MonoService<RegionManager>.Instance.GetRegionIdForLevel( currentLevel );
		}
		
		// Clamped so a cached id above MaxRegionId falls back to the highest region.
		MonoSingleton<ApiManager>.Instance.UserData.CachedRegionIdForDisplay = Mathf.Min( MonoSingleton<ApiManager>.Instance.UserData.CachedRegionIdForDisplay, MonoService<RegionManager>.Instance.MaxRegionId );
		
		// Check if we have the right region loaded
		// Unload everything and then show the current region
		if ( !MonoService<RegionManager>.Instance.IsRegionLoaded( MonoSingleton<ApiManager>.Instance.UserData.CachedRegionIdForDisplay ) )
		{
			MonoService<RegionManager>.Instance.UnloadCurrentRegion();
		}
		
		if ( !MonoService<RegionManager>.Instance.IsShowingRegion( MonoSingleton<ApiManager>.Instance.UserData.CachedRegionIdForDisplay ) )
		{
			MonoService<RegionManager>.Instance.ShowRegion( MonoSingleton<ApiManager>.Instance.UserData.CachedRegionIdForDisplay, true );
		}
		
		// On a non-transition entry the region-completed event fires only when the current region
		// is not yet loaded; on a transition the region-transition event fires instead.
		if ( !isTransition )
		{
			if (!MonoService<RegionManager>.Instance.IsCurrentRegionLoaded())
			{
				Messenger.Broadcast<bool>("MessengerEvents.MainMapStateOnRegionCompleted", _isFirstLoadToMap);
			}
        }
		else
		{
			Messenger.Broadcast( "MessengerEvents.MainMapStateOnRegionTransition" );
		}

		Messenger.Broadcast( "RegionManager.UpdateRegionUiEvent" );
        _isFirstLoadToMap = false;
	}


	/// <summary>
	/// Turns on the map sound group and off the gameplay group; the tales group is turned off only
	/// when the tales hub screen isn't showing.
	/// </summary>
	private void LoadAudioBanks()
	{
		AudioAssistant.main.AddAudioSFXgroup(AudioAssistant.AudioGroup.map);
		AudioAssistant.main.SubtractAudioSFXgroup(AudioAssistant.AudioGroup.gameplay);
		
		if (!TalesHubScreen.OnHubNow)
		{
			AudioAssistant.main.SubtractAudioSFXgroup(AudioAssistant.AudioGroup.tales);
		}
	}

	protected override IEnumerator ExitStateCoroutine(State to)
	{
		// The running operation is driven each frame here until UpdateOperation returns false, so
		// it completes before the rest of the queue is cancelled by the broadcast below.
		if ( _operator != null )
		{
			FlowOperationBase currentOperation = _operator.CurrentOperation;
			while ( currentOperation != null && currentOperation.UpdateOperation( Time.deltaTime ) )
			{
				yield return null;
			}
		}
		
		Messenger.Broadcast( "MessengerEvents.MainMapStateCancelFlowQueue" );
		yield return null;
		
		IsCurrentState = false;
	}

	protected override IEnumerator ReenterCoroutine()
	{
		// A config that waits (the end-of-content box's) is applied first, so that the region
		// picked below is one of its regions.
		ApiManager.CheckConfigUpdates();
		yield return new WaitUntil( () => RegionManager.IsInit );
		
		// When the displayable region isn't loaded, older regions are unloaded, this one loaded,
		// and its id saved as the cached display region so the enter's LoadRegion shows it.
		int curRegionId = MonoService<RegionManager>.Instance.GetCurrentDisplayableRegionForMainMap();
		if ( !MonoService<RegionManager>.Instance.IsRegionLoaded( curRegionId ) )
		{
			MonoService<RegionManager>.Instance.UnloadPreviousRegions();
			MonoService<RegionManager>.Instance.LoadRegion( curRegionId );		
			
			// Shared flag that the timeout coroutine checks after each wait; it is set once the
			// bundle has loaded, which stops further dialogs.
			SharedCore.ReferenceValue<bool> stopShowingTimeout = new SharedCore.ReferenceValue<bool>( false );
			_coroutineOwner.StartCoroutine( ShowTimeOutDialog( MonoService<RegionManager>.Instance.DownloadRetryTimeout, stopShowingTimeout ) );
			
			yield return MonoService<RegionManager>.Instance.WaitUntilRegionAssetBundleLoaded( curRegionId );
			stopShowingTimeout.Value = true;
			
			MonoService<RegionManager>.Instance.StartLoadingRequiredRegionAssetBundles();
			MonoSingleton<ApiManager>.Instance.UserData.CachedRegionIdForDisplay = curRegionId;
			MonoSingleton<ApiManager>.Instance.SaveLocal();
		}
		
		// Runs the normal enter inline with this state as the origin, so its LoadRegion treats the
		// entry as a transition.
		yield return EnterStateCoroutine( this );
	}
	
	/// <summary>
	/// Waits afterSeconds and, unless the flag is set, shows a localized download-failure dialog;
	/// closing it retries the region load and restarts this wait with the same flag, so the cycle
	/// repeats until the bundle has loaded.
	/// </summary>
	private IEnumerator ShowTimeOutDialog( int afterSeconds, SharedCore.ReferenceValue<bool> stopShowingTimeoutDialog  )
	{
		yield return new WaitForSeconds( afterSeconds );
		
		if ( stopShowingTimeoutDialog.Value )
		{
			yield break;
		}
		
		string key = "COMMON_OOPS"; string title;
		if ( !I2.Loc.LocalizationManager.TryGetTermTranslation( key, out title ) )
		{
			title = key;
		}

		key = "Download_Failure"; string body;
		if ( !I2.Loc.LocalizationManager.TryGetTermTranslation( key, out body ) )
		{
			body = key;
		}

		key = "Try_Again"; string buttonText;
		if ( !I2.Loc.LocalizationManager.TryGetTermTranslation( key, out buttonText ) )
		{
			buttonText = key;
		}
		StandardDialog.ShowDialog( title, body, false, buttonText,
			() => { OnTimeoutDialogClosed( afterSeconds, stopShowingTimeoutDialog ); } );
	}
	
	private void OnTimeoutDialogClosed( int afterSeconds, SharedCore.ReferenceValue<bool> stopShowingTimeoutDialog )
	{
		int curRegionId = MonoService<RegionManager>.Instance.GetCurrentDisplayableRegionForMainMap();
		MonoService<RegionManager>.Instance.LoadRegion( curRegionId );		
		_coroutineOwner.StartCoroutine( ShowTimeOutDialog( afterSeconds, stopShowingTimeoutDialog ) );	
	}
	
    protected override void OnAndroidBackButtonPressed()
    {
		// The back button acts only when no dialog is open, and DoAndroidBackButton also skips it
		// while a tutorial is showing.
		if ( UIAssistant.main.CurrentDialog == null )
		{
			DoAndroidBackButton();
		}
    }
	
	
	public static void DoAndroidBackButton()
	{
		if ( !TutorialHelper.IsShowingTutorial )
		{
			UIAssistant.main.ShowDialog( "QuitGameDialog" );
		}
	}
	
	
	/// <summary>
	/// Plays the main map music with a fade in.
	/// </summary>
	public static void PlayMainMapMusic()
	{
		Log.Message("MainMapState.cs PlayMusic('Menu')");
		AudioAssistant.main.PlayMusic("Menu");
		AudioAssistant.FadeMusicInOut( 1f, 1f );
	}
	

	public override bool IsReenterAllowed { get { return true; } }

    private IEnumerator WaitForDependencies()
    {
        // Polls every frame until the API, the app-update check, limited-time event parsing and
        // session tracking are ready; local events are then parsed again before waiting for
        // Facebook to initialize.
        while (!ApiManager.IsInit || ApiManager.IsShowingAppUpdate || !LimitedTimeEventAssistant.IsEventsParsed || !SessionsDaysPlanningTracking.IsInitialized )
        {
            yield return null;
        }

		LimitedTimeEventAssistant.UpdateParsingOfLocalEvents();

		while (!MonoService<FacebookAssistant>.Instance.Initialized)
		{
			
			yield return null;
		}
    }

    private void RequestStateChange()
    {
        GameFlowAssistant.RequestStateChange( this );
    }

    #region Flow Queue Operations 

    private void ScheduleDialogsForMapProgression()
    {
        // The sale surfacing step is queued first with its priority from RegionManager, followed
        // by the short pre-progression delay and then the longer dialog wait.
        CoroutineFlowOperation op = new CoroutineFlowOperation(SignalMapSufracePointAndWait(),
            RegionManager.GetFlowPriority(MapFlowPriorityType.MapSurfacingPointSale),
            "SignalMapSufracePointAndWait", MonoSingleton<CharmKing>.Instance);

        Messenger.Broadcast<FlowOperationBase>("MessengerEvents.MainMapStateAddOperation", op);

        CreateWaitBeforeMapProgressionOperation();
        CreateDialogWaitRoutine();
    }


    public IEnumerator SignalMapSufracePointAndWait()
    {
        if (MapSurfacingPointSignal == null)
        {
            Debug.LogError(" Map surfacing point signal class in not initialized");
            yield break;
        }

        // Sets the purchase surface point to the map-screen sale value before signalling and
        // waiting for the signal to finish.
        Messenger.Broadcast( InAppPurchaseEventMonitor.SetPurchaseSurfacePoint, ( int )PurchaseSurafacingPoint.SaleForMapScreen );
        yield return _coroutineOwner.StartCoroutine(MapSurfacingPointSignal.SignalAndWait());
    }


    public void CreateWaitBeforeMapProgressionOperation()
    {
        OperationInputLockAdapter delayAdapter = new OperationInputLockAdapter
           (new CoroutineFlowOperation(DelayBeforeDialogsRoutine( WaitBeforemapProgressionDelay ), -1, " CreateDialogWaitRoutine ", MonoSingleton<CharmKing>.Instance));
        Messenger.Broadcast<FlowOperationBase>("MessengerEvents.MainMapStateAddOperation", delayAdapter);
    }

    public void CreateDialogWaitRoutine()
    {
        OperationInputLockAdapter delayAdapter = new OperationInputLockAdapter
            (new CoroutineFlowOperation(DelayBeforeDialogsRoutine( WaitShowDialogs ), 999, " CreateDialogWaitRoutine wait for: " + WaitShowDialogs, MonoSingleton<CharmKing>.Instance ));
        Messenger.Broadcast<FlowOperationBase>("MessengerEvents.MainMapStateAddOperation", delayAdapter);
    }

    private IEnumerator DelayBeforeDialogsRoutine( float waitDelay )
    {
        // Counts down by frame time and yields after each step, so a positive delay lasts at least
        // one frame and zero or less ends at once; 0.3 seconds at 60 frames per second takes about
        // 18 frames.
        float time = waitDelay;
        while (time > 0f)
        {
            time -= Time.deltaTime;
            yield return null;
        }
    }

    #endregion Flow Queue Operations 

}
