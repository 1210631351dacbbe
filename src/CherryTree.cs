/*
 * Runs a daily harvest cycle whose data lives in ApiManager.Instance.CherryTreeState, with a view
 * state of Growing, Harvestable or Exhausted derived from the day's harvest count and the time
 * since the last claim. Start waits until ApiManager and TGApi are ready, resets the daily count
 * if the stored reset time has passed, then runs a once-a-second coroutine that repeats that
 * check. UpdateState picks the view state and, while growing, runs a per-second countdown that
 * turns the tree Harvestable at zero. UI code is notified through the static Action callbacks and
 * Messenger broadcasts. When map operations are scheduled after a main-path level completion, it
 * also queues a flying-cherry animation that grants a cherry reward.
 */
using UnityEngine;
using SharedCore;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Purchasing;
using SyleRex.TG;
using System.Linq;
using JALDATIX;


public class CherryTree : MonoSingleton<CherryTree>
{
    /// <summary>
    /// Set only at the end of Start, after the state has been updated, so it stays null until
    /// ApiManager and TGApi are ready.
    /// </summary>
    public static CherryTree instance;

    /// <summary>
    /// When true, OnHarvestedShowAdvDialog returns without showing the rewarded video dialog.
    /// </summary>
    public bool IsInTutorial;

    /// <summary>
    /// The callbacks start as empty lambdas, so invoking them works with no subscribers; being
    /// static, they are shared by every CherryTree.
    /// </summary>
    public static Action OnRefreshed = () => { };
    public static Action OnCherryGrow = () => { };
    public static Action OnCherryPick = () => { };
    /// <summary>
    /// Lets the rewarded video dialog open even when AdService reports the cherry_tree placement
    /// unavailable.
    /// </summary>
    public static bool IsForceEnableAds = false;

    public static string DialogName = "CherryTreeDialog";


	/// <summary>
	/// Messenger event names: the first is broadcast after a harvest, the second on each grow-timer
	/// tick and on a daily reset.
	/// </summary>
	public static string OnCherryHarvested = "OnCherryHarvested";
	public static string OnUpdateCherryTimer = "OnUpdateCherryTimer";
	public static string CherryRewardIdKey = "CherryTreeRewardedVideoReward";

    public readonly string TAG = "[CherryTree]";

	#region [ CherryFly settings ]
    public readonly RewardData CherryTreeDefaultReward = new RewardData(RewardType.cherry, 1);
	[Header("Timing")]
	public float DelayBetweenCherries = 0.7f;


	[SerializeField]
	[Sirenix.OdinInspector.Required("Operation used on the Map OPE's to shoot stars from stage button to the OPE buttons")]
	public AssetByGuidBundleReference CherryFlyOperation;

	private FlyingObjectOnSceneOperation _cherryMapFlyOperation;

    /// <summary>
    /// Compared with the names in flying-target messages; only a target with this exact name is
    /// stored in _cherryFlyTarget.
    /// </summary>
    public string FlyingTargetName = "Please assign flying target type, like cherry target.";

    /// <summary>
    /// Stays null until a matching flying-target message arrives; ScheduleCherryFlyOperation reads
    /// its position as the fly destination.
    /// </summary>
    private Transform _cherryFlyTarget = null;

    /// <summary>
    /// Added to the RegionManager priority of CherryFlyOperationPriority to order the fly operation
    /// among other map flow operations.
    /// </summary>
    public int CherryFlyOperationPriorityOffset = 0;

	public MapFlowPriorityType CherryFlyOperationPriority = MapFlowPriorityType.MapFXFlyOperations;

    /// <summary>
    /// Set by a main-path level completion and cleared by the next fly scheduling, so each such
    /// completion yields at most one fly.
    /// </summary>
    private bool _cherryScheduledForLastLevelComplete = false;
    #endregion

	/// <summary>
	/// Handle to the running grow countdown; StartToGrow stops any previous one, so at most one
	/// runs at a time.
	/// </summary>
	private Coroutine _growTimerCoroutine;

	public IEnumerator CherryTreeTimerRoutine;

	/// <summary>
	/// Reading this replaces a missing ApiManager state with a fresh one, marks the view
	/// Harvestable and fires OnRefreshed before returning it.
	/// </summary>
	private CherryTreeState _state
	{
		get
		{
			if (ApiManager.Instance.CherryTreeState == null)
			{
				ApiManager.Instance.CherryTreeState = new CherryTreeState();
				SetState(State.Harvestable);

                if (OnRefreshed != null) OnRefreshed.Invoke();
			}
			return ApiManager.Instance.CherryTreeState;
		}

		set { ApiManager.Instance.CherryTreeState = value; }
	}

	public State ViewState { get; private set; }
	public bool IsHarvestable { get { return ViewState == State.Harvestable; } }
	/// <summary>
	/// Compares the current level with the configured unlock level, inclusive: with an unlock level
	/// of 10, level 10 is already unlocked.
	/// </summary>
	public bool IsUnlocked
	{
		get
		{
            return ApiManager.Instance.CurrentLevel >= Config.Instance.cherryUnlockLevel;
		}
	}

	public int HarvestsToday { get { return _state != null ? _state.HarvestsToday : 0; } }
	public int HarvestPerDay
	{
		get
		{
			return Config.Instance.cherryMaxHarvestCount;
		}
	}
	public int GrowTimeInSeconds
	{
		get
		{
			return Config.Instance.cherryGrowTime;
		}
	}

	/// <summary>
	/// Seconds left until the next harvest; StartGrowTimer recomputes it every second.
	/// </summary>
	public int CurrentTimerToNextHarvest { get; private set; }

	public int UnlockLevel
	{
		get
		{
			return Config.Instance.cherryUnlockLevel;
		}
	}

    public int EventDurationInDays = 1;

	/// <summary>
	/// Resolves the fly operation from the asset reference and caches it; if the lookup yields
	/// null, the next call tries again.
	/// </summary>
	void InitOperation()
	{
		if (_cherryMapFlyOperation == null)
		{
			_cherryMapFlyOperation = OperationHelper.GetOperationComponent<FlyingObjectOnSceneOperation>(CherryFlyOperation);
		}
	}

	/// <summary>
	/// Local clock, used for the daily reset, while harvest timing uses TGTime.ReliableUtcNow
	/// offset by the state.
	/// </summary>
	private DateTime DateTimeNow
	{
		get
		{
			return System.DateTime.Now;
		}
	}

	/// <summary>
	/// True once the local time is past the stored next reset time; with a reset at midnight,
	/// 00:00:01 counts as outdated.
	/// </summary>
	public bool IsCherryTreeOutdated()
	{
		return ApiManager.Instance.NextCherryTreeResetTime < DateTimeNow;
	}

	#region Mono
	/// <summary>
	/// Both SceduleMapOperations and ScheduleCherryMapTutorialOperation listen to the same
	/// map-scheduling event, so one broadcast runs both. OnDestroy removes each listener with the
	/// same signature.
	/// </summary>
	protected void Awake()
	{
		Messenger.AddListener("MessengerEvents.MainMapStateSceduleMapOperations", SceduleMapOperations);
		Messenger.AddListener<string, Transform>("MessengerEvents.FlyingTargetAddFlyingTarget_string_transform", OnFlyingTargetAdded);
		Messenger.AddListener<bool>(CharmKing.OnNewLevelPassedEvent_Bool, OnNewLevelCompleted);
        Messenger.AddListener("MessengerEvents.MainMapStateSceduleMapOperations", ScheduleCherryMapTutorialOperation);
	}

	protected IEnumerator Start()
	{
        yield return new WaitUntil(() => ApiManager.HasInstance() && TGApi.IsInit);

        // The daily reset runs before the tutorial check and UpdateState so that the view state is
        // computed for the new day.
        if (IsCherryTreeOutdated())
        {
            SetLastCherryTreeResetTime(true);
            ResetDailyHarvestCount();
        }

        if (IsNeedToShowTutorial())
        {
            // ResetCherryTree moves the last claim back to 1970, so the time since the last claim
            // exceeds any grow time and the tree can be harvested.
            ResetCherryTree();
        }

		UpdateState();

        instance = this;

        Messenger.Broadcast("CheckCherryCallout");

        CherryTreeTimerRoutine = CherryTimer();
        StartCoroutine(CherryTreeTimerRoutine);
	}

	protected void OnDestroy()
	{
		Messenger.RemoveListener("MessengerEvents.MainMapStateSceduleMapOperations", SceduleMapOperations);
		Messenger.RemoveListener<string, Transform>("MessengerEvents.FlyingTargetAddFlyingTarget_string_transform", OnFlyingTargetAdded);
        Messenger.RemoveListener<bool>(CharmKing.OnNewLevelPassedEvent_Bool, OnNewLevelCompleted);
        Messenger.RemoveListener("MessengerEvents.MainMapStateSceduleMapOperations", ScheduleCherryMapTutorialOperation);
	}

    /// <summary>
    /// Losing focus while the tree is harvestable sets the app badge to 1; OnHarvested clears it.
    /// </summary>
    void OnApplicationFocus(bool focus)
    {
        if(!focus && ViewState == State.Harvestable)
            LocalNotificationManager.SetBadgeNumber(1);
    }
	#endregion


    #region  Map Tutorial
    /// <summary>
    /// Queues the map tutorial as a flow operation at CherryMapTutorial priority, only while the
    /// map tutorial has not been displayed.
    /// </summary>
    private void ScheduleCherryMapTutorialOperation()
    {
        Debug.LogFormat("<color=green> Challenge Tutorial ScheduleChallengeTutorialOperation() </color>");

        if (CherryTree.main && CherryTree.main.IsNeedToShowTutorialMap())
        {
            CoroutineFlowOperation operation = new CoroutineFlowOperation(CheckToShowMapTutorial(), RegionManager.GetFlowPriority(MapFlowPriorityType.CherryMapTutorial), RegionManager.Instance);
            Messenger.Broadcast<FlowOperationBase>("MessengerEvents.MainMapStateAddOperation", operation);
        }
    }

    /// <summary>
    /// The condition is checked again when the operation runs, not only when it is queued. The
    /// tutorial runs under the UITutorial object on CharmKing's coroutine runner and is skipped if
    /// that object is absent.
    /// </summary>
    public IEnumerator CheckToShowMapTutorial()
    {
        if (CherryTree.main && CherryTree.main.IsNeedToShowTutorialMap())
        {
            GameObject parent = GameObject.Find("UITutorial");
            if(parent != null)
            	yield return CharmKing.Instance.StartCoroutine(CherryTreeTutorialMap.Run(parent.transform));
        }

        yield return null;
    }
	#endregion 

	/// <summary>
	/// Cached and reused by CherryTimer on every iteration instead of allocating a new wait each
	/// second.
	/// </summary>
	private WaitForSeconds oneSecond = new WaitForSeconds(1);

	/// <summary>
	/// Runs for the component's lifetime and performs the daily reset within about a second of the
	/// reset time passing, as long as the feature is unlocked.
	/// </summary>
	private IEnumerator CherryTimer()
	{
		while(true)
		{
            if(IsUnlocked && IsCherryTreeOutdated())
            {
                SetLastCherryTreeResetTime(true);
                ResetDailyHarvestCount();
            }

			yield return oneSecond;
		}
	}

    private void OnFlyingTargetAdded(string targetName, Transform target)
    {
        if (targetName == FlyingTargetName)
            _cherryFlyTarget = target;
    }

	/// <summary>
	/// Print and PrintRed have empty bodies, so the calls to them in this class produce no output.
	/// </summary>
	public static void Print(string message)
	{
	}

	public static void PrintRed(string message)
	{
	}

    private void OnNewLevelCompleted(bool isMainPath)
    {
        if(isMainPath)
            _cherryScheduledForLastLevelComplete = true;
    }

    /// <summary>
    /// Called at 15:30, it stores that day's midnight as the last reset and the next day's midnight
    /// as the next reset. saveProfile writes the profile through SaveLocal.
    /// </summary>
    public void SetLastCherryTreeResetTime(bool saveProfile)
    {
        DateTime time = DateTimeNow;
        DateTime today = time.Date;
        ApiManager.Instance.LastCherryTreeResetTime = today;
		ApiManager.Instance.NextCherryTreeResetTime = today.AddDays(1).Date;
        if(saveProfile)
            ApiManager.Instance.SaveLocal(false, 0);
    }

	public void StartFTETutorial()
	{
		SetState(State.Harvestable);
	}

    public bool IsNeedToShowTutorial()
    {
		return IsUnlocked && ApiManager.main && !ApiManager.main.IsCherryModuleTutorialDisplayed;
    }

    public bool IsNeedToShowTutorialMap()
    {
		return IsUnlocked && ApiManager.main && !ApiManager.main.IsCherryModuleMapTutorialDisplayed;
    }

	public void OpenDialog()
	{
	}

	#region [private methods]

	private void SetState(State state)
	{
		ViewState = state;
	}

	/// <summary>
	/// The exhausted check comes first, so a tree at its daily limit stays Exhausted even after the
	/// grow time has passed. With a limit of 5, HarvestsToday 5 gives Exhausted. Otherwise more
	/// than GrowTimeInSeconds since the claim gives Harvestable, and anything else gives Growing,
	/// starts the countdown and schedules notifications. The return value compares the state object
	/// references read at the start and the end, not counts or view states.
	/// </summary>
	public bool UpdateState()
	{
		var prevState = _state;

		if (_state == null || _state.HarvestsToday >= HarvestPerDay)
		{
			SetState(State.Exhausted);
		}
		else if (TimeFromLastClaim().TotalSeconds > GrowTimeInSeconds)
		{
			SetState(State.Harvestable);
		}
		else
		{
			SetState(State.Growing);
			StartToGrow();
			if(LocalNotificationManager.IsInit)
				LocalNotificationManager.ScheduleClaimCherryNotifications();
			else
				StartCoroutine(WaitScheduleNotifications());
		}

        if (OnRefreshed != null) OnRefreshed.Invoke();
		return prevState == _state;
	}

	/// <summary>
	/// Polls every frame until LocalNotificationManager is initialised, then schedules the claim
	/// notifications once.
	/// </summary>
	IEnumerator WaitScheduleNotifications()
	{
		while(!LocalNotificationManager.IsInit)
			yield return null;
		
		LocalNotificationManager.ScheduleClaimCherryNotifications();
	}

	private void StartToGrow()
	{
		if (_growTimerCoroutine != null)
		{
			StopCoroutine(_growTimerCoroutine);
			_growTimerCoroutine = null;
		}

		_growTimerCoroutine = StartCoroutine(StartGrowTimer());
	}

	/// <summary>
	/// Clears the count, forces Harvestable, then lets UpdateState recompute, which can still give
	/// Growing if the last claim is recent. Listeners are notified afterwards, and the shop values
	/// and the ad capping for this feature are reset.
	/// </summary>
	public void ResetDailyHarvestCount()
	{
		if (_state != null)
		{
			_state.ResetDialyHarvestCount();
		}

		SetState(State.Harvestable);
		UpdateState();

        if (OnRefreshed != null) OnRefreshed.Invoke();
		Messenger.Broadcast("MessengerEvents.CherryTree.RefreshCherryTree");
		Messenger.Broadcast(OnUpdateCherryTimer);

		if(CherryShopModule.m != null)
			CherryShopModule.m.ResetAll();

		AdServiceHelper.ResetCherryTreeAdCaping();

		Print("ResetDailyHarvestCount");
	}

	public void ResetCherryTree()
	{
		_state.LastClaimTimeLocal = new DateTime(1970, 1, 1);
		ResetDailyHarvestCount();
	}

	/// <summary>
	/// Seconds until the next daily reset by the local clock, truncated toward zero; the result is
	/// negative once the reset time has passed.
	/// </summary>
	public int GetCherryTreeRemainingTime()
	{
		return (int)(ApiManager.Instance.NextCherryTreeResetTime - System.DateTime.Now).TotalSeconds;
	}

	/// <summary>
	/// The remaining time is recomputed from the clock each second rather than decremented. At zero
	/// the tree becomes Harvestable, the grow and refresh callbacks fire, and the callout is marked
	/// unseen before it is rechecked.
	/// </summary>
	private IEnumerator StartGrowTimer()
	{
		CurrentTimerToNextHarvest = GetNextHarvestTime();
		while (CurrentTimerToNextHarvest > 0)
		{
			yield return new WaitForSeconds(1f);

			CurrentTimerToNextHarvest = GetNextHarvestTime();

            ItemCounter.RefreshCherryTimer();
			Messenger.Broadcast(OnUpdateCherryTimer);
		}

		CurrentTimerToNextHarvest = 0;
		ItemCounter.RefreshCherryTimer();

		SetState(State.Harvestable);
        if (OnCherryGrow != null) OnCherryGrow.Invoke();
       	if (OnRefreshed != null) OnRefreshed.Invoke();

        SetSeenCallout(false);
        Messenger.Broadcast("CheckCherryCallout");

		_growTimerCoroutine = null;
	}

	/// <summary>
	/// The shop reward index is HarvestsToday minus one, so after the first harvest of the day
	/// RewardValues[0] is added to the balance. This expects HarvestsToday to already count this
	/// harvest and to be within the table. Analytics errors are logged and do not stop the reward.
	/// </summary>
	public void OnHarvested( IEnumerable<RewardData> rewards )
	{
        LocalNotificationManager.ClearBadgeNumber();

		UpdateState();

		try
		{
			AnalyticsAssistant.Instance.RegisterEventMonitor<CherryTreeEventMonitor>(CherryTreeEventMonitor.CherryTreeEventArgs.Create(_state.HarvestsToday, rewards));
		}
		catch (Exception e)
		{
			Debug.LogException(e);
		}

        //Add Shop Cherries
        int cherryIndex = _state.HarvestsToday;
        int rewardCherry = CherryShopModule.m.RewardValues[cherryIndex-1];
        ApiManager.Instance.CherryBalance += rewardCherry;
        Debug.LogFormat("<color=green> CherryShopModule awarded:" + rewardCherry + "  cherryIndex=" + cherryIndex + "</color>");

        ApiManager.Instance.SaveLocal(false, 0);

		Messenger.Broadcast(OnCherryHarvested);
	}

    public void SetSeenCallout(bool tf)
    {
        _state.SeenCallout = tf;
    }

    public bool GetSeenCallout()
    {
        return _state.SeenCallout;
    }

	/// <summary>
	/// Counts a harvest locally using the local clock, recomputes the view state and adds one to
	/// CherryBalance, with no server call.
	/// </summary>
	public void OnHarvestedDummy()
	{
		_state.HarvestsToday++;
		_state.LastClaimTimeLocal = System.DateTime.Now;
		UpdateState();
		ApiManager.Instance.CherryBalance++;
	}

    public static DateTime OverridedTimeValue = DateTime.Now;
    public static int OverridedCherryGrowTimeInSeconds = 120;
    /// <summary>
    /// When set, TimeFromLastClaim measures from OverridedTimeValue instead of the offset server
    /// time.
    /// </summary>
    public static bool IsOverridedTime = false;
    public static bool IsTickOverridedTime = false;
    public static bool OverrideCherryGrowTime = false;

	/// <summary>
	/// A claim at 10:00 read at 10:03 gives 3 minutes; with a grow time of 120 seconds, UpdateState
	/// then picks Harvestable.
	/// </summary>
	public TimeSpan TimeFromLastClaim()
	{
        DateTime serverTime = _state.GetTimeOffsetted(TGTime.ReliableUtcNow);
        if(IsOverridedTime)
            serverTime = OverridedTimeValue;
		TimeSpan timeDifference = serverTime - _state.LastClaimTimeLocal;

		PrintRed("TimeFromLastClaim " + timeDifference);

		return timeDifference;
	}

	/// <summary>
	/// At the daily limit, this returns midnight after the day of the last claim. Otherwise it
	/// returns the last claim plus the grow time: a claim at 14:20 with 3600 seconds gives 15:20.
	/// </summary>
	public DateTime NextHarvestDateTimeLocal()
	{
		// check if daily limit is relevant 
		if (_state.IsDiallyLimitReached())
		{
			return _state.LastClaimTimeLocal.AddDays(1).Date;
		}
		else
		{
			return _state.LastClaimTimeLocal.AddSeconds(GrowTimeInSeconds);
		}
	}

	/// <summary>
	/// Returns 0 if the offset server date is later than the claim date or if the grow time has
	/// already elapsed. Otherwise it returns the remaining seconds rounded up, capped by the time
	/// to the daily reset. A claim at 23:50 with 1800 seconds of grow time and the reset 600
	/// seconds away gives 600.
	/// </summary>
	private int TimeToNextClaim()
	{
        DateTime serverTime = _state.GetTimeOffsetted(TGTime.ReliableUtcNow);
		if (serverTime.Date > _state.LastClaimTimeLocal.Date)
			return 0;

		var nextHarvestTime = _state.LastClaimTimeLocal.AddSeconds(GrowTimeInSeconds);
		if (nextHarvestTime < serverTime)
			return 0;
		int timeFromNextHarvestTimeInSeconds = Mathf.CeilToInt((float)(nextHarvestTime - serverTime).TotalSeconds);
        int otherValue = GetCherryTreeRemainingTime();
        return Mathf.Min(otherValue, timeFromNextHarvestTimeInSeconds);
	}

	/// <summary>
	/// Exhausted counts down to the daily reset, Growing counts down to the next claim, and
	/// Harvestable gives 0.
	/// </summary>
	public int GetNextHarvestTime()
	{
		switch (ViewState)
		{
			case State.Exhausted:
                return GetCherryTreeRemainingTime();
			case State.Growing:
				return TimeToNextClaim();

			default:
				return 0;
		}
	}

	public void OnHarvestedShowAdvDialog()
	{
        if (IsInTutorial)
        {
            PrintRed("Can't show Ad as in tutorial");
            return;
        }

		if (AdService.Instance == null)
		{
			Debug.LogError("AdService.Instance == null");
			return;
		}
		else if(AdService.Instance.CanWatchRewardedVideoForPlacement(SharedCore.AdSource.cherry_tree, false) || IsForceEnableAds)
		{
            RewardedVideoWatchDialog.Show(false, true, SharedCore.AdSource.cherry_tree, OnAdvAccepted, CherryTreeAdReward);
		}
	}

    static public readonly RewardData CherryTreeAdReward = new RewardData
    {
        Type = RewardType.cherry,
        Amount = 1
    };


    /// <summary>
    /// Accepting reopens RewardedVideoWatchDialog with its first flag set to true and this method
    /// as the callback, so the next answer also comes back here. Declining opens
    /// RewardedVideoClaimDialog with the ad reward.
    /// </summary>
    private void OnAdvAccepted(bool accepted)
	{
		if (accepted)
		{
            RewardedVideoWatchDialog.Show(true, true, SharedCore.AdSource.cherry_tree, OnAdvAccepted, CherryTreeAdReward);
		}
		else
		{
            UIAssistant.main.ShowDialog("RewardedVideoClaimDialog", CherryTreeAdReward, null, true);
		}
	}

	/// <summary>
	/// Renews the state when it is missing or expired at the offset server time. The profile is
	/// saved only when the state was created or renewed, or when UpdateState returns true.
	/// </summary>
	public void ValidateCherryTreeState(DateTime serverTime)
	{
		bool shouldSaveState = false; // true in case something changes in cherry tree state

		bool shouldUpdateState = false; // true if actual state differ from view state
		DateTime timeUtcOffsetted = _state.GetTimeOffsetted(serverTime);

		if (_state == null)
		{
			PrintRed("Brand New event.");
			_state = new CherryTreeState(serverTime);
			shouldSaveState = true;
		}

		if (_state.IsExpired(timeUtcOffsetted))
		{
			PrintRed("Current event expired. Created New event");
			_state.SetNewState(serverTime);
			shouldSaveState = true;
		}

		shouldUpdateState = UpdateState();

		if (shouldUpdateState || shouldSaveState)
		{
			ApiManager.Instance.SaveLocal();
		}
	} 

	#endregion [private methods]

	#region Fly Cherry
	/// <summary>
	/// After scheduling the fly, if TalesManager reports the level as not unlocked, this queues a
	/// load of the current level at QuestDialog priority. The level number is captured when the
	/// operation is queued, not when it runs.
	/// </summary>
	private void SceduleMapOperations()
	{
		ScheduleCherryFlyOperation();
        var endLevel = ApiManager.Instance.CurrentLevel;

        bool argumentUnlockLevel = !TalesManager.Instance.IsLevelUnlocked();
        if (argumentUnlockLevel)
        {
            var questDialog = new ActionFlowOperation(() =>
            {
                Level.LoadAndStartMainMapLevel(endLevel, false);
            }, RegionManager.GetFlowPriority(MapFlowPriorityType.QuestDialog), "showLevelStartDialog");

            Messenger.Broadcast<FlowOperationBase>("MessengerEvents.MainMapStateAddOperation", questDialog);
        }
	}

    /// <summary>
    /// The flag is cleared before the operation is built, so one completion never schedules a
    /// second fly. The source falls back to this component's transform when the level button or its
    /// RegionLevelButtonUI component is missing.
    /// </summary>
    private void ScheduleCherryFlyOperation()
    {
        if (CherryTree.Instance == null)
        {
            Debug.LogError("Can't start cherry fly operation because CherryTree.Instance == null");
            return;
        }

		if (!CherryTree.Instance.IsUnlocked)
        {
            Debug.Log("SceduleCherryFlyOperation can't start cherry fly operation because cherry tree feature is not unlocked");
            return;
        }


		InitOperation();

        if (_cherryMapFlyOperation == null)
        {
            Debug.LogError("_cherryMapFlyOperation == null. Can't start cherry flying");
            return;
        }

        if(!_cherryScheduledForLastLevelComplete)
            return;

        _cherryScheduledForLastLevelComplete = false;

        Transform itemPositionTransform = this.transform; 
        GameObject levelButtonGameObject = RegionManager.Instance.CurrentLevelButton;
        if(levelButtonGameObject != null)
        {
            RegionLevelButtonUI levelButton = levelButtonGameObject.GetComponent<RegionLevelButtonUI>();
            if(levelButton != null)
            {
                itemPositionTransform = levelButton.RegionFXSourceRoot;
            }
            else
            {
                Debug.LogError("Can't get RegionLevelButtonUI component form level button");
            }
        }
        else
        {
            Debug.LogError("RegionManager.Instance.CurrentLevelButton == NULL");
        }

        Camera sourceCamera = CameraUIHelper.GetUIMapCamera();
		Camera destinationCamera = CameraUIHelper.GetUICamera();
		Camera renderCamera = CameraUIHelper.GetUICamera();
		Debug.Log("[ScheduleCherryFlyOperation] sourceCamera: " + sourceCamera.name + " destinationCamera: " + destinationCamera + " render camera " + renderCamera);
		
        // Flies one item from the level button to the registered target; the arrival callback
        // grants the reward.
        FlowOperationBase operation =
            _cherryMapFlyOperation.GetFlyOperationToPosition(
                itemPositionTransform.position,
                _cherryFlyTarget.position,
                sourceCamera,
                destinationCamera,
                renderCamera,
                null,
                (id) => GrantCherryForCherryFly(id),
                null,
                1,
                RegionManager.GetFlowPriority(CherryFlyOperationPriority) +
                CherryFlyOperationPriorityOffset,operationName: "Cherry Tree. Cherry Map Fly operation",coroutineOwner: CharmKing.Instance);

        Messenger.Broadcast<FlowOperationBase>("MessengerEvents.MainMapStateAddOperation", operation);
    }

    /// <summary>
    /// The id is ignored; every call grants CherryTreeDefaultReward and broadcasts the counter-hit
    /// event.
    /// </summary>
    private void GrantCherryForCherryFly(int cherryId = 1)
    {
        MonoService<RewardAssistant>.Instance.GrantReward(CherryTreeDefaultReward);
        Messenger.Broadcast("MessengerEvents.CherryTree.OnCherriesCounterHit");
    }
	#endregion Fly Cherry

	/// <summary>
	/// Passes the success, failure and no-internet callbacks straight through to the stored state's
	/// harvest request.
	/// </summary>
	public void HarvestCherry(Action onSucces,Action onFail,Action onNoInternet)
	{
			PrintRed("HarvestCherry 1");
        _state.HarvestCherry(onSucces, onFail, onNoInternet);
	}

	#region [types]
	public enum State
	{
		Growing,
		Harvestable,
		Exhausted
	}

	#endregion [types]
}
