/*
 * Runs a rewarded-video prompt for one ad placement: it plays the ad when the player accepts,
 * grants that placement's reward, and then either switches to a rewatch prompt or closes and may
 * open a claim dialog. The static Show passes its arguments through UIAssistant into ShowScreen,
 * which stores the per-show state. SetLocalizeSourceText then picks localization keys for the
 * placement and refreshes the buttons, texts and icons. OnWatchButtonClick checks that an ad is
 * available, registers analytics and starts the ad. Its finish callback runs
 * DoOnVideoWatchFinished as a coroutine on a long-lived singleton. The static rewatch count is
 * shared by all instances, and _onComplete can fire with true after a rewatchable view and later
 * with false when the flow ends.
 */
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using JetBrains.Annotations;
using SharedCore;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RewardedVideoWatchDialog : DialogPanel
{
    public const string OnClosedRewardedVideoWatchDialog = "OnClosedRewardedVideoWatchDialog";

    /// <summary>
    /// The Watch and NoThanks buttons belong to the first-show layout and the two Rewatch buttons
    /// to the rewatch layout. SetButtonStates activates the parent objects of one pair and
    /// deactivates the other pair.
    /// </summary>
    public FrameGatedButton ButtonWatch;
    public FrameGatedButton ButtonNoThanks;
    public FrameGatedButton ButtonRewatch;
    public FrameGatedButton ButtonRewatchNoThanks;
    public GenericRewardItem RewardIcon;
    public GameObject IconCherry;
    public TextMeshProUGUI TitleText;
    public TextMeshProUGUI DescriptionText;
    public TextMeshProUGUI QuantityText;
    public string TitleTextFirstShowLocKey;
    public string TitleTextRewatchLocKey;
    public string DescriptionTextFirstShowLocKey;
    public string DescriptionTextRewatchLocKey;
    public string QuantityTextKey;
    /// <summary>
    /// Selects the rewatch buttons and texts. It is set from the Show argument, and it is set to
    /// true after a watch that leaves further watches allowed.
    /// </summary>
    private bool _isRewatch;
    private System.Action<bool> _onComplete;
    /// <summary>
    /// The caller's reward. It is granted for out_of_lives and level_start, shown on the watch-more
    /// button, and attached to the analytics events.
    /// </summary>
    private RewardData _pendingReward;
    /// <summary>
    /// Shown on RewardIcon for placements without a fixed icon type, and handed to the claim
    /// dialog.
    /// </summary>
    private RewardData _gotReward;
    public ButtonWithRewardIcon WatchMoreButton;
    /// <summary>
    /// Show broadcasts this after opening the dialog. Only an enabled instance is subscribed, and
    /// it re-runs SetLocalizeSourceText when it receives it.
    /// </summary>
    private const string UpdateRewardedVideoWatchDialog = "RewardedVideoWatchDialog.UpdateRewardedVideoWatchDialog";

    private LimitedTimeEventAssistant.EventBase _eventData;
    public static int CurrentRewatchCount
    {
        get { return _currentRewatchCount; }
    }

    /// <summary>
    /// Written into QuantityText. For example, 3 becomes "x3" when there is no key, or the key's
    /// translation with "{0}" replaced by 3.
    /// </summary>
    public int quantity = 1;

    /// <summary>
    /// Stays 0 on a first watch and goes up by one on each rewatch. It is static, so it survives
    /// the dialog being hidden, and it is cleared by ShowScreen on first shows and by HideDialog.
    /// </summary>
    private static int _currentRewatchCount = 0;
    /// <summary>
    /// Set to whichever instance was enabled last. OnDisable does not clear it.
    /// </summary>
    public static RewardedVideoWatchDialog main;
    private static bool _hideReWatchIcon = false;
    private SharedCore.AdSource _adPlacement = AdSource.cherry_tree;

    /// <summary>
    /// Passed to the analytics events. It is false only for treasure_hunt_dig.
    /// </summary>
    private bool WaitForRewardGrant()
    {
        switch (_adPlacement)
        {
            case AdSource.treasure_hunt_dig:
                return false;
            case AdSource.cherry_tree:
            default:
                return true;
        }
    }

    /// <summary>
    /// The streak is counted from one. A first watch reports 1, and the third watch in a row (count
    /// 2) reports 3.
    /// </summary>
    public static int GetWatchStreakCountForAnalytics()
    {
        return _currentRewatchCount + 1;
    }

    protected override void Awake()
    {
        base.Awake();
        // Applies the layout for the initial _isRewatch value (false) before any ShowScreen call.
        SetButtonStates();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // The subscription lasts only while the object is enabled, which is why the broadcast in
        // Show reaches only the dialog that is being displayed.
        Messenger.AddListener(UpdateRewardedVideoWatchDialog, SetLocalizeSourceText);
        main = this;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        Messenger.RemoveListener(UpdateRewardedVideoWatchDialog, SetLocalizeSourceText);
    }

    private bool _showClaimDialog = true;

    private void SetButtonStates()
    {
        if (ButtonWatch)
        {
            ButtonWatch.IsOnceClickButton = true;
            ButtonWatch.transform.parent.gameObject.SetActive(!_isRewatch);
        }

        if (ButtonNoThanks)
        {
            ButtonNoThanks.IsOnceClickButton = true;
            ButtonNoThanks.transform.parent.gameObject.SetActive(!_isRewatch);
        }

        if (ButtonRewatch)
        {
            ButtonRewatch.transform.parent.gameObject.SetActive(_isRewatch);
        }
        
        if (ButtonRewatchNoThanks)
        {
            ButtonRewatchNoThanks.transform.parent.gameObject.SetActive(_isRewatch);
        }
    }

    private void InjectTextAndIcons()
    {
        // Both keys must be set. If the chosen translation is empty, the raw first-show key is
        // shown, even in the rewatch state.
        if (TitleText && !string.IsNullOrEmpty(TitleTextFirstShowLocKey) && !string.IsNullOrEmpty(TitleTextRewatchLocKey))
        {
            TitleText.text = LocalizationManager.GetTermTranslation(_isRewatch ? TitleTextRewatchLocKey : TitleTextFirstShowLocKey);
            if (string.IsNullOrEmpty(TitleText.text))
            {
                TitleText.text = TitleTextFirstShowLocKey;
            }
            TitleText.SetAllDirty();
        }

        UpdateRewardDescriptionText();

        SetWatchAnotherRewardIcon(_pendingReward);

        if (QuantityText)
        {
            if (!string.IsNullOrEmpty(QuantityTextKey))
            {
                var quantityString = LocalizationManager.GetTermTranslation(QuantityTextKey);
                if (string.IsNullOrEmpty(quantityString))
                {
                    QuantityText.text = quantity.ToString();
                }
                else
                {
                    // For example, a translation of "Get {0}!" with quantity 2 becomes "Get 2!".
                    quantityString = quantityString.Replace("{0}", quantity.ToString());
                    QuantityText.text = quantityString;
                }
            }
            else
            {
                QuantityText.text = "x" + quantity.ToString();
            }
            QuantityText.SetAllDirty();
        }

        // Falls back to the first GenericRewardItem among the children when none is assigned.
        if (RewardIcon == null)
            RewardIcon = GetComponentInChildren<GenericRewardItem>();

        if (RewardIcon)
        {
            // Cherry, dig and out_of_lives placements show one unit of a fixed type. Other
            // placements copy the type and amount of _gotReward, and the icon is left as it was
            // when _gotReward is null.
            RewardData rewardToDisplay = new RewardData();
            rewardToDisplay.Amount = 1;
            if (_adPlacement == AdSource.cherry_tree)
            {
                rewardToDisplay.Type = RewardType.cherry;
                RewardIcon.SetItem(rewardToDisplay);
            }
            else if (_adPlacement == AdSource.treasure_hunt_dig)
            {
                rewardToDisplay.Type = RewardType.treasure_hunt_dig;
                RewardIcon.SetItem(rewardToDisplay);
            }
            else if (_adPlacement == AdSource.out_of_lives)
            {
                rewardToDisplay.Type = RewardType.life;
                RewardIcon.SetItem(rewardToDisplay);
            }
            else
            {
                if (_gotReward != null && _gotReward != null)
                {
                    rewardToDisplay.Type = _gotReward.Type;
                    rewardToDisplay.Amount = _gotReward.Amount;
                    RewardIcon.SetItem(rewardToDisplay);
                }
            }
        }

        if (IconCherry)
        {
            IconCherry.SetActive(false);
        }
    }

    private void UpdateRewardDescriptionText()
    {
        // The level_start and map_offer placements blank and hide the description. Other
        // placements show it only when both description keys are set.
        if (_adPlacement == AdSource.level_start)
        {
            DescriptionText.text = string.Empty;
            DescriptionText.gameObject.SetActive(false);
        }
        else if (_adPlacement == AdSource.map_offer)
        {
            DescriptionText.text = string.Empty;
            DescriptionText.gameObject.SetActive(false);
        }
        else if (DescriptionText && !string.IsNullOrEmpty(DescriptionTextFirstShowLocKey) && !string.IsNullOrEmpty(DescriptionTextRewatchLocKey))
        {
            DescriptionText.text = LocalizationManager.GetTermTranslation(_isRewatch
                ? DescriptionTextRewatchLocKey
                : DescriptionTextFirstShowLocKey);
            if (string.IsNullOrEmpty(DescriptionText.text))
            {
                DescriptionText.text = DescriptionTextFirstShowLocKey;
            }
            DescriptionText.gameObject.SetActive(true);
        }
        DescriptionText.SetAllDirty();
    }

    void SetWatchAnotherRewardIcon(RewardData reward)
    {
        // When no button is assigned, this logs an error and returns, so the hide flag is not
        // applied either.
        if (WatchMoreButton == null)
        {
            Debug.LogError("Please assign WatchMoreButton button in editor: " + transform.name);
            return;
        }
        WatchMoreButton.SetIcon(reward);

        // The icon is set first and then cleared when the caller asked to hide it, so the rewatch
        // button ends up without a reward icon.
        if (_hideReWatchIcon)
            HideWatchMoreIcon();
    }

    public void HideWatchMoreIcon()
    {
        if (WatchMoreButton != null)
        {
            WatchMoreButton.SetIcon(null);
        }
    }

    public void OnWatchButtonClick()
    {
        Log.Message("RewardedVideoWatchDialog: OnWatchButtonClick");

        if (AdService.Instance != null)
        {
            AdSource adPlacement = _adPlacement;
            bool isAdAvailable = AdService.Instance.IsRewardedVideoAvailable(adPlacement);

            // When no ad is loaded, this shows the AdsUnavailable dialog and reports false, and
            // the prompt itself stays open.
            if (!isAdAvailable)
            {
                UIAssistant.Instance.ShowDialog("AdsUnavailable");
                TryCallOnComplete(false);
                return;
            }

            bool placementIsAvailable = AdService.Instance.CanWatchRewardedVideoForPlacement(adPlacement, _isRewatch);

            if (placementIsAvailable)
            {
                // The count is updated before the events are built, so they carry the new streak.
                // A first watch resets it to 0 and reports 1, and a second rewatch raises it to 2
                // and reports 3.
                if (_isRewatch)
                    _currentRewatchCount++;
                else
                    _currentRewatchCount = 0;

                AdSourceVortex sourceVortex = AdActionEventMonitor.MapGameAdSourceToVortex(adPlacement);
                // Both a Start event without a reward and a Collect event carrying _pendingReward
                // are registered before the ad plays, so they do not depend on how the ad ends.
                AdActionEventMonitor.AdActionEventArgs eventLocalStart = AdActionEventMonitor.AdActionEventArgs.Create(CharmKingEventMonitor.EventActionType.Start, sourceVortex, null, true, WaitForRewardGrant(), GetWatchStreakCountForAnalytics(), _eventData, _pendingReward);
                AdActionEventMonitor.AdActionEventArgs eventPlayerCollect = AdActionEventMonitor.AdActionEventArgs.Create(CharmKingEventMonitor.EventActionType.Collect, sourceVortex, _pendingReward, true, WaitForRewardGrant(), GetWatchStreakCountForAnalytics(), _eventData, _pendingReward);

                AnalyticsAssistant.Instance.RegisterEventMonitor<AdActionEventMonitor>(eventLocalStart);
                AnalyticsAssistant.Instance.RegisterEventMonitor<AdActionEventMonitor>(eventPlayerCollect);

                AdService.WatchVideo(adPlacement, OnVideoWatchFinished);
            }
            else
            {
                Debug.LogWarning("[AdService]  Can't watch video for placement: " + adPlacement);
                // When the placement refuses a watch, this is handled like a decline: the decline
                // analytics run, the dialog hides and false is reported.
                OnNoThanksButtonClick();
            }
        }
        else
        {
            Debug.LogError("AdService.Instance == null");
            TryCallOnComplete(false);
        }
    }

    [UsedImplicitly]
    public void OnNoThanksButtonClick()
    {
        Messenger.Broadcast("AdService.RewardedVideoDeclined");
        AdSource adPlacement = _adPlacement;

        // parse ad source
        AdSourceVortex sourceVortex = AdActionEventMonitor.MapGameAdSourceToVortex(adPlacement);
        // This is computed before HideDialog zeroes the rewatch count. The reported streak is one
        // higher than on the watch path, for example 4 instead of 3 after two rewatches.
        int streakCount = GetWatchStreakCountForAnalytics() + 1;
        
        AdActionEventMonitor.AdActionEventArgs eventGalileoMissHard = AdActionEventMonitor.AdActionEventArgs.Create(CharmKingEventMonitor.EventActionType.Start, sourceVortex, null, false, WaitForRewardGrant(), streakCount, _eventData, _pendingReward);

        AnalyticsAssistant.Instance.RegisterEventMonitor<AdActionEventMonitor>(eventGalileoMissHard);

        // HideDialog runs before the callback, so the count is already reset when the caller is
        // told false.
        HideDialog();
        TryCallOnComplete(false);
    }

    private void OnVideoWatchFinished()
    {
        // The coroutine hides this dialog and waits for the panel to become inactive. Coroutines
        // started on a deactivated object stop, so the routine runs on a singleton instead.
        MonoSingleton<CharmKing>.Instance.StartCoroutine(DoOnVideoWatchFinished());
    }

    /// <summary>
    /// The maximum number of seconds to wait for the next ad to load before the rewatch state is
    /// offered.
    /// </summary>
    private float waitTime = 1;
    /// <summary>
    /// Cached so each run reuses one 0.25-second wait object.
    /// </summary>
    private readonly WaitForSeconds _enableInputQuaterSecondWait = new WaitForSeconds(0.25f);
    private IEnumerator DoOnVideoWatchFinished()
    {
        // UI input stays disabled from here until 0.25 seconds after the result has been handled.
        ControlAssistant.main.DisableUIInput();
        // isEnabled decides the outcome. It is true only when the rewatch limit has not been
        // reached and the placement still allows a watch with the cooldown ignored; when true the
        // dialog moves to the rewatch state, and otherwise it closes.
        bool hitRewardLimit = AdService.Instance.HasHitRewatchLimit(_currentRewatchCount, _adPlacement);        
		bool canWatchVideoForPlacement = AdService.Instance.CanWatchRewardedVideoForPlacement(_adPlacement, exemptFromCooldown: true);
        bool isEnabled = !hitRewardLimit && (canWatchVideoForPlacement);

        if (isEnabled && _adPlacement == AdSource.cherry_tree)
        {
            AdService.Instance.RequestAdPreload(AdSource.cherry_tree);
        }

        var RewardedVideoWatchDialog = UIAssistant.Instance.GetDialogPanelWithName("RewardedVideo_Watch");
        UIAssistant.main.HideDialog("RewardedVideoWatchDialog", false, true);
        // Waits until no UI tween or animation is running and the panel named RewardedVideo_Watch,
        // if one was found, is no longer active.
        while (UIAssistant.IsAnyTweenOrAnimations() || 
               (RewardedVideoWatchDialog != null && RewardedVideoWatchDialog.gameObject.activeInHierarchy))
        {
            yield return null;
        }

        if (isEnabled)
        {
            // Waits one frame, then polls every frame for up to waitTime seconds, stopping early
            // once another ad is available. The flow continues either way.
            yield return null;

            float timeout = Time.time + waitTime;
            while (timeout > Time.time)
            {
                yield return null;

                if (AdService.Instance.IsRewardedVideoAvailable(_adPlacement))
                {
                    break;
                }
            }
        }

        Messenger.Broadcast("AdService.RewardedVideoWatched");
        // The reward is granted only after the dialog has closed and the optional wait has
        // finished, whichever path follows.
        GiveRewardToUser();

        if (isEnabled)
        {
            // Reports true and switches to the rewatch layout. The rewatch count is kept so that
            // the next watch increments it.
            TryCallOnComplete(isWatched: true);
            _isRewatch = true;
            SetButtonStates();
        }
        else
        {
            if (!_showClaimDialog)
                TryCallOnComplete(false);

            HideDialog();

            if (_showClaimDialog)
            {
                System.Action callback = () =>
                {
                    TryCallOnComplete(false);
                };
                
                // The progress bar stays visible only for level_start.
                bool hideProgressBar = (_adPlacement != AdSource.level_start);
                UIAssistant.main
                    .ShowDialog("RewardedVideoClaimDialog", _gotReward, callback, hideProgressBar);
            }
        }

        yield return _enableInputQuaterSecondWait;
        ControlAssistant.main.EnableUIInput();
    }

    /// <summary>
    /// Does nothing unless RewardAssistant exists. Cherry and out_of_lives placements grant through
    /// it, level_start grants _pendingReward or logs an error, dig advances the treasure hunt
    /// target by one when that event is found, and other placements grant nothing here.
    /// </summary>
    private void GiveRewardToUser()
    {
        if (MonoService<RewardAssistant>.Instance)
        {
            if (_adPlacement == AdSource.cherry_tree)
            {
                Messenger.Broadcast<int>("AdService.OnAdvCherryClaimed", 1);
                MonoService<RewardAssistant>.Instance.GrantReward(CherryTree.CherryTreeAdReward, true);
                Log.Message("AD VIDEO, REWARD = Cherry");
            }
            else if (_adPlacement == AdSource.treasure_hunt_dig)
            {
                TreasureHuntEvent treasureHuntEvent =
                    MonoService<ChallengeEventAssistant>.Instance.GetEvent(LimitedTimeEventAssistant.EventType.TreasureHunt) as TreasureHuntEvent;
                if (treasureHuntEvent != null)
                {
                    treasureHuntEvent.CollectTarget(1);
                }
                Log.Message("AD VIDEO, REWARD = TH Chest Dig");
            }
            else if (_adPlacement == AdSource.out_of_lives)
            {
                MonoService<RewardAssistant>.Instance.GrantReward(_pendingReward, true);
                Log.Message("AD VIDEO, REWARD = Free Life");
            }
            else if (_adPlacement == AdSource.level_start)
            {
                if (_pendingReward != null)
                {
                    MonoService<RewardAssistant>.Instance.GrantReward(_pendingReward, true);
                    Debug.LogFormat("[RV LevelReplay] [Ad Service] Granted levelReplayReward <color=green>reward: {0}</color>", _pendingReward);
                }
                else
                {
                    Debug.LogError("_pendingReward == null");
                }
            }
        }
    }

    private void HideDialog()
    {
        // The static streak is zeroed whenever the dialog closes through this method.
        _currentRewatchCount = 0;
        UIAssistant.main.HideDialog("RewardedVideoWatchDialog", false, true);
    }

    public static void Show(bool isRewatch, bool showClaimDialog, SharedCore.AdSource placement, System.Action<bool> onComplete = null, RewardData gotReward = null, RewardData pendingReward = null, LimitedTimeEventAssistant.EventBase eventData = null, bool HideReWatchIcon = false)
    {
        // The argument order must match the indices ShowScreen reads: rewatch flag, callback,
        // placement, claim flag, got reward, pending reward, event data, then hide flag.
        UIAssistant.Instance.ShowDialog("RewardedVideoWatchDialog", isRewatch, onComplete, placement, showClaimDialog, gotReward, pendingReward, eventData, HideReWatchIcon);

        Messenger.Broadcast(UpdateRewardedVideoWatchDialog);
    }

    public override void ShowScreen(params object[] input)
    {
        // A null array returns at once and leaves all of the previous state in place.
        if (input == null)
            return;

        // Only these fields are reset. _isRewatch, _onComplete, _adPlacement and _gotReward keep
        // their previous values when the array is too short to reach them.
        _pendingReward = null;
        _showClaimDialog = true;
        _eventData = null;
        _hideReWatchIcon = false;

        // The direct casts to bool and AdSource throw on a null or mismatched entry, whereas the
        // "as" casts give null. After a throw, the fields read so far stay set and the texts are
        // not refreshed.
        try
        {
            if (input.Length > 0)
            {
                _isRewatch = (bool) input[0];
            }

            if (input.Length > 1)
            {
                _onComplete = input[1] as System.Action<bool>;
            }

            if (input.Length > 2)
            {
                _adPlacement = (SharedCore.AdSource) input[2];
            }

            if (input.Length > 3)
            {
                _showClaimDialog = (bool) input[3];
            }
            if (input.Length > 4)
            {
                _gotReward = input[4] as RewardData;
            }
            if (input.Length > 5)
            {
                _pendingReward = input[5] as RewardData;
            }
            if (input.Length > 6)
            {
                _eventData = input[6] as LimitedTimeEventAssistant.EventBase;
            }

            if (input.Length > 7)
            {
                _hideReWatchIcon = (bool)input[7];
            }
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
            return;
        }

        // Starting a new first show restarts the streak, while a rewatch show keeps it.
        if (!_isRewatch)
        {
            _currentRewatchCount = 0;
        }

        SetLocalizeSourceText();
    }

    private void SetLocalizeSourceText()
    {
        Log.Message("RewardedVideoWatchDialog Source = " + _adPlacement.ToString());
        // The key fields are overwritten here, so a cherry_tree show uses whatever keys the
        // instance last held. In the default branch only the first-show keys change, and the
        // rewatch keys keep their old values.
        switch (_adPlacement)
        {
            case AdSource.treasure_hunt_dig:
                TitleTextFirstShowLocKey = TitleTextRewatchLocKey = "RV_TH_Title";
                DescriptionTextFirstShowLocKey = DescriptionTextRewatchLocKey = "RV_TH_Description";
                QuantityTextKey = null;
                break;
            case AdSource.out_of_lives:
                TitleTextFirstShowLocKey = TitleTextRewatchLocKey = "RV_OOL_Title";
                DescriptionTextFirstShowLocKey = DescriptionTextRewatchLocKey = "RV_OOL_Description";
                QuantityTextKey = null;
                break;
            case AdSource.cherry_tree:
                // Left as we found them here
                break;
            default:
                TitleTextFirstShowLocKey = "RV_PEF_Title";
                DescriptionTextFirstShowLocKey = "RV_PEF_Description";
                QuantityTextKey = null;
                break;
        }
        
        // The buttons are set before the texts and icons, and both depend on _isRewatch and
        // _adPlacement having been set.
        SetButtonStates();
        InjectTextAndIcons();
    }

    private void TryCallOnComplete(bool isWatched)
    {
        if (_onComplete != null) _onComplete(isWatched);
    }
}
