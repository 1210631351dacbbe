/*
 * Drives one level-pass offer banner, from display to purchase. PopulateOfferData stores the offer
 * and callbacks and fills the icon, quantity or timer label, title and background. It then picks
 * the regular or double button, sets the cost label and sticker, and may auto-select the offer. A
 * buy click is routed by cost type through balance, ad or connection checks and the select
 * animation into BuyReward. BuyReward reports the purchase, charges through RewardAssistant, then
 * runs the chest flow or grants the rewards after FlyUpDuration while cloned icons fly to the
 * matching top-bar counter. The _selected flag blocks repeat purchases and decides whether
 * OnDisable reports a refusal, so PopulateOfferData must run before any click.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using JetBrains.Annotations;
using SharedCore;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using Application = UnityEngine.Device.Application;
using Debug = UnityEngine.Debug;

public class RewardOfferBanner : BannerBase {
    [Serializable]
    public class OfferButtonIcon {
        public LevelPassOfferDisplayClient.OfferData.CostType CostType;
        public GameObject IconGO;
    }

    /// <summary>
    /// Supplies MaterialMap (background key to material) and OfferCostTypeMap (raw cost type string
    /// to sprite); set by PopulateOfferData before either map is read.
    /// </summary>
    private LevelPassOfferDisplayClientData displayData;
    public Image RewardIcon;
    public Button RewardIconButton;
    public TextMeshProUGUI Title;
    public Image[] BannerBackgrounds;
    // All of this to make sure flying prize is the same as whole reward, to make VFX as much alike as possible
    // due to randomness, as flying uses rewards[0], only makes sense when only 1 prize given...in 95% of flows, but not all
    // and resulting in the flying prize in smaller shape and maybe cut off edge when revealed as it's not the same material, the same shape or size
    GameObject FlyPrefabGold;
    GameObject FlyPrefabCherry;
    GameObject FlyPrefabLives;
    
    public GameObject FlyImpactGold;
    public GameObject FlyImpactCherry;
    public GameObject FlyImpactLives;
    public GameObject FlySpawnGold;
    public GameObject FlySpawnCherry;
    public GameObject FlySpawnLives;
    
    /// <summary>
    /// Static, so shared by every banner; cached once found, while a failed lookup leaves it null
    /// and is retried on the next call.
    /// </summary>
    static GameObject TopBar = null;
    public string ChestRewardPreviewPopupName = "LevelOffersRewardPreviewPopup";
    public Transform StickerX2;            
    public string spawnSound = string.Empty;
    public string impactSound = string.Empty;

    [Tooltip("True : uses built in unity code ease in and out, False : uses the Animation Curve below, for prize icon flight")]
    public bool AutoEaseInOutFly = true;
    [Tooltip("Time for prize to fly up to it's icon counter")]
    public float FlyUpDuration = 0.5f;
    [Tooltip("Interval between multiple flying up prizes")]
    public float FlyUpInterval = 0.2f;
    [Tooltip("WHen gaining more than 1 prize, how many max icons should fly up.... e.g. earn 50,  but max fly-ups = 1 or 5")]
    public int MaxMultiPrize = 1;
    [Tooltip("Speed / position ease in/out on the prize fly up")]
    public AnimationCurve FlyUpCurve;
    /// <summary>
    /// Always evaluated on clamped progress; its output becomes the uniform local scale of the
    /// flying icon.
    /// </summary>
    public AnimationCurve FlyScaleCurve;
    
    [SerializeField]
    string discountLabelCalloutKey = "red";
    [SerializeField]
    string rarityLabelCalloutKey = "purple";
    [SerializeField]
    string doubleButtonCalloutKey = "double";
    [SerializeField]
    string labelCalloutPercentKey = "{0}";
    /// <summary>
    /// Checked for rewarded-video availability, and its string form is passed to WatchVideo.
    /// </summary>
    SharedCore.AdSource _placement = SharedCore.AdSource.level_pass_offer;
    public TextMeshProUGUI RewardLabel;
    public TextMeshProUGUI TimerLabel;                
    public GameObject DiscountLabelCallout;
    public GameObject RarityLabelCallout;
    public LevelPassOfferDisplayClient.OfferData OfferData { get; private set; }
    public LevelPassOfferDisplayClient.OfferData.CostType CostType { get; private set; }

    /// <summary>
    /// The pruned reward list: the whole list for a value chest, otherwise only the first reward.
    /// </summary>
    List<RewardData> _currentReward;
    /// <summary>
    /// Copied from the offer cost and forced to 0 for free offers; it is both the displayed price
    /// and the amount charged.
    /// </summary>
    int _offerPrice;

    public string FreeOfferI2Key = "loc_free";
    public const string OfferBannerRewardGranted = "RewardOfferBanner.OfferBannerRewardGranted";

    /// <summary>
    /// Chosen in SetOfferButton. The CostIcon and _offerButton properties dereference it, so they
    /// throw until that has run.
    /// </summary>
    RewardOfferBannerButton _offerButtonComponent;

    [Header("Button")]
    [Space]
    public RewardOfferBannerButton RegularOfferButton;
    public RewardOfferBannerButton DoubleOfferButton;
    Button _offerButton { get { return _offerButtonComponent.OfferButton; } }
    public Image CostIcon { get { return _offerButtonComponent.CostIcon; } }

    public string ButtonSelectedAnimationTrigger = "PurchaseButtonTapped";
    public float WaitBeforeTriggerPEF = 0.2f;
    /// <summary>
    /// Deadline in scaled Time.time seconds, reset each time SelectOfferAndDoAction starts.
    /// </summary>
    float _waitBeforeTriggerPEFTimeout;

    /// <summary>
    /// Set once a button is selected or a purchase path starts. It makes later buy clicks return at
    /// once and stops OnDisable from reporting a refusal; Reset clears it.
    /// </summary>
    bool _selected = false;

    RewardVisual _rewardVisual;

    Action<string, RewardOfferBanner> _onPurchasedCallback;
    Action<RewardOfferBanner> _onRefusedCallback;
    
    /// <summary>
    /// Static parent for flying icons and effects, looked up again on every OnEnable and lazily in
    /// FlyIcon.
    /// </summary>
    public static GameObject UiParent;

    /// <summary>
    /// Both buttons feed the same handler; SetOfferButton leaves only one of them active.
    /// </summary>
    protected virtual void OnEnable() {
        RegularOfferButton.OfferButton.onClick.AddListener(OnBuyButtonClick);
        DoubleOfferButton.OfferButton.onClick.AddListener(OnBuyButtonClick);
        UiParent = GameObject.Find("UI");
    }

    /// <summary>
    /// Mirrors OnEnable so that re-enabling does not stack duplicate listeners.
    /// </summary>
    protected virtual void OnDisable() {
        RegularOfferButton.OfferButton.onClick.RemoveListener(OnBuyButtonClick);
        DoubleOfferButton.OfferButton.onClick.RemoveListener(OnBuyButtonClick);

        // Disabling an unselected banner counts as a refusal. Both callbacks are cleared so this
        // fires at most once per population.
        if (!_selected && _onRefusedCallback != null) {
            _onRefusedCallback(this);
            _onRefusedCallback = null;
            _onPurchasedCallback = null;
            Log.Debug("[RewardOfferBanner] Calling onRefuseCallback");
        }
    }

    protected override void Reset() {
        base.Reset();

        _selected = false;
    }

    /// <summary>
    /// Call order inside matters: OfferData and CostType must be set before SetOfferButton and
    /// CheckIfAutoSelected, because both read them.
    /// </summary>
    public void PopulateOfferData(LevelPassOfferDisplayClientData data, LevelPassOfferDisplayClient.OfferData offer, Action<string, RewardOfferBanner> onPurchasedCallback, Action<RewardOfferBanner> onRefusedCallback = null) {
        displayData = data;
        OfferData = offer;
        OfferId = OfferData.Id;
        _onPurchasedCallback = onPurchasedCallback;
        _onRefusedCallback = onRefusedCallback;
        _currentReward = GetPrunedOfferRewards(OfferData);

        CostType = LevelPassOfferDisplayClient.ParseOfferType(OfferData.Cost.Type);
        _offerPrice = OfferData.Cost.Quantity;

        // A free offer with a quantity of, say, 50 is forced to price 0, so the button shows the
        // free text and BuyReward charges 0.
        if (CostType == LevelPassOfferDisplayClient.OfferData.CostType.free && _offerPrice != 0) {
            _offerPrice = 0;
            Debug.LogError(" _costType is set to free but quantity is not 0, offer Id: " + offer.Id);
        }
        
        // Both quantity labels start hidden and are shown only for a reward whose amount is above
        // 1.
        var timerGO = TimerLabel.transform.parent.gameObject;
        timerGO.SetActive(false);
        RewardLabel.gameObject.SetActive(false);
        
        // handle reward icon
        if (OfferData.IsValueChest == false)
        {
            // Walks the full reward list rather than the pruned one. A later reward overwrites the
            // sprite and label text set by an earlier one, and each buff prefab found is
            // instantiated under the icon.
            foreach (RewardData reward in OfferData.Reward)
            {
                var buffIcon = default(GameObject);
                var rewardIconName = reward.Type.ToString();
                if (RewardData.IsBuff(reward.Type)) {
                    rewardIconName = MonoService<BuffAssistant>.Instance.GetBuffIconName(reward.Type);
                    buffIcon = MonoService<BuffAssistant>.Instance.GetBuffIconPrefab(reward.Type);
                }
                
                // A buff prefab replaces the sprite by disabling the Image. SetParent keeps world
                // scale by default, so the prefab's own local scale is restored and the instance
                // is centred.
                if (buffIcon != null) {
                    RewardIcon.enabled = false;
                    var b = GameObject.Instantiate(buffIcon);
                    var localScale = b.transform.localScale;
                    b.transform.SetParent(RewardIcon.transform);
                    b.transform.localScale = localScale;
                    b.transform.localPosition = Vector3.zero;
                }
                else if (!string.IsNullOrEmpty(rewardIconName) && ContentAssistant.main.HasRewardIcon(rewardIconName)) {
                    RewardIcon.sprite = ContentAssistant.main.GetRewardIcon(rewardIconName);
                }
                
                // Amount 1, or a hidden quantity label, shows nothing. Time-based reward types
                // write to the timer label and enable its parent; all others use the reward label.
                var shouldShowNumber = reward.Amount > 1 && !OfferData.HideQuantityLabel;
                if (shouldShowNumber)
                {
                    string rewardQuantityLabel = MonoService<RewardAssistant>.Instance.GetItemDescriptionForReward(reward.Type, reward.Amount);
                    var isTimeBased = RewardData.TimeBasedReward.Contains(reward.Type);
                    var quantityLabel = isTimeBased ? TimerLabel : RewardLabel;
                    var goSetActive = isTimeBased ? timerGO : RewardLabel.gameObject;
                    quantityLabel.text = rewardQuantityLabel;
                    goSetActive.SetActive(true);
                }
            }

            // Falls back to a Button on the icon object. The icon is then made non-interactive
            // with no transition, so only chest icons react to taps.
            if (RewardIconButton == null) {
                RewardIconButton = RewardIcon.gameObject.GetComponent<Button>();
            }

            RewardIconButton.transition = Selectable.Transition.None;
            RewardIconButton.interactable = false;
        }
        else 
        {
            // Kept for RunChestRewardFlow when the chest is bought.
            _rewardVisual = RewardData.ParseRewardVisual(OfferData.ChestVisual);
            
            if (ContentAssistant.main.HasRewardIcon(OfferData.ChestVisual)) {
                RewardIcon.sprite = ContentAssistant.main.GetRewardIcon(OfferData.ChestVisual);
            }
        }

        // handle title
        string offerName;
        // A missing translation shows the raw key between ## markers.
        if (!I2.Loc.LocalizationManager.TryGetTermTranslation(OfferData.OfferNameLoc, out offerName)) {
            offerName = "## " + OfferData.OfferNameLoc + " ##";
        }
        Title.text = offerName;

        // handle banner background color
        if (!string.IsNullOrEmpty(OfferData.BackgroundColor)) {
            if (displayData.MaterialMap.ContainsKey(OfferData.BackgroundColor)) {
                for (int i = 0; i < BannerBackgrounds.Length; i++) {
                    BannerBackgrounds[i].material = displayData.MaterialMap[OfferData.BackgroundColor];
                }
            } else {
                var colorStr = OfferData.BackgroundColor.StartsWith("#") ? OfferData.BackgroundColor : "#" + OfferData.BackgroundColor;
                Color color;
                if (ColorUtility.TryParseHtmlString(colorStr, out color)) {
                }
            }
        }

        // Auto-select runs last. It sets _selected, so a default-selected offer ignores buy clicks
        // and never reports a refusal on disable.
        SetOfferButton();
        CheckIfAutoSelected();
    }

    private void CheckIfAutoSelected()
    {
        if (OfferData.IsSelectedByDefault)
        {
            SelectButton();
        }
    }

    /// <summary>
    /// The icon is hidden for cost types that IsFreeReward accepts. An unmapped cost type string
    /// leaves the current sprite in place.
    /// </summary>
    private void SetOfferButtonCostIcon()
    {
        if (CostIcon == null)
        {
            Debug.LogError("CostIcon == null");
            return;
        }

        var showIcon = !LevelPassOfferDisplayClient.OfferData.IsFreeReward(CostType);
        CostIcon.gameObject.SetActive(showIcon);

        if (!showIcon)
        {
            return;
        }
        
        if (displayData.OfferCostTypeMap.ContainsKey(OfferData.Cost.Type))
        {
            CostIcon.sprite = displayData.OfferCostTypeMap[OfferData.Cost.Type];
        }
    }

    /// <summary>
    /// Hides both buttons, then enables the double button only when BannerType equals the double
    /// key. Both stickers are reset, so a repopulated banner does not keep an old callout.
    /// </summary>
    private void SetOfferButton()
    {
        RegularOfferButton.gameObject.SetActive(false);
        DoubleOfferButton.gameObject.SetActive(false);
        _offerButtonComponent = OfferData.Label.BannerType == doubleButtonCalloutKey ? DoubleOfferButton : RegularOfferButton;
        _offerButtonComponent.gameObject.SetActive(true);
        
        SetOfferButtonCostIcon();
        
        _offerButtonComponent.CostLabel.text = GetButtonOfferLabel(CostType);
        DiscountLabelCallout.SetActive(false);
        RarityLabelCallout.SetActive(false);

        if (!string.IsNullOrEmpty(OfferData.Label.BannerType))
        {
            GameObject brandSticker = null;
            if (OfferData.Label.BannerType == discountLabelCalloutKey)
            {
                brandSticker = DiscountLabelCallout;
            }
            else if (OfferData.Label.BannerType == rarityLabelCalloutKey)
            {
                brandSticker = RarityLabelCallout;
            }

            if (brandSticker != null)
            {
                brandSticker.SetActive(true);
                // The translated TextLocKey replaces the label text, then the percent is
                // substituted: with the placeholder "{0}" and Percent 30, the text "{0}% OFF"
                // becomes "30% OFF". A BannerType of "double" shows no sticker here.
                var lbl = brandSticker.GetComponentInChildren<TextMeshProUGUI>();
                if (!string.IsNullOrEmpty(OfferData.Label.TextLocKey))
                {
                    lbl.text = LocalizationManager.GetTermTranslation(OfferData.Label.TextLocKey);
                }

                if (OfferData.Label.Percent > 0)
                {
                    lbl.text = lbl.text.Replace(labelCalloutPercentKey, OfferData.Label.Percent.ToString());
                }
            }
        }
    }

    /// <summary>
    /// Free, video and free_level_reward costs show the translated FreeOfferI2Key, or the key
    /// itself when no translation exists. Every other type shows _offerPrice, not a price derived
    /// from the argument; for example, gold at 120 shows "120".
    /// </summary>
    public string GetButtonOfferLabel(LevelPassOfferDisplayClient.OfferData.CostType costType) {
        if (costType == LevelPassOfferDisplayClient.OfferData.CostType.free || costType == LevelPassOfferDisplayClient.OfferData.CostType.video
         || costType == LevelPassOfferDisplayClient.OfferData.CostType.free_level_reward) {
            string freeText = string.Empty;
            if (!LocalizationManager.TryGetTermTranslation(FreeOfferI2Key, out freeText)) {
                freeText = FreeOfferI2Key;
            }

            return freeText;
        }

        return _offerPrice.ToString();
    }

    /// <summary>
    /// Offers that are not chests keep only their first reward: three rewards become a one-item
    /// list. An empty or single-item list is returned unchanged.
    /// </summary>
    List<RewardData> GetPrunedOfferRewards(LevelPassOfferDisplayClient.OfferData offer) {
        if (offer.IsValueChest) {
            return offer.Reward;
        }
        if (offer.Reward.Count > 1) {
            return new List<RewardData>() { offer.Reward.First() };
        }
        return offer.Reward;
    }

    /// <summary>
    /// Paths that return early (low balance, no ad, no connection, unknown type) leave _selected
    /// false, so the player can retry. Every other path sets it at the end, which also blocks
    /// clicks while an ad callback is pending.
    /// </summary>
    public virtual void OnBuyButtonClick()
    {
        if (_selected)
        {
            return;
        }

        switch (CostType)
        {
            // Free offers are selected and bought at once; free_level_reward offers are only
            // selected and bought nowhere here.
            case LevelPassOfferDisplayClient.OfferData.CostType.free:
                SelectButton();
                BuyCurrentReward();
                break;
            case LevelPassOfferDisplayClient.OfferData.CostType.free_level_reward:
                SelectButton();
                break;
            case LevelPassOfferDisplayClient.OfferData.CostType.gold:
              
                // With too little gold, a purchase surface point is broadcast and the get-gold
                // dialog opens. Otherwise the purchase waits for the select animation delay.
                if (MonoSingleton<ApiManager>.Instance.CurrencyBalance < _offerPrice) {                    
                    AudioAssistant.Shot("UIButton");
                    Messenger.Broadcast(InAppPurchaseEventMonitor.SetPurchaseSurfacePoint, (int)InAppPurchaseEventMonitor.SurfacePoint.LevelEndOffer);
                    UIAssistant.main.ShowDialog("GetGoldDialog", InAppPurchaseEventMonitor.SurfacePoint.LevelEndOffer);
                    return;
                }
                else {
                    StartCoroutine(SelectOfferAndDoAction(() => {
                        BuyCurrentReward();
                    }));
                } 
                break;
            case LevelPassOfferDisplayClient.OfferData.CostType.cherry:

                if (MonoSingleton<ApiManager>.Instance.CherryBalance < _offerPrice)
                {
                    StandardDialog.Show(LocalizationManager.GetTermTranslation("NOT_ENOUGH_CHERRY_TITLE"),
                        LocalizationManager.GetTermTranslation("NOT_ENOUGH_CHERRY_DESC"), false, "OK");
                    return;
                }
                else
                {
                    StartCoroutine(SelectOfferAndDoAction(() => {
                        BuyCurrentReward();
                    }));
                }
                break;
            case LevelPassOfferDisplayClient.OfferData.CostType.video:

                // Two checks are made before the ad plays: rewarded-video availability for this
                // placement, then the offer service; each failure has its own dialog.
                if (!MonoSingleton<AdService>.Instance.IsRewardedVideoAvailable(_placement)) {
                    UIAssistant.Instance.ShowDialog("AdsUnavailable");
                    return;
                }

                if (LevelPassOfferDisplayClient.IsVideoOfferServiceAvailable()) {

                    // Selection and purchase happen only inside the WatchVideo completion
                    // callback.
                    AdService.WatchVideo(_placement.ToString(), () => {
                        SelectButton();
                        BuyCurrentReward();
                    });
                }
                else {
                    StandardDialog.Show(CkLocalizationManager.OopsTerm, CkLocalizationManager.InternetConnectionErrorTerm, false, "OK");
                    return;
                }
                break;
            default:

                Debug.LogError("Not recorganized offer cost: " + OfferData.Cost.Type);
                return;
        }
        _selected = true;
    }

    /// <summary>
    /// Selects first, then polls one frame at a time until scaled time passes the deadline.
    /// Starting at Time.time 10 with 0.2, the action runs on the first frame at or after 10.2; with
    /// a time scale of 0 it never runs.
    /// </summary>
    protected IEnumerator SelectOfferAndDoAction(Action DoAfterSelectedAnimationFinished) {

        SelectButton();
        //wait for the animation to trigger PEF
        for (_waitBeforeTriggerPEFTimeout = Time.time + WaitBeforeTriggerPEF; _waitBeforeTriggerPEFTimeout > Time.time;)
            yield return null;

        if (DoAfterSelectedAnimationFinished != null) {
            DoAfterSelectedAnimationFinished();
        }
    }

    /// <summary>
    /// Passes the pruned list, so an offer that is not a chest grants only its first reward.
    /// </summary>
    protected void BuyCurrentReward() {
        BuyReward(OfferData, _offerPrice, CostType, _currentReward, isRefreshCounters: true);
    }
    
    /// <summary>
    /// Called with FlyUpDuration as the delay, so counters update about when the flying icons land;
    /// it then broadcasts the granted list.
    /// </summary>
    IEnumerator grantRewardsDelayed(float delayTime, IEnumerable<RewardData> rewards, bool isSaveToProfile, bool isRefreshCounters)
    {
        yield return new WaitForSeconds(delayTime);
        MonoService<RewardAssistant>.Instance.GrantRewards(rewards, isSaveToProfile, isRefreshCounters);
        Messenger.Broadcast(OfferBannerRewardGranted, rewards);
    }

    /// <summary>
    /// The purchased callback gets OfferData.Id, not offer.Id, and clearing the refusal callback
    /// keeps a later disable from reporting a refusal. Both branches charge through
    /// RewardAssistant.BuyReward before granting.
    /// </summary>
    public void BuyReward(LevelPassOfferDisplayClient.OfferData offer, int price, LevelPassOfferDisplayClient.OfferData.CostType currencyType,
            IEnumerable<RewardData> rewards, bool isSaveToProfile = true, bool isRefreshCounters = true) {

        if (_onPurchasedCallback != null) {
            _onPurchasedCallback(OfferData.Id, this);
            _onRefusedCallback = null;
        }

        if (offer.IsValueChest)
        {
            MonoService<RewardAssistant>.Instance.BuyReward(price, currencyType, rewards, isSaveToProfile);

            // The chest flow grants through RewardAssistant; its completion broadcasts the same
            // event and refreshes every item counter.
            MonoService<RewardAssistant>.Instance.RunChestRewardFlow(_rewardVisual, rewards.ToList(), RewardAssistant.RewardMoment.RewardOnButtonClick, isOverlay: true, () => {
                Messenger.Broadcast(OfferBannerRewardGranted, rewards);
                ItemCounter.RefreshAll();
            });
        }
        else {

            MonoService<RewardAssistant>.Instance.BuyReward(price, currencyType, rewards, isSaveToProfile);
            StartCoroutine(grantRewardsDelayed(FlyUpDuration, rewards, isSaveToProfile, isRefreshCounters));

            // Flying icon
            var rewardindex = 0;
            // The flight is chosen by the offer's first reward, which is also the only reward in
            // the pruned list.
            switch (offer.Reward[rewardindex].Type) {
                case RewardType.cherry:
                    // An amount of 0 gives a count of 0, so FlyingIcon spawns nothing.
                    int NumberOfFlyIconsCherry = Mathf.Min(MaxMultiPrize, offer.Reward[rewardindex].Amount);
                    var TargetCherryJar = FindTargetObj("IconCherry");
                    if(FlyPrefabCherry == null) {
                       FlyPrefabCherry = CloneIconToFly(RewardIcon.gameObject);
                    }
                    // Without a target, nothing flies, but the delayed coroutine still grants the
                    // reward.
                    if (TargetCherryJar)
                        FlyIcon(FlyPrefabCherry, RewardIcon.transform, TargetCherryJar.transform, FlyUpDuration, NumberOfFlyIconsCherry, FlySpawnCherry, FlyImpactCherry);
                    break;
                case RewardType.gold:
                    int NumberOfFlyIconsGold = Mathf.Min(MaxMultiPrize, offer.Reward[rewardindex].Amount);
                    var TargetGoldJar = FindTargetObj("IconGold");
                    if (FlyPrefabGold == null) {
                        FlyPrefabGold = CloneIconToFly(RewardIcon.gameObject);
                    }
                    if (TargetGoldJar)
                        FlyIcon(FlyPrefabGold, RewardIcon.transform, TargetGoldJar.transform, FlyUpDuration, NumberOfFlyIconsGold, FlySpawnGold, FlyImpactGold);
                    break;
                case RewardType.scrolls:
                    // Scrolls are only logged; no icon flies.
                    var NumberOfScrolls = Mathf.Max(1, offer.Reward[rewardindex].Amount);
                    Log.Message("============== Buy scrolls, num= " + NumberOfScrolls);
                    break;
                case RewardType.life:
                case RewardType.unlimited_lives:
                    int NumberOfFlyIconsLives = Mathf.Min(MaxMultiPrize, offer.Reward[rewardindex].Amount);
                    // Unlimited lives always fly exactly one icon, whatever the amount.
                    if (offer.Reward[rewardindex].Type == RewardType.unlimited_lives) // "double" special offer gives 2 UL 1 life as reward
                    {
                        NumberOfFlyIconsLives = 1;
                    }
                    var TargetLifeJar = FindTargetObj("IconLife");
                    if (FlyPrefabLives == null) {
                        FlyPrefabLives = CloneIconToFly(RewardIcon.gameObject);
                    }
                    if (TargetLifeJar)
                        FlyIcon(FlyPrefabLives, RewardIcon.transform, TargetLifeJar.transform, FlyUpDuration, NumberOfFlyIconsLives, FlySpawnLives, FlyImpactLives);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Searches under the cached top bar when one exists. Otherwise it uses a scene-wide
    /// GameObject.Find, which matches only active objects and returns one of any duplicates.
    /// </summary>
    private GameObject FindTargetObj(string iconTargetName) { // Example is IconGold
        if (TopBar == null) {
            TopBar = (GameObject.Find("MainMenuTopBar")); // This area is "Main Menu"
        }

        GameObject TargetObj = null;
        if (TopBar != null) // Search in here if we are within the Main Menu
            TargetObj = TopBar.FindDeep(iconTargetName);
        else // If above doesnt work, could be within a level, so search all hierarchy instead, and hope there is only 1 element with that name :( 
            TargetObj = GameObject.Find(iconTargetName);

        return TargetObj;
    }

    /// <summary>
    /// !this is Unity's destroyed-object check; it matters for deferred callers such as the
    /// WatchVideo callback. The X2 sticker appears only for the double banner type.
    /// </summary>
    protected void SelectButton() {
        if (!this) {
            return;
        }

        _selected = true;
        PlaySelectAnimation();
        if (OfferData.Label.BannerType == doubleButtonCalloutKey && StickerX2 != null) {
            StickerX2.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The animator is looked up once and cached. The trigger is sent only while this object is
    /// active itself.
    /// </summary>
    protected void PlaySelectAnimation() {
        if (!this) {
            return;
        }

        if (_animator == null) {
            _animator = GetComponent<Animator>();
        }

        if (_animator == null) {
            Log.Error("RewardOfferBanner _animator==null. " + gameObject.name);
            return;
        }

        if (string.IsNullOrEmpty(ButtonSelectedAnimationTrigger)) {
            Log.Error("RewardOfferBanner ButtonSelectedAnimationTrigger string is null or empty. " + gameObject.name);
            return;
        }

        if (this && this && gameObject && gameObject.activeSelf) {
            _animator.SetTrigger(ButtonSelectedAnimationTrigger);
        }
    }

    /// <summary>
    /// Only chest offers respond; PopulateOfferData makes other icons non-interactive.
    /// </summary>
    public void OnIconClick() {
        if (OfferData.IsValueChest) {
            ShowChestRewardPreview();
        }
    }

    /// <summary>
    /// Enum.Parse throws on a null or unknown visual name; that is logged and no preview opens. On
    /// success, the preview dialog opens and a reward-preview analytics monitor is registered.
    /// </summary>
    private void ShowChestRewardPreview() {
        RewardPack rewardPack = null;
        try {
            rewardPack = new RewardPack(OfferData.Reward, (RewardVisual)Enum.Parse(typeof(RewardVisual), OfferData.ChestVisual));
        }
        catch (Exception e) {
            Debug.LogError("Level offer, could not create reward pack for visual " + OfferData.ChestVisual + ": " + e);
            return;
        }

        UIAssistant.main.ShowDialog(ChestRewardPreviewPopupName, rewardPack, 0);
        AnalyticsAssistant.Instance.RegisterEventMonitor<RewardPreviewEventMonitor>(RewardPreviewEventMonitor.RewardPreviewEventMonitorEventArgs.Create(null, RewardPreviewEventMonitor.RewardSource.LevelPassOffer));
    }

    /// <summary>
    /// A null prefab means no flight and no coroutine.
    /// </summary>
    void FlyIcon(GameObject prefab, Transform fromTran, Transform toTran, float duration, int count = 1, GameObject SpawnFX = null, GameObject ImpactFX = null) {
        if (UiParent == null)
            UiParent = GameObject.Find("UI");
        if (prefab == null) {
            return;
        }

        StartCoroutine(FlyingIcon(prefab, fromTran, toTran, duration, count, SpawnFX, ImpactFX));
    }

    /// <summary>
    /// Each icon is created at the source's world position and reparented to UiParent keeping that
    /// position, with scale reset to one. Spawn effects are placed at this banner's position, not
    /// the icon's.
    /// </summary>
    IEnumerator FlyingIcon(GameObject prefab, Transform fromTran, Transform toTran, float duration, int count, GameObject SpawnFX = null, GameObject ImpactFX = null)
    {
        if (prefab == null)
            yield break;        
        // Spawns count icons, one every FlyUpInterval, with no wait after the last one.
        while (count > 0) {            
            float gapTime = FlyUpInterval;
            
            if(!string.IsNullOrEmpty(spawnSound)) {
                AudioAssistant.Shot(spawnSound);
            }

            // The prefab is stored inactive, so each instance is activated explicitly.
            var iconToFly = GameObject.Instantiate(prefab, fromTran.position, Quaternion.identity);
            if (UiParent != null && iconToFly != null) {
                iconToFly.transform.SetParent(UiParent.transform, true);
                iconToFly.transform.localScale = Vector3.one; 
                iconToFly.SetActive(true);
                                
            }

            if (SpawnFX) {
                var spawnFX = GameObject.Instantiate(SpawnFX, iconToFly.transform.position, Quaternion.identity);
                spawnFX.transform.SetParent(UiParent.transform, true);
                spawnFX.transform.position = transform.position;
                spawnFX.transform.localScale = Vector3.one;
            }

            iconToFly.SetActive(true);           
            // Each icon moves in its own coroutine, so flights overlap: with count 3 and interval
            // 0.2, they leave at 0, 0.2 and 0.4 seconds.
            StartCoroutine(IconMove(iconToFly.transform, iconToFly.transform.position, toTran.position, duration, ImpactFX));
            count--;
            
            if(count > 0) { 
                yield return new WaitForSeconds(gapTime);
            }
        }        
        yield return null;
    }

    public void OnImpact() {
    }
        
    /// <summary>
    /// The transform parameter shadows the component's own, so here it is the flying icon. With
    /// seconds 0.5 at 60 fps, t grows by about 0.033 a frame and the loop ends after roughly 31
    /// frames. SmoothStep clamps its input, so the icon finishes exactly at endpos; seconds 0 makes
    /// t infinite and ends the loop after one frame.
    /// </summary>
    IEnumerator IconMove(Transform transform, Vector3 startpos, Vector3 endpos, float seconds, GameObject ImpactFX) {
        float t = 0.0f;
        // Move object
        while (t <= 1.0) {
            t += Time.deltaTime / seconds;
            if (AutoEaseInOutFly) {
                transform.position = Vector3.Lerp(startpos, endpos, Mathf.SmoothStep(0.0f, 1.0f, t));
            } else {
                float flyerHeight = FlyUpCurve.Evaluate(Mathf.Clamp01(t));
                transform.position = Vector3.Lerp(startpos, endpos, flyerHeight);
            }

            float flyerScl = FlyScaleCurve.Evaluate(Mathf.Clamp01(t));
            transform.localScale = Vector3.one * flyerScl;
            yield return null;
        }

        // Impact effects appear at the icon's final position under UiParent. The icon is then
        // destroyed and the impact sound played.
        if (ImpactFX != null) {
            var impactFX = GameObject.Instantiate(ImpactFX, transform.position, Quaternion.identity);
            if (impactFX != null) {
                impactFX.transform.SetParent(UiParent.transform, true);
                impactFX.transform.position = transform.position;
                impactFX.transform.localScale = Vector3.one;
            }
        }
        
        Destroy(transform.gameObject);
        if(!string.IsNullOrEmpty(impactSound)) {
            AudioAssistant.Shot(impactSound);
        }
    }

    /// <summary>
    /// The clone is made while the LayoutElement is disabled, so the copy keeps it disabled and the
    /// original gets its earlier state back. The copy is moved to the UIOnTopPop layer, stored
    /// inactive and made square using the larger side: 120x80 becomes 120x120.
    /// </summary>
    public GameObject CloneIconToFly(GameObject IconToClone) {
        // Due to laziness , this is what it often should look like, so temporary turn it off while flying, and also remove the layout element
        bool Elementstatus = true;
        LayoutElement LayoutElement = IconToClone.GetComponentInChildren<LayoutElement>();
        if (LayoutElement != null) {
            Elementstatus = LayoutElement.enabled;
            LayoutElement.enabled = false;
        }
        GameObject FlyPrefab = GameObject.Instantiate(IconToClone.gameObject,
          IconToClone.gameObject.transform.position, IconToClone.gameObject.transform.rotation);
        if (FlyPrefab != null) {
            FlyPrefab.layer = LayerMask.NameToLayer("UIOnTopPop");
        } else {
            return null;
        }
        FlyPrefab.SetActive(false);
        if (LayoutElement != null) {
            LayoutElement.enabled = Elementstatus;
        }

        var rct = FlyPrefab.GetComponentInChildren<RectTransform>();
        var s = Mathf.Max(rct.rect.width, rct.rect.height);
        rct.sizeDelta = new Vector2(s, s);

        return FlyPrefab;
    }
}
