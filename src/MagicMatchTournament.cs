/*
 * Runs a leaderboard tournament that scores match-3 actions on the main map. Match and potion
 * events look up per-action points parsed from the event's "points" config node and add them to
 * CurrentPoinsValue, which is mirrored into CurrentPointsCached. On winning a new main-path level,
 * the total is added to the saved progress score and sent through the nested wrapper, which
 * converts typed leaderboard responses into a generic user-data form. The instant buff handler can
 * scale the cached points and submit the extra difference. Level start, failure and return to the
 * map clear these counters, while the post-level flow reads the cached points until Unschedule
 * resets them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using SyleRex.TG;
using SyleRex.TG.Core;
using SyleRex.TG.Core.Model.Responses;
using SyleRex.TG.Core.Model.Responses.Clerk;
using SyleRex.TG.Mediator;
using static SyleRex.TG.Mediator.Leaderboard;
using SyleRex.TG.Mediator.Leaderboards;
using SharedCore;
using UnityEngine;

public class MagicMatchTournament : TournamentBaseEvent, IBuffable, IPostLevelFlowClient
{
    /// <summary>
    /// Wraps the typed tournament leaderboard so callers see plain name and avatar user data; most
    /// members forward to it and assume the leaderboard was found.
    /// </summary>
    public class MagicMatchTournamentLeaderboardWrapper
    {
        public class UserData
        {
            public string Name;
            public string Avatar;
        }

        private TGMagicMatchTournamentLeaderboard leaderboard;


        public MagicMatchTournamentLeaderboardWrapper(TGBaseGameEvent gameEvent)
        {
            // The null-conditional makes the id string null when LeaderboardId is null.
            leaderboard = gameEvent.Leaderboard<TGMagicMatchTournamentLeaderboard>(gameEvent.LeaderboardId?.ToString());
        }
        
        /// <summary>
        /// Reports false rather than throwing when no leaderboard was found.
        /// </summary>
        public bool HaveUnsubmitedResult { get { return leaderboard != null && leaderboard.HaveUnsubmitedResult; } }

        public TGLeaderboardUsersResponse<UserData> GetCachedScores()
        {
            return ConvertResponse(leaderboard.GetCachedScores());
        }

        public void SetName(string meFirstName)
        {
            leaderboard.SetName(meFirstName);
        }

        public void SetAvatar(string meProfilePhoto)
        {
            leaderboard.SetAvatar(meProfilePhoto);
        }

        public void UpdateScore(int score)
        {
            leaderboard.UpdateScore(score);
        }

        public LeaderboardCapacity GetCapacity()
        {
            return leaderboard.Capacity;
        }

        public string CurrentSegment()
        {
            return leaderboard.CurrentSegment;
        }        

        public void GetScores(Action<TGLeaderboardUsersResponse<UserData>> action, Action<Exception> onFail)
        {
            leaderboard.GetScores((result) =>
            {
                action.Invoke(ConvertResponse(result));
            }, onFail);
        }

        /// <summary>
        /// A null input yields an empty response rather than null; KeyUser and Others stay unset
        /// when the source lacks them.
        /// </summary>
        private static TGLeaderboardUsersResponse<UserData> ConvertResponse(TGLeaderboardUsersResponse<TGMagicMatchTournamentLeaderboard.UserData> result)
        {
            TGLeaderboardUsersResponse<UserData> convertedResult = new TGLeaderboardUsersResponse<UserData>();

            if (result != null)
            {
                if (result.KeyUser != null)
                {
                    convertedResult.KeyUser = ConvertUser(result.KeyUser);
                }

                if (result.Others != null)
                {
                    convertedResult.Others = new List<TGLeaderboardUserData<UserData>>();
                    foreach (var user in result.Others)
                    {
                        convertedResult.Others.Add(ConvertUser(user));
                    }
                }
            }
            return convertedResult;
        }

        /// <summary>
        /// The source's UpdatedAt is copied into CreatedAt, and the user data object is serialized
        /// into a JObject.
        /// </summary>
        private static TGLeaderboardUserData<UserData> ConvertUser(TGLeaderboardUserData<TGMagicMatchTournamentLeaderboard.UserData> user)
        {
            return new TGLeaderboardUserData<UserData>(new LeaderboardUserData()
            {
                Chunk = user.Chunk,
                IdentityId = user.IdentityId,
                Rank = user.Rank,
                CreatedAt = user.UpdatedAt,
                Score = user.Score,
                UserData = Newtonsoft.Json.Linq.JObject.FromObject(user.UserData)
            });
        }
    }

    public static string TAG = "[MagicMatchTournament]";


    /// <summary>
    /// Null until InitLeaderboard creates it; IsEnrolled and every score send depend on it being
    /// set.
    /// </summary>
    private MagicMatchTournamentLeaderboardWrapper _leaderboard;

    /// <summary>
    /// Set after a main-path win submits points and cleared by Unschedule; it stops a second
    /// level-finish callback from submitting again.
    /// </summary>
    private bool _pendingButtonAnimation;
    GameObject calloutPrefab;
    public static MagicMatchTournament main;
    GameObject AudioPrefab;
    InstantBuffHandler _handler;
    /// <summary>
    /// Last score added by a buff, reported as extra points until ResetExtraPointsEarned runs.
    /// </summary>
    private int _lastPointsDelta;
    private static string _pointPath        = "points";

    /// <summary>
    /// Minimum saved score needed before entry can be marked when EnrollLevelPass is set.
    /// </summary>
    private int _targetsForEnrolling = 1;

    /// <summary>
    /// Points per action name (three, four, five, tl, potion), filled from the config.
    /// </summary>
    private Dictionary<string, int> EnchantementPoints = new Dictionary<string, int>();

    protected bool _preUnlockAnnouncementShown;

    public MagicMatchTournament(TGBaseGameEvent gameEvent): base(gameEvent)
    {
        main = this;
        // Without an enrolment requirement the leaderboard is created at once; otherwise it is
        // created only after the tournament was entered.
        if (!EnrollLevelPass || DidEnterTournament())
            InitLeaderboard();
        // Resending needs the leaderboard, so this follows InitLeaderboard.
        if (IsActive)
            ResendScoreIfNeeded();

        LoadFromBundles();
        ParseEnchantementPoint(gameEvent);

        LoadMMAudio();

        if (MonoService<ChallengeEventAssistant>.HasInstance() &&
            MonoService<ChallengeEventAssistant>.Instance.HasEventAreYouSureDataForEventType(GetEventType()))
        {
            Messenger.AddListener("ChallengeAreYouSureDialog.RequestAreYouSureBroadcastEvent", ReactToAreYouSureBroadcast);
        }
    }

    // current progress, will be applied when player pass next level on big map
    public int CurrentPoinsValue { get; private set; }
    /// <summary>
    /// Copy of the in-level points that outlives the level for the post-level flow and the buff;
    /// cleared on level start, on failure, on a return to the map without a win, and by Unschedule.
    /// </summary>
    public int CurrentPointsCached { get; private set; }

    public int CurrentPointsFinal
    {
        get
        {
            float buffedPoints;
            // The buffed result rounds up; e.g. cached 10 with a buffed value of 12.5 gives 13.
            InstantBuffHandler.TryGetFinalBuffableValue(this.InstantBuffTypeName, out buffedPoints, CurrentPointsCached);
            return Mathf.CeilToInt(buffedPoints);
        }
    }

    public override LimitedTimeEventAssistant.EventType GetEventType()
    {
        return LimitedTimeEventAssistant.EventType.MagicMatchTournamentEvent;
    }

    void ReactToAreYouSureBroadcast()
    {
        // Re-checks state at broadcast time, because the listener is added only once, in the
        // constructor.
        if (IsActive && MonoService<ChallengeEventAssistant>.Instance.HasEventAreYouSureDataForEventType(GetEventType()) && ShouldShowAreYouSure)
        {
            var eventInfo = MonoService<ChallengeEventAssistant>.Instance.GetEventAreYouSureDataForEventType(this);
            ChallengeAreYouSureDialog.RegisterAreYouSureIcon(eventInfo.Sprite(this), eventInfo.Priority(this), eventInfo.EventNameLocalizationKey, CurrentAccumulatedValue);
        }
    }

    protected virtual int CurrentAccumulatedValue
    {
        get
        {
            return CurrentPoinsValue;
        }
    }

    protected override void BroadcastNewRank(LimitedTimeEventAssistant.EventType et)
    {
        if (et == GetEventType())
        {
            // Refetches scores, then broadcasts the fresh rank; failures are ignored.
            UpdateLeaderboardData(
                // successResult
                (success) => { BroadcastCurrentRank(GetEventType()); }
                ,
                // failResult
                (e) => { });
        }
    }

    protected virtual bool ShouldShowAreYouSure
    {
        get
        {
            // The prompt is shown only when points were gathered in a level that counts for the
            // event.
            return CurrentPoinsValue > 0 && IsEventApplies();
        }
    }

    void LoadFromBundles()
    {
        if (calloutPrefab == null)
        {
            AssetByGuidBundleReference bundleRef = MonoService<LimitedTimeEventAssistant>.Instance.DefaultEventIconCalloutBundleGuid;
            calloutPrefab = (GameObject)ContentAssistant.main.LoadResource(bundleRef);
        }
    }

    public void LoadMMAudio()
    {
        // Audio is loaded and registered only when a bundle reference is configured.
        if (MonoService<LimitedTimeEventAssistant>.Instance.DefaultEventAudioPrefabBundleGuid != null)
        {
            if (AudioPrefab == null)
            {
                AssetByGuidBundleReference audioBundleReference = MonoService<LimitedTimeEventAssistant>.Instance.DefaultEventAudioPrefabBundleGuid;
                AudioPrefab = (GameObject)ContentAssistant.main.LoadResource(audioBundleReference);
            }

            if (AudioPrefab != null)
            {
                AudioAssistant.main.AddAudioSFXgroup(AudioAssistant.AudioGroup.eventMagicMatch, AudioPrefab);
            }
        }
    }

    public static MagicMatchTournament GetEvent()
    {
        if (MonoService<LimitedTimeEventAssistant>.Instance == null)
        {
            return null;
        }
        // The as cast yields null when the first active event of this type is not this class.
        return MonoService<LimitedTimeEventAssistant>.Instance.GetFirstActiveEvent(LimitedTimeEventAssistant.EventType.MagicMatchTournamentEvent) as MagicMatchTournament;
    }
    
    void ParseEnchantementPoint(TGBaseGameEvent gameEvent)
    {
        if (gameEvent == null)
        {
            Debug.LogError("gameEvent == null");
            return;
        }
        TGConfigNode points;
        gameEvent.TryGetNode(_pointPath, out points);
        // A missing points node leaves the table empty, so every action then scores 0.
        if (points == null)
        {
            Debug.LogError("MagicMath event miss points group. Please add it in dashboard for event: " + Id);
            return;
        }
        foreach (var point in points)
        {
            // Each entry is guarded separately, so one bad value does not stop the rest from
            // loading.
            try
            {
                var pointNumber = point as TGConfigNumber;
                if (pointNumber != null)
                {
                    int p = (int)pointNumber;
                    EnchantementPoints[point.Name] = p;
                }
                else
                {
                    Debug.LogError("Not a number");
                }
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }
    }

    void InitLeaderboard()
    {
        // Skips creating the leaderboard when the tournament can't be entered even though entry
        // could be marked.
        if (CantEnterTournament() && CanMarkEntered())
        {
            return;
        }

        if (_leaderboard == null)
        {
            _leaderboard = new MagicMatchTournamentLeaderboardWrapper(GameEvent);
            
            // Name and avatar are pushed right after creation; OnFbUpdated does nothing while
            // _leaderboard is null, so this call must follow the assignment.
            OnFbUpdated();
        }
    }

    void ResendScoreIfNeeded()
    {
        if (_leaderboard != null)
        {
            var scores = _leaderboard.GetCachedScores();
            // Resends the saved score only when nothing is queued for submission and the cached
            // score for this user differs from it.
            if (!_leaderboard.HaveUnsubmitedResult && scores != null && scores.KeyUser != null && scores.KeyUser.Score != eventSaveData.Score)
            {
                UpdateScore(eventSaveData.Score);
            }
        }
    }

    protected override void AddAllListeners()
    {
        base.AddAllListeners();
        Messenger.AddListener<Solution>(SessionAssistantEvents.OnMatch3, OnMatch3);
        Messenger.AddListener<Solution>(SessionAssistantEvents.OnMatch4, OnMatch4);
        Messenger.AddListener<Solution>(SessionAssistantEvents.OnMatch5, OnMatch5);
        Messenger.AddListener<Solution>(SessionAssistantEvents.OnMatchTL, OnMatchTL);
        Messenger.AddListener<Chip>(SessionAssistantEvents.OnEnchantementPotionApplied, OnEnchantementPotionApplied);
        Messenger.AddListener(SessionAssistantEvents.OnGoToMainMap, OnGoToMainMap);
        Messenger.AddListener<bool>(CharmKing.OnNewLevelPassedEvent_Bool, OnNewLevelFinished);
        // Level start clears cached points and buff values, so nothing carries over between
        // levels.
        Messenger.AddListener(SessionAssistantEvents.OnLevelStarted, ClearCachedValues);
        Messenger.AddListener<SessionAssistant.GameOverState>("SessionAssistantEvents.WinLossDeterminedEvent", WinLossDeterminedEvent);
        InstantBuffHandler.AddListener(this.InstantBuffTypeName, OnInstantBuffApplied);
    }
    
    protected override void RemoveAllListeners()
    {
        base.RemoveAllListeners();
        Messenger.RemoveListener<Solution>(SessionAssistantEvents.OnMatch3, OnMatch3);
        Messenger.RemoveListener<Solution>(SessionAssistantEvents.OnMatch4, OnMatch4);
        Messenger.RemoveListener<Solution>(SessionAssistantEvents.OnMatch5, OnMatch5);
        Messenger.RemoveListener<Solution>(SessionAssistantEvents.OnMatchTL, OnMatchTL);
        Messenger.RemoveListener<Chip>(SessionAssistantEvents.OnEnchantementPotionApplied, OnEnchantementPotionApplied);
        Messenger.RemoveListener(SessionAssistantEvents.OnGoToMainMap, OnGoToMainMap);
        Messenger.RemoveListener<bool>(CharmKing.OnNewLevelPassedEvent_Bool, OnNewLevelFinished);
        Messenger.RemoveListener(SessionAssistantEvents.OnLevelStarted, ClearCachedValues);
        Messenger.RemoveListener<SessionAssistant.GameOverState>("SessionAssistantEvents.WinLossDeterminedEvent", WinLossDeterminedEvent);
        InstantBuffHandler.RemoveListener(this.InstantBuffTypeName, OnInstantBuffApplied);
    }

    void ResetBuffs()
    {
        InstantBuffHandler.ResetBuffableValues(InstantBuffTypeName);
    }

    void ClearCachedValues()
    {
        CurrentPointsCached = 0;
        ResetBuffs();
    }

    void ColoredDebug(string text)
    {
    }

    /// <summary>
    /// Values of zero or less, e.g. an action with no configured points, show no callout.
    /// </summary>
    public void AddCallOut(Vector3 pos, int rewardValue)
    {
        if (rewardValue <= 0)
        {
            return;
        }
        // Retries the bundle load once before giving up with an error.
        if (calloutPrefab == null)
        {
            LoadFromBundles();
        }

        if (calloutPrefab == null)
        {
            Log.Error("missing magic match callout prefab");
            return;
        }

        GameObject go = UnityEngine.Object.Instantiate(calloutPrefab, pos, Quaternion.identity);
        if (go)
        {
            AudioAssistant.main.ShotDelay("sfx_collection_chime", 0.1f, 1, 1);
            MagicMatchCallOut call = go.GetComponent<MagicMatchCallOut>();
            if (call)
            {
                call.SetNumberValue(rewardValue);
            }
            else
            {
                Log.Error("MagicMatchCallOut missing MagicMatchCallOut component");
            }
        }
    }

    public void OnMatch3(Solution solution)
    {
        if (!IsEventProgressApplies())
        {
            return;
        }
        // Three-matches add points but show no callout.
        CollectPointsForAction("three");
    }

    public void OnMatch4(Solution solution)
    {
        if (!IsEventProgressApplies())
        {
            return;
        }
        int n = CollectPointsForAction("four");

        // The callout appears at the slot of the solution's head chip.
        Vector3 obejctPos = solution.head.slot.gameObject.transform.position;

        AddCallOut(obejctPos, n);
    }

    public void OnMatch5(Solution solution)
    {
        if (!IsEventProgressApplies())
        {
            return;
        }
        int n = CollectPointsForAction("five");
        Vector3 obejctPos = solution.head.slot.gameObject.transform.position;

        AddCallOut(obejctPos, n);
    }

    public void OnMatchTL(Solution solution)
    {
        if (!IsEventProgressApplies())
        {
            return;
        }
        int n = CollectPointsForAction("tl");
        Vector3 obejctPos = solution.head.slot.gameObject.transform.position;

        AddCallOut(obejctPos, n);
    }

    public void OnEnchantementPotionApplied(Chip enchantementChip)
    {
        if (!IsEventProgressApplies())
        {
            return;
        }
        int n = CollectPointsForAction("potion");
        Vector3 obejctPos = enchantementChip.gameObject.transform.position;

        AddCallOut(obejctPos, n);
    }

    int CollectPointsForAction(string actionName)
    {
        var points = 0;
        // TryGetValue leaves points at 0 for an unknown action, and the short-circuit keeps it at
        // 0 when the event does not apply. E.g. "four" worth 5 with 10 already collected:
        // CurrentPoinsValue becomes 15, the cache becomes 15, and 5 is returned for the callout.
        if (IsEventApplies() && EnchantementPoints.TryGetValue(actionName, out points))
        {
            CurrentPoinsValue += points;
            CurrentPointsCached = CurrentPoinsValue;
        }
        return points;
    }

    protected override bool LevelIsPartOfEvent(LevelProfile level)
    {
        return Level.CurrentProgressionType == ProgressionType.MainMap;
    }

    
    public override string ToString()
    {
        StringBuilder builder = new StringBuilder();
        builder.Append("Enchantement points: " + Environment.NewLine);
        foreach (var pair in EnchantementPoints)
        {
            builder.Append(" " + pair.Key + " " + pair.Value);
        }
        builder.Append(Environment.NewLine + " _currentPoints: " + CurrentPoinsValue + Environment.NewLine);

        return base.ToString() + Environment.NewLine + builder.ToString();
    }
    
    protected override IEnumerator PerEventShowRecapDialog(Action onCancelled)
    {
        // Polled each frame below; either popup callback clears it, which ends the coroutine.
        var waitUntilCompleted = new SharedCore.ReferenceValue<bool>(true);
        MagicMatchTournamentRecapPopup.ShowEventAnnouncement(this, () =>
        {
            Debug.Log("Reward!");
            waitUntilCompleted.Value = false;
        }, () =>
        {
            // onCancelled runs before the wait is released.
            onCancelled();
            waitUntilCompleted.Value = false;
        });

        while (waitUntilCompleted.Value)
        {
            yield return null;
        }
    }

    protected override void OnFbUpdated()
    {
        var fb = MonoService<FacebookAssistant>.Instance;
        if (fb.Me != null && _leaderboard != null)
        {
            if (!String.IsNullOrEmpty(fb.Me.FirstName))
            {
                _leaderboard.SetName(fb.Me.FirstName);
            }
            
            if (!String.IsNullOrEmpty(fb.Me.ProfilePhoto))
            {
                _leaderboard.SetAvatar(fb.Me.ProfilePhoto);
            }
        }
    }

    protected override void OnUserDataMerge()
    {
        // Only entered players get a leaderboard after a merge: base handling first, then
        // creation, then a rank refresh.
        if (DidEnterTournament())
        {
            base.OnUserDataMerge();
            InitLeaderboard();
            UpdateLeaderboardData(
                // successResult
                (success) => { BroadcastCurrentRank(GetEventType()); }
                ,
                // failResult
                (e) => { });
        }
    }

    public RewardType InstantBuffTypeName
    {
        get { return RewardType.mm_multiplier_instant; }
    }

    public BuffHandlerBase InstantBuffHandler
    {
        get
        {
            if (_handler == null)
            {
                // Created lazily on first use.
                _handler = new InstantBuffHandler(this);
            }
            return _handler;
        }
    }

    public bool IsEligibleForBuff()
    {
        return IsCurrentEvent();
    }

    void OnInstantBuffApplied(BuffDataResponse response)
    {
        if (!IsCurrentEvent())
        {
            return;
        }
        // The handler reports the added amount, which is rounded up, submitted as extra
        // leaderboard score and kept as the last extra delta; e.g. 4.2 becomes 5.
        InstantBuffHandler.OnBuffApplied(response, (targetsDelta) =>
        {
            int scores = Mathf.CeilToInt(targetsDelta);

            SubmitAddedScores(scores);
            this._lastPointsDelta = scores;
        });
    }

    public bool TryGetOriginalBuffableValue(RewardType buff, out float value, float defaultValue = 0)
    {
        if (buff == this.InstantBuffTypeName)
        {
            // The buff's base value is the cached level points.
            value = CurrentPointsCached;
            return true;
        }
        value = defaultValue;
        return false;
    }

    public bool TryGetFinalBuffableValue(RewardType buff, out float value, float defaultValue = 0)
    {
        return InstantBuffHandler.TryGetFinalBuffableValue(buff, out value, defaultValue);
    }

    public bool CanDisplayBuff(RewardType buff)
    {
        if (buff == this.InstantBuffTypeName)
        {
            return CurrentPointsCached > 0 && IsActive;
        }
        else
        {
            return false;
        }
    }

    public bool TryGetBuffIconName(RewardType buff, out string name)
    {
        if (buff == this.InstantBuffTypeName)
        {
            name = buff.ToString();
            return true;
        }
        else
        {
            name = null;
            return false;
        }
    }

    public bool TryGetBuffIconPrefab(RewardType buff, out GameObject prefab)
    {
        prefab = null;
        return false;
    }

    private void SubmitAddedScores(int scores)
    {
        // IncrementProgressScore returns the new total, and the leaderboard receives that total
        // rather than the delta.
        int progressScore = IncrementProgressScore(scores);
        UpdateScore(progressScore);
    }

    private void OnNewLevelFinished(bool isMainPath)
    {
        // Only the first qualifying main-path win with points submits; the pending flag blocks
        // repeats until Unschedule.
        if (!_pendingButtonAnimation && IsActive && CurrentPoinsValue > 0 && isMainPath)
        {
            if (LevelProfile.Main != null && Level.CurrentProgressionType == ProgressionType.MainMap)
            {
                _pendingButtonAnimation = true;
                InitLeaderboard();
                // OnGoToMainMap unregisters itself after running, so it is registered again here
                // to catch the next return to the map.
                Messenger.AddListener(SessionAssistantEvents.OnGoToMainMap, OnGoToMainMap);
                SubmitAddedScores(CurrentPoinsValue);
            }
        }
    }

    private void WinLossDeterminedEvent(SessionAssistant.GameOverState gameOverState)
    {
        if (gameOverState == SessionAssistant.GameOverState.Failed)
        {
            // A failed level discards both the cached and the in-progress points.
            ClearCachedValues();
            this.CurrentPoinsValue = 0;
        }
    }

    private void OnGoToMainMap()
    {
        CurrentPoinsValue = 0;
        // After a win the cached points survive for the post-level flow; any other outcome clears
        // them together with the buff values.
        if (SessionAssistant.RecentlyPlayedLevelState != SessionAssistant.GameOverState.Succeeded)
        {
            ClearCachedValues();
        }
        Messenger.RemoveListener(SessionAssistantEvents.OnGoToMainMap, OnGoToMainMap);
    }

    #region IGameEvent

    public override void UpdateScore(int score)
    {
        // Sent only when the leaderboard exists.
        if (_leaderboard != null)
            _leaderboard.UpdateScore(score);
    }
    
    
    #endregion

    #region TournamentBaseEvent

    public override int? CurrentRank
    {
        get
        {
            if (_leaderboard != null)
            {
                var scores = _leaderboard.GetCachedScores();
                if (scores != null && scores.KeyUser != null)
                {
                    // Prefers the rank in the cached leaderboard response and falls back to the
                    // base value.
                    return scores.KeyUser.Rank;
                }
            }

            return base.CurrentRank;
        }
    }

    public override bool IsEligible()
    {
        if (CantEnterTournament())
        {
            return false;
        }

        var level = MonoSingleton<ApiManager>.Instance.CurrentLevel;
        // Eligible when the player's current level is at least UnlockLevel, the event is not
        // completed, it is enabled and the required app config is present.
        return level >= UnlockLevel &&
               !IsEventCompleted() &&
               IsEnabled &&
               HasRequiredAppConfigData();
    }

    protected override void MarkEnteredState()
    {
        if (CanMarkEntered())
        {
            base.MarkEnteredState();
        }
    }

    public override bool CanMarkEntered()
    {
        // With EnrollLevelPass set, entry needs a saved score of at least _targetsForEnrolling
        // (1); without it, only the base rule applies.
        var canMarkEntered = EnrollLevelPass ? (eventSaveData != null && eventSaveData.Score >= _targetsForEnrolling) : true;
        return canMarkEntered && base.CanMarkEntered();
    }

    public override bool IsEnrolled()
    {
        // Enrolment means the leaderboard object exists.
        return _leaderboard != null;
    }

    #endregion

    #region TournamentBaseEvent

    public void UpdateLeaderboardData(Action<TGLeaderboardUsersResponse<MagicMatchTournamentLeaderboardWrapper.UserData>> onSuccess, Action<Exception> onFail)
    {
        if (_leaderboard == null)
        {
            // Failure is reported synchronously when there is no leaderboard.
            onFail(new Exception("Leaderboard is null"));
            return;
        }

        _leaderboard.GetScores((result) =>
        {
            // The rank is updated before onSuccess runs, when the result contains KeyUser.
            if (result.KeyUser != null)
                OnRankUpdated(result.KeyUser.Rank);
            onSuccess(result);
        }, onFail);
    }

    public bool IsEventApplies()
    {
        return IsActive && SessionAssistant.IsUserPlayingCurrentMaxLevel() && Level.CurrentProgressionType == ProgressionType.MainMap;
    }

    protected override int? DataPointType()
    {
        return (int)AmplitudeFunnelPointType.DailyGoalPoint;
    }

    protected override int? GetBasePointsEarned()
    {
        return CurrentPointsFinal;
    }

    protected override int? GetExtraPointsEarned()
    {
        // A delta of zero or less reports null, meaning no extra points.
        return _lastPointsDelta > 0 ? _lastPointsDelta : (int?)null;
    }

    public override void ResetExtraPointsEarned()
    {
        _lastPointsDelta = 0;
    }

    public override int GetNumParticipants()
    {
        return _leaderboard.GetCachedScores().Others.Count;
    }

    public override string CurrentSegment()
    {
        if (_leaderboard == null)
        {
            Debug.Log("[Tournaments] MagicMatchTournamentEvent Leaderboard segment is empty");
            return null;
        }

        return _leaderboard.CurrentSegment();
    }

    protected override bool ShowMapProgressionAnnouncement
    {
        get { return true; }
    }

    public override bool HasPendingMapProgressionAnnouncements()
    {
        if (!CheckIsActiveBaseConditionsForDisplay())
        {
            return false;
        }

        if (!IsEnrolled())
        {
            var isUnlocked = MonoService<ChallengeEventAssistant>.Instance.IsUnlocked(this);
            // Before enrolment, announces once per instance when the event unlocks; the flag is
            // kept only in this object.
            if (isUnlocked && !_preUnlockAnnouncementShown)
            {
                _preUnlockAnnouncementShown = true;

                return true;
            }

            return false;
        }

        // After enrolment, announces only after a won main-map level, when the tournament popup is
        // not open and the announcement has not been seen.
        return SessionAssistant.RecentlyPlayedLevelState == SessionAssistant.GameOverState.Succeeded
               && Level.CurrentProgressionType == ProgressionType.MainMap
               && UIAssistant.main.CurrentDialogName != MagicMatchTournamentEventPopup.SHOW_LITERAL
               && !AnnouncementSeen;
    }

    public override bool RequiresRegionNode
    {
        get { return true; }
    }

    #endregion


    /// <summary>
    /// Post-level flow methods: IsScheduled reports a pending submission, GetPointsAmount returns
    /// the cached points, and Unschedule clears both.
    /// </summary>
    public bool IsScheduled()
    {
        return _pendingButtonAnimation;
    }

    public void Unschedule()
    {
        _pendingButtonAnimation = false;
        CurrentPointsCached = 0;
    }

    public int GetPointsAmount()
    {
        return CurrentPointsCached;
    }

    public int GetRepeatsAmount()
    {
        // Counts the base run plus one per activated buff; e.g. two buffs give 3.
        return this.InstantBuffHandler.NumberOfActivatedBuffs(this.InstantBuffTypeName) + 1;
    }
}
