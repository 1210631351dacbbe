/*
 * Runs a treasure-hunt challenge. Rewards are parsed from the event config into numbered groups
 * plus a grand reward, then copied once into per-event progress held on ApiManager, ordered by
 * group and shuffled within each group. Winning levels grants dig chances through IsDigActive, and
 * MakeDig uncovers a tile and uses up the dig; claimed rewards are marked granted by Id. The event
 * counts as completed once all EventTargets tiles are uncovered and every regular and grand reward
 * is granted, and the finish info is then broadcast. RestoreEventProgress grants rewards that
 * uncovered tiles earned but that were never marked.
 */
using System.Collections.Generic;
using System.Linq;
using SyleRex.TG;
using UnityEngine;
using SharedCore;


[System.Serializable]
public class TreasureHuntEventData
{
    public TreasureHuntEvent.TreasureHuntRewardItem GrandReward;
    public List<TreasureHuntEvent.TreasureHuntRewardItem> EventRewardsList;
    public int DigsChancesAmmount;
    public int DigsMadeAmount;
    /// <summary>
    /// The default size matches EventTargets of 20. MakeDig indexes this array directly, so tile
    /// ids must stay within its length.
    /// </summary>
    public bool[] UncoveredTiles = new bool[20];
}

public class TreasureHuntEvent : ChallengeEvent
{
    public static class Events
    {
        public static string OnTileClaimAnimationStarted = typeof(TreasureHuntEvent) + ".OnTileClaimAnimationStarted";
        public static string OnTileUncoveredAnimFinished = typeof(TreasureHuntEvent) + ".OnTileUncoveredAnimFinished";
        public static string OnAllCharmsCollected = typeof(TreasureHuntEvent) + ".OnAllCharmsCollected" + ".OnAllCharmsCollected";
    }
    /// <summary>
    /// Maps a group index to that group's parsed reward items. Parsing also leaves an empty list
    /// under the first group index that had no items.
    /// </summary>
    private Dictionary<int, List<TreasureHuntRewardItem>> RewardsOctopus = new Dictionary<int, List<TreasureHuntRewardItem>>();

    private TreasureHuntRewardItem GrandReward = new TreasureHuntRewardItem();
    

    public int EventTargets = 20;


    /// <summary>
    /// Parsing must run before InitRewards, because InitRewards copies these groups into progress
    /// when the stored list is empty.
    /// </summary>
    public TreasureHuntEvent(TGBaseGameEvent gameEvent) : base(gameEvent)
    {
        ParseGrandReward(gameEvent);
        ParseGroupOfRewards(gameEvent);

        InitRewards();
    }

    /// <summary>
    /// Lazily creates the shared dictionary and this event's entry, keyed by Id, so the getter
    /// returns a non-null entry.
    /// </summary>
    public TreasureHuntEventData Progress
    {
        get
        {
            if(MonoSingleton<ApiManager>.Instance.TreasureHuntProgress == null) 
                MonoSingleton<ApiManager>.Instance.TreasureHuntProgress = new Dictionary<int, TreasureHuntEventData>();

            if (MonoSingleton<ApiManager>.Instance.TreasureHuntProgress.ContainsKey(Id) == false || MonoSingleton<ApiManager>.Instance.TreasureHuntProgress[Id] == null)
                MonoSingleton<ApiManager>.Instance.TreasureHuntProgress[Id] = new TreasureHuntEventData();

            return MonoSingleton<ApiManager>.Instance.TreasureHuntProgress[Id];
        }

        set
        {
            MonoSingleton<ApiManager>.Instance.TreasureHuntProgress[Id] = value;
        }
           
    }

    public override bool IsStarted => base.IsStarted || Progress.DigsChancesAmmount > 0; 


    bool _isDigActive = false;
    public bool IsDigActive {
        get { return _isDigActive;  }
        // The counter rises when the flag was false before the assignment or the counter is zero,
        // whatever the new value is. Example: with the flag false and the counter at 3,
        // CollectTarget sets it true and the counter becomes 4. UseDig then sees true and 4, so
        // only the flag changes.
        private set
        {
            if (_isDigActive == false || Progress.DigsChancesAmmount == 0)
                Progress.DigsChancesAmmount++;

            _isDigActive = value;
        }
    }

    protected override bool ShouldShowAreYouSure => IsActive && !IsEventCompleted() && SessionAssistant.IsUserPlayingCurrentMaxLevel();


    protected virtual void ParseGrandReward(TGBaseGameEvent gameEvent, string key = "rewards.grand_reward.")
    {
        var rewardsList = LimitedTimeEventAssistant.UnpackRewardList(GameEvent, key);
        
        // With the default EventTargets of 20, the grand reward gets Id 21 and GroupId 21.
        GrandReward = new TreasureHuntRewardItem() { Rewards = rewardsList, Id = EventTargets + 1, GroupId = EventTargets + 1 };
    }

    /// <summary>
    /// Reads keys such as "rewards.group_0.0." and "rewards.group_0.1." until one unpacks empty,
    /// then moves on to group_1. The outer loop ends at the first group with no items. Ids keep
    /// counting across groups: if group 0 has three items they take 0 to 2, and group 1 starts at
    /// 3.
    /// </summary>
    protected virtual void ParseGroupOfRewards(TGBaseGameEvent gameEvent, string key = "rewards")
    {
        var groupCounter = 0;
        var rewardId = 0;
        
        while (true)
        {
            var foundHidden = false;
            
            RewardsOctopus[groupCounter] = new List<TreasureHuntRewardItem>();
            var rewardCounter = 0;
            while (true)
            {
                // Reads from the GameEvent property, not from the gameEvent parameter.
                var rewardList = LimitedTimeEventAssistant.UnpackRewardList(GameEvent, key + ".group_" + groupCounter + "." + rewardCounter + ".");

                if(rewardList.Count == 0)
                    break;

                var rewardItem = new TreasureHuntRewardItem() { Rewards = rewardList, Id = rewardId, GroupId = groupCounter };

                RewardsOctopus[groupCounter].Add(rewardItem);

                foundHidden = true;
                rewardCounter++;
                rewardId++;
            }

            if (!foundHidden)
                break;

            groupCounter++;
        }
    }

    public void cheatCollectMost()
    {
        var tilesCount = Progress.UncoveredTiles.Length;
        // Stops one short of the array length, leaving the last tile covered.
        for (int i = 0; i < tilesCount - 1; i++)
        {
            Progress.UncoveredTiles[i] = true;
        }
       
    }

    public override void RestoreEventProgress()
    {
        var rewardAssistant = MonoService<RewardAssistant>.Instance;
        var anyRewardGranted = false;
        
        // Rewards are paired with tiles by list position. With 5 tiles uncovered, entries 0 to 4
        // are checked, and any entry not yet granted is granted now and marked through
        // OnRewardClaimed.
        int tilesUncovered = Progress.UncoveredTiles.Count(tile => tile == true);
        
        for (int i = 0; i < tilesUncovered && Progress.EventRewardsList.Count > i; i++)
        {
            if (!Progress.EventRewardsList[i].IsGranted)
            {
                rewardAssistant.GrantReward(Progress.EventRewardsList[i].Rewards, true);
                OnRewardClaimed(Progress.EventRewardsList[i]);

                Debug.LogFormat("<color=red> Restore " + Progress.EventRewardsList[i].Rewards[0] + " </color>");
                anyRewardGranted = true;
            }
        }

        // The grand reward is due once every golden charm type appears among the granted rewards.
        if (IsAllCharmsCollected() && !Progress.GrandReward.IsGranted)
        {
            rewardAssistant.GrantReward(Progress.GrandReward.Rewards, true);
            Debug.LogFormat("<color=red> Restore GrandReward </color>");

            OnGrandRewardClaimed();
            anyRewardGranted = true;
        }

        // Saves locally only when something was granted here.
        if (anyRewardGranted)
            MonoSingleton<ApiManager>.Instance.SaveLocal(false);
    }


    [System.Serializable]
    public class TreasureHuntRewardItem
    {
        public int Id;
        public int GroupId;
        public bool IsGranted;
        public List<RewardData> Rewards = new List<RewardData>();
    }


    protected override bool ChallengeAppliesToLevel(LevelProfile level)
    {
        // On the main path, a level counts from the current level up to just below current plus
        // targets left. For example, current level 40 with 3 targets left accepts levels 40, 41
        // and 42. The second branch accepts a new main-map level while the end-level passed dialog
        // is open.
        return (Level.ProgressionIsMainPath() && level.level >= MonoSingleton<ApiManager>.Instance.CurrentLevel && (level.level - MonoSingleton<ApiManager>.Instance.CurrentLevel) < TargetsLeftToCompleteEvent())
               || (Level.PlayingNewMainMapLevel && UIAssistant.Instance && UIAssistant.Instance.CurrentDialog != null && UIAssistant.Instance.CurrentDialogName == "EndLevelPassedDialog");
    }

    public override bool IsEventCompleted()
    {
        return TargetsLeftToCompleteEvent() == 0 && IsAllRegularRewardsTaken() && IsGrandRewardTaken();
    }

    public override void CollectTarget(int amount)
    {
        // Ignores amount. Each call goes through the IsDigActive setter, which may add a dig
        // chance.
        IsDigActive = true;
    }

    public override int GetCollected()
    {
        return Progress.UncoveredTiles.Count(tile => tile == true);
    }

    public override bool TargetsAvailable()
    {
        // For example, 25 levels left on the main path gives 5 and true, while 19 gives -1 and
        // false.
        var levelsLeft = MonoService<RegionManager>.Instance.GetLevelsLeftOnMainPath() - EventTargets;
        return levelsLeft >= 0;
    }

    public void OnShowClaim()
    {
        // This chance is added on top of any the setter already counted.
        if (IsDigActive)
            Progress.DigsChancesAmmount++;
    }

    public void InitRewards()
    {
        // Builds the list only when it is missing or empty, so the order from the first build
        // stays in progress and later calls reuse it.
        if (Progress.EventRewardsList == null || Progress.EventRewardsList.Any() == false)
        {
            Progress.EventRewardsList = new List<TreasureHuntRewardItem>();
            foreach (var octopusGroup in RewardsOctopus)
            {
                Progress.EventRewardsList.AddRange(octopusGroup.Value);
            }

            var rnd = new System.Random();
            // Groups stay in ascending index order and items within a group are shuffled. LINQ
            // computes each sort key once per element, so the random key stays fixed during the
            // sort.
            Progress.EventRewardsList =
                Progress.EventRewardsList.OrderBy(reward => reward.GroupId).ThenBy(reward => rnd.Next()).ToList();
        }

        if (Progress.GrandReward == null)
        {
            // An already stored grand reward is kept, so its granted state is not replaced by the
            // freshly parsed one.
            Progress.GrandReward = GrandReward;
        }
    }

    /// <summary>
    /// The randomness comes from the shuffled order built in InitRewards. Returns the first
    /// ungranted entry, or a new item with Id 0 and no rewards when all entries are granted.
    /// </summary>
    public TreasureHuntRewardItem GetNextRandomReward()
    {
        InitRewards();
        var emptyReward = new TreasureHuntRewardItem();

        for (int i = 0; i < Progress.EventRewardsList.Count(); i++)
        {
            if (!Progress.EventRewardsList[i].IsGranted)
            {
                return Progress.EventRewardsList[i];
            }
        }

        return emptyReward;
    }

    public void OnRewardClaimed(TreasureHuntRewardItem reward)
    {
        // Matches by Id rather than by reference, and marks only the first match.
        for (int i = 0; i < Progress.EventRewardsList.Count(); i++)
        {
            if (Progress.EventRewardsList[i].Id == reward.Id)
            {
                Progress.EventRewardsList[i].IsGranted = true;
                break;
            }
        }

        BroadcastEventFinishIfNeeded();
    }

    public bool IsAllRegularRewardsTaken()
    {
        // All is true on an empty list, so with no regular rewards only the presence of the grand
        // reward matters.
        return Progress.GrandReward != null && Progress.EventRewardsList.All(r => r.IsGranted);
    }

    public bool IsGrandRewardTaken()
    {
        return Progress.GrandReward != null && Progress.GrandReward.IsGranted;
    }

    public void OnGrandRewardClaimed()
    {
        if (Progress.GrandReward != null)
            Progress.GrandReward.IsGranted = true;

        BroadcastEventFinishIfNeeded();
    }

    public override bool RequiresRegionNode => true;

    /// <summary>
    /// Counts every charm entry among granted rewards, so two rewards of the same charm type count
    /// as two.
    /// </summary>
    public int CharmsCollected() => GetCollectedCharms().Count();
    public int CharmsTypesAmount() => RewardData.GoldenCharmTypes.Count();

    public int CharmsToCollectLeft() => CharmsTypesAmount() - CharmsCollected();

    public int TargetsLeftToCompleteEvent() => Mathf.Max(0, EventTargets - GetCollected());

    public IEnumerable<RewardType> GetCollectedCharms()
    {
        var allCollectedRewards = Progress.EventRewardsList.Where(reward => reward.IsGranted)
                                                           .SelectMany(reward => reward.Rewards);

        return allCollectedRewards.Where(reward => RewardData.GoldenCharmTypes.Contains(reward.Type)).Select(reward => reward.Type);
    }

    public IEnumerable<RewardType> GetCharmsTargets() 
    {
        // Except yields the distinct charm types that no granted reward carries yet. An empty
        // result means every charm type is collected.
        return RewardData.GoldenCharmTypes.Except(GetCollectedCharms());
    }

    public bool IsAllCharmsCollected()
    {
        return !GetCharmsTargets().Any();
    }

    public bool IsFTUE()
    {
        // True when no dig chance has been counted yet and CheckShowOnUnlock holds.
        return Progress.DigsChancesAmmount == 0 && CheckShowOnUnlock();
    }

    public void PerformFTUECheck()
    {
        if (IsFTUE())
        {
            // The counter is zero here, so the setter adds the first chance, and the result is
            // saved at once.
            IsDigActive = true;
            MonoSingleton<ApiManager>.Instance.SaveLocal(false);
        }
    }

    public void UseDig()
    {
        IsDigActive = false;
    }

    public void MakeDig(int tileId)
    {
        // The tile is marked before the completion check, so the last dig can finish the event. An
        // ad preload is requested only while the event is still incomplete.
        Progress.UncoveredTiles[tileId] = true;
        UseDig();
        BroadcastEventFinishIfNeeded();
        
        if (!IsEventCompleted())
            MonoSingleton<AdService>.Instance.RequestAdPreload(AdSource.treasure_hunt_dig);
    }

    void BroadcastEventFinishIfNeeded()
    {
        if (IsEventCompleted())
        {
            BroadcastAdditionalEventFinishInfo();
        }
    }
    
    public override bool HasPendingMapProgressionAnnouncements()
    {
        // Runs the first-time check as a side effect of this query, so calling it may grant the
        // first dig and save.
        PerformFTUECheck();
        return SessionAssistant.main.LastLevelAttemptSuccessful && (IsDigActive || CheckShowOnUnlock());
    }

    public override bool HasPendingAppLaunchAnnouncements()
    {
        return base.HasPendingAppLaunchAnnouncements() && IsActive && IsUnlocked(this) && !IsEventCompleted();
    }

    bool _hasPendingAnimations = false;
    public override void ReactToWinLossDetermined(SessionAssistant.GameOverState gameOverState)
    {
        // Records a pending animation after a won level while the event is active and unfinished.
        // IsScheduled reports it until Unschedule clears it.
        _hasPendingAnimations = gameOverState == SessionAssistant.GameOverState.Succeeded && !IsEventCompleted() && IsActive;
    }

    public override bool IsScheduled()
    {
        return _hasPendingAnimations;
    }

    public override void Unschedule()
    {
        _hasPendingAnimations = false;
    }

    public override int GetPointsAmount()
    {
        return 1;
    }

    public override int GetRepeatsAmount()
    {
        return 1;
    }


    public void Test_PrintAllRewards()
    {
        Debug.Log("========= Test_PrintAllRewards ============= ");
        // Debug dump of the parsed config rewards by group. The next method prints the stored
        // progress entries with their granted flags.
        foreach (var reward in GrandReward.Rewards)
        {
            Debug.Log(" Grand Reward: " + reward.ToString());
        }

        foreach (var group in RewardsOctopus)
        {
            foreach (var item in group.Value)
            {
                foreach (var reward in item.Rewards)
                {
                    Debug.Log(group.Key.ToString() + " " + reward.ToString());
                }
            }
        }
        Debug.Log("========= Test_PrintAllRewards ============= ");
    }

    public void Test_PrintProfileRewardsStates()
    {
        Debug.Log("========= Test_PrintProfileRewardStatuses ============= ");
        foreach (var reward in GrandReward.Rewards)
        {
            Debug.Log(" Grand Reward: " + reward.ToString());
        }

        foreach (var item in Progress.EventRewardsList)
        {
            var granted = item.IsGranted;

            foreach (var reward in item.Rewards)
            {
                Debug.Log($"Granted: {granted} Group: {item.GroupId} ItemID: {item.Id} " + $"{reward.ToString()}");
            }
            
        }
        Debug.Log("========= Test_PrintProfileRewardStatuses ============= ");
    }
}
