/*
 * Runs a crown-scoring tournament event: it builds the event's level list from a configured level
 * range minus exclusions, shuffled by a configured seed, and keeps a leaderboard score in step
 * with locally saved progress. A won event level grants one crown reward, handles scrolls, and
 * sets a flag. A later scheduling message reads that flag and queues a crown fly animation from
 * the level button to the banner. Crown-multiplier instant buffs add their rounded-up delta to the
 * score through the same path as GrantCrown, which goes through IncrementProgressScore and then
 * the leaderboard. Region visuals and docked icons are loaded lazily from asset bundles the first
 * time they are needed.
 */
using System;
using System.Linq;
using SharedCore;

using System.Collections;
using System.Collections.Generic;
using SyleRex;
using SyleRex.TG;
using SyleRex.TG.Mediator;
using static SyleRex.TG.Mediator.Leaderboard;
using SyleRex.TG.Mediator.Leaderboards;
using UnityEngine;
using UnityEngine.UI;
using Math = System.Math;
using Random = System.Random;
using Facebook.Unity;

/// <summary>
/// Event controller that is also an IBuffable target, so the instant buff handler can query and
/// apply the crown multiplier through the TryGet… and CanDisplayBuff members below.
/// </summary>
public class RoyalTournamentEvent : TournamentBaseEvent, IBuffable
{
	private const string UPDATE_LITERAL = "RoyalTournamentUpdate";
	private const string DETAILS_LITERAL = "RoyalTournamentChallengeDetails";
	/// <summary>
	/// Keys looked up in the event config through GameEvent.GetInt and GameEvent.TryGetString when
	/// the level list is built.
	/// </summary>
	private const string LEVELS_RANGE_START = "levels_range_start";
	private const string LEVELS_RANGE_END = "levels_range_end";
	private const string SEED = "seed";
	/// <summary>
	/// Config key whose value is a comma-separated list of level numbers to leave out of the range.
	/// </summary>
	private const string EXCLUSIONS = "exceptions";

	/// <summary>
	/// Fixed reward of one crown that OnLevelPassed grants for each won event level, whatever the
	/// current buff value is.
	/// </summary>
	private static readonly List<RewardData> _singleCrownReward = new List<RewardData>
	{
		new RewardData(RewardType.crown, 1)
	};

	public const string ScheduleScrollRewardKey = "RoyalTournament.ScheduledScroll";

	protected InjectableIconBase InjectableDockedEventUIIconAssetBundle;
	protected InjectableIconBase InjectableDockedUIBackButtonAssetBundle;

	/// <summary>
	/// Set once in the constructor from the event's leaderboard id; IsEnrolled treats null as not
	/// enrolled.
	/// </summary>
	private SyleRex.TG.Mediator.Leaderboards.TGRoyalTournamentLeaderboard leaderboard;

	protected RegionManager.RegionDefinition _regionDefinition;
	protected RegionsMetadata.Metadata _metadata;
	protected RegionDisplayData _regionDisplayData;
	/// <summary>
	/// Destination of the crown fly animation, either injected by message or taken from the current
	/// banner UI.
	/// </summary>
	private Transform _injectableCrownTarget;
    private InstantBuffHandler _handler;
    /// <summary>
    /// Crown increment from the most recent buff application, reported as extra points until
    /// ResetExtraPointsEarned sets it to 0.
    /// </summary>
    private int _lastPointsDelta;

    /// <summary>
    /// Parsed exclusion numbers, built on the first call to GetExclusions and reused after that.
    /// </summary>
    private List<int> cachedExclusions;
    private const int _crownsForLevelCompleteDefault = 1;
    private FlyingObjectOnSceneOperation _crownOperationPrefab;
    /// <summary>
    /// Set when an event level is won and cleared once the crown fly operation has been scheduled,
    /// so each win schedules the animation at most once.
    /// </summary>
    private bool _pendingPostLevelAnimation;


    /// <summary>
    /// The level list is filled first, then the leaderboard is fetched; the score resend and the
    /// name and avatar update both depend on that leaderboard.
    /// </summary>
    public RoyalTournamentEvent(TGBaseGameEvent gameEvent) : base(gameEvent)
    {
        UpdatedLevelsList(gameEvent);

        leaderboard = gameEvent.Leaderboard<TGRoyalTournamentLeaderboard>(gameEvent.LeaderboardId?.ToString());

        if (IsActive) {
            ResendScoreIfNeeded();
        }

        OnFbUpdated();
    }
    
    
    /// <summary>
    /// Returns the injected target if there is one; otherwise it caches the current banner
    /// transform, or returns null while no banner exists.
    /// </summary>
    protected Transform GetCrownFXTarget()
    {
        if (_injectableCrownTarget == null && RegionManager.Instance != null && RegionManager.Instance.CurrentBannerUI != null) {
            _injectableCrownTarget = RegionManager.Instance.CurrentBannerUI.transform;
        }

        return _injectableCrownTarget;
    }
    /// <summary>
    /// Crowns for a won level: the handler's final multiplier value rounded up, with a default of
    /// 1. For example, a buffed value of 1.5 gives CeilToInt(1.5) = 2.
    /// </summary>
    public int CrownsGrantedForThisLevel
    {
        get
        {
            float buffableValue;
            InstantBuffHandler.TryGetFinalBuffableValue(InstantBuffTypeName, out buffableValue, _crownsForLevelCompleteDefault);
            return Mathf.CeilToInt(buffableValue);
        }
    }

    /// <summary>
    /// Visibility predicates for the docked icons: the event icon shows on the main map, and the
    /// back button shows inside the tournament progression.
    /// </summary>
    private readonly Func<bool> _mainRegionVisibilityPredicate = () => Level.CurrentProgressionType == ProgressionType.MainMap;
    private readonly Func<bool> _RoyalTournamentRegionVisibilityPredicate = () => Level.CurrentProgressionType == ProgressionType.RoyalTournament;


    /// <summary>
    /// Adds tournament-specific handlers on top of the base listeners. They cover buff application,
    /// level start resets, icon injection after events are parsed, post-level animation scheduling,
    /// and crown target injection.
    /// </summary>
    protected override void AddAllListeners()
    {
        base.AddAllListeners();
        InstantBuffHandler.AddListener(InstantBuffTypeName, OnInstantBuffApplied);
        Messenger.AddListener(SessionAssistantEvents.OnLevelStarted, ResetBuffs);
        Messenger.AddListener("MessengerEvents.MainMapStateSceduleDialogsForMapProgression", OnSceduleDialogsForMapProgression);
        Messenger.AddListener("EventsParsed", TryToInjectDockedEventIcon);
        Messenger.AddListener("MessengerEvents.RoyalTournamentSceduleRoyalTournamentOperations", OnSceduleRoyalTournamentOperations);
        Messenger.AddListener<Transform>("MessengerEvents.RoyalTournamentInjectCrownTargert_Transform", InjectCrownTarget);
    }

    /// <summary>
    /// Unregisters handlers using the same message names and methods that were used to add them.
    /// </summary>
    protected override void RemoveAllListeners()
    {
        base.RemoveAllListeners();
        InstantBuffHandler.RemoveListener(InstantBuffTypeName, OnInstantBuffApplied);
        Messenger.RemoveListener(SessionAssistantEvents.OnLevelStarted, ResetBuffs);
        Messenger.RemoveListener("MessengerEvents.MainMapStateSceduleDialogsForMapProgression", OnSceduleDialogsForMapProgression);
        Messenger.RemoveListener("EventsParsed", TryToInjectDockedEventIcon);
        Messenger.RemoveListener<Transform>("MessengerEvents.RoyalTournamentInjectCrownTargert_Transform", InjectCrownTarget);
    }
    public override bool IsEnrolled()
    {
        return leaderboard != null;
    }
    private void InjectCrownTarget(Transform crownTarget)
    {
        _injectableCrownTarget = crownTarget;
    }
    
    /// <summary>
    /// Spawns the docked icons only when this exact instance is the first active event of its type
    /// and is not completed. Otherwise it just logs.
    /// </summary>
    public void TryToInjectDockedEventIcon()
    {
        var firstActiveEvent = LimitedTimeEventAssistant.Instance.GetFirstActiveEvent(GetEventType());
        if (firstActiveEvent != null && ReferenceEquals(firstActiveEvent, this) && !firstActiveEvent.IsEventCompleted()) {
            SpawnInjectableEventIcon();
            return;
        }

        Debug.Log("[SkinnableLimitedTimeLevelEvent] Can't spawn event icon as this event is not considered as first active ");
    }

    private void OnSceduleDialogsForMapProgression()
    {
    }

    /// <summary>
    /// Ignores rank broadcasts for other event types. For this one it refreshes the leaderboard
    /// first so the rank it broadcasts is current. A failure is swallowed and nothing is broadcast.
    /// </summary>
    protected override void BroadcastNewRank(LimitedTimeEventAssistant.EventType et)
    {
        if (et != GetEventType()) {
            return;
        }

        UpdateLeaderboardData(success => { BroadcastCurrentRank(GetEventType()); }, e =>
        {
        });
    }
    
    
    /// <summary>
    /// Clears the crown multiplier's buffable values each time a level starts.
    /// </summary>
    private void ResetBuffs()
    {
        InstantBuffHandler.ResetBuffableValues(InstantBuffTypeName);
    }
    
    /// <summary>
    /// Resubmits the locally saved score when no submission is pending and the cached leaderboard
    /// score for the key user differs from it. For example, a cached score of 10 and a saved score
    /// of 12 leads to UpdateScore(12).
    /// </summary>
    private void ResendScoreIfNeeded()
    {
        if (leaderboard != null) {
            var cachedScores = leaderboard.GetCachedScores();
            if (!leaderboard.HaveUnsubmitedResult && cachedScores != null && cachedScores.KeyUser != null && cachedScores.KeyUser.Score != eventSaveData.Score) {
                UpdateScore(eventSaveData.Score);
            }
        }
    }
    /// <summary>
    /// Decides membership from the main level profile's event type.
    /// </summary>
    protected override bool LevelIsPartOfEvent(LevelProfile level)
    {
        return LevelProfile.Main.LevelEventType == LimitedTimeEventAssistant.EventType.RoyalTournamentEvent;
    }

    /// <summary>
    /// Coroutine that yields one frame at a time until the recap popup reports either its reward
    /// callback or its cancel callback. Only cancel forwards to onCancelled.
    /// </summary>
    protected override IEnumerator PerEventShowRecapDialog(Action onCancelled)
    {
        // The flag is held in a reference wrapper so the popup callbacks can clear it after the
        // coroutine has started waiting.
        var waitUntilCompleted = new ReferenceValue<bool>(true);
        RoyalTournamentRecapPopup.ShowEventAnnouncement(this, () =>
        {
            Debug.Log("Reward!");
            waitUntilCompleted.Value = false;
        }, () =>
        {
            onCancelled.Invoke();
            waitUntilCompleted.Value = false;
        });
        while (waitUntilCompleted.Value) {
            yield return null;
        }
    }

    /// <summary>
    /// Copies the player's first name and profile photo to the leaderboard when they are present.
    /// Empty values leave the leaderboard entry unchanged.
    /// </summary>
    protected override void OnFbUpdated()
    {
        if (FacebookAssistant.Instance.Me != null)
        {
            if (!string.IsNullOrEmpty(FacebookAssistant.Instance.Me.FirstName))
            {
                leaderboard.SetName(FacebookAssistant.Instance.Me.FirstName);
            }
            if (!string.IsNullOrEmpty(FacebookAssistant.Instance.Me.ProfilePhoto))
            {
                leaderboard.SetAvatar(FacebookAssistant.Instance.Me.ProfilePhoto);
            }

        }
    }
    
    /// <summary>
    /// After the base handling, it acts only for an active event and only on a successful level
    /// whose main profile belongs to this event type.
    /// </summary>
    protected override void OnLevelPassed(bool success)
    {
        base.OnLevelPassed(success);
        if (!IsActive) {
            return;
        }

        if (success && LevelProfile.Main != null && LevelProfile.Main.LevelEventType == LimitedTimeEventAssistant.EventType.RoyalTournamentEvent) {

            RewardAssistant.Instance.GrantReward(_singleCrownReward, true);

            // Grants scrolls when allowed; otherwise it still broadcasts a scroll-count change so
            // listeners refresh.
            if (TalesManager.Instance.CanGrantRoyalTournamentScroll) {
                TalesManager.Instance.GrantRoyalTournamentScrolls();
            }
            else {
                Messenger.Broadcast(TalesManager.Events.OnScrollsAmountChanged);
            }

            // The flag is consumed by OnSceduleRoyalTournamentOperations; the broadcast asks the
            // stage button to start its reward animations.
            _pendingPostLevelAnimation = true;
            Messenger.Broadcast(RoyalTournamentStageButton.OnRequestRewardAnimations);
        }
    }

    /// <summary>
    /// IncrementProgressScore returns the new running total, and that total, not the increment, is
    /// sent to the leaderboard.
    /// </summary>
    private void SubmitAddedScores(int scores)
    {
        var newScore = IncrementProgressScore(scores);
        UpdateScore(newScore);
    }

    /// <summary>
    /// Adds the crowns to the score and advances the passed-level counter that PlayNext uses to
    /// pick the next level.
    /// </summary>
    public void GrantCrown(int amount)
    {
        SubmitAddedScores(amount);
        IncLastPassedLevelNum();
    }

    public override void UpdateScore(int score)
    {
        leaderboard.UpdateScore(score);
    }

    public LeaderboardCapacity GetCapacity()
    {
        return leaderboard.Capacity;
    }

    private void IncLastPassedLevelNum()
    {
        // The counter is saved immediately so the next-level choice survives a restart.
        eventSaveData.LastPassedLevelNum++;
        TGApi.SaveData();
    }

    public int GetLastPassedLevel()
    {
        return eventSaveData.LastPassedLevelNum;
    }

    /// <summary>
    /// Prefers the rank from the cached leaderboard scores for the key user, and falls back to the
    /// base rank when no cached entry exists.
    /// </summary>
    public override int? CurrentRank
    {
        get
        {
            var cachedScores = leaderboard.GetCachedScores();
            if (cachedScores != null && cachedScores.KeyUser != null)
            {
                return cachedScores.KeyUser.Rank;
            }
            return base.CurrentRank;
        }
    }

    public RewardType InstantBuffTypeName
    {
        get { return RewardType.crowns_multiplier_instant; }
    }

    /// <summary>
    /// Creates the buff handler lazily on first access and reuses it afterwards.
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

    public override bool IsEligible()
    {
        return base.IsEligibleToDisplay();
    }
    /// <summary>
    /// Buffs apply only while this is the current event.
    /// </summary>
    public bool IsEligibleForBuff()
    {
        return IsCurrentEvent();
    }


    /// <summary>
    /// Applies a crown-multiplier buff only for the current event. The handler's delta is rounded
    /// up before it is scored; for example, a delta of 2.3 submits 3 crowns and stores 3 as
    /// _lastPointsDelta.
    /// </summary>
    private void OnInstantBuffApplied(BuffDataResponse response)
    {
        if (!IsCurrentEvent()) {
            return;
        }
        InstantBuffHandler.OnBuffApplied(response, (targetsDelta) =>
        {
            var crownIncrement = Mathf.CeilToInt(targetsDelta);
            SubmitAddedScores(crownIncrement);
            _lastPointsDelta = crownIncrement;
        });
    }

    /// <summary>
    /// Shows the multiplier only inside tournament progression, while the event is active and the
    /// crowns per level are positive.
    /// </summary>
    public bool CanDisplayBuff(RewardType buff)
    {
        if (buff == InstantBuffTypeName)
        {
            return Level.CurrentProgressionType == ProgressionType.RoyalTournament && CrownsGrantedForThisLevel > 0 && IsActive;
        }
        return false;
    }

    /// <summary>
    /// The icon name for the multiplier is the enum value's own name; other buff types have no
    /// icon.
    /// </summary>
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

    /// <summary>
    /// No buff uses a prefab icon for this event.
    /// </summary>
    public bool TryGetBuffIconPrefab(RewardType buff, out GameObject prefab)
    {
        prefab = null;
        return false;
    }

    public bool TryGetFinalBuffableValue(RewardType buff, out float value, float defaultValue = 0)
    {
        return InstantBuffHandler.TryGetFinalBuffableValue(buff, out value, defaultValue);
    }

    /// <summary>
    /// The unbuffed multiplier is reported as 1. Other buff types return the caller's default and
    /// false.
    /// </summary>
    public bool TryGetOriginalBuffableValue(RewardType buff, out float value, float defaultValue = 0)
    {
        if (buff == InstantBuffTypeName)
        {
            value = 1;
            return true;
        }
        value = defaultValue;
        return false;
    }

    /// <summary>
    /// Static entry point that looks up the first active tournament event and plays its next level.
    /// It does nothing when no event is active.
    /// </summary>
    public static void PlayNextLevel()
    {
        var controller = LimitedTimeEventAssistant.Instance.GetFirstActiveEvent(LimitedTimeEventAssistant.EventType.RoyalTournamentEvent);
        if (controller == null) {
            return;
        }

        (controller as RoyalTournamentEvent).PlayNext();
    }

    

    /// <summary>
    /// Picks levels cyclically from the 1-based Levels map. For example, with 5 levels and 7
    /// passed, 7 % 5 + 1 = 3, so level 3 is loaded and then the start dialog is shown.
    /// </summary>
    private void PlayNext()
    {
        var nextLevel = GetLastPassedLevel() % Levels.Count + 1;
        Level.LoadEventLevel(nextLevel, LimitedTimeEventAssistant.EventType.RoyalTournamentEvent);
        UIAssistant.Instance.ShowDialog("RoyalTournamentStartLevel", ChallengeEventAssistant.Instance.GetEvent(LimitedTimeEventAssistant.EventType.RoyalTournamentEvent));
    }
    /// <summary>
    /// Fetches scores, records the key user's rank through OnRankUpdated when present, and then
    /// passes the full result to the caller's success callback.
    /// </summary>
    public void UpdateLeaderboardData(Action<TGLeaderboardUsersResponse<TGRoyalTournamentLeaderboard.UserData>> onSuccess, Action<Exception> onFail)
    {
        leaderboard.GetScores(result =>
        {
            if (result.KeyUser != null) {
                OnRankUpdated(result.KeyUser.Rank);
            }
            onSuccess(result);
        }, onFail);
    }
    
    
    public override bool HasPendingAppLaunchAnnouncements()
    {
        return IsActive;
    }

    /// <summary>
    /// While active, it asks the UI to jump straight to the tournament before the base scheduling
    /// runs.
    /// </summary>
    protected override void ScheduleDialogsForAppLaunch()
    {
        if (HasPendingAppLaunchAnnouncements()) {
            Messenger.Broadcast("MessengerEvents.RoyalTournamentGoToTournamentsImmidiately");
            base.ScheduleDialogsForAppLaunch();
        }
    }
    /// <summary>
    /// Sets the details dialog override only while the player is in tournament progression.
    /// </summary>
    protected override void OnChallengeDetailsDialog()
    {
        if (Level.CurrentProgressionType == ProgressionType.RoyalTournament) {
            ChallengeDetailsDialog.EventOverrideDialogName = DETAILS_LITERAL;
        }
    }

    /// <summary>
    /// Returns true for any unexpired tournament event, and shows the update dialog only when the
    /// player is below the unlock level. It returns false when no such event exists or it has
    /// expired.
    /// </summary>
    public static bool TryShowLastLevelPopup()
    {
        var ev = LimitedTimeEventAssistant.Instance.GetEvent(LimitedTimeEventAssistant.EventType.RoyalTournamentEvent);
        if (ev != null && !ev.HasExpired) {
            if (ApiManager.Instance.CurrentLevel < ev.UnlockLevel) {
                UIAssistant.Instance.ShowDialog(UPDATE_LITERAL);
            }

            return true;
            
        }

        return false;
    }
    private int GetLevelsRangeStart()
    {
        return GameEvent.GetInt(LEVELS_RANGE_START);
    }

    private int GetLevelsRangeEnd()
    {
        return GameEvent.GetInt(LEVELS_RANGE_END);
    }

    private int GetSeed()
    {
        return GameEvent.GetInt(SEED);
    }

    /// <summary>
    /// Builds the level list from the inclusive config range minus exclusions and shuffles it with
    /// the config seed. For example, range 10–14 with exclusions "12" yields 10, 11, 13 and 14 in
    /// shuffled order, stored at Levels[1] through Levels[4].
    /// </summary>
    protected void UpdatedLevelsList(TGBaseGameEvent gameEvent)
    {
        List<EventLevelData> levelDatas = new List<EventLevelData>();
        // The end bound is inclusive, which is why the loop runs while i < end + 1.
        for (int i = GetLevelsRangeStart(); i < GetLevelsRangeEnd() + 1; i++) {
            if (!GetExclusions().Contains(i)) {
                levelDatas.Add(new EventLevelData(i.ToString(), gameEvent));
            }
        } 

        
        // The shuffle uses a Random seeded from the config instead of a time-based one.
        levelDatas.RandomizeInPlace(new System.Random(GetSeed()));
        for (int i = 0; i < levelDatas.Count; i++) {
            // Keys start at 1 to match PlayNext, which produces values from 1 to Levels.Count.
            Levels[i+1] = levelDatas[i];
        }
    }
    /// <summary>
    /// Parses the exclusion list on first use and caches it. A missing or empty value gives an
    /// empty list, which is also cached.
    /// </summary>
    private List<int> GetExclusions() {
	    if (cachedExclusions != null)
		    return cachedExclusions;
	    
	    cachedExclusions = new List<int>();
	    string exclusions;
	    if (GameEvent.TryGetString(EXCLUSIONS, out exclusions))
	    {
		    if (!string.IsNullOrEmpty(exclusions))
		    {
			    string[] exclusionsData = exclusions.Split(',');
			    foreach (var e in exclusionsData)
			    {
				    // int.Parse throws a FormatException if an entry between commas is not an
				    // integer.
				    cachedExclusions.Add(int.Parse(e));
			    }
		    }
	    }

	    return cachedExclusions;
    }

    protected override int? DataPointType()
    {
        return 2;
    }

    /// <summary>
    /// Base points are the buffed crowns for the level, not the fixed one-crown reward.
    /// </summary>
    protected override int? GetBasePointsEarned()
    {
        return CrownsGrantedForThisLevel;
    }
    
    /// <summary>
    /// Extra points are reported only after a positive buff increment; otherwise the method returns
    /// null.
    /// </summary>
    protected override int? GetExtraPointsEarned()
    {
        if (_lastPointsDelta > 0) {
            return _lastPointsDelta;
        }
        return null;
    }

    public override void ResetExtraPointsEarned()
    {
        _lastPointsDelta = 0;
    }

    public override bool UsesLeagueSystem()
    {
        return false;
    }
    
    /// <summary>
    /// The participant count is the number of other users in the cached scores.
    /// </summary>
    public override int GetNumParticipants()
    {
        return leaderboard.GetCachedScores().Others.Count;
    }

    /// <summary>
    /// Returns the leaderboard's segment, or logs and returns null when the event is not enrolled.
    /// </summary>
    public override string CurrentSegment()
    {
        if (leaderboard != null)
        {
            return leaderboard.CurrentSegment;
        }
        Debug.Log("[Tournaments] RoyalTournamentEvent Leaderboard segment is empty");
        return null;
    }

    /// <summary>
    /// Runs when the tournament's operations are being scheduled. It queues the crown flight only
    /// if a win set the flag, and clears the flag afterwards.
    /// </summary>
    private void OnSceduleRoyalTournamentOperations()
    {
        if (_pendingPostLevelAnimation)
        {
            SceduleCrownFlyOperation(); 
            _pendingPostLevelAnimation = false;
        }
    }

    /// <summary>
    /// Resolves the fly operation component from the region manager once and caches it for later
    /// flights.
    /// </summary>
    private void IniCrownFlyingOperation()
    {
        if (_crownOperationPrefab == null)
        {
            _crownOperationPrefab = OperationHelper.GetOperationComponent<FlyingObjectOnSceneOperation>(RegionManager.Instance.RoyalTournamentCrownFlyingOperation);
        }
    }

    /// <summary>
    /// Builds a crown flight from the current level button to the crown target and hands it to the
    /// tournament's operation queue by message. The flight count equals CrownsGrantedForThisLevel.
    /// </summary>
    private void SceduleCrownFlyOperation()
    {
        if (RegionManager.Instance == null)
        {
            Debug.LogError("RegionManager.Instance == null");
            return;
        }
        
        var crownLevelButton = RegionManager.Instance.CurrentLevelButton;
        // The start point is the stage button's FX root when that component exists. Otherwise it
        // stays the button's own transform, or null if there is no button; both cases are logged.
        var startPoint = crownLevelButton != null ? crownLevelButton.transform : null;
        if (crownLevelButton != null) {
            var royalTournamentStageButton = crownLevelButton.GetComponent<RoyalTournamentStageButton>();
            if (royalTournamentStageButton != null) {
                startPoint = royalTournamentStageButton.FXRoot;
            }
            else {
                Debug.LogError("Can't get RoyalTournamentStageButton component form level button");
            }
        }
        else {
            Debug.LogError("RegionManager.Instance.CurrentLevelButton is null");
        }

        IniCrownFlyingOperation();

        var mainCamera = CameraUIHelper.GetUICamera();
        var rootCamera = CameraUIHelper.GetUICamera();
        var mapUICamera = CameraUIHelper.GetUIMapCamera();

        if (_crownOperationPrefab != null) {
            FlowOperationBase flyOperation = _crownOperationPrefab.GetFlyOperationToTransform(
                startPoint,
                GetCrownFXTarget(),
                rootCamera, mainCamera, mapUICamera,
                null, null, null,
                CrownsGrantedForThisLevel,
                RegionManager.GetFlowPriority(RegionManager.Instance.RoyalTournamentCrownFlyPriority),
                "RT CrownFlyOperation",
                MonoSingleton<CharmKing>.Instance,
                true
            );

            // The operation is only broadcast here; the code that receives the message decides
            // when it runs.
            Messenger.Broadcast("MessengerEvents.RoyalTournamentAddOperation", flyOperation);
        }
        else {
            Debug.LogError("Can't start Crown Flying Operation because _crownOperationPrefab == null");
        }
    }
    /// <summary>
    /// Each asset bundle getter returns null when no region manager exists, and callers treat that
    /// null as a load failure.
    /// </summary>
    protected virtual AssetByGuidBundleReference GetTournamentRegionAssetBundle()
    {
        if (RegionManager.Instance)
        {
            return RegionManager.Instance.GetRoyalTournamentAssetBundle();
        }
        return null;
    }

    protected virtual AssetByGuidBundleReference GetTournamentRegionDockedUIButtonAssetBundle()
    {
        if (RegionManager.Instance)
        {
            return RegionManager.Instance.GetRoyalTournamentDockedUIButtonAssetBundle();
        }
        return null;
    }
    
    protected virtual AssetByGuidBundleReference GetTournamentRegionLevelButtonAssetBundle()
    {
        if (RegionManager.Instance)
        {
            return RegionManager.Instance.GetRoyalTournamentLevelButtonAssetBundle();
        }
        return null;
    }
    protected virtual AssetByGuidBundleReference GetRoyalTournamentBannerAssetBundle()
    {
        if (RegionManager.Instance)
        {
            return RegionManager.Instance.GetRoyalTournamentBannerAssetBundle();
        }
        return null;
    }

    protected virtual AssetByGuidBundleReference GetRoyalTournamentGameplayAssetBundle()
    {
        if (RegionManager.Instance)
        {
            return RegionManager.Instance.GetRoyalTournamentGameplayBackground();
        }
        return null;
    }

    /// <summary>
    /// Fills in the region display data piece by piece and loads only the parts that are still
    /// missing. A missing background or region bundle returns early, before any definition is
    /// created. Missing button or banner bundles only log, and the method continues.
    /// </summary>
    private void CreateRegionDefinition()
    {
        if (_regionDisplayData == null)
        {
            _regionDisplayData = ScriptableObject.CreateInstance<RegionDisplayData>();
        }

        if (_regionDisplayData.GameplayBackground == null)
        {
            var royalTournamentGameplayBackground = GetRoyalTournamentGameplayAssetBundle();
            if (royalTournamentGameplayBackground == null)
            {
                Debug.LogError("gameplayBackground == null for RoyalTournament: " + Id);
                return;
            }
            _regionDisplayData.GameplayBackground = ContentAssistant.main.LoadResource(royalTournamentGameplayBackground) as TextAsset;
            if (_regionDisplayData.GameplayBackground == null)
            {
                Debug.LogError("_regionDisplayData.GameplayBackground == null. For event ID: " + Id);
            }
        }

        if (_regionDisplayData.RegionPrefab == null)
        {
            var eventRegionAssetBundle = GetTournamentRegionAssetBundle();
            if (eventRegionAssetBundle == null)
            {
                Debug.LogError("regionAssetBundle == null for RoyalTournament: " + Id);
                return;
            }
            _regionDisplayData.RegionPrefab = ContentAssistant.main.LoadResource(eventRegionAssetBundle) as GameObject;
            if (_regionDisplayData.RegionPrefab == null)
            {
                Debug.LogError("_regionDisplayData.RegionPrefab == null. For event ID: " + Id);
            }
        }

        if (_regionDisplayData.SkinnedRegionButtonUI == null)
        {
            var skinnedRegionButtonUI = GetTournamentRegionLevelButtonAssetBundle();
            if (skinnedRegionButtonUI != null)
            {
                _regionDisplayData.SkinnedRegionButtonUI = ContentAssistant.main.LoadResource(skinnedRegionButtonUI) as GameObject;
                if (_regionDisplayData.SkinnedRegionButtonUI == null)
                {
                    Debug.LogError("_regionDisplayData.SkinnedRegionButtonUI == null. For event ID: " + Id);
                }
            }
            else
            {
                Debug.LogError("regionLevelButtonAssetBundle == null");
            }
        }

        if (_regionDisplayData.SkinnedRegionTopUI == null)
        {
            var skinnedRegionTopUI = GetRoyalTournamentBannerAssetBundle();
            if (skinnedRegionTopUI != null)
            {
                _regionDisplayData.SkinnedRegionTopUI = ContentAssistant.main.LoadResource(skinnedRegionTopUI) as GameObject;
                if (_regionDisplayData.SkinnedRegionTopUI == null)
                {
                    Debug.LogError("_regionDisplayData.SkinnedRegionTopUI == null. For event ID: " + Id);
                }
            }
            else
            {
                Debug.LogError("regionLevelButtonAssetBundle == null");
            }
        }


        // Metadata and the definition are created only once; later calls reuse them until
        // CleanRegionDefinitionData clears them.
        if (_metadata == null)
        {
            _metadata = new RegionsMetadata.Metadata();
        }

        if (_regionDefinition == null)
        {
            _regionDefinition = new RegionDefinitionPrefabProvider(null, Id, _metadata, _regionDisplayData, "Map");
        }
    }

    /// <summary>
    /// Unloads the region bundle by name when it has one, then drops the cached display data and
    /// definition so the next GetRegionDefinition rebuilds them.
    /// </summary>
    private void CleanRegionDefinitionData()
    {
        var regionAssetBundle = GetTournamentRegionAssetBundle();
        if (regionAssetBundle != null && !string.IsNullOrEmpty(regionAssetBundle.AssetBundleName))
        {
            ContentAssistant.main.UnloadResource(regionAssetBundle.AssetBundleName);
        }

        _metadata = null;
        _regionDisplayData.RegionPrefab = null;
        _regionDisplayData = null;
        _regionDefinition = null;
    }

    /// <summary>
    /// Ensures the definition is built before returning it. The result can still be null if a
    /// required asset failed to load.
    /// </summary>
    public RegionManager.RegionDefinition GetRegionDefinition()
    {
        CreateRegionDefinition();
        return _regionDefinition;
    }
    protected override bool ShowMapProgressionAnnouncement => true;

    /// <summary>
    /// Reading this property stores false for this event id when no entry exists yet, so the getter
    /// changes user data.
    /// </summary>
    public bool HasSeenRTDialog { 
        get {
            var hasEnteredLTLE = ApiManager.Instance.UserData.HasEnteredLTLE;
            if (!hasEnteredLTLE.ContainsKey(Id))
            {
                hasEnteredLTLE[Id] = false;
            }

            return hasEnteredLTLE[Id];
        }
    }

    /// <summary>
    /// Writes the flag and saves only when the dialog has not already been seen, which avoids a
    /// redundant save.
    /// </summary>
    public void MarkSeenRTDialog()
    { 
        if (!HasSeenRTDialog)
        {
            ApiManager.Instance.UserData.HasEnteredLTLE[Id] = true;
            TGApi.SaveData();
        }
    }

    /// <summary>
    /// The dialog is marked as seen only after the base announcement coroutine has finished.
    /// </summary>
    protected override IEnumerator ShowAnnouncement()
    {
        yield return base.ShowAnnouncement();
        MarkSeenRTDialog();
    }

    /// <summary>
    /// Pending when the base display conditions hold and either the active event's intro dialog has
    /// not been seen, or a tournament level has just been won while the leaderboard dialog is not
    /// already open.
    /// </summary>
    public override bool HasPendingMapProgressionAnnouncements()
    {
        if (!CheckIsActiveBaseConditionsForDisplay())
        {
            return false;
        }
        var isNotPlayed = IsActive && !HasSeenRTDialog;
        var justFinishedLevel = SessionAssistant.RecentlyPlayedLevelState == SessionAssistant.GameOverState.Succeeded && Level.CurrentProgressionType == ProgressionType.RoyalTournament && UIAssistant.main.CurrentDialogName != "RoyalTournamentLeaderboard";
        return isNotPlayed || justFinishedLevel;
    }

    /// <summary>
    /// Creates each injectable icon once, from region manager bundles. A missing bundle leaves its
    /// icon null and logs an error.
    /// </summary>
    protected virtual void InitInjectableEventIcon()
    {
        if (InjectableDockedEventUIIconAssetBundle == null)
        {
            var injectableDockedEventUIIconAssetBundle = RegionManager.Instance != null ? RegionManager.Instance.GetRoyalTournamentDockedUIButtonAssetBundle() : null;
            if (injectableDockedEventUIIconAssetBundle != null)
            {
                // A click on the docked event icon goes through OnButtonClick, so its clickability
                // checks apply.
                InjectableDockedEventUIIconAssetBundle = new InjectableEventIconAssetBundle(() => { OnButtonClick(); }, injectableDockedEventUIIconAssetBundle, this, _mainRegionVisibilityPredicate);
            }
            else
            {
                Debug.LogError("GetRoyalTournamentDockedUIButtonAssetBundle == null");
            }
        }

        if (InjectableDockedUIBackButtonAssetBundle == null) {
            var injectableDockedUIBackButtonAssetBundle = RegionManager.Instance != null ? RegionManager.Instance.GetRoyalTournamentUIBackButtonAssetBundle() : null;
            if (injectableDockedUIBackButtonAssetBundle != null) {
                InjectableDockedUIBackButtonAssetBundle = new InjectableIconAssetBundle(null, injectableDockedUIBackButtonAssetBundle, 1000, 1000, _RoyalTournamentRegionVisibilityPredicate);
            }
            else {
                Debug.LogError("GetRoyalTournamentUIBackButtonAssetBundle == null");
            }
        }
    }

    /// <summary>
    /// Makes sure the icons exist, then broadcasts each one that does exist for docking on the left
    /// side.
    /// </summary>
    protected virtual void SpawnInjectableEventIcon()
    {
        InitInjectableEventIcon();
        
        if (InjectableDockedEventUIIconAssetBundle != null)
        {
            Messenger.Broadcast("MessengerEvents.DockedEventIconsAddDockedEventIcon_InjectableIcon_DockedIconsSide", InjectableDockedEventUIIconAssetBundle, DockedIconsSide.Left);
        }
        else
        {
            Debug.LogError("InjectableDockedEventUIIconAssetBundle == null");
        }

        if (InjectableDockedUIBackButtonAssetBundle != null) {
            Messenger.Broadcast("MessengerEvents.DockedEventIconsAddDockedEventIcon_InjectableIcon_DockedIconsSide", InjectableDockedUIBackButtonAssetBundle, DockedIconsSide.Left);
        }
        else
        {
            Debug.LogError("InjectableDockedUIBackButtonAssetBundle == null");
        }
    }

    /// <summary>
    /// Opens this event's announcement only when IsClickable allows it.
    /// </summary>
    public virtual void OnButtonClick()
    {
        if (!IsClickable())
        {
            return;
        }
        EventAnnouncementsManager.ShowEventAnnouncement(GetEventType(), null);
    }

    /// <summary>
    /// Blocks clicks while map input is locked or an ad is playing. If the player is below the
    /// unlock level, it shows the not-reached dialog and returns false.
    /// </summary>
    public virtual bool IsClickable()
    {
        if (ControlAssistant.IsMapButtonInputLocked)
        {
            Log.Warning("GameEventButtonMapUI () IsClickable=FALSE, IsMapButtonInputLocked");
            return false;
        }

        if (AdService.watchingAdNow)
        {
            Log.Warning("GameEventButtonMapUI () IsClickable=FALSE, watchingAdNow");
            return false;
        }

        if (UnlockLevel > ApiManager.Instance.CurrentLevel)
        {
            Log.Warning("GameEventButtonMapUI () IsClickable=FALSE, feature locked");
            UIAssistant.Instance.ShowDialog("EventLevelNotReachedDialog", GetEventType(), UnlockLevel - 1);
            return false;
        }
        return true;
    }
}
