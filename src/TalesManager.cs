/*
 * Runs the tales feature: saved progress for each tale, a scroll currency earned from passed
 * levels and spent on tale tasks, loading and unloading of chapter cutscenes from asset bundles,
 * and the map callouts and flying-scroll effects around them. Most entry points are Messenger
 * listeners registered in Awake and OnEnable, so other systems mostly drive it by broadcasting
 * event names rather than by calling methods. Progress lives in ApiManager.TalesData, reached as
 * VaultData, and is written with SaveLocal after each change. Chapter definitions arrive as
 * TaleChapterData assets and are indexed in _talesData by tale id, then chapter id. Remote config
 * under "features.tales." supplies enablement, unlock level, task costs and bundle locations. A
 * cutscene load waits for the spawned TalesCutsceneController to announce itself before the tasks
 * UI is loaded and the controller is shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AssetBundles;
using SyleRex.TG;
using SharedCore;
using Sirenix.OdinInspector;
using UnityEngine;
using Debug = UnityEngine.Debug;
using DownloadStatus = SyleRex.TG.Bundles.Downloader.DownloadStatus;
using GameActivity = SyleRex.TG.TGTraits.GameActivity;

/// <summary>
/// Registered through MonoService and reached elsewhere as
/// MonoService&lt;TalesManager&gt;.Instance. It implements IBuffable so that the instant scroll
/// multiplier buff can scale the per-level scroll reward through InstantBuffHandler.
/// </summary>
public class TalesManager : MonoService<TalesManager>, IBuffable
{
    /// <summary>
    /// Carries the clicked book's tale id as an int parameter; AwakeTalesHub routes it to
    /// OnTalesButtonBookClicked.
    /// </summary>
    public const string OnTalesHubBookClicked = "TalesManager.OnTalesHubBookClicked";
    public const string OnTaleBookStateUpdated = "TalesManager.OnTaleBookStateUpdated";
    public const string OnNonTaleScreenShown = "MainMenuTaleButton.OnNonTaleScreenShown";
    /// <summary>
    /// Parameterless message handled by OnBottomBarTalesHubButtonPressed, also subscribed in
    /// AwakeTalesHub.
    /// </summary>
    public const string BottomBarTalesHubClick = "MainMenuTaleButton.BottomBarTalesHubClick";
    public static bool IsNeedToAnimateHubReturn;

    /// <summary>
    /// Invoked by EnterSurfacingPoint; if it is left unassigned, that method logs an error and
    /// returns before broadcasting anything.
    /// </summary>
    [Space, Header("Signals"), Required("Please find and assign TaleSurfacingPointSignal instance.")]
    public StringScriptableObjectSignal TaleSurfacingPointSignal;

    /// <summary>
    /// Message names shared with other components. OnEnable and OnDisable read the static string
    /// fields at registration and removal time, so a listener is only removed if the field still
    /// holds the same value it had when the listener was added.
    /// </summary>
    public static class Events
    {
        public const string RequestTalesTutorialEvent = "TalesManager.RequestTalesTutorialEvent";
        public const string OnCurrentTaleFinished = "TalesManager.OnCurrentTaleFinished";
        public const string OnTaleWithIdFinished_IntParam = "TalesManager.OnTaleWithIdFinished_IntParam";
        public const string ChapterDataAvailableEvent = "TalesManager.ChapterDataAvailableEvent";
        public const string OnButtonCalloutStateChanged = "TalesManager.OnButtonCalloutStateChanged";
        public const string OnTalesDataAdded = "TalesManager.OnTalesDataAdded";
        public const string OnScrollGrantedForLevelCompletion = "TalesManager.OnScrollGrantedForLevelCompletion";
        public const string RoyalTournamentScrollGrantedEvent = "RoyalTournamentScrollGrantedEvent";

        public static string OnScrollsAmountChanged = "TalesManager.OnScrollsAmountChanged";
        public static string OnScrollStartFlying = "TalesManager.OnScrollStartFlying";
        public static string OnScrollFinishedFlying = "TalesManager.OnScrollFinishedFlying";

        public static string OnTaleSceneEntered = "TalesManager.OnTaleSceneEntered";
        public static string OnTaleSceneExit = "TalesManager.OnTaleSceneExit";
        public static string OnMapTutorialFinished = "TalesManager.OnMapTutorialFinished";
        public static string OnCurrentTaleTaskButtonClicked = "TalesManager.OnCurrentTaleTaskButtonClicked";
        public static string OnShowTasksUI = "TalesManager.OnShowTasksUI";
        public static string OnHideTasksUI = "TalesManager.OnHideTasksUI";
        public static string OnUpdateSceneUI = "TalesManager.OnUpdateSceneUI";
        public static string OnHideTalessUI = "TalesManager.OnHideTalessUI";
    }

    /// <summary>
    /// Saved tales state, reached through VaultData, which reads and writes ApiManager.TalesData.
    /// CurrentTaleId is -1 while no tale is chosen. TalesProgress is keyed by tale id and gains
    /// entries lazily through GetTaleProgress, so reading a tale's progress can add an entry for
    /// that tale.
    /// </summary>
    public class TalesVaultData
    {
        public bool IsMapTutorialDisplayed;
        public bool IsTalesTutorialDisplayed;
        public bool HasReachedTalesHub;
        /// <summary>
        /// The only field here with VaultDontSave. SetMapTutorialFinished sets it when the map
        /// tutorial is finished by skipping before it was ever marked displayed.
        /// </summary>
        [VaultDontSave]
        public bool WasMapTutorialLeveledOver;
        public int CurrentTaleId = -1;
        [VaultExpandDictionary]
        public Dictionary<int, ProgressData> TalesProgress = new Dictionary<int, ProgressData>();

        /// <summary>
        /// ChapterId and TaskId of -1 mark a tale that was never entered: TaleHasProgress counts
        /// any value above -1 as progress, and InitTaleData raises both to 0 on first entry.
        /// </summary>
        public class ProgressData
        {
            public bool TaleComplete;
            public bool IsActive;
            public bool IsSeen;
            public int ChapterId = -1;
            public int TaskId = -1;
        }
    }

    /// <summary>
    /// State of the map tales button callout. UpdateCalloutState raises INACTIVE, or SEEN for a
    /// different task, to ACTIVE once the current task is affordable. MarkTaskAsSeen turns an
    /// affordable task into SEEN. NEW is used when the current tale is complete but others remain,
    /// and INACTIVE whenever the task cannot be paid for.
    /// </summary>
    public enum MapNewIconState
    {
        INACTIVE = 0,
        ACTIVE = 1,
        SEEN = 2,
        NEW = 3,
    }

    [Space, Header("Tales Hub Time Setting")]
    public float ShowStayTunedAfterCompleteFlow = 2.7f;

    public float DelayBeforeUnlockBookCompleteFlow = 0.5f;
    public float DelayAfterUnlockBookCompleteFlow = 1.5f;

    public static bool IsInTalesHub;
    /// <summary>
    /// A one-entry list worth _scrollsPerLevelDefault (1) scrolls. ResetLevelRewardToDefault
    /// assigns this same list instance to CurrentLevelReward, so both names refer to one list
    /// object.
    /// </summary>
    private readonly List<RewardData> _defaultLevelReward = new List<RewardData>
    {
        new RewardData {Type = RewardType.scrolls, Amount = _scrollsPerLevelDefault}
    };

    /// <summary>
    /// Converted by RegionManager.GetFlowPriority when the fly operation is queued, which sets
    /// where it runs among other map flow operations.
    /// </summary>
    [Header("Operations")] public MapFlowPriorityType MainMapScrollFlyPriority = MapFlowPriorityType.MapFXFlyOperations;
    public MapFlowPriorityType RoyalTournamentScrollFlyPriority = MapFlowPriorityType.MapFXFlyOperations;
    /// <summary>
    /// OnAddFlyingTarget compares names broadcast with a transform against these two fields. A
    /// match stores the transform as the royal tournament fly target or the main-map fly source.
    /// </summary>
    public string RoyalTournamentFlyingScrollTargetName = "RoyalTournamentFlyingScrollTargetName";
    public string FlyingScrollSourceName = "FlyingScrollSourceName";
    /// <summary>
    /// Kept separate from ScrollFlyRestoreKey, so a royal tournament scroll scheduled for restore
    /// and a main-map scroll scheduled for restore do not overwrite each other in RewardAssistant.
    /// </summary>
    private const string _royalTournamentScrollRestoreKey = "RoyalTournament.ScheduledScroll";
    /// <summary>
    /// Computed at level start by OnLevelStarted and read only by CanDisplayBuff, so the scroll
    /// buff shows only for a level that could earn a scroll.
    /// </summary>
    private bool _eligibleForScrollAfterLevelCompletion;
    private FlyingObjectOnSceneOperation _mainMapScrollFlyingOperation;
    private FlyingObjectOnSceneOperation _rtScrollFlyingOperation;
    private Transform _royalTournamentFlyingScrollTarget;
    private Transform _flyingScrollSource;

    /// <summary>
    /// Maps a config path key (platform node name plus tale path, or tale:platform:binary for data
    /// bundles) to the loaded AssetBundle name. Filled by ReactToBundleTgLoaded and emptied by
    /// ReactToBundleTgUnloaded.
    /// </summary>
    private Dictionary<string, string> _tgLoadedBundles = new Dictionary<string, string>();

    /// <summary>
    /// Static flag set as a side effect of IsMapTutorialActive returning true. While it is set,
    /// OnBottomBarTalesHubButtonPressed keeps the current tale selection.
    /// </summary>
    public static bool MapTutorialThisLaunch;
    private int _targetsDelta;
    /// <summary>
    /// Gate for every scroll grant. It is set when a qualifying level is passed or royal tournament
    /// scrolls are granted, and cleared when a fly operation is queued or at level start.
    /// CanGrantScrollforActiveTale, CanGrantScrollOnNewLevelCompleted and CanDisplayBuff all
    /// require it.
    /// </summary>
    private bool _pendingScroll;
    public int ScrollsViewOffset;

    #region  tales main hub ui button

    /// <summary>
    /// Called from Awake rather than OnEnable, so these two listeners are not among the removals in
    /// OnDisable.
    /// </summary>
    protected void AwakeTalesHub()
    {
        Messenger.AddListener<int>(OnTalesHubBookClicked, OnTalesButtonBookClicked);
        Messenger.AddListener(BottomBarTalesHubClick, OnBottomBarTalesHubButtonPressed);
    }

    /// <summary>
    /// Acts only when the feature is on, the hub was reached and no cutscene is loaded. If unseen
    /// unlocked tales exist and the map tutorial did not run this launch, it clears the saved
    /// current tale id.
    /// </summary>
    public void OnBottomBarTalesHubButtonPressed()
    {
        if (FeatureEnabled && HasReachedHub() && !CurrentlyInCutscene)
        {
            int numAvailableTales = MonoService<TalesManager>.Instance.GetNumHubTalesUnseen();
            if (numAvailableTales > 0 && !MapTutorialThisLaunch)
            {
                // Saves only when the id actually changes, avoiding a local save on every
                // bottom-bar click.
                if (MonoSingleton<ApiManager>.Instance.TalesData.CurrentTaleId != -1)
                {
                    MonoSingleton<ApiManager>.Instance.TalesData.CurrentTaleId = -1;
                    MonoSingleton<ApiManager>.Instance.SaveLocal();
                }
            }
        }
    }

    /// <summary>
    /// True when clicking the tale's book should show the stay-tuned dialog instead of the tale:
    /// every tale is complete, the tale has no chapter data, or config has no download status for
    /// it and it is not baked into the app. An id of -1 never shows the dialog.
    /// </summary>
    public bool IsShowTalesStayTunedDialog(int taleId)
    {
        if (taleId == -1)
        {
            return false;
        }
        else
        {
            if (IsAllTalesCompleted())
            {
                return true;
            }
            else
            {
                TaleCommonData taleCommonData = GetTaleCommonData(taleId);
                if (taleCommonData == null)
                {
                    return true;
                }
                else
                {
                    bool isBundled = false;
                    // A null status together with isBundled false means there is neither a
                    // downloadable asset nor a baked copy.
                    TGBinaryStatus assetStatus = GetTaleAssetTgBinaryStatus(taleId, ref isBundled);
                    if (assetStatus == null && !isBundled)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// A hub book click. Negative ids are ignored, stay-tuned cases show that dialog, and completed
    /// tales do nothing. A tale still downloading or with unmet prerequisites opens
    /// TalePreviewPopup with its id; otherwise the tale is made current and the hub-to-tale
    /// sequence starts.
    /// </summary>
    public void OnTalesButtonBookClicked(int taleId)
    {
        if (taleId < 0f)
        {
            return;
        }

        if (IsShowTalesStayTunedDialog(taleId))
        {
            UIAssistant.Instance.ShowDialog("StayTunedDialog");
        }
        else
        {
            if (IsTaleCompleted(taleId))
            {
                return;
            }

            bool isBundled = false;
            TGBinaryStatus assetStatus = GetTaleAssetTgBinaryStatus(taleId, ref isBundled);
            // The dereference of assetStatus is reached only when it is non-null:
            // IsShowTalesStayTunedDialog already returned true for the null-and-not-bundled case,
            // and when isBundled is true the && short-circuits first.
            bool shouldLock = !isBundled
                && assetStatus.Status == DownloadStatus.DownloadInProgress;
            if (shouldLock || !IsTaleUnlockPreqsMet(taleId))
            {
                UIAssistant.main.ShowDialog("TalePreviewPopup", taleId);
            }
            else
            {
                // InitTaleData must run before the sequence, because the gameplay state it
                // requests loads whatever chapter _currentTalesData points at.
                InitTaleData(taleId);
                StartCoroutine(DoTaleHubToTaleSequence());
            }
        }
    }

    /// <summary>
    /// A tale is locked exactly when its unlock prerequisites are unmet. Id -1 counts as locked
    /// without a lookup, since GetTaleCommonData would otherwise resolve -1 to the current tale.
    /// </summary>
    public bool IsTaleLocked(int taleId)
    {
        if (taleId == -1)
        {
            return true;
        }

        if (IsTaleUnlockPreqsMet(taleId))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Only TalePreviewPopup's static record of a running download is consulted; config download
    /// status is not checked here.
    /// </summary>
    public bool IsTaleDownloading(int taleId)
    {
        if (TalePreviewPopup.CurrentlyDownloadingTale.HasValue && taleId == TalePreviewPopup.CurrentlyDownloadingTale.Value)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Enters the current tale behind the "LoadingTales" screen.
    /// </summary>
    public void LoadCurrentCutsceneWithLoadingScreen()
    {
        StartCoroutine(DoTaleHubToTaleSequence());
    }

    /// <summary>
    /// Blocks UI input while the LoadingTales dialog animates in, then broadcasts the gameplay
    /// request. This class handles that message itself in OnGoToTaleGameplayRequested by requesting
    /// TalesGameplayState. Input is re-enabled one frame later.
    /// </summary>
    private IEnumerator DoTaleHubToTaleSequence()
    {
        ControlAssistant.main.DisableUIInput();

        UIAssistant.Instance.ShowDialog("LoadingTales");
        yield return UIAssistant.WaitWhileAnyTweenOrAnimations(true);

        Messenger.Broadcast(MessengerEvents.TalesManager.OnGoToTaleGameplayRequested);
        yield return null;

        ControlAssistant.main.EnableUIInput();
    }

    /// <summary>
    /// Task 0 is the first task of a chapter; at that point both main menu bars are hidden without
    /// animation.
    /// </summary>
    private void CheckIfNeedToHideUI()
    {
        if (CurrentTaleProgress.TaskId == 0)
        {
            UIAssistant.Instance.HideDialog("MainMenuBottomBar", false, true);
            UIAssistant.Instance.HideDialog("MainMenuTopBar", false, true);
        }
    }

    /// <summary>
    /// Entry coroutine for tale gameplay. It records the tale as downloaded, clears any previous
    /// tale UI and cutscene, waits for that to finish, announces OnGoToTales, then loads the
    /// current chapter. UI input stays disabled from the start until the cutscene load returns.
    /// </summary>
    public IEnumerator EnterTale()
    {
        MarkTaleDownloaded(VaultData.CurrentTaleId);
        CheckIfNeedToHideUI();
        ControlAssistant.main.DisableUIInput();

        yield return null;
        yield return UIAssistant.WaitWhileAnyTweenOrAnimations(true);

        // The flag is flipped by the unload callback. That callback can run synchronously or after
        // a bundle unload, and the polling loop handles both.
        ObservableValue<bool> waitForTaleToUnload = new ObservableValue<bool>(true);
        UnloadAllTalesData(false, () => { waitForTaleToUnload.Value = false; });
        while (waitForTaleToUnload.Value)
        {
            yield return null;
        }

        yield return null;

        Messenger.Broadcast(SessionAssistantEvents.OnGoToTales);

        yield return LoadCurrentCutscene();
        ControlAssistant.main.EnableUIInput();
    }

    /// <summary>
    /// Ensures chapter data exists, using the fallback search of SetCurrentCutsceneData when the
    /// saved chapter cannot be set. It starts the loading coroutine only if none is running, so a
    /// second call during a load returns immediately instead of loading twice.
    /// </summary>
    private IEnumerator LoadCurrentCutscene()
    {
        if (logTales)
        {
            Log.Message("Tales: CurrentCutsceneLoadingCoroutine enter");
        }

        if (!_currentTalesData)
        {
            SetCurrentCutsceneData(true);
        }

        if (_loadingCoroutine == null)
        {
            _loadingCoroutine = StartCoroutine(CurrentCutsceneLoadingCoroutine(false));
            yield return _loadingCoroutine;
        }
    }

    public int GetCurrentTaleID()
    {
        return VaultData.CurrentTaleId;
    }

    /// <summary>
    /// Selects a tale and prepares its progress for playing. The first entry marks it active and
    /// seen, and negative chapter or task ids are raised to 0. The analytics context and
    /// _currentTalesData are then updated, and everything is saved.
    /// </summary>
    public void InitTaleData(int taleId)
    {
        VaultData.CurrentTaleId = taleId;
        if (!CurrentTaleProgress.IsActive)
        {
            CurrentTaleProgress.IsActive = true;
            CurrentTaleProgress.IsSeen = true;
            Debug.Log("Set current tale to active CurrentTaleProgress.IsActive set to active");
        }

        if (CurrentTaleProgress.ChapterId < 0)
        {
            CurrentTaleProgress.ChapterId = 0;
        }

        if (CurrentTaleProgress.TaskId < 0)
        {
            CurrentTaleProgress.TaskId = 0;
        }

        UpdateTalesContextData();

        SetCurrentCutsceneData();

        MonoSingleton<ApiManager>.Instance.SaveLocal();
    }
    #endregion

    #region ScrollRewards

    /// <summary>
    /// Base scrolls per passed level before any buff; also the original value reported to the buff
    /// system by TryGetOriginalBuffableValue.
    /// </summary>
    public static int ScrollsPerLevelDefault => _scrollsPerLevelDefault;

    /// <summary>
    /// The buffed per-level scroll count, rounded up. For example, a final buffed value of 1.5
    /// becomes 2, and with no buff the default of 1 is returned unchanged.
    /// </summary>
    public int ScrollsPerLevelModified
    {
        get
        {
            InstantBuffHandler.TryGetFinalBuffableValue(InstantBuffTypeName, out float scrollsPerLevel, _scrollsPerLevelDefault);
            return Mathf.CeilToInt(scrollsPerLevel);
        }
    }

    public List<RewardData> CurrentLevelReward { get; private set; }

    public bool IsTalesFeatureActive()
    {
        return FeatureEnabled && IsLevelUnlocked();
    }

    /// <summary>
    /// Strictly greater than UnlockLevel. With UnlockLevel 11, a CurrentLevel of 11 is not yet
    /// unlocked here but counts for HasReachedUnlockLevel and IsOneLevelBeforeUnlock, and 12 is
    /// unlocked.
    /// </summary>
    public bool IsLevelUnlocked()
    {
        return MonoSingleton<ApiManager>.Instance && MonoSingleton<ApiManager>.Instance.CurrentLevel > UnlockLevel;
    }

    public bool HasReachedUnlockLevel()
    {
        return MonoSingleton<ApiManager>.Instance && MonoSingleton<ApiManager>.Instance.CurrentLevel >= UnlockLevel;
    }

    public bool IsOneLevelBeforeUnlock()
    {
        return MonoSingleton<ApiManager>.Instance && MonoSingleton<ApiManager>.Instance.CurrentLevel == UnlockLevel;
    }

    /// <summary>
    /// &amp;&amp; binds tighter than ||, so callouts show either one level before unlock, or after
    /// unlock while the scroll balance is still 0. In both cases the feature must be enabled and
    /// neither tutorial may have been displayed.
    /// </summary>
    public bool CanShowPreUnlockCallouts()
    {
        return FeatureEnabled
					&& !VaultData.IsMapTutorialDisplayed
					&& !VaultData.IsTalesTutorialDisplayed
					&& (IsOneLevelBeforeUnlock()
											|| IsLevelUnlocked() && MonoSingleton<ApiManager>.Instance.ScrollBalance < 1);
    }

    public bool IsTaleActiveUnlockedAndNotCompleted()
    {
        return IsTalesFeatureActive() && !IsAllChaptersCompleted();
    }

    /// <summary>
    /// Returning true also sets the static MapTutorialThisLaunch, so merely asking the question
    /// records that the tutorial is due in this launch.
    /// </summary>
    public bool IsMapTutorialActive()
    {
        bool result = IsTalesFeatureActive() && !VaultData.IsMapTutorialDisplayed;
        if (result)
        {
            MapTutorialThisLaunch = true;
        }
        return result;
    }

    /// <summary>
    /// Uses HasReachedUnlockLevel (&gt;=), so the level equal to UnlockLevel can already earn a
    /// scroll, and it requires a pending scroll.
    /// </summary>
    public bool CanGrantScrollOnNewLevelCompleted()
    {
        return FeatureEnabled && HasReachedUnlockLevel() && CanGrantScrollforActiveTale && _pendingScroll;
    }

    public bool CanGrantScrollOnNewLevelCompleted(bool isMainPath)
    {
        return isMainPath && CanGrantScrollOnNewLevelCompleted();
    }

    /// <summary>
    /// With no active tale left (all chapters complete), scrolls are granted only if config key
    /// awardScrollsIfNoActiveTale is true.
    /// </summary>
    public bool CanGrantScrollforActiveTale
    {
        get
        {
            return _pendingScroll && (GetAwardScrollsIfNoActiveTale || !IsAllChaptersCompleted());
        }
    }

    /// <summary>
    /// Used at level start to decide whether this level could earn a scroll: the player is on their
    /// highest main-map level and main-path scroll granting is open.
    /// </summary>
    public bool PlayingMaxLevelEligibleForScroll()
    {
        return SessionAssistant.IsUserPlayingCurrentMaxLevel()
				&& Level.CurrentProgressionType == ProgressionType.MainMap
				&& MonoService<TalesManager>.Instance.CanGrantScrollOnNewLevelCompleted(true);
    }

    public bool PlayingRoyalTournamentLevelEligibleForScroll()
    {
        return Level.CurrentProgressionType == ProgressionType.RoyalTournament
				&& MonoService<TalesManager>.Instance.CanGrantRoyalTournamentScroll;
    }

    private void ResetLevelRewardToDefault()
    {
        CurrentLevelReward = _defaultLevelReward;
    }

    /// <summary>
    /// Only royal tournament passes are handled here; main-map passes arrive through
    /// OnNewLevelCompletedForMainMap with an isMainPath flag.
    /// </summary>
    private void OnNewLevelCompletedForProgression(ProgressionType progressionType)
    {
        if (progressionType == ProgressionType.RoyalTournament)
        {
            _pendingScroll = true;
            if (CanGrantScrollOnNewLevelCompleted())
            {
                OnNewLevelCompleted();
            }
        }
    }

    /// <summary>
    /// Only main-path passes set the pending flag; a side-path pass leaves it unchanged and fails
    /// the isMainPath check.
    /// </summary>
    private void OnNewLevelCompletedForMainMap(bool isMainPath)
    {
        if (isMainPath)
        {
            _pendingScroll = true;
        }
        if (CanGrantScrollOnNewLevelCompleted(isMainPath))
        {
            OnNewLevelCompleted();
        }
    }
    
    /// <summary>
    /// Resets the reward to the unbuffed default and schedules it for restore under
    /// ScrollFlyRestoreKey. The scroll is granted later, when the fly operation delivers it or when
    /// the scheduled restore runs.
    /// </summary>
    private void OnNewLevelCompleted()
    {
        _pendingScroll = true;

        ResetLevelRewardToDefault();
        ResetScrollBuffedValues();
        MonoService<RewardAssistant>.Instance.OverwriteScheduledRewardsRestore(CurrentLevelReward,  ScrollFlyRestoreKey);
    }

    /// <summary>
    /// The pending flag is raised only for the duration of the eligibility checks, because both
    /// checks require it. It is then cleared, so a scroll from this level can be granted only after
    /// a later level-passed event sets it again.
    /// </summary>
    private void OnLevelStarted()
    {
        _pendingScroll = true;
        _eligibleForScrollAfterLevelCompletion = PlayingMaxLevelEligibleForScroll() || PlayingRoyalTournamentLevelEligibleForScroll();
        _pendingScroll = false;
    }

    /// <summary>
    /// Removes the scheduled restore entry before granting, so the same scroll is not granted again
    /// by the restore.
    /// </summary>
    private void GrantSingleScrollReward(string scheduledRewardKey = ScrollFlyRestoreKey)
    {
        MonoService<RewardAssistant>.Instance.UnscheduleRewardRestore(scheduledRewardKey);
        MonoService<RewardAssistant>.Instance.GrantReward(CurrentLevelReward, true);
        Messenger.Broadcast("TalesManager.OnScrollGrantedForLevelCompletion");
    }
    
    public bool IsMapTutorialFinished()
    {
        if (VaultData.IsMapTutorialDisplayed)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// The hub counts as reached either from the saved flag or because any tale was already seen or
    /// completed.
    /// </summary>
    public bool HasReachedHub() { return VaultData.HasReachedTalesHub || IsAnyTaleSeenOrCompleted; }
    /// <summary>
    /// Writes the flag every call but saves only when the value changed.
    /// </summary>
    public void SetHasReachedTalesHub(bool set = true)
    {
        bool needToSave = false;
        if (set != VaultData.HasReachedTalesHub)
        {
            needToSave = true;
        }

        VaultData.HasReachedTalesHub = set;
        if (needToSave)
        {
            MonoSingleton<ApiManager>.Instance.SaveLocal();
        }
    }

    /// <summary>
    /// Saves when the tutorial flag changes, or when a skip sets WasMapTutorialLeveledOver for the
    /// first time.
    /// </summary>
    public void SetMapTutorialFinished(bool wasSkipped = false)
    {
        bool needSave = false;
        if (wasSkipped && !VaultData.IsMapTutorialDisplayed) {
            needSave = !VaultData.WasMapTutorialLeveledOver;
            VaultData.WasMapTutorialLeveledOver = true;
        }

        needSave = needSave || !VaultData.IsMapTutorialDisplayed;
        VaultData.IsMapTutorialDisplayed = true;

        if (needSave)
        {
            MonoSingleton<ApiManager>.Instance.SaveLocal();
        }
    }

    /// <summary>
    /// Returns -1 when tales data, current chapter data or its tale entry is missing; otherwise the
    /// number of chapter entries stored for the current tale.
    /// </summary>
    public int GetChapterInTaleCount()
    {
        if (_talesData != null && _currentTalesData && _currentTalesData.TaleCommonData && _talesData.ContainsKey(_currentTalesData.TaleCommonData.TaleOctopusIdentifier))
        {
            NiceDictionary<int, TaleChapterData> chapters = _talesData[_currentTalesData.TaleCommonData.TaleOctopusIdentifier];
            return chapters.Count;
        }

        return -1;
    }

    /// <summary>
    /// Total scroll cost of every chapter entry of the current tale that shares the current
    /// ChapterName, so several chapter assets with one name count as one chapter. Needs
    /// _currentTalesData set.
    /// </summary>
    public int HowManyScrollNeedToCompleteAllChapter()
    {
        int sum = 0;
        foreach (KeyValuePair<int, TaleChapterData> chapter in _talesData[_currentTalesData.TaleCommonData.TaleOctopusIdentifier].Where(datum => datum.Value.ChapterName == _currentTalesData.ChapterName))
        {
            sum += ScrollsToCompleteScene(chapter.Value);
        }

        return sum;
    }

    /// <summary>
    /// Sums GetTaskCost for each sequence not flagged HideInInspector; hidden sequences cost
    /// nothing toward progress.
    /// </summary>
    public int ScrollsToCompleteScene(TaleChapterData data)
    {
        var sum = 0;
        for (var i = 0; i < data.Sequences.Length; i++)
        {
            if (!data.Sequences[i].HideInInspector)
            {
                sum += data.GetTaskCost(data.Sequences[i].SequenceSelector);
            }
        }

        return sum;
    }

    /// <summary>
    /// Scrolls already spent in the current named chapter. It first adds the full cost of each
    /// same-named entry enumerated before the current chapter id. It then adds the costs of visible
    /// sequences whose array index is below the current TaskId.
    /// </summary>
    public int ScrollsSpend()
    {
        int sum = 0;

        var scenes = new TaleChapterData.ChapterEnumerable(_talesData[_currentTalesData.TaleCommonData.TaleOctopusIdentifier].Where(ch => ch.Value.ChapterName == _currentTalesData.ChapterName).Select(sc => sc.Value));

        foreach (TaleChapterData scene in scenes)
        {
            if (scene.ChapterOctopusIdentifier == _currentTalesData.ChapterOctopusIdentifier)
            {
                break;
            }
            else
            {
                for (int i = 0; i < scene.Sequences.Length; i++)
                {
                    if (!scene.Sequences[i].HideInInspector)
                    {
                        sum += scene.GetTaskCost(scene.Sequences[i].SequenceSelector);
                    }
                }
            }
        }

        // The bound compares array index with TaskId, not SequenceSelector. With TaskId 2,
        // sequences at indexes 0 and 1 are counted.
        for (int i = 0; i < _currentTalesData.Sequences.Length && i < CurrentTaleProgress.TaskId; i++)
        {
            if (!_currentTalesData.Sequences[i].HideInInspector)
            {
                sum += _currentTalesData.GetTaskCost(_currentTalesData.Sequences[i].SequenceSelector);
            }
        }

        return sum;
    }

    /// <summary>
    /// Fraction of the named chapter paid for, from 0 to 1. For example, 4 spent of 10 needed gives
    /// 0.4. It returns 1 during a chapter transition and 0 when the chapter costs nothing, which
    /// avoids dividing by zero.
    /// </summary>
    public float GetChapterProgression()
    {
        if (IsTransitionToNextChapter)
        {
            return 1;
        }

        var denom = HowManyScrollNeedToCompleteAllChapter();
        if (denom == 0)
        {
            return 0;
        }
        var numerator = ScrollsSpend();

        return numerator / (float) denom;
    }

    public int GetCurrentTaskId()
    {
        return CurrentTaleProgress.TaskId;
    }

    public string GetCurrentChapterName()
    {
        if(_currentTalesData)
        {
            return _currentTalesData.ChapterName;
        }

        return string.Empty;
    }

    public int AmmountOfTasks()
    {
        return _currentTalesData.Sequences.Length;
    }

    /// <summary>
    /// Counts sequences in the same SequenceGroup as the sequence whose selector equals the current
    /// task id.
    /// </summary>
    public int GetTasksAmountInGroup()
    {
        TaleChapterData.SequenceData currentTask = _currentTalesData.Sequences.FirstOrDefault(seq => seq.SequenceSelector == GetCurrentTaskId());

        return _currentTalesData.Sequences.Count(seq => seq.SequenceGroup == currentTask.SequenceGroup);
    }

    public TaleChapterData.SequenceData GetCurrentTaskData()
    {
        return GetTaskData(GetCurrentTaskId());
    }

    public TaleChapterData.SequenceData GetNextTaskData()
    {
        return GetTaskData(GetCurrentTaskId() + 1);
    }

    /// <summary>
    /// Looks a task up by SequenceSelector value, not by array index, and returns null when no
    /// chapter data is loaded or no selector matches.
    /// </summary>
    public TaleChapterData.SequenceData GetTaskData(int id)
    {
        if(_currentTalesData == null)
        {
            return null;
        }
        
        return _currentTalesData.Sequences.FirstOrDefault(seq => seq.SequenceSelector == id);
    }

    /// <summary>
    /// Returns an empty list, after logging, when there is no current task; otherwise the task's
    /// group sorted by selector.
    /// </summary>
    public List<TaleChapterData.SequenceData> GetCurrentTaskGroup()
    {
        TaleChapterData.SequenceData currentTask = GetCurrentTaskData();
        if (currentTask == null)
        {
            Debug.LogError("Empty task");
            return new List<TaleChapterData.SequenceData>();
        }

        return _currentTalesData.Sequences.Where(seq => seq.SequenceGroup == currentTask.SequenceGroup).OrderBy(seq => seq.SequenceSelector).ToList();
    }

    /// <summary>
    /// Listener for SequenceAutoProgress with (group, task). The task id advances by the given
    /// amount but never drops below 1: for example, TaskId 0 with task 0 becomes 1. The loaded
    /// controller's selector is then synced to the new id.
    /// </summary>
    public void IncreaseProgression(int group, int task)
    {
        if (VaultData != null)
        {
            CurrentTaleProgress.TaskId = Mathf.Max(1, CurrentTaleProgress.TaskId + task);

            SetTaleSeen(_cachedTaleId);

            if (_currentTalesCutsceneController)
            {
                _currentTalesCutsceneController.SequenceSelector = CurrentTaleProgress.TaskId;
            }
        }
    }

    /// <summary>
    /// Only the current tale can be queried: any id of 0 or more throws NotSupportedException. No
    /// tales data counts as complete.
    /// </summary>
    public bool IsAllChaptersCompleted(int taleId = -1)
    {
        if (taleId > -1)
        {
            Log.Error("Tracking progress of arbitrary tales not supported yet.");
            throw new NotSupportedException("Tracking progress of arbitrary tales not supported yet.");
        }

        if(!_talesData.Any())
        {
            return true;
        }

        if (taleId < 0)
        {
            taleId = VaultData.CurrentTaleId;
        }

        // With no current tale, the highest known tale id is used.
        if (taleId < 0)
        {
            taleId = _talesData.Max(k => k.Key);
        }

        if (VaultData.CurrentTaleId == taleId && CurrentTaleProgress.TaleComplete)
        {
            return true;
        }

        if (!_talesData.ContainsKey(taleId))
        {
            return true;
        }

        // Past the last chapter id counts as complete. On the last chapter, it is complete once
        // TaskId exceeds the last sequence's selector. For example, with last selector 5, TaskId 6
        // is complete and 5 is not.
        int maxChapterId = _talesData[taleId].Max(k => k.Key);
        if (CurrentTaleProgress.ChapterId > maxChapterId)
        {
            return true;
        }

        var isCurrentChapterOfTheMaxId = maxChapterId == CurrentTaleProgress.ChapterId;
        var isLastDataTaskId = isCurrentChapterOfTheMaxId && _talesData[taleId][CurrentTaleProgress.ChapterId].Sequences.LastOrDefault().SequenceSelector < CurrentTaleProgress.TaskId;

        return isCurrentChapterOfTheMaxId && isLastDataTaskId;
    }

    #endregion

    #region Royal Tournament

    /// <summary>
    /// Daily cap check. A royal tournament scroll can be granted if the last scroll was added on an
    /// earlier calendar day, or fewer than MaximumRoyalTournamentScrollsPerDay (20 by default) were
    /// granted today. The feature must also be active with a pending scroll.
    /// </summary>
    public bool CanGrantRoyalTournamentScroll
    {
        get
        {
            return IsTalesFeatureActive() && CanGrantScrollforActiveTale &&
					(DateTime.Now.Date > MonoSingleton<ApiManager>.Instance.LastScrollAddedTimeStamp.Date ||
						MonoSingleton<ApiManager>.Instance.RoyalTournamentScrollsGrantedToday < MaximumRoyalTournamentScrollsPerDay);
        }
    }

    /// <summary>
    /// Handler for the royal tournament scheduling message; only starts the fly when a scroll may
    /// be granted.
    /// </summary>
    private void ScheduleRoyalTournamentOperations()
    {
        if (CanGrantRoyalTournamentScroll)
        {
            TrySendRoyalTournamentScroll();
        }
        else
        {
            Debug.Log($"[ScheduleRoyalTournamentOperations] Can't schedule royal tournament scroll fly operation");
        }
    }

    /// <summary>
    /// Counts the scroll toward today's cap, updates the UI count by message, and schedules the
    /// reward for restore under the royal tournament key. It then sets the pending flag that
    /// TrySendRoyalTournamentScroll requires. Because the cap check includes
    /// CanGrantScrollforActiveTale, it only does anything when a scroll is already pending.
    /// </summary>
    public void GrantRoyalTournamentScrolls()
    {
        if (CanGrantRoyalTournamentScroll)
        {
            MonoSingleton<ApiManager>.Instance.IncrementRoyalTournamentScrollsGrantedToday(ScrollsPerLevelDefault);
            //granting single scroll to UI count
            Messenger.Broadcast("RoyalTournamentScrollGrantedEvent", ScrollsPerLevelDefault);
            //for pending claim
            MonoService<RewardAssistant>.Instance.OverwriteScheduledRewardsRestore(CurrentLevelReward, _royalTournamentScrollRestoreKey);
            _pendingScroll = true;
        }
    }

    /// <summary>
    /// Resolved once from RegionManager and reused; a null result makes
    /// TrySendRoyalTournamentScroll log and stop.
    /// </summary>
    private void InitRtFlyingOperation()
    {
        if (_rtScrollFlyingOperation == null)
        {
            _rtScrollFlyingOperation = OperationHelper.GetOperationComponent<FlyingObjectOnSceneOperation>(MonoService<RegionManager>.Instance.RoyalTournamentScrollFlyingOperation);
        }
    }

    private void InitMainMapFlyingOperation()
    {
        if (_mainMapScrollFlyingOperation == null)
        {
            _mainMapScrollFlyingOperation = OperationHelper.GetOperationComponent<FlyingObjectOnSceneOperation>(MonoService<RegionManager>.Instance.DefaultScrollFlyingOperation);
        }
    }

    /// <summary>
    /// Other targets are ignored; a later registration under the same name replaces the stored
    /// transform.
    /// </summary>
    private void OnAddFlyingTarget(string targetName, Transform targetTransform)
    {
        if (targetName == RoyalTournamentFlyingScrollTargetName)
        {
            _royalTournamentFlyingScrollTarget = targetTransform;
        }
        else if (targetName == FlyingScrollSourceName)
        {
            _flyingScrollSource = targetTransform;
        }
    }

    /// <summary>
    /// Consumes the pending flag and queues a scroll fly from the current royal tournament stage
    /// button to the registered target. The reward is granted when the scroll is delivered. Scrolls
    /// added by a buff beyond the default are granted at once without flying.
    /// </summary>
    public void TrySendRoyalTournamentScroll()
    {
        if (_pendingScroll)
        {
            _pendingScroll = false;
            Transform flyingScrollSource = null;
            // The source falls back from the stage button's FXRoot, to the button's own transform,
            // to null when there is no current level button.
            if (MonoService<RegionManager>.Instance && MonoService<RegionManager>.Instance.CurrentLevelButton)
            {
                RoyalTournamentStageButton stageButtonComponent =
                    MonoService<RegionManager>.Instance.CurrentLevelButton.GetComponent<RoyalTournamentStageButton>();
                if (stageButtonComponent != null)
                {
                    flyingScrollSource = stageButtonComponent.FXRoot;
                }
                else
                {
                    flyingScrollSource = MonoService<RegionManager>.Instance.CurrentLevelButton.transform;
                }
            }

            // Falls back to the main tales button when no royal tournament target was registered
            // through OnAddFlyingTarget.
            Transform flyingScrollTarget = _royalTournamentFlyingScrollTarget;
            if (flyingScrollTarget == null)
            {
                flyingScrollTarget = TalesButton;
                Debug.LogError("Can't find RT scroll flying target, so using tales button as the fallback");
            }

            // Cleared again by onFlyFinished, which also broadcasts a scroll amount refresh.
            IsScrollFlying = true;
            Action onFlyFinished = () =>
            {
                IsScrollFlying = false;
                Messenger.Broadcast(Events.OnScrollsAmountChanged);
            };
            InitRtFlyingOperation();
            if (_rtScrollFlyingOperation == null)
            {
                Debug.LogError($"Can't create RoyalTournament scroll flying operation because _rtScrollFlyingOperation == null");
                return;
            }

            Camera mapUICamera = CameraUIHelper.GetMapCamera();
            Camera uiCamera = CameraUIHelper.GetUICamera();
            Camera flyingCamera = CameraUIHelper.GetUICamera();
            // On delivery, OnSingleScrollDelivered grants CurrentLevelReward under the royal
            // tournament restore key.
            FlowOperationBase flyOperation = _rtScrollFlyingOperation.GetFlyOperationToTransform(flyingScrollSource,
                flyingScrollTarget,
                mapUICamera,
                uiCamera,
                flyingCamera, null,
                (id) => { OnSingleScrollDelivered(id, CurrentLevelReward, _royalTournamentScrollRestoreKey); },
                onFlyFinished,
                ScrollsPerLevelDefault,
                RegionManager.GetFlowPriority(RoyalTournamentScrollFlyPriority),
                "RT_TalesScrollFlyOperation",
                MonoSingleton<CharmKing>.Instance,
                true,
                0f);

            // The operation is wrapped in OperationInputLockAdapter and handed to the royal
            // tournament flow by message rather than run directly.
            OperationInputLockAdapter operationInputLockAdapter = new OperationInputLockAdapter(flyOperation);
            Messenger.Broadcast("MessengerEvents.RoyalTournamentAddOperation", (FlowOperationBase) operationInputLockAdapter);

            // For example, a buffed count of 2 against the default 1 grants 1 extra scroll at once
            // under ScrollFlyRestoreKey; without a buff the difference is 0 and nothing is
            // granted.
            int extraScrolls = ScrollsPerLevelModified - ScrollsPerLevelDefault;
            if (extraScrolls > 0)
            {
                GrantSingleScrollReward(new List<RewardData>()
                {
                    new RewardData() {Type = RewardType.scrolls, Amount = extraScrolls}
                }, ScrollFlyRestoreKey);
            }
        }

        // Clears the pending flag on every path, including when nothing was pending.
        _pendingScroll = false;
    }

    /// <summary>
    /// Grants only when there is a non-empty reward and a non-empty restore key, but always
    /// broadcasts the amount-changed and finished-flying events so counters update.
    /// </summary>
    private void OnSingleScrollDelivered(int id, List<RewardData> reward, string storedRewardKey)
    {
        if (reward != null && reward.Any() && !string.IsNullOrEmpty(storedRewardKey))
        {
            GrantSingleScrollReward(reward, storedRewardKey);
        }

        //update scrollsQty
        Messenger.Broadcast(Events.OnScrollsAmountChanged);
        Messenger.Broadcast(Events.OnScrollFinishedFlying);
    }

    /// <summary>
    /// Overload with an explicit reward list; like the other overload, it removes the scheduled
    /// restore for the key first, so the reward is not granted twice.
    /// </summary>
    private void GrantSingleScrollReward(List<RewardData> rewardForSingleScrollIcon, string scheduledRewardKey)
    {
        MonoService<RewardAssistant>.Instance.UnscheduleRewardRestore(scheduledRewardKey);
        MonoService<RewardAssistant>.Instance.GrantReward(rewardForSingleScrollIcon, true);
        Messenger.Broadcast("TalesManager.OnScrollGrantedForLevelCompletion");
    }
    #endregion

    #region Tale State Reporting

    /// <summary>
    /// True when every known tale is complete, and also when there are no tales at all; false,
    /// after logging, when the id list is null.
    /// </summary>
    public bool IsAllTalesCompleted()
    {
        if (TalesDataIdList == null)
        {
            Debug.LogError("TalesDataIdList == null");
            return false;
        }

        foreach (int taleId in TalesDataIdList)
        {
            if (!IsTaleCompleted(taleId))
            {
                return false;
            }
        }
        return true;
    }

    public bool IsAllTalesSeen()
    {
        if (TalesDataIdList == null)
        {
            Debug.LogError("TalesDataIdList == null");
            return false;
        }

        foreach (int taleId in TalesDataIdList)
        {
            if (!IsTaleSeen(taleId))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Counts tales that are unlocked but not yet complete.
    /// </summary>
    public int GetNumWatchableTales()
    {
        if (TalesDataIdList == null)
        {
            Debug.LogError("() GetNumActiveTalesTalesDataIdList == null");
            return 0;
        }

        int numActive = 0;
        foreach (int taleId in TalesDataIdList)
        {
            if (IsTaleUnlockPreqsMet(taleId) && !IsTaleCompleted(taleId))
            {
                numActive++;
            }
        }
        return numActive;
    }

    /// <summary>
    /// Counts unlocked tales not yet seen. IsTaleSeen may mark tales as seen while counting,
    /// without saving.
    /// </summary>
    public int GetNumHubTalesUnseen()
    {
        if (TalesDataIdList == null)
        {
            Debug.LogError("TalesDataIdList == null");
            return 0;
        }

        int numNew = 0;
        foreach (int taleId in TalesDataIdList)
        {
            if (!IsTaleSeen(taleId) && IsTaleUnlockPreqsMet(taleId))
            {
                numNew++;
            }
        }
        return numNew;
    }

    /// <summary>
    /// Marks every unlocked tale as seen; each change saves on its own through SetTaleSeen.
    /// </summary>
    public void MarkAllWatchableTalesSeen()
    {
        if (TalesDataIdList == null)
        {
            Debug.LogError("TalesDataIdList == null");
            return;
        }
        foreach (int taleId in TalesDataIdList)
        {
            if (IsTaleUnlockPreqsMet(taleId))
            {
                SetTaleSeen(taleId);
            }
        }
    }

    public void LogTalesSeen()
    {
        if (TalesDataIdList == null)
        {
            Debug.LogError("LogTalesSeen() TalesDataIdList == null quitting, can't log any data");
            return;
        }

        Log.Message("Logging Tales pre-req and isSeen status. Note:- 0%-progress tales are by default unseen ");
        foreach (int taleId in TalesDataIdList)
        {
            var hasProgress = false;
            var talesProgress = GetTaleProgress(taleId);
            if (talesProgress != null)
            {
                hasProgress = true;
            }

            var isSeen = IsTaleSeen(taleId);
            var isPreqReq = IsTaleUnlockPreqsMet(taleId);
            var isLocked = IsTaleLocked(taleId);
            Log.Message("..ID:" + taleId + " preq=" + isPreqReq + "  isSeen=" + isSeen + "  hasProgress=" + hasProgress + "  locked=" + isLocked);
        }
    }

    /// <summary>
    /// Returns the highest unlocked unseen tale id, or -1 when there is none. A null id list
    /// returns 0 instead.
    /// </summary>
    public int GetTopWatchableIndex()
    {
        int FIRST_TALE_ID = 0;
        int topWatchable = -1;
        if (TalesDataIdList == null)
        {
            Log.Error("GetTopWatchableIndex() TalesDataIdList == null");
            return FIRST_TALE_ID;
        }

        foreach (int taleId in TalesDataIdList)
        {
            if (IsTaleUnlockPreqsMet(taleId) && !IsTaleSeen(taleId))
            {
                if (taleId > topWatchable)
                {
                    topWatchable = taleId;
                }
            }
        }

        return topWatchable;
    }

    /// <summary>
    /// Saves only when the seen flag actually changes. GetTaleProgress adds a default entry for an
    /// unknown id, so the following ContainsKey check then finds one.
    /// </summary>
    public void SetTaleSeen(int taleId, bool seen = true)
    {
        bool needSave = false;
        if (VaultData != null)
        {
            TalesVaultData.ProgressData talesProgress = GetTaleProgress(taleId);
            if (talesProgress == null)
            {
                Log.Error("SetTaleSeen() missing taleProgress, can't set the state of this tale, Note:- noProgress,means unseen");
                return;
            }

            if (VaultData.TalesProgress.ContainsKey(taleId) &&
					VaultData.TalesProgress[taleId].IsSeen != seen)
            {
                VaultData.TalesProgress[taleId].IsSeen = seen;
                needSave = true;
                Log.Message("SetTaleSeen taleId=" + taleId + "  seen=" + seen);
            }
        }
        if (needSave)
        {
            MonoSingleton<ApiManager>.Instance.SaveLocal();
        }
    }

    /// <summary>
    /// Each tale id is scanned in two passes, seen first and then completed. This can mark tales as
    /// seen through IsTaleSeen.
    /// </summary>
    private bool IsAnyTaleSeenOrCompleted
    {
        get
        {
            for (int i = 0; i < TalesDataIdList.Count; i++)
            {
                if (IsTaleSeen(TalesDataIdList[i])) { return true; }
            }
            for (int i = 0; i < TalesDataIdList.Count; i++)
            {
                if (IsTaleCompleted(TalesDataIdList[i])) { return true; }
            }
            return false;
        }
    }

    public bool IsTaleCompleted(int taleId)
    {
        if (VaultData != null && VaultData.TalesProgress.ContainsKey(taleId))
        {
            return VaultData.TalesProgress[taleId].TaleComplete;
        }

        return false;
    }

    /// <summary>
    /// Has an unsaved side effect: a tale that is active, has a chapter above -1 or is complete
    /// gets IsSeen set to true in memory. Unknown ids are unseen and are not added.
    /// </summary>
    public bool IsTaleSeen(int taleId)
    {
        if (VaultData != null && VaultData.TalesProgress.ContainsKey(taleId))
        {
            if (VaultData.TalesProgress[taleId].IsActive || VaultData.TalesProgress[taleId].ChapterId > -1 || IsTaleCompleted(taleId))
            {
                // This is not followed by SaveLocal; it is persisted only with the next save of
                // the tales data.
                VaultData.TalesProgress[taleId].IsSeen = true;
            }
            return VaultData.TalesProgress[taleId].IsSeen;
        }

        return false;
    }

    /// <summary>
    /// Partial means active and not complete; unknown ids are not partial.
    /// </summary>
    public bool IsTalePartial(int taleId)
    {
        if (VaultData != null && VaultData.TalesProgress.ContainsKey(taleId))
        {
            if (VaultData.TalesProgress[taleId].IsActive && !VaultData.TalesProgress[taleId].TaleComplete)
            {
                return true;
            }

            return false;
        }

        return false;
    }

    /// <summary>
    /// Any chapter or task above -1, or completion, counts as progress.
    /// </summary>
    public bool TaleHasProgress(int taleId)
    {
        if (VaultData != null && VaultData.TalesProgress.ContainsKey(taleId))
        {
            if (VaultData.TalesProgress[taleId].ChapterId > -1 || VaultData.TalesProgress[taleId].TaskId > -1 ||
				VaultData.TalesProgress[taleId].TaleComplete)
            {
                return true;
            }

            return false;
        }

        return false;
    }

    /// <summary>
    /// A tale unlocks when it has no prerequisite ids, when any one prerequisite is complete, or
    /// when it already has progress. The tale must have chapter data, since its common data is read
    /// unchecked.
    /// </summary>
    public bool IsTaleUnlockPreqsMet(int taleId)
    {
        TaleCommonData taleData = GetTaleCommonData(taleId);
        bool result = taleData.PrerequisiteTaleIds == null || taleData.PrerequisiteTaleIds.Length < 1 || taleData.PrerequisiteTaleIds.Any(IsTaleCompleted) || TaleHasProgress(taleId);
        
        // IF(!hasreachedtaleshub) THEN NOT ready to play ANY tales, PERIOD!
        if (taleId > 0)
        {
            // Tales above id 0 with no prerequisites also require the hub to have been reached, so
            // only tale 0 is playable before that. A prerequisite or existing progress does not
            // lift this for tales that do have prerequisites.
            if (taleData.PrerequisiteTaleIds == null || taleData.PrerequisiteTaleIds.Length < 1)
            {
                if (!MonoService<TalesManager>.Instance.HasReachedHub()) { result = false; }
            }
        }
        return result;
    }

    /// <summary>
    /// Started means active, not complete, and with its asset either baked in or fully downloaded;
    /// missing asset status is logged as a warning here.
    /// </summary>
    public bool HasTaleStarted()
    {
        return CurrentTaleProgress != null && CurrentTaleProgress.IsActive && !CurrentTaleProgress.TaleComplete && IsTaleAssetReady(VaultData.CurrentTaleId, true);
    }

    public bool CanShowTaleGameplay()
    {
        return HasTaleStarted() && NumTalesUnseen() == 0 && HasReachedHub();
    }

    #endregion

    #region Octopus

    private int _unlockLevel;
    /// <summary>
    /// Re-reads config on every access. If the key is absent, the last value is kept: 11 after
    /// InitDefaultConfigValues, 0 before it.
    /// </summary>
    public int UnlockLevel
    {
        get
        {
            int value;
            if (TGConfig.TryGetInt(_configRoot + _configUnlockLevel, out value))
            {
                _unlockLevel = value;
            }
            return _unlockLevel;
        }
        private set
        {
            _unlockLevel = value;
        }
    }

    private bool _featureEnabled;
    /// <summary>
    /// Re-reads config on every access; when the key is missing, the last read value stays,
    /// starting at false.
    /// </summary>
    public bool FeatureEnabled
    {
        get
        {
            bool value;
            if (TGConfig.TryGetBool(_configRoot + _configFeatureEnabled, out value))
            {
                _featureEnabled = value;
            }
            return _featureEnabled;
        }
        private set
        {
            _featureEnabled = value;
        }
    }

    private string _configAwardScrollsIfNoActiveTalePath;

    /// <summary>
    /// Config key fragments; for example, a tale's enabled flag is read at
    /// "features.tales.tale_3.enabled".
    /// </summary>
    private const string _configRoot = "features.tales.";
    private const string _configRootNoDot = "features.tales";
    private const string _configUnlockLevel = "unlock_level";
    private const string _configFeatureEnabled = "enabled";
    private const string _configAwardScrollsIfNoActiveTale = "awardScrollsIfNoActiveTale";
    private const string _configTalePath = "tale_";
    private const string _configChapterPath = "chapter_";
    private const string _configEnabled = "enabled";
    private const string _configTaskPath = "task_";
    private const string _configCostPath = "cost.";
    private const string _configQuantityPath = "quantity";
    private const string _configCurrencyTypePath = "currency_type";
    private const string _configDataBundlePath = "tale_data_bundle";
    private const string _configAssetBundlePath = "tale_assets_bundle";

    /// <summary>
    /// A missing config key leaves taleEnabled false, so unknown tales count as disabled.
    /// </summary>
    public bool GetTaleEnabled(int taleId)
    {
        bool taleEnabled = false;
        var taleConfigPath = _configRoot + _configTalePath + taleId + ".";
        TGConfig.TryGetBool(taleConfigPath + _configEnabled, out taleEnabled);
        return taleEnabled;
    }

    /// <summary>
    /// A chapter is enabled only if its tale is enabled and its own "chapter_N.enabled" key is
    /// true.
    /// </summary>
    public bool GetChapterEnabled(int taleId, int chapterId)
    {
        if (!GetTaleEnabled(taleId))
            return false;

        var chapterEnabled = false;
        var taleConfigPath = _configRoot + _configTalePath + taleId + ".";
        var chapterConfigPath = taleConfigPath + _configChapterPath + chapterId + ".";
        TGConfig.TryGetBool(chapterConfigPath + _configEnabled, out chapterEnabled);
        return chapterEnabled;
    }


    // ReSharper disable once InconsistentNaming
    public TaleChapterData GetCurrentTaleData() { return _currentTalesData; }

    // Initialize TG Loaded Bundles
    public void LoadTaleBundleInitializersFromTg()
    {
        // Walks each child node under "features.tales". In a node whose child is named after the
        // lower-case platform, it requests the first binary named tale_data_bundle. The loaded
        // bundle is recorded under the key "tale:platform:binary", and the search stops at the
        // first matching platform node of each tale.
        string platformName = AssetBundles.Utility.GetPlatformName().ToLower();
        TGConfigNode talesNode;
        if (TGConfig.TryGetNode(_configRootNoDot, out talesNode))
        {
            foreach (TGConfigVariable taleNode in talesNode)
            {
                if (taleNode.Type == TGConfigDataType.Node)
                {
                    TGConfigNode taleConfigNode = taleNode as TGConfigNode;

                    foreach (TGConfigVariable taleSubNode in taleConfigNode)
                    {
                        if (taleSubNode.Type == TGConfigDataType.Node && taleSubNode.Name == platformName)
                        {
                            TGConfigNode platformNode = taleSubNode as TGConfigNode;
                            foreach (TGConfigVariable binaryNode in platformNode)
                            {
                                if (binaryNode.Type == TGConfigDataType.Binary && binaryNode.Name == _configDataBundlePath)
                                {
                                    // The lambda captures the loop variables; in C# foreach each
                                    // iteration has its own variable, so each callback gets its
                                    // own tale name.
                                    ContentAssistant.main.LoadAndDownloadAssetBundleFromTg(platformNode, _configDataBundlePath,
                                        bun => ReactToBundleTgLoaded(bun, taleNode.Name + ":" + taleSubNode + ":" + binaryNode.Name));
                                    break;
                                }
                            }
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// At startup, re-requests the asset bundle of an active, unfinished current tale whose asset
    /// is not ready, logging a missing config node as a warning.
    /// </summary>
    private void UpdateActiveTaleBundle()
    {
        if (VaultData.CurrentTaleId < 0)
        {
            return;
        }

        if (CurrentTaleProgress.IsActive && !CurrentTaleProgress.TaleComplete && !IsTaleAssetReady(VaultData.CurrentTaleId, true))
        {
            bool isBundled = false;
            LoadTaleAssetBundleFromTg(VaultData.CurrentTaleId, ref isBundled, true);
            Debug.Log("Downloading updated asset for tale " + VaultData.CurrentTaleId);
        }
    }

    /// <summary>
    /// Builds the config path once and caches it; the value itself is read on every access, with
    /// false when the key is missing.
    /// </summary>
    public bool GetAwardScrollsIfNoActiveTale
    {
        get
        {
            if (string.IsNullOrEmpty(_configAwardScrollsIfNoActiveTalePath))
            {
                _configAwardScrollsIfNoActiveTalePath = _configRoot + _configAwardScrollsIfNoActiveTale;
            }

            bool awardScrollsIfNoActiveTale = false;
            TGConfig.TryGetBool(_configAwardScrollsIfNoActiveTalePath, out awardScrollsIfNoActiveTale);
            return awardScrollsIfNoActiveTale;
        }
    }

    /// <summary>
    /// Requests the tale's asset bundle unless config has no node for it or a bundle under the same
    /// key was already recorded as loaded.
    /// </summary>
    public void ValidateTaleBundleLoaded(int taleId)
    {
        string talePath = GetTaleAssetConfigPath(taleId);
        TGConfigNode platformNode;
        if (!TGConfig.TryGetNode(talePath, out platformNode))
        {
            return;
        }

        // The key combines the platform node name and the tale path, and must match the one built
        // in LoadTaleAssetBundleFromTg so the already-loaded check works.
        string pathKey = platformNode.Name + talePath;
        if (IsBundleAlreadyLoadedByTg(pathKey))
        {
            return;
        }

        Debug.Log("Starting tales download for tale id: " + taleId + ", path: " + talePath);

        ContentAssistant.main.LoadAndDownloadAssetBundleFromTg(platformNode, _configAssetBundlePath,
            bun => ReactToBundleTgLoaded(bun, pathKey));
    }

    /// <summary>
    /// Always requests the download, even if a bundle for the key was already loaded, and returns
    /// the current availability. It returns null when config has no node for the tale, logging at
    /// error or warning level as asked.
    /// </summary>
    public TGBinaryStatus LoadTaleAssetBundleFromTg(int taleId, ref bool isBundled, bool errorAsWarning = false)
    {
        string talePath = GetTaleAssetConfigPath(taleId);
        TGConfigNode platformNode;
        if (!TGConfig.TryGetNode(talePath, out platformNode))
        {
            string error = "Tale asset bundle for doesn't exist for tale id: " + taleId + ", path: " + talePath;
            if (!errorAsWarning)
            {
                Debug.LogError(error);
            }
            else
            {
                Debug.LogWarning(error);
            }
            return null;
        }

        string pathKey = platformNode.Name + talePath;
        Debug.Log("Starting tales download for tale id: " + taleId + ", path: " + talePath);

        ContentAssistant.main.LoadAndDownloadAssetBundleFromTg(platformNode, _configAssetBundlePath,
            bun => ReactToBundleTgLoaded(bun, pathKey));

        return TryGetTaleAssetAvailability(taleId, talePath, ref isBundled);
    }

    private bool IsBundleAlreadyLoadedByTg(string nodePath)
    {
        return _tgLoadedBundles.ContainsKey(nodePath);
    }

    /// <summary>
    /// Dictionary.Add throws ArgumentException if the same key is reported loaded twice without an
    /// unload in between.
    /// </summary>
    private void ReactToBundleTgLoaded(AssetBundle bundle, string pathKey)
    {
        _tgLoadedBundles.Add(pathKey, bundle.name);
    }

    /// <summary>
    /// Reverse lookup by bundle name, removing only the first key that maps to it; unknown names
    /// are ignored.
    /// </summary>
    private void ReactToBundleTgUnloaded(string key)
    {
        string pathKey = string.Empty;
        foreach (KeyValuePair<string,string> kp in _tgLoadedBundles)
        {
            if (kp.Value == key)
            {
                pathKey = kp.Key;
                break;
            }
        }

        if (!string.IsNullOrEmpty(pathKey))
        {
            _tgLoadedBundles.Remove(pathKey);
        }
    }

    /// <summary>
    /// Ready means baked into the app, or a status of Ready with every byte received. For example,
    /// 500 of 1000 bytes is not ready.
    /// </summary>
    public bool IsTaleAssetReady(int taleId, bool errorAsWarning = false)
    {
        bool isHardBundled = false;
        TGBinaryStatus status = GetTaleAssetTgBinaryStatus(taleId, ref isHardBundled, errorAsWarning);

        return isHardBundled ||
            (status != null && status.Status == DownloadStatus.Ready && status.ReadyBytes == status.TotalBytes);
    }

    /// <summary>
    /// A null return with isBundled true is normal for baked tales; a null return with isBundled
    /// false means no status could be found and is logged.
    /// </summary>
    public TGBinaryStatus GetTaleAssetTgBinaryStatus(int taleId, ref bool isBundled, bool errorAsWarning = false)
    {
        string talePath = GetTaleAssetConfigPath(taleId);

        TGBinaryStatus taleAsset = TryGetTaleAssetAvailability(taleId, talePath, ref isBundled, errorAsWarning);
        if (taleAsset != null || isBundled)
        {
            return taleAsset;
        }

        string error = "TGBinaryStatus not found for tale id: " + taleId + ", path: " + talePath;
        if (!errorAsWarning)
        {
            Debug.LogError(error);
        }
        else
        {
            Debug.LogWarning(error);
        }
        return null;
    }

    /// <summary>
    /// Normalises the path to end with ".tale_assets_bundle" before asking config for availability.
    /// If that lookup throws, a baked tale sets isBundled instead of logging.
    /// </summary>
    private TGBinaryStatus TryGetTaleAssetAvailability(int taleId, string path, ref bool isBundled, bool errorAsWarning = false)
    {
        if (!path.EndsWith(_configAssetBundlePath))
        {
            path = path + "." + _configAssetBundlePath;
        }

        try
        {
            return TGConfig.GetFileAvailability(path);
        }
        catch (Exception e)
        {
            if (IsTaleAssetBundled(taleId))
            {
                isBundled = true;
                return null;
            }
            if (!errorAsWarning)
            {
                Debug.LogError(e);
            }
            else
            {
                Debug.LogWarning(e);
            }
        }

        return null;
    }

    /// <summary>
    /// A tale is baked when its first chapter's bundled prefab names a bundle starting with
    /// "baked_".
    /// </summary>
    public bool IsTaleAssetBundled(int taleId)
    {
        AssetByGuidBundleReference bundleReference = GetTaleAssetBundleReference(taleId);
        return bundleReference != null && IsTaleAssetBundled(bundleReference.AssetBundleName);
    }

    public bool IsTaleAssetBundled(string bundleName)
    {
        return bundleName.StartsWith("baked_");
    }

    /// <summary>
    /// Produces "features.tales.tale_&lt;id&gt;.&lt;platform&gt;" with the platform name in lower
    /// case; TryGetTaleAssetAvailability appends the asset bundle key to it.
    /// </summary>
    public string GetTaleAssetConfigPath(int taleId)
    {
        string platformName = AssetBundles.Utility.GetPlatformName().ToLower();
        string taleConfigPath = _configRoot + _configTalePath + taleId + "." + platformName;
        return taleConfigPath;
    }

    private const string prefsDlKey = "dl_tale_";

    /// <summary>
    /// PlayerPrefs returns 0 for a missing key, so tales never marked count as not downloaded.
    /// </summary>
    public bool IsTalePreviouslyDownloaded(int taleId)
    {
        return PlayerPrefs.GetInt(prefsDlKey + taleId) > 0;
    }

    public void MarkTaleDownloaded(int taleId)
    {
        PlayerPrefs.SetInt(prefsDlKey + taleId, 1);
    }

    /// <summary>
    /// Walks cost entries "cost.0", "cost.1" and so on under
    /// "features.tales.tale_T.chapter_C.task_S." until one lacks a quantity or currency type. It
    /// returns the quantity of the first entry whose currency is "scroll", and -1 if none matches.
    /// A disabled tale or chapter returns 999 after logging.
    /// </summary>
    public int GetTaskCost(int taleId, int chapterId, int sequenceId)
    {
        if (!GetChapterEnabled(taleId, chapterId))
        {
            Log.Error("Attempted to get task cost for disabled tale or chapter.");
            return 999;
        }

        var taleConfigPath = _configRoot + _configTalePath + taleId + ".";
        var chapterConfigPath = taleConfigPath + _configChapterPath + chapterId + ".";
        var sequenceConfigPath = chapterConfigPath + _configTaskPath;
        var costNodeConfigPath = sequenceConfigPath + sequenceId + ".";

        const string currencyType = "scroll";
        var costIterator = 0;
        var costConfigPath = costNodeConfigPath + _configCostPath;
        while (true)
        {
            var currencyQuantity = -1;
            var currencyTypeName = string.Empty;
            var costIterationConfigPath = costConfigPath + costIterator + ".";
            if (!TGConfig.TryGetInt(costIterationConfigPath + _configQuantityPath, out currencyQuantity) ||
			!TGConfig.TryGetString(costIterationConfigPath + _configCurrencyTypePath, out currencyTypeName))
            {
                break;
            }
            if (currencyTypeName == currencyType)
            {
                return currencyQuantity;
            }
            costIterator++;
        }

        return -1;
    }

    public int GetCurrentTaskCost()
    {
        return GetTaskCost(VaultData.CurrentTaleId, CurrentTaleProgress.ChapterId, CurrentTaleProgress.TaskId);
    }

    /// <summary>
    /// Progress is stored on ApiManager, so replacing ApiManager.TalesData, for example on a merge,
    /// changes what every method here reads.
    /// </summary>
    public TalesVaultData VaultData { get { return MonoSingleton<ApiManager>.Instance.TalesData; } set { MonoSingleton<ApiManager>.Instance.TalesData = value; } }

    /// <summary>
    /// With no current tale this resolves to the entry for id -1, which GetTaleProgress creates on
    /// demand.
    /// </summary>
    public TalesVaultData.ProgressData CurrentTaleProgress { get { return GetTaleProgress(VaultData.CurrentTaleId); } }

    /// <summary>
    /// Adds a default entry (not active, ids -1) for unknown ids instead of returning null; the
    /// addition is not saved here.
    /// </summary>
    public TalesVaultData.ProgressData GetTaleProgress(int taleID)
    {
        if (!VaultData.TalesProgress.ContainsKey(taleID))
        {
            VaultData.TalesProgress[taleID] = new TalesVaultData.ProgressData();
        }

        return VaultData.TalesProgress[taleID];
    }

    /// <summary>
    /// On or past the last sequence's selector, the chapter ends: IsTransitionToNextChapter is set
    /// and progress moves to the next chapter. Otherwise the task id rises by one. For example,
    /// with last selector 4, TaskId 3 becomes 4 and TaskId 4 moves on.
    /// </summary>
    private void IncrementCurrentTask()
    {
        int lastTaskOfChapter =
            _currentTalesData.Sequences[_currentTalesData.Sequences.Length - 1].SequenceSelector;

        if (CurrentTaleProgress.TaskId >= lastTaskOfChapter)
        {
            IsTransitionToNextChapter = true;
            AdvanceToNextChapter();
        }
        else
        {
            CurrentTaleProgress.TaskId++;
        }

        UpdateTalesContextData();
    }

    /// <summary>
    /// Copies the current tale, chapter, task and active flag into the static GameActivity player
    /// fields.
    /// </summary>
    private void UpdateTalesContextData()
    {
        GameActivity.CurrentTaleId_Player = (long) VaultData.CurrentTaleId;
        GameActivity.CurrentChapterId_Player = (long) CurrentTaleProgress.ChapterId;
        GameActivity.CurrentTaskId_Player = (long) CurrentTaleProgress.TaskId;
        GameActivity.TaleActive_Player = CurrentTaleProgress.IsActive;
    }

    /// <summary>
    /// Moves progress to the next chapter id at task 0 and counts a passed chapter. A negative next
    /// id ends the tale: it is marked complete and inactive, the tale pass counter rises, and
    /// progress is saved.
    /// </summary>
    private void AdvanceToNextChapter()
    {
        CurrentTaleProgress.ChapterId = _currentTalesData.NextChapterIdentifier;
        CurrentTaleProgress.TaskId = 0;
        MonoSingleton<ApiManager>.Instance.UserData.TaleChapterPassCounter++;

        if (_currentTalesData.NextChapterIdentifier < 0)
        {
            CurrentTaleProgress.TaleComplete = true;
            CurrentTaleProgress.IsActive = false;
            MonoSingleton<ApiManager>.Instance.UserData.TalePassCounter++;

            MonoSingleton<ApiManager>.Instance.SaveLocal();
        }
    }

    private void InitDefaultConfigValues()
    {
        UnlockLevel = 11;
    }

    private void StartParseOctopusConfig(Action onFinished)
    {
        StartCoroutine(WaitParseOctopusConfig(onFinished));
    }

    /// <summary>
    /// Waits until ApiManager is initialised, then sets the default unlock level before any
    /// config-driven loading. It loads the data bundles, refreshes the active tale bundle,
    /// initialises the offer client and runs the callback (Initialize from Start).
    /// </summary>
    private IEnumerator WaitParseOctopusConfig(Action onFinished)
    {
        while (!ApiManager.IsInit)
        {
            yield return null;
        }

        InitDefaultConfigValues();
        LoadTaleBundleInitializersFromTg();
        UpdateActiveTaleBundle();
        offerDisplayClient.Init();
        onFinished();
    }

    #endregion

    #region UI

    private const string MainUiButtonLockRequestKey = "TalesManager.MainUiButtonLockRequestKey";
    public const float MainUiButtonLockRequestDuration = 4f;

    [Header("Tales main UI")]
    public string MainUIResourcePath = "TalesUI";
    private string HideAnimationName = "TalesTaskUIHide";
    private TalesUI _talesUI;

    [Space, Header("Scroll Fly Tasks")]
    public string TaleUIScrollIcon = "TaleUIScrollIcon";
    public string TaleUISpawnFx = "TaleUISpawnFx";
    public string TaleUIImpactFx = "TaleUIImpactFx";
    public float WaitBeforeHideUI = 0.3f;
    public float WaitBeforeEnterChapter = 0.4f;
    public float FlyDurationScrollTasks = 1f;
    public float TaskButtonActiveToCompleteAnimation = 0.7f;
    public float ProgressMeterAnimation = 0.7f;

    [Space]
    public AnimationCurve MainTaleFlyingMapIconCurveX = new AnimationCurve();
    public AnimationCurve MainTaleFlyingMapIconCurveY = new AnimationCurve();
    public AnimationCurve MainTaleFlyingMapIconScale = new AnimationCurve();

    [Space]
    public MapFlowPriorityType EarnMoreScrollsPriority = MapFlowPriorityType.ReturnToMapOpenLevelStart;

    public bool CanUpdateScrollsCounter { get; private set; }

    private MapNewIconState _talesCalloutState;
    /// <summary>
    /// Broadcasts OnButtonCalloutStateChanged only when the value actually changes, so repeated
    /// assignments of the same state stay silent.
    /// </summary>
    public MapNewIconState TaleCalloutState
    {
        get { return _talesCalloutState; }
        set
        {
            if (value != _talesCalloutState)
            {
                _talesCalloutState = value;
                Messenger.Broadcast(Events.OnButtonCalloutStateChanged);
            }
        }
    }

    private GameObject _talesButton;

    /// <summary>
    /// Cached after the first lookup of MainMenuTaleButton.Instance; the cache is refetched when
    /// the stored object is null or destroyed.
    /// </summary>
    public Transform TalesButton
    {
        get
        {
            if (_talesButton == null)
            {
                _talesButton = MainMenuTaleButton.Instance.gameObject;
            }

            return _talesButton.transform;
        }
    }

    /// <summary>
    /// Instantiates the tasks UI from Resources only once, while no instance exists, and subscribes
    /// its listeners; a missing resource is logged.
    /// </summary>
    private void LoadTalesTasksUI()
    {
        if (_talesUI == null)
        {
            var prefab = Resources.Load(MainUIResourcePath);
            if (prefab)
            {
                var instance = Instantiate(prefab) as GameObject;
                if (instance)
                {
                    _talesUI = instance.GetComponent<TalesUI>();
                    _talesUI.SubscribeListeners();
                }
            }
            else
            {
                Debug.LogError("can't load resource " + MainUIResourcePath + " for tasks UI");
            }
        }
    }

    /// <summary>
    /// The tasks UI goes first; the onComplete callback is passed through to UnloadCurrentCutscene,
    /// which calls it on every path.
    /// </summary>
    public void UnloadAllTalesData(bool reguestBundleUnload, Action onComplete = null)
    {
        UnloadTalesTasksUI();

        UnloadCurrentCutscene(reguestBundleUnload, onComplete);
    }

    public void UnloadTalesTasksUI()
    {
        if (_talesUI != null)
        {
            Destroy(_talesUI.gameObject);
            _talesUI = null;
        }
    }

    /// <summary>
    /// Flags that tap input is held for the task buttons (see RequestTap) before showing the UI,
    /// then updates the callout via MarkTaskAsSeen.
    /// </summary>
    public void ShowTasksUI()
    {
        LoadTalesTasksUI();

        _waitingForTaskInput = true;

        if (_talesUI)
        {
            _talesUI.SetTaskUiActive(true);
            MarkTaskAsSeen();
        }
    }

    public void HideTasksUI()
    {
        _waitingForTaskInput = false;
        PlayHideAnimation();
    }

    /// <summary>
    /// Shows the tasks UI with the bottom bar while hiding the top bar.
    /// </summary>
    public void ShowTalesUI()
    {
        ShowTasksUI();
        UIAssistant.Instance.ShowDialog("MainMenuBottomBar");
        UIAssistant.Instance.HideDialog("MainMenuTopBar", false, true);
    }

    public void HideTalesUI()
    {
        HideTasksUI();
        Messenger.Broadcast(Events.OnHideTalessUI);
        UIAssistant.Instance.HideDialog("MainMenuBottomBar", false, true);
    }

    public void OnDisableTalesTaskUI()
    {
        if (_talesUI)
        {
            _talesUI.SetTaskUiActive(false);
        }
    }

    public void PlayHideAnimation()
    {
        if (_talesUI)
        {
            _talesUI.PlayTaskUiAnimation(HideAnimationName);
        }
    }

    /// <summary>
    /// Hides without unloading: the tasks UI is deactivated and the cutscene controller object
    /// disabled, leaving both in memory.
    /// </summary>
    public void HideAllTalesVisualInstant()
    {
        OnDisableTalesTaskUI();

        if (_currentTalesCutsceneController != null)
        {
            _currentTalesCutsceneController.gameObject.SetActive(false);
        }
    }

    public void OnEnableView()
    {
        UpdateCalloutState();
    }

    private void OnTaleSceneEntered()
    {
        MarkTaskAsSeen();
    }

    private void OnTaleSceneExited()
    {
        AudioAssistant.main.StopAllLoopingSounds();
        MarkTaskAsSeen();
    }

    private int _lastAvaliableTaskSeenByUser = -1;
    private int _cachedTaleId = -1;
    private int _cachedChapterId = -1;
    private int _cachedTaskId = -1;

    /// <summary>
    /// Records the task as the last one the user saw while affordable and sets SEEN; otherwise sets
    /// INACTIVE. UpdateCalloutState compares against that record so the same task does not re-raise
    /// ACTIVE.
    /// </summary>
    private void MarkTaskAsSeen()
    {
        TaleChapterData.SequenceData task = GetCurrentTaskData();

        if (task != null && MonoSingleton<ApiManager>.Instance.ScrollBalance >= _currentTalesData.GetTaskCost(task.SequenceSelector))
        {
            _lastAvaliableTaskSeenByUser = task.SequenceSelector;
            TaleCalloutState = MapNewIconState.SEEN;
        }
        else
        {
            TaleCalloutState = MapNewIconState.INACTIVE;
        }
    }

    public IEnumerator ShowNewTaleAnnouncement(ReferenceValue<bool> goToHubCallback)
    {
        yield break;
    }

    private void OnSurfacePointEnteredFromBookInteraction()
    {
        EnterSurfacingPoint();
    }

    private void ResetFX(GameObject fx, Vector3 position)
    {
        fx.gameObject.SetActive(false);
        fx.transform.localScale = Vector3.one;
        fx.transform.position = position;
    }

    /// <summary>
    /// NEW applies only when no current task exists, the current tale is complete and at least one
    /// tale is still incomplete.
    /// </summary>
    public bool IsShowNewCallout()
    {
        TaleChapterData.SequenceData currentTask = GetCurrentTaskData();
        if (currentTask != null)
        {
            return false;
        }

        bool isCurrentTaleCompleted = IsTaleCompleted(VaultData.CurrentTaleId);
        bool isAllTalesCompleted = IsAllTalesCompleted();
        Log.Message("[TALES] Current Task is null. CurrentTaleCompleted: " + isCurrentTaleCompleted + "AllTalesCompleted: " + isAllTalesCompleted);
        return isCurrentTaleCompleted && !isAllTalesCompleted;
    }

    /// <summary>
    /// Recomputes the callout from the scroll balance and the current task's cost.
    /// </summary>
    public void UpdateCalloutState()
    {
        CheckCurrentCutsceneDataAndSetIfNull();
        if (IsShowNewCallout())
        {
            TaleCalloutState = MapNewIconState.NEW;
            return;
        }

        TaleChapterData.SequenceData currentTask = GetCurrentTaskData();
        if (currentTask == null)
        {
            Debug.Log("[TALES] Current Task is null.");
            return;
        }

        // For a hidden task, the cost of the following selector is used, since hidden sequences
        // are not paid for.
        int taskId = currentTask.SequenceSelector;
        if (currentTask.HideInInspector)
        {
            taskId++;
        }

        // The task cost is cached until the task, chapter or tale changes, avoiding repeated cost
        // lookups on each update.
        if (taskId != _cachedTaskId || _cachedChapterId != _currentTalesData.ChapterOctopusIdentifier || VaultData.CurrentTaleId != _cachedTaleId)
        {
            _cachedTaskId = taskId;
            _cachedChapterId = _currentTalesData.ChapterOctopusIdentifier;
            _cachedTaleId = VaultData.CurrentTaleId;
            _cachedTaskCost = _currentTalesData.GetTaskCost(taskId);
        }

        // For example, balance 3 and cost 2 turns INACTIVE into ACTIVE; after MarkTaskAsSeen sets
        // SEEN for that task it stays SEEN until the task changes; balance 1 gives INACTIVE.
        if (MonoSingleton<ApiManager>.Instance.ScrollBalance >= _cachedTaskCost)
        {
            if (TaleCalloutState == MapNewIconState.INACTIVE
                || TaleCalloutState == MapNewIconState.SEEN && _lastAvaliableTaskSeenByUser != currentTask.SequenceSelector)
            {
                TaleCalloutState = MapNewIconState.ACTIVE;
            }
        }
        else
        {
            TaleCalloutState = MapNewIconState.INACTIVE;
        }
    }

    public bool IsTaleCalloutActive()
    {
        return TaleCalloutState == MapNewIconState.ACTIVE;
    }

    public bool IsNewTaleCalloutActive()
    {
        return TaleCalloutState == MapNewIconState.NEW;
    }

    public int NumTalesUnseen()
    {
        int numUnseen = GetNumHubTalesUnseen();
        Log.Message("TalesManager NumTalesUnseen=" + numUnseen);
        return numUnseen;
    }

    /// <summary>
    /// Plays the paid-task effect: progress meter and scroll counter update, then a scroll icon
    /// flies from the counter to the task button. Next come the impact effect, the button switching
    /// to Complete, hiding of the tasks UI and the controller's advance to the next sequence. UI
    /// input is blocked from start to end.
    /// </summary>
    private IEnumerator DoTaskCompleteSequence(TaleTaskButton currentButton)
    {
        ControlAssistant.main.DisableUIInput();
        yield return new WaitForSeconds(WaitAfterClickedOnTheCompletebutton);

        StartCoroutine(TalesSceneUI.Instance.AnimateProgressToCurrent(ProgressMeterAnimation));
        TalesSceneUI.Instance.UpdateSrollArea();
        Messenger.Broadcast(Events.OnScrollsAmountChanged);

        GameObject origin = TalesSceneUI.Instance.ScrollsAmount.gameObject;
        // The three effect objects are loaded once and reused; ResetFX puts them back in place and
        // hidden before each run.
        if (!_taleUIScroll)
        {
            _taleUIScroll = UnityExtension.LoadFromResources(gameObject, TaleUIScrollIcon, string.Empty);
        }

        if (!_taleUIScrollSpawn)
        {
            _taleUIScrollSpawn = UnityExtension.LoadFromResources(gameObject, TaleUISpawnFx, string.Empty);
        }

        if (!_taleUIScrollImpact)
        {
            _taleUIScrollImpact = UnityExtension.LoadFromResources(origin.gameObject, TaleUIImpactFx, string.Empty);
        }

        ResetFX(_taleUIScroll, origin.transform.position);
        ResetFX(_taleUIScrollSpawn, origin.transform.position);
        ResetFX(_taleUIScrollImpact, currentButton.transform.position);

        _taleUIScrollSpawn.SetActive(true);

        CameraTransformPositionConverter startPosition = new CameraTransformPositionConverter(Camera.main, Camera.main, _taleUIScroll.transform);
        CameraTransformPositionConverter finishPosition = new CameraTransformPositionConverter(Camera.main, Camera.main, currentButton.transform);
        IEnumerator flyRoutine = CameraUIHelper.PlayTween(_taleUIScroll.transform, startPosition, finishPosition,
            MainTaleFlyingMapIconCurveX, MainTaleFlyingMapIconCurveY, MainTaleFlyingMapIconScale,
            FlyDurationScrollTasks, TaskScrollWaitBeforeDestroy, InterpolationType.Linear);
        yield return StartCoroutine(flyRoutine);

        _taleUIScrollImpact.SetActive(true);
        AudioAssistant.Shot("ScrollImpact", 1f, 0, -1);

        if (currentButton)
        {
            currentButton.SetState(TaleButtonState.Complete);
            yield return new WaitForSeconds(TaskButtonActiveToCompleteAnimation);
        }

        yield return new WaitForSeconds(WaitBeforeHideUI);
        Messenger.Broadcast(Events.OnHideTasksUI);
        yield return new WaitForSeconds(WaitBeforeEnterChapter);

        // The controller advances only after the UI hide; progress was already counted in
        // TryUnlockNextTask.
        if (_currentTalesCutsceneController)
        {
            _currentTalesCutsceneController.OnTriggerAdvanceSequence();
        }

        _taleUIScrollSpawn.SetActive(false);
        _taleUIScrollImpact.SetActive(false);
        _DoTaskCompleteSequence = null;
        ControlAssistant.main.EnableUIInput();
    }

    public void UnloadTale(bool showMap)
    {
        StartCoroutine(DoUnloadTaleRoutine(showMap));
    }

    /// <summary>
    /// Waits one frame and then for Resources.UnloadUnusedAssets to finish before forcing a garbage
    /// collection.
    /// </summary>
    public IEnumerator UnloadUnusedAssetsAndGarbage()
    {
        yield return null;
        AsyncOperation unloadUnusedAssets = Resources.UnloadUnusedAssets();
        while (!unloadUnusedAssets.isDone)
        {
            yield return null;
        }

        GC.Collect();
        yield return null;
    }

    /// <summary>
    /// Unloads the tale, waits for the unload callback, frees unused assets and optionally reloads
    /// the map. UI input is disabled from start to finish.
    /// </summary>
    public IEnumerator DoUnloadTaleRoutine(bool showMap)
    {
        ControlAssistant.main.DisableUIInput();
        IsPlayingTale = false;

        ObservableValue<bool> waitForTaleToUnload = new ObservableValue<bool>(true);
        ExitFromTale(true, () => { waitForTaleToUnload.Value = false; });
        while (waitForTaleToUnload.Value)
        {
            yield return null;
        }

        yield return UnloadUnusedAssetsAndGarbage();

        if (showMap)
        {
            yield return LoadMap();
        }

        ControlAssistant.main.EnableUIInput();
    }

    /// <summary>
    /// Shows the current bottom-bar screen without animation, waits for the map to load, then hides
    /// the LoadingMap dialog.
    /// </summary>
    private IEnumerator LoadMap()
    {
        Messenger.Broadcast("MainMenuBottomBarController.OnShowCurrentScreenWithoutAnimation");
        yield return MainMapState.WaitWhileLoadingMap();
        UIAssistant.Instance.HideDialog("LoadingMap", false, true);
    }

    /// <summary>
    /// Broadcasts the purchase surface point, then invokes the assigned signal.
    /// </summary>
    public void EnterSurfacingPoint()
    {
        if (TaleSurfacingPointSignal == null)
        {
            Debug.LogError("Please assign TaleSurfacingPointSignal in editor");
            return;
        }

        Messenger.Broadcast<int>(InAppPurchaseEventMonitor.SetPurchaseSurfacePoint, 7);
        TaleSurfacingPointSignal.Invoke();
    }

    private void ScheduleNewTalesDialog()
    {
        CoroutineFlowOperation operation = new CoroutineFlowOperation(ShowNewTaleAnnouncement(null),
            RegionManager.GetFlowPriority(MapFlowPriorityType.NewTale), "SceduleNewTalesDialog", MonoSingleton<CharmKing>.Instance);
        Messenger.Broadcast<FlowOperationBase>("MessengerEvents.MainMapStateAddOperation", operation);
    }

    /// <summary>
    /// Tutorial first, then the scroll fly; the two are ordered among other map operations by their
    /// flow priorities.
    /// </summary>
    private void ScheduleMapOperations()
    {
        ScheduleTalesTutorialOperation();
        ScheduleScrollFlyOperation();
    }

    public static bool IsNeedToShowMapTutorial()
    {
        return MonoService<TalesManager>.Instance && MonoService<TalesManager>.Instance.IsMapTutorialActive();
    }

    /// <summary>
    /// The tutorial operation is queued only while IsMapTutorialActive is true, which also sets
    /// MapTutorialThisLaunch.
    /// </summary>
    private void ScheduleTalesTutorialOperation()
    {
        if (IsNeedToShowMapTutorial())
        {
            CoroutineFlowOperation operation = new CoroutineFlowOperation(DoTryToShowMapTutorial(),
                RegionManager.GetFlowPriority(MapFlowPriorityType.TalesTutorial), "TalesTutorialOperation", MonoSingleton<CharmKing>.Instance);
            Messenger.Broadcast<FlowOperationBase>("MessengerEvents.MainMapStateAddOperation", operation);
        }
    }

    /// <summary>
    /// The fly source falls back from the registered source transform, to the current level
    /// button's RegionFXSourceRoot, to the button's own transform. The destination is always the
    /// main tales button.
    /// </summary>
    public void ScheduleScrollFlyOperation()
    {
        Transform flyingScrollSource = _flyingScrollSource;
        if (flyingScrollSource == null && MonoService<RegionManager>.Instance && MonoService<RegionManager>.Instance.CurrentLevelButton)
        {
            RegionLevelButtonUI levelButtonComponent =
                MonoService<RegionManager>.Instance.CurrentLevelButton.GetComponent<RegionLevelButtonUI>();
            if (levelButtonComponent != null)
            {
                flyingScrollSource = levelButtonComponent.RegionFXSourceRoot;
            }
            else
            {
                flyingScrollSource = MonoService<RegionManager>.Instance.CurrentLevelButton.transform;
                Debug.LogError("stageButtonComponent == null");
            }
        }

        ScheduleScrollFlyOperation(flyingScrollSource, TalesButton);
    }

    /// <summary>
    /// Does nothing while the feature is inactive or no scroll may be granted. Otherwise it
    /// consumes the pending flag and queues a main-map fly operation. Each delivery grants
    /// CurrentLevelReward under ScrollFlyRestoreKey.
    /// </summary>
    public void ScheduleScrollFlyOperation(Transform source, Transform destination)
    {
        string storedRewardKey = ScrollFlyRestoreKey;
        if (!IsTalesFeatureActive())
        {
            return;
        }

        if (CanGrantScrollforActiveTale)
        {
            _pendingScroll = false;
            IsScrollFlying = true;
            Action onFlyFinished = () =>
            {
                IsScrollFlying = false;
                Messenger.Broadcast(Events.OnScrollsAmountChanged);
            };
            InitMainMapFlyingOperation();

            Camera mapUICamera = CameraUIHelper.GetUIMapCamera();
            Camera uiCamera = CameraUIHelper.GetUICamera();
            Camera flyingCamera = CameraUIHelper.GetUICamera();
            // Passes the buffed ScrollsPerLevelModified, unlike the royal tournament fly, which
            // passes the default.
            FlowOperationBase flyOperation = _mainMapScrollFlyingOperation.GetFlyOperationToPosition(source.position,
                destination.position,
                mapUICamera,
                uiCamera,
                flyingCamera, null,
                (id) => { OnSingleScrollDelivered(id, CurrentLevelReward, storedRewardKey); },
                onFlyFinished,
                ScrollsPerLevelModified,
                RegionManager.GetFlowPriority(MainMapScrollFlyPriority),
                "TalesScrollFlyOperation",
                MonoSingleton<CharmKing>.Instance,
                true,
                0f);
            Messenger.Broadcast<FlowOperationBase>("MessengerEvents.MainMapStateAddOperation", flyOperation);
        }
    }

    /// <summary>
    /// If the tales tutorial was already shown, the map tutorial is marked displayed and saved,
    /// which makes IsMapTutorialActive false so the sequence is skipped.
    /// </summary>
    private IEnumerator DoTryToShowMapTutorial()
    {
        if (VaultData.IsTalesTutorialDisplayed && !MonoService<TalesManager>.Instance.VaultData.IsMapTutorialDisplayed)
        {
            VaultData.IsMapTutorialDisplayed = true;
            MonoSingleton<ApiManager>.Instance.SaveLocal();
        }

        if (IsMapTutorialActive())
        {
            // The current tale is deactivated before the map tutorial runs; the change is not
            // saved here.
            if (VaultData.CurrentTaleId > -1)
            {
                CurrentTaleProgress.IsActive = false;
            }

            yield return MonoService<TalesManager>.Instance.StartCoroutine(MonoSingleton<TalesTutorials>.Instance.DoMapTutorialSequence());
        }
    }

    public void EarnMoreScrollsTaleMapFlow()
    {
        MonoSingleton<CharmKing>.Instance.StartCoroutine(DoEarnMoreScrollsTaleMapFlow());
    }

    /// <summary>
    /// Hides EarnScrollsDialog, waits for animations, then acts as a click on the map button of the
    /// bottom bar.
    /// </summary>
    private IEnumerator DoEarnMoreScrollsTaleMapFlow()
    {
        UIAssistant.Instance.HideDialog("EarnScrollsDialog", false, true);
        yield return UIAssistant.WaitWhileAnyTweenOrAnimations(false);
        MainMenuBottomBarController.PerformClick(typeof (MainMenuMapButton));
    }

    /// <summary>
    /// Starts the player's current main-map level only if it is within the region's total level
    /// count, then waits until StartLevelDialog is no longer the current dialog.
    /// </summary>
    private IEnumerator ShowLevelStart()
    {
        int levelId = MonoSingleton<ApiManager>.Instance.CurrentLevel;
        if (MonoService<RegionManager>.Instance.TotalLevelsCount() >= levelId)
        {
            Level.LoadAndStartMainMapLevel(levelId, false, false);
        }

        yield return UIAssistant.WaitWhileAnyTweenOrAnimations(false);
        yield return new WaitWhile(() => UIAssistant.main.CurrentDialogName == "StartLevelDialog");
    }

    #endregion

    #region Dynamic Cutscene Content Switching

    /// <summary>
    /// Set when the last task of a chapter is paid for; GetChapterProgression reports 1 while it is
    /// set, and ReactToCutsceneControllerExitState clears it.
    /// </summary>
    public bool IsTransitionToNextChapter;

    /// <summary>
    /// Assigned by ValidateAndAssignCutsceneController once the spawned controller announces
    /// itself; its Unity truthiness is what CurrentlyInCutscene reports.
    /// </summary>
    private TalesCutsceneController _currentTalesCutsceneController;

    /// <summary>
    /// The chapter that the next load will play, taken from _talesData by SetCurrentCutsceneData.
    /// </summary>
    private TaleChapterData _currentTalesData;

    private int _cachedTaskCost;
    public AssetByGuidBundleReference ScreenshootHelper;
    private Coroutine _loadingCoroutine;
    private bool _sequenceJustEntered;
    private bool _waitingForTaskInput;
    private PerformanceMonitor _loadTimeMonitor;
    private PerformanceMonitor.PerformanceReport _loadingPerformanceReport;

    /// <summary>
    /// Seconds since the last daily-count check in Update; reset each time it passes
    /// DataQueryUpdateTick.
    /// </summary>
    private float _lastUpdateTickTimestamp;
    public float DataQueryUpdateTick = 1f;
    /// <summary>
    /// Loaded synchronously by LoadAllCutsceneData in Start.
    /// </summary>
    public AssetByGuidBundleReference[] BakedTalesBundleInitializers = new AssetByGuidBundleReference[0];
    private bool _loadingErrorDetected;
    /// <summary>
    /// Seconds LoadCutscene waits for the async instantiate before flagging a loading error.
    /// </summary>
    public float LoadTaleTimeout = 30f;

    [Header("FSM States")]
    public SharedCore.FiniteStateMachine.State TalesGameplayState;
    public SharedCore.FiniteStateMachine.State TalesHubState;
    public bool IsPlayingTale;

    private TalesOfferDisplayClient offerDisplayClient;
    [SerializeField]
    private TalesOfferDisplayClientData offerDisplayData;
    private bool logTales;

    // Load Cutscene List
    private NiceDictionary<int, NiceDictionary<int, TaleChapterData>> _talesData = new NiceDictionary<int, NiceDictionary<int, TaleChapterData>>();

    /// <summary>
    /// Null whenever no cutscene controller is loaded.
    /// </summary>
    public Camera StoryCamera
    {
        get
        {
            if (_currentTalesCutsceneController != null)
            {
                return _currentTalesCutsceneController.StoryCamera;
            }

            return null;
        }
    }

    // No Cutscene Active
    public bool CurrentlyInCutscene { get { return _currentTalesCutsceneController; } }
    /// <summary>
    /// Builds a new list of tale ids on each access, so loops that read it per index rebuild it on
    /// every iteration of the access.
    /// </summary>
    public List<int> TalesDataIdList { get { return _talesData != null ? _talesData.Keys.ToList() : null; } }

    /// <summary>
    /// Each registration here has a matching removal in OnDisable; adding a listener here without
    /// removing it there would leave it subscribed after the component is disabled.
    /// </summary>
    private void OnEnable()
    {
        // Tales Base
        Messenger.AddListener("SequenceTerminator.OnStateEnter", ReactToSequenceTerminatorEntry);
        Messenger.AddListener("SequenceEntry.OnStateEntered", ReactToSequenceEntry);
        Messenger.AddListener("SequenceEntry.OnStateExit", ReactToSequenceEntryExit);

        Messenger.AddListener(Events.OnTaleSceneEntered, OnTaleSceneEntered);
        Messenger.AddListener(Events.OnTaleSceneExit, OnTaleSceneExited);

        // Tales Scroll Reward System
        Messenger.AddListener<bool>(CharmKing.OnNewLevelPassedEvent_Bool, OnNewLevelCompletedForMainMap);
        Messenger.AddListener<ProgressionType>(CharmKing.OnNewLevelPassedEvent_ProgressionType, OnNewLevelCompletedForProgression);

        // Tales Gameplay UI
        Messenger.AddListener(Events.OnShowTasksUI, ShowTalesUI);
        Messenger.AddListener(Events.OnHideTasksUI, HideTalesUI);

        // Tales Tutorial Interface
        Messenger.AddListener<int>("TalesManager.RequestTalesTutorialEvent", ReactToTutorialRequest);

        // Tales Advancement System
        Messenger.AddListener<TaleTaskButton>(Events.OnCurrentTaleTaskButtonClicked, OnTaskButtonTap);

        // Tales Cutscene Controller
        Messenger.AddListener("CutsceneControllerExit.CutsceneControllerExitState", ReactToCutsceneControllerExitState);

        // Tasks UI
        Messenger.AddListener<int, int>(SequenceAutoProgress.SequenceAutoProgressEvent, IncreaseProgression);

        Messenger.AddListener("TalesManager.OnTalesDataAdded", OnEnableView);
        // listen for big merge event and re-initialize at this point
        Messenger.AddListener("UserData.MergeCompletedMessage", ReactToMergeComplete);

        // Octopus Config
        Messenger.AddListener<AssetByGuidBundleReference>("TalesManager.ChapterDataAvailableEvent", ReactToChapterDataAssetAvailable);
        Messenger.AddListener(SessionAssistantEvents.OnLevelStarted, OnLevelStarted);
        Messenger.AddListener(SessionAssistantEvents.OnGoToMainMap, OnReturnToMap);
        Messenger.AddListener("TalesManager.OnTalesDataAdded", UpdateCalloutState);

        Messenger.AddListener("UserData.MergeCompletedMessage", UpdateCalloutState);

        Messenger.AddListener(SessionAssistantEvents.OnLevelStarted, ResetScrollBuffedValues);
        InstantBuffHandler.AddListener(InstantBuffTypeName, OnInstantBuffApplied);
        Messenger.AddListener(TalesHubBook.OnTalesHubBookUnlockAnimationFinished, OnSurfacePointEnteredFromBookInteraction);
        Messenger.AddListener(TalesHubBook.OnStayTunedDialogClosed, OnSurfacePointEnteredFromBookInteraction);
        Messenger.AddListener(MessengerEvents.TalesManager.OnGoToTaleGameplayRequested, OnGoToTaleGameplayRequested);
        Messenger.AddListener(MessengerEvents.TalesManager.OnGoToTalesHubRequested, OnGoToTalesHubRequested);
        Messenger.AddListener("MessengerEvents.RoyalTournamentSceduleRoyalTournamentOperations", ScheduleRoyalTournamentOperations);
        Messenger.AddListener("MessengerEvents.MainMapStateSceduleDialogsForAppLaunch", ScheduleNewTalesDialog);
        Messenger.AddListener("MessengerEvents.MainMapStateSceduleMapOperations", ScheduleMapOperations);
        Messenger.AddListener(MessengerEvents.TalesManager.RequestEarnMoreScrollsTaleMapFlow, EarnMoreScrollsTaleMapFlow);
        Messenger.AddListener<string, Transform>("MessengerEvents.FlyingTargetAddFlyingTarget_string_transform", OnAddFlyingTarget);
    }

    /// <summary>
    /// Mirrors OnEnable one for one; the handler and the generic types must match exactly for
    /// Messenger to remove each listener.
    /// </summary>
    private void OnDisable()
    {
        // Tales Base
        Messenger.RemoveListener("SequenceTerminator.OnStateEnter", ReactToSequenceTerminatorEntry);
        Messenger.RemoveListener("SequenceEntry.OnStateEntered", ReactToSequenceEntry);
        Messenger.RemoveListener("SequenceEntry.OnStateExit", ReactToSequenceEntryExit);

        Messenger.RemoveListener(Events.OnTaleSceneEntered, OnTaleSceneEntered);
        Messenger.RemoveListener(Events.OnTaleSceneExit, OnTaleSceneExited);

        // Tales Scroll Reward System
        Messenger.RemoveListener<bool>(CharmKing.OnNewLevelPassedEvent_Bool, OnNewLevelCompletedForMainMap);
        Messenger.RemoveListener<ProgressionType>(CharmKing.OnNewLevelPassedEvent_ProgressionType, OnNewLevelCompletedForProgression);

        // Tales Gameplay UI
        Messenger.RemoveListener(Events.OnShowTasksUI, ShowTalesUI);
        Messenger.RemoveListener(Events.OnHideTasksUI, HideTalesUI);

        // Tales Tutorial Interface
        Messenger.RemoveListener<int>("TalesManager.RequestTalesTutorialEvent", ReactToTutorialRequest);

        // Cutscene Controller functions
        Messenger.RemoveListener<TaleTaskButton>(Events.OnCurrentTaleTaskButtonClicked, OnTaskButtonTap);
        Messenger.RemoveListener("CutsceneControllerExit.CutsceneControllerExitState", ReactToCutsceneControllerExitState);

        // Tasks UI
        Messenger.RemoveListener<int, int>(SequenceAutoProgress.SequenceAutoProgressEvent, IncreaseProgression);

        Messenger.RemoveListener("TalesManager.OnTalesDataAdded", OnEnableView);
        Messenger.RemoveListener("UserData.MergeCompletedMessage", ReactToMergeComplete);

        // Octopus Config
        Messenger.RemoveListener<AssetByGuidBundleReference>("TalesManager.ChapterDataAvailableEvent", ReactToChapterDataAssetAvailable);
        Messenger.RemoveListener(SessionAssistantEvents.OnLevelStarted, OnLevelStarted);
        Messenger.RemoveListener(SessionAssistantEvents.OnGoToMainMap, OnReturnToMap);
        Messenger.RemoveListener("TalesManager.OnTalesDataAdded", UpdateCalloutState);

        Messenger.RemoveListener("UserData.MergeCompletedMessage", UpdateCalloutState);

        Messenger.RemoveListener(SessionAssistantEvents.OnLevelStarted, ResetScrollBuffedValues);
        InstantBuffHandler.RemoveListener(InstantBuffTypeName, OnInstantBuffApplied);
        Messenger.RemoveListener(TalesHubBook.OnTalesHubBookUnlockAnimationFinished, OnSurfacePointEnteredFromBookInteraction);
        Messenger.RemoveListener(TalesHubBook.OnStayTunedDialogClosed, OnSurfacePointEnteredFromBookInteraction);
        Messenger.RemoveListener(MessengerEvents.TalesManager.OnGoToTaleGameplayRequested, OnGoToTaleGameplayRequested);
        Messenger.RemoveListener(MessengerEvents.TalesManager.OnGoToTalesHubRequested, OnGoToTalesHubRequested);
        Messenger.RemoveListener("MessengerEvents.RoyalTournamentSceduleRoyalTournamentOperations", ScheduleRoyalTournamentOperations);
        Messenger.RemoveListener("MessengerEvents.MainMapStateSceduleDialogsForAppLaunch", ScheduleNewTalesDialog);
        Messenger.RemoveListener("MessengerEvents.MainMapStateSceduleMapOperations", ScheduleMapOperations);
        Messenger.RemoveListener(MessengerEvents.TalesManager.RequestEarnMoreScrollsTaleMapFlow, EarnMoreScrollsTaleMapFlow);
        Messenger.RemoveListener<string, Transform>("MessengerEvents.FlyingTargetAddFlyingTarget_string_transform", OnAddFlyingTarget);
    }

    /// <summary>
    /// Unregisters the buff handler before the base service teardown.
    /// </summary>
    protected override void OnDestroy()
    {
        InstantBuffHandler.UnregisterHandler();
        base.OnDestroy();
    }

    // MonoBehaviour Instance
    public float TaskScrollWaitBeforeDestroy = 0.3f;

    /// <summary>
    /// Hub listeners and the offer client are created here, before Start begins config parsing and
    /// WaitParseOctopusConfig calls offerDisplayClient.Init.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        
        // Tales Hub
        AwakeTalesHub();

        Log.Message("AWAKE FROM THE DEEP!  " + GetType() + "  " + name);
        
        offerDisplayClient = new TalesOfferDisplayClient(offerDisplayData);
    }

    /// <summary>
    /// Order matters: baked bundles load synchronously first, then config parsing, which waits for
    /// ApiManager and finally calls Initialize.
    /// </summary>
    private void Start()
    {
        if (logTales)
        {
            Log.Message("Tales: Start");
        }

        LoadAllCutsceneData();
        InitScreenShootHelper();

        if (logTales)
        {
            Log.Message("Tales: StartParseOctopusConfig");
        }

        StartParseOctopusConfig(Initialize);

        // Added in Start and not removed in OnDisable, so bundle unloads are tracked as long as
        // the object lives.
        Messenger.AddListener<string>("AssetBundleManager.BundleUnloadedAndDeletedEvent", ReactToBundleTgUnloaded);

        TalesTutorials.ValidateTutorialValuesOnStart();
    }

    /// <summary>
    /// About once per DataQueryUpdateTick seconds (1 by default), resets the royal tournament daily
    /// count after the calendar date has moved past the last scroll grant.
    /// </summary>
    private void Update()
    {
        if (ApiManager.IsInit)
        {
            _lastUpdateTickTimestamp += Time.deltaTime;
            if (_lastUpdateTickTimestamp > DataQueryUpdateTick)
            {
                _lastUpdateTickTimestamp = 0;
                if (MonoSingleton<ApiManager>.Instance.RoyalTournamentScrollsGrantedToday > 0)
                {
                    if (DateTime.Now.Date > MonoSingleton<ApiManager>.Instance.LastScrollAddedTimeStamp.Date)
                    {
                        MonoSingleton<ApiManager>.Instance.RoyalTournamentScrollsGrantedToday = 0;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Refreshes the callout and the analytics context; also rerun after a user data merge when no
    /// cutscene is loaded.
    /// </summary>
    private void Initialize()
    {
        if (logTales)
        {
            Log.Message("Tales: Initialize");
        }

        OnEnableView();
        UpdateTalesContextData();
    }

    #region Interface

    /// <summary>
    /// Loads the initial set of Cutscene Controllers and load in the TalesData Scriptable Objects that reference all of the cutscenes
    /// </summary>
    public void LoadAllCutsceneData()
    {
        if (logTales)
        {
            Log.Message("Tales: LoadAllCutsceneData");
        }

        // Baked tale bundles are loaded synchronously in inspector order, so their data is
        // available before config-driven downloads start.
        foreach (var bundleInitialzier in BakedTalesBundleInitializers)
        {
            ContentAssistant.main.LoadAssetBundleSync(bundleInitialzier.AssetBundleName);
        }
    }
    
    /// <summary>
    /// Instantiates the screenshot helper and parents it under this object; each missing piece logs
    /// and stops.
    /// </summary>
    private void InitScreenShootHelper()
    {
        if (ScreenshootHelper == null)
        {
            Debug.LogError("ScreenshootHelper == null");
            return;
        }

        if (ContentAssistant.main == null)
        {
            Debug.LogError("ScreenshootHelper == null");
            return;
        }

        GameObject go = ContentAssistant.main.LoadAndInstantiateResource(ScreenshootHelper);
        if (go == null)
        {
            Debug.LogError("Can't instantiate ScreenshootHelper");
            return;
        }

        go.transform.parent = this.transform;
    }

    /// <summary>
    /// Only reloads when no chapter is set and a tale is current.
    /// </summary>
    public void CheckCurrentCutsceneDataAndSetIfNull(bool tryFallbackLoad = false)
    {
        if (_currentTalesData == null && VaultData.CurrentTaleId > -1)
        {
            SetCurrentCutsceneData(tryFallbackLoad);
        }
    }

    /// <summary>
    /// Sets which chapter loads in when the next Cutscene Controller is loaded 
    /// </summary>
    public bool SetCurrentCutsceneData(bool tryFallbackLoad = false)
    {
        // Tries the saved tale and chapter first. Failures are logged only when a fallback is
        // allowed; the fallback then picks the lowest tale id that is neither complete nor locked.
        bool loadSuccessful = SetCurrentCutsceneData(VaultData.CurrentTaleId, CurrentTaleProgress.ChapterId, false, tryFallbackLoad);

        if (!loadSuccessful && tryFallbackLoad)
        {
            Log.Message("Unable to load cutscene data for saved tale progress. Trying to load highest");
            // Tries tales in ascending id order and stops at the first whose chapter data can be
            // set.
            foreach (var taleId in _talesData.Keys.OrderBy(taleId => taleId))
            {
                if (!IsTaleCompleted(taleId) && !IsTaleLocked(taleId))
                {
                    VaultData.CurrentTaleId = taleId;
                    CurrentTaleProgress.ChapterId = -1;
                    CurrentTaleProgress.TaskId = -1;

                    // Resets progress to -1 and then copies the saved chapter and task from the
                    // user data entry if one exists. A saved chapter id not present in _talesData
                    // is reset to chapter 0 first.
                    if (MonoSingleton<ApiManager>.Instance.UserData.TalesData.TalesProgress.ContainsKey(taleId))
                    {
                        var chapterId = MonoSingleton<ApiManager>.Instance.UserData.TalesData.TalesProgress[taleId].ChapterId;
                        if (!_talesData[taleId].ContainsKey(chapterId))
                        {
                            MonoSingleton<ApiManager>.Instance.UserData.TalesData.TalesProgress[taleId].ChapterId = 0;
                        }

                        CurrentTaleProgress.ChapterId = MonoSingleton<ApiManager>.Instance.UserData.TalesData.TalesProgress[taleId].ChapterId;
                        CurrentTaleProgress.TaskId = MonoSingleton<ApiManager>.Instance.UserData.TalesData.TalesProgress[taleId].TaskId;
                    }

                    loadSuccessful = SetCurrentCutsceneData(VaultData.CurrentTaleId, CurrentTaleProgress.ChapterId);
                    if (loadSuccessful)
                    {
                        break;
                    }
                }
            }
            if (!loadSuccessful)
            {
                Log.Error("Unable to load any cutscene data. All found tales complete or locked.");
            }
        }

        return loadSuccessful;
    }

    /// <summary>
    /// Sets the chapter directly, skipping the existence and enabled checks of the other overloads.
    /// </summary>
    public bool SetCurrentCutsceneData(TaleChapterData taleData)
    {
        _currentTalesData = taleData;

        return true;
    }

    /// <summary>
    /// Sets which chapter loads in when the next Cutscene Controller is loaded 
    /// </summary>
    /// <param name="taleId"> </param>
    /// <param name="chapterId"></param>
    /// <param name="overrideEnabled">If enabled is false, this will allow it to load anyway. Used for cutscene editing.</param>
    public bool SetCurrentCutsceneData(int taleId, int chapterId, bool overrideEnabled = false, bool logErrorOnLoadFail = false)
    {
        if (logTales)
        {
            Log.Message("Tales: SetCurrentCutsceneData");
        }

        // Requires a known tale and chapter, an enabled chapter unless overrideEnabled is set, and
        // a live data object.
        if (_talesData.ContainsKey(taleId) && _talesData[taleId].ContainsKey(chapterId))
        {
            if (overrideEnabled || _talesData[taleId][chapterId].Enabled)
            {
                if (_talesData[taleId][chapterId])
                {
                    _currentTalesData = _talesData[taleId][chapterId];
                    return true;
                }
            }
        }

        if (logErrorOnLoadFail)
        {
            // Reports the first failing check in the same order as the conditions above.
            string reason = !_talesData.ContainsKey(taleId) ? "unknown tale id" : !_talesData[taleId].ContainsKey(chapterId) ? "unknown chapter id" :
                !_talesData[taleId][chapterId].Enabled ? "chapter or tale not enabled" : !_talesData[taleId][chapterId] ? "chapter data object null" : "unknown";
            Log.Error(String.Format("Unable to set cutscene data for tale id {0}, chapter is {1}. Reason {2}", taleId, chapterId, reason));
        }

        return false;
    }

    /// <summary>
    /// Resets the saved task to 0 when it is beyond the highest sequence selector of the loaded
    /// chapter. This guards against a saved task that no longer exists in the chapter data.
    /// </summary>
    private void ValidateCurrentTaskData()
    {
        if (_currentTalesData && MonoSingleton<ApiManager>.HasInstance() && ApiManager.IsInit)
        {
            if (CurrentTaleProgress.TaskId > _currentTalesData.Sequences.Max(seq => seq.SequenceSelector))
            {
                CurrentTaleProgress.TaskId = 0;
            }
        }
    }

    public void LoadCutsceneData(TaleChapterData data)
    {
        if (logTales)
        {
            Log.Message("Tales: LoadCutsceneData");
        }

        ValidateAndAssignCutsceneData(data);
    }

    public void LoadAllCutscenesData()
    {
    }

    /// <summary>
    /// Adds the chapter under its tale id, creating the tale entry if needed. A duplicate chapter
    /// id keeps the first asset, but the data-added message is broadcast either way.
    /// </summary>
    private void AddTaleData(TaleChapterData data)
    {
        if (logTales)
        {
            Log.Message("Tales: AddTaleData");
        }

        if (!_talesData.ContainsKey(data.TaleCommonData.TaleOctopusIdentifier))
        {
            _talesData.Add(data.TaleCommonData.TaleOctopusIdentifier, new NiceDictionary<int, TaleChapterData>());
        }

        if (!_talesData[data.TaleCommonData.TaleOctopusIdentifier].ContainsKey(data.ChapterOctopusIdentifier))
        {
            _talesData[data.TaleCommonData.TaleOctopusIdentifier].Add(data.ChapterOctopusIdentifier, data);
        }

        Messenger.Broadcast("TalesManager.OnTalesDataAdded");
    }

    /// <summary>
    /// Returns the first chapter the dictionary enumerates for the tale; tale-level fields such as
    /// common data and bundled prefab are read from it.
    /// </summary>
    private TaleChapterData GetFirstTaleChapterData(int taleId)
    {
        if (_talesData != null && _talesData.ContainsKey(taleId))
        {
            var talesForId = _talesData[taleId];
            if (talesForId != null && talesForId.Count > 0)
            {
                return talesForId.First().Value;
            }
        }

        Debug.LogWarning("GetFirstTaleChapterData not found for tale id: " + taleId);
        return null;
    }

    public AssetByGuidBundleReference GetTaleAssetBundleReference(int taleId)
    {
        var taleData = GetFirstTaleChapterData(taleId);
        if (taleData != null)
        {
            return taleData.BundledTalePrefab;
        }

        Debug.LogWarning("GetTaleAssetBundleReference not found for tale id: " + taleId);
        return null;
    }

    /// <summary>
    /// A negative id means the current tale; a tale with no chapters yields null after a warning.
    /// </summary>
    public TaleCommonData GetTaleCommonData(int taleId = -1)
    {
        if (taleId < 0)
        {
            taleId = MonoSingleton<ApiManager>.Instance.TalesData.CurrentTaleId;
        }

        var firstTaleChapter = GetFirstTaleChapterData(taleId);
        if (firstTaleChapter != null)
        {
            return firstTaleChapter.TaleCommonData;
        }

        Debug.LogWarning("GetTaleCommonData not found for tale id: " + taleId);
        return null;
    }

    private bool appFocusDetected;

    /// <summary>
    /// Pause or focus events during a load set this flag, which makes
    /// StopLoadingAndReturnToHubIfNeed send the player back to the hub.
    /// </summary>
    public void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            appFocusDetected = true;
        }
    }

    public void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            appFocusDetected = true;
        }
    }

    /// <summary>
    /// Adds the tale's audio group, makes sure its asset bundle is requested, instantiates the
    /// cutscene and waits for its controller. On success it sizes the selector range, loads the
    /// tasks UI and shows the controller.
    /// </summary>
    private IEnumerator DoSceneLoadWork()
    {
        int taleIx = 0;
        if (_currentTalesData != null && _currentTalesData.TaleCommonData != null)
        {
            taleIx = _currentTalesData.TaleCommonData.TaleOctopusIdentifier;
        }
        else
        {
            Log.Error("BAD tale index, unknown");
        }

        AudioAssistant.AudioGroup taleAudio = AudioAssistant.AudioGroup.tales;
        // The group index is the tales group offset by the tale id. For example, tale 2 uses tales
        // + 2; a result outside 0 to COUNT - 1 falls back to group 0.
        taleIx += (int) taleAudio;
        if ((taleIx < 0) || (taleIx >= (int) AudioAssistant.AudioGroup.COUNT))
        {
            Log.Error("BAD AudioBank tale index=" + taleIx + "...using 0");
            taleIx = 0;
        }

        taleAudio = (AudioAssistant.AudioGroup) taleIx;
        MonoService<AudioAssistant>.Instance.AddAudioSFXgroup(taleAudio);

        ValidateTaleBundleLoaded(_currentTalesData.TaleCommonData.TaleOctopusIdentifier);

        yield return LoadCutscene(_currentTalesData.BundledTalePrefab);

        // Wait until Tales Cutscene Controller is created [unity' awake]
        do
        {
            // Exits when the controller has registered or an error was flagged.
            yield return null;
        } while (!_currentTalesCutsceneController && !_loadingErrorDetected);

        if (!_loadingErrorDetected)
        {
            // The selector range ends at the highest sequence selector of the chapter, not the
            // sequence count.
            _currentTalesCutsceneController.SequenceSelectorMax =
                _currentTalesData.Sequences.Max(seq => seq.SequenceSelector);

            LoadTalesTasksUI();

            _currentTalesCutsceneController.gameObject.SetActive(true);

            if (logTales)
            {
                Log.Message("Tales: CurrentCutsceneLoadingCoroutine 2.5");
            }
        }
    }

    /// <summary>
    /// Loads the current chapter with input blocked. It waits for UI animations, runs the scene
    /// load, frees memory, hides LoadingTales and announces scene entry. Afterwards it records the
    /// load-time report and clears _loadingCoroutine, which LoadCurrentCutscene checks to avoid
    /// starting a second load.
    /// </summary>
    private IEnumerator CurrentCutsceneLoadingCoroutine(bool retryAttempt)
    {
        ControlAssistant.main.DisableUIInput();

        yield return null; // yield 1 frame to let prev unloaded logic work before we start monitoring
        AudioAssistant.main.StopAllLoopingSounds(); //this necessary to avoid crash track though it may generates some noise from stopped sound, it's better to keep it here
        // always discard since it's tied to some unload things...
        DiscardLoadTimeMonitor();
        _loadingPerformanceReport = null;
        // A fresh PerformanceMonitor times this load; the report it produces is sent with the next
        // task unlock in TryUnlockNextTask.
        _loadTimeMonitor = gameObject.AddComponent<PerformanceMonitor>();

        IsPlayingTale = true;

        appFocusDetected = false;
        if (logTales)
        {
            Log.Message("Tales: CurrentCutsceneLoadingCoroutine enter");
        }

        // First attempts wait an extra 0.3 seconds before the animation wait below; retries go
        // straight to it.
        if (!retryAttempt)
        {
            yield return new WaitForSeconds(0.3f);
            while (UIAssistant.animationCount > 0 || RectTransformFlyInComponent.ActiveTweens > 0)
            {
                yield return null;
            }
        }

        while (UIAssistant.animationCount > 0 || RectTransformFlyInComponent.ActiveTweens > 0)
        {
            yield return null;
        }

        if (logTales)
        {
            Log.Message("Tales: CurrentCutsceneLoadingCoroutine 2");
        }
        bool errorLoadingCutscene = false;
        if (_currentTalesData)
        {
            yield return DoSceneLoadWork();

            errorLoadingCutscene = _loadingErrorDetected;
            if (logTales)
            {
                Log.Message("Tales: CurrentCutsceneLoadingCoroutine 3");
            }

            // The returned operation is not awaited; unused assets are released in the background.
            Resources.UnloadUnusedAssets();
            GC.Collect();

            UIAssistant.Instance.HideDialog("LoadingTales", false, true);
            while (UIAssistant.animationCount > 0)
            {
                yield return null;
            }

            if (logTales)
            {
                Log.Message("Tales: CurrentCutsceneLoadingCoroutine 4");
            }

            Messenger.Broadcast(Events.OnTaleSceneEntered);
        }
        else
        {
            errorLoadingCutscene = true;
        }

        if (logTales)
        {
            Log.Message("Tales: CurrentCutsceneLoadingCoroutine EXIT");
        }

        // The report's duration is sent with the first task unlock after the load, then cleared.
        _loadingPerformanceReport = DiscardLoadTimeMonitor();

        ControlAssistant.main.EnableUIInput();

        // A loading error, or a pause or focus change during the load, sends the player back to
        // the hub.
        StartCoroutine(StopLoadingAndReturnToHubIfNeed(errorLoadingCutscene));

        _loadingCoroutine = null;
    }

    /// <summary>
    /// Waits for any running game-flow transition to end before requesting TalesHubState; without
    /// an error or a focus change it does nothing.
    /// </summary>
    private IEnumerator StopLoadingAndReturnToHubIfNeed(bool force)
    {
        if (force || appFocusDetected)
        {
            appFocusDetected = false;
            Debug.LogError("Taking back to map scene from loading");
            if (_loadingCoroutine != null)
            {
                StopCoroutine(_loadingCoroutine);
                _loadingCoroutine = null;
            }
            yield return new WaitUntil(() => !GameFlowAssistant.main.TransitionInProgress);
            GameFlowAssistant.RequestStateChange(TalesHubState);
        }
    }



    /// <summary>
    /// Instantiates the cutscene prefab asynchronously. The spawned controller is assigned through
    /// the TalesCutsceneControllerCreated message rather than from the load callback. A failure
    /// callback or a LoadTaleTimeout expiry sets _loadingErrorDetected.
    /// </summary>
    public IEnumerator LoadCutscene(AssetByGuidBundleReference bundleRef)
    {
        // The listener is removed first so that repeated loads never leave two subscriptions.
        Messenger.RemoveListener<TalesCutsceneController>("TalesCutsceneController.TalesCutsceneControllerCreated", ValidateAndAssignCutsceneController);

        _loadingErrorDetected = false;

        if (logTales)
        {
            Log.Message("Tales: LoadCutscene resourcePath");
        }
        if (_currentTalesCutsceneController)
        {
            Log.Error(String.Format("Attempted to load cutscene controller at path {0} before other controller {1} was unloaded!",
                bundleRef, _currentTalesCutsceneController.name));
            yield break;
        }

        Messenger.AddListener<TalesCutsceneController>("TalesCutsceneController.TalesCutsceneControllerCreated", ValidateAndAssignCutsceneController);

        // The reference box lets the async callback report completion to this coroutine.
        ReferenceValue<bool> loadComplete = new ReferenceValue<bool>(false);
        var timer = 0f;
        ContentAssistant.main.LoadAndInstantiateResourceAsync(bundleRef, null, Vector3.zero, Quaternion.identity, go =>
        {
            loadComplete.Value = true;
            TalesCutsceneController controller = go.GetComponent<TalesCutsceneController>();
            if (controller)
            {
                controller.Initialize();
            }
            else
            {
                Log.Error(String.Format("Instantiated object {0} as cutscene controller though it has no TalesCutsceneController!",
                    go ? go.name : "NULL"));
            }
            // The loaded object is left inactive; DoSceneLoadWork activates it once the controller
            // has been assigned.
            go.SetActive(false);
        }, () => _loadingErrorDetected = true);
        // Uses scaled frame time, so with the default of 30 the wait is about 30 seconds of game
        // time.
        do
        {
            yield return null;
            timer += Time.deltaTime;
        } while (!loadComplete.Value && timer < LoadTaleTimeout);

        if (timer >= LoadTaleTimeout)
        {
            Log.Error($"Unable to load Tale {bundleRef.AssetName} in less than {LoadTaleTimeout} seconds.");
            if (ContentAssistant.CurrentLoadAsyncRequest != null)
            {
                Debug.LogError($"ContentAssistant.CurrentLoadAsyncRequest.IsDone: {ContentAssistant.CurrentLoadAsyncRequest.IsDone()}");
            }
            _loadingErrorDetected = true;
        }
    }

    /// <summary>
    /// Rejects a null or destroyed chapter asset. CreateCommonLocSource must run before
    /// AddTaleData, because it only acts while the tale id is still absent from _talesData.
    /// </summary>
    private bool ValidateAndAssignCutsceneData(TaleChapterData go)
    {
        if (!go)
        {
            Log.Error(String.Format("Object {0} was loaded as a cutscene data but is not a TaleData!", (object) go != null ? go.name : "NULL"));
            return false;
        }

        CreateCommonLocSource(go);

        AddTaleData(go);

        return true;
    }

    /// <summary>
    /// Runs once per tale, for its first chapter asset. It instantiates the tale's shared
    /// localisation object under this manager and, when a font loader exists, registers the tale's
    /// language font associations.
    /// </summary>
    private void CreateCommonLocSource(TaleChapterData data)
    {
        if (_talesData.ContainsKey(data.TaleCommonData.TaleOctopusIdentifier) == false &&
            data.TaleCommonData.TaleCommonLocalizationData != null)
        {
            Instantiate(data.TaleCommonData.TaleCommonLocalizationData.gameObject, transform);

            var LanguageFontAssociations = data.TaleCommonData.LanguageFontAssociations;
            if (LanguageFontAssociations != null && LanguageFontAssociations.Length > 0 && MonoService<CkFontLoader>.HasInstance())
            {
                MonoService<CkFontLoader>.Instance.LoadAuxiliaryLanguageFontAssociations(LanguageFontAssociations, true);
            }
        }
    }

    /// <summary>
    /// One-shot handler for the controller-created message. A controller arriving after a load
    /// error is destroyed. Otherwise tap state is reset, the saved task is validated, and the
    /// controller's sequence selector is started from it before the listener is removed.
    /// </summary>
    private void ValidateAndAssignCutsceneController(TalesCutsceneController controller)
    {
        if (_loadingErrorDetected)
        {
            Destroy(controller.gameObject);
            return;
        }

        if (logTales)
        {
            Log.Message("Tales: ValidateAndAssignCutsceneController");
        }

        _sequenceJustEntered = false;
        _waitingForTaskInput = false;
        _currentTalesCutsceneController = controller;
        if (!_currentTalesCutsceneController)
        {
            Log.Error("Object was loaded as a cutscene controller but lacks a TalesCutsceneController component!");
            return;
        }

        // Tale ids listed in chapterEndGlitchTaleIds set doExitGlitchFix on their controller.
        if (chapterEndGlitchTaleIds != null && chapterEndGlitchTaleIds.Contains(GetCurrentTaleID()))
        {
            _currentTalesCutsceneController.doExitGlitchFix = true;
        }

        ValidateCurrentTaskData();
        _currentTalesCutsceneController.InitializeSequenceSelector(CurrentTaleProgress.TaskId);

        Messenger.RemoveListener<TalesCutsceneController>("TalesCutsceneController.TalesCutsceneControllerCreated",
            ValidateAndAssignCutsceneController);
    }

    public void UnloadCurrentCutsceneData()
    {
        if (_currentTalesData)
        {
            _currentTalesData = null;
        }
    }

    /// <summary>
    /// Broadcasts OnTaleSceneExit in both branches, so OnTaleSceneExited always stops looping
    /// sounds and updates the callout.
    /// </summary>
    public void ExitFromTale(bool unloadTale = true, Action onComplete = null)
    {
        IsPlayingTale = false;

        if (unloadTale)
        {
            var completeCallback = onComplete;
            UnloadCurrentCutscene(false, completeCallback);
        }
        else
        {
            HideAllTalesVisualInstant();
        }

        Messenger.Broadcast(Events.OnTaleSceneExit);
    }

    /// <summary>
    /// Clears sequence sprites, destroys the tasks UI and the controller, and re-enables the main
    /// game camera. onComplete runs on every path: after the bundle unload request if one is asked
    /// for, otherwise at once. When nothing is loaded, it only calls onComplete.
    /// </summary>
    public void UnloadCurrentCutscene(bool requestUnloadBundle = false, Action onComplete = null)
    {
        if (logTales)
        {
            Log.Message("Tales: UnloadCurrentCutscene");
        }

        _sequenceJustEntered = false;
        if (_currentTalesCutsceneController)
        {
            if (_currentTalesData && _currentTalesData.Sequences != null)
            {
                foreach (var seq in _currentTalesData.Sequences)
                {
                    seq.ClearSprite();
                }
            }

            UnloadTalesTasksUI();
            Destroy(_currentTalesCutsceneController.gameObject);

            // The bundle name is read from _currentTalesData here, so chapter data must still be
            // set when an unload with bundle release is asked for.
            if (requestUnloadBundle)
            {
                StartCoroutine(RequestUnloadTaleBundleAfterOperation(null, _currentTalesData.BundledTalePrefab.AssetBundleName, onComplete));
            }
            else if (onComplete != null)
            {
                onComplete();
            }


            _currentTalesCutsceneController = null;
            GameCamera.main.gameObject.SetActive(true);
        }
        else if (onComplete != null)
        {
            onComplete();
        }
    }

    /// <summary>
    /// With a null operation, the yield waits one frame before the bundle unload is requested.
    /// </summary>
    private IEnumerator RequestUnloadTaleBundleAfterOperation(AsyncOperation operation, string bundleName,
        Action onComplete)
    {
        yield return operation;
        ContentAssistant.main.RequestUnloadAssetBundle(bundleName);
        if (onComplete != null)
        {
            onComplete();
        }
    }

    /// <summary>
    /// A tap counts only when the controller is active, MinimumTapThreshold has passed since the
    /// last tap, and neither the task buttons nor a fresh sequence entry are holding input. For
    /// example, with a threshold of 0.5, a tap 0.4 s after the previous one is rejected.
    /// </summary>
    public bool RequestTap(float _lastTapTimestamp)
    {
        bool uiReady = _currentTalesCutsceneController &&
            _currentTalesCutsceneController.gameObject.activeSelf &&
            Time.realtimeSinceStartup > MinimumTapThreshold + _lastTapTimestamp &&
            !_waitingForTaskInput;

        return uiReady && !_sequenceJustEntered;
    }

    /// <summary>
    /// If the scrolls cover the task, progress is paid and advanced first; then the controller's
    /// selector is moved forward to match before the completion effect plays.
    /// </summary>
    public void OnTaskButtonTap(TaleTaskButton currentButton)
    {
        if (_DoTaskCompleteSequence != null) { return; }

        if (TryUnlockNextTask())
        {
            _currentTalesCutsceneController.SequenceSelector++;
            StartCoroutine(DoTaskCompleteSequence(currentButton));
        }
    }

    [Space]
    public float WaitAfterClickedOnTheCompletebutton;
    private GameObject _taleUIScroll;
    private GameObject _taleUIScrollImpact;
    private GameObject _taleUIScrollSpawn;
    [HideInInspector] public bool IsScrollFlying;
    private IEnumerator _DoTaskCompleteSequence;
    
    public const string ScrollFlyRestoreKey = "ScrollFlyRestoreKey";

    /// <summary>
    /// Checks the balance against the task cost. If affordable, it sends the analytics event,
    /// deducts the cost, advances progress and saves; otherwise nothing changes. For example,
    /// balance 5 and cost 3 leaves 2. A null current task is not handled here.
    /// </summary>
    protected bool TryUnlockNextTask()
    {
        TaleChapterData.SequenceData task = GetCurrentTaskData();
        int taskCost = _currentTalesData.GetTaskCost(task.SequenceSelector);

        if (MonoSingleton<ApiManager>.Instance.ScrollBalance >= taskCost)
        {
            // Analytics Start
            TalesEventMonitor.TalesEventArgs ea = TalesEventMonitor.TalesEventArgs.Create(
                taskCost, _currentTalesData.TaleCommonData.TaleOctopusIdentifier, task.SequenceGroup, GetCurrentTaskId(),
                _currentTalesData.TaleCommonData.StoryName,
                _loadingPerformanceReport != null && _loadingPerformanceReport.MonitoringDuration > 0f ? _loadingPerformanceReport.MonitoringDuration : -1f,
                _currentTalesData.ChapterOctopusIdentifier, _currentTalesData.ChapterName);
            MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<TalesEventMonitor>(ea);
            // Analytics End
            MonoSingleton<ApiManager>.Instance.ScrollBalance -= taskCost;

            // Clearing the report means later unlocks in the same session report a load time of
            // -1.
            _loadingPerformanceReport = null;
            IncrementCurrentTask();
            MonoSingleton<ApiManager>.Instance.SaveLocal();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Retires the monitor component and returns its report, or null when none is running.
    /// </summary>
    private PerformanceMonitor.PerformanceReport DiscardLoadTimeMonitor()
    {
        if (_loadTimeMonitor)
        {
            PerformanceMonitor.PerformanceReport report = _loadTimeMonitor.Retire();
            _loadTimeMonitor = null;
            return report;
        }

        return null;
    }

    private void ReactToSequenceTerminatorEntry()
    {
    }

    /// <summary>
    /// While a sequence is just entered, RequestTap rejects taps until the entry state exits.
    /// </summary>
    private void ReactToSequenceEntry()
    {
        _sequenceJustEntered = true;
    }

    private void ReactToSequenceEntryExit()
    {
        _sequenceJustEntered = false;
    }

    private void ReactToTutorialRequest(int tutorialId)
    {
        MonoSingleton<TalesTutorials>.Instance.ShowTaleTaskTutorial(tutorialId);
    }

    private bool forceExit;

    /// <summary>
    /// When the cutscene controller exits, an enabled next chapter reloads gameplay at task 0.
    /// Otherwise the cutscene is unloaded, the chapter data cleared, and the finish events
    /// broadcast with _cachedTaleId.
    /// </summary>
    private void ReactToCutsceneControllerExitState()
    {
        Log.Message("ReactToCutsceneControllerExitState()");
        // The next chapter must exist in _talesData for the same tale and be enabled; a negative
        // next id fails the lookup and ends the tale.
        if (!forceExit && _currentTalesData && _talesData[_currentTalesData.TaleCommonData.TaleOctopusIdentifier].ContainsKey(_currentTalesData.NextChapterIdentifier) &&
            _talesData[_currentTalesData.TaleCommonData.TaleOctopusIdentifier][_currentTalesData.NextChapterIdentifier].Enabled)
        {
            IsTransitionToNextChapter = false;
            CurrentTaleProgress.TaskId = 0;
            SetCurrentCutsceneData(_currentTalesData.TaleCommonData.TaleOctopusIdentifier, _currentTalesData.NextChapterIdentifier);
            MonoSingleton<ApiManager>.Instance.SaveLocal();
            // Go to Tale main scene
            GameFlowAssistant.RequestStateChange(TalesGameplayState);
        }
        else
        {
            forceExit = false;
            IsTransitionToNextChapter = false;
            UnloadCurrentCutscene();
            _currentTalesData = null;
            Messenger.Broadcast("TalesManager.OnCurrentTaleFinished");
            Messenger.Broadcast("TalesManager.OnTaleWithIdFinished_IntParam", _cachedTaleId);
        }
    }

    /// <summary>
    /// After a user data merge, reinitialises when no cutscene is loaded; during a cutscene, it
    /// shows the emergency exit dialog instead.
    /// </summary>
    private void ReactToMergeComplete()
    {
        if (!_currentTalesCutsceneController)
        {
            Initialize();
        }
        else
        {
            Log.Warning("UserData.Merge occurred while user in Tales screen. If merged to higher Tale, this could result in bad Tales save state!");
            Log.Warning("UseEmergencyExit()  informing user of account merge, and exiting out to Map, user will have to re-load tales");
            StartCoroutine(UseEmergencyExit());
        }

        UpdateTalesContextData();
    }

    public void TestEmergencyExit()
    {
        StartCoroutine(UseEmergencyExit());
    }

    /// <summary>
    /// Shows an error dialog whose OK button runs DoExit, which acts as a click on the map button.
    /// </summary>
    private IEnumerator UseEmergencyExit()
    {
        Log.Warning("Enter UseEmergencyExit()");

        yield return null;

        Action onComplete = DoExit;
        StandardDialog.Show(CkLocalizationManager.OopsTerm, CkLocalizationManager.OopsThereWasAProblemTerm,
            true,
            "OK", null, null, onComplete);

        yield return null;
    }

    public void DoExit()
    {
        Log.Warning("Do UseEmergencyExit()");
        MainMenuBottomBarController.PerformClick(typeof (MainMenuMapButton));
    }

    /// <summary>
    /// Loads the chapter asset asynchronously; success goes through LoadCutsceneData into
    /// _talesData, and failure logs the bundle and asset names.
    /// </summary>
    private void ReactToChapterDataAssetAvailable(AssetByGuidBundleReference assetRef)
    {
        ContentAssistant.main.LoadResourceAsync<TaleChapterData>(assetRef, LoadCutsceneData, () =>
        {
            Log.Error(String.Format("Failed to load chapter data resource {0}",
                assetRef == null ? "NULL" : assetRef.AssetBundleName + " : " + assetRef.AssetName));
        });
    }

    #endregion

    #endregion

    public int[] chapterEndGlitchTaleIds;

    /// <summary>
    /// The minimum amount of time that must elapse before another tap is registered as valid.
    /// </summary>
    public float MinimumTapThreshold = 0.5F;

    /// <summary>
    /// Checked by CanGrantRoyalTournamentScroll against ApiManager's count for the current day.
    /// </summary>
    public int MaximumRoyalTournamentScrollsPerDay = 20;

    /// <summary>
    /// For the instant scroll multiplier, the unbuffed value is ScrollsPerLevelDefault (1); other
    /// buff types fall back to the given default.
    /// </summary>
    public bool TryGetOriginalBuffableValue(RewardType buff, out float value, float defaultValue = default(float))
    {
        if (buff == InstantBuffTypeName)
        {
            value = ScrollsPerLevelDefault;
            return true;
        }

        value = defaultValue;
        return false;
    }

    public bool TryGetFinalBuffableValue(RewardType buff, out float value, float defaultValue = default(float))
    {
        return InstantBuffHandler.TryGetFinalBuffableValue(buff, out value, defaultValue);
    }

    /// <summary>
    /// The scroll buff is shown only outside the map tutorial, on a level that could earn a scroll,
    /// and while a scroll is pending.
    /// </summary>
    public bool CanDisplayBuff(RewardType buff)
    {
        if (buff == InstantBuffTypeName)
        {
            return !IsMapTutorialActive() && _eligibleForScrollAfterLevelCompletion && _pendingScroll;
        }
        return false;
    }

    public bool TryGetBuffIconName(RewardType buff, out string name)
    {
        if (buff == InstantBuffTypeName)
        {
            name = buff.ToString();
            return true;
        }

        name = null;
        return false;
    }

    public bool TryGetBuffIconPrefab(RewardType buff, out GameObject prefab)
    {
        prefab = null;
        return false;
    }

    /// <summary>
    /// The buff type this manager answers for in the IBuffable methods.
    /// </summary>
    public RewardType InstantBuffTypeName => RewardType.scrolls_multiplier_instant;

    /// <summary>
    /// Created on first access and shared by all buff calls.
    /// </summary>
    public BuffHandlerBase InstantBuffHandler
    {
        get
        {
            if (_handler == null)
            {
                _handler = new InstantBuffHandler(this);
            }

            return _handler;
        }
    }

    private InstantBuffHandler _handler;

    /// <summary>
    /// A static field, initialised before any instance fields, so _defaultLevelReward can use it in
    /// its initialiser.
    /// </summary>
    private static readonly int _scrollsPerLevelDefault = 1;

    /// <summary>
    /// Runs at each level start, so a buff from a previous level does not carry over.
    /// </summary>
    private void ResetScrollBuffedValues()
    {
        InstantBuffHandler.ResetBuffableValues(InstantBuffTypeName);
    }

    /// <summary>
    /// After a scroll buff is applied, the scheduled restore entry is rewritten with the buffed
    /// amount, so a restore grants the same count the fly would.
    /// </summary>
    private void OnInstantBuffApplied(BuffDataResponse response)
    {
        InstantBuffHandler.OnBuffApplied(response);
        if (response.BuffType == RewardType.scrolls)
        {
            var restoreModifiedScrollReward = new List<RewardData>()
            {
                new RewardData()
                {
                    Type = RewardType.scrolls,
                    Amount = ScrollsPerLevelModified,
                }
            };
            MonoService<RewardAssistant>.Instance.OverwriteScheduledRewardsRestore(restoreModifiedScrollReward, ScrollFlyRestoreKey);
        }
    }

    public bool IsEligibleForBuff()
    {
        return true;
    }

    public float GetLastBuffDelta(RewardType buffType)
    {
        return InstantBuffHandler.GetLastBuffedDelta(buffType);
    }

    public void OnReturnToMap()
    {
        if (_currentTalesData && !IsMapTutorialActive())
        {
            // cutscene should have already restarted, therefore the more appropriate listener will be triggered
            return;
        }
    }

    /// <summary>
    /// Both requests are queued through GameFlowAssistant rather than switching states directly.
    /// </summary>
    public void OnGoToTaleGameplayRequested()
    {
        GameFlowAssistant.RequestStateChange(TalesGameplayState);
    }

    public void OnGoToTalesHubRequested()
    {
        GameFlowAssistant.RequestStateChange(TalesHubState);
    }
}
