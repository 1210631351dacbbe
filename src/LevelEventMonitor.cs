/*
 * Builds the "level" analytics event (id 101) for a level start or end and hands it to the
 * analytics assistant. A Start event is filled in Setup, charged one life and dispatched at once.
 * Any other action instead subscribes to messenger events. It collects a frame-rate report between
 * input being enabled and the win/loss decision, counts collected badges, and is dispatched from
 * ReactToLevelEnd, after which OnDispatchedLevelEnd is broadcast. DoFinalDataOperations fills
 * end-of-level fields from GameplayData for End and writes nulls for those keys on Start, and
 * BreakDown unsubscribes the End listeners.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Facebook.Unity;

public class LevelEventMonitor : CharmKingEventMonitor<LevelEventMonitor.LevelEventArgs>
{
    /// <summary>
    /// Message name broadcast right after the end-of-level event is dispatched, so other code can
    /// react once analytics has been handed off.
    /// </summary>
    public const string OnDispatchedLevelEnd = "GameEventActionEventMonitor.OnDispatchedLevelEnd";
    /// <summary>
    /// Keys below are the parameter names written into the payload through Add; the end-only keys
    /// are added as nulls for Start events in DoFinalDataOperations.
    /// </summary>
    public const string EventKey_QuestLevelType = "quest_level_type";
    public const string EventKey_LevelPreviouslyPassed = "completion_status";
    public const string EventKey_LevelPassedThisAttempt = "level_passed";
    public const string EventKey_StarsAtStart = "stars_at_start";
    public const string EventKey_AdditionalStarsEarned = "incremental_stars_earned";
    public const string EventKey_TotalTime = "total_time";
    public const string EventKey_TotalScore = "total_score";
    public const string EventKey_MovesAvailable = "moves_available";
    public const string EventKey_MovesTaken = "moves_taken";
    public const string EventKey_DirectMatchCount = "direct_matches";
    public const string EventKey_CascadeMatchCount = "cascade_matches";
    public const string EventKey_ShuffleCount = "board_shuffles";
    public const string EventKey_Match3Count = "match_3";
    public const string EventKey_Match4Count = "match_4";
    public const string EventKey_MatchTlCount = "match_tl";
    public const string EventKey_Match5Count = "match_5";
    public const string EventKey_Target1Goal = "target1_goal";
    public const string EventKey_Target2Goal = "target2_goal";
    public const string EventKey_Target3Goal = "target3_goal";
    public const string EventKey_Target4Goal = "target4_goal";
    public const string EventKey_Target1Collected = "target1_collected";
    public const string EventKey_Target2Collected = "target2_collected";
    public const string EventKey_Target3Collected = "target3_collected";
    public const string EventKey_Target4Collected = "target4_collected";
    public const string EventKey_BonusBarFillCount = "bonus_bar_filled";
    public const string EventKey_ExtraMovesPurchaseCount = "extra_moves_purchased";
    public const string EventKey_PreGameBoostUsedCount = "pre_game_boost_used";
    public const string EventKey_InGameBoostUsedCount = "in_game_boost_used";
    public const string EventKey_MinFps = "min_fps";
    public const string EventKey_MeanFps = "avg_fps";

    private PerformanceMonitor _performanceMonitor;
    /// <summary>
    /// Copied from GameplayData in Setup, for both start and end events.
    /// </summary>
    public System.Nullable<long> Target1Type; // nullable
    public System.Nullable<long> Target2Type; // nullable
    public System.Nullable<long> Target3Type; // nullable
    public System.Nullable<long> Target4Type; // nullable

    /// <summary>
    /// Set by ReactToWinLossDetermined from the PerformanceMonitor; DoFinalDataOperations reads
    /// total time and frame rates from it on End.
    /// </summary>
    public PerformanceMonitor.PerformanceReport PerformanceReport { get; protected set; }
    public bool LevelWon { get; protected set; }
    public int LevelWonCode
    {
        // Numeric form of LevelWon: 1 when won, 0 otherwise.
        get { return LevelWon ? 1 : 0; }
    }

    /// <summary>
    /// Left null for Royal Tournament levels, so the star keys are sent as null there.
    /// </summary>
    public int? StarsAtLevelStart { get; protected set; }
    public int? AdditionalStarsEarned { get; protected set; }
    public int TotalScoreEarned { get; protected set; }
    
    /// <summary>
    /// Goals are captured in Setup, but collected values only at End in DoFinalDataOperations, so
    /// on a Start event they remain null.
    /// </summary>
    public int? Target1Goal { get; protected set; }
    public int? Target2Goal { get; protected set; }
    public int? Target3Goal { get; protected set; }
    public int? Target4Goal { get; protected set; }
    public int? Target1Collected { get; protected set; }
    public int? Target2Collected { get; protected set; }
    public int? Target3Collected { get; protected set; }
    public int? Target4Collected { get; protected set; }

    public int? Target1StrengthGoal { get; protected set; }
    public int? Target2StrengthGoal { get; protected set; }
    public int? Target3StrengthGoal { get; protected set; }
    public int? Target4StrengthGoal { get; protected set; }
    public int? Target1StrengthCollected { get; protected set; }
    public int? Target2StrengthCollected { get; protected set; }
    public int? Target3StrengthCollected { get; protected set; }
    public int? Target4StrengthCollected { get; protected set; }

    public int? PreGameBoostsUsed { get; protected set; }
    public int? InGameBoostsUsed { get; protected set; }

	/// <summary>
	/// Set at level end only when an active traveling-trader event has cached points above zero;
	/// otherwise it keeps its earlier value, null by default.
	/// </summary>
	public int? TempCurrencyChange;

    /// <summary>
    /// Filled at End from GameplayData.TakenMovesCount; null on a Start event.
    /// </summary>
    public long? MovesTaken { get; private set; } // analytics parameter
    public string LimitedTimeEventType { get; protected set; } // analytics parameter
    public string ApplicableCorePathEvents { get; protected set; } // analytics parameter
    /// <summary>
    /// Points per tournament event type, filled at level end; a later event reporting the same type
    /// overwrites the earlier value.
    /// </summary>
    public Dictionary<int, int> TournamentPointsEarned = new Dictionary<int, int>();
    public string TournamentPointsEarnedFormatted
    {
        // Null when no tournament points were recorded; otherwise the dictionary encoded as JSON
        // by MiniJson.
        get { return TournamentPointsEarned.Count > 0 ? UnityEngine.Purchasing.MiniJson.JsonEncode(TournamentPointsEarned) : null; }
    }

    public const int EventId = 101;
    public override int GetEventId
    {
        get { return EventId; }
    }

    /// <summary>
    /// The private constructor forces creation through Create, which sets all three values
    /// together.
    /// </summary>
    public class LevelEventArgs : CharmKingEventMonitor<LevelEventArgs>.AnalyticsEventArgs
    {
        private LevelEventArgs()
        { }

        // Fields
        public EventActionType EventActionType { get; private set; }
        public LevelEventQuestType LevelEventQuestType { get; private set; }
        public LevelProfile LevelData { get; private set; }

        public static LevelEventArgs Create(EventActionType eventActionType, LevelEventQuestType levelEventQuestType, LevelProfile levelData)
        {
            return new LevelEventArgs
                {
                    EventActionType = eventActionType,
                    LevelEventQuestType = levelEventQuestType,
                    LevelData = levelData
                };
        }
    }

    /// <summary>
    /// Cast to int for quest_level_type: None is 0, DailyChallenge 1, RegionalStarCount 2.
    /// </summary>
    public enum LevelEventQuestType
    {
        None,
        DailyChallenge,
        RegionalStarCount
    }

    protected override void Setup(params object[] pars)
    {
        EventName = "level";
        base.Setup(pars);

        // The loop stops at the first active limited-time event that applies to this level; if
        // none applies, LimitedTimeEventType stays null.
        var activeLimitedTimeEvents = MonoService<LimitedTimeEventAssistant>.Instance.GetCurrentActiveEvents();
        foreach (LimitedTimeEventAssistant.EventBase activeLimitedTimeEvent in activeLimitedTimeEvents)
        {
            if (activeLimitedTimeEvent.AppliesToLevel(EventArgs.LevelData))
            {
                LimitedTimeEventType = activeLimitedTimeEvent.Type;
                break;
            }
        }

        ActionType = EventArgs.EventActionType;
        Add(EventKey_ActionType, (int) ActionType);
        Add(EventKey_QuestLevelType, (int) EventArgs.LevelEventQuestType);

        Add(EventKey_LevelId, EventArgs.LevelData.level);
        Add(EventKey_LevelVersion, EventArgs.LevelData.Version);

        // Royal Tournament levels skip star tracking: StarsAtLevelStart stays null and
        // stars_at_start is added as null.
        bool isRoyalTournament = EventArgs.LevelData.LevelEventType == LimitedTimeEventAssistant.EventType.RoyalTournamentEvent;
        if (!isRoyalTournament)
        {
            StarsAtLevelStart = GameplayData.Instance.AlreadyEarnedStarCount;
        }
        Add(EventKey_StarsAtStart, StarsAtLevelStart);
        Target1Goal = GameplayData.Instance.Target1Goal;
        Target2Goal = GameplayData.Instance.Target2Goal;
        Target3Goal = GameplayData.Instance.Target3Goal;
        Target4Goal = GameplayData.Instance.Target4Goal;
        Target1StrengthGoal = GameplayData.Instance.Target1StrengthGoal;
        Target2StrengthGoal = GameplayData.Instance.Target2StrengthGoal;
        Target3StrengthGoal = GameplayData.Instance.Target3StrengthGoal;
        Target4StrengthGoal = GameplayData.Instance.Target4StrengthGoal;

        // Pre-game boosts are counted as the size of PreGameBoostButton.bag at setup time.
        PreGameBoostsUsed = PreGameBoostButton.bag.Count;
        Add(EventKey_PreGameBoostUsedCount, PreGameBoostsUsed);

        ApplicableCorePathEvents = ActiveMainPathEvents;

        Target1Type = GameplayData.Instance.Target1Type;
        Target2Type = GameplayData.Instance.Target2Type;
        Target3Type = GameplayData.Instance.Target3Type;
        Target4Type = GameplayData.Instance.Target4Type;

        // A Start event is complete at setup: one life is charged and the monitor is dispatched
        // immediately. Every other action type waits for messenger events, and ReactToLevelEnd
        // dispatches it.
        if (EventArgs.EventActionType == EventActionType.Start)
        {
            IncrementField_LivesChange(-1);
            
            _analyticsAssistant.DispatchMonitor(this);
        }
        else
        {
            // Each AddListener here has a matching RemoveListener in BreakDown.
            SharedCore.Messenger.AddListener<bool>("SessionAssistant.LevelEndedEvent", ReactToLevelEnd);
            SharedCore.Messenger.AddListener<SessionAssistant.GameOverState>("SessionAssistantEvents.WinLossDeterminedEvent", ReactToWinLossDetermined);
            SharedCore.Messenger.AddListener<bool>("ControlAssistant.InputEnabledSetEvent", ReactToPlayerInputEnabledChange);
            SharedCore.Messenger.AddListener<Badger, PieceBadge>("BadgeEvents.OnBadgeCollected", ReactToBadgeCollected);
        }
    }

    /// <summary>
    /// Returns the current streak of the first active SunshineStreak event, or null when none is
    /// active or it is not a SunshineStreakEvent.
    /// </summary>
    protected int? GetStreakNumber()
    {
        var streakEvent = MonoService<LimitedTimeEventAssistant>.Instance.GetFirstActiveEvent(LimitedTimeEventAssistant.EventType.SunshineStreak) as SunshineStreakEvent;
        if (streakEvent != null)
        {
            return streakEvent.CurrentStreak;
        }

        return null;
    }

    public override void DoFinalDataOperations()
    {
        // When GameplayData reports LevelPassed above zero, the lives change goes up by one before
        // the base class runs its own final operations.
        if (GameplayData.Instance.LevelPassed > 0)
        {
            IncrementField_LivesChange(1);
        }
        
        base.DoFinalDataOperations();

        // count badges
        if (EventArgs.EventActionType == EventActionType.End)
        {
            var badgers = MonoService<BadgerAssistant>.Instance.GetActiveBadgers;
            foreach (Badger badger in badgers)
            {
                foreach (Badger.BadgeData badgeData in badger.GetBadgeData)
                {
                    int spawnCount = badgeData.BadgesSpawned();
                    if (spawnCount <= 0)
                        continue;

                    SetBadgeDatum(badgeData.Identifier, spawnCount, ref SpawnedBadges);
                }
            }
        }

        if (EventArgs != null)
        {
            switch (EventArgs.EventActionType)
            {
                // On Start, the end-of-level keys are added as explicit nulls, so the payload
                // still names every end field.
                case EventActionType.Start: // Fields specific to end of game
                    Add(EventKey_LevelPassedThisAttempt, (string) null);
                    Add(EventKey_AdditionalStarsEarned, (string) null);
                    Add(EventKey_TotalTime, (string) null);
                    Add(EventKey_TotalScore, (string) null);
                    Add(EventKey_MovesAvailable, (string) null);
                    Add(EventKey_MovesTaken, (string) null);
                    Add(EventKey_DirectMatchCount, (string) null);
                    Add(EventKey_CascadeMatchCount, (string) null);
                    Add(EventKey_ShuffleCount, (string) null);
                    Add(EventKey_Match3Count, (string) null);
                    Add(EventKey_Match4Count, (string) null);
                    Add(EventKey_MatchTlCount, (string) null);
                    Add(EventKey_Match5Count, (string) null);
                    Add(EventKey_Target1Collected, (string) null);
                    Add(EventKey_Target2Collected, (string) null);
                    Add(EventKey_Target3Collected, (string) null);
                    Add(EventKey_Target4Collected, (string) null);
                    Add(EventKey_BonusBarFillCount, (string) null);
                    Add(EventKey_ExtraMovesPurchaseCount, (string) null);
                    Add(EventKey_PreGameBoostUsedCount, (string) null);
                    Add(EventKey_InGameBoostUsedCount, (string) null);
                    Add(EventKey_MinFps, (string) null);
                    Add(EventKey_MeanFps, (string) null);
                    break;

                case EventActionType.End:
                    // Same Royal Tournament rule as Setup: AdditionalStarsEarned stays null there.
                    bool isRoyalTournament = EventArgs.LevelData.LevelEventType == LimitedTimeEventAssistant.EventType.RoyalTournamentEvent;
                    if (!isRoyalTournament)
                    {
                        AdditionalStarsEarned = GameplayData.Instance.IncrementalEarnedStarCount;
                    }
                    Add(EventKey_AdditionalStarsEarned, AdditionalStarsEarned);
                    TotalScoreEarned = GameplayData.Instance.Score;
                    Add(EventKey_TotalScore, TotalScoreEarned);
                    Add(EventKey_MovesAvailable, EventArgs.LevelData.limit);
                    Add(EventKey_MovesTaken, GameplayData.Instance.TakenMovesCount);
                    Add(EventKey_DirectMatchCount, GameplayData.Instance.DirectSwapMatchCount);
                    Add(EventKey_CascadeMatchCount, GameplayData.Instance.CascadeMatchCount);
                    Add(EventKey_ShuffleCount, GameplayData.Instance.BoardShuffleCount);
                    Add(EventKey_Match3Count, GameplayData.Instance.MatchThreeCount);
                    Add(EventKey_Match4Count, GameplayData.Instance.MatchFourCount);
                    Add(EventKey_MatchTlCount, GameplayData.Instance.MatchTLCount);
                    Add(EventKey_Match5Count, GameplayData.Instance.MatchFiveCount);
                    Add(EventKey_BonusBarFillCount, GameplayData.Instance.BonusBarFillCount);
                    Add(EventKey_ExtraMovesPurchaseCount, GameplayData.Instance.ExtraMovesPurchasedCount);
                    InGameBoostsUsed = GameplayData.Instance.TotalInGameBoostCount;
                    Add(EventKey_InGameBoostUsedCount, InGameBoostsUsed);
                    // Collected values are read after SetCurrentLevelStateData(LevelProfile.Main),
                    // so they come from the state that call selects.
                    GameplayData.Instance.SetCurrentLevelStateData(LevelProfile.Main);
                    Target1Collected = GameplayData.Instance.Target1Collected;
                    Target2Collected = GameplayData.Instance.Target2Collected;
                    Target3Collected = GameplayData.Instance.Target3Collected;
                    Target4Collected = GameplayData.Instance.Target4Collected;
                    Target1StrengthCollected = GameplayData.Instance.Target1StrengthCollected;
                    Target2StrengthCollected = GameplayData.Instance.Target2StrengthCollected;
                    Target3StrengthCollected = GameplayData.Instance.Target3StrengthCollected;
                    Target4StrengthCollected = GameplayData.Instance.Target4StrengthCollected;
                    MovesTaken = GameplayData.Instance.TakenMovesCount;

                    // Duration and frame rates come from the report taken when win or loss was
                    // determined.
                    Add(EventKey_TotalTime, PerformanceReport.MonitoringDuration);
                    Add(EventKey_MinFps, PerformanceReport.MinimumFramerate);
                    Add(EventKey_MeanFps, PerformanceReport.MeanFramerate);

                    // LevelWon is set by ReactToLevelEnd; a win adds the cherry tree default
                    // reward amount to the cherry change.
                    if (LevelWon)
                    {
                        IncrementField_CherryChange(MonoSingleton<CherryTree>.Instance.CherryTreeDefaultReward.Amount);
                    }
                    break;
            }
        }
    }

    protected override void BreakDown()
    {
        // Listeners are removed only when the action is End.
        base.BreakDown();

        if (EventArgs != null
            && EventArgs.EventActionType == EventActionType.End)
        {
            SharedCore.Messenger.RemoveListener<bool>("SessionAssistant.LevelEndedEvent", ReactToLevelEnd);
            SharedCore.Messenger.RemoveListener<bool>("ControlAssistant.InputEnabledSetEvent", ReactToPlayerInputEnabledChange);
            SharedCore.Messenger.RemoveListener<SessionAssistant.GameOverState>("SessionAssistantEvents.WinLossDeterminedEvent", ReactToWinLossDetermined);
            SharedCore.Messenger.RemoveListener<Badger, PieceBadge>("BadgeEvents.OnBadgeCollected", ReactToBadgeCollected);
        }
    }

    /// <summary>
    /// Runs when the session reports the level ended. It records the result, grants rewards,
    /// gathers event points, then dispatches this End event.
    /// </summary>
    private void ReactToLevelEnd(bool levelWon)
    {
        LevelWon = levelWon;
        Add(EventKey_LevelPassedThisAttempt, LevelWon);
        // The scroll grant and the Facebook AchievedLevel log happen only for a win when
        // LastLevelPassed is false. Eligibility is checked with true when progression is main path
        // or a Royal Tournament scroll can be granted; if eligible, ScrollsPerLevelDefault scrolls
        // are added.
        if (levelWon && !LastLevelPassed)
        {
            bool eligibleForScroll = MonoService<TalesManager>.Instance.CanGrantScrollOnNewLevelCompleted(Level.ProgressionIsMainPath() || IsRoyalTournamentScrollGranted());

            if (eligibleForScroll)
            {
                IncrementField_ScrollChange(TalesManager.ScrollsPerLevelDefault);
            }

            FB.LogAppEvent(AppEventName.AchievedLevel);
        }

        // Tournament and trader points are gathered before dispatch so they are set when the
        // monitor is handed over.
        GetTournamentPointsEarned(levelWon);
        GetTravelingTraderPointsEarned();
        
        _analyticsAssistant.DispatchMonitor(this);

        // Broadcast after dispatch, so OnDispatchedLevelEnd listeners run only once this event has
        // gone to the analytics assistant.
        SharedCore.Messenger.Broadcast(OnDispatchedLevelEnd);
    }

    /// <summary>
    /// Asks each active event for points. Events that are not TournamentBaseEvent, or whose
    /// TryGetDataPointsEarned returns false, are skipped. Example: two tournaments both reporting
    /// type 3 leave one entry holding the second value.
    /// </summary>
    private void GetTournamentPointsEarned(bool levelWon)
    {
        var activeLimitedTimeEvents = MonoService<LimitedTimeEventAssistant>.Instance.GetCurrentActiveEvents();
        foreach (LimitedTimeEventAssistant.EventBase activeLimitedTimeEvent in activeLimitedTimeEvents)
        {
            var tournamentEvent = activeLimitedTimeEvent as TournamentBaseEvent;
            int pointsEarned;
            int eventType;
            
            if (tournamentEvent != null && tournamentEvent.TryGetDataPointsEarned(levelWon, out eventType, out pointsEarned))
            {
                TournamentPointsEarned[eventType] = pointsEarned;
            }
        }
    }
    
    private void GetTravelingTraderPointsEarned()
    {
        var traderEvent = MonoService<LimitedTimeEventAssistant>.Instance.GetFirstActiveEvent(LimitedTimeEventAssistant.EventType.TravelingTrader) as TravelingTraderEvent;
        if (traderEvent != null && traderEvent.CurrentPointsCached > 0)
        {
            TempCurrencyChange = traderEvent.CurrentPointsCached;
        }
    }

    /// <summary>
    /// True only in Royal Tournament progression when TalesManager allows a Royal Tournament
    /// scroll.
    /// </summary>
    public bool IsRoyalTournamentScrollGranted()
    {
        return Level.CurrentProgressionType == ProgressionType.RoyalTournament && 
               MonoService<TalesManager>.Instance.CanGrantRoyalTournamentScroll;
    }

    /// <summary>
    /// The first time input becomes enabled, a PerformanceMonitor component is added to the
    /// AnalyticsAssistant's game object. Unity's bool conversion treats a destroyed component as
    /// missing, so a new one would be added then.
    /// </summary>
    private void ReactToPlayerInputEnabledChange(bool isEnabled)
    {
        if (isEnabled && !_performanceMonitor)
        {
            _performanceMonitor = MonoService<AnalyticsAssistant>.Instance.gameObject.AddComponent<PerformanceMonitor>();
        }
    }

    /// <summary>
    /// Retires the monitor when win or loss is decided and keeps its report; nothing happens if
    /// input was never enabled.
    /// </summary>
    private void ReactToWinLossDetermined(SessionAssistant.GameOverState state)
    {
        if (_performanceMonitor)
        {
            PerformanceReport = _performanceMonitor.Retire();
        }
    }

    /// <summary>
    /// The ref parameter lets a null dictionary field be created here and assigned back to the
    /// caller's field.
    /// </summary>
    private void SetBadgeDatum(int id, int value, ref Dictionary<int, int> collection)
    {
        if (collection == null)
        {
            collection = new Dictionary<int, int>();
        }

        collection[id] = value;
    }

    /// <summary>
    /// Missing ids start at 0 and are then incremented, so the first collection of id 4 stores 1.
    /// </summary>
    private void IncrementBadgeDatum(int id, ref Dictionary<int, int> collection)
    {
        if (collection == null)
        {
            collection = new Dictionary<int, int>();
        }
        if (!collection.ContainsKey(id))
        {
            collection.Add(id, 0);
        }

        collection[id]++;
    }

    /// <summary>
    /// Each collected badge adds one to CollectedBadges under its data identifier.
    /// </summary>
    private void ReactToBadgeCollected(Badger badger, PieceBadge badge)
    {
        IncrementBadgeDatum(badge.BadgeDataIdentifier, ref CollectedBadges);
    }

    public Dictionary<int, int> CollectedBadges;

    public Dictionary<int, int> SpawnedBadges;

    private static string FormatBadgeReportEntry(int id, int count)
    {
        return string.Format("\"{0}\":{1}", id, count);
    }

    /// <summary>
    /// Keeps positive counts only, sorts them by id and writes a JSON-like object with quoted keys.
    /// Example: {7:1, 3:2, 5:0} gives {"3":2,"7":1}. Returns null for a null dictionary or one with
    /// no positive counts.
    /// </summary>
    public static string GetBadgeReport(Dictionary<int, int> badgeData)
    {
        if (badgeData == null) return null;

        IEnumerable<KeyValuePair<int, int>> nonZeroBadges = badgeData.Where(badge => badge.Value > 0);
        if (!nonZeroBadges.Any()) return null;

        nonZeroBadges = nonZeroBadges.OrderBy(kv => kv.Key);

        var sb = new StringBuilder();
        sb.Append("{");
        int idx = 0;
        foreach (KeyValuePair<int, int> badge in nonZeroBadges)
        {
            if (idx > 0) sb.Append(",");
            sb.Append(FormatBadgeReportEntry(badge.Key, badge.Value));
            idx++;
        }

        sb.Append("}");

        return sb.ToString();
    }
}
