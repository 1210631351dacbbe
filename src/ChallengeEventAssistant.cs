/*
 * Tracks challenge-style limited-time events and passes gameplay notifications on to them. Awake
 * subscribes to level, star, map, win/loss and boost messages. Each handler finds the first active
 * ChallengeEvent of a type through GetEvent and forwards the notification only when that event is
 * active, unlocked at the player's current level and not yet completed. Progress gains also add
 * the event type to a list of announcement screens, which callers read and clear. For the charm
 * bracelet event it keeps the player's shuffled charm order in user data and caches, per level,
 * which charm pieces the level contains. Start waits until config, login, regions and events are
 * ready, then restores any missed event progress.
 */
using System.Collections.Generic;
using System.Linq;
using ApiCommunication;
using Match3Editor;
using SharedCore;
using UnityEngine;

/// <summary>
/// Assistant for Challenge style events. Eg, events which are already configured to have a target for the week.
/// The target could be coins, scores, stars, levels in a row, etc.
/// </summary>
public class ChallengeEventAssistant : MonoService<ChallengeEventAssistant>
{
    /// <summary>
    /// Serializable so Unity can store and edit the pair in the inspector.
    /// </summary>
    [System.Serializable]
    public struct EventTypeToInt
    {
        public LimitedTimeEventAssistant.EventType EventType;
        public int UnlockAfterLevel;
    }

    public const string CharmBraceletStartedEvent = "CharmBraceletStarted";

    /// <summary>
    /// Inspector-assigned per-event data. Both lookups below skip null entries with an error log
    /// and stop at the first entry whose EventType matches, so a later duplicate for the same type
    /// is never returned.
    /// </summary>
    [SerializeField]
    private EventsPublicData[] _eventsData = new EventsPublicData[0];
    /// <summary>
    /// Read straight from user data on each access; nothing here caches it.
    /// </summary>
    public int CharmBraceletLevel => ApiManager.Instance.UserData.current_level;

    /// <summary>
    /// Per level, caches whether each charm name is present on it. Cleared whenever a new
    /// CharmBracelet event is parsed.
    /// </summary>
    /// <summary>
    /// Events whose announcement screen the map shows on the next return, in order of progress.
    /// </summary>
    private readonly List<LimitedTimeEventAssistant.EventType> _sceduledScreens = new List<LimitedTimeEventAssistant.EventType>();

    /// <summary>
    /// Keyed by level id, then by charm name, holding whether the level contains that charm.
    /// LevelContainsCharm fills it lazily, and it grows with each distinct level queried until
    /// ReactToNewEventParsed clears it.
    /// </summary>
    private Dictionary<int, Dictionary<string, bool>> _levelCharmCache = new Dictionary<int, Dictionary<string, bool>>();

    /// <summary>
    /// Returns null when the array is null or has no matching entry. eventBase must be non-null,
    /// because GetEventType is called on it for every non-null entry.
    /// </summary>
    public EventsPublicData GetEventAreYouSureDataForEventType(LimitedTimeEventAssistant.EventBase eventBase)
    {
        if (_eventsData != null)
        {
            for (var i = 0; i < _eventsData.Length; i++)
            {
                if (_eventsData[i] == null)
                {
                    Debug.LogError($"GetEventAreYouSureDataForEventType AreYouSureDataForEventType is null at index {i}");
                    continue;
                }

                if (_eventsData[i].EventType != eventBase.GetEventType())
                {
                    continue;
                }

                return _eventsData[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Same scan as the method above, but matched by type and returning only whether an entry
    /// exists.
    /// </summary>
    public bool HasEventAreYouSureDataForEventType(LimitedTimeEventAssistant.EventType eventType)
    {
        if (_eventsData != null)
        {
            for (var i = 0; i < _eventsData.Length; i++)
            {
                if (_eventsData[i] == null)
                {
                    Debug.LogError($"HasEventAreYouSureDataForEventType AreYouSureDataForEventType is null at index {i}");
                    continue;
                }

                if (_eventsData[i].EventType != eventType)
                {
                    continue;
                }

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Progress within the current charm interval, built by GetCharmTarget.
    /// </summary>
    public class CharmTargetData
    {
        public string Target;
        public int Max;
        public int Current;
    }

    public static int MaxDistanceFromCharmLevel = 10;

    /// <summary>
    /// Subscribed to "NewEventParsed" in Awake. Only a charm bracelet event clears the cache; other
    /// event types leave cached answers in place.
    /// </summary>
    void ReactToNewEventParsed(LimitedTimeEventAssistant.EventBase lteEvent)
    {
        if (lteEvent.GetEventType() == LimitedTimeEventAssistant.EventType.CharmBracelet)
        {
            _levelCharmCache.Clear();
        }
    }

    /// <summary>
    /// The last seen charm event id is stored under the PlayerPrefs key "charmEvent". If the key is
    /// missing or holds a different id, the new id is stored and the saved order is emptied, so the
    /// caller then builds a fresh shuffle. Example: stored 41, incoming 42 gives a reset; stored
    /// 42, incoming 42 returns early.
    /// </summary>
    void CheckCharmEventChange(int id)
    {
        if (PlayerPrefs.HasKey("charmEvent")) //We want to force a restore of the user data if the active event changes.
        {
            var currentEvent = PlayerPrefs.GetInt("charmEvent");
            if (id == currentEvent)
            {
                return;
            }
        }

        PlayerPrefs.SetInt("charmEvent", id);
        //Restore the full order
        ApiManager.Instance.UserData.charmBraceletOrder = new List<string>();
    }

    /// <summary>
    /// This getter has side effects: any read may clear the charm data, reset the order in
    /// PlayerPrefs and user data, or build and broadcast a new order.
    /// </summary>
    public List<string> CharmBraceletOrder
    {
        get
        {
            var userData = ApiManager.Instance.UserData;
            var charmEvent = LimitedTimeEventAssistant.Instance.GetEvent(LimitedTimeEventAssistant.EventType.CharmBracelet) as ChallengeEvent;
            // Without a charm event that is also pending active, the saved bracelet is cleared and
            // whatever list ClearCharmBracelet leaves is returned.
            var charmValid = charmEvent != null && charmEvent.IsPendingActiveEvent;

            if (!charmValid)
            {
                userData.ClearCharmBracelet();
                return userData.charmBraceletOrder;
            }

            CheckCharmEventChange(charmEvent.Id);

            if (userData.charmBraceletOrder == null || userData.charmBraceletOrder.Count == 0)
            {
                userData.charmBraceletOrder = CharmKingLevel.StandardPieceNames.ToList();
                //Do a random shuffle on the bracelet in the case we need to set it the first time
                userData.charmBraceletOrder.RandomizeInPlace(null);

                //Our first charm can not exist on our level, otherwise they would have a blockade level. We check our violating entry against the player's current level, not the first upcoming challenge level
                var level = Level.GetLevel(userData.current_level);

                // Finds the first charm in the shuffled order whose position in StandardPieceNames
                // equals the type of a collection target with a positive count on the current
                // level. The match relies on the target type's numeric value lining up with that
                // position.
                var violatingCharm = userData.charmBraceletOrder.FindIndex(pc =>
                {
                    var index = CharmKingLevel.StandardPieceNames.IndexOf(pc);
                    return level.collectionTargets.Any(ct => ct.count > 0 && (int)ct.type == index);
                });

                // A match beyond index 0 trades places with the charm at index 0. Example: [a, b,
                // c] with a match at 2 becomes [c, b, a]. A result of 0 or -1 (no match) leaves
                // the shuffle unchanged.
                if (violatingCharm > 0)
                {
                    (userData.charmBraceletOrder[0], userData.charmBraceletOrder[violatingCharm]) = (userData.charmBraceletOrder[violatingCharm], userData.charmBraceletOrder[0]);
                }

                // Broadcast only when a new order was built, not on every read.
                Messenger.Broadcast(CharmBraceletStartedEvent);
            }

            return userData.charmBraceletOrder;
        }
    }

    /// <summary>
    /// The current interval id indexes directly into the charm order. A null event, or an id at or
    /// past the order's length, gives an empty string. Example: 6 charms and interval 6 gives an
    /// empty string.
    /// </summary>
    public string GetActiveCharm(ChallengeEvent activeEvent)
    {
        if (activeEvent == null)
        {
            return string.Empty;
        }

        //The ActiveCharm has a 1 state delay. The last collected charm is the state the player is in, and we show the next charm
        var currentInterval = activeEvent.GetCurrentIntervalID() ;

        //Some clients have an old interval list, so interval could be 1 less than the current charm bracelet order (the last charm)
        return CharmBraceletOrder.Count > currentInterval ? CharmBraceletOrder[currentInterval] : string.Empty;
    }

    /// <summary>
    /// An empty charm name or an unknown level returns false without touching the cache. The level
    /// lookup runs before the name check.
    /// </summary>
    public bool LevelContainsCharm(int levelId, string activeCharm)
    {
        var level = Level.GetLevel(levelId);
        if (string.IsNullOrEmpty(activeCharm) || level == null)
        {
            return false;
        }

        if (!_levelCharmCache.ContainsKey(levelId))
        {
            // A new inner dictionary is created with an initial capacity of 6.
            _levelCharmCache.Add(levelId, new Dictionary<string, bool>(6));
        }

        if (!_levelCharmCache[levelId].ContainsKey(activeCharm))
        {
            // The entry is added as false first and then overwritten with the computed value.
            _levelCharmCache[levelId].Add(activeCharm, false);
            var index = CharmKingLevel.StandardPieceNames.IndexOf(activeCharm);
            // Presence comes from the level's pieceTypes flag at the charm's index in
            // StandardPieceNames. An unknown name (index -1) or a pieceTypes array that is too
            // short gives false.
            _levelCharmCache[levelId][activeCharm] = index >= 0 && level.pieceTypes.Length > index ? level.pieceTypes[index] : false;

            //Handle the weird jelly to honey case
            if (!string.IsNullOrEmpty(activeCharm) && activeCharm == "piece_honey")
            {
                // Honey also counts as present when the level has bees.
                _levelCharmCache[levelId][activeCharm] = _levelCharmCache[levelId][activeCharm] || level.hasBees;
            }

            //Handle the weird wood to crystal case
            if (!string.IsNullOrEmpty(activeCharm) && activeCharm == "piece_crystal")
            {
                // Crystal also counts as present when the level has crystals.
                _levelCharmCache[levelId][activeCharm] = _levelCharmCache[levelId][activeCharm] || level.hasCrystals;
            }
        }

        return _levelCharmCache[levelId][activeCharm];
    }

    /// <summary>
    /// Zero or negative amounts return false and change nothing. Otherwise the amount is added,
    /// capped at the cumulative threshold of the current interval, so the surplus never carries
    /// into the next interval. Example: thresholds [5, 12, 20], interval 1, collected 10, add 4
    /// gives min(14, 12) = 12. CharmBraceletEvent calls this when an instant buff is applied.
    /// </summary>
    public bool AddCharmsToBracelet(int amountToAdd)
    {
        if (amountToAdd <= 0)
        {
            return false;
        }

        var charmEvent = GetEvent(LimitedTimeEventAssistant.EventType.CharmBracelet);
        if (charmEvent != null)
        {
            var currentInterval = charmEvent.GetCurrentIntervalID();
            var intervals = charmEvent.GetIntervalThresholds();
            var newCollected = Mathf.Min(charmEvent.GetCollected() + amountToAdd, intervals[currentInterval]);
            charmEvent.SetCollected(newCollected);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns an empty string when there is no active charm event or the event does not apply to
    /// the level.
    /// </summary>
    public string ActiveCharmForLevel(int levelId)
    {
        var charmEvent = GetEvent(LimitedTimeEventAssistant.EventType.CharmBracelet);
        var level = Level.GetLevel(levelId);
        if (charmEvent == null || !charmEvent.AppliesToLevel(level))
        {
            return string.Empty;
        }

        return GetActiveCharm(charmEvent);
    }

    /// <summary>
    /// This is the one our player is supposed to complete to advance
    /// </summary>
    /// <returns></returns>
    public CharmTargetData GetCharmTarget()
    {
        // Current is the visual collected count minus the previous interval's threshold. Max is
        // the current interval's own Value. Target indexes the saved order directly, so
        // CharmBraceletOrder must already have built it. Example: thresholds [5, 12], interval 1,
        // visual 8 gives Current 3.
        var charmEvent = GetEvent(LimitedTimeEventAssistant.EventType.CharmBracelet);
        if (charmEvent != null)
        {
            var currentInterval = charmEvent.GetCurrentIntervalID();
            var intervals = charmEvent.GetIntervalThresholds();
            var previousThreshold = currentInterval > 0 ? intervals[currentInterval - 1] : 0;
            var maxTarget = charmEvent.Intervals[currentInterval].Value;
            var currentCollected = charmEvent.GetCollectedVisual() - previousThreshold;

            return new CharmTargetData()
            {
                Target = ApiManager.Instance.UserData.charmBraceletOrder[charmEvent.GetCurrentIntervalID()],
                Max = charmEvent.Intervals[currentInterval].Value,
                Current = currentCollected
            };
        }

        return null;
    }

    public bool IsEventActive(LimitedTimeEventAssistant.EventBase currentEvent)
    {
        return currentEvent != null && currentEvent.IsActive;
    }

    public bool IsEventActive(LimitedTimeEventAssistant.EventType eventType)
    {
        var challengeEvent = GetEvent(eventType);
        return challengeEvent != null && challengeEvent.IsActive;
    }

    public bool IsEventActiveAndUnlocked(LimitedTimeEventAssistant.EventBase eventBase)
    {
        return eventBase != null && IsEventActive(eventBase.GetEventType()) && IsUnlocked(eventBase);
    }

    /// <summary>
    /// A null event gives false through IsEventActive, before IsEventCompleted is ever called.
    /// </summary>
    public bool IsEventActiveAndNotCompleted(LimitedTimeEventAssistant.EventType eventType)
    {
        var challengeEvent = GetEvent(eventType);
        return IsEventActive(challengeEvent) && !challengeEvent.IsEventCompleted();
    }

    /// <summary>
    /// Unlike GetEvent, this uses LimitedTimeEventAssistant.GetEvent. Challenge events need to be
    /// both pending active and active, royal tournaments only active, and any other type returns
    /// false.
    /// </summary>
    public bool IsShowMapButton(LimitedTimeEventAssistant.EventType eventType)
    {
        var evt = LimitedTimeEventAssistant.Instance.GetEvent(eventType);
        if (evt == null)
        {
            return false;
        }

        if (evt is ChallengeEvent challengeEvent)
        {
            return challengeEvent.IsPendingActiveEvent && challengeEvent.IsActive;
        }

        if (evt is RoyalTournamentEvent)
        {
            return (evt as RoyalTournamentEvent).IsActive;
        }

        return false;
    }

    public bool IsEventActiveUnlockedAndNotComplete(LimitedTimeEventAssistant.EventType eventType)
    {
        ChallengeEvent challengeEvent = GetEvent(eventType);
        return IsEventActiveUnlockedAndNotComplete(challengeEvent);
    }


    /// <summary>
    /// The out overload gives callers the looked-up event from the same single GetEvent call.
    /// </summary>
    public bool IsEventActiveUnlockedAndNotComplete(LimitedTimeEventAssistant.EventType eventType, out ChallengeEvent challengeEvent)
    {
        challengeEvent = GetEvent(eventType);
        return IsEventActiveUnlockedAndNotComplete(challengeEvent);
    }

    /// <summary>
    /// The checks short-circuit in order, so unlock and completion are tested only for an active
    /// event.
    /// </summary>
    public bool IsEventActiveUnlockedAndNotComplete(ChallengeEvent challengeEvent)
    {
        if (challengeEvent == null)
        {
            return false;
        }

        bool challengeEventActive = challengeEvent != null && challengeEvent.IsActive;
        bool eventUnlocked = challengeEventActive && IsUnlocked(challengeEvent);
        bool eventIncomplete = eventUnlocked && !challengeEvent.IsEventCompleted();

        return eventIncomplete;
    }

    /// <summary>
    /// Returns null when the assistant has no instance, when Unity reports its object as destroyed,
    /// or when the first active event of the type is not a ChallengeEvent.
    /// </summary>
    public ChallengeEvent GetEvent(LimitedTimeEventAssistant.EventType eventType)
    {
        if (LimitedTimeEventAssistant.HasInstance() && LimitedTimeEventAssistant.Instance)
        {
            var challengeEvent = LimitedTimeEventAssistant.Instance.GetFirstActiveEvent(eventType) as ChallengeEvent;
            if (challengeEvent != null)
            {
                return challengeEvent;
            }
        }

        return null;
    }

    /// <summary>
    /// Handlers are bound by static event or message name. The win/loss listener uses a literal
    /// string name, so a broadcast under any other name never reaches it.
    /// </summary>
    protected override void Awake()
    {
        Log.Message("AWAKE FROM THE DEEP!  " + GetType() + "  " + name);
        base.Awake();
        CharmKing.OnLevelPassed += TrySceduleRewardRestore;
        CharmKing.OnStarsGained += OnStarsGained;
        Messenger.AddListener<bool>(CharmKing.OnNewLevelPassedEvent_Bool, OnNewLevelCompleted);
        Messenger.AddListener(SessionAssistantEvents.OnGoToMainMap, OnGoToMainMap);
        Messenger.AddListener<ProgressionType>(SessionAssistantEvents.OnMaxCompletedLevelStarted, OnMaxCompletedLevelStarted);
        Messenger.AddListener<LimitedTimeEventAssistant.EventBase>("NewEventParsed", ReactToNewEventParsed);
        Messenger.AddListener<SessionAssistant.GameOverState>("SessionAssistantEvents.WinLossDeterminedEvent", ReactToWinLossDetermined);
        Messenger.AddListener(IBoostAdditionBehaviourEvents.OnRequestAdditionalBoost, OnRequestExtendedBoosts);
        Messenger.AddListener(IBoostAdditionBehaviourEvents.OnRequestAdditionalBoostIntro, OnRequestExtendedBoostsIntro);
    }

    protected System.Collections.IEnumerator Start()
    {
        // Polls once per frame until every service is ready, then restores rewards a single time.
        yield return new WaitUntil(() => LimitedTimeEventAssistant.HasInstance() && ApiManager.Instance && JALDATIX.Config.IsConfigParsed && ApiManager.IsLoggedIn && RegionManager.IsInit && LimitedTimeEventAssistant.IsEventsParsed);

        RestoreRewards();
    }

    /// <summary>
    /// Visits every EventType value; RestoreEventProgressIfNeeded ignores types with no active,
    /// unlocked challenge event.
    /// </summary>
    private void RestoreRewards()
    {
        // Restore event progression to catch any missed threshold rewards
        foreach (LimitedTimeEventAssistant.EventType eventType in System.Enum.GetValues(typeof(LimitedTimeEventAssistant.EventType)))
        {
            RestoreEventProgressIfNeeded(eventType);
        }
    }

    void RestoreEventProgressIfNeeded(LimitedTimeEventAssistant.EventType eventType)
    {
        if (IsEventActiveAndUnlocked(GetEvent(eventType)))
        {
            ChallengeEvent challengeEvent = GetEvent(eventType);
            if (challengeEvent != null)
            {
                challengeEvent.RestoreEventProgress();
            }
        }
    }

    public void OnLevelStarted(bool isOnTheMainMap)
    {
    }

    /// <summary>
    /// Boost requests go only to SunshineStreak, and reach it only if that event implements
    /// IBoostAdditionBehaviour; otherwise the cast yields null and nothing is called.
    /// </summary>
    public void OnRequestExtendedBoosts()
    {
        OnRequestAdditionalBoosts(LimitedTimeEventAssistant.EventType.SunshineStreak);
    }

    public void OnRequestExtendedBoostsIntro()
    {
        OnRequestExtendedBoostsIntro(LimitedTimeEventAssistant.EventType.SunshineStreak);
    }

    void OnRequestAdditionalBoosts(LimitedTimeEventAssistant.EventType eventType)
    {
        ChallengeEvent challengeEvent;
        if (IsEventActiveUnlockedAndNotComplete(eventType, out challengeEvent))
        {
            (challengeEvent as IBoostAdditionBehaviour)?.OnRequestAdditionalBoosts();
        }
    }

    void OnRequestExtendedBoostsIntro(LimitedTimeEventAssistant.EventType eventType)
    {
        ChallengeEvent challengeEvent;
        if (IsEventActiveUnlockedAndNotComplete(eventType, out challengeEvent))
        {
            (challengeEvent as IBoostAdditionBehaviour)?.OnRequestAdditionalBoostsIntro();
        }
    }

    public void OnMaxCompletedLevelStarted(ProgressionType progressionType)
    {
        OnMaxLevelStartedForEventType(LimitedTimeEventAssistant.EventType.SunshineStreak, progressionType);
    }

    /// <summary>
    /// Each of the three types is checked on its own, so one inactive or completed event does not
    /// block the others.
    /// </summary>
    public void ReactToWinLossDetermined(SessionAssistant.GameOverState gameOverState)
    {
        ReactToWinLossDetermined(LimitedTimeEventAssistant.EventType.SunshineStreak, gameOverState);
        ReactToWinLossDetermined(LimitedTimeEventAssistant.EventType.LevelUpChallenge, gameOverState);
        ReactToWinLossDetermined(LimitedTimeEventAssistant.EventType.TreasureHunt, gameOverState);
    }

    public void OnGoToMainMap()
    {
        OnGoToMainMap(LimitedTimeEventAssistant.EventType.SunshineStreak);
    }

    /// <summary>
    /// Only main-map completions count. LevelUpChallenge and TreasureHunt each gain 1 and queue
    /// their screens; SunshineStreak gains 1 without queuing a screen, then tries to schedule a
    /// reward restore.
    /// </summary>
    public void OnNewLevelCompleted(bool isOnTheMainMap)
    {
        if (isOnTheMainMap)
        {
            UpdateEventTargets(LimitedTimeEventAssistant.EventType.LevelUpChallenge, 1);
            UpdateEventTargets(LimitedTimeEventAssistant.EventType.TreasureHunt, 1);
            UpdateEventTargets(LimitedTimeEventAssistant.EventType.SunshineStreak, 1, false);
            TrySceduleRewardRestore(LimitedTimeEventAssistant.EventType.SunshineStreak);
        }
    }

    /// <summary>
    /// Stars count toward StarChallenge only when earned on the main map.
    /// </summary>
    public void OnStarsGained(int amount, bool isOnTheMainMap)
    {
        if (isOnTheMainMap)
        {
            UpdateEventTargets(LimitedTimeEventAssistant.EventType.StarChallenge, amount);
        }
    }

    /// <summary>
    /// Records progress, schedules a reward restore and, unless told not to, queues the type's
    /// screen. The Contains check keeps each type in the list once, in the order progress first
    /// arrived.
    /// </summary>
    void UpdateEventTargets(LimitedTimeEventAssistant.EventType eventType, int amountCollected, bool isSceduledToShow = true)
    {
        ChallengeEvent challengeEvent = null;

        if (IsEventActiveUnlockedAndNotComplete(eventType, out challengeEvent) && challengeEvent != null)
        {
            challengeEvent.CollectTarget(amountCollected);
            challengeEvent.SceduleNewRewardForRestore();
            if (isSceduledToShow && !_sceduledScreens.Contains(eventType))
                _sceduledScreens.Add(eventType);
        }
    }

    /// <summary>
    /// Returns a copy, so callers can iterate it while UnscheduleAllScreens clears the original.
    /// </summary>
    public List<LimitedTimeEventAssistant.EventType> GetSceduledScreens()
    {
        return new List<LimitedTimeEventAssistant.EventType>(_sceduledScreens);
    }

    public bool IsScreenSceduled(LimitedTimeEventAssistant.EventType eventType)
    {
        return _sceduledScreens.Contains(eventType);
    }

    public void UnscheduleAllScreens()
    {
        _sceduledScreens.Clear();
    }

    void OnGoToMainMap(LimitedTimeEventAssistant.EventType eventType)
    {
        ChallengeEvent challengeEvent = null;

        if (IsEventActiveUnlockedAndNotComplete(eventType, out challengeEvent) && challengeEvent != null)
        {
            challengeEvent.OnGoToMainMap();
        }
    }

    void OnMaxLevelStartedForEventType(LimitedTimeEventAssistant.EventType eventType, ProgressionType progressionType)
    {
        ChallengeEvent challengeEvent = null;

        if (IsEventActiveUnlockedAndNotComplete(eventType, out challengeEvent) && challengeEvent != null)
        {
            challengeEvent.OnMaxCompletedLevelStarted(progressionType);
        }
    }

    void ReactToWinLossDetermined(LimitedTimeEventAssistant.EventType eventType, SessionAssistant.GameOverState gameOverState)
    {
        ChallengeEvent challengeEvent = null;

        if (IsEventActiveUnlockedAndNotComplete(eventType, out challengeEvent) && challengeEvent != null)
        {
            challengeEvent.ReactToWinLossDetermined(gameOverState);
        }
    }

    /// <summary>
    /// Schedules a restore only when the event reports a newly reached threshold, and logs an error
    /// each time it does.
    /// </summary>
    void TrySceduleRewardRestore(LimitedTimeEventAssistant.EventType eventType)
    {
        ChallengeEvent challengeEvent = null;

        if (IsEventActiveUnlockedAndNotComplete(eventType, out challengeEvent) && challengeEvent != null)
        {
            if (challengeEvent.IsNewThresholdReached())
            {
                Debug.LogError($"Obsolete TrySchedulePostProgressEventAnnouncement got called for eventType {eventType}");
                challengeEvent.SceduleNewRewardForRestore();
            }
        }
    }

    /// <summary>
    /// Only main-map progression counts, and only TreasureHunt is checked.
    /// </summary>
    public void TrySceduleRewardRestore(int levelPassed, bool isMainMapProgression)
    {
        if (isMainMapProgression)
        {
            TrySceduleRewardRestore(LimitedTimeEventAssistant.EventType.TreasureHunt);
        }
    }

    /// <summary>
    /// A null event counts as locked. Otherwise the event unlocks once the current level reaches
    /// UnlockLevel. Example: UnlockLevel 20 at level 20 is unlocked; at level 19 it is locked.
    /// </summary>
    public bool IsUnlocked(LimitedTimeEventAssistant.EventBase eventBase)
    {
        if (eventBase == null)
        {
            Debug.Log($"eventBase == null. Event considered as locked for event button: {name}");
            return false;
        }

        return ApiManager.Instance.CurrentLevel >= eventBase.UnlockLevel;
    }
}
