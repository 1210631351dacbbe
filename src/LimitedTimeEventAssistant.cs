/*
 * Turns game events from the TG configuration into EventBase objects, keeps them in a LocalEvents
 * dictionary keyed by event id, and answers queries such as the first active event of a type.
 * EventFactory picks the EventBase subclass from the event_type config value.
 * ParseAndTrackTGEvents rebuilds the dictionary on Start (once ApiManager is ready), on resume
 * from pause, when level loading starts and through OnPlayEnabled. It reuses existing EventBase
 * instances, so their runtime state survives a reparse. EventBase reads dates, unlock level,
 * rewards and levels from config, and folds its enabled, expiry, eligibility, dependency and
 * region-node checks into IsActive. Results go out as Messenger string broadcasts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using SyleRex.TG;
using UnityEngine;
using UnityEngine.Events;
using Sirenix.OdinInspector;
using SharedCore;
using AssetBundles;

using Object = UnityEngine.Object;



/// <summary>
/// Single scene service reached through MonoService.Instance. Its Start coroutine creates
/// localEvents only after ApiManager.IsInit, and until then every event query returns null or an
/// empty sequence.
/// </summary>
public class LimitedTimeEventAssistant : MonoService<LimitedTimeEventAssistant>
{
    /// <summary>
    /// Broadcast with no argument at the end of every ParseAndTrackTGEvents pass, after
    /// IsEventsParsed has been set.
    /// </summary>
    public const string EventsParsed = "EventsParsed";
    /// <summary>
    /// Broadcast with the EventBase only when an enabled event is created for the first time.
    /// Events reused from an earlier parse do not trigger it again.
    /// </summary>
    public const string NewEventParsed = "NewEventParsed";
    public const string OnLimitedTimeLevelEventFinished_EventBase = "LimitedTimeEventAssistant.OnBaseLimitedTimeEventFinished";

    /// <summary>
    /// Config key holding the event's type string. EventBase.Parse turns that string into an
    /// EventType, and unknown strings become OTHER.
    /// </summary>
    public const string EventTypeKey = "event_type";

    public AssetByGuidBundleReference EventNotificationsDataAssetRef;

    /// <summary>
    /// Loaded once in Start from EventNotificationsDataAssetRef. It stays null when the reference
    /// is unset or loading fails, and then GetBundledNotifications returns null.
    /// </summary>
    private BundledNotificationsData bundledNotifications;

    public AssetByGuidBundleReference DefaultEventIconCalloutBundleGuid;
    public AssetByGuidBundleReference DefaultEventAudioPrefabBundleGuid;

    public LocalEvents localEvents;

    /// <summary>
    /// Becomes true after the first complete parse. Nothing in this class sets it back to false.
    /// </summary>
    public static bool IsEventsParsed { get; private set; }

    #region BundledNotification Access

    /// <summary>
    /// Returns the first non-null collection whose EventType matches. It returns null when nothing
    /// was loaded, the list is empty or no entry matches.
    /// </summary>
    public NotificationCollection GetBundledNotifications(EventType eventType)
    {
        if (bundledNotifications != null && bundledNotifications.Notifications != null && bundledNotifications.Notifications.Count > 0)
        {
            return bundledNotifications.Notifications.Find(c => (c != null && c.EventType == eventType));
        }

        return null;
    }

    #endregion

    /// <summary>
    /// The member names must match the event_type config strings exactly, because Parse relies on
    /// the case-sensitive Enum.IsDefined. OTHER is -1 and SeasonalGameEvent starts at 0.
    /// OnLevelLoadingStarted saves the value as an int in UserData, so reordering members changes
    /// what stored numbers mean.
    /// </summary>
    public enum EventType
    {
        OTHER = -1,
        SeasonalGameEvent,
        StarChallenge,
		LevelUpChallenge,
        CharmBracelet,
        CloudyClimb,
        KingsChallenge,
        TreasureHunt,
		SkinnableSale,
        RoyalTournamentEvent,
        StarTournamentEvent,
        SunshineStreak,
        MagicMatchTournamentEvent,
        BadgeCollectionTournament,
        TravelingTrader,
        SkinnableCloudyClimb,
        SkinnableLimitedTimeLevelEvent,
        Booster,
        BoosterSelector,
        BoostSelectorSelfServe,
        Crowns,
        MagicMatch,
        Mine,
        XSaw,
        Happiness,
        Season,
    }

    /// <summary>
    /// GetEventTheme maps the trailing number of an event name onto these values, so Halloween is
    /// pinned to 1 and the members after it count up from there.
    /// </summary>
    [Obsolete("SEA no longer suported, remove")]
    public enum EventTheme
    {
        OTHER = -1,
        Halloween = 1,
        Winter,
        ValentinesDay,
        Spring,
        Summer,
        Olympics,
        Halloween1,
    }

    /// <summary>
    /// Fallback used by GetEventMapName when the event has no MapScene. Only three types have
    /// entries, so a fallback lookup for any other type throws KeyNotFoundException.
    /// </summary>
    private Dictionary<EventType, string> DefaultEventMaps = new Dictionary<EventType, string>()
    {
        { EventType.SeasonalGameEvent, "DefaultMap"}, 
        { EventType.KingsChallenge, "DefaultMap" },
        { EventType.CloudyClimb, "DefaultMap" },
    };

    /// <summary>
    /// Fallback used by GetEventBoardName when no active event supplies a BoardScene. It has the
    /// same three keys, with the same KeyNotFoundException for any other type.
    /// </summary>
    private Dictionary<EventType, string> DefaultEventBoards = new Dictionary<EventType, string>()
    {
        { EventType.SeasonalGameEvent, "DefaultBoard"}, 
        { EventType.KingsChallenge, "DefaultMap" },
        { EventType.CloudyClimb, "DefaultBoard" },
    };

    private Dictionary<EventType, string> DefaultEventScenes = new Dictionary<EventType, string>()
    {
        { EventType.SeasonalGameEvent, "DefaultMap"}, 
        { EventType.KingsChallenge, "DefaultMap" },
        { EventType.CloudyClimb, "DefaultMap" },
    };


    /// <summary>
    /// Set in the inspector. ArrayElementTitle labels each array element in the Odin inspector by
    /// its EventType.
    /// </summary>
    [ArrayElementTitle("EventType")]
    public EventTypeDefaultInitializerAssociation[] DefaultInitializers;

    public const string OnEventApplicationPause = "OnEventApplicationPause";

    [Serializable]
    //data from the GeneralGameEventData scriptable objects is added to this list after loading
    private class GeneralEventDataKeyValue
    {
        public EventType Type;
        public GeneralGameEventData Data;
    }

    /// <summary>
    /// Searched linearly by GetGeneralEventData. AddGeneralEventData keeps at most one entry per
    /// type by replacing any existing one.
    /// </summary>
    [SerializeField] private List<GeneralEventDataKeyValue> GeneralEventData = new List<GeneralEventDataKeyValue>();

    /// <summary>
    /// Per-type result cache for GetFirstActiveEvent, which may hold null. A cached event keeps
    /// being returned as long as its IsActive stays true, even across reparses, and it is
    /// recomputed once it is null or inactive.
    /// </summary>
    private Dictionary<EventType, EventBase> _cacheofEvents = new Dictionary<EventType, EventBase>();

    /// <summary>
    /// RequiredAttribute makes the Odin inspector flag the state while it is unassigned.
    /// </summary>
    [HeaderAttribute("FSM States")]
    [RequiredAttribute("Please assing FSM State associated with skinable cloudy climb event/map")]
    public SharedCore.FiniteStateMachine.State SCCState;

    [RequiredAttribute("Please assing FSM State associated with skinable limited time event/map")]
    public SharedCore.FiniteStateMachine.State SLTLEState;

    /// <summary>
    /// Serializable so DefaultInitializers can be edited as a list in the inspector.
    /// </summary>
    [Serializable]
    public class EventTypeDefaultInitializerAssociation
    {
        public EventType EventType;
        public GameObject[] DefaultInitializers;
    }

    /// <summary>
    /// Wraps one TGBaseGameEvent. The constructor reads the shared config keys, and subclasses
    /// supply level membership, completion, threshold and reward-pair logic.
    /// </summary>
    public abstract class EventBase
    {
        public const string IsEnabledKey = "enabled";
        public const string UnlockLevelKey = "unlock_level";
        public const string DisplayLevelKey = "display_level";
        /// <summary>
        /// Root config node. The per-platform bundle node is looked up under it as the root path
        /// plus "." plus the lowercased platform name.
        /// </summary>
        public const string AssetBundleRootPath = "asset_bundle";
        public const string AssetBundleBinaryName = "event_asset_bundle";
        /// <summary>
        /// The constructor appends the 1-based level index, so level 1 is read from
        /// "levels.level_1".
        /// </summary>
        public const string LevelsConfigKey = "levels.level_";
        /// <summary>
        /// Combined with Id to form EventRewardKeyCode, so event 42 gets "event_42".
        /// </summary>
        protected const string _eventRewardKeyCodeBase = "event_";

        public TGBaseGameEvent GameEvent;
        public int Id { get { return GameEvent.Id; } }

        public string Title { get { return GameEvent.Name; } }

        private string _type;
        public string Type
        {
            get
            {
                // Read once and cached, so later calls skip the config lookup. A missing key
                // caches "OTHER".
                if (_type == null)
                {
                    if (!GameEvent.TryGetString(EventTypeKey, out _type, string.Empty))
                    {
                        _type = "OTHER";
                    }
                }
                return _type;
            }
        }

        public string EventRewardKeyCode { get { return _eventRewardKeyCodeBase + Id; } } //parsed on demand

        public DateTime StartDate;
        public DateTime EndDate;

        public string MinVersion { get { return GameEvent.MinVersion; } }

        /// <summary>
        /// UnlockLevel falls back to the TryGetInt default of 0, and DisplayLevel falls back to
        /// UnlockLevel when its own key is absent.
        /// </summary>
        public int UnlockLevel;
        public int DisplayLevel;

        public NotificationCollection Notifications;
        [NonSerialized]
        public string MapScene;
        [NonSerialized]
        public string BoardScene;

        protected EventType? _cachedType;
        protected EventTheme? _cachedTheme;

        /// <summary>
        /// Not part of IsActive. Callers must check it separately.
        /// </summary>
        public virtual bool IsUnlockLevelMet
        {
            get { return MonoSingleton<ApiManager>.Instance.CurrentLevel >= UnlockLevel; }
        }

        /// <summary>
        /// Returned unchanged by LevelsInActiveEvent. -1 marks a value that was never set.
        /// </summary>
        public int LevelsInEvent = -1;
        /// <summary>
        /// Keyed by the 1-based level index. The constructor fills it from consecutive
        /// levels.level_N binaries.
        /// </summary>
        public SortedDictionary<int, EventLevelData> Levels = new SortedDictionary<int, EventLevelData>();
        public List<RewardPack> RewardPacks = new List<RewardPack>();
        /// <summary>
        /// Each inner list is one reward tier filled by PopulateEventRewards. A flat reward config
        /// produces exactly one tier.
        /// </summary>
        public List<List<RewardData>> Rewards = new List<List<RewardData>>();

        protected abstract bool LevelIsPartOfEvent(LevelProfile level);

        /// <summary>
        /// AdditionalRewardsParsing and RequiresRegionNode are virtual and are called from here.
        /// Their overrides therefore run before any subclass constructor body, and they must not
        /// depend on fields that the subclass constructor sets.
        /// </summary>
        public EventBase(TGBaseGameEvent gameEvent)
        {
            GameEvent = gameEvent;
            StartDate = this.GameEvent.StartDate;
            EndDate = this.GameEvent.EndDate;

            this.GameEvent.TryGetInt(UnlockLevelKey, out UnlockLevel, 0);

            if (!this.GameEvent.TryGetInt(DisplayLevelKey, out DisplayLevel, 0))
            {
                DisplayLevel = UnlockLevel;
            }

            // Starts as true, so events without an asset bundle count as loaded.
            // InitializeAssetBundle clears it while a download is pending.
            DependenciesLoaded = true;

            // pass in a lambaa with target this, parameter in event and rewards path base
            LimitedTimeEventAssistant.PopulateEventRewards(this, AdditionalRewardsParsing);
            // Stops at the first missing level binary, so a gap ends the list. With levels 1, 2
            // and 4 configured, only 1 and 2 are added.
            int i = 1;
            while (true)
            {
                string levelString = LevelsConfigKey + i;
                TGBinaryInfo binInfo;
                if (!gameEvent.TryGetBinaryInfo(levelString, out binInfo))
                    break;

                Levels.Add(i, new EventLevelData(levelString, GameEvent));
                i++;
            }

            // Cleanup removes this listener only if RequiresRegionNode still returns true. An
            // override must therefore return the same value every time.
            if (RequiresRegionNode)
            {
                Messenger.AddListener("RegionNodes.OnRegionNodeIconsRequested", OnRegionNodeIconRequested);
            }
        }

        public virtual EventType GetEventType()
        {
            if (!_cachedType.HasValue)
            {
                // Parsed from Type once and cached in _cachedType.
                _cachedType = Parse<EventType>(Type);
            }
            return _cachedType.Value;
        }

        public virtual EventTheme GetEventTheme()
        {
            if (!_cachedTheme.HasValue)
            {
                // Takes the trailing digits of the name. A name ending in 4 yields Spring. The
                // caller must use a name that ends in a number defined in EventTheme: with no
                // digits Convert.ToInt32 throws, and with an undefined number _cachedTheme stays
                // null and Value throws.
                string str = Regex.Match(GameEvent.Name, @"\d+$").Value;
                int n = Convert.ToInt32(str);
                if (Enum.IsDefined(typeof(EventTheme), n))
                {
                    _cachedTheme = (EventTheme)n;
                }
            }

            return _cachedTheme.Value;
        }

        /// <summary>
        /// Returns the member with exactly that name, otherwise OTHER if T defines it, otherwise
        /// default(T). For EventType, "CloudyClimb" parses, while "cloudyclimb" becomes OTHER
        /// because IsDefined is case-sensitive.
        /// </summary>
        public static T Parse<T>(string type) where T : struct, IConvertible
        {
            if (Enum.IsDefined(typeof(T), type))
            {
                return (T)Enum.Parse(typeof(T), type);
            }
            else if (Enum.IsDefined(typeof(T), "OTHER"))
            {
                return (T)Enum.Parse(typeof(T), "OTHER");
            }
            return default(T);
        }

        public virtual bool IsActive
        {
            get
            {
                // Adds two checks on top of the base conditions: a region node when one is
                // required, and a start check through the overridable IsStarted.
                return CheckIsActiveBaseConditions()
                       && CheckRegionNodeCondition()
                       && IsStarted;
            }
        }

        public virtual bool CheckIsActiveBaseConditions()
        {
            // Contains no start-time check, so an event that has not started yet can still pass.
            return IsEnabled
                   && !HasExpired
                   && IsEligible()
                   && DependenciesLoaded;
        }

        public virtual bool CheckIsActiveBaseConditionsForDisplay()
        {
            // The display variant skips IsEligible. It also requires that the event is not
            // completed and that HasRequiredAppConfigData returns true.
            return IsEnabled
                   && !HasExpired
                   && !IsEventCompleted()
                   && IsEnabled
                   && HasRequiredAppConfigData()
                   && DependenciesLoaded;
        }

        public bool CheckRegionNodeCondition()
        {
            // True when the event needs no region node, or when an initialised RegionManager has a
            // node for it.
            return !RequiresRegionNode || HasRegionNode;
        }


        public virtual bool RequiresRegionNode { get { return false; } }

        protected bool HasRegionNode
        {
            get { return RegionManager.IsInit && RegionManager.Instance.EventHasNode(this); }
        }

        //not meant to be overidden
        protected int RegionNodeId
        {
            get
            {
                // -1 only when GameEvent is null. Otherwise the result comes from TryGetInt with 0
                // passed as its default.
                int id = -1;
                if (GameEvent != null)
                {
                    GameEvent.TryGetInt("region_node_id", out id, 0);
                }
                return id;
            }
        }

        /// <summary>
        /// This was created to take care of leaderboard synching issues during certain events.
        /// </summary>
        public bool DependenciesLoaded { get; protected set; }

        public virtual bool IsStarted
        {
            // Overridable so subclasses can change when an event counts as started. BaseIsStarted
            // is the plain date check, used where overrides must be ignored.
            get { return BaseIsStarted; }
        }

        public bool BaseIsStarted
        {
            // Compares local DateTime.Now. The start is inclusive, and HasExpired uses a strict
            // greater-than, so the event is still unexpired exactly at EndDate.
            get { return DateTime.Now >= StartDate; }
        }

        public virtual bool HasExpired
        {
            get { return DateTime.Now > EndDate; }
        }

        public bool IsEnabled
        {
            get
            {
                bool isEnabled;
                // Read from config on every call. When the key is missing, the default passed to
                // TryGetBool is true.
                GameEvent.TryGetBool(IsEnabledKey, out isEnabled, true);
                return isEnabled;
            }
        }

        public bool UsesAssetBundle
        {
            get
            {
                TGConfigNode nodeAssetBundleRoot;
                // Only checks that the root node exists. A missing platform child is detected
                // later, inside InitializeAssetBundle.
                return GameEvent.TryGetNode(AssetBundleRootPath, out nodeAssetBundleRoot);
            }
        }

        /// <summary>
        /// failCallback runs when the event is disabled, expired, has no bundle, or lacks a node
        /// for this platform. When the download itself fails, only an error is logged and
        /// DependenciesLoaded stays false.
        /// </summary>
        public void InitializeAssetBundle(Action<AssetBundle> successCallback, Action failCallback = null)
        {
            if (!IsEnabled)
            {
                Log.Warning("Event " + Id + " is not enabled, skipping InitializeAssetBundle");
                if (failCallback != null) failCallback.Invoke();
                return;
            }

            if (HasExpired)
            {
                Log.Warning("Event " + Id + " has expired, skipping InitializeAssetBundle");
                if (failCallback != null) failCallback.Invoke();
                return;
            }
            if (!UsesAssetBundle)
            {

                if (failCallback != null) failCallback.Invoke();
                return;
            }

            // Lets determine the platform
            var platformName = AssetBundles.Utility.GetPlatformName().ToLower();
            TGConfigNode nodeSpecificPlatform;
            // The lowercased platform name is appended to the root path to select the per-platform
            // config node.
            if (GameEvent.TryGetNode(AssetBundleRootPath + "." + platformName, out nodeSpecificPlatform))
            {

                // Set to false before the download, so IsActive and GetEvent(type) exclude the
                // event until its bundle arrives.
                DependenciesLoaded = false;
                ContentAssistant.main.LoadAndDownloadAssetBundleFromTg(nodeSpecificPlatform, AssetBundleBinaryName,
                    bun =>
                    {
                        // The success callback runs before DependenciesLoaded becomes true again,
                        // so code inside it still sees the event as not loaded.
                        successCallback(bun);
                        DependenciesLoaded = true;
                    },
                    () =>
                    {
                        DependenciesLoaded = false;
                        Log.Error("GameEvent " + GameEvent.Id + " failed to load its asset bundle");
                    });
            }
            else
            {
                Log.Error("GameEvent " + GameEvent.Id + " is missing its asset bundle for " + platformName);
                if (failCallback != null) failCallback.Invoke();
            }
        }

        public abstract bool IsEventCompleted();

        public abstract bool IsNewThresholdReached();

        public abstract KeyValuePair<int, List<RewardData>> GetCurrentRewardPair();

        public abstract KeyValuePair<int, RewardPack> GetCurentRewardPackPair();

        public override string ToString()
        {
            return string.Format("Event type: {0} StartDate: {1} EndDate: {2}", GetEventType().ToString(),
                StartDate.ToString(), EndDate.ToString());
        }

        public virtual void BroadcastEventFinish()
        {
            // Broadcasts the shared finish message first, then lets subclasses add their own
            // broadcasts through the hook.
            SharedCore.Messenger.Broadcast<EventBase>(OnLimitedTimeLevelEventFinished_EventBase, this);
            BroadcastAdditionalEventFinishInfo();
        }

        protected virtual void BroadcastAdditionalEventFinishInfo()
        {
        }

        public virtual void ScheduleNotifications(NotificationCollection bundledNotifications)
        {
            Debug.Log("EventBase: Schedule Notifications for " + GetEventType());
            // Notifications that are already assigned are kept, and the bundled collection only
            // fills an empty slot.
            if (Notifications == null) Notifications = bundledNotifications;
            if (LocalNotificationManager.IsInit)
            {
                LocalNotificationManager.ScheduleEventNotifications(this);
            }
            else if (MonoService<LimitedTimeEventAssistant>.HasInstance())
            {
                MonoService<LimitedTimeEventAssistant>.Instance.StartCoroutine(WaitScheduleNotifications());
            }
        }

        IEnumerator WaitScheduleNotifications()
        {
            Debug.Log("EventBase: Wait for Schedule Notifications for " + GetEventType());

            // Checks once per frame until the manager initialises, then schedules exactly once.
            while (!LocalNotificationManager.IsInit)
            {
                yield return null;
            }

            Debug.Log("EventBase: Waiting for Schedule Notifications for " + GetEventType() + "is done.");
            LocalNotificationManager.ScheduleEventNotifications(this);
        }

        public bool AppliesToLevel(LevelProfile level)
        {

            // Requires IsActive, so an inactive event never applies to a level, whatever the
            // subclass says.
            return IsActive && LevelIsPartOfEvent(level);
        }

        public virtual void ReactToPastDueEvent(TGPastDueGameEvent pastDueEvent)
        {
            // By default the past-due entry is simply removed. Subclasses can override this to act
            // on it first.
            pastDueEvent.Remove();
        }

        /// <summary>
        /// Can be used to prevent certain players from seeing certain events.
        /// Set <i>enabled</i> to false in config to hide from everyone.
        /// </summary>
        public virtual bool IsEligible()
        {
            return true;
        }

        /// <summary>
        /// Whether the players can see the event or not on the <b>map</b>.
        /// </summary>
        public virtual bool IsEligibleToDisplay()
        {
            return true;
        }

        /// <summary>
        /// Defines whether the event has required app config data (e.g. Exit or something) or not.
        /// </summary>
        public virtual bool HasRequiredAppConfigData()
        {
            return true;
        }

        public virtual bool IsCurrentEvent()
        {
            // Compares against whatever GetFirstActiveEvent returns, which may be a cached
            // instance. With several active events of one type, only that instance counts as
            // current.
            EventBase current = MonoService<LimitedTimeEventAssistant>.Instance.GetFirstActiveEvent(GetEventType());
            return current != null && current.Id == Id;
        }

        public virtual void Cleanup()
        {
            // Called for newly parsed events that are disabled. It undoes the listener
            // registration done in the constructor.
            if (RequiresRegionNode)
            {
                Messenger.RemoveListener("RegionNodes.OnRegionNodeIconsRequested", OnRegionNodeIconRequested);
            }
        }

        /// <summary>
        /// Invoked once per tier, with the reward key and tier index, only when rewards use the
        /// nested multi-tier layout.
        /// </summary>
        protected virtual void AdditionalRewardsParsing(EventBase eventWithRewards, string rewardsPath, int rewardId) { }

        /**
         * Overridable method for checking additional dependencies beyond basic event state.
         * The base implementation returns true, making it a no-op.
         *
         * This is intended to be used for a single display as opposed to the long running existing game logic.
         */
        public virtual bool CheckDisplayDependencies()
        {
            return true;
        }

        private void OnRegionNodeIconRequested()
        {
            // An event that cannot be displayed, or is already completed, has its icon removed,
            // but only if RegionManager reports a node for it.
            bool canDislay = CheckIsActiveBaseConditionsForDisplay() && RequiresRegionNode && BaseIsStarted;
            if (!canDislay || IsEventCompleted())
            {
                if (HasRegionNode)
                {
                    RegionNodeSystem.RemoveRegionNodeIcon(RegionNodeId);
                }
                return;
            }

            GeneralGameEventData data = Instance.GetGeneralEventData(GetEventType());
            if (data == null)
            {
                Log.Error("Event " + Id + " is missing its GeneralGameEventData");
                return;
            }
            // The icon prefab path comes from the GeneralGameEventData registered for this event
            // type through AddGeneralEventData.
            GameObject icon = ContentAssistant.main.LoadResource<GameObject>(data.RegionNodeIcon, () =>
            {
                Log.Error("Event " + GetEventType() + " failed to load its RegionNodeIcon");
            });

            if (icon == null)
            {
                Log.Error("Event " + GetEventType() + " is missing its RegionNodeIcon");
                return;
            }

            // The click action comes from RegionNodeIconOnClick, which returns null in the base
            // class.
            var iconRequest = new RegionNodeSystem.RegionNodeIconRequest(RegionNodeId, this, icon, RegionNodeIconOnClick());
            RegionNodeSystem.SubmitIconRequest(iconRequest);
        }

        protected virtual UnityAction RegionNodeIconOnClick()
        {
            return null;
        }

        public virtual bool IsEventProgressApplies()
        {
            // The Unity object bool check means this returns false when no ChallengeEventAssistant
            // instance exists.
            return MonoService<ChallengeEventAssistant>.Instance &&
                   MonoService<ChallengeEventAssistant>.Instance.IsUnlocked(this);
        }
    }

    /// <summary>
    /// "Dumb" events that neither define rewards or anything else similar. 
    /// These are meant for simply adding holidays.
    /// </summary>
    public sealed class SimpleEvent : EventBase
    {
        public SimpleEvent(TGBaseGameEvent gameEvent) : base(gameEvent)
        {
        }

        /// <summary>
        /// SimpleEvent never applies to a level. Its completion, threshold and reward members throw
        /// NotSupportedException, so callers must check the type before calling them.
        /// </summary>
        protected override bool LevelIsPartOfEvent(LevelProfile level)
        {
            return false;
        }

        public override bool IsEventCompleted()
        {
            throw new NotSupportedException();
        }

        public override bool IsNewThresholdReached()
        {
            throw new NotSupportedException();
        }

        public override KeyValuePair<int, List<RewardData>> GetCurrentRewardPair()
        {
            throw new NotSupportedException();
        }

        public override KeyValuePair<int, RewardPack> GetCurentRewardPackPair()
        {
            throw new NotSupportedException();
        }
    }

    public static EventBase EventFactory(TGBaseGameEvent gameEvent)
    {
        // OTHER and every type without a case below, such as SeasonalGameEvent or Booster, fall
        // through to SimpleEvent. KingsChallenge builds a LimitedTimeLevelEvent.
        EventType type = EventBase.Parse<EventType>(gameEvent.GetString(EventTypeKey));
        switch (type)
        {
            default:
                return new SimpleEvent(gameEvent);

            case EventType.LevelUpChallenge:
                return new LevelUpChallengeEvent(gameEvent);

            case EventType.CharmBracelet:
                return new CharmBraceletEvent(gameEvent);
            case EventType.RoyalTournamentEvent:
                return new RoyalTournamentEvent(gameEvent);

            case EventType.StarTournamentEvent:
                return new StarTournamentEvent(gameEvent);

            case EventType.MagicMatchTournamentEvent:
                return new MagicMatchTournament(gameEvent);

            case EventType.KingsChallenge:
                return new LimitedTimeLevelEvent(gameEvent);

            case EventType.CloudyClimb:
                return new CloudyClimbEvent(gameEvent);

            case EventType.TreasureHunt:
                return new TreasureHuntEvent(gameEvent);

            case EventType.SkinnableSale:
                return new SkinnableSaleAssistant.SkinnableSaleEvent.SkinnableSaleTgEvent(gameEvent);

            case EventType.SunshineStreak:
                return new SunshineStreakEvent(gameEvent);

            case EventType.StarChallenge:
                return new ChallengeEvent(gameEvent);
            case EventType.BadgeCollectionTournament:
                return new BadgeCollectionTournament(gameEvent);
            case EventType.TravelingTrader:
                return new TravelingTraderEvent(gameEvent);
            case EventType.SkinnableCloudyClimb:
                return new SkinnableCloudyClimbEvent(gameEvent);
            case EventType.SkinnableLimitedTimeLevelEvent:
                return new SkinnableLimitedTimeLevelEvent(gameEvent);
        }
    }

    #region Parsing/Getting events
    public int GetTotalStarsCount(EventBase eventData)
    {
        int total = 0;
        // Sums stars for indices 1 to Levels.Count. This relies on the constructor numbering
        // levels contiguously from 1.
        for (int i = 1; i <= eventData.Levels.Count; i++)
        {
            total += UserData.GetStarsForEventLevel(eventData.Id, i);
        }

        return total;
    }

    public void LoadLocalEvents()
    {
        // Replaces any existing instance, discarding both its tracked events and its past-due
        // cache.
        localEvents = new LocalEvents();
    }

    public static void UpdateParsingOfLocalEvents()
    {
        // Does nothing until Start has created localEvents.
        if (MonoService<LimitedTimeEventAssistant>.HasInstance() && MonoService<LimitedTimeEventAssistant>.Instance.localEvents != null)
        {
            MonoService<LimitedTimeEventAssistant>.Instance.localEvents.ParseAndTrackTGEvents();
        }
    }

    public static List<RewardData> UnpackRewardList(TGBaseGameEvent packData, string prefix)
    {
        List<RewardData> rewards = new List<RewardData>();
        int i = 0;
        RewardData reward;
        // Reads prefix0, prefix1 and so on, stopping at the first key that does not resolve. With
        // prefix "rewards." it reads "rewards.0", "rewards.1" and onward.
        while (RewardData.TryGetRewardFromConfig(prefix + i, out reward, packData))
        {
            rewards.Add(reward);
            i++;
        }

        return rewards;
    }

    /// <summary>
    /// Checks the flat layout ("rewards.0", "rewards.1") first and stores it as one tier. Otherwise
    /// it reads nested tiers: keys rewards.0.0, rewards.0.1 and rewards.1.0 give two tiers of 2 and
    /// 1 rewards, with the hook called for i = 0 and 1.
    /// </summary>
    public static void PopulateEventRewards(EventBase newEvent, Action<EventBase, string, int> additionRewardParsing = null, string key = "rewards")
    {
        List<RewardData> singleRewards = UnpackRewardList(newEvent.GameEvent, key + ".");
        if (singleRewards.Count != 0)
        {
            // The flat layout returns here, so additionRewardParsing is never invoked for it.
            newEvent.Rewards.Add(singleRewards);
            return;
        }

        int i = 0;
        while (true)
        {
            List<RewardData> rewards = UnpackRewardList(newEvent.GameEvent, key + "." + i + ".");
            if (rewards.Count == 0)
                break;

            newEvent.Rewards.Add(rewards);
            if (additionRewardParsing != null) additionRewardParsing.Invoke(newEvent, key, i);
            i++;
        }
    }

    public class LocalEvents
    {
        /// <summary>
        /// StringAsIntComparer orders the keys numerically, so "9" sorts before "10". Every
        /// FirstOrDefault query over Events therefore picks the lowest matching id.
        /// </summary>
        public SortedDictionary<string, EventBase> Events = new SortedDictionary<string, EventBase>(new StringAsIntComparer());

        /// <summary>
        /// Kept across parses, so each past-due id gets a single EventBase that is reused on later
        /// passes.
        /// </summary>
        private Dictionary<int, EventBase> _pastDueEvents = new Dictionary<int, EventBase>();

        public void ParseAndTrackTGEvents(bool checkForUpdates = true)
        {
            Log.Message("START: Calling ParseAndTrackTGEvents");
            // The previous dictionary is kept so that events still listed reuse their existing
            // instances and state.
            SortedDictionary<string, EventBase> oldEvents = this.Events;

            if (checkForUpdates)
            {
                TGConfig.CheckGameEventsUpdates(true);
            }

            // Events that no longer participate or have left the config are not copied over, so
            // they drop out of every query.
            this.Events = new SortedDictionary<string, EventBase>(new StringAsIntComparer());

            foreach (var tgEvent in TGConfig.GameEvents)
            {
                // Only events the player participates in that have already started are tracked.
                // Future events are picked up by a later parse.
                if (tgEvent.Participation == SyleRex.TG.ParticipationEnum.Participate && tgEvent.StartDate <= DateTime.Now)
                {
                    string key = tgEvent.Id.ToString();

                    EventBase e;
                    if (oldEvents != null && oldEvents.TryGetValue(key, out e))
                    {
                        // Reused events skip the NewEventParsed broadcast and notification
                        // scheduling, because both already happened when they were created.
                        this.Events[key] = e;
                    }
                    else
                    {
                        EventBase newEvent = EventFactory(tgEvent);
                        Debug.Log("LocalEvents: New game event created! " + newEvent.Type);

                        // Disabled new events are not stored, so while they stay disabled they are
                        // created and cleaned up again on every parse.
                        if (newEvent.IsEnabled)
                        {
                            this.Events[key] = newEvent;

                            Messenger.Broadcast<EventBase>(NewEventParsed, this.Events[key]);

                            if (newEvent.IsEligible())
                            {
                                // Notifications are scheduled only for eligible events, using the
                                // bundled collection for the event's type, which may be null.
                                NotificationCollection notifications = Instance.GetBundledNotifications(newEvent.GetEventType());
                                this.Events[key].ScheduleNotifications(notifications);
                            }
                        }
                        else
                        {
                            newEvent.Cleanup();
                        }
                    }
                }
            }

            foreach (TGPastDueGameEvent eventInfo in TGConfig.PastDueGameEvents)
            {
                EventBase newEvent = null;
                if (!_pastDueEvents.TryGetValue(eventInfo.Id, out newEvent))
                {
                    newEvent = EventFactory(eventInfo);
                    _pastDueEvents[eventInfo.Id] = newEvent;
                }

                if (newEvent != null)
                {
                    // Runs on every parse for each entry that is still past due, so
                    // ReactToPastDueEvent must cope with repeated calls.
                    newEvent.ReactToPastDueEvent(eventInfo);
                }
                else
                {
                    Log.Error("Could not react to PastDue event: " + eventInfo.Id);
                }
            }

            // Set before the broadcast, so EventsParsed listeners already see IsEventsParsed as
            // true.
            IsEventsParsed = true;

            Messenger.Broadcast(EventsParsed);

            //need to do this on a new machine that's being setup so 
            // the leaderboard will have *all* the recaps
            try
            {
                // A failure here is logged and swallowed, because parsing and the broadcast have
                // already finished.
                CleanLeaderboardData();
            }
            catch (Exception e)
            {
                Debug.LogError("Failed to clean leaderboard data: " + e);
            }
        }

        /// <summary>
        /// Drops leaderboard progress for ids that are neither tracked events nor past-due events,
        /// but only once their recap window is closed.
        /// </summary>
        public static void CleanLeaderboardData()
        {
            // TG may not be done parsing... 
            if (!MonoSingleton<ApiManager>.HasInstance() || MonoSingleton<ApiManager>.Instance.UserData == null)
                return;

            bool shouldSave = false;

            Dictionary<int, UserData.LeaderboardEventProgressData> leaderboardData =
                MonoSingleton<ApiManager>.Instance.UserData.leaderboardEventProgress;
            if (leaderboardData != null && leaderboardData.Count > 0)
            {
                // The keys are copied to a list so that entries can be removed from the dictionary
                // inside the loop.
                var keys = leaderboardData.Keys.ToList();
                foreach (var eventId in keys)
                {
                    var leaderboardEvent = MonoService<LimitedTimeEventAssistant>.Instance.GetEvent(eventId);
                    if (leaderboardEvent != null)
                    {
                        continue;
                    }

                    // if the event's are defined for the past due game event, keep the data
                    TGPastDueGameEvent pastDue = TGConfig.PastDueGameEvents.Find(p => p.Id == eventId);
                    if (pastDue !=  null)
                    {
                        continue;
                    }
                    
                    // if there's no event data and no past due game event, we need to clean that data
                    var eventData = leaderboardData[eventId];
                    // if the data is corrupt, fix it with defaults
                    if (eventData.Start == DateTime.MinValue && eventData.End == DateTime.MinValue)
                    {
                        eventData.Start = new DateTime(2018, 3, 1);
                        eventData.End = new DateTime(2018, 3, 31);
                    }
                    // if the recap range is closed
                    if (!TournamentBaseEvent.IsWithinRecapTimeRange(eventData.Start,
                        eventData.End))
                    {
                        leaderboardData.Remove(eventId);
                        shouldSave = true;
                    }
                }
            }

            if (shouldSave)
            {
                // Saves once after the loop, and only if at least one entry was removed.
                ApiManager.Instance.SaveLocal(false, 0);
            }
        }
    }

    public class StringAsIntComparer : IComparer<string>
    {
        public int Compare(string x, string y)
        {
            // Int32.Parse throws on keys that are not integers. Keys are always built from event
            // ids.
            return Int32.Parse(x).CompareTo(Int32.Parse(y));
        }
    }
    #endregion //parsing/getting events

    #region Event Management

    public string GetEventMapName(EventType type)
    {
        // Uses GetEvent(type), which needs only enabled and loaded, not active. GetEventBoardName
        // uses GetFirstActiveEvent instead.
        var evt = GetEvent(type);
        if (evt != null && !string.IsNullOrEmpty(evt.MapScene))
        {
            return evt.MapScene;
        }
        return DefaultEventMaps[type];
    }
    public string GetEventBoardName(EventType type)
    {
        var evt = GetFirstActiveEvent(type);
        if (evt != null && !string.IsNullOrEmpty(evt.BoardScene))
        {
            return evt.BoardScene;
        }
        return DefaultEventBoards[type];
    }


    /// <summary>
    /// Set by GoToTheEventMap. The parameterless GetEvent() reads CurrentEventType, which
    /// GoToTheRegionMap does not reset.
    /// </summary>
    public static bool IsOnEventMap { get; set; }
    public static EventType CurrentEventType { get; private set; }

    public void GoToTheEventMap(EventType type)
    {
        // Leaves both flags unchanged when no event of the type is active.
        EventBase evt = GetFirstActiveEvent(type);
        if (evt == null)
        {
            Log.Message("Not going to event map because the event has ended.");
            return;
        }
        CheckForMissingDownloads();
        IsOnEventMap = true;
        CurrentEventType = type;
    }

    public void GoToTheRegionMap()
    {
        IsOnEventMap = false;
    }

    public GeneralGameEventData GetGeneralEventData(EventType type)
    {
        GeneralEventDataKeyValue data = GeneralEventData.FirstOrDefault(e => e.Type == type);
        return data != null ? data.Data : null;
    }

    public void AddGeneralEventData(EventType type, GeneralGameEventData data)
    {
        //if the type already exists, replace it, because events are dynamically downloaded.
        int index = GeneralEventData.FindIndex(d => d.Type == type);
        if (index > -1)
        {
            GeneralEventData.RemoveAt(index);
        }
        GeneralEventData.Add(new GeneralEventDataKeyValue() { Type = type, Data = data });

    }

    #endregion

    private Dictionary<string, ReferenceValue<int>> pendingDownloads = new Dictionary<string, ReferenceValue<int>>();

    public void CheckForMissingDownloads()
    {
    }

    public static void OnPlayEnabled()
    {
        // Logs an error instead of parsing when either the instance or localEvents is missing.
        if (MonoService<LimitedTimeEventAssistant>.HasInstance()
            && MonoService<LimitedTimeEventAssistant>.Instance.localEvents != null)
        {
            MonoService<LimitedTimeEventAssistant>.Instance.localEvents.ParseAndTrackTGEvents();
        }
        else
        {
            Log.Error("LimitedTimeEventAssistant.OnPlayEnabled failed because there is no .Instance!");
        }
    }

    #region event conditions
    protected void OnEnable()
    {
        // Registered in OnEnable and removed in OnDisable, so a disabled assistant ignores level
        // loading.
        Messenger.AddListener("MessengerEvents.GameEvents.OnLevelLoadingStarted", OnLevelLoadingStarted);
    }

    protected void OnDisable()
    {
        Messenger.RemoveListener("MessengerEvents.GameEvents.OnLevelLoadingStarted", OnLevelLoadingStarted);
    }

    private void OnLevelLoadingStarted()
    {
        // Reparses first so that the last-played markers reflect current config. Both markers are
        // reset to -1, meaning no event applied.
        UpdateParsingOfLocalEvents();
        UserData userData = ApiManager.Instance.UserData;

        userData.LastLevelPlayedEventId = -1;
        userData.LastLevelPlayedEventType = -1;

        // Events are visited in numeric id order, so the lowest-id active, eligible event that
        // applies to LevelProfile.Main is recorded.
        foreach (EventBase eventData in GetCurrentActiveEvents().Where(ev => ev.IsActive && ev.IsEligible()))
        {
            if (eventData.AppliesToLevel(LevelProfile.Main))
            {
                userData.LastLevelPlayedEventId = eventData.Id;
                userData.LastLevelPlayedEventType = (int)eventData.GetEventType();
                break;
            }
        }
    }

    public bool IsAnyEventOfTypeActive(EventType EventType)
    {
        EventBase eventFound = GetFirstActiveEvent(EventType);
        return eventFound != null;
    }

    public EventBase GetFirstActiveEvent(EventType type)
    {
        // Returns null without touching the cache when no events are tracked.
        if (this.localEvents == null || this.localEvents.Events == null || !this.localEvents.Events.Any())
        {
            return null;
        }

        EventBase evt;
        if (_cacheofEvents.TryGetValue(type, out evt))
        {
            if (evt == null || !evt.IsActive)
            {
                evt = GetFirstActive(type);
                _cacheofEvents[type] = evt;
            }
        }
        else
        {
            evt = GetFirstActive(type);
            _cacheofEvents[type] = evt;
        }

        return evt;
    }

    private EventBase GetFirstActive(EventType type)
    {
        if (this.localEvents == null || this.localEvents.Events == null || this.localEvents.Events.Count < 1)
        {
            return null;
        }

        // When nothing matches, FirstOrDefault yields a default KeyValuePair whose Value is null,
        // so reading .Value does not throw.
        return this.localEvents.Events.Where(e => e.Value.IsActive && e.Value.GetEventType() == type)
            .FirstOrDefault().Value;
    }

    public EventBase GetFirstStarted(EventType type)
    {
        if (this.localEvents == null || this.localEvents.Events == null || this.localEvents.Events.Count < 1)
        {
            return null;
        }

        // Ignores enabled, eligibility and dependency state, and uses BaseIsStarted, so IsStarted
        // overrides have no effect here.
        return this.localEvents.Events.Where(e => e.Value.BaseIsStarted && !e.Value.HasExpired && e.Value.GetEventType() == type)
            .FirstOrDefault().Value;
    }


    public EventBase GetEvent()
    {
        return GetEvent(CurrentEventType);
    }

    public EventBase GetCurrentActiveEvent()
    {
        if (this.localEvents == null || this.localEvents.Events == null || !this.localEvents.Events.Any())
        {
            return null;
        }

        // Returns the lowest-id active event of any type, or null through the default
        // KeyValuePair.
        return this.localEvents.Events.Where(e => e.Value.IsActive)
            .FirstOrDefault().Value;
    }

    public IEnumerable<EventBase> GetCurrentActiveEvents()
    {
        if (this.localEvents == null || this.localEvents.Events == null)
        {
            return Enumerable.Empty<EventBase>();
        }

        // Evaluated lazily against whatever Events holds when the sequence is enumerated.
        return this.localEvents.Events
                .Where(e => e.Value.IsActive)
                .Select(e=> e.Value);
    }

    public EventBase GetEvent(EventType type)
    {
        if (this.localEvents == null || this.localEvents.Events == null || this.localEvents.Events.Count < 1)
        {
            return null;
        }

        // No date checks apply, so a not-yet-started or expired event can be returned as long as
        // it is enabled and loaded.
        return this.localEvents.Events.Where(e => e.Value.GetEventType() == type
                                                  && e.Value.IsEnabled
                                                  && e.Value.DependenciesLoaded).FirstOrDefault().Value;
    }

    public EventBase GetEvent(int id)
    {
        if (this.localEvents == null || this.localEvents.Events == null || this.localEvents.Events.Count < 1)
        {
            return null;
        }

        // Matches by id across all tracked events, whatever their state.
        var evt = this.localEvents.Events.Where(
            e => e.Value.Id == id).FirstOrDefault().Value;
        return evt;
    }

    public static bool IsCurrentEventExpired(EventType type)
    {
        // Uses the Unity object bool check. Returns false when there is no instance, and also when
        // no enabled, loaded event of the type exists.
        if (Instance)
        {
            EventBase e = Instance.GetEvent(type);
            if (e != null)
            {
                return e.HasExpired;
            }
        }
        return false; //no event of the type exists

    }

    public int LevelsInActiveEvent(EventType type)
    {
        EventBase e = GetFirstActiveEvent(type);
        // A found event's LevelsInEvent is returned unchanged, so the result may be -1. It is 0
        // when no event is active.
        if (e != null)
            return e.LevelsInEvent;
        return 0;
    }
    #endregion


    private IEnumerator Start()
    {
        // Notifications are loaded before the first parse so that ScheduleNotifications receives
        // the bundled collections.
        LoadBundledNotifications();

        while (!ApiManager.IsInit)
        {
            yield return null;
        }

        LoadLocalEvents();
        // The first parse passes false, so it skips the TG update check.
        localEvents.ParseAndTrackTGEvents(false);

        Log.Message("[LimitedTimeEventAssistant] Start() completed.");

    }

    private void LoadBundledNotifications()
    {
        if (EventNotificationsDataAssetRef != null)
        {
            // The result is taken directly from LoadResource. A load failure leaves
            // bundledNotifications null.
            bundledNotifications = ContentAssistant.main.LoadResource<BundledNotificationsData>(EventNotificationsDataAssetRef, () =>
            {
                Log.Error("[LTE Assistant] Failed to load EventNotificationsData");
            });

            if (bundledNotifications == null)
            {
                Log.Error("[LTE Assistant] bundledNotifications is null");
                return;
            }
        }
    }

    private void OnApplicationPause(bool paused)
    {
        // On resume, events are reparsed unless an ad or rewarded-video flow is running.
        if (!paused && localEvents != null && !AdService.watchingAdNow && !AdService.inRVflow)
        {
            localEvents.ParseAndTrackTGEvents();
        }

        // Pausing always broadcasts. Resuming broadcasts only when no ad or rewarded-video flow is
        // active.
        if (paused || (!AdService.watchingAdNow && !AdService.inRVflow))
        {
            Messenger.Broadcast<bool>(OnEventApplicationPause, paused);
        }
    }
}
