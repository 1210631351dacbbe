/*
 * Tracks the points a player earns by collecting badges in main-map levels at their furthest
 * level, and turns them into a tournament leaderboard score. The constructor creates the
 * leaderboard wrapper if the player is allowed in, resends a stale score, and builds the badger
 * from config and an asset bundle. During a level, badge messages add to CurrentPointsValue and
 * copy it into CurrentPointsCached. A main-path pass submits those points through
 * IncrementProgressScore and UpdateScore, and an instant buff submits its extra delta the same
 * way. A failed level or a return to the map discards the level's points, and the nested wrapper
 * turns typed leaderboard responses into generic UserData responses.
 */
using System;
using System.Collections;
using System.Text;
using Newtonsoft.Json.Linq;
using SyleRex.TG;
using SyleRex.TG.Core.Model.Responses.Clerk;
using static SyleRex.TG.Mediator.Leaderboard;
using SyleRex.TG.Mediator.Leaderboards;
using SharedCore;
using UnityEngine;

public class BadgeCollectionTournament : TournamentBaseEvent, IBuffable, IPostLevelFlowClient
{
    /// <summary>
    /// Minimum saved score that counts as enrolled when EnrollLevelPass is set; with 1, any score
    /// above zero lets CanMarkEntered pass.
    /// </summary>
    private int _targetsForEnrolling = 1;
    
    /// <summary>
    /// Set by the constructor, so it holds the most recently constructed instance.
    /// </summary>
    public static BadgeCollectionTournament main;
    private Badger _badger;
    private BadgeCollection _badgeCollectionBundle;
    private BadgeCollectionTournamentLeaderboardWrapper _leaderboard;
    /// <summary>
    /// Set when a level pass submits points, read through IsScheduled and cleared by Unschedule;
    /// while set, OnNewLevelFinished will not submit again.
    /// </summary>
    private bool _pendingButtonAnimation;
    public string BadgeCollectionAssetBundlePath = "BadgeCollection";
    GameObject calloutPrefab;
    private GameObject _audioPrefab;
    public static string TAG = "[BadgeCollectionTournament]";
    private InstantBuffHandler _handler;
    /// <summary>
    /// Rounded-up points added by the last instant buff; GetExtraPointsEarned reports it until
    /// ResetExtraPointsEarned zeroes it.
    /// </summary>
    private int _lastPointsDelta;
    /// <summary>
    /// Lets the pre-unlock map announcement report as pending only once per instance.
    /// </summary>
    protected bool _preUnlockAnnouncementShown;

    private static string _badgesPath = "badges";

    /// <summary>
    /// Order matters: ResendScoreIfNeeded does nothing until the leaderboard exists. When
    /// EnrollLevelPass is set and the player has not entered, no leaderboard is created here;
    /// OnNewLevelFinished or OnUserDataMerge create it later. The are-you-sure listener is added
    /// only when the assistant has data for this event type.
    /// </summary>
    public BadgeCollectionTournament(TGBaseGameEvent gameEvent) : base(gameEvent)
    {
        main = this;
        if (!EnrollLevelPass || DidEnterTournament())
        {
            InitLeaderboard();
        }

        if (IsActive)
        {
            ResendScoreIfNeeded();
        }

        LoadFromBundles();
        InitializeBadgeData(gameEvent);
        LoadAudio();

        if (MonoService<ChallengeEventAssistant>.HasInstance())
        {
            var et = GetEventType();
            if (MonoService<ChallengeEventAssistant>.Instance.HasEventAreYouSureDataForEventType(et))
            {
                Messenger.AddListener("ChallengeAreYouSureDialog.RequestAreYouSureBroadcastEvent", ReactToAreYouSureBroadcast);
            }
        }
    }

    public override LimitedTimeEventAssistant.EventType GetEventType()
    {
        return LimitedTimeEventAssistant.EventType.BadgeCollectionTournament;
    }

    /// <summary>
    /// Points from badges collected in the current level; zeroed on failure and whenever the player
    /// returns to the main map.
    /// </summary>
    public int CurrentPointsValue { get; private set; }
    
    /// <summary>
    /// Copy of CurrentPointsValue that serves as the buff base; cleared at level start and on
    /// failure, but kept after a successful level until the next level starts.
    /// </summary>
    public int CurrentPointsCached { get; private set; }
    
    public override bool RequiresRegionNode => true;

    /// <summary>
    /// Asks the buff handler for the buffed value, passing CurrentPointsCached as the default, and
    /// rounds it up; a final value of 10.2 gives 11.
    /// </summary>
    public int CurrentPointsFinal
    {
        get
        {
            float maxPoints;
            InstantBuffHandler.TryGetFinalBuffableValue(InstantBuffTypeName, out maxPoints, CurrentPointsCached);
            return Mathf.CeilToInt(maxPoints);
        }
    }
    
    /// <summary>
    /// Value shown in the are-you-sure dialog; subclasses can report something else.
    /// </summary>
    protected virtual int CurrentAccumulatedValue => CurrentPointsValue;

    /// <summary>
    /// Skips creation only when CantEnterTournament and CanMarkEntered are both true. Otherwise it
    /// creates the wrapper once, pushes the profile name and avatar into it, and leaves an existing
    /// wrapper untouched on later calls.
    /// </summary>
    private void InitLeaderboard()
    {
        if (CantEnterTournament() && CanMarkEntered())
        {
            return;
        }
        if (_leaderboard == null)
        {
            _leaderboard = new BadgeCollectionTournamentLeaderboardWrapper(GameEvent);
            OnFbUpdated();
        }
    }

    /// <summary>
    /// Resubmits the saved score when the cached key user's score differs and no result is waiting
    /// to be sent; a saved 120 against a cached 100 submits 120. Without a cached key user, nothing
    /// happens.
    /// </summary>
    private void ResendScoreIfNeeded()
    {
        if (_leaderboard != null)
        {
            var myScores = _leaderboard.GetCachedScores();
            if (!_leaderboard.HaveUnsubmitedResult && myScores != null && myScores.KeyUser != null && myScores.KeyUser.Score != eventSaveData.Score)
            {
                UpdateScore(eventSaveData.Score);
            }
        }
    }

    /// <summary>
    /// Copies only non-empty fields; nothing is set when there is no profile or no leaderboard yet.
    /// </summary>
    protected override void OnFbUpdated()
    {
        if (MonoService<FacebookAssistant>.Instance.Me != null && _leaderboard != null)
        {
            if (!string.IsNullOrEmpty(MonoService<FacebookAssistant>.Instance.Me.FirstName))
            {
                _leaderboard.SetName(MonoService<FacebookAssistant>.Instance.Me.FirstName);
            }

            if (!string.IsNullOrEmpty(MonoService<FacebookAssistant>.Instance.Me.ProfilePhoto))
            {
                _leaderboard.SetAvatar(MonoService<FacebookAssistant>.Instance.Me.ProfilePhoto);
            }
        }
    }

    /// <summary>
    /// Only players who have entered get the base merge handling, a leaderboard and a fresh rank
    /// broadcast; fetch errors are ignored.
    /// </summary>
    protected override void OnUserDataMerge()
    {
        if (DidEnterTournament())
        {
            base.OnUserDataMerge();
            InitLeaderboard();
            UpdateLeaderboardData(success => BroadcastCurrentRank(GetEventType()), e => {});
        }
    }

    /// <summary>
    /// A null bundle leaves _badgeCollectionBundle unchanged. A missing asset sets it to null, and
    /// the badger is then created with that value.
    /// </summary>
    private void LoadAndParseAssetBundle(AssetBundle bundle)
    {
        if (bundle == null)
        {
            return;
        }
        _badgeCollectionBundle = bundle.LoadAsset<BadgeCollection>(BadgeCollectionAssetBundlePath);
        if (_badgeCollectionBundle == null)
        {
            Log.Error("LoadAssetBundle() '_badgeCollectionBundle' is null, missing or can't load it, make sure its named: " + BadgeCollectionAssetBundlePath);
            return;
        }
    }

    /// <summary>
    /// Answers the dialog's broadcast by registering this event's icon, priority, name key and
    /// accumulated points, only while the event is active and has points to lose.
    /// </summary>
    private void ReactToAreYouSureBroadcast()
    {
        if (IsActive && MonoService<ChallengeEventAssistant>.Instance.HasEventAreYouSureDataForEventType(GetEventType()))
        {
            if (ShouldShowAreYouSure)
            {
                var areYouSureData = MonoService<ChallengeEventAssistant>.Instance.GetEventAreYouSureDataForEventType(this);
                ChallengeAreYouSureDialog.RegisterAreYouSureIcon(areYouSureData.Sprite(this),
                                                                 areYouSureData.Priority(this),
                                                                 areYouSureData.EventNameLocalizationKey,
                                                                 CurrentAccumulatedValue);
            }
        }
    }

    protected virtual bool ShouldShowAreYouSure
    {
        // True only when badges were collected in the current level and that level counts for the
        // event.
        get { return CurrentPointsValue > 0 && IsEventApplies(); }
    }

    /// <summary>
    /// Loads the callout prefab at most once; AddCallOut calls this again if the prefab is still
    /// null.
    /// </summary>
    private void LoadFromBundles()
    {
        if (calloutPrefab == null)
        {
            var bundle = MonoService<LimitedTimeEventAssistant>.Instance.DefaultEventIconCalloutBundleGuid;
            calloutPrefab = (GameObject)ContentAssistant.main.LoadResource(bundle);
        }
    }

    /// <summary>
    /// Loads the audio prefab at most once and registers it as this event's SFX group; nothing is
    /// registered when the guid is null or loading yields null.
    /// </summary>
    public void LoadAudio()
    {
        if (MonoService<LimitedTimeEventAssistant>.Instance.DefaultEventAudioPrefabBundleGuid != null)
        {
            if (_audioPrefab == null)
            {
                var bundle = MonoService<LimitedTimeEventAssistant>.Instance.DefaultEventAudioPrefabBundleGuid;
                _audioPrefab = (GameObject)ContentAssistant.main.LoadResource(bundle);
            }

            if (_audioPrefab != null)
            {
                AudioAssistant.main.AddAudioSFXgroup(AudioAssistant.AudioGroup.eventBadgeCollectionEvent, _audioPrefab);
            }
        }
    }

    /// <summary>
    /// Returns null when there is no assistant instance, or when the first active event of this
    /// type is not this class.
    /// </summary>
    public static BadgeCollectionTournament GetEvent()
    {
        if (MonoService<LimitedTimeEventAssistant>.Instance == null)
        {
            return null;
        }
        return MonoService<LimitedTimeEventAssistant>.Instance
            .GetFirstActiveEvent(LimitedTimeEventAssistant.EventType.BadgeCollectionTournament) as BadgeCollectionTournament;
    }

    /// <summary>
    /// Reads the badges config node and builds the badger. InitializeAssetBundle runs one of two
    /// callbacks: the first parses the bundle and passes its BadgeCollection, the second passes
    /// null collection data. Both pass IsEventApplies as the badger's predicate.
    /// </summary>
    private void InitializeBadgeData(TGBaseGameEvent gameEvent)
    {
        TGConfigNode badgeData;
        if (gameEvent == null)
        {
            UnityEngine.Debug.LogError("gameEvent == null");
        }

        gameEvent.TryGetNode(_badgesPath, out badgeData);

        if (badgeData == null)
        {
            UnityEngine.Debug.LogError("BadgeCollectionTournament event miss points group. Please add it in dashboard for event: " + Id);
        }

        Func<bool> badgeEventPredicate = IsEventApplies;
        InitializeAssetBundle(
            AssetBundle =>
            {
                LoadAndParseAssetBundle(AssetBundle);
                _badger = MonoService<BadgerAssistant>.Instance.CreateBadger(badgeData, _badgeCollectionBundle, badgeEventPredicate);
            },
            () =>
            {
                _badger = MonoService<BadgerAssistant>.Instance.CreateBadger(badgeData, null, badgeEventPredicate);
            }
        );
    }

    /// <summary>
    /// Badge messages add points, level start clears cached values, the early start message resets
    /// spawn counts, a failure drops points, a pass submits them and the map return clears them.
    /// RemoveAllListeners must remove exactly the same set.
    /// </summary>
    protected override void AddAllListeners()
    {
        base.AddAllListeners();
        Messenger.AddListener<Badger, PieceBadge>("BadgeEvents.OnBadgeCollected", OnBadgeCollected);
        Messenger.AddListener(SessionAssistantEvents.OnGoToMainMap, OnGoToMainMap);
        Messenger.AddListener<bool>(CharmKing.OnNewLevelPassedEvent_Bool, OnNewLevelFinished);
        Messenger.AddListener(SessionAssistantEvents.OnLevelStarted, ClearCachedValues);
        Messenger.AddListener(SessionAssistantEvents.OnLevelStartedEarlyEvent, ResetBadger);
        Messenger.AddListener<SessionAssistant.GameOverState>("SessionAssistantEvents.WinLossDeterminedEvent", WinLossDeterminedEvent);
        InstantBuffHandler.AddListener(InstantBuffTypeName, OnInstantBuffApplied);
    }

    /// <summary>
    /// Also unregisters the buff handler and the badger's badge, so this instance stops receiving
    /// buff and badge callbacks.
    /// </summary>
    protected override void RemoveAllListeners()
    {
        base.RemoveAllListeners();
        Messenger.RemoveListener<Badger, PieceBadge>("BadgeEvents.OnBadgeCollected", OnBadgeCollected);
        Messenger.RemoveListener(SessionAssistantEvents.OnGoToMainMap, OnGoToMainMap);
        Messenger.RemoveListener<bool>(CharmKing.OnNewLevelPassedEvent_Bool, OnNewLevelFinished);
        Messenger.RemoveListener(SessionAssistantEvents.OnLevelStarted, ClearCachedValues);
        Messenger.RemoveListener(SessionAssistantEvents.OnLevelStartedEarlyEvent, ResetBadger);
        Messenger.RemoveListener<SessionAssistant.GameOverState>("SessionAssistantEvents.WinLossDeterminedEvent", WinLossDeterminedEvent);
        InstantBuffHandler.RemoveListener(InstantBuffTypeName, OnInstantBuffApplied);
        InstantBuffHandler.UnregisterHandler();
        if (_badger != null)
        {
            _badger.UnregisterBadge();
        }
    }

    /// <summary>
    /// Resets buffed values of this buff type, so a new level starts unbuffed.
    /// </summary>
    private void ResetBuffs()
    {
        if (InstantBuffHandler != null)
        {
            InstantBuffHandler.ResetBuffableValues(InstantBuffTypeName);
        }
    }
    
    private void ResetBadger()
    {
        if (_badger != null)
        {
            _badger.ResetBadgeSpawnCount();
        }
    }

    /// <summary>
    /// Runs at level start and on failure; the buffs are reset together with the cache because they
    /// are computed from it.
    /// </summary>
    private void ClearCachedValues()
    {
        CurrentPointsCached = 0;
        ResetBuffs();
    }

    private void ColoredDebug(string text)
    {
    }
    
    /// <summary>
    /// Spawns a floating number at pos and plays the collection chime; rewards of zero or less show
    /// nothing. A missing prefab is loaded once more before the method gives up and logs an error.
    /// </summary>
    public void AddCallOut(Vector3 pos, int rewardValue)
    {
        if (rewardValue <= 0)
        {
            return;
        }

        if (calloutPrefab == null)
        {
            LoadFromBundles();
        }

        if (calloutPrefab == null)
        {
            Log.Error("missing magic match callout prefab");
            return;
        }
        var go = UnityEngine.Object.Instantiate(calloutPrefab, pos, Quaternion.identity);
        if (go)
        {
            AudioAssistant.main.ShotDelay("sfx_collection_chime", 0.1f, 1f);
            var callout = go.GetComponent<MagicMatchCallOut>();
            if (callout)
            {
                callout.SetNumberValue(rewardValue);
            }
            else
            {
                Log.Error("MagicMatchCallOut missing MagicMatchCallOut component");
            }
        }
    }

    private void OnBadgeCollected(Badger badger, PieceBadge badge)
    {
        // Counts only badges from this event's own badger in a level that applies; badges worth 3
        // and then 5 give CurrentPointsValue 8 and a cache of 8.
        if (IsEventApplies() && _badger == badger)
        {
            CurrentPointsValue += badge.Value;
            CurrentPointsCached = CurrentPointsValue;
            ColoredDebug("Badge collected: " + badge.Value);
        }
    }

    /// <summary>
    /// The level argument is not used; any level counts while progression is on the main map.
    /// </summary>
    protected override bool LevelIsPartOfEvent(LevelProfile level)
    {
        return Level.CurrentProgressionType == ProgressionType.MainMap;
    }


    /// <summary>
    /// Debug summary made of the base text, the badger state, the saved score and the current
    /// level's points.
    /// </summary>
    public override string ToString()
    {
        var data = new StringBuilder();
        data.Append("Badges: " + Environment.NewLine);
        data.Append(_badger.ToString());
        data.Append(Environment.NewLine + " Tournament scores: " + eventSaveData.Score);
        data.Append(Environment.NewLine + " _currentPoints: " + CurrentPointsValue + Environment.NewLine);
        return base.ToString() + Environment.NewLine + data;
    }

    public GameObject GetBadgeMapCollectFxPrefab()
    {
        return _badger.BadgeCollectionData.BadgeMapCollectionFx;
    }

    #region IPostLevelFlowClient

    /// <summary>
    /// Yields each frame until the recap popup completes or exits early; an early exit also calls
    /// onCancelled. The ReferenceValue lets both lambdas clear the flag the loop reads.
    /// </summary>
    protected override IEnumerator PerEventShowRecapDialog(Action onCancelled)
    {
        var waitUntilCompleted = new ReferenceValue<bool>(true);

        BadgeCollectionTournamentRecapPopup.ShowEventAnnouncement(this, 
            onComplete: () =>
            {
                Debug.Log("Reward!");
                waitUntilCompleted.Value = false;
            }, 
            earlyOut: () =>
            {
                onCancelled();
                waitUntilCompleted.Value = false;
            });
            
        while (waitUntilCompleted.Value)
        {
            yield return null;
        }
    }

    #endregion

    #region Instant Buff

    /// <summary>
    /// The one buff type this event handles; every buff query below compares against it.
    /// </summary>
    public RewardType InstantBuffTypeName => RewardType.badge_multiplier_instant;

    /// <summary>
    /// Creates the handler on first access and reuses it afterwards.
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
    
    public bool IsEligibleForBuff()
    {
        return IsCurrentEvent();
    }

    /// <summary>
    /// The handler computes the added amount, which is rounded up and submitted as extra score; a
    /// delta of 4.2 adds 5 and stores 5 for GetExtraPointsEarned.
    /// </summary>
    private void OnInstantBuffApplied(BuffDataResponse response)
    {
        if (!IsCurrentEvent())
        {
            return;
        }
        
        InstantBuffHandler.OnBuffApplied(response, targetsDelta =>
        {
            var delta = Mathf.CeilToInt(targetsDelta);
            SubmitAddedScores(delta);
            _lastPointsDelta = delta;
        });
    }

    /// <summary>
    /// Gives the handler CurrentPointsCached as the value to buff; any other buff type yields
    /// defaultValue and false.
    /// </summary>
    public bool TryGetOriginalBuffableValue(RewardType buff, out float value, float defaultValue = 0F)
    {
        if (buff == InstantBuffTypeName)
        {
            value = CurrentPointsCached;
            return true;
        }

        value = defaultValue;
        return false;
    }

    public bool TryGetFinalBuffableValue(RewardType buff, out float value, float defaultValue = 0F)
    {
        return InstantBuffHandler.TryGetFinalBuffableValue(buff, out value, defaultValue);
    }

    /// <summary>
    /// The buff is shown only while the event is active and this level has points.
    /// </summary>
    public bool CanDisplayBuff(RewardType buff)
    {
        if (buff == InstantBuffTypeName)
        {
            return CurrentPointsCached > 0 && IsActive;
        }

        return false;
    }

    /// <summary>
    /// The icon name is the enum value's name.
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

    public bool TryGetBuffIconPrefab(RewardType buff, out GameObject prefab)
    {
        // The icon comes from the badger's collection data; a null icon is logged and reported as
        // false.
        if (buff == InstantBuffTypeName)
        {
            prefab = _badger.BadgeCollectionData.BadgeDoubleOfferIcon;
            if (prefab != null)
            {
                return true;
            }

            Debug.LogError("BadgeDoubleOfferIcon is null for BadgeCollectionTournament usage");
        }

        prefab = null;
        return false;
    }

    #endregion

    /// <summary>
    /// The leaderboard receives the total returned by IncrementProgressScore, not the delta.
    /// </summary>
    private void SubmitAddedScores(int scores)
    {
        var newScore = IncrementProgressScore(scores);
        UpdateScore(newScore);
    }

    /// <summary>
    /// Submits the level's points once per pass until Unschedule runs. InitLeaderboard comes first
    /// because UpdateScore goes through the wrapper, so this is where an enrolling pass gets its
    /// leaderboard.
    /// </summary>
    private void OnNewLevelFinished(bool isMainPath)
    {
        if (!_pendingButtonAnimation && IsActive && CurrentPointsValue > 0 && isMainPath && LevelProfile.Main != null && 
            Level.CurrentProgressionType == ProgressionType.MainMap)
        {
            _pendingButtonAnimation = true;

            InitLeaderboard();
            Messenger.AddListener(SessionAssistantEvents.OnGoToMainMap, OnGoToMainMap);
            SubmitAddedScores(CurrentPointsValue);
        }
    }

    /// <summary>
    /// A failed level discards both the current points and the cached value with its buffs.
    /// </summary>
    private void WinLossDeterminedEvent(SessionAssistant.GameOverState gameOverState)
    {
        if (gameOverState == SessionAssistant.GameOverState.Failed)
        {
            ClearCachedValues();
            CurrentPointsValue = 0;
        }
    }

    /// <summary>
    /// After a success the cached value is kept for the recap and buffs; otherwise it is cleared as
    /// well. The method then removes its own map-return subscription.
    /// </summary>
    private void OnGoToMainMap()
    {
        CurrentPointsValue = 0;
        if (SessionAssistant.RecentlyPlayedLevelState != SessionAssistant.GameOverState.Succeeded)
        {
            ClearCachedValues();
        }

        Messenger.RemoveListener(SessionAssistantEvents.OnGoToMainMap, OnGoToMainMap);
    }

    /// <summary>
    /// Requires the leaderboard wrapper to exist.
    /// </summary>
    public override void UpdateScore(int score)
    {
        _leaderboard.UpdateScore(score);
    }

    /// <summary>
    /// Prefers the rank from the cached leaderboard response and otherwise defers to the base
    /// class.
    /// </summary>
    public override int? CurrentRank
    {
        get
        {
            if (_leaderboard != null)
            {
                var scores = _leaderboard.GetCachedScores();
                if (scores != null && scores.KeyUser != null)
                {
                    return scores.KeyUser.Rank;
                }
            }
            return base.CurrentRank;
        }
    }

    /// <summary>
    /// Blocked players are never eligible. Others need to be at or above UnlockLevel, not done with
    /// the event, on an enabled event and backed by the required app config.
    /// </summary>
    public override bool IsEligible()
    {
        if (CantEnterTournament())
        {
            return false;
        }
        return MonoSingleton<ApiManager>.Instance.CurrentLevel >= UnlockLevel && !IsEventCompleted() && IsEnabled && HasRequiredAppConfigData();
    }

    protected override void MarkEnteredState()
    {
        if (CanMarkEntered())
        {
            base.MarkEnteredState();
        }
    }

    /// <summary>
    /// With EnrollLevelPass set, entering needs save data with a score of at least
    /// _targetsForEnrolling; a score of 0 blocks, a score of 1 passes, and null save data blocks.
    /// </summary>
    public override bool CanMarkEntered()
    {
        return (!EnrollLevelPass || 
                    eventSaveData != null && 
                    !(eventSaveData.Score < _targetsForEnrolling)
                ) && base.CanMarkEntered();
    }

    /// <summary>
    /// Being enrolled means only that the leaderboard wrapper exists.
    /// </summary>
    public override bool IsEnrolled()
    {
        return !(_leaderboard == null);
    }

    /// <summary>
    /// Ignores broadcasts for other event types; fetch errors are ignored.
    /// </summary>
    protected override void BroadcastNewRank(LimitedTimeEventAssistant.EventType et)
    {
        if (et == GetEventType())
        {
            UpdateLeaderboardData(success => BroadcastCurrentRank(GetEventType()), e => {});
        }
    }

    /// <summary>
    /// Fails at once without a leaderboard. On success it updates the rank from the key user, when
    /// there is one, before passing the result on.
    /// </summary>
    public void UpdateLeaderboardData(Action<TGLeaderboardUsersResponse<BadgeCollectionTournamentLeaderboardWrapper.UserData>> onSuccess,
        Action<Exception> onFail)
    {
        if (_leaderboard == null)
        {
            onFail(new Exception("Leaderboard is null"));
            return;
        }

        _leaderboard.GetScores(result =>
        {
            if (result.KeyUser != null)
            {
                OnRankUpdated(result.KeyUser.Rank);
            }
            onSuccess(result);
        }, onFail);
    }

    public void PrintBadgerInfo()
    {
        if (_badger == null)
        {
            Debug.Log("Badge collection tournament has no any badgers");    
        }
        else
        {
            Debug.Log(_badger.ToString());
        }
    }

    public bool IsEventApplies()
    {
        // we only gain badges in the main path and the max level player has reached
        return IsActive && SessionAssistant.IsUserPlayingCurrentMaxLevel() && Level.CurrentProgressionType == ProgressionType.MainMap;
    }
    
    protected override int? DataPointType()
    {
        return 4;
    }
    
    /// <summary>
    /// Base points are the buffed, rounded-up level points.
    /// </summary>
    protected override int? GetBasePointsEarned()
    {
        return CurrentPointsFinal;
    }

    /// <summary>
    /// Returns null unless a buff added points since the last reset.
    /// </summary>
    protected override int? GetExtraPointsEarned()
    {
        if (_lastPointsDelta > 0)
        {
            return _lastPointsDelta;
        }

        return null;
    }

    public override void ResetExtraPointsEarned()
    {
        _lastPointsDelta = 0;
    }
    
    /// <summary>
    /// Counts the other users in the cached response.
    /// </summary>
    public override int GetNumParticipants()
    {
        return _leaderboard.GetCachedScores().Others.Count;
    }

    /// <summary>
    /// Returns null and logs when there is no leaderboard.
    /// </summary>
    public override string CurrentSegment()
    {
        if (_leaderboard == null)
        {
            Debug.Log("[Tournaments] BadgeCollectionTournamentEvent Leaderboard segment is empty");
            return null;
        }
        return _leaderboard.CurrentSegment();
    }

    protected override bool ShowMapProgressionAnnouncement => true;
    
    /// <summary>
    /// Before enrollment, it reports the pre-unlock announcement once, as soon as the event is
    /// unlocked. After enrollment, it reports one after a successful main-map level, unless the
    /// event popup is already open or the announcement was seen.
    /// </summary>
    public override bool HasPendingMapProgressionAnnouncements()
    {

        if (!CheckIsActiveBaseConditionsForDisplay())
        {
            return false;
        }

        // pre-unlock announcement goes first
        if (!IsEnrolled())
        {
            bool isUnlockedNow = MonoService<ChallengeEventAssistant>.Instance.IsUnlocked(this);
            if (isUnlockedNow && !_preUnlockAnnouncementShown)
            {
                _preUnlockAnnouncementShown = true;
                return true;
            }

            return false;
        }

        return SessionAssistant.RecentlyPlayedLevelState == SessionAssistant.GameOverState.Succeeded && 
               Level.CurrentProgressionType == ProgressionType.MainMap && 
               UIAssistant.main.CurrentDialogName != BadgeCollectionTournamentEventPopup.SHOW_LITERAL &&
               !AnnouncementSeen;
    }
    
    public bool IsScheduled()
    {
        return _pendingButtonAnimation;
    }
    
    public void Unschedule()
    {
        _pendingButtonAnimation = false;
    }
    
    /// <summary>
    /// The unbuffed points of the last level, kept until the next level starts.
    /// </summary>
    public int GetPointsAmount()
    {
        return CurrentPointsCached;
    }

    /// <summary>
    /// Activated buffs plus one; two buffs give 3.
    /// </summary>
    public int GetRepeatsAmount()
    {
        return InstantBuffHandler.NumberOfActivatedBuffs(InstantBuffTypeName) + 1;
    }
    
    /// <summary>
    /// Wraps the typed tournament leaderboard and returns responses with this class's own UserData
    /// type.
    /// </summary>
    public class BadgeCollectionTournamentLeaderboardWrapper
    {
        private TGBadgeCollectionTournamentLeaderboard leaderboard;

        public BadgeCollectionTournamentLeaderboardWrapper(TGBaseGameEvent gameEvent)
        {
            // A null LeaderboardId passes a null id.
            leaderboard = gameEvent.Leaderboard<TGBadgeCollectionTournamentLeaderboard>(gameEvent.LeaderboardId?.ToString());
        }
        
        /// <summary>
        /// False when no leaderboard was obtained.
        /// </summary>
        public bool HaveUnsubmitedResult => (leaderboard != null && leaderboard.HaveUnsubmitedResult);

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
            leaderboard.GetScores(result => action.Invoke(ConvertResponse(result)), onFail);
        }
        
        /// <summary>
        /// A null result gives an empty response; KeyUser and Others are filled only when the
        /// source has them.
        /// </summary>
        private static TGLeaderboardUsersResponse<UserData> ConvertResponse(TGLeaderboardUsersResponse<TGBadgeCollectionTournamentLeaderboard.UserData> result)
        {
            var response = new TGLeaderboardUsersResponse<UserData>();
            if (result != null)
            {
                if (result.KeyUser != null)
                {
                    response.KeyUser = ConvertUser(result.KeyUser);
                }

                if (result.Others != null)
                {
                    response.Others = new System.Collections.Generic.List<TGLeaderboardUserData<UserData>>();
                    foreach (var user in result.Others)
                    {
                        response.Others.Add(ConvertUser(user));
                    }
                }
            }

            return response;
        }

        /// <summary>
        /// CreatedAt takes the source's UpdatedAt, and the typed user data is turned into a
        /// JObject.
        /// </summary>
        private static TGLeaderboardUserData<UserData> ConvertUser(TGLeaderboardUserData<TGBadgeCollectionTournamentLeaderboard.UserData> user)
        {
            return new TGLeaderboardUserData<UserData>(new LeaderboardUserData()
            {
                Chunk = user.Chunk,
                IdentityId = user.IdentityId,
                Rank = user.Rank,
                CreatedAt = user.UpdatedAt,
                Score = user.Score,
                UserData = JObject.FromObject(user.UserData)
            });
        }
        
        /// <summary>
        /// Name and avatar of a leaderboard user.
        /// </summary>
        public class UserData
        {
            public string Name;
            public string Avatar;
        }
    }
}
