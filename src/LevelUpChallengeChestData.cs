/*
 * Level-up challenge: a row of chests placed at cumulative level offsets ahead of the player, each
 * granted once its level is reached. Config intervals become running totals in
 * GetEnabledIntervalThresholds, then chest levels in GetPositionsForChests, and the first chest
 * whose reward is not granted is the current one. Per-event progress lives in ApiManager's
 * dictionary keyed by event id and records how many chests are reachable; the event is complete
 * once granted chests reach that count. The announcement claims the current chest when its level
 * is reached, or shows a reward preview for it otherwise.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SyleRex;
using SyleRex.TG;
using SharedCore;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Persisted per-event progress; ChestsSeen -1 means not yet computed, which IsEventCompleted
/// treats as incomplete and UpdateChestsSeen always overwrites.
/// </summary>
[System.Serializable]
public class LevelUpChallengeProgress {
    public int ChestsSeen;

    public LevelUpChallengeProgress() {
        ChestsSeen = -1;
    }
}

public class LevelUpChallengeEvent : ChallengeEvent {
    /// <summary>
    /// Formats filled with an interval index; e.g. index 2 gives intervals.2.level_count.
    /// </summary>
    public const string IntervalsPath = "intervals.{0}.level_count";
    public const string IntervalEnabled = "intervals.{0}.enabled";
    /// <summary>
    /// Written by CurrentChest's getter on every read.
    /// </summary>
    ChestData _currentChest;
    public const string DoIconClaimFlow = "LevelUpChallenge.DoIconClaimFlow";

    /// <summary>
    /// Set by ReactToWinLossDetermined, reported by IsScheduled and cleared by Unschedule.
    /// </summary>
    bool _hasPendingAnimations;
    public LevelUpChallengeEvent(SyleRex.TG.TGBaseGameEvent gameEvent) : base(gameEvent) {
        // Visuals are read from the config in chest order; CurrentRewardVisual indexes them by
        // chests collected.
        RewardData.TryGetRewardVisualFromConfig(out _rewardVisuals, gameEvent);
        SharedCore.Messenger.AddListener<LimitedTimeEventAssistant.EventBase>("LimitedTimeEventAssistant.OnBaseLimitedTimeEventFinished", OnEventFinished);
        SharedCore.Messenger.AddListener<bool>("SessionAssistant.LevelEndedEvent", OnLevelPassed);
    }
    /// <summary>
    /// The getter creates and stores a fresh entry with ChestsSeen -1 on first access for this id.
    /// </summary>
    public LevelUpChallengeProgress Progress {
        get {
            if (!MonoSingleton<ApiManager>.Instance.LevelUpChallengeProgresses.ContainsKey(Id)) {
                MonoSingleton<ApiManager>.Instance.LevelUpChallengeProgresses[Id] = new LevelUpChallengeProgress();
            }

            return MonoSingleton<ApiManager>.Instance.LevelUpChallengeProgresses[Id];
        }
        set {
            if (!MonoSingleton<ApiManager>.Instance.LevelUpChallengeProgresses.ContainsKey(Id)) {
                MonoSingleton<ApiManager>.Instance.LevelUpChallengeProgresses[Id] = new LevelUpChallengeProgress();
            }

            MonoSingleton<ApiManager>.Instance.LevelUpChallengeProgresses[Id] = value;
        }
    }
    public ChestData CurrentChest {
        get {
            // Each read rebuilds the chest list through GetPositionsForChests, which can also save
            // progress in UpdateChestsSeen.
            _currentChest = GetCurrentChestData(MonoSingleton<ApiManager>.Instance.CurrentLevel);
            return _currentChest;
        }
        private set { _currentChest = value; }
    }
    /// <summary>
    /// Copy of the stored ChestsSeen, refreshed at the end of UpdateChestsSeen; ToString prints
    /// this copy.
    /// </summary>
    public int? ChestsSeen = 0;
    List<ChestData> _chests = new List<ChestData>();
    private List<RewardVisual> _rewardVisuals = new List<RewardVisual> ();

    /// <summary>
    /// E.g. with visuals A, B, C and one chest granted it returns B; with three granted the index
    /// is out of range and unspecified is returned.
    /// </summary>
    public RewardVisual CurrentRewardVisual {
        get {
            var chestsCollected = ChestsCollected();
            if (chestsCollected > -1 && chestsCollected < _rewardVisuals.Count) {
                return _rewardVisuals[chestsCollected];
            }

            return RewardVisual.unspecified;
        }
    }


    public override bool CheckIsActiveBaseConditionsForDisplay() {
        return base.CheckIsActiveBaseConditionsForDisplay() && IsUnlocked(this);
    }

    public override void Cleanup() {
        base.Cleanup();
        SharedCore.Messenger.RemoveListener<bool>("SessionAssistant.LevelEndedEvent", OnLevelPassed);
    }
    
    private void OnLevelPassed(bool passed) {
        if(!passed) return;
    }

    /// <summary>
    /// First chest in id order whose reward is not granted, or null when all are granted or there
    /// are none.
    /// </summary>
    public ChestData GetCurrentChestData(int currentLevel)
    {
        List<LevelUpChallengeEvent.ChestData> allChestPositions = GetPositionsForChests();
        ChestData firstNotCollectedChest = allChestPositions
            .FirstOrDefault(c => !IsRewardGranted(c.Id.ToString()));
        
        return firstNotCollectedChest;
    }

    protected override bool ShouldShowAreYouSure {
        get {
            
            // Inactive events never ask.
            if (IsActive) {
                int targetsleft = GetTargetsLeftToNextInterval();
                // Asks only when exactly one target remains before the next interval, the event is
                // incomplete and the player is on the current max level.
                bool showTargetsleft = targetsleft == (1);
            
                return !IsEventCompleted() 
                       && showTargetsleft
                       && SessionAssistant.IsUserPlayingCurrentMaxLevel();
            }
        
            return false;
        }
    }
    protected override void ParseIntervalValues(SyleRex.TG.TGBaseGameEvent gameEvent)
    {
        // Always the shared intervals path, since the override below ignores the type.
        string intervalPath = GetConfigIntervalPath(GetEventType());
            
        if(gameEvent.TryGetNode(intervalRoot, out SyleRex.TG.TGConfigNode thresholds))
        {
            // One interval is read per child of the interval node, by index.
            int interval_count = thresholds.Count<TGConfigVariable>();

            int newInterval = 1;
            bool newEnabled = true;
            for(int i = 0; i < interval_count; i++) {
                // A missing level count becomes 0.
                gameEvent.TryGetInt(string.Format(intervalPath, i), out newInterval, 0);
                // A missing enabled flag logs a warning and leaves the interval enabled.
                if(!gameEvent.TryGetBool(string.Format(IntervalEnabled, i), out newEnabled, false)) {
                    Debug.LogWarning("missing enabled flag for interval with LUC event id: " + Id);
                    newEnabled = true;
                }

                intervals.Add(new ChallengeEventInterval() {
                    Value = newInterval,
                    Enabled = newEnabled,
                });
            }
        } else {
            Debug.LogError("can't find gameEvent interval node");
        }
    }

    public override string GetConfigIntervalPath(LimitedTimeEventAssistant.EventType eventType) {
        return IntervalsPath; 
    }
    /// <summary>
    /// Complete once ChestsSeen is computed and granted chests are not fewer; e.g. 3 seen and 3
    /// granted is complete, 3 seen and 2 granted is not, and -1 is never complete.
    /// </summary>
    public override bool IsEventCompleted()
    {
        return (Progress.ChestsSeen != -1)
                   && !(Progress.ChestsSeen > ChestsCollected());
    }

    public override string ToString() {
        string log = base.ToString();
        log += System.Environment.NewLine + " Chests seen: " + ChestsSeen;
        log += System.Environment.NewLine + " Chests collected: " + ChestsCollected();
        log += System.Environment.NewLine + " Visuals: ";
        foreach (var visual in _rewardVisuals) {
            log += visual.ToString() + " ";
        }

        return log;
    }


    public void OnEventFinished(LimitedTimeEventAssistant.EventBase finishedEvent)
    {
        if(finishedEvent != null && finishedEvent.GetEventType() == LimitedTimeEventAssistant.EventType.LevelUpChallenge && finishedEvent.Id == Id) {
        }
    }

    public override LimitedTimeEventAssistant.EventType GetEventType()
    {
        // Cached on the first call; the value is always LevelUpChallenge.
        if(!_cachedType.HasValue)
        {
            _cachedType = LimitedTimeEventAssistant.EventType.LevelUpChallenge;
        }

        return _cachedType.Value;
    }
    public override bool TargetsAvailable() {
        List<ChallengeEventInterval> thresholds = GetEnabledIntervalThresholds(); 
        
        // No thresholds, or none enabled, means no targets.
        if (thresholds == null || thresholds.Count == 0 || !thresholds.Any(threshold => threshold.Enabled))
        {
            return false;
        }

        ChallengeEventInterval nextThreshold = thresholds.First(threshold => threshold.Enabled);
        // E.g. the first enabled running total 5 with 7 main-path levels left gives 2, so targets
        // exist; with 4 levels left the result is -1 and there are none.
        int levelsLeft = MonoService<RegionManager>.Instance.GetLevelsLeftOnMainPath() - nextThreshold.Value; //even if current level is inside this region we need at least interval levels for LUC to make sense(you can cant get rewards that don't exist)
        return levelsLeft >= 0;
    }

    /// <summary>
    /// Turns per-interval level counts into running totals, with a disabled interval repeating the
    /// previous total; e.g. counts 3, 4 (disabled), 5 give 3, 3, 8. The first entry keeps its own
    /// value.
    /// </summary>
    public virtual List<ChallengeEventInterval> GetEnabledIntervalThresholds() {
        List<ChallengeEventInterval> newThresholds = new List<ChallengeEventInterval>(Intervals);
        //gather thresholds up
        for (int i = 1; i < newThresholds.Count; i++) {
            ChallengeEventInterval newThreshold = newThresholds[i];
            if (Intervals[i].Enabled) {
                newThreshold.Value += newThresholds[i-1].Value;
            } else {
                //make it amount stay the same for disabled stuff
                newThreshold.Value = newThresholds[i-1].Value;
            }
            newThresholds[i] = newThreshold;
        }

        return newThresholds;
    }

    public override void CollectTarget(int amount) {
        // Adds to the stored count, then refreshes the collected visual with the new total.
        GetEventProgress().TargetCollected += amount;

        var collected = GetCollected();
        SetCollectedVisual(collected, true);
    }

    protected override bool ChallengeAppliesToLevel(LevelProfile level)
    {
        // Condition 1: Is main path
        if (!Level.ProgressionIsMainPath())
        {
            return false;
        }
            
        // Condition 2: Level not already played or Is last played and entering level
        return level.level >= MonoSingleton<ApiManager>.Instance.CurrentLevel
               || (Level.PlayingNewMainMapLevel && UIAssistant.Instance && UIAssistant.Instance.CurrentDialog != null && UIAssistant.Instance.CurrentDialogName == "EndLevelPassedDialog");
    }

    public void UpdateChestsSeen(List<LevelUpChallengeEvent.ChestData> chestsPositions) {
        int highestSeen = 0;

        // Chests placed past the map's total level count are out of reach.
        int maxReachableLevel = MonoService<RegionManager>.Instance.TotalLevelsCount();

        // Counts enabled chests in list order, skipping disabled ones and stopping at the first
        // beyond the last level; e.g. chest levels 10, 20, 30 with 25 levels total count 2.
        for (int i = 0; i < chestsPositions.Count; i++) {
            if (!chestsPositions[i].Enabled) {
                continue;
            }
            
            if (chestsPositions[i].Level > maxReachableLevel) {
                break;
            }
            highestSeen++;
        }

        // Reading Progress first creates the entry that the direct dictionary access below relies
        // on. The stored value is replaced only when unset or larger, so after the first
        // calculation it can only shrink, and each change is saved locally.
        if (Progress.ChestsSeen == -1 || Progress.ChestsSeen > highestSeen) {
            MonoSingleton<ApiManager>.Instance.LevelUpChallengeProgresses[Id].ChestsSeen = highestSeen;
            MonoSingleton<ApiManager>.Instance.SaveLocal();
        }

        ChestsSeen = MonoSingleton<ApiManager>.Instance.LevelUpChallengeProgresses[Id].ChestsSeen;
    }

    public List<ChestData> GetPositionsForChests() {
        // The shared list is cleared and refilled on each call, so a list returned earlier changes
        // too.
        _chests.Clear();
        var positiveChallengeEvents = GetEnabledIntervalThresholds();
        
        for (var i = 0; i < positiveChallengeEvents.Count; i++)
        {
            ChestData chestData = new ChestData();
            // Chest level is the current level plus the running total minus targets collected;
            // e.g. current level 12, total 8 and 3 collected place the chest at level 17.
            chestData.Level = MonoSingleton<ApiManager>.Instance.CurrentLevel + (positiveChallengeEvents[i].Value - GetCollected());
            // Ids are the interval indices, the same ids that IsRewardGranted and ChestsCollected
            // check as text.
            chestData.Id = i;
            chestData.Enabled = positiveChallengeEvents[i].Enabled;
            _chests.Add(chestData);
        }

        UpdateChestsSeen(_chests);
        return _chests;
    }

    protected override bool IsNeedToSceduleRestore() {
        return false;
    }

    public static void ShowRewardPreviewForChest(MapLevelButton.State buttonState, int levelNumberId, Action onClose = null) {
        var _event = MonoService<LimitedTimeEventAssistant>.Instance.GetFirstActiveEvent(LimitedTimeEventAssistant.EventType.LevelUpChallenge);
        // Nothing is shown unless a level-up challenge is active.
        if(_event != null) {
            // Bronze is used when the button state has no dialog mapping.
            PrizeBoxType chest = PrizeBoxType.PrizeBoxChestBronze;
            if(PrizeBoxDialog.MapStateToRewardDialog.ContainsKey(buttonState)) {
                chest = PrizeBoxDialog.MapStateToRewardDialog[buttonState];
            }
            
            UIAssistant.Instance.ShowDialog("LevelUpChallengeRewardPreview", false, false, chest, levelNumberId, onClose);
                
            // The preview is recorded in analytics with the event id.
            MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<RewardPreviewEventMonitor>(
                RewardPreviewEventMonitor.RewardPreviewEventMonitorEventArgs.Create(_event?.Id, RewardPreviewEventMonitor.RewardSource.LevelUpChallenge)
                );
        }
    }

    /// <summary>
    /// Places the chests again for the current level and lets the map's chest icons refresh.
    /// </summary>
    public void UpdateChestsOnTheMap() {
        GetPositionsForChests();
        SharedCore.Messenger.Broadcast("MessengerEvents.LevelUpChallengeEventRefreshEventIcon");
    }

    public int ChestsCollected() {
        int towardsEventCompletion = 0;
        // Counts interval indices whose reward was granted; e.g. four intervals with rewards 0 and
        // 1 granted give 2.
        for (int i = 0; i < Intervals.Count; i++) {
            if (IsRewardGranted(i.ToString())) {
                towardsEventCompletion++;
            }
        }

        return towardsEventCompletion;
    }

    public override bool RequiresRegionNode { get { return true; }}
    /// <summary>
    /// Announce on map progression when the current chest is grantable at the current level or the
    /// unlock level was just reached, and only while the event is active, unlocked and incomplete.
    /// </summary>
    protected override bool ShowMapProgressionAnnouncement { get { return (CurrentChest != null && CurrentChest.CanGrantChest(MonoSingleton<ApiManager>.Instance.CurrentLevel) || CheckShowOnUnlock()) && MonoService<ChallengeEventAssistant>.Instance.IsEventActiveUnlockedAndNotComplete(this); } }

    MapLevelButton.State ChestTypeToLegacyType(RewardVisual type) {
        return MapLevelButton.RewardVisualToChestState[type];
    }

    /// <summary>
    /// True when a current chest exists and the current level has reached its level, the same test
    /// as ChestData.CanGrantChest.
    /// </summary>
    private bool IsPEF() {
        ChestData _currentChestCached = CurrentChest;
        
        if(_currentChestCached == null) {
            Debug.Log("[LUC] Current Chest is null, can't start PEF");
            return false;
        }

        if(MonoSingleton<ApiManager>.Instance.CurrentLevel < _currentChestCached.Level) {
            Debug.Log("[LUC] Can't grant chest as current level is less than chest reward level");
            return false;
        }
        
        return true;
    }
    
    private IEnumerator DoPrizeClaim() {
        if(IsPEF() == false) {
            Debug.Log("[LUC] Current Chest is null, can't start PEF");
            yield break;
        }
        
        // Reading CurrentChest again rebuilds the chest list.
        ChestData _currentChestCached = CurrentChest;
        
        List<RewardData> prize = GetReward(_currentChestCached.Id);

        // The prize box type follows the current reward visual, mapped through the legacy button
        // state.
        PrizeBoxType prizeBoxName = PrizeBoxDialog.MapStateToRewardDialog[ChestTypeToLegacyType(CurrentRewardVisual)];
        
        ReferenceValue<bool> waitUntilClosed = new SharedCore.ReferenceValue<bool>(true);
        // The chest id as text is the reward id, so this chest no longer counts as current once
        // its reward is granted.
        GrantRewardPrizeBox(_currentChestCached.Id.ToString(), prizeBoxName, prize,
            () => {
                waitUntilClosed.Value = false;
            }
        );

        // Waits until the prize box's close callback clears the flag before the icon refresh.
        yield return new WaitWhile(() => waitUntilClosed.Value == true);
        //Broadcast LUC icon update to nodes
        SharedCore.Messenger.Broadcast("MessengerEvents.LevelUpChallengeEventRefreshEventIcon");
    }

    protected override IEnumerator ShowAnnouncement() {
        // Claims the chest when it is reachable; otherwise previews the current chest.
        if(IsPEF()) {
            yield return MonoSingleton<CharmKing>.Instance.StartCoroutine(DoPrizeClaim());
        } else {
            LevelUpChallengeEvent.ChestData _curChest = CurrentChest;
            if(_curChest != null) {
                ObservableValue<bool> waitToClose = new ObservableValue<bool>(true, false);
                // The preview is given the chest's level as its level number.
                ShowRewardPreviewForChest(ChestTypeToLegacyType(CurrentRewardVisual), _curChest.Level, () => {
                    waitToClose.Value = false;
                });

                // Polls each frame until the preview's close callback clears the flag; with no
                // chest left the routine ends at once.
                while(waitToClose.Value) { yield return null; }
            }
        }
    }

    public override void ReactToWinLossDetermined(SessionAssistant.GameOverState gameOverState) {
        // Pending only after a successful level while the event is active and incomplete; any
        // other outcome clears it.
        _hasPendingAnimations = gameOverState == SessionAssistant.GameOverState.Succeeded && !IsEventCompleted() && IsActive;
    }
    public override bool IsScheduled() {
        return _hasPendingAnimations;
    }

    public override void Unschedule() {
        _hasPendingAnimations = false;
    }

    public override int GetPointsAmount() {
        return 1;
    }

    public override int GetRepeatsAmount() {
        return 1;
    }


#region DATA OBJECTS
    public class ChestData {
        public bool Enabled;
        public int Id;
        public int Level;

        /// <summary>
        /// Grantable once the given level is at or above the chest level; e.g. a chest at 17 is
        /// grantable at level 17 but not at 16.
        /// </summary>
        public bool CanGrantChest(int curentLevel) { return curentLevel >= Level;}
    }
#endregion
}
