/*
 * Runs one skinnable limited-time level event. The constructor restores interrupted grants, hooks
 * level handlers, loads the skin asset bundle and tries to place a docked map icon. Reward
 * progress lives in ApiManager as a claim state per event Id and reward index. A reward moves from
 * STANDBY to UNLOCKED when its level threshold is passed, and from UNLOCKED to AWARDED when
 * granted. RewardsReachedLevelUnlocks holds one threshold per reward, filled during reward
 * parsing. SkinnedData feeds the popup, region canvas and icon prefab, so those features stay
 * inert until it loads, and Cleanup removes the listeners the constructor adds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using static TGLegacy;
using SyleRex.TG;
using SharedCore;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SkinnableLimitedTimeLevelEvent : EventBaseAnnouncable
{
    /// <summary>
    /// Resource name looked up inside the event's bundle; the load error quotes it so a misnamed
    /// asset is easy to spot.
    /// </summary>
    private const string SkinnedEventDataBundlePath = "SkinnedEventData";
    
    /// <summary>
    /// RestoreRewards runs before any handler is attached. The closing TryToInjectDockedEventIcon
    /// call spawns nothing while SkinnedData is still null, and the two subscribed messages retry
    /// it later.
    /// </summary>
    public SkinnableLimitedTimeLevelEvent(TGBaseGameEvent gameEvent) : base(gameEvent)
    {
        RestoreRewards();
        SetupLevelPassed();
        SetupAssetBundle();

        SharedCore.Messenger.AddListener(SessionAssistantEvents.OnLevelStarted, OnLevelStarted);
        SharedCore.Messenger.AddListener("MessengerEvents.DockedEventIconsOnRequestForDockedEventIcons",
            TryToInjectDockedEventIcon);
        SharedCore.Messenger.AddListener("EventsParsed", TryToInjectDockedEventIcon);
        
        TryToInjectDockedEventIcon();
    }
    
    protected GameObject eventAnnouncePrefab;
    protected GameObject eventMapPrizePrefab;
    
    /// <summary>
    /// Null until LoadAndParseAssetBundle succeeds; CreateRegionDefinition and
    /// CleanRegionDefinitionData read fields from it.
    /// </summary>
    public SLTLEventData SkinnedData { get; private set; }
    
    private void SetupAssetBundle()
    {
        // The failure callback is empty, so a bundle that fails to load leaves SkinnedData, both
        // prefabs and Notifications as they were.
        InitializeAssetBundle((AssetBundle AssetBundle) =>
            {
                LoadAndParseAssetBundle(AssetBundle);
            },
            () =>
            {
            });
    }

    protected virtual void LoadAndParseAssetBundle(AssetBundle bundle)
    {
        if (bundle == null)
        {
            return;
        }
       
        SkinnedData = ContentAssistant.main.LoadResource<SLTLEventData>(bundle.name, SkinnedEventDataBundlePath);
        if (SkinnedData == null)
        {
            SLTLELogError($"LoadAssetBundle() 'skinnedData' is null, missing or can't load it, make sure its named: {SkinnedEventDataBundlePath}");
            return;
        }

        Notifications = SkinnedData.LocalNotifications;

        // The 'as' cast yields null for a missing or non-GameObject asset; ShowPopup then logs an
        // error and still runs its callback.
        eventAnnouncePrefab = ContentAssistant.main.LoadResource(SkinnedData.MyBundledEventAnnouncePopup) as GameObject;
        eventMapPrizePrefab = ContentAssistant.main.LoadResource(SkinnedData.MyBundledMapPrizeNode) as GameObject;
    }

    /// <summary>
    /// Example: event Id 7 gives "[SLTLE 7] ".
    /// </summary>
    private string SLTLELogPrefix => $"[SLTLE {GameEvent.Id}] ";
    protected void SLTLELog(string log) => TGLegacy.Log.Error( SLTLELogPrefix + log);// make error to not filter it
    protected void SLTLELogError(string log) => Log.Message( SLTLELogPrefix + log);
    
    public override void Cleanup()
    {
        base.Cleanup();
        // These removals must mirror SetupLevelPassed and the constructor's subscriptions, or the
        // event keeps reacting to level results and icon requests after cleanup.
        CharmKing.OnLevelPassedDetailed -= OnLevelCompleted;
        
        SharedCore.Messenger.RemoveListener(SessionAssistantEvents.OnLevelStarted, OnLevelStarted);
        SharedCore.Messenger.RemoveListener("MessengerEvents.DockedEventIconsOnRequestForDockedEventIcons",
            TryToInjectDockedEventIcon);
        SharedCore.Messenger.RemoveListener("EventsParsed", TryToInjectDockedEventIcon);
    }

    #region Map

    protected RegionManager.RegionDefinition _regionDefinition; 
    protected RegionsMetadata.Metadata _metadata;
    protected RegionDisplayData _regionDisplayData;

    /// <summary>
    /// Builds each piece only when it is null, so repeated calls reuse one definition until
    /// CleanRegionDefinitionData drops it; the canvas reference is read from SkinnedData, which
    /// must already be loaded.
    /// </summary>
    private void CreateRegionDefinition()
    {
        if (_regionDisplayData == null)
        {
            _regionDisplayData = ScriptableObject.CreateInstance<RegionDisplayData>();
        }

        if (_regionDisplayData.RegionPrefab == null)
        {
            // A missing canvas is only logged; the definition is still created with a null prefab.
            _regionDisplayData.RegionPrefab = ContentAssistant.main.LoadResource(SkinnedData.MyBundledEventCanvas) as GameObject;
            if (_regionDisplayData.RegionPrefab == null)
            {
                Debug.LogError($"_regionDisplayData.RegionPrefab == null. For event ID: {Id}");
            }
        }
        
        if (_metadata == null)
        {
            _metadata = new RegionsMetadata.Metadata();
        }

        if (_regionDefinition == null)
        {
            _regionDefinition = new RegionDefinitionPrefabProvider(null, Id, _metadata, _regionDisplayData, "UIMap");
        }
    }

    /// <summary>
    /// Aims to clean up some data if possible, doesn't have to be called but is safe if called while in a limited time event level or any event / region you want to clean
    /// </summary>
    private void CleanRegionDefinitionData()
    {
        // After this runs, the next GetRegionDefinition rebuilds every piece and loads the canvas
        // from its bundle again.
        if (SkinnedData.MyBundledEventCanvas != null &&
            !string.IsNullOrEmpty(SkinnedData.MyBundledEventCanvas.AssetBundleName))
        {
            ContentAssistant.main.UnloadResource(SkinnedData.MyBundledEventCanvas.AssetBundleName);
        }
        
        _metadata = null;
        _regionDisplayData.RegionPrefab = null;
        _regionDisplayData = null;
        _regionDefinition = null;
    }
    
    public RegionManager.RegionDefinition GetRegionDefinition()
    {
        CreateRegionDefinition();
        return _regionDefinition;
    }

    #endregion

    #region In Map Announcement
    
    private void TryToInjectDockedEventIcon()
    {
        var firstActive = MonoService<LimitedTimeEventAssistant>.Instance.GetFirstActiveEvent(GetEventType());
        // The (object) cast forces a reference comparison, so only the instance the assistant
        // reports as first active of this type spawns the icon; any other instance only logs.
        if (firstActive != null && (object)firstActive == this && firstActive.IsActive && !firstActive.IsEventCompleted())
        {
            SpawnInjectableEventIcon();
        }
        else
        {
            Debug.Log("[SkinnableLimitedTimeLevelEvent] Can't spawn event icon as this event is not considered as first active ");
        }
    }

    /// <summary>
    /// Returning false opts this event out of the base map progression announcement.
    /// </summary>
    protected override bool ShowMapProgressionAnnouncement => false;

    #endregion

    #region Rewards
    
    /// <summary>
    /// One level threshold per reward, read as RewardsReachedLevelUnlocks[i] alongside Rewards[i]
    /// below; -1 marks a reward with no threshold.
    /// </summary>
    public List<int> RewardsReachedLevelUnlocks = new List<int>();
    public const string RewardUnlockLevelIndexKey = "reached_level_index";

    private void OnLevelStarted()
    {
        // Only levels in this event's progression type broadcast the map-button unlock; other
        // levels leave map input as it is.
        if (Level.CurrentProgressionType == Level.ProgressionForEventType(GetEventType()))
        {
            SharedCore.Messenger.Broadcast("MessengerEvents.ControlAssistantUnlockMapButtonInput");
        }
    }

    protected virtual void SetupLevelPassed()
    {
        // Virtual so subclasses can hook another source; Cleanup removes only this CharmKing
        // handler.
        CharmKing.OnLevelPassedDetailed += OnLevelCompleted;
    }

    private void RestoreRewards()
    {
        // if in active rewards, but state says unclaimed, restore it. Else it will never show unless we grant event twice
        for (int i = 0; i < Rewards.Count; i++)
        {
            // Only the stored state changes here; this loop grants no items.
            if (MonoSingleton<ApiManager>.Instance.GetLTLEClaimState(Id, i) == LTLE.LTLERewardState.UNLOCKED)
            {
                MonoSingleton<ApiManager>.Instance.SetLTLEClaimState(Id, i, LTLE.LTLERewardState.AWARDED);
            }
        }
    }

    /// <summary>
    /// May need to override this to get correct level data as some events might be started/end on different criteria
    /// </summary>
    /// <param name="level"></param>
    protected virtual void OnLevelCompleted(LevelProfile level)
    {
        if (!AppliesToLevel(level))
        {
            return;
        }
        
        for (int i = 0; i < Rewards.Count; i++)
        {
            if (MonoSingleton<ApiManager>.Instance.GetLTLEClaimState(Id, i) == LTLE.LTLERewardState.STANDBY)
            {
                // && binds tighter than ||: a reward unlocks when it has a threshold and
                // level.level meets it, or when level.level reaches Levels.Count. Example:
                // threshold 5 and Levels.Count 10: level 4 skips, level 5 unlocks, and a -1 reward
                // waits for level 10.
                if (RewardsReachedLevelUnlocks[i] > -1 && level.level >= RewardsReachedLevelUnlocks[i] || level.level >= Levels.Count)
                {
                    // The restore key is Id followed by the index as text, e.g. Id 12 and index 3
                    // give "123"; GrantRewardsOnLevelComplete unschedules the same key.
                    MonoSingleton<ApiManager>.Instance.SetLTLEClaimState(Id, i, LTLE.LTLERewardState.UNLOCKED);
                    // If for unexplainable reason something blew up and user restarted game, reschedule :)
                    MonoService<RewardAssistant>.Instance.OverwriteScheduledRewardsRestore(GetRewards(i), Id + i.ToString());
                }
            }
        }
    }

    private void GrantRewardsOnLevelComplete()
    {
        // The current level is 1-based, so subtracting one gives the 0-based index compared with
        // thresholds; e.g. current level 6 gives 5.
        var levelReached = MonoSingleton<ApiManager>.Instance.GetLTLECurrentLevel(Id) - 1;
        SLTLEMapUI.main.UpdateNodesToClaim(levelReached);
        
        for (int i = 0; i < Rewards.Count; i++)
        {
            if (MonoSingleton<ApiManager>.Instance.GetLTLEClaimState(Id, i) == LTLE.LTLERewardState.STANDBY)
            {
                // just in case if lines above didn't catch the state somehow, try again
                if (RewardsReachedLevelUnlocks[i] > -1 && levelReached >= RewardsReachedLevelUnlocks[i] || levelReached >= Levels.Count)
                {
                    // The state is set to AWARDED and the restore entry removed before the items
                    // are granted.
                    MonoSingleton<ApiManager>.Instance.SetLTLEClaimState(Id, i, LTLE.LTLERewardState.AWARDED);
                    MonoService<RewardAssistant>.Instance.UnscheduleRewardRestore(Id + i.ToString());
                    MonoService<RewardAssistant>.Instance.GrantRewards(Rewards[i], true, true);
                }
            }
        }
    }

    protected override void AdditionalRewardsParsing(LimitedTimeEventAssistant.EventBase eventWithRewards, string rewardsPath, int rewardId)
    {
        // Example: rewardsPath "rewards" and rewardId 2 give "rewards.2.reached_level_index".
        var reachedLevelUnlockIndex = rewardsPath + "." + rewardId + "." + RewardUnlockLevelIndexKey;
        int reachedLevelIndexUnlock = -1;
        // Each call appends exactly one entry, either the found value or -1.
        if (eventWithRewards.GameEvent.TryGetInt(reachedLevelUnlockIndex, out reachedLevelIndexUnlock, 0))
        {
            RewardsReachedLevelUnlocks.Add(reachedLevelIndexUnlock);
        }
        else
        {
            RewardsReachedLevelUnlocks.Add(-1);
        }
    }

    public bool IsClaimed()
    {
        // Checks reward 0 only; IsAllClaimed covers every reward.
        return MonoSingleton<ApiManager>.Instance.GetLTLEClaimState(Id, 0) == LTLE.LTLERewardState.AWARDED;
    }

    public bool IsAllClaimed()
    {
        // IsEventCompleted returns this same result.
        return !MonoSingleton<ApiManager>.Instance.GetAnySLTLERewardUnclaimed(Id);
    }

    public override bool IsEventCompleted()
    {
        return IsAllClaimed();
    }

    public override bool IsNewThresholdReached()
    {
        return true;
    }

    /// <summary>
    /// The first reward not yet awarded, with its index; the last one once all are awarded.
    /// </summary>
    public override KeyValuePair<int, List<RewardData>> GetCurrentRewardPair()
    {
        // Example with rewards in states AWARDED, UNLOCKED, STANDBY: index 1. With all three
        // AWARDED nothing matches, and the default Rewards.Count - 1 = 2 is used.
        int index = Enumerable.Range(0, Rewards.Count).FirstOrDefault(i => GetRewardClaimedStatus(i) != LTLE.LTLERewardState.AWARDED, Rewards.Count - 1);
        return new KeyValuePair<int, List<RewardData>>(index, GetRewards(index));
    }

    /// <summary>
    /// Level events give reward lists, not reward packs.
    /// </summary>
    public override KeyValuePair<int, RewardPack> GetCurentRewardPackPair()
    {
        throw new NotSupportedException();
    }

    public RewardPackUnlock NextClaimableReward
    {
        get
        {
            // The 1-based current level is compared as read, and a -1 threshold passes this test.
            var levelReached = MonoSingleton<ApiManager>.Instance.GetLTLECurrentLevel(Id);
            bool isAllComplete = IsAllLevelsCompleted();
            for (int i = 0; i < RewardsReachedLevelUnlocks.Count; i++)
            {
                // Returns the lowest-index reward that is UNLOCKED and past its threshold, or null
                // when none qualifies.
                if (levelReached >= RewardsReachedLevelUnlocks[i] || IsAllLevelsCompleted())
                {
                    if (MonoSingleton<ApiManager>.Instance.GetLTLEClaimState(Id, i) == LTLE.LTLERewardState.UNLOCKED)
                    {
                        return new SkinnableLimitedTimeLevelEvent.RewardPackUnlock()
                        {
                            // Will grant the level reached to avoid confusion
                            ReachedLevelIndex = RewardsReachedLevelUnlocks[i],
                            Rewards = Rewards[i],
                            Index = i,
                        };
                    }
                }
            }
            return null;
        }
    }

    public int ClaimedRewardCount
    {
        get
        {
            int claimed = 0;
            // Counts AWARDED states over the threshold list's length, which equals the reward
            // count when parsing ran for each reward.
            for (int i = 0; i < RewardsReachedLevelUnlocks.Count; i++)
            {
                if (MonoSingleton<ApiManager>.Instance.GetLTLEClaimState(Id, i) == LTLE.LTLERewardState.AWARDED)
                {
                    claimed++;
                }
            }

            return claimed;
        }
    }

    // Levels count is 0 based, but compare to reward index which is too 0 based
    /// <summary>
    /// Important DO NOT USE Current level in evals, they are 1-based, needs decrementing to be compared to 0-based
    /// </summary>
    /// <returns></returns>
    public bool IsAllLevelsCompleted()
    {
        // Example with Levels.Count 10: current level 10 gives false, and 11 gives true.
        return MonoSingleton<ApiManager>.Instance.GetLTLECurrentLevel(Id) > Levels.Count;
    }

    public bool IsEventActiveUnlockedAndNotComplete()
    {
        // The last term means the player's main level is at least UnlockLevel.
        return IsActive && !IsEventCompleted() && !(MonoSingleton<ApiManager>.Instance.CurrentLevel < UnlockLevel);
    }

    protected override void BroadcastAdditionalEventFinishInfo()
    {
        // Sends this instance as the payload so listeners can tell which event finished.
        SharedCore.Messenger.Broadcast<LimitedTimeEventAssistant.EventBase>("LimitedTimeEventAssistant.OnBaseLimitedTimeEventFinished", this);
    }
    #endregion
    
    #region helpers

    public List<RewardData> GetRewards(int index)
    {
        // Returns null when there are no rewards; an index out of range throws from the list
        // indexer.
        if (Rewards == null) return null;
        return Rewards[index];
    }

    public void SetRewardClaimedStatus(int rewardId, LTLE.LTLERewardState state)
    {
        MonoSingleton<ApiManager>.Instance.SetLTLEClaimState(Id, rewardId, state);
    }

    public LTLE.LTLERewardState GetRewardClaimedStatus(int rewardId)
    {
        return MonoSingleton<ApiManager>.Instance.GetLTLEClaimState(Id, rewardId);
    }

    #endregion

    #region Notifications

    public override void ScheduleNotifications(NotificationCollection bundledNotifications)
    {
        if (IsEventCompleted())
        {
            return; // in completed state, dont schedule notifications
        }
        
        base.ScheduleNotifications(bundledNotifications);
    }

    #endregion

    #region polymorph

    protected override bool LevelIsPartOfEvent(LevelProfile level)
    {
        // Membership depends only on the level's event-type tag, not on the event Id.
        return level.LevelEventType == LimitedTimeEventAssistant.EventType.SkinnableLimitedTimeLevelEvent;
    }

    #endregion

    #region UI

    public static void ShowEventAnnouncement(Action onComplete)
    {
        // Resolves the first active event of this type, not a given instance. When there is none,
        // or it is another class, onComplete still runs so the caller's sequence goes on.
        var sltle = MonoService<LimitedTimeEventAssistant>.Instance.GetFirstActiveEvent(LimitedTimeEventAssistant.EventType.SkinnableLimitedTimeLevelEvent) as SkinnableLimitedTimeLevelEvent;
        if (sltle != null)
        {
            sltle.ShowPopup(onComplete);
        }
        else
        {
            Debug.LogError($"sltle == null");
            if (onComplete != null)
            {
                onComplete.Invoke();
            }
        }
    }

    public void ShowPopup(Action onComplete = null)
    {
        // Without the announce prefab the popup is skipped, but onComplete still fires.
        if (eventAnnouncePrefab == null)
        {
            Log.Error("Can't show popup, prefab ref is null!");
            if (onComplete != null)
            {
                onComplete.Invoke();
            }
            return;
        }
        
        UIAssistant.Instance.ShowDialog("SLTLEannounceDialog", eventAnnouncePrefab, this, onComplete);
    }

    public IEnumerator ExitEvent()
    {
        // Drops the region data, then waits one frame before the caller's coroutine continues.
        CleanRegionDefinitionData();
        yield return null;
    }

    protected virtual string mapDialogName => "SLTLEcanvasMap";

    public bool HasEnteredLTLE
    {
        get
        {
            // Keyed by event Id. A missing key is seeded with false so the indexer below cannot
            // throw, which writes to user data without saving it.
            Dictionary<int, bool> hasEnteredLTLE = MonoSingleton<ApiManager>.Instance.UserData.HasEnteredLTLE;
            if (!hasEnteredLTLE.ContainsKey(Id))
            {
                hasEnteredLTLE[Id] = false;
            }

            return hasEnteredLTLE[Id];
        }
    }

    public void MarkEnteredLTLE()
    {
        // Saves only on the first entry, so repeat calls cost nothing.
        if (!HasEnteredLTLE)
        {
            MonoSingleton<ApiManager>.Instance.UserData.HasEnteredLTLE[Id] = true;
            SyleRex.TG.TGApi.SaveData();
        }
    }
    

    public override bool HasPendingAppLaunchAnnouncements()
    {
        // Stays true on each launch until MarkEnteredLTLE runs, as long as the event is active,
        // unlocked and not completed.
        return IsEventActiveUnlockedAndNotComplete() && !HasEnteredLTLE;
    }

    protected override IEnumerator ShowAnnouncement()
    {
        yield return ShowEventDialogWhileActive(this);
    }

    /// <summary>
    /// The event type's enum value doubles as the dialog priority.
    /// </summary>
    protected override int DefaultDialogPriority => (int)GetEventType();

    #endregion
    
    #region injectable event icon

    protected virtual void InitInjectableEventIcon()
    {
        // Built at most once. It returns early until the bundle data exists, so each
        // SpawnInjectableEventIcon call retries creation.
        if (InjectableEventIconAssetBundle != null) return;
        if (SkinnedData == null) return;
        AssetByGuidBundleReference prefab = SkinnedData.MyBundledButtonPrefab;
        // The first callback handles clicks; the last one limits the icon to main map progression.
        InjectableEventIconAssetBundle = new InjectableEventIconAssetBundle(() =>
        {
            OnButtonClick();
        }, prefab, this, () =>
        {
            // Fix for edge case where level is 40, but level fails to load, leaving the player stuck in level progression, watching ad to return never was an issue
            return Level.CurrentProgressionType == ProgressionType.MainMap;
        });
        
    }

    protected InjectableEventIconAssetBundle InjectableEventIconAssetBundle;

    protected virtual void SpawnInjectableEventIcon()
    {
        InitInjectableEventIcon();
        // Skips the broadcast while the icon cannot be built yet.
        if (InjectableEventIconAssetBundle == null) return;
        SharedCore.Messenger.Broadcast<InjectableIconBase, DockedIconsSide>(
            "MessengerEvents.DockedEventIconsAddDockedEventIcon_InjectableIcon_DockedIconsSide",
            InjectableEventIconAssetBundle, DockedIconsSide.Left);
    }

    public virtual void OnButtonClick()
    {
        if (!IsClickable())
        {
            return;
        }
        
        EventAnnouncementsManager.ShowEventAnnouncement(GetEventType());
    }

    public virtual bool IsClickable()
    {
        // The checks run in order and stop at the first failure; only the level lock shows a
        // dialog.
        if (ControlAssistant.IsMapButtonInputLocked)
        {
            Log.Warning($"GameEventButtonMapUI () IsClickable=FALSE, {nameof(ControlAssistant.IsMapButtonInputLocked)}");
            return false;
        }

        if (AdService.watchingAdNow)
        {
            Log.Warning($"GameEventButtonMapUI () IsClickable=FALSE, {nameof(AdService.watchingAdNow)}");
            return false;
        }

        if (UnlockLevel > MonoSingleton<ApiManager>.Instance.CurrentLevel)
        {
            Log.Warning($"GameEventButtonMapUI () IsClickable=FALSE, feature locked");

            // Example: UnlockLevel 20 with CurrentLevel 15 shows the dialog with 19.
            UIAssistant.Instance.ShowDialog("EventLevelNotReachedDialog", GetEventType(), UnlockLevel - 1); // Based on level index, such as level 0 for level 1
            return false;
        }

        return true;
    }

    
    #endregion

    /// <summary>
    /// Result of NextClaimableReward: the reward's threshold, its item list and its index in
    /// Rewards.
    /// </summary>
    public class RewardPackUnlock
    {
        public int ReachedLevelIndex;
        public List<RewardData> Rewards;
        public int Index;
    }
}
