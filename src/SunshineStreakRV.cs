/*
 * Drives the rewarded-video button of the Sunshine Streak window. Setup reads the first active
 * SunshineStreak event and shows either the video button or the start button. A press runs a
 * backend reachability check before asking the ad service for a video. A finished video passes the
 * event a streak delta toward 1, replays the window animation and brings back the start button.
 * Analytics Start and Collect monitors are registered before the video plays, and only a Start
 * monitor when the window is left unwatched. Failures show a dialog and report false through the
 * optional completion callback.
 */
using UnityEngine;
using System.Collections;
using SharedCore;
public class SunshineStreakRV : MonoBehaviour
{

    public GameObject StartGObutton;
    public GameObject StartRVbutton;

    [HideInInspector]
    public SunshineWindow sunny;

    [HideInInspector]
    public Animator sunnyAnim;

    /// <summary>
    /// Set only once OnSetupStreakRV finds an active event; WatchRV and OnRVButtonPressed refuse to
    /// proceed while it is false.
    /// </summary>
    bool setup = false;
    /// <summary>
    /// True while the video button is offered; it gates the not-watched analytics and is cleared
    /// after a watched video.
    /// </summary>
    bool RVbuttonON;
    /// <summary>
    /// Optional listener told whether a video was watched; TryCallOnComplete skips it when null.
    /// </summary>
    System.Action<bool> _onComplete;
    /// <summary>
    /// Passed as the surfacing point in every ad analytics event built here.
    /// </summary>
    public int SS_RV_rewardSource = 1;

    public void OnSetupStreakRV(SunshineWindow sun, Animator sunAnim)
    {
        sunny = sun;
        sunnyAnim = sunAnim;

        var sunshineEvent = MonoService<LimitedTimeEventAssistant>.Instance.GetFirstActiveEvent(LimitedTimeEventAssistant.EventType.SunshineStreak) as SunshineStreakEvent;
        // Without an active event the method leaves setup false and the buttons untouched.
        if (sunshineEvent == null)
        {
            return;
        }

        // From here setup is true; the video button is offered only when the event reports the RV
        // ready and an AdService singleton exists.
        setup = true;

        // handle first open of window
        RVbuttonON = sunshineEvent.CheckRVreadyShow() && MonoSingleton<SharedCore.AdService>.Instance != null;

        // The two buttons are mutually exclusive; if either reference is missing, neither is
        // toggled.
        if (StartRVbutton != null && StartGObutton != null)
        {
            StartRVbutton.SetActive(RVbuttonON);
            StartGObutton.SetActive(!RVbuttonON);
        }
    }


    private void TryCallOnComplete(bool isWatched)
    {
        if (_onComplete != null)
        {
            _onComplete.Invoke(isWatched);
        }
    }


   void OnVideoWatchFinished()
    {
        // The coroutine runs on the CharmKing singleton, so it follows that object's lifetime
        // rather than this component's.
        MonoSingleton<CharmKing>.Instance.StartCoroutine(DoOnVideoWatchFinished());
    }

    IEnumerator DoOnVideoWatchFinished()
    {
        bool isWatched = true;
        // The completion callback fires first, with true, before the reward is applied.
        TryCallOnComplete(isWatched);

        if (StartRVbutton != null)
        {
            RVbuttonON = false;
            StartRVbutton.SetActive(false);
        }

        // UI input stays disabled until the reward animation finishes; every branch below reaches
        // EnableUIInput, including the one with no active event.
        ControlAssistant.main.DisableUIInput();
        yield return new WaitForSeconds(0.1f);

        Log.Message("DoOnVideoWatchFinished: WATCHED OK! granting reward (bump up streak level), flow ="+SunshineStreakEvent.flowID.ToString());

        var sunshineEvent = MonoService<LimitedTimeEventAssistant>.Instance.GetFirstActiveEvent(LimitedTimeEventAssistant.EventType.SunshineStreak) as SunshineStreakEvent;
        if (sunshineEvent != null)
        {
            var setToStreak = 1;
            RewardData _pendingReward = sunshineEvent.GetSSRVreward();
            // add is the delta that would take CurrentStreak to setToStreak, e.g. a streak of 3
            // gives 1 - 3 = -2, which CollectTargetMap receives.
            var add = setToStreak - sunshineEvent.CurrentStreak;
            sunshineEvent.CollectTargetMap(add);

            // The animations are rebuilt from the updated streak and given 2.75 seconds before the
            // start button reappears.
            sunny.InitAnims(sunshineEvent.CurrentStreak);
            yield return new WaitForSeconds(2.75f);

            if (StartGObutton != null)
            {
                StartGObutton.SetActive(true);
            }
            sunshineEvent.CacheAdDelay();
        }
        Messenger.Broadcast("LevelButtonIndicator.Update");

        ControlAssistant.main.EnableUIInput();

        yield return null;
    }

    public void OnExitButtonPressed()
    {
        // Analytics for an unwatched video are only sent while the video button was offered.
        if(RVbuttonON) OnVideoNotWatched();  // skip tracking if not Rv avail, they have TON button

    }

    public void OnRVButtonPressed()
    {
        

        Log.Message("Rewarded Video Button Pressed!");
        AudioAssistant.Shot("UIButton");


        // Presses before a successful setup only log an error.
        if (setup)
        {
            Log.Message("Showing Rewarded Video.....");
            WatchRV();
        }
        else
        {
            Log.Error("OnRVButtonPressed but not setup yet.....");

        }
    }


    void OnNoInternet()
    {
        StandardDialog.Show(CkLocalizationManager.OopsTerm, CkLocalizationManager.InternetConnectionErrorTerm, true, "OK");
        TryCallOnComplete(false);
    }

    void OnNoAds()
    {
        UIAssistant.Instance.ShowDialog("AdsUnavailable");
        TryCallOnComplete(false);
    }

    public void WatchRV() 
    {
        // Without setup, the ads-unavailable dialog is shown and the completion callback gets
        // false.
        if(!setup)
        {
            Debug.LogError("Trying to start/show SS RV when not setup yet."); OnNoAds(); return; 
        }

        if (UIAssistant.Instance != null)
        {
            // DoWatchRV runs only on the reachability success path; the no-internet path shows a
            // connection error instead.
            UIAssistant.Instance.DoBackendReachabilityPagesFlow((System.DateTime? serverTime) => { DoWatchRV(serverTime.Value); }, OnNoInternet);
        }
    }

    public void OnVideoNotWatched()
    {
        // Each guard here and below returns silently, so no event is sent without the button, the
        // event service, an active event or an analytics instance.
        if (!RVbuttonON || MonoService<LimitedTimeEventAssistant>.Instance == null)
        {
            return;
        }

        var surfacingPoint = SS_RV_rewardSource;
        Log.Message("SS_RV ANALYTICS OnVideoNotWatched(), flow ="+ SunshineStreakEvent.flowID.ToString()+" surfacingPoint=" + surfacingPoint.ToString());

        // build out args
        var sunshineEvent = MonoService<LimitedTimeEventAssistant>.Instance.GetFirstActiveEvent(LimitedTimeEventAssistant.EventType.SunshineStreak) as SunshineStreakEvent;
        if (sunshineEvent == null)
        {
            return;
        }

        if (!MonoService<AnalyticsAssistant>.HasInstance())
        {
            return;
        }

        var placementID = sunshineEvent.GetSSRVplacement();

        var adSourceVortex = AdActionEventMonitor.MapGameAdSourceToVortex(placementID);
        LimitedTimeEventAssistant.EventBase _ssEventData = null;

        // When the event gives no reward, a streak_tier reward of amount 1 is built so the
        // analytics arguments still carry one; DoWatchRV uses the same fallback.
        var gemAwardCount = 1;
        var sunshineReward = sunshineEvent.GetSSRVreward();
        if (sunshineReward == null)
        {
            Log.Warning("sunshineEvent.GetSSRVreward returned nul reward, using fallback to tier 1");
            sunshineReward = new RewardData();
            sunshineReward.Amount = gemAwardCount;
            sunshineReward.Type = RewardType.streak_tier;
        }
        // Only a Start monitor is registered here; compared with DoWatchRV, the fourth argument is
        // false instead of true.
        var analyticStartArgs = AdActionEventMonitor.AdActionEventArgs.Create(CharmKingEventMonitor.EventActionType.Start, adSourceVortex, null, false, false, gemAwardCount, _ssEventData, sunshineReward, surfacingPoint);
        
        if (MonoService<AnalyticsAssistant>.Instance)
        {
            MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<AdActionEventMonitor>(analyticStartArgs);
        }
    }
    /// <summary>
    /// Checks in order that an AdService exists, that a video is available for the event's
    /// placement, and that the placement can be watched now; a failed check shows the
    /// ads-unavailable dialog and reports false.
    /// </summary>
    public void DoWatchRV(System.DateTime serverTime)
    {
        var sunshineEvent = MonoService<LimitedTimeEventAssistant>.Instance.GetFirstActiveEvent(LimitedTimeEventAssistant.EventType.SunshineStreak) as SunshineStreakEvent;
        var placementID = sunshineEvent.GetSSRVplacement();

        Log.Message("RewardedVideoWatchDialog: OnWatchButtonClick");

        if (MonoSingleton<SharedCore.AdService>.Instance != null)
        {
            bool isRewardedVideoInMenuAvailable = MonoSingleton<SharedCore.AdService>.Instance.IsRewardedVideoAvailable(placementID);
            if (!isRewardedVideoInMenuAvailable)
            {
                UIAssistant.Instance.ShowDialog("AdsUnavailable");
                TryCallOnComplete(false);

                return;
            }

            // The ad service records the watch timestamp when the reward is claimed.
            bool canWatch = MonoSingleton<SharedCore.AdService>.Instance.CanWatchRewardedVideoForPlacement(placementID);
            if (canWatch)
            {
                {
                    var gemAwardCount = 1;
                    var sunshineReward = sunshineEvent.GetSSRVreward();
                    if (sunshineReward == null)
                    {
                        Log.Warning("sunshineEvent.GetSSRVreward returned nul reward, using fallback to tier 1");
                        sunshineReward = new RewardData();
                        sunshineReward.Amount = gemAwardCount;
                        sunshineReward.Type = RewardType.streak_tier;
                    }

                    // build out args
                    var adSourceVortex = AdActionEventMonitor.MapGameAdSourceToVortex(placementID);
                
                    LimitedTimeEventAssistant.EventBase _ssEventData = null;

                    var surfacingPoint = SS_RV_rewardSource;
                    Log.Message("SS_RV ANALYTICS setup callbacks for Ad watch start and collect, flow =" + SunshineStreakEvent.flowID.ToString()+" surfacingPoint="+ surfacingPoint.ToString());

                    // The Collect arguments differ from the Start ones only in the action type and
                    // in passing the reward as the third argument.
                    var analyticStartArgs = AdActionEventMonitor.AdActionEventArgs.Create(CharmKingEventMonitor.EventActionType.Start, adSourceVortex, null, true, false, gemAwardCount, _ssEventData, sunshineReward, surfacingPoint);
                    var analyticCollectArgs = AdActionEventMonitor.AdActionEventArgs.Create(CharmKingEventMonitor.EventActionType.Collect, adSourceVortex, sunshineReward, true, false, gemAwardCount, _ssEventData, sunshineReward, surfacingPoint);
                    
                    // Both monitors are registered before WatchVideo is called.
                    MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<AdActionEventMonitor>(analyticStartArgs);
                    MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<AdActionEventMonitor>(analyticCollectArgs);
                }

                // logic spin off to ad service
                SharedCore.AdService.WatchVideo(placementID, OnVideoWatchFinished);
            }
            else
            {
                Debug.LogWarning("[AdService]  Can't watch video for placement: " + placementID);
                UIAssistant.Instance.ShowDialog("AdsUnavailable");
                TryCallOnComplete(false);
            }
        }
        else
        {
            Debug.LogError("AdService.Instance == null");
            UIAssistant.Instance.ShowDialog("AdsUnavailable");
            TryCallOnComplete(false);
        }
    }


}
