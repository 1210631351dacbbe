/*
 * Drives the map's rewarded-video offer button: it shows the gold or scroll variant, hides itself
 * when the offer can't run, and runs the watch, rewatch and claim flow. A click resets the streak
 * and calls WatchAd, which stores the first offered reward and plays the video through
 * ShowAdNoPopup. The ad service then calls OnVideoWatchFinished. Its coroutine either loops back
 * through TryCallOnComplete(true) and WatchAd(true) for another video, or opens the claim dialog,
 * whose callback is TryCallOnComplete(false). Coroutines run on CharmKing.Instance, so they keep
 * running while this button's GameObject is inactive.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SharedCore;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class MapOfferButton : MonoBehaviour
{
    private const string UpdateRewardedVideoWatchDialog = "RewardedVideoWatchDialog.UpdateRewardedVideoWatchDialog";

    /// <summary>
    /// Number of videos started in the current streak. OnClick zeroes it and each WatchAd that
    /// finds a reward raises it. It is sent to analytics, and one less than it is the rewatch count
    /// checked against the limit.
    /// </summary>
    private int watchStreakAd;
    /// <summary>
    /// Set when TryCallOnComplete(true) starts a further video, so DoOnVideoWatchFinished closes
    /// the watch dialog first. It is cleared on exit and on a fresh click.
    /// </summary>
    private bool _isRewatch;
    public GameObject MyGoldButton;
    public GameObject MyScrollButton;
    public GameObject MyChildButton;


    /// <summary>
    /// Reward picked by the latest WatchAd; GiveRewardToUser grants it and the claim dialog shows
    /// it.
    /// </summary>
    private RewardData _gotReward;
    /// <summary>
    /// When false, the reward is granted at once with no claim dialog, once no further video may be
    /// watched.
    /// </summary>
    public bool _showClaimDialog = true;
    private SharedCore.AdSource _adPlacement = SharedCore.AdSource.map_offer;
    /// <summary>
    /// Seconds DoOnVideoWatchFinished polls for the next video to load before offering it anyway.
    /// </summary>
    private float waitTime = 1f;

    /// <summary>
    /// Cached and reused so each half-second wait doesn't allocate a new yield object.
    /// </summary>
    private readonly WaitForSeconds _enableInputHalfSecondWait = new WaitForSeconds(0.5f);

    //===================================================================
    // MiniHud Button Methods
    //===================================================================
    public void UpdateVisibilityForMapOfferButton()
    {
        // The config is read first so the reward list and unlock level below reflect it.
        SharedCore.AdService.Instance.ReadConfigInfo();
        List<List<RewardData>> rewards = MonoSingleton<SharedCore.AdService>.main.GetMapOfferRewards();
        if (rewards != null && rewards.Any())
        {
            // The first reward of the first group decides the variant: scrolls show the scroll
            // button, and any other type shows the gold one.
            bool isGold = true;
            if (rewards[0][0].Type == RewardType.scrolls)
            {
                isGold = false;
            }

            if (MyGoldButton)
            {
                MyGoldButton.SetActive(isGold);
            }

            if (MyScrollButton)
            {
                MyScrollButton.SetActive(!isGold);
            }
        }

        // Any one failing check hides the button. The checks don't stop early, so each failing
        // reason is logged.
        bool ShowMe = true;
        if (rewards == null || !rewards.Any())
        {
            ShowMe = false;
        }

        if (!AdService.Instance.IsFeatureEnabled())
        {
            ShowMe = false;
            Log.Message("MapOffer button, CheckShowMe() IsFeatureEnabled = FALSE");
        }

        bool ignoreMaxNumberOfWatches = false;
        if (AdService.Instance && !AdService.Instance.CanWatchRewardedVideoForPlacement(AdSource.map_offer, ignoreMaxNumberOfWatches))
        {
            Log.Message("MapOffer button, CheckShowMe() CanWatchRewardedVideoForPlacement = FALSE");
            ShowMe = false;
        }

        if (ApiManager.Instance.CurrentLevel < SharedCore.AdService.Instance.MapOfferUnlockLevel)
        {
            ShowMe = false;
            Log.Message("MapOffer button, CheckShowMe() CurrentLevel < levelUnlock = FALSE");
        }

        // Visibility is applied only when MyChildButton is assigned; otherwise the button stays as
        // it is.
        if (MyChildButton)
        {
            MyChildButton.SetActive(ShowMe);
            if (!ShowMe)
            {
                // Hiding the button also re-enables UI input after half a second, so input
                // disabled by an ad flow isn't left locked.
                if (CharmKing.HasInstance())
                {
                    CharmKing.Instance.StartCoroutine(WaitEnableUiButtons());
                }
            }

            gameObject.SetActive(ShowMe);
        }
    }

    /// <summary>
    /// Clickable only when map input isn't locked, nothing is loading, no UI animation runs and the
    /// back timeout has run out.
    /// </summary>
    public bool IsClickable()
    {
        return !ControlAssistant.IsMapButtonInputLocked && !CharmKing.main.isLoading() &&
               UIAssistant.animationCount == 0 && ControlAssistant.BackTimeOut <= 0;
    }

    // ReSharper disable once UnusedMember.Global 
    public void OnClick()
    {
        if (!IsClickable())
        {
            Log.Message("[MapOfferButton] Button is not clickable");
            return;
        }

        // A new click starts a fresh streak: the extra-watch limit, the streak count and the
        // rewatch flag are all reset before the first video.
        bool ignoreMaxNumberOfWatches = false;
        if (AdAvailable() &&
            AdService.Instance.CanWatchRewardedVideoForPlacement(AdSource.map_offer, ignoreMaxNumberOfWatches))
        {
            SharedCore.AdService.Instance.ResetAnotherWatchLimit();
            watchStreakAd = 0;
            _isRewatch = false;
            WatchAd();
        }
        else
        {
            Log.Message("MapOffer, Unable to Show rewarded video");
            UIAssistant.Instance.ShowDialog("AdsUnavailable");
        }
    }

    public bool AdAvailable()
    {
        if (!AdService.Instance)
        {
            return false;
        }

        return AdService.Instance.IsRewardedVideoAvailable(AdSource.map_offer);
    }

    public void WatchAd(bool WatchAnother = false)
    {
        // A follow-up video (WatchAnother) ignores the normal watch cap so it isn't blocked by it.
        bool ignoreMaxNumberOfWatches = false;
        if (WatchAnother)
        {
            ignoreMaxNumberOfWatches = true;
        }

        if (!AdAvailable() ||
            !SharedCore.AdService.Instance.CanWatchRewardedVideoForPlacement(AdSource.map_offer, ignoreMaxNumberOfWatches))
        {
            UIAssistant.Instance.ShowDialog("AdsUnavailable");
            return;
        }

        // When the offer list is null or empty, nothing plays and no dialog is shown.
        RewardData reward_ = new RewardData();
        List<List<RewardData>> rewards = AdService.Instance.GetMapOfferRewards();
        if (rewards != null && rewards.Any())
        {
            reward_ = rewards[0][0];
            _gotReward = reward_;
            // A separate copy of the type and amount goes to the watch dialog as its second reward
            // argument.
            RewardData ScrollsReward = new RewardData();
            ScrollsReward.Type = _gotReward.Type;
            ScrollsReward.Amount = _gotReward.Amount;
            // These flags mark the service as inside a rewarded-video flow and awaiting its
            // callback. TryCallOnComplete and WaitEnableUiButtons clear them.
            AdService.inRVflow = true;
            AdService.IsWaitingForCallback = true;
            watchStreakAd += 1;
            // A follow-up video is offered through the watch dialog, with TryCallOnComplete as its
            // callback; the first video plays directly.
            if (WatchAnother)
            {
                RewardedVideoWatchDialog.Show(true, true, AdSource.map_offer, TryCallOnComplete, reward_, ScrollsReward, null,
                    true);
            }
            else
            {
                ShowAdNoPopup(reward_);
            }
        }
    }

    public void ShowAdNoPopup(RewardData reward)
    {
        //Analytics
        var adSourceVortex = AdActionEventMonitor.MapGameAdSourceToVortex(_adPlacement);
        // Two monitors, Start and Collect, are registered before the video starts, both carrying
        // the same reward and streak count.
        AdActionEventMonitor.AdActionEventArgs openEventArgs = AdActionEventMonitor.AdActionEventArgs.Create(
            CharmKingEventMonitor.EventActionType.Start,
            adSourceVortex,
            null,
            true,
            true,
            watchStreakAd,
            null,
            reward);
        AdActionEventMonitor.AdActionEventArgs collectEventArgs = AdActionEventMonitor.AdActionEventArgs.Create(
            CharmKingEventMonitor.EventActionType.Collect,
            adSourceVortex,
            reward,
            true,
            true,
            watchStreakAd,
            null,
            reward);
        MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<AdActionEventMonitor>(openEventArgs);
        MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<AdActionEventMonitor>(collectEventArgs);
        // OnVideoWatchFinished is the only continuation from here; the reward is granted later in
        // the flow.
        AdService.WatchVideo(_adPlacement, OnVideoWatchFinished);
    }

    public void TryCallOnComplete(bool watchMore = false)
    {
        if (watchMore) // true = accept watch more reward
        {
            // Grants this video's reward. Then, while watch_another_left is above zero, it spends
            // one and starts another video through the watch dialog.
            SharedCore.AdService.IsWaitingForCallback = false;
            GiveRewardToUser();
            Messenger.Broadcast("AdService.RewardedVideoWatched");
            Log.Message("MapOffer, Ad Watch Success, maybe more, watch_another_left=" +
                        SharedCore.AdService.Instance.watch_another_left);
            if (SharedCore.AdService.Instance.watch_another_left > 0)
            {
                SharedCore.AdService.Instance.watch_another_left--;
                _isRewatch = true;
                WatchAd(true);
            }
        }
        else
        {
            // Exit path. The reward is granted only when the current dialog is a claim dialog, so
            // leaving the watch dialog grants nothing more.
            string CurrentDialogName = "";
            if (UIAssistant.Instance.CurrentDialog != null)
            {
                CurrentDialogName = UIAssistant.Instance.CurrentDialog.Name;
            }

            if (CurrentDialogName.Contains("RewardedVideoClaim"))
            {
                GiveRewardToUser();
                Messenger.Broadcast("AdService.RewardedVideoWatched");
            }

            Log.Message("MapOffer, Ad Watch Exit");
            _isRewatch = false;
            // After exit the button re-checks its visibility, and input returns after half a
            // second.
            Messenger.Broadcast("UpdateVisibilityForMapOfferButton");
            CharmKing.Instance.StartCoroutine(WaitEnableUiButtons());
            AdService.inRVflow = false;
        }
    }

    private IEnumerator WaitEnableUiButtons()
    {
        yield return _enableInputHalfSecondWait;
        ControlAssistant.main.EnableUIInput();
        AdService.watchingAdNow = false;
        AdService.inRVflow = false;
    }

    private void OnVideoWatchFinished()
    {
        CharmKing.Instance.StartCoroutine(DoOnVideoWatchFinished());
    }

    private IEnumerator DoOnVideoWatchFinished()
    {
        ControlAssistant.main.DisableUIInput();
        // Example: on the first video watchStreakAd is 1, so the rewatch count checked is 0; after
        // one rewatch it is 1.
        int _currentRewatchCount = watchStreakAd - 1;
        bool hitRewardLimit = AdService.Instance.HasHitRewatchLimit(_currentRewatchCount, _adPlacement);
        bool canWatchVideoForPlacement = AdService.Instance.CanWatchRewardedVideoForPlacement(_adPlacement, true);
        // Another video is offered only when the rewatch limit isn't hit and the placement still
        // allows a watch with the cap ignored. In that case the next ad is preloaded.
        bool isEnabled = !hitRewardLimit && canWatchVideoForPlacement;

        if (isEnabled)
        {
            AdService.Instance.RequestAdPreload(AdSource.map_offer);
        }

        if (_isRewatch)
        {
            DialogPanel rewardPanel =
                UIAssistant.Instance.GetDialogPanelWithName("RewardedVideo_Watch");
            UIAssistant.main.HideDialog(nameof(RewardedVideoWatchDialog), false, true);
            // For a rewatch, the watch dialog is closed first. The loop then waits until every
            // tween and animation has ended and the panel is inactive, so the next step doesn't
            // overlap it.
            while (UIAssistant.IsAnyTweenOrAnimations() ||
                   rewardPanel != null && rewardPanel.gameObject.activeInHierarchy)
            {
                yield return null;
            }
        }

        if (isEnabled)
        {
            yield return null;

            // Polls each frame for up to waitTime seconds (1 by default) and stops early once the
            // next video is loaded. The offer is made either way.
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

        if (isEnabled)
        {
            TryCallOnComplete(true); // Call Again with watch more = true
        }
        else
        {
            // No further video is possible. The reward is either granted now with an exit, or left
            // to the claim dialog, whose callback exits and grants.
            if (!_showClaimDialog)
            {
                GiveRewardToUser();
                Messenger.Broadcast("AdService.RewardedVideoWatched");
                TryCallOnComplete();
            }

            if (_isRewatch)
            {
                HideDialog();
            }

            if (_showClaimDialog)
            {
                AdService.IsWaitingForCallback = true;
                System.Action onComplete = () => { TryCallOnComplete(false); }; //For Claim
                // _adPlacement is never reassigned here, so hasExtraRepeat is true.
                bool hasExtraRepeat = _adPlacement != AdSource.level_start;
                UIAssistant.main.ShowDialog(nameof(RewardedVideoClaimDialog), _gotReward, onComplete, hasExtraRepeat);
            }
        }

        // Runs after every branch: input returns after half a second and the button refreshes its
        // visibility.
        yield return _enableInputHalfSecondWait;
        ControlAssistant.main.EnableUIInput();
        SharedCore.Messenger.Broadcast("UpdateVisibilityForMapOfferButton");
    }

    private void GiveRewardToUser()
    {
        // Nothing is granted when no RewardAssistant exists. The tales broadcast follows only a
        // grant, and only when a MainMenuTaleButton exists.
        if (MonoService<RewardAssistant>.Instance)
        {
            Debug.LogFormat("Granting Reward: " + _gotReward);
            MonoService<RewardAssistant>.Instance.GrantReward(_gotReward, true);

            if (MainMenuTaleButton.Instance)
            {
                SharedCore.Messenger.Broadcast("TalesManager.OnTalesDataAdded");
            }
        }
    }

    private void HideDialog()
    {
        UIAssistant.main.HideDialog(nameof(RewardedVideoWatchDialog), false, true);
    }
}
