/*
 * Builds and drives a scrollable list of level-up upgrade cards, whose progress is the number of
 * owned styles, plus a coming-soon card. It also defines two analytics monitors used around it. On
 * enable it creates or reinitialises cards from the LevelUpManager config, snaps to the first
 * unowned upgrade and, while an upgrade is claimable, routes nav-bar clicks through a confirmation
 * dialog. After a claim, StartPostClaimFlow refreshes the data, scrolls, and runs the target
 * card's post-claim update with UI input disabled. An FTUE coroutine walks tutorial steps over
 * specific cards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SharedCore;
using SharedCore.Core;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class LevelUpDialog : DialogPanelTweenAnimation
{
    private const string _featureAnalyticsName = "Level Up UI";

    [SerializeField] private ScrollRect   _scrollRect;
    [SerializeField] private GameObject   _comingSoonPrefab;
    [SerializeField] private Sprite       _bronzeChestSprite;
    [SerializeField] private Sprite       _silverChestSprite;
    [SerializeField] private Sprite       _goldChestSprite;
    [SerializeField] private Sprite       _cloudChestSprite;
    [ShowInInspector] public static int OverrideCollectionValue;
    
    private Dictionary<string, LevelUpCard>          _upgradeCards = new Dictionary<string, LevelUpCard>();
    private LevelUpCard                              _comingSoonCard;
    /// <summary>
    /// Holds the highest upgrade threshold seen by the last Refresh, and this sets the range of the
    /// coming-soon card.
    /// </summary>
    private int                                      _lastThreshold;
    /// <summary>
    /// Holds the card count from the previous Init; when the current count differs, new cards were
    /// just created and the snap is deferred.
    /// </summary>
    private int                                      _cachedCardCount;
    private                                  const   string                     _logPrefix = "[LevelUpDialog]";
    
    [SerializeField] private SharedCore.FiniteStateMachine.StateData                              CollectionsStateData;
    [field: SerializeField] private float                                                         _scrollSpeed = 2f;
    
    /// <summary>
    /// Completion callback handed to the confirmation dialog; it points at a method that does
    /// nothing.
    /// </summary>
    private                                         Action    onAreYouSureDialogClosed = OnAreYouSureDialogClosed;

    private GameObject _curFtueStep;

    /// <summary>
    /// Number of owned styles, the value that every upgrade threshold and slider is compared
    /// against.
    /// </summary>
    public int CurrentCollectionValue => MonoService<StylesAssistant>.Instance.GetNumOwnedStyles();

    public override void ShowScreen(params object[] input)
    {
        base.ShowScreen(input);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        Init();
        // FeatureEngageEventMonitor reports this engagement at most once per calendar day.
        MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<FeatureEngageEventMonitor>(FeatureEngageEventMonitor.FeatureEngageEventArgs.Create(_featureAnalyticsName));
        OverrideNavBarOnClick();
    }

    //Keep in mind that other dialogues may overriden the callback, so we need to clear when this is closed to give time to other dialogues to ovrerride the callback
    protected override void OnDisable()
    {
        base.OnDisable();
        ClearNabBarOnClick();
    }

    bool IsLevelUpState() => MonoService<LevelUpManager>.HasInstance() && MonoService<LevelUpManager>.Instance.IsUpgradeClaimable();

    void OverrideNavBarOnClick()
    {
        // Both the register and remove broadcasts wrap the same instance method, so the delegates
        // they send compare equal.
        Messenger.Broadcast(MessengerEvents.ButtonToogleMapBase.RegisterButtonClickPredicate_FuncBool, new Action<Action>(OnNavBarClickAction));
    }

    private void ClearNabBarOnClick()
    {
        Messenger.Broadcast(MessengerEvents.ButtonToogleMapBase.RemoveButtonClickPredicate, new Action<Action>(OnNavBarClickAction));
    }

    /// <summary>
    /// While an upgrade can be claimed, the original click action is passed to the
    /// CollectionsAreYouSure dialog instead of running; otherwise it runs at once.
    /// </summary>
    private void OnNavBarClickAction(Action onClickAction)
    {
        if (IsLevelUpState())
        {
            UIAssistant.main.ShowDialog("CollectionsAreYouSure",onAreYouSureDialogClosed, onClickAction);
            return;
        }
        
        onClickAction?.Invoke();
    }

    private static void OnAreYouSureDialogClosed()
    {
        
    }

    void Init()
    {
        Refresh();

        InitComingSoon();

        _scrollRect.verticalNormalizedPosition = 0f;
        // On the first enable the cache is 0 and the cards were just created, so the snap waits
        // for end of frame. Later enables with an unchanged card count snap at once.
        SnapToCurrentUpgrade(_cachedCardCount == _upgradeCards.Count);
        _cachedCardCount = _upgradeCards.Count;

        // The tutorial runs only while the manager flags FTUE; DoFTUE clears that flag when it
        // finishes.
        if (MonoService<LevelUpManager>.Instance.IsFTUE)
            StartCoroutine(DoFTUE());
    }

    void InitComingSoon()
    {
        // The coming-soon card is created once and made first sibling after Refresh has built the
        // upgrade cards, so on the first build it comes ahead of all of them.
        if (_comingSoonPrefab && !_comingSoonCard)
        {
            GameObject newItem = Instantiate(_comingSoonPrefab, _scrollRect.content);
            newItem.transform.SetAsFirstSibling();
            _comingSoonCard = newItem.GetComponent<LevelUpCard>();
        }
        // Its slider runs from the last threshold to double that value, for example 15 to 30 when
        // the final upgrade needs 15 styles.
        _comingSoonCard.InitSlider(_lastThreshold, _lastThreshold * 2);
        _comingSoonCard.SetSliderToCurrent(CurrentCollectionValue);
        StartCoroutine(_comingSoonCard.WaitInitAnimState(false, true));
    }

    /// <summary>
    /// Walks the configured upgrades in order and creates any card not yet in _upgradeCards. Each
    /// new card is made first sibling, so later upgrades come before earlier ones in the hierarchy.
    /// With initCards true every card is fully initialised; otherwise only its data is updated.
    /// </summary>
    void Refresh(bool initCards = true)
    {
        List<LevelUpgradeRewardData> upgrades = MonoService<LevelUpManager>.Instance.GetConfigUpgrades();

        LevelUpCard targetCard = null;
        int lastThreshold = 0;
        int siblingIndex = 2;
        List<LevelUpgradeRewardData> prevBonuses = new List<LevelUpgradeRewardData>();

        foreach (LevelUpgradeRewardData rewData in upgrades)
        {
            if (!_upgradeCards.TryGetValue(rewData.Id, out LevelUpCard card))
            {
                GameObject newItem = Instantiate(rewData.Prefab, _scrollRect.content);
                newItem.transform.SetAsFirstSibling();
                card = newItem.GetComponent<LevelUpCard>();
                _upgradeCards.Add(rewData.Id, card);
            }
            
            // The target is the first unowned upgrade whose threshold the owned-style count
            // already meets, so at most one card gets it.
            if (targetCard == null && !rewData.IsOwned && CurrentCollectionValue >= rewData.Threshold)
                targetCard = card;

            if (initCards)
            {
                int descriptionValue = GetDescriptionRewardAmount(rewData, prevBonuses);
                // Each card gets the previous upgrade's threshold as its lower bound, so
                // thresholds 5, 10 and 15 give lower bounds 0, 5 and 10. The sibling index passed
                // starts at 2 and counts up.
                card.Init(this, rewData, targetCard == card, lastThreshold, siblingIndex++, descriptionValue);
            }
            else
                card.UpdateData(rewData);

            lastThreshold = rewData.Threshold;
            prevBonuses.Add(rewData);
        }

        _lastThreshold = lastThreshold;
    }

    /// <summary>
    /// Projects the ability value once this upgrade is claimed. It takes the current
    /// SuperStormAssistant value and adds one for each earlier unowned upgrade of the same type, or
    /// subtracts one for the charge threshold. Example: 3 bolt targets with two earlier unclaimed
    /// bolt upgrades give 5, and a threshold of 10 with one earlier unclaimed reduction gives 9.
    /// Other types give 0.
    /// </summary>
    int GetDescriptionRewardAmount(LevelUpgradeRewardData rd, List<LevelUpgradeRewardData> previousRd)
    {
        int amount = 0;
        switch (DetermineLevelUpRewardType(rd))
        {
            case RewardType.superstorm_lightning_bolt_upgrade:
                amount = MonoService<SuperStormAssistant>.Instance.LightningBoltTargets + previousRd
                    .Where(x => !x.IsOwned && DetermineLevelUpRewardType(x) == RewardType.superstorm_lightning_bolt_upgrade).Count();
                break;
            case RewardType.superstorm_thunder_enchant_upgrade:
                amount = MonoService<SuperStormAssistant>.Instance.ThunderEnchantTargets + previousRd
                    .Where(x => !x.IsOwned && DetermineLevelUpRewardType(x) == RewardType.superstorm_thunder_enchant_upgrade).Count();
                break;
            case RewardType.superstorm_reduce_charge_threshold:
                amount = MonoService<SuperStormAssistant>.Instance.ChargeActivationThreshold - previousRd
                    .Where(x => !x.IsOwned && DetermineLevelUpRewardType(x) == RewardType.superstorm_reduce_charge_threshold).Count();
                break;
            default:
                break;
        }

        return amount;
    }

    /// <summary>
    /// Classifies an upgrade by the first matching reward type in a fixed priority: lightning bolt,
    /// then thunder enchant, then charge-threshold reduction. An upgrade with none of these is
    /// undefined.
    /// </summary>
    RewardType DetermineLevelUpRewardType(LevelUpgradeRewardData rewardData)
    {
        RewardType upType = RewardType.undefined;

        if(rewardData.Rewards.Any(rd => rd.Type == RewardType.superstorm_lightning_bolt_upgrade))
        {
            upType = RewardType.superstorm_lightning_bolt_upgrade;
        }
        else if (rewardData.Rewards.Any(rd => rd.Type == RewardType.superstorm_thunder_enchant_upgrade))
        {
            upType = RewardType.superstorm_thunder_enchant_upgrade;
        }
        else if(rewardData.Rewards.Any(rd => rd.Type == RewardType.superstorm_reduce_charge_threshold))
        {
            upType = RewardType.superstorm_reduce_charge_threshold;
        }

        return upType;
    }

    /// <summary>
    /// Returns the first card the dictionary yields whose data is not owned, or null when every
    /// upgrade is owned. Unlike Refresh, it ignores whether the threshold is met.
    /// </summary>
    private LevelUpCard GetCurrentUpgradeTarget()
    {
        LevelUpCard target = null;
        foreach (KeyValuePair<string, LevelUpCard> item in _upgradeCards)
        {
            if (!item.Value.Data.IsOwned)
            {
                target = item.Value;
                break;
            }
        }
        return target;
    }

    public void SnapToCurrentUpgrade(bool immediate = true)
    {
        // A deferred snap waits for end of frame, then calls this method again with immediate set.
        if (!immediate)
        {
            StartCoroutine(WaitSnapToCurrent());
            return;
        }

        LevelUpCard target = GetCurrentUpgradeTarget();
        RectTransform rectTargetTransform = target != null ? target.transform as RectTransform : null;

        // When every upgrade is owned there is no target, and the list scrolls to the top instead.
        if (rectTargetTransform)
        {
            ClampScrollPosition();
            _scrollRect.ScrollToCenter(rectTargetTransform);
        }
        else
            _scrollRect.verticalNormalizedPosition = 1;
        
        ClampScrollPosition();
    }

    private void ClampScrollPosition()
    {
        _scrollRect.verticalNormalizedPosition = Mathf.Clamp(_scrollRect.verticalNormalizedPosition, 0, 1);
    }

    private IEnumerator WaitSnapToCurrent()
    {
        yield return new WaitForEndOfFrame();
        SnapToCurrentUpgrade(true);
    }

    /// <summary>
    /// Callers can yield on the returned Coroutine, as DoPostClaimFlow does, to wait until the
    /// scroll finishes.
    /// </summary>
    public Coroutine ScrollToCurrentUpgrade() => StartCoroutine(DoScroll());
    
    private IEnumerator DoScroll()
    {
        LevelUpCard current = GetCurrentUpgradeTarget();
        RectTransform target = current != null ? current.transform as RectTransform : null;
        ClampScrollPosition();

        float endPos = 1;
        if (target)
        {
            endPos = _scrollRect.GetScrollPosForTargetCenter(target);
        }
        float startPos = _scrollRect.verticalNormalizedPosition;

        float progress = 0f;
        float timeout = 10f;
        float curTime = 0f;
        // Progress grows by _scrollSpeed per second, so with the default of 2 the lerp reaches its
        // end in about half a second. The loop also stops within 0.001 of the target or after 10
        // seconds.
        while (Mathf.Abs(endPos - _scrollRect.verticalNormalizedPosition) > 0.001f && curTime < timeout)
        {
            progress += _scrollSpeed * Time.deltaTime;
            curTime += Time.deltaTime;
            _scrollRect.verticalNormalizedPosition = Mathf.Lerp(startPos, endPos, progress);
            ClampScrollPosition();
            yield return null;
        }

        // The final position is set exactly, whichever condition ended the loop.
        _scrollRect.verticalNormalizedPosition = endPos;
        ClampScrollPosition();
    }
    
    //PostClaim
    public bool PendingClaim { get; set; }

    /// <summary>
    /// Refresh(false) updates each card's data without calling Init again; the post-claim sequence
    /// then runs as a coroutine.
    /// </summary>
    public void StartPostClaimFlow()
    {
        Refresh(false);
        StartCoroutine(DoPostClaimFlow());
    }

    private IEnumerator DoPostClaimFlow()
    {
        // UI input stays disabled through the scroll and the card's post-claim update.
        // PendingClaim is cleared only at the end, and DoFTUE waits for that.
        ControlAssistant.main.DisableUIInput();

        yield return ScrollToCurrentUpgrade();

        LevelUpCard current = GetCurrentUpgradeTarget();
        // After the scroll the target is looked up again, and it is updated only if it is still
        // unowned.
        if (current && !current.Data.IsOwned)
        {
            yield return current.UpdatePostClaim();
        }

        ControlAssistant.main.EnableUIInput();
        PendingClaim = false;
    }
    
    /// <summary>
    /// Any visual type not listed returns null.
    /// </summary>
    public Sprite GetChestVisual(RewardVisual visualType)
    {
        Sprite visual = null;

        switch (visualType)
        {
            case RewardVisual.bronze_chest:
                return _bronzeChestSprite;
            case RewardVisual.silver_chest:
                return _silverChestSprite;
            case RewardVisual.gold_chest:
                return _goldChestSprite;
            case RewardVisual.cloud_chest:
                return _cloudChestSprite;
            default:
                break;
        }

        return visual;
    }
    
    public void ReturnToCollectionsScreen()
    {
        GameFlowAssistant.RequestStateChange(CollectionsStateData.UniqueId);
    }

    /// <summary>
    /// Waits for all card intros to finish, then finds its targets by absolute hierarchy path and
    /// child name. These objects must therefore exist under exactly these names.
    /// </summary>
    IEnumerator DoFTUE()
    {
        List<LevelUpCard> upgrades = _upgradeCards.Values.ToList();
        yield return new WaitWhile(() => upgrades.Any(c => c.IsPlayingIntro));

        var tutorial = MonoSingleton<TM>.Instance.ClaudeLevelUpTutorial;
        // Takes the first card the dictionary yields, so at least one card must exist.
        LevelUpCard firstCard = upgrades[0];
        var firstCardName = firstCard.gameObject.name;
        var contentGo = GameObject.Find("/UIMainMenus/ClaudeUpgradesScreen/AnimationParent/UpgradesList/UpgradesItems/Container/ScrollArea/Viewport/Content");
        //first card stuff
        var firstCardPath = string.Format("/UIMainMenus/ClaudeUpgradesScreen/AnimationParent/UpgradesList/UpgradesItems/Container/ScrollArea/Viewport/Content/{0}", firstCardName);
        var firstGameObject = GameObject.Find(firstCardPath);
        var firstGoTarget = firstGameObject.transform.FindDeep("ButtonClaim").gameObject;
        var twoBStepTarget = firstGameObject.transform.FindDeep("Progress").gameObject;
        //second card stuff
        var secondGoSiblingIndex = firstGameObject.transform.GetSiblingIndex() - 1;
        var secondGameObject = contentGo.transform.GetChild(secondGoSiblingIndex).gameObject;
        var secondGoTarget = secondGameObject.transform.FindDeep("Progress").gameObject;
        for (int i = 0; i < tutorial.steps.Count; i++)
        {
            // Step 0 is skipped and never instantiated.
            if (i == 0)
            {
                continue;
            }
            
            var step = tutorial.steps[i];
            _curFtueStep = Instantiate(step.prefab, GameObject.FindGameObjectWithTag("UITutorial").transform, false);
            // Step 1 points at the first card's claim button and hides once an upgrade has been
            // received. It then waits until the post-claim flow has cleared PendingClaim.
            if (i == 1)
            {
                TutorialHelper.TargetTutorialPosition(_curFtueStep, firstGoTarget, true);
                
                // One frame passes between positioning the step and refreshing its darkener.
                yield return null;
                TutorialHelper.RefreshDarkenerAfterMove(_curFtueStep);

                yield return new WaitUntil(() => MonoService<LevelUpManager>.Instance.ReceivedUpgrades.Count > 0);
                _curFtueStep.SetActive(false);
                //wait for second step to be available
                yield return new WaitUntil(() => !PendingClaim);
            }
            else if (i == 2)
            {
                // Step 2 points at the first card's progress bar and waits until the step object
                // deactivates itself.
                TutorialHelper.TargetTutorialPosition(_curFtueStep, twoBStepTarget, true);
                
                yield return null;
                TutorialHelper.RefreshDarkenerAfterMove(_curFtueStep);
                yield return new WaitUntil(() => !_curFtueStep.activeInHierarchy);
                
            }
            else
            {
                // Every later step points at the second card's progress bar and uses the same
                // wait.
                TutorialHelper.TargetTutorialPosition(_curFtueStep, secondGoTarget, true);
                yield return null;
                TutorialHelper.RefreshDarkenerAfterMove(_curFtueStep);
                yield return new WaitUntil(() => !_curFtueStep.activeInHierarchy);
            }
            // Each step object is destroyed before the next one is created.
            Destroy(_curFtueStep);
        }
        // Reports the FTUE end with the player's current level minus one, then clears IsFTUE so
        // the tutorial does not start on the next enable.
        MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<FtueEventMonitor>(FtueEventMonitor.FtueEventArgs.Create("Level Up", CharmKingEventMonitor.EventActionType.End, null, 1, MonoSingleton<ApiManager>.Instance.CurrentLevel - 1));
        _curFtueStep = null;
        MonoService<LevelUpManager>.Instance.IsFTUE = false;
    }
}

/// <summary>
/// Reports which feature the player opened, at most once per feature per calendar day.
/// </summary>
public class FeatureEngageEventMonitor : CharmKingEventMonitor<FeatureEngageEventMonitor.FeatureEngageEventArgs>
{
    public          const   int     EventId         = 999;
    
    public class FeatureEngageEventArgs : CharmKingEventMonitor<FeatureEngageEventMonitor.FeatureEngageEventArgs>.AnalyticsEventArgs
    {
        public string       Feature     { get; private set; }

        FeatureEngageEventArgs()
        {
      
        }

        public static FeatureEngageEventArgs Create(string feature)
        {
            return new FeatureEngageEventArgs
            {
                Feature = feature,
            };
        }
    }

    public override int GetEventId => EventId;

    protected override void Setup(params object[] pars)
    {
        EventName = "feature_engage";

        base.Setup(pars);

        ActionType = CharmKingEventMonitor.EventActionType.View;        //this is always a view event

        // A monitor for a feature already reported today is destroyed instead of being dispatched.
        if (CheckAndTrackFeatureEngagement(EventArgs.Feature))
            _analyticsAssistant.DispatchMonitor(this);
        else
            _analyticsAssistant.DestroyMonitor(this);
    }

    /// <summary>
    /// Returns true if this is a new feature engagement event (has not been engaged with in this session).  If this is a new event, track it (so it won't be reported again this session).
    /// </summary>
    /// <param name="feature"></param>
    /// <returns></returns>
    private static bool CheckAndTrackFeatureEngagement(string feature)
    {
        // Ensure the dictionary has an entry
        if (!MonoSingleton<ApiManager>.Instance.UserData.featureEngagementTimestamps.ContainsKey(feature))
        {
            // A missing feature is seeded with DateTime.MinValue, whose date is always before
            // today, so its first check passes.
            MonoSingleton<ApiManager>.Instance.UserData.featureEngagementTimestamps.Add(feature, DateTime.MinValue);
        }

        // Don't log more than one engagement per day.
        if (MonoSingleton<ApiManager>.Instance.UserData.featureEngagementTimestamps[feature].Date >= DateTime.Now.Date)
        {
            return false;
        }

        // The comparison uses local calendar dates. An engagement at 23:00 blocks later ones that
        // day, but one at 01:00 the next day is reported, and the new timestamp is then saved
        // locally.
        MonoSingleton<ApiManager>.Instance.UserData.featureEngagementTimestamps[feature] = DateTime.Now;

        MonoSingleton<ApiManager>.Instance.SaveLocal();

        return true;
    }
}

public class LevelUpgradeEventMonitor : CharmKingEventMonitor<LevelUpgradeEventMonitor.LevelUpgradeEventMonitorEventArgs>
{
    public          const   int     EventId         = 126;

    public class LevelUpgradeEventMonitorEventArgs : CharmKingEventMonitor<LevelUpgradeEventMonitor.LevelUpgradeEventMonitorEventArgs>.AnalyticsEventArgs
    {
        public List<RewardData> Rewards { get; private set; }
        /// <summary>
        /// ActionType is fixed at 6 for every level-upgrade event.
        /// </summary>
        public int? ActionType => 6;
        public int? RewardType { get; private set; }
        public int? UnlockThreshold { get; private set; }
        public int? AbilityId { get; private set; }
        public int? BoltChange { get; private set; }
        public int? EnchantChange { get; private set; }

        LevelUpgradeEventMonitorEventArgs()
        {
        }

        public static LevelUpgradeEventMonitorEventArgs Create(List<RewardData> rewards, int rewardType, int unlockThreshold, int? abilityId, int? boltChange, int? enchantChange)
        {
            return new LevelUpgradeEventMonitorEventArgs
            {
                Rewards = rewards,
                RewardType = rewardType,
                UnlockThreshold = unlockThreshold,
                AbilityId = abilityId,
                BoltChange = boltChange,
                EnchantChange = enchantChange,
            };
        }
    }

    public override int GetEventId => EventId;

    protected override void Setup(params object[] pars)
    {
        EventName = "LevelUp";

        base.Setup(pars);

        AddRewardData(EventArgs.Rewards);

        _analyticsAssistant.DispatchMonitor(this);
    }
}
