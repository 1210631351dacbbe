/*
 * Runs a limited-time trader event: badges collected in main-map levels become a saved balance
 * that buys chests in ascending id order. The constructor starts asset loading, whose callbacks
 * create the badger, then reads the chest table from config and subscribes to session and badge
 * messages; Cleanup removes those subscriptions. During a level, counted badge values build up in
 * CurrentPointsValue. They are added to the per-event ProgressData when a main-path level is
 * passed, and dropped on failure or on returning to the map after a level that did not succeed.
 * Instant buffs add extra badges through the buff handler, and the post-level flow, announcements
 * and level-end toast all read these counters.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using Facebook.MiniJSON;
using SharedCore;
using SyleRex.TG;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TravelingTraderEvent : EventBaseAnnouncable, IBuffable, IPostLevelFlowClient
{
    // config nodes
    const string chestsConfig = "rewards";

    // Badgers:
    private Badger _badger;
    /// <summary>
    /// Config node name for the badge settings given to the badger; a missing node is logged, and
    /// the badger is still created with a null node.
    /// </summary>
    const string _badgesPath = "badges";

    /// <summary>
    /// Loaded from the asset bundle; stays null if the bundle or its TTdata fails to load, and the
    /// badger then receives no collection.
    /// </summary>
    BadgeCollection _badgeCollectionBundle;
    
    /// <summary>
    /// Set only when the asset bundle loads; the popup, toast, notifications, region icon and
    /// are-you-sure icon all read from it.
    /// </summary>
    public TTdata SkinnedEventData;
    // this is the custom skin data for the event. make sure to attach in the asset(s) bundle.
    public string SkinnedEventDataBundlePath = "TTdata"; // asset name in asset bundle to load our SkinnedEventData

    /// <summary>
    /// the asstet bundle we will load data from. (in initializtion)
    /// </summary>
    [HideInInspector] public AssetBundle eventBundle;
    
    /// <summary>
    /// Shop dialog prefab from the bundle; while it is null, ShowPopup logs an error and completes
    /// at once.
    /// </summary>
    GameObject shopPopupPrefab;

    /// <summary>
    /// Asset loading starts first and its callbacks create the badger; the chest table is then
    /// filled, and listeners are added last.
    /// </summary>
    public TravelingTraderEvent(TGBaseGameEvent gameEvent) : base(gameEvent)
    {
        InitializeAssetData(gameEvent);
        ParseConfig();
        AddAllListeners();
    }

    private void ParseConfig()
    {
        ParseChests();
    }

    /// <summary>
    /// Keyed by chest id; the ascending key order lets GetNextChestId find the next larger id by
    /// plain iteration.
    /// </summary>
    private readonly SortedDictionary<int, ChestData> chestRewards = new SortedDictionary<int, ChestData>();

    /// <summary>
    /// Each child of the rewards node is one chest named by its integer id, e.g. a child named 3
    /// reads its reward list from rewards.3 and its fields from rewards.3.cost and
    /// rewards.3.visual. Missing fields are logged but the chest is still stored with default
    /// values; a name that is not an integer makes Int32.Parse throw.
    /// </summary>
    void ParseChests()
    {
        TGConfigNode chestsNode;
        if(!GameEvent.TryGetNode(chestsConfig, out chestsNode))
        {
            TTELogError("Missing rewards data");
            return;
        }
        foreach(var node in chestsNode)
        {
            var config_key = chestsConfig + "." + node.Name;
            List<RewardData> rewardsData = null; // parse the Rewards list
            if(!RewardData.TryGetRewardsListFromConfig(config_key,ref rewardsData, 999, GameEvent))
            {
                TTELogError(config_key + " is missing reward data");
            }
            ChestData chestData = new ChestData()
            {
                ChestId = Int32.Parse(node.Name),
                Rewards = rewardsData
            };

            // The trailing dot turns the chest key into a prefix for its field keys.
            config_key += ".";
            // Parse Chest cost
            if(!GameEvent.TryGetInt(config_key + "cost" , out chestData.Cost))
            {
                TTELogError(config_key + " is missing cost data");
            }
            if(!GameEvent.TryGetString(config_key + "visual" , out chestData.Visual))
            {
                TTELogError(config_key + " is missing visual data");
            }
            // Assigning through the indexer lets a repeated id replace the earlier entry instead
            // of throwing.
            chestRewards[chestData.ChestId] = chestData;
        }
    }
    
    /// <summary>
    /// Returns null with an error log for any id not in the table, including the pre-enroll id 0
    /// unless config defines a chest 0.
    /// </summary>
    ChestData GetChestData(int chestId)
    {
        if(!chestRewards.ContainsKey(chestId) || chestRewards[chestId] == null)
        {
            TTELogError("Missing parsed chest id: "+chestId);
            return null;
        }
        return chestRewards[chestId];
    }
    
    public ChestData GetCurrentChestData()
    {
        return GetChestData(CurrentProgressData.CurrentChestId);
    }
    
    /// <summary>
    /// Walks keys in ascending order and returns the first one above the current id; with chests 1,
    /// 2 and 3, a current id of 0 gives 1, while a current id of 3 has nothing larger and stays 3,
    /// so the last chest is offered again.
    /// </summary>
    int GetNextChestId()
    {
        foreach(var chestKvp in chestRewards)
        {
            if(chestKvp.Key > CurrentProgressData.CurrentChestId)
            {
                return chestKvp.Key;
            }
        }
        return CurrentProgressData.CurrentChestId;
    }

    public ChestData GetNextChestData()
    {
        return GetChestData(GetNextChestId());
    }

    /// <summary>
    /// Success stays false when chest is null or the balance is short. A purchase charges the cost,
    /// zeroes the level-start snapshot the toast animates from, marks the chest bought, then
    /// advances the chest id and saves.
    /// </summary>
    public ChestPurchaseResult TryBuyChest(ChestData chest)
    {
        ChestPurchaseResult result = new ChestPurchaseResult();

        if (chest == null)
        {
            TTELogError("Can't buy chest, missing chest data");
            return (result);
        }
        var chestId = chest.ChestId;
        
        // Example: a balance of 120 against a cost of 100 passes and leaves 20; a balance of 99
        // falls through to the log and returns a result whose Success is false.
        if(CurrentProgressData.CollectedBadges >= chest.Cost) // enough currency to purchase
        {
            TTELog("Chest ID " + chestId + " bought.");

            // Analytics:
            MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<GameEventActionEventMonitor>(GameEventActionEventMonitor.GameEventActionEventArgs.Create(chest.Rewards, this, chestId + 1, rewardSource: GameEventActionEventMonitor.RewardSource.Earned, eventCurrencyChange: -1 * chest.Cost));

            SubtractBadges(chest.Cost);
            // With chests 1 and 2, after buying chest 1 the toast animates from 0 toward the
            // balance, measured against chest 2's cost.
            LevelStartCachedCollectedBadges = 0;

            // The result holds the table entry for the current id rather than the argument, so
            // IsPurchased is set on the stored entry that later readers see.
            result.ChestData = GetCurrentChestData();
            result.ChestData.IsPurchased = true;
            // This should be after reward is given to apply badge count
            CurrentProgressData.CurrentChestId = GetNextChestId();

            // Saving happens after both the balance and the chest id have changed, so the two are
            // written together.
            MonoSingleton<ApiManager>.Instance.SaveLocal(true);
            return result;
        }
        TTELog("Not enough currency to make purchase (have: " + CurrentProgressData.CollectedBadges + ", need: " + chest.Cost);
        return result;
    }

    /// <summary>
    /// Clamped at zero: a negative amount can lower the balance, but never below 0.
    /// </summary>
    void AddBadges(int cost)
    {
        CurrentProgressData.CollectedBadges = Mathf.Max(CurrentProgressData.CollectedBadges + cost, 0);
    }
    
    /// <summary>
    /// Example: a balance of 30 minus 50 stores 0, not -20.
    /// </summary>
    void SubtractBadges(int cost)
    {
        CurrentProgressData.CollectedBadges = Mathf.Max(CurrentProgressData.CollectedBadges - cost, 0);
    }

    /// <summary>
    /// Every log line carries the event id, e.g. "[TTE 7] ".
    /// </summary>
    string TTELogPrefix => "[TTE " + GameEvent.Id + "] ";

    void TTELog(string log)
    {
        Log.Message(TTELogPrefix + log);
    }
    
    void TTELogError(string log)
    {
        Log.Error(TTELogPrefix + log);
    }
    
    public override LimitedTimeEventAssistant.EventType GetEventType()
    {
        return LimitedTimeEventAssistant.EventType.TravelingTrader;
    }

    /// <summary>
    /// Progress is kept in user data under the event id and is created on first read with 0 badges
    /// and chest id 0, so each later read returns that same stored entry.
    /// </summary>
    public ProgressData CurrentProgressData
    {
        get
        {
            if(!ApiManager.Instance.UserData.TravelingTraderData.ContainsKey(GameEvent.Id))
            {
                ApiManager.Instance.UserData.TravelingTraderData[GameEvent.Id] = new ProgressData();
            }
            return ApiManager.Instance.UserData.TravelingTraderData[GameEvent.Id];
        }
    }
    
    /// <summary>
    /// points awarded from gameplay. (big numbers...)
    /// NOTE: this is not how many points the event has. this is merely what was earned
    /// </summary>
    public int CurrentPointsValue { get; private set; } = 0;
    
    /// <summary>
    /// the cached value of CurrentPointsValue.
    /// NOTE: this is not how many points the event has. this is merely what was earned
    /// </summary>
    public int CurrentPointsCached { get; private set; } = 0;
    
    /// <summary>
    /// Passes CurrentPointsCached to the instant buff handler as the default value and rounds the
    /// result up, e.g. 12.2 becomes 13.
    /// </summary>
    public int CurrentPointsFinal
    {
        get
        {
            float finalValue;
            InstantBuffHandler.TryGetFinalBuffableValue(InstantBuffTypeName, out finalValue, CurrentPointsCached);
            return Mathf.CeilToInt(finalValue);
        }
    }
    
    /// <summary>
    /// Chest ids below 1 mean not enrolled; in this state badges are not counted and the buff is
    /// not offered.
    /// </summary>
    public bool IsPreEnrollState => CurrentProgressData.CurrentChestId < 1;

    /// <summary>
    /// Null when the event assistant is missing, no trader event is active, or the first active
    /// event of that type is not this class.
    /// </summary>
    public static TravelingTraderEvent GetEvent()
    {
        if (MonoService<LimitedTimeEventAssistant>.Instance == null) return null;
        return MonoService<LimitedTimeEventAssistant>.Instance.GetFirstActiveEvent(LimitedTimeEventAssistant.EventType.TravelingTrader) as TravelingTraderEvent; 
    }

    #region APIs and State

    /// <summary>
    /// Unsubscribes every listener added in AddAllListeners and unregisters the badger's badge if
    /// one was created.
    /// </summary>
    public override void Cleanup()
    {
        base.Cleanup();
        RemoveAllListeners();
    }

    /// <summary>
    /// Each subscription here has a matching removal in RemoveAllListeners; both lists must stay in
    /// step so that no handler stays subscribed after Cleanup.
    /// </summary>
    protected void AddAllListeners()
    {
        Messenger.AddListener<Badger, PieceBadge>("BadgeEvents.OnBadgeCollected", OnBadgeCollected);
        Messenger.AddListener(SessionAssistantEvents.OnGoToMainMap, OnGoToMainMap);
        Messenger.AddListener<bool>(CharmKing.OnNewLevelPassedEvent_Bool, OnNewLevelFinished);
        Messenger.AddListener(SessionAssistantEvents.OnLevelStarted, OnLevelStarted);
        Messenger.AddListener(SessionAssistantEvents.OnLevelStartedEarlyEvent, ResetBadger);
        Messenger.AddListener<SessionAssistant.GameOverState>("SessionAssistantEvents.WinLossDeterminedEvent", WinLossDeterminedEvent);
        Messenger.AddListener("ChallengeAreYouSureDialog.RequestAreYouSureBroadcastEvent", ReactToAreYouSureBroadcast);
        InstantBuffHandler.AddListener(InstantBuffTypeName, OnInstantBuffApplied);
    }

    protected void RemoveAllListeners()
    {
        Messenger.RemoveListener<Badger, PieceBadge>("BadgeEvents.OnBadgeCollected", OnBadgeCollected);
        Messenger.RemoveListener(SessionAssistantEvents.OnGoToMainMap, OnGoToMainMap);
        Messenger.RemoveListener<bool>(CharmKing.OnNewLevelPassedEvent_Bool, OnNewLevelFinished);
        Messenger.RemoveListener(SessionAssistantEvents.OnLevelStarted, OnLevelStarted);
        Messenger.RemoveListener(SessionAssistantEvents.OnLevelStartedEarlyEvent, ResetBadger);
        Messenger.RemoveListener<SessionAssistant.GameOverState>("SessionAssistantEvents.WinLossDeterminedEvent", WinLossDeterminedEvent);
        Messenger.RemoveListener("ChallengeAreYouSureDialog.RequestAreYouSureBroadcastEvent", ReactToAreYouSureBroadcast);
        InstantBuffHandler.RemoveListener(InstantBuffTypeName, OnInstantBuffApplied);
        if (_badger != null)
        {
            _badger.UnregisterBadge();
        }
    }

    #endregion
    
    #region Initialization

    /// <summary>
    /// The badges node is read before loading starts so both callbacks can pass it on; the success
    /// callback also passes the bundle's badge collection, the failure callback passes null, and a
    /// badger is created in both cases.
    /// </summary>
    void InitializeAssetData(TGBaseGameEvent gameEvent)
    {
        if(gameEvent == null)
        {
            TTELogError("gameEvent == null");
        }
        
        gameEvent.TryGetNode(_badgesPath, out TGConfigNode badgeData);
        if(null == badgeData) TTELogError($"TTE event miss badges group. Please add it in dashboard for event: {Id}");
        
        InitializeAssetBundle(AssetBundle =>
        {
            LoadAndParseAssetBundle(AssetBundle);
            _badger = MonoService<BadgerAssistant>.Instance.CreateBadger(badgeData, _badgeCollectionBundle, IsEventAppliesForBadges);
        }, () =>
        {
            _badger = MonoService<BadgerAssistant>.Instance.CreateBadger(badgeData, null, IsEventAppliesForBadges);
        });
    }
    /// <summary>
    /// A null bundle leaves everything unset. TTdata must load first, because the badge collection,
    /// notifications, region icon, popup and toast all come from it; if it is missing, none of them
    /// are set up.
    /// </summary>
    void LoadAndParseAssetBundle(AssetBundle bundle)
    {
        if (bundle == null)
        {
            return;
        }
        eventBundle = bundle;
        
        // load the TTdata
        SkinnedEventData = ContentAssistant.main.LoadResource<TTdata>(bundle.name, SkinnedEventDataBundlePath);
        if (SkinnedEventData == null)
        {
            TTELogError($"LoadAssetBundle() 'SkinnedEventData' is null, missing or can't load it, make sure its named: {SkinnedEventDataBundlePath}");
            return;
        }
        
        // bundle all Badges
        _badgeCollectionBundle = ContentAssistant.main.LoadResource<BadgeCollection>(SkinnedEventData.BadgeCollection);
        if (_badgeCollectionBundle == null)
        {
            TTELogError($"LoadAssetBundle() '_badgeCollectionBundle' is null, missing or can't load it");
        }
        
        // notification
        Notifications = SkinnedEventData.NotificationsCollection;
        
        // Region Icon data
        if (SkinnedEventData.GeneralEventData != null)
        {
            // Registers the region icon data with the assistant under this event's type.
            MonoService<LimitedTimeEventAssistant>.Instance.AddGeneralEventData(GetEventType(), SkinnedEventData.GeneralEventData);
        }
        else
        {
            TTELogError($"Missing SkinnedEventData.GeneralEventData for map region icon");
        }

        SetupEventPopup();
        SetupLevelEndToast();
    }

    /// <summary>
    /// Loads the shop prefab by reference from TTdata; a failed load leaves it null.
    /// </summary>
    void SetupEventPopup()
    {
        AssetByGuidBundleReference popup = SkinnedEventData.MyBundledEventPopup;
        shopPopupPrefab = ContentAssistant.main.LoadResource(popup) as GameObject;
    }

    /// <summary>
    /// Dialog key used when queuing the shop popup.
    /// </summary>
    public const string UI_SHOW = "TTEshopDialog";

    public static string message_TTE_tradeButtonPressed = "TTE_tradeButtonPressed";
    /// <summary>
    /// onComplete still runs when the prefab is missing, so a caller waiting on the popup can
    /// continue.
    /// </summary>
    public void ShowPopup(Action onComplete = null)
    {
        if (shopPopupPrefab == null)
        {
            TTELogError("Can't show popup, prefab ref is null!");
            onComplete?.Invoke();
            return;
        }
        // Requests a popup to be placed onto the dialog queue.
        // The given callback will fire when the popup has been closed, regardless of how/why it closed
        UIAssistant.Instance.ShowDialog(UI_SHOW, shopPopupPrefab, Id, onComplete);
    }

    /// <summary>
    /// Stops with an error if the toast prefab fails to load; otherwise the level-end task data is
    /// added to FieldAssistant's level-end dialog tasks, or an error is logged if that data is
    /// missing.
    /// </summary>
    void SetupLevelEndToast()
    {
        AssetByGuidBundleReference toastPrefab = SkinnedEventData.MyBundledToastPopup;
        GameObject toast = ContentAssistant.main.LoadResource<GameObject>(toastPrefab);
        if (toast == null)
        {
            TTELogError($"LoadToastPrefab() failed !");
            return;
        }

        AssetByGuidBundleReference tttScriptableRef = SkinnedEventData.MyTTbadgeLevelEndData;
        TTBadgeCollectionLevelEndTask toastData = ContentAssistant.main.LoadResource<TTBadgeCollectionLevelEndTask>(tttScriptableRef);
        if (toastData != null)
        {
            FieldAssistant.main.LevelEndDialogTasks.Add(toastData);
        }
        else
        {
            TTELogError($"toastData failed !");
        }
    }

    /// <summary>
    /// Badges count only while the event is active, the player is on their current max level,
    /// progression is the main map and the player has enrolled (chest id 1 or more). The badger
    /// receives this method as its check, and the are-you-sure check reuses it.
    /// </summary>
    public bool IsEventAppliesForBadges()
    {
        return IsActive && SessionAssistant.IsUserPlayingCurrentMaxLevel() && Level.CurrentProgressionType == ProgressionType.MainMap && !IsPreEnrollState;
    }

    private void ResetBadger()
    {
        if (_badger != null)
        {
            _badger.ResetBadgeSpawnCount();
        }
    }

    /// <summary>
    /// Three checks run in turn: the event applies, event progress applies, and the badge came from
    /// this event's own badger, so badges from other badgers are ignored. A counted badge also
    /// marks the post-level flow as scheduled.
    /// </summary>
    private void OnBadgeCollected(Badger badger, PieceBadge badge)
    {
        if (IsEventAppliesForBadges())
        {
            if (IsEventProgressApplies())
            {
                if (_badger == badger)
                {
                    _hasPendingAnimations = true;
                    CurrentPointsValue += badge.Value;
                    CurrentPointsCached = CurrentPointsValue;
                    TTELog($"Badge collected: {badge.Value}");
                }
            }
        }
    }

    private void OnNewLevelFinished(bool isMainPath)
    {
        // Adds the level's points to the saved balance only for a passed main-path level on the
        // main map with a main level profile; the points are not reset here, Unschedule does that.
        if (IsActive && CurrentPointsValue > 0 && isMainPath && LevelProfile.Main != null && Level.CurrentProgressionType == ProgressionType.MainMap)
        {
            AddBadges(CurrentPointsValue);
            MonoSingleton<ApiManager>.Instance.SaveLocal(true);
        }
    }
    /// <summary>
    /// A failed level discards the points gathered in it and resets the buff values.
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
    /// Returning to the map after a level that did not succeed drops its points; after a success
    /// they are kept for the post-level flow.
    /// </summary>
    private void OnGoToMainMap()
    {
        if (SessionAssistant.RecentlyPlayedLevelState != SessionAssistant.GameOverState.Succeeded)
        {
            ClearCachedValues();
        }
    }

    /// <summary>
    /// Balance at level start, used by the toast as its animation start value.
    /// </summary>
    public int LevelStartCachedCollectedBadges { get; private set; } = 0;
    
    /// <summary>
    /// Each level starts with zero points and reset buffs, then records the current balance.
    /// </summary>
    private void OnLevelStarted()
    {
        ClearCachedValues();
        LevelStartCachedCollectedBadges = CurrentProgressData.CollectedBadges;
    }
    
    
    public override bool RequiresRegionNode => true;
    
    /// <summary>
    /// Resets both point counters and the instant buff values together, so the buffs are reset
    /// along with the points.
    /// </summary>
    private void ClearCachedValues()
    {
        CurrentPointsValue = 0;
        CurrentPointsCached = 0;

        ResetBuffs();
    }

    /// <summary>
    /// Adds the currency balance of the unlocked tt event to the analytics context
    /// </summary>
    public static string GetCurrencyBalance() 
    {
        // We only store the currency evaluation 
        if( MonoService<LimitedTimeEventAssistant>.HasInstance() && ApiManager.IsInit )
        {
            // Returns JSON mapping the event id to its balance, e.g. id 42 with 130 badges gives
            // {"42":130}; null when the assistant or ApiManager is not ready or no trader event is
            // active.
            TravelingTraderEvent traveling_trader_event = MonoService<LimitedTimeEventAssistant>.Instance.GetFirstActiveEvent( LimitedTimeEventAssistant.EventType.TravelingTrader ) as TravelingTraderEvent;
            
            if( traveling_trader_event != null )
            {
                Dictionary<string, int> eventData = new Dictionary<string, int>()
                {
                    { traveling_trader_event.Id.ToString(), traveling_trader_event.CurrentProgressData.CollectedBadges }
                };
                return Json.Serialize( eventData );
            }
        }
        
        return null;
    }

    #endregion

    #region Presentation - ANNOUNCEMENTS
    
    #region Map

    /// <summary>
    /// Sends the points and the repeat count to region node callouts under the OnFXRequested
    /// message.
    /// </summary>
    private void DoMapUIAnimation(int pointsEarned, int repeats)
    {
        RegionNodeIconCallout.BroadcastPlayCalloutAnimation (OnFXRequested, pointsEarned, repeats, this);
    }
    
    // Broadcasted when the event requests the UI to spawn an effect
    public const string OnFXRequested = "TravelingTrader.PlayNodeCallout";

    /// <summary>
    /// Registers this event's icon, priority, name key and current level points with the
    /// are-you-sure dialog when the level has counted points.
    /// </summary>
    private void ReactToAreYouSureBroadcast()
    {
        if(IsActive && ShouldShowAreYouSure)
        {
            EventsPublicData evPublicData = MonoService<ChallengeEventAssistant>.Instance.GetEventAreYouSureDataForEventType(this);
            ChallengeAreYouSureDialog.RegisterAreYouSureIcon(SkinnedEventData.AreYouSureIcon, evPublicData.Priority(this), SkinnedEventData.EventNameLocalizationKey, CurrentPointsValue);
        }
    }

    virtual protected bool ShouldShowAreYouSure
    {
        get
        {
            return CurrentPointsValue > 0 && IsEventAppliesForBadges();
        }
    }

    /// <summary>
    /// Any level counts as part of the event while progression is the main map; the level argument
    /// is not read.
    /// </summary>
    protected override bool LevelIsPartOfEvent(LevelProfile level)
    {
        return Level.CurrentProgressionType == ProgressionType.MainMap;
    }

    #endregion MAP

    #region Life Cycle

    public override bool IsEligible()
    {
        return ApiManager.Instance.CurrentLevel >= UnlockLevel;
    }

    /// <summary>
    /// The event has no completed state, so every completion check here sees false.
    /// </summary>
    public override bool IsEventCompleted()
    {
        return false;
    }

    /// <summary>
    /// Compares the saved balance with the current chest's cost, e.g. 80 badges against a cost of
    /// 100 gives false.
    /// </summary>
    public override bool IsNewThresholdReached()
    {
        // Can you afford the next chest?
        return (CurrentProgressData.CollectedBadges >= GetCurrentChestData().Cost);
    }

    /// <summary>
    /// Pairs the current chest id with its reward list.
    /// </summary>
    public override KeyValuePair<int, List<RewardData>> GetCurrentRewardPair()
    {
        ChestData chest = GetCurrentChestData();
        return new KeyValuePair<int, List<RewardData>>(chest.ChestId, chest.Rewards);
    }

    /// <summary>
    /// Trader chests give reward lists, not reward packs.
    /// </summary>
    public override KeyValuePair<int, RewardPack> GetCurentRewardPackPair()
    {
        throw new NotSupportedException();
    }

    #endregion LifeCycle
    
    #endregion Presentation

    #region Buffable
    /// <summary>
    /// Created on first access through InstantBuffHandler, so that property always returns an
    /// instance.
    /// </summary>
    private InstantBuffHandler _handler = null;
    /// <summary>
    /// Badge count most recently added by an instant buff; cleared by ResetExtraPointsEarned.
    /// </summary>
    private int _lastPointsDelta = 0;
    
    public BuffHandlerBase InstantBuffHandler
    {
        get
        {
            if(_handler == null)
            {
                _handler = new InstantBuffHandler(this);
            }
            return _handler;
        }
    }

    public RewardType InstantBuffTypeName => RewardType.badge_multiplier_instant;

    #region IBuffable Interface

    /// <summary>
    /// For the instant badge multiplier, the unbuffed value is the cached level points; any other
    /// buff type gets the default value and false.
    /// </summary>
    public bool TryGetOriginalBuffableValue(RewardType buff, out float value, float defaultValue = 0)
    {
        if (buff == InstantBuffTypeName)
        {
            value = CurrentPointsCached;
            return true;
        }
        value = defaultValue;
        return false;
    }

    /// <summary>
    /// gets the buffable's modified value; ie badge task "adjusted repeat count"
    /// </summary>
    public bool TryGetFinalBuffableValue(RewardType buff, out float value, float defaultValue = 0)
    {
        return InstantBuffHandler.TryGetFinalBuffableValue(buff, out value, defaultValue);
    }

    /// <summary>
    /// The buff is shown only when the level has counted points and the event is active.
    /// </summary>
    public bool CanDisplayBuff(RewardType buff)
    {
        if (buff == InstantBuffTypeName)
        {
            return (CurrentPointsCached > 0 && IsActive);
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

    /// <summary>
    /// The icon comes from the badger's badge collection data; a null icon logs an error and
    /// returns false.
    /// </summary>
    public bool TryGetBuffIconPrefab(RewardType buff, out GameObject prefab)
    {
        if (buff == InstantBuffTypeName)
        {
            prefab = _badger.BadgeCollectionData.BadgeDoubleOfferIcon;
            if (prefab != null) return true;
            TTELogError($"BadgeDoubleOfferIcon is null for TTE usage");
        }

        prefab = null;
        return false;
    }

    /// <summary>
    /// Checks the dynamic state of the buff
    /// </summary>
    public bool IsEligibleForBuff()
    {
        // The buff is offered only to the current event, and only after enrollment.
        return IsCurrentEvent() && !IsPreEnrollState;
    }

    #endregion
    
    /// <summary>
    /// The handler reports a points delta that is rounded up and added straight to the saved
    /// balance, e.g. 4.2 adds 5; the delta is also kept for GetExtraPointsEarned.
    /// </summary>
    private void OnInstantBuffApplied(BuffDataResponse response)
    {
        if (!IsCurrentEvent())
        {
            return;
        }
        InstantBuffHandler.OnBuffApplied(response, targetsDelta =>
        {
            int delta = Mathf.CeilToInt(targetsDelta);
            AddBadges(delta);
            _lastPointsDelta = delta;
        });
    }

    private void ResetBuffs()
    {
        if (InstantBuffHandler != null)
        {
            InstantBuffHandler.ResetBuffableValues(InstantBuffTypeName);
        }
    }

    /// <summary>
    /// Null unless the last buff delta was positive.
    /// </summary>
    public int? GetExtraPointsEarned()
    {
        return (_lastPointsDelta > 0) ? (int?) _lastPointsDelta : null;
    }

    public void ResetExtraPointsEarned()
    {
        _lastPointsDelta = 0;
    }
    #endregion

    #region Events Announcement

    /// <summary>
    /// Broadcasts a coroutine operation for the main map state that wraps
    /// EventAnnouncementsManager.ShowEventAnnouncementWhileActive for this event.
    /// </summary>
    private void ReactToOpeningDialogsInit()
    {
        if(IsActive)
        {
            CoroutineFlowOperation announceOperation = new CoroutineFlowOperation(
                EventAnnouncementsManager.ShowEventAnnouncementWhileActive(this),
                170,
                $"Announcement: {GameEvent.GetType()} {GameEvent.Name}",
                CharmKing.Instance
            );

            Messenger.Broadcast("MessengerEvents.MainMapStateAddOperation", (FlowOperationBase) announceOperation);
        }
    }

    /// <summary>
    /// Does nothing when no trader event is active, and onComplete is not called in that case.
    /// </summary>
    public static void ShowEventAnnouncement(Action onComplete)
    {
        TravelingTraderEvent ae = MonoService<LimitedTimeEventAssistant>.Instance.GetFirstActiveEvent(LimitedTimeEventAssistant.EventType.TravelingTrader) as TravelingTraderEvent; 
        ae?.ShowPopup(onComplete);
    }
    #endregion Events Announcement
    
    /// <summary>
    /// Uses the same comparison as IsNewThresholdReached, against the current chest.
    /// </summary>
    private bool CanSpendBadges()
    {
        // Get Cost of next Chest
        ChestData nextChestData = GetCurrentChestData();
        bool canPay = nextChestData.Cost <= CurrentProgressData.CollectedBadges;
        return canPay;
    }

    #region Announcement Interface
    /// <summary>
    /// Pending only while active, with UnlockLevel at or above the current level and a balance of 0
    /// or less.
    /// </summary>
    public override bool HasPendingAppLaunchAnnouncements()
    {
        return (IsActive && UnlockLevel >= ApiManager.Instance.CurrentLevel && !IsEventCompleted() && CurrentProgressData.CollectedBadges <= 0);
    }
    protected override bool ShowMapProgressionAnnouncement => true;
    
    /// <summary>
    /// Requires the base display conditions, an unlocked event, and either an affordable chest or a
    /// true result from CheckShowOnUnlock.
    /// </summary>
    public override bool HasPendingMapProgressionAnnouncements()
    {
        if (!CheckIsActiveBaseConditionsForDisplay()) return false;
        return IsActive && MonoService<ChallengeEventAssistant>.Instance.IsUnlocked(this) && !IsEventCompleted() && (IsNewThresholdReached() || CheckShowOnUnlock());
    }
    #endregion
    
    #region IPostLevelFlowClient

    /// <summary>
    /// Set when a badge is counted and cleared by Unschedule; IsScheduled reports it to the
    /// post-level flow.
    /// </summary>
    private bool _hasPendingAnimations = false;

    public bool IsScheduled()
    {
        return _hasPendingAnimations;
    }

    /// <summary>
    /// Clears both the level points and the pending flag.
    /// </summary>
    public void Unschedule()
    {
        CurrentPointsValue = 0;
        _hasPendingAnimations = false;
    }

    public int GetPointsAmount()
    {
        return CurrentPointsValue;
    }
    
    /// <summary>
    /// One repeat plus one for each activated instant buff, e.g. two buffs give 3.
    /// </summary>
    public int GetRepeatsAmount()
    {
        return InstantBuffHandler.NumberOfActivatedBuffs(InstantBuffTypeName) + 1;
    }

    #endregion
    
    /// <summary>
    /// Stored per event id and reached through CurrentProgressData.
    /// </summary>
    public class ProgressData
    {
        public int CollectedBadges= 0;
        public int CurrentChestId = 0;
    }

    /// <summary>
    /// Built from config; TryBuyChest sets IsPurchased on the stored entry.
    /// </summary>
    public class ChestData
    {
        public int ChestId;
        public List<RewardData> Rewards ;
        public string Visual;
        public int   Cost; // bagdes required
        public bool  IsPurchased = false;
    }

    public struct ChestPurchaseResult
    {
        public ChestData ChestData;

        /// <summary>
        /// True only when a chest is set and marked purchased, so a default result is false.
        /// </summary>
        public bool Success => (ChestData != null) && ChestData.IsPurchased;
    }
    
}
