/*
 * Shows rewarded-video ads from IronSource and the Facebook Audience Network, and keeps the
 * per-placement caps that decide whether an ad may be offered. Once ApiManager is initialised, it
 * starts IronSource, reads the network priority list and Facebook placement IDs from config, and
 * wraps each Facebook placement so its callbacks reach the same handlers as the IronSource events.
 * WatchVideo picks the first enabled network with a ready ad, saves the placement name in
 * PlayerPrefs and shows the ad. The rewarded event then counts the view against that placement's
 * cap, and the closed event pays the callbacks queued in OnRewardUser.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using SyleRex.TG;
using System.Linq;
using SharedCore;
using Newtonsoft.Json.Linq;

namespace SharedCore
{
    [Prefab("AdService")]
    public class AdService : MonoSingleton<AdService>
    {
        /// <summary>
        /// Messenger event names that the ad callbacks broadcast. Other code listens for these
        /// strings, so changing a value breaks every listener that uses the literal rather than the
        /// constant.
        /// </summary>
        public const string RewardedVideoAdOpenedEventMessage = "[AdService] RewardedVideoAdOpenedEvent";
        public const string RewardedVideoAdClosedEventMessage = "[AdService] RewardedVideoAdClosedEvent";
        public const string RewardedVideoAvailabilityChangedEventMessage = "[AdService] RewardedVideoAvailabilityChangedEvent";
        public const string RewardedVideoAdStartedEventMessage = "[AdService] RewardedVideoAdStartedEvent";
        public const string RewardedVideoAdEndedEventMessage = "[AdService] RewardedVideoAdEndedEvent";
        public const string RewardedVideoAdRewardedEventMessage = "[AdService] RewardedVideoAdRewardedEvent";
        public const string RewardedVideoAdRewardedForPlacementEventMessage = "[AdService] RewardedVideoAdRewardedForPlacementEvent";
        public const string RewardedVideoAdShowFailedEventMessage = "[AdService] RewardedVideoAdShowFailedEvent";

        /// <summary>
        /// AdAvailableMessage is broadcast by WatchVideo with a bool: true just before an ad is
        /// shown, false when no network has one ready.
        /// </summary>
        public const string AdAvailableMessage = "AdAvailableMessage";
        public const string OnTryShowPopupWatchRewardVideo = "OnTryShowPopupWatchRewardVideo";

        public const string OnAdvCherryClaimed = "AdService.OnAdvCherryClaimed";
        public const string OnAdvRewardClaimed = "AdService.OnAdvRewardClaimed";
        public const string OnRewardedVideoWatched = "AdService.RewardedVideoWatched";
        public const string OnRewardedVideoDeclined = "AdService.RewardedVideoDeclined";

        /// <summary>
        /// Config path pieces. They are joined with dots to form keys such as
        /// features.rewarded_video.placements.&lt;placement&gt;.cooldown_minutes or
        /// features.rewarded_video.ad_networks.facebook.placements.
        /// </summary>
        private const string configRootPath = "features.rewarded_video";
        private const string configRootPathPlacements = "features.rewarded_video.placements";
        private const string configUnpaidDaysThreshold = ".non_payer_days_played";
        private const string pendingAdPlacementContextKey = "pendingAdPlacementContext";
        private const string configWatchAnotherLimitPath = ".watch_another_limit";
        private const string configAdNetworkKey = "ad_networks";
        private const string configFacebookKey = "facebook";
        private const string configIronSourceKey = "ironsource";
        private const string configNetworkTimeout = "timeout";
        private const string configNetworkPlacementKey = "placements";

        /// <summary>
        /// The numeric values follow the priority comment. NONE is what GetAvailableNetwork returns
        /// when no enabled network has an ad ready, and ShowRewardedVideo only logs for it.
        /// </summary>
        public enum AdNetworkType
        {
            // order by priority
            IRONSOURCE = 1,
            FACEBOOK = 2,
            NONE = 3
        }

        public enum AdType
        {
            // order by priority
            VideoAd = 1,
            RewardedVideo = 2,
            Interstitial = 3,
        }

        /// <summary>
        /// Set by ShowRewardedVideo after every show attempt, including attempts with NONE. It
        /// therefore records the network most recently chosen, whether or not an ad actually
        /// appeared.
        /// </summary>
        public AdNetworkType LastAdNetworkShown { get; private set; }

        /// <summary>
        /// IronSource app keys for each environment, set in the inspector. Initialize passes only
        /// the two production fields to IronSource.Agent.init, choosing by runtime platform.
        /// </summary>
        [Header("Application keys")]
        [Header("Develop")]
        public string DevelopKeyAndroid = "YOUR_IRONSOURCE_ANDROID_APP_KEY";
        public string DevelopKeyIOS = "YOUR_IRONSOURCE_IOS_APP_KEY";

        [Space(10)]
        [Header("Staging")]
        public string StagingKeyAndroid = "YOUR_IRONSOURCE_ANDROID_APP_KEY";
        public string StagingKeyIOS = "YOUR_IRONSOURCE_IOS_APP_KEY";

        [Space(10)]
        [Header("Production")]
        public string ProductionKeyAndroid = "YOUR_IRONSOURCE_ANDROID_APP_KEY";
        public string ProductioKeyIOS = "YOUR_IRONSOURCE_IOS_APP_KEY";

        /// <summary>
        /// Placements with an open wait-time measurement. The set allows at most one measurement
        /// per placement between StartAdWaitTime and EndAdWaitTime.
        /// </summary>
        private HashSet<AdSource> loadMonitors = new HashSet<AdSource>();
        /// <summary>
        /// Network entries from config. InitAdNetworkProperties rebuilds this list and sorts it by
        /// Priority, and GetAvailableNetwork walks it in that order.
        /// </summary>
        private List<AdNetworkMetadata> adNetworkPriorities = new List<AdNetworkMetadata>();
        /// <summary>
        /// Facebook ad wrappers keyed by the AdSource name as a string. The field stays null until
        /// InitFacebookPlacements finds at least one placement, so every reader checks it for null
        /// first.
        /// </summary>
        private NiceDictionary<string, FacebookRewardedVideoAdWrapper> facebookRewardedVideoAds;

        /// <summary>
        /// Prefab-defined Facebook placements for each platform. They are used when config has
        /// none, and they fill in any source that config leaves out.
        /// </summary>
        public AdSourcePlacementAssociation[] FacebookPlacementKeysAndroid;
        public AdSourcePlacementAssociation[] FacebookPlacementKeysIos;

        protected override void Awake()
        {
            // Initialisation is deferred: WaitTgInit polls each frame until ApiManager.IsInit is
            // true, because Initialize and the config reads depend on ApiManager and its config.
            Log.Message($"AWAKE FROM THE DEEP!  {GetType()}  {name}");
            base.Awake();
            StartCoroutine(WaitTgInit());
        }

        private void OnEnable()
        {
            // Every listener added here has a matching RemoveListener in OnDisable. Both config
            // events rebuild network settings and also refresh the map offer button.
            Messenger.AddListener("ApiManager.OnConfigUpdated", OnConfigUpdated);
            Messenger.AddListener("ApiManager.OnConfigMutationsUpdated", OnConfigUpdated);

            Messenger.AddListener(SessionAssistantEvents.OnGoToMainMap, OnReturnToMap);

            #region Map offer button
            // Config changes, the map UI becoming enabled, an explicit request and the docked-icon
            // refresh request each recompute whether the map offer button should be shown.
            Messenger.AddListener("ApiManager.OnConfigUpdated", UpdateVisibilityForMapOfferButton);
            Messenger.AddListener("ApiManager.OnConfigMutationsUpdated", UpdateVisibilityForMapOfferButton);
            
            Messenger.AddListener("MapUI.MapUiEnabledEvent", UpdateVisibilityForMapOfferButton);
            Messenger.AddListener(OnUpdateVisibilityForMapOfferButton, UpdateVisibilityForMapOfferButton);

            Messenger.AddListener("MessengerEvents.DockedEventIconsOnRequestForDockedEventIcons", UpdateVisibilityForMapOfferButton);
            #endregion
        }

        private void OnDisable()
        {
            Messenger.RemoveListener("ApiManager.OnConfigUpdated", OnConfigUpdated);
            Messenger.RemoveListener("ApiManager.OnConfigMutationsUpdated", OnConfigUpdated);
            Messenger.RemoveListener(SessionAssistantEvents.OnGoToMainMap, OnReturnToMap);

            #region Map offer button
            Messenger.RemoveListener("ApiManager.OnConfigUpdated", UpdateVisibilityForMapOfferButton);
            Messenger.RemoveListener("ApiManager.OnConfigMutationsUpdated", UpdateVisibilityForMapOfferButton);
            Messenger.RemoveListener("MapUI.MapUiEnabledEvent", UpdateVisibilityForMapOfferButton);
            Messenger.RemoveListener(OnUpdateVisibilityForMapOfferButton, UpdateVisibilityForMapOfferButton);
            Messenger.RemoveListener("MessengerEvents.DockedEventIconsOnRequestForDockedEventIcons", UpdateVisibilityForMapOfferButton);
            #endregion
        }

        void OnConfigUpdated()
        {
            InitAdNetworkProperties();
        }

        /// <summary>
        /// Returning to the main map is when daily state is refreshed. Facebook retry counters go
        /// back to zero, so a failed placement may try loading again, and view caps are cleared if
        /// the calendar day has changed.
        /// </summary>
        void OnReturnToMap()
        {
            ResetFbLoadAttemptsCount();
            ResetDailyCaps();
        }

        private void Initialize()
        {
            // Daily caps are reset before any ad can be shown. This relies on ApiManager.IsInit,
            // which WaitTgInit has already confirmed.
            ResetDailyCaps();

            IronSource.Agent.reportAppStarted();
            string iosAdvertiserKey = IronSource.Agent.getAdvertiserId();
            PrintLogs("[AdService] IronSource.Agent.getAdvertiserId : " + iosAdvertiserKey + "  vs our Advertiser ID : " + SyleRex.TG.TGApi.DeviceId);
            PrintLogs("[AdService] IronSource unity version" + IronSource.unityVersion());

            //Add AdInfo Rewarded Video Events
            IronSourceEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
            IronSourceEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
            IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += RewardedVideoAvailabilityChangedEvent;
            IronSourceEvents.onRewardedVideoAdStartedEvent += RewardedVideoAdStartedEvent;
            IronSourceEvents.onRewardedVideoAdEndedEvent += RewardedVideoAdEndedEvent;
            IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
            IronSourceEvents.onRewardedVideoAdShowFailedEvent += RewardedVideoAdShowFailedEvent;

            PrintLogs("[AdService] IronSource.Agent.init");
            // In the editor no user ID is set; on devices the IronSource user ID is the TG device
            // ID.
            if (!Application.isEditor)
            {
                IronSource.Agent.setUserId(SyleRex.TG.TGApi.DeviceId);
            }
            // Only iOS and Android call init. On any other platform IronSource is left
            // uninitialised, and its availability checks are then up to the SDK.
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                IronSource.Agent.init(ProductioKeyIOS);
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                IronSource.Agent.init(ProductionKeyAndroid);
            }
        }

        IEnumerator WaitTgInit()
        {
            // Yielding null waits a single frame, so this loop re-checks ApiManager.IsInit once
            // per frame.
            while (!ApiManager.IsInit)
            {
                yield return null;
            }

            Initialize();
            InitAdNetworkProperties();
        }

        /// <summary>
        /// Builds the Facebook placement list and creates a wrapper for each entry. Config
        /// placements win; prefab placements fill any gaps. Runs on every config update, and keeps
        /// wrappers whose key has not changed, so an ad that has already loaded survives a config
        /// refresh.
        /// </summary>
        void InitFacebookPlacements()
        {
            List<AdSourcePlacementAssociation> lookupDefaultPlacements = null;
            // On platforms other than Android and iOS there are no prefab defaults, so only config
            // placements can be used.
            if (Application.platform == RuntimePlatform.Android)
            {
                lookupDefaultPlacements = FacebookPlacementKeysAndroid.ToList();
                PrintLogs("[AdService] [FB] using Android placements");
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                lookupDefaultPlacements = FacebookPlacementKeysIos.ToList();
                PrintLogs("[AdService] [FB] using iOS placements");
            }

            List<AdSourcePlacementAssociation> facebookPlacements = ParseConfigPlacements(configFacebookKey);
            if (facebookPlacements == null || facebookPlacements.Count < 1)
            {
                // If the config doesn't exist, use whatever is in the prefab lookup as a fallback.
                facebookPlacements = lookupDefaultPlacements;
            }
            // If the config DOES exist. We merge with the prefab list so that the view mapping exists AND the Configs are overridable.
            else if (lookupDefaultPlacements != null && facebookPlacements.Count < lookupDefaultPlacements.Count)
            {
                // Each Placement Type must have a corresponding view mapping.
                // Therefore, copy the prefab settings for any missing placements that were not explictly defined in the config.
                foreach (AdSourcePlacementAssociation def in lookupDefaultPlacements)
                {
                    // A prefab entry is added only when no config entry already has the same
                    // Source, so config keys always override prefab keys.
                    if (facebookPlacements.All(a => a.Source != def.Source))
                    {
                        facebookPlacements.Add(def);
                    }
                }
            }

            // This is still null on an unsupported platform when config has nothing, and the
            // method stops without creating the dictionary.
            if (facebookPlacements == null || facebookPlacements.Count < 1)
            {
                Debug.LogError("[AdService] [FB] placements are missing for the current platform!");
                return;
            }

            if (facebookRewardedVideoAds == null)
            {
                facebookRewardedVideoAds = new NiceDictionary<string, FacebookRewardedVideoAdWrapper>();
            }

            // Null entries and entries without a key are logged and skipped, so one bad row does
            // not stop the rest from being registered.
            for (int i = 0; i < facebookPlacements.Count; i++)
            {
                AdSourcePlacementAssociation placement = facebookPlacements[i];
                if (placement == null)
                {
                    Debug.LogError("[AdService] [FB] association index [" + i + "] is null!");
                    continue;
                }

                string facebookKey = string.Empty;
                facebookKey = placement.PlacementKey;

                if (string.IsNullOrEmpty(facebookKey))
                {
                    Debug.LogError("[AdService] [FB] missing placement key for placement " + placement.Source);
                    continue;
                }

                string readableKey = placement.Source.ToString();
                // If Placement key is missing or changed (as in case of config-overrides).
                if (!facebookRewardedVideoAds.ContainsKey(readableKey) || !facebookRewardedVideoAds[readableKey].CheckPlacementKeyMatch(facebookKey))
                {
                    PrintLogs("[FB] InitFacebookPlacements CreateFacebookRewardedVideoAd: " + placement.Source + " - " + facebookKey);
                    facebookRewardedVideoAds[readableKey] = CreateFacebookRewardedVideoAd(placement.Source, facebookKey, false);
                }
            }
        }

        /// <summary>If the user has played for a certain length of time, show ad opportunities to unpaid users</summary>
        public static int ParseNonPayerDaysAdThreshold
        {
            get
            {
                string configPath = configRootPath + configUnpaidDaysThreshold;
                int result;
                if (SyleRex.TG.TGConfig.TryGetInt(configPath, out result))
                {
                    return result;
                }
                return int.MaxValue;
            }
        }

        public static bool NonPayerDaysMeetsShowAdThreshold
        {
            get
            {
                // Compares device play days with the threshold. Example: a threshold of 7 and 9
                // days played gives true; a missing config value gives false, because no day count
                // reaches int.MaxValue.
                bool thresholdMet = (SyleRex.TG.TGTelemetry.TotalDaysPlayedDevice >= ParseNonPayerDaysAdThreshold);
                return thresholdMet;
            }
        }

        /// <summary>
        /// Reads placement IDs for one network from config. Keys are per app and per platform. It
        /// returns null when the network node is missing, when the app/platform node is missing, or
        /// when no entry parses into a usable association.
        /// </summary>
        List<AdSourcePlacementAssociation> ParseConfigPlacements(string networkKey)
        {
            string configDevicePath = configRootPath + "." + configAdNetworkKey + "." + networkKey + "." + configNetworkPlacementKey;
            TGConfigNode rvNetworkRootPlacementNode;

            // Fetch the node containing all placement type configs (eg: database, route_change, etc)
            if (SyleRex.TG.TGConfig.TryGetNode(configDevicePath, out rvNetworkRootPlacementNode))
            {
                // Modify the path for per-app configs.
                string platformKey = (Application.platform == RuntimePlatform.Android) ? "android" : "ios";
                // The app identifier, minus its fixed prefix, picks the per-app subtree. Example:
                // the facebook network on Android reads
                // features.rewarded_video.ad_networks.facebook.placements.<app>.android.
                string appKey = Application.identifier.Replace("net.sylerex.", string.Empty);
                string configAppPath = configDevicePath + "." + appKey + "." + platformKey;

                // From here rvNetworkRootPlacementNode holds the per-app, per-platform node, and
                // the loop below walks its children.
                if (SyleRex.TG.TGConfig.TryGetNode(configAppPath, out rvNetworkRootPlacementNode))
                {
                    // Add this when referring to child nodes of configAppPath
                    configAppPath += ".";
                    List<AdSourcePlacementAssociation> placements = new List<AdSourcePlacementAssociation>();

                    // Loop through all placement types in the network node
                    foreach (TGConfigVariable placementEntry in rvNetworkRootPlacementNode)
                    {
                        AdSource placementSlot = AdSource.default_placement;
                        try
                        {
                            // Child names are lower-cased before the enum lookup, so config names
                            // must match the AdSource member names in lower case. Entries that
                            // fail to parse stay default_placement and are skipped below.
                            placementSlot = (AdSource)Enum.Parse(typeof(AdSource), placementEntry.Name.ToLowerInvariant());
                        }
                        catch (Exception e)
                        {
                            Debug.LogError($"[AdService] Could not parse {networkKey} placement type: {placementEntry.Name}, {e}");
                        }

                        if (placementSlot == AdSource.default_placement)
                        {
                            continue;
                        }

                        // Retrieve the key identifier sent to the ads network
                        string placementId = SyleRex.TG.TGConfig.GetString(configAppPath + placementEntry.Name);

                        if (string.IsNullOrEmpty(placementId))
                        {
                            Debug.LogError("[AdService] Key is empty for " + networkKey + " placement type: " + placementEntry.Name);
                            continue;
                        }

                        AdSourcePlacementAssociation placementAssociation = new AdSourcePlacementAssociation();
                        placementAssociation.Source = placementSlot;
                        placementAssociation.PlacementKey = placementId;
                        placements.Add(placementAssociation);
                    }

                    if (placements != null && placements.Count > 0)
                    {
                        return placements;
                    }
                }
            }
            else
            {
                Debug.LogWarning("[AdService] Placement IDs are not defined in config for " + networkKey);
            }

            return null;
        }

        /// <summary>
        /// Builds a Facebook ad for one placement key, wraps it with the AdSource, and hooks its
        /// callbacks to this service. With preload true it also starts loading right away;
        /// InitFacebookPlacements passes false.
        /// </summary>
        FacebookRewardedVideoAdWrapper CreateFacebookRewardedVideoAd(AdSource readableKey, string facebookKey, bool preload = false)
        {
            AudienceNetwork.RewardedVideoAd rewardVideoAd = new AudienceNetwork.RewardedVideoAd(facebookKey);
            FacebookRewardedVideoAdWrapper wrapper = new FacebookRewardedVideoAdWrapper(rewardVideoAd, readableKey, base.gameObject);
            SetFbAdCallbacks(rewardVideoAd, wrapper);
            if (preload)
            {
                wrapper.LoadAd();
            }
            return wrapper;
        }

        public void SetFbAdCallbacks(AudienceNetwork.RewardedVideoAd rewardedVideoAd, FacebookRewardedVideoAdWrapper wrapper)
        {
            // The placement name is captured once and appended to every log line, so the logs for
            // several wrappers can be told apart.
            string pformat = " ('" + wrapper.ReadableKey + "') ";

            // A successful load clears the pending and retry state and stops the timeout
            // coroutine. This prevents the timeout from later sending a loaded placement to
            // another network.
            rewardedVideoAd.RewardedVideoAdDidLoad = delegate ()
            {
                wrapper.PendingLoad = false;
                wrapper.IsLoaded = true;
                wrapper.LoadAttempts = 0;
                wrapper.LoadSuccessTime = DateTime.UtcNow;
                wrapper.LoadTimer.Stop();

                if (wrapper.PendingTimeout != null)
                {
                    StopCoroutine(wrapper.PendingTimeout);
                }

                // Register network eventMonitor for successful ad loads
                ContentDownloadMonitor.ContentEventArgs args = ContentDownloadMonitor.ContentEventArgs.Create(1, (int)wrapper.KeyType, wrapper.GetTruncatedLoadTime());
                // Each successful load is reported to analytics with the placement and its
                // truncated load time.
                MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<ContentDownloadMonitor>(args);

                PrintLogs("[FB] RewardedVideo ad loaded " + pformat + " in " + wrapper.GetFormattedLoadTime() + "sec");
                // If the ad was tried to show and the ad was loaded (wrapper.PendingShow is true).... show it.
                if (wrapper.PendingShow)
                {
                    wrapper.PendingShow = false;
                    Messenger.Broadcast("HideOIPCommand");
                    wrapper.ShowAd();
                }

                RewardedVideoAvailabilityChangedEvent(wrapper.IsLoaded);
            };

            // An impression means the ad is used up. Clearing IsLoaded and LoadSuccessTime forces
            // a new LoadAd before the next show. The opened and started handlers are then run for
            // the shared flow.
            rewardedVideoAd.RewardedVideoAdWillLogImpression = delegate ()
            {
                PrintLogs("[FB] RewardedVideo ad logged impression" + pformat);
                wrapper.IsLoaded = false; // Mimic Ironsource policy of requiring each ad to be LoadAd()ed every time you want to show ads.
                wrapper.LoadSuccessTime = DateTime.MinValue;
                RewardedVideoAdOpenedEvent();
                RewardedVideoAdStartedEvent();
            };

            // A failed load retries until three attempts are recorded. After that the timeout is
            // stopped, and if a show is waiting the request moves to the next network.
            // Availability listeners are told in both cases.
            rewardedVideoAd.RewardedVideoAdDidFailWithError = delegate (string error)
            {
                Debug.Log("[AdService] [FB] RewardedVideo ad failed to load with error: " + error + pformat);

                // Retry until MAX
                if (wrapper.LoadAttempts < 3)
                {
                    // PendingLoad is cleared before LoadAd so that the new load request is not
                    // treated as one already in progress.
                    wrapper.PendingLoad = false;
                    wrapper.LoadAd();
                    PrintLogs("[FB] RewardedVideo retrying ad load, attempt " + wrapper.LoadAttempts + "/" + 3 + pformat);
                }
                // Reached MAX
                else
                {
                    wrapper.LoadTimer.Stop();
                    if (wrapper.PendingTimeout != null)
                    {
                        StopCoroutine(wrapper.PendingTimeout);
                    }

                    if (wrapper.PendingShow)
                    {
                        PrintLogs("[FB] RewardedVideo failed to load and maxed out retries. Falling back to next network" + pformat);
                        FallbackToNonFbNetwork(wrapper);
                    }
                }

                RewardedVideoAvailabilityChangedEvent(wrapper.IsLoaded);
            };

            rewardedVideoAd.RewardedVideoAdDidClick = delegate ()
            {
                PrintLogs("[FB] RewardedVideo ad clicked." + pformat);
            };

            rewardedVideoAd.RewardedVideoAdWillClose = delegate ()
            {
                PrintLogs("[FB] RewardedVideo ad WILL close." + pformat);
            };

            rewardedVideoAd.RewardedVideoAdDidClose = delegate ()
            {
                PrintLogs("[FB] RewardedVideo ad DID close." + pformat);
                RewardedVideoAdClosedEvent();
            };

            // Completion is what grants the reward: it runs the shared rewarded handler, which
            // sets _rewardedOk and counts the view, before DidClose runs the closed handler.
            rewardedVideoAd.RewardedVideoAdComplete = delegate ()
            {
                PrintLogs("[FB] RewardedVideo ad completed, giving reward." + pformat);
                RewardedVideoAdRewardedEvent(null);
            };

            rewardedVideoAd.RewardedVideoAdDidSucceed = delegate ()
            {
                PrintLogs("[FB] RewardedVideo ad did succeed." + pformat);
                RewardedVideoAdEndedEvent();
            };

            // A show failure goes through the shared failure handler, which resumes music and
            // clears watchingAdNow.
            rewardedVideoAd.RewardedVideoAdDidFail = delegate ()
            {
                PrintLogs("[FB] RewardedVideo ad did fail." + pformat);
                RewardedVideoAdShowFailedEvent(null);
            };
        }

        /// <summary>
        /// Created once from LOAD_TIMEOUT_SEC when this component is built, and reused by each
        /// timeout coroutine to avoid an allocation per wait.
        /// </summary>
        readonly WaitForSeconds fbLoadTimeoutSec = new WaitForSeconds(FacebookRewardedVideoAdWrapper.LOAD_TIMEOUT_SEC);

        /// <summary>
        /// Opens a wait-time measurement for a placement with analytics, stamped with the current
        /// UTC time. A second call before EndAdWaitTime is ignored, so the first request time is
        /// kept.
        /// </summary>
        public void StartAdWaitTime(AdSource placement)
        {
            // Prevent spamming log from ad wait time for the same placement
            if (loadMonitors.Contains(placement))
            {
                return;
            }

            // Record the request time
            loadMonitors.Add(placement);
            ContentDownloadMonitor.ContentEventArgs args = ContentDownloadMonitor.ContentEventArgs.Create(1, (int)placement, null);
            MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<ContentDownloadMonitor>(args, true, DateTime.UtcNow);
        }

        /// <summary>
        /// Closes the measurement opened by StartAdWaitTime by broadcasting the placement, for the
        /// download monitor to record the elapsed time. A placement with no open measurement is
        /// ignored.
        /// </summary>
        public void EndAdWaitTime(AdSource placement)
        {
            // The log may never start if an issue with ad network or config occurs
            if (!loadMonitors.Contains(placement))
            {
                return;
            }

            // Calculate how much time we wait for the user to watch an ad
            loadMonitors.Remove(placement);
            Messenger.Broadcast<AdSource>("ContentDownloadMonitor.RecordWaitTime", placement);
        }

        /// <summary>
        /// Moves a waiting Facebook show request to another network. Setting LoadAttempts to 3
        /// stops the failure callback from retrying again. WatchVideo then reruns the priority
        /// search for the same placement name, and an unloaded Facebook ad should no longer count
        /// as available there. Does nothing if no show is waiting.
        /// </summary>
        private void FallbackToNonFbNetwork(FacebookRewardedVideoAdWrapper fbAd)
        {
            if (fbAd.PendingShow)
            {
                fbAd.PendingShow = false;
                Messenger.Broadcast("HideOIPCommand");
                fbAd.LoadAttempts = 3;
                this.WatchVideo(fbAd.ReadableKey);
            }
        }

        /// <summary>
        /// Keeps at most one timeout per wrapper: any earlier timeout coroutine is stopped before a
        /// new one starts and is stored on the wrapper.
        /// </summary>
        public void StartFbAdLoadTimeout(FacebookRewardedVideoAdWrapper fbAd)
        {
            if (fbAd.PendingTimeout != null)
            {
                StopCoroutine(fbAd.PendingTimeout);
            }

            fbAd.PendingTimeout = StartCoroutine(WaitFbAdLoadTimeout(fbAd));
        }

        /// <summary>
        /// If the load callback has not stopped this coroutine within the timeout, the show request
        /// falls back to another network. When nothing is waiting to show, the fallback does
        /// nothing.
        /// </summary>
        IEnumerator WaitFbAdLoadTimeout(FacebookRewardedVideoAdWrapper fbAd)
        {
            yield return fbLoadTimeoutSec;
            PrintLogs("[FB] loading timeout for placement: " + fbAd.ReadableKey);
            FallbackToNonFbNetwork(fbAd);
        }

        /// <summary>
        /// Rebuilds network priorities and Facebook settings from config. It is called after
        /// initialisation and on every config update. A missing ad_networks node leaves the
        /// previous list and placements unchanged.
        /// </summary>
        private void InitAdNetworkProperties()
        {
            string configPath = configRootPath + "." + configAdNetworkKey;
            TGConfigNode configNode;
            if (SyleRex.TG.TGConfig.TryGetNode(configPath, out configNode))
            {
                configPath = configPath + ".";
                adNetworkPriorities = new List<AdNetworkMetadata>();
                // Each child of ad_networks becomes one entry, with its name and its own config
                // path ending in a dot. The metadata then resolves the other values from that
                // path.
                foreach (TGConfigVariable network in configNode)
                {
                    AdNetworkMetadata networkMetaData = new AdNetworkMetadata();
                    networkMetaData.Name = network.Name;
                    networkMetaData.ConfigPath = configPath + network.Name + ".";
                    adNetworkPriorities.Add(networkMetaData);
                }
            }
            else
            {
                Debug.LogError("[AdService] missing path: " + configPath);
                return;
            }

            if (adNetworkPriorities == null || adNetworkPriorities.Count < 1)
            {
                Debug.LogError("[AdService] missing adNetworkPriorities!");
                return;
            }

            // sort network by priority
            adNetworkPriorities.Sort((n1, n2) => n1.Priority.CompareTo(n2.Priority));

            string fbTimeoutKey = configRootPath + "." + configAdNetworkKey + "." + configFacebookKey + "." + configNetworkTimeout;
            double loadTimeout;
            // A configured Facebook timeout overrides the static LOAD_TIMEOUT_SEC shared by all
            // wrappers. Without the key, the existing value stays.
            if (SyleRex.TG.TGConfig.TryGetDouble(fbTimeoutKey, out loadTimeout))
            {
                FacebookRewardedVideoAdWrapper.LOAD_TIMEOUT_SEC = (float)loadTimeout;
                PrintLogs("[FB] From config: LOAD_TIMEOUT_SEC = " + FacebookRewardedVideoAdWrapper.LOAD_TIMEOUT_SEC);
            }

            InitFacebookPlacements();
            PrintAdNetworkStatus();
        }

        /// <summary>
        /// Shows the ad on the chosen network. Facebook looks up the wrapper by placement name, so
        /// the caller must have confirmed that the key exists, which GetAvailableNetwork does
        /// through IsRewardedVideoAvailable.
        /// </summary>
        private void ShowRewardedVideo(AdNetworkType adNetwork, string placementId)
        {
            switch (adNetwork)
            {
                case AdNetworkType.IRONSOURCE:
                    IronSource.Agent.showRewardedVideo(placementId);
                    break;
                case AdNetworkType.FACEBOOK:
                    facebookRewardedVideoAds[placementId].ShowAd();
                    break;
                default:
                    PrintLogs("[AdService] No networks available to show ads");
                    break;
            }

            LastAdNetworkShown = adNetwork;
        }

        /// <summary>
        /// Returns the first network, in priority order, that is both enabled and has an ad ready
        /// for the placement, or NONE. Availability is checked even for disabled networks so the
        /// log can explain each rejection.
        /// </summary>
        private AdNetworkType GetAvailableNetwork(string placement)
        {
            foreach (AdNetworkMetadata network in adNetworkPriorities)
            {
                bool isAdAvailalbe = IsRewardedVideoAvailable(network.NetworkType, placement);

                if (network.Enabled && isAdAvailalbe)
                {
                    PrintLogs("[AdService] RV GetAvailableNetwork = " + network.NetworkType);
                    return network.NetworkType;
                }
                else
                {
                    PrintLogs("[AdService] Ad network (" + network.NetworkType + ") not availale for placement '" + placement + "': " + network.Name + " (Network enabled:" + network.Enabled + ", available:" + isAdAvailalbe + ")");
                }
            }

            PrintLogs("[AdService] RV GetAvailableNetwork = NONE");
            return AdNetworkType.NONE;
        }

        /// <summary>
        /// IronSource reports availability as a whole, ignoring the placement. Facebook needs a
        /// wrapper for this exact placement name that reports IsAvailable. Any other network type
        /// counts as unavailable.
        /// </summary>
        private bool IsRewardedVideoAvailable(AdNetworkType networkType, string placement)
        {
            switch (networkType)
            {
                case AdNetworkType.IRONSOURCE:
                    bool isAdAvailalbeIS = IronSource.Agent.isRewardedVideoAvailable();
                    if (isAdAvailalbeIS == false)
                    {
                        PrintLogs("[AdService] IsRewardedVideoAvailable IS? FALSE, reason= IS_adAvail, NO IronSource AD");
                        return false;
                    }
                    return isAdAvailalbeIS;
                case AdNetworkType.FACEBOOK:
                    bool isAdAvailalbeFB = (facebookRewardedVideoAds != null 
                                            && facebookRewardedVideoAds.ContainsKey(placement) 
                                            && facebookRewardedVideoAds[placement].IsAvailable);
                    if (isAdAvailalbeFB == false)
                    {
                        PrintLogs("[AdService] IsRewardedVideoAvailable FB? FALSE, reason= FB_adAvail, NO FB AD, see below...");
                        if (facebookRewardedVideoAds == null)
                        {
                            PrintLogs("[AdService] facebookRewardedVideoAds == null, talk to DEV !!!!!!!");
                        }
                        else if (!facebookRewardedVideoAds.ContainsKey(placement))
                        {
                            PrintLogs("[AdService] facebookRewardedVideoAds.ContainsKey(" + placement + ") = FALSE, missing placement !!!!!!!!");
                        }
                        else if (!facebookRewardedVideoAds[placement].IsAvailable)
                        {
                            PrintLogs("[AdService] facebookRewardedVideoAds[" + placement + "].IsAvailable = FALSE !!!!!!!");
                        }
                        return false;
                    }
                    return isAdAvailalbeFB;
            }
            return false;
        }

        /// <summary>
        /// Starts a Facebook load ahead of time, but only when the placement may currently be
        /// watched and has a Facebook wrapper. Otherwise it does nothing.
        /// </summary>
        public void RequestAdPreload(AdSource placement)
        {
            string placementKey = placement.ToString();
            if (CanWatchRewardedVideoForPlacement(placementKey) == true
                && facebookRewardedVideoAds != null
                && facebookRewardedVideoAds.ContainsKey(placementKey))
            {
                PrintLogs("[FB] Preloading an ad for placement: " + placementKey);
                facebookRewardedVideoAds[placementKey].LoadAd();
            }
        }

        /// <summary>
        /// Logs the priority list. On devices it also runs the full network search for each
        /// Facebook placement, which logs why each network was accepted or rejected.
        /// </summary>
        public void PrintAdNetworkStatus()
        {
            string status = string.Empty;
            foreach (AdNetworkMetadata network in adNetworkPriorities)
            {
                status += network.Name + "(priority:" + network.Priority + ",enabled:" + network.Enabled + "), ";
            }
            PrintLogs("[AdService] current ad network priority order: " + status);

            if ((Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
                && facebookRewardedVideoAds != null)
            {
                foreach (string placementName in facebookRewardedVideoAds.Keys)
                {
                    AdNetworkType usingNetwork = GetAvailableNetwork(placementName);
                    PrintLogs("[AdService] ad network [" + usingNetwork + "] is being used for placement ('" + placementName + "')");
                }
            }
        }

        void Start()
        {
            SetContextVariables();
        }

        /// <summary>
        /// The pause state is forwarded to IronSource. A pending context-variable coroutine is
        /// stopped on pause and started again on resume, so it never runs while the app is in the
        /// background.
        /// </summary>
        void OnApplicationPause(bool isPaused)
        {
            IronSource.Agent.onApplicationPause(isPaused);

            if (isPaused && _contextVariableSetter != null)
            {
                StopCoroutine(_contextVariableSetter);
                _contextVariableSetter = null;
            }

            if (!isPaused)
            {
                SetContextVariables();
            }
        }

        void SetContextVariables()
        {
            // Starts the coroutine only when none is stored. The field is not cleared when the
            // coroutine ends, so another run starts only after a pause has cleared it.
            if (_contextVariableSetter == null)
            {
                _contextVariableSetter = StartCoroutine(WaitForApiManagerAndSetContextVariables());
            }
        }

        IEnumerator WaitForApiManagerAndSetContextVariables()
        {
            yield return new WaitUntil(() => ApiManager.IsInit);
            ApiManager.Instance.SetVideoAdsViewedTodayContextVariable();
        }

        /// <summary>
        /// Checks availability for a placement. The editor and mock mode always answer true. A real
        /// placement uses the full network priority search; default_placement checks IronSource
        /// alone.
        /// </summary>
        public bool IsRewardedVideoAvailable(AdSource placement)
        {
            if (Application.isEditor || IsForceAdsMockVideo)
            {
                // Let it continue for testing in editor
                return true;
            }

            if (placement != AdSource.default_placement)
            {
                bool isNetworkAvailable = (this.GetAvailableNetwork(placement.ToString()) != AdNetworkType.NONE);
                if (isNetworkAvailable == false)
                {
                    PrintLogs("[AdService] IsRewardedVideoAvailable? FALSE, reason= GetNetworkNone");
                    return false;
                }
                return isNetworkAvailable;
            }

            // Anything that doesnt say priority placement is using IronSource.
            bool isAdAvailalbe = IronSource.Agent.isRewardedVideoAvailable();

            if (isAdAvailalbe == false)
            {
                PrintLogs("[AdService] IsRewardedVideoAvailable? FALSE, reason= IronSourceAgentVidAvailable");
                return false;
            }

            return isAdAvailalbe;
        }

        /// <summary>
        /// Used to detect paying players. If not paying players will not get access to RV
        /// </summary>
        public bool IsPayingPlayer()
        {
            // A player counts as paying if any of three records shows a purchase: a local purchase
            // history entry, a legacy purchase time on the server user data, or a purchase time
            // from the session tracker when that tracker exists.
            bool isPayer = TGPayments.LocalPurchaseHistory.Length > 0
                        || ApiManager.Instance.UserData.legacy_last_purchase_time > 0
                        || (SessionsDaysPlanningTracking.Instance && SessionsDaysPlanningTracking.Instance.GetLastPurchaseTime() > 0);
            if (isPayer)
            {
                return true;
            }
            PrintLogs("[AdService] IsPayingPlayer? FALSE, reason= isPayer");
            return false;
        }

        /// <summary>
        /// Checks if a player is a paying player and if the feature is enabled or forcefully enabled for that case.
        /// </summary>
        /// <returns></returns>
        public bool IsFeatureEnabled()
        {
            try
            {
            bool isEnabled = false;
            // IsForceEnableAds_config skips the enabled lookup. The payer rule below can still
            // turn the result off.
            if (IsForceEnableAds_config)
            {
                isEnabled = true;
            }
            else if (!SyleRex.TG.TGConfig.TryGetBool(configRootPath + ".enabled", out isEnabled))
            {
                Debug.LogError("[AdService] Missing config value: " + configRootPath + ".enabled");
            }

            PrintLogs("[AdService]  isEnabled  TGConfig.GetBool(configRootPath + .enabled): " + isEnabled);

            // IsForceEnableAds_paying treats the player as paying, so the payer rule applies even
            // to a non-payer.
            if (IsPayingPlayer() || IsForceEnableAds_paying)
            {
                bool enabledForPayers = false;
                if (!SyleRex.TG.TGConfig.TryGetBool(configRootPath + ".enabled_for_payers", out enabledForPayers))
                {
                    Debug.LogError("[AdService] Missing config value: " + configRootPath + ".enabled_for_payers");
                }
                Log.Message("[AdService] enabledForPayers: " + enabledForPayers);
                isEnabled = isEnabled && enabledForPayers;
            }

            PrintLogs("[AdService]  IsForceEnableAds: " + IsForceEnableAds);

            return (isEnabled || IsForceEnableAds);

            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
                return false;
            }
        }

        /// <summary>
        /// Stored in PlayerPrefs, so it survives a restart. WatchVideo sets it before showing, and
        /// OnRewardClaimed reads it to charge the right placement, then clears it.
        /// </summary>
        public string pendingAdPlacementContext
        {
            get
            {
                return PlayerPrefs.GetString(pendingAdPlacementContextKey);
            }
            private set
            {
                PlayerPrefs.SetString(pendingAdPlacementContextKey, value);
            }
        }

        void PrintLogs(string message)
        {
            message = message.Replace("[AdService]", string.Empty);
        }

        public AdCapInfo GetCapInfo(AdSource placement)
        {
            return GetCapInfo(placement.ToString());
        }

        /// <summary>
        /// Cap entries live in ApiManager's placement dictionary and are created empty on first
        /// lookup. This method therefore never returns null, and the caller edits the stored object
        /// directly.
        /// </summary>
        public AdCapInfo GetCapInfo(string adPlacement)
        {
            // Make sure the entry exists
            if (!ApiManager.Instance.AdCappingInfoPlacements.ContainsKey(adPlacement))
            {
                ApiManager.Instance.AdCappingInfoPlacements[adPlacement] = new AdCapInfo();
            }

            return ApiManager.Instance.AdCappingInfoPlacements[adPlacement];
        }

        public TimeSpan GetCooldownTimeSpan(AdSource placement)
        {
            return GetCooldownTimeSpan(placement.ToString());
        }

        /// <summary>
        /// Reads placements.&lt;placement&gt;.cooldown_minutes and converts it to a TimeSpan. A
        /// missing value is logged as an error.
        /// </summary>
        public TimeSpan GetCooldownTimeSpan(string placement)
        {
            string configCooldownMinutes = configRootPathPlacements + "." + placement + ".cooldown_minutes";
            int cooldownMinutes = 60;
            if (!SyleRex.TG.TGConfig.TryGetInt(configCooldownMinutes, out cooldownMinutes))
            {
                Debug.LogError("Missing config value: " + configCooldownMinutes);
            }
            return TimeSpan.FromMinutes(cooldownMinutes);
        }

        public int GetMaxViewsPerDay(AdSource placement)
        {
            return GetMaxViewsPerDay(placement.ToString());
        }

        /// <summary>
        /// Reads placements.&lt;placement&gt;.max_views_per_day. When the key is missing it returns
        /// 9999, which in practice leaves the daily view count uncapped.
        /// </summary>
        public int GetMaxViewsPerDay(string placement)
        {
            string configMaxViewsPerDay = configRootPathPlacements + "." + placement + ".max_views_per_day";
            int defaultValue = 2;
            if (SyleRex.TG.TGConfig.TryGetInt(configMaxViewsPerDay, out defaultValue) == false)
            {
                Debug.LogWarning("No config value for this Placement : " + configMaxViewsPerDay + "  defaulting to 9999");
                defaultValue = 9999;
            }
            return defaultValue;
        }

        public int GeWatchAnotherLimitPerDay(AdSource placement)
        {
            return GeWatchAnotherLimitPerDay(placement.ToString());
        }

        /// <summary>
        /// Reads placements.&lt;placement&gt;.watch_another_limit. The missing case is logged with
        /// 0 as the stated default.
        /// </summary>
        public int GeWatchAnotherLimitPerDay(string placement)
        {
            string configMaxViewsPerDay = configRootPathPlacements + "." + placement + configWatchAnotherLimitPath;
            int defaultValue = 0;
            if (!SyleRex.TG.TGConfig.TryGetInt(configMaxViewsPerDay, out defaultValue))
            {
                Debug.LogWarning("[AdService] GeWatchAnotherLimit,  Missing config value: " + configMaxViewsPerDay + "   : defaulting to: 0  ");
            }
            return defaultValue;
        }

        /// <summary>
        /// A placement is capped if it is still cooling down or has reached its daily maximum.
        /// Example: cooldown 60 minutes and last watched 30 minutes ago gives isCooldown true. Two
        /// views with a maximum of 2 gives isMaxViews true. exemptFromCooldown drops only the
        /// cooldown test.
        /// </summary>
        private bool IsAddCapped(string placementId, bool exemptFromCooldown = false)
        {
            AdCapInfo adCappingInfo = GetCapInfo(placementId);

            if (adCappingInfo != null)
            {
                // The cooldown uses local DateTime.Now, matching the LastWatchedAdTime that
                // OnRewardClaimed stores.
                bool isCooldown = (!exemptFromCooldown && DateTime.Now - adCappingInfo.LastWatchedAdTime < GetCooldownTimeSpan(placementId));
                bool isMaxViews = (adCappingInfo.NumberOfViews >= GetMaxViewsPerDay(placementId));
                Debug.Log("[AdService]  IsAddCapped for placementId: " + placementId + "? isCooldown=" + isCooldown + "  exemptFromCooldown:" + exemptFromCooldown + "  isMaxViews=" + isMaxViews);
                return (isCooldown || isMaxViews);
            }

            Debug.LogError("[AdService]  IsAddCapped is null for placementId: " + placementId);
            return false;
        }

        public bool HasHitRewatchLimit(int rewatchCount, AdSource placementId)
        {
            return this.HasHitRewatchLimit(rewatchCount, placementId.ToString());
        }

        /// <summary>
        /// Compares the caller's rewatch count with the configured watch_another_limit. Example:
        /// with a limit of 2, counts 0 and 1 give false and 2 gives true. With the limit missing, 0
        /// is logged as the default, so any count meets it.
        /// </summary>
        public bool HasHitRewatchLimit(int rewatchCount, string placementId)
        {
            AdCapInfo adCappingInfo = GetCapInfo(placementId);

            if (adCappingInfo != null)
            {
                return rewatchCount >= GeWatchAnotherLimitPerDay(placementId);
            }

            Debug.LogError("[AdService]  adCappingInfo is null for placementId: " + placementId);
            return false;
        }

        /// <summary>
        /// Resets both parts of the placement's cap record, then saves ApiManager's local data so
        /// the reset lasts.
        /// </summary>
        public void ResetAdCapping(string placementId)
        {
            AdCapInfo adCappingInfo = GetCapInfo(placementId);
            if (adCappingInfo != null)
            {
                adCappingInfo.Reset(true, true);
                SaveAdCappingInfoState();
            }
            else
            {
                Debug.LogError("[AdService]  adCappingInfo is null for placementId: " + placementId);
            }
        }

        public static void WatchVideo(AdSource placementId, Action onComplete)
        {
            WatchVideo(placementId.ToString(), onComplete);
        }

        /// <summary>
        /// Adds the caller's callback to OnRewardUser before starting the video. If no video
        /// started (watchingAdNow is false afterwards), the callback is removed again so a later ad
        /// cannot pay it. In mock mode the reward has already run by then.
        /// </summary>
        public static void WatchVideo(string placementId, Action onComplete)
        {
            if (MonoSingleton<AdService>.HasInstance())
            {
                MonoSingleton<AdService>.Instance.OnRewardUser += onComplete;
                MonoSingleton<AdService>.Instance.WatchVideo(placementId);
                if (!watchingAdNow)
                {
                    MonoSingleton<AdService>.Instance.OnRewardUser -= onComplete;
                }
            }
        }
        /// <summary>
        /// Shared across the app. It is true while a rewarded video is showing, and cleared by the
        /// closed, ended and show-failed handlers, and after a short delay when the map button
        /// hides.
        /// </summary>
        public static bool watchingAdNow = false;

        public int MapOfferUnlockLevel { get => _mapOfferUnlockLevel; private set => _mapOfferUnlockLevel = value; }

        int _maxParse = 100;
        int _mapOfferUnlockLevel = 18;

        /// <summary>
        /// Reward sets for the map offer, refilled from config by ReadConfigInfo. An empty list
        /// hides the map offer button.
        /// </summary>
        List<List<RewardData>> _mapOfferConfigRewards = new List<List<RewardData>>();

        string _rewardPath = "features.rewarded_video.placements.map_offer.rewards.";
        string _placementPath = "features.rewarded_video.placements.map_offer.";
        readonly WaitForSeconds _enableInputHalfSecondWait = new WaitForSeconds(0.5f);


        /// <summary>
        /// Callbacks waiting to be paid by the next successful close. RewardedVideoAdClosedEvent
        /// runs them only after a reward has been granted, then clears the list in every case.
        /// </summary>
        public Action OnRewardUser;
        public int watch_another_limit;
        public int watch_another_left;
        public int maxViewsPerDay;

        public List<List<RewardData>> GetMapOfferRewards()
        {
            return _mapOfferConfigRewards;
        }


        /// <summary>
        /// Restores the rewatch allowance to the limit read by the last ReadConfigInfo.
        /// </summary>
        public void ResetAnotherWatchLimit()
        {
            watch_another_left = watch_another_limit;
        }

        /// <summary>
        /// Loads map offer settings from config: the reward list, up to _maxParse entries, the
        /// rewatch limit, which also refills watch_another_left, the daily maximum and the unlock
        /// level.
        /// </summary>
        public void ReadConfigInfo()
        {
            RewardData.TryGetRewardsListFromConfig(_rewardPath, ref _mapOfferConfigRewards, _maxParse);

            watch_another_left = watch_another_limit = MonoSingleton<AdService>.Instance.GeWatchAnotherLimitPerDay(AdSource.map_offer);
            maxViewsPerDay = MonoSingleton<AdService>.Instance.GetMaxViewsPerDay(AdSource.map_offer);

            // The unlock level is read straight into its backing field. When the key is missing it
            // is set to 999999, which keeps the button hidden below that level.
            if (!SyleRex.TG.TGConfig.TryGetInt(_placementPath + "level_unlock", out _mapOfferUnlockLevel))
            {
                MapOfferUnlockLevel = 999999;
                Debug.LogError("MapOfferButton Config level_unlock Missing " + _placementPath + " level_unlock. defaulting to :" + MapOfferUnlockLevel);
            }

            if (_mapOfferConfigRewards.Any())
            {
                Log.Message("MapOffer button, Parse config rewards ok");
            }
            else
            {
                Log.Message("MapOffer button, Parse config rewards Failed, or None");
            }
        }
        public const string OnUpdateVisibilityForMapOfferButton = "UpdateVisibilityForMapOfferButton";

        /// <summary>
        /// Rebuilds the map offer icon state on every triggering event. The button is shown only
        /// when there are rewards, the feature is enabled, the placement may be watched and the
        /// player has reached the unlock level. Any failed check removes the icon.
        /// </summary>
        public void UpdateVisibilityForMapOfferButton()
        {
            ReadConfigInfo();

            bool showme = true;

            if (!_mapOfferConfigRewards.Any())
            {
                showme = false;
            }

            if (!MonoSingleton<AdService>.Instance.IsFeatureEnabled())
            {
                showme = false;
                Log.Message("MapOffer button, CheckShowMe() IsFeatureEnabled = FALSE");
            }

            // Passed as exemptFromCooldown, so false keeps the cooldown in the check: a
            // cooling-down placement hides the button.
            bool checkCooldown = false;

            if (MonoSingleton<AdService>.Instance)
            {
                if (!MonoSingleton<AdService>.Instance.CanWatchRewardedVideoForPlacement(AdSource.map_offer, checkCooldown))
                {
                    Log.Message("MapOffer button, CheckShowMe() CanWatchRewardedVideoForPlacement = FALSE");
                    showme = false;
                }
            }

            if (ApiManager.Instance.CurrentLevel < MapOfferUnlockLevel)
            {
                showme = false;
                Log.Message("MapOffer button, CheckShowMe() CurrentLevel < levelUnlock = FALSE");
            }

            // The same icon description is built for both the add and the remove broadcast. The
            // condition passed in is true only outside RoyalTournament progression.
            InjectableIconAssetBundle injectableIconAssetBundle = new InjectableIconAssetBundle(null, MapOfferButtonAssetBundle, 1000, 1, () => (Level.CurrentProgressionType != ProgressionType.RoyalTournament));

            if (!showme)
            {
                Messenger.Broadcast<InjectableIconBase>("MessengerEvents.DockedEventIconsRemoveDockedEventIcon_InjectableIconBase", injectableIconAssetBundle);
                // When hidden, the shared video-flow flags are cleared after half a second, on
                // another singleton's coroutines.
                MonoSingleton<CharmKing>.Instance.StartCoroutine(WaitEnableUiButtons());
            }
            else
            {
                Messenger.Broadcast<InjectableIconBase, DockedIconsSide>("MessengerEvents.DockedEventIconsAddDockedEventIcon_InjectableIcon_DockedIconsSide", injectableIconAssetBundle, DockedIconsSide.Right);
                return;
            }
        }

        IEnumerator WaitEnableUiButtons()
        {
            yield return _enableInputHalfSecondWait;

            watchingAdNow = false;
            inRVflow = false;
        }

        public GameObject MyGoldButton;
        public GameObject MyScrollButton;
        public GameObject MyChildButton;

        public AssetByGuidBundleReference MapOfferButtonAssetBundle;

        /// <summary>
        /// Inspector test switches. They force parts of the enable, availability or mock-video
        /// checks for testing.
        /// </summary>
        public bool IsForceEnableMASTER;
        public bool IsForceEnableAds;
        public bool IsForceEnableAds_config;
        public bool IsForceEnableAds_paying;
        public bool IsForceAdsAvailable;
        public bool IsForceAdsMockVideo;
        public bool IsForceAdsNotAvailable;
        public bool TriggerNextVideoToBeNotAvailable = false;
        public bool _nextVideoUnavailable = false;
        public static bool inRVflow = false;
        public static bool IsWaitingForCallback = false;
        private bool _previousAudioMuted = false;
        /// <summary>
        /// Set by RewardedVideoAdRewardedEvent and cleared by WatchVideo and by a rewarded close.
        /// It links the reward to the close so OnRewardUser is paid only after a granted reward.
        /// </summary>
        private bool _rewardedOk = false;
        private Coroutine _contextVariableSetter;

        /// <summary>
        /// Main Call to watch a video with desired config placementId. This one is important enough for its own proper context with intellisense etc.
        /// </summary>
        /// <param name="placementId">placementId found under features.rewarded_video.placements in config</param>
        public void WatchVideo(string placementId)
        {
            if (IsForceAdsMockVideo)
            {
                Messenger.Broadcast(RewardedVideoAdStartedEventMessage);
                RewardedVideoAdRewardedEvent(null);
                RewardedVideoAdClosedEvent();
                watchingAdNow = false;
                return;
            }
            // The network is chosen first and then checked again, so an ad is shown only on a
            // network confirmed ready for this placement. With NONE the check fails and listeners
            // get AdAvailableMessage false.
            AdNetworkType network = this.GetAvailableNetwork(placementId);

            if (IsRewardedVideoAvailable(network, placementId))
            {
                Messenger.Broadcast(AdAvailableMessage, true);
                // The log shows the previous context; the new placement name is saved on the next
                // line, before the ad opens, so the reward callback can charge it.
                PrintLogs("[AdService] Setting pendingAdPlacementContext to: " + pendingAdPlacementContext);
                pendingAdPlacementContext = placementId;

                if (string.IsNullOrEmpty(placementId))
                {
                    Log.Warning("[AdService] Showing a rewarded video ad without a placement specified, is this intended?");
                }

                // Music is paused and the reward flag cleared before showing, so a reward from an
                // earlier ad cannot pay this one's callbacks.
                AudioAssistant.main.PauseMusic();
                _rewardedOk = false;

                Messenger.Broadcast(AdService.RewardedVideoAdStartedEventMessage);
                watchingAdNow = true;
                ShowRewardedVideo(network, placementId);
            }
            else
            {
                Messenger.Broadcast<bool>(AdAvailableMessage, false);
                PrintLogs("[AdService] : No Video to show");
                watchingAdNow = false;
            }
        }

        #region ironsrouce callbacks

        // Invoked when the RewardedVideo ad view has opened.
        // Your Activity will lose focus. Please avoid performing heavy 
        // tasks till the video ad will be closed.
        public void RewardedVideoAdOpenedEvent()
        {
            AudioAssistant.main.PauseMusic();
            Messenger.Broadcast(RewardedVideoAdOpenedEventMessage);
            PrintLogs(RewardedVideoAdOpenedEventMessage);
        }

        // Invoked when the RewardedVideo ad view is about to be closed.
        // Your activity will now regain its focus.
        public void RewardedVideoAdClosedEvent()
        {
            AudioAssistant.main.UnPauseMusic();

            // A reward is paid only if RewardedVideoAdRewardedEvent set _rewardedOk before this
            // close arrives. Facebook fires Complete, which rewards, before DidClose, so the order
            // holds for both networks. The handlers are cleared after they run, so each one runs
            // once. A close without a reward clears them as well.
            if (_rewardedOk || IsForceEnableAds)
            {
                _rewardedOk = false;

                if (OnRewardUser != null)
                {
                    OnRewardUser();
                    OnRewardUser = null;
                }
            }
            OnRewardUser = null;

            // The daily video count is increased on every close, rewarded or not, and saved
            // locally.
            if (MonoSingleton<ApiManager>.HasInstance())
            {
                MonoSingleton<ApiManager>.Instance.IncrementVideoAdsViewedToday();
                MonoSingleton<ApiManager>.Instance.SaveLocal();
            }

            Messenger.Broadcast(RewardedVideoAdClosedEventMessage);
            PrintLogs(RewardedVideoAdClosedEventMessage);

            watchingAdNow = false;
        }

        // Invoked when there is a change in the ad availability status (IronSource or Facebook).
        // - available -
        // value will change to true when rewarded videos are available. 
        // Value will change to false when no videos are available.
        public void RewardedVideoAvailabilityChangedEvent(bool available)
        {
            Messenger.Broadcast(RewardedVideoAvailabilityChangedEventMessage);
            PrintLogs(RewardedVideoAvailabilityChangedEventMessage);
        }

        // The Rewarded Video ad view has started playing
        public void RewardedVideoAdStartedEvent()
        {
            Messenger.Broadcast(AdService.RewardedVideoAvailabilityChangedEventMessage);
            AudioAssistant.main.PauseMusic();
            PrintLogs(RewardedVideoAdStartedEventMessage);
        }

        // The Rewarded Video ad view has ended playing
        public void RewardedVideoAdEndedEvent()
        {
            Messenger.Broadcast(RewardedVideoAdEndedEventMessage);
            PrintLogs(RewardedVideoAdEndedEventMessage);

            watchingAdNow = false;
        }

        // The user completed to watch the video, and should be rewarded.
        public void RewardedVideoAdRewardedEvent(IronSourcePlacement placement)
        {
            Messenger.Broadcast(RewardedVideoAdRewardedEventMessage);
            Messenger.Broadcast<IronSourcePlacement>(RewardedVideoAdRewardedForPlacementEventMessage, placement);

            PrintLogs(RewardedVideoAdRewardedEventMessage);

            _rewardedOk = true;

            OnRewardClaimed(pendingAdPlacementContext);
        }

        // The rewarded video ad failed to show, for example if there are no available ads.
        public void RewardedVideoAdShowFailedEvent(IronSourceError error)
        {
            AudioAssistant.main.UnPauseMusic();
            Messenger.Broadcast(RewardedVideoAdShowFailedEventMessage);
            PrintLogs(RewardedVideoAdShowFailedEventMessage);

            watchingAdNow = false;
        }

        #endregion

        public bool CanWatchRewardedVideoForPlacement(AdSource source, bool exemptFromCooldown = false)
        {
            return this.CanWatchRewardedVideoForPlacement(source.ToString(), exemptFromCooldown);
        }

        /// <summary>
        /// Needs both the feature to be enabled for this player and an ad to be ready on some
        /// network for the placement.
        /// </summary>
        public bool CanWatchRewardedVideo(AdSource placement)
        {
            bool isFeatureEnabled = IsFeatureEnabled();
            bool isRewardedFeatureAvailable = IsRewardedVideoAvailable(placement);
            PrintLogs("=========================== CanWatchRewardedVideo() (((");

            PrintLogs("IsFeatureEnabled: " + isFeatureEnabled);
            PrintLogs("IsRewardedVideoAvailable: " + isRewardedFeatureAvailable);
            PrintLogs("=========================== )))");

            return isFeatureEnabled && isRewardedFeatureAvailable;
        }

        /// <summary>
        /// Combines four checks: the placement's enabled flag (true when missing), the view cap,
        /// the feature and network check, and IsForceEnableAds, which overrides them all.
        /// </summary>
        public bool CanWatchRewardedVideoForPlacement(string placementId, bool exemptFromCooldown = false)
        {
            PrintLogs("   ----------------------- CanWatchRewardedVideoForPlacement (((");
            bool isPlacementEnabled;
            if (!SyleRex.TG.TGConfig.TryGetBool(GetConfigPathForPlacement(placementId) + ".enabled", out isPlacementEnabled))
            {
                Debug.LogError("Missing config value: " + GetConfigPathForPlacement(placementId) + ".enabled");
                isPlacementEnabled = true; // Doesn't necessarily need to be defined.
            }

            bool isRewardedVideoAdCapped = IsAddCapped(placementId, exemptFromCooldown);

            AdSource placement = AdSource.default_placement;
            try
            {
                // The string is parsed as given, with no lower-casing. A name that is not an
                // AdSource member falls back to default_placement, which limits the availability
                // check to IronSource.
                placement = (AdSource)Enum.Parse(typeof(AdSource), placementId);
            }
            catch (Exception e)
            {
                Debug.LogError("CanWatchRewardedVideoForPlacement enum parse error, using default_placement: " + e);
            }

            bool canWatchRewardedVideoForPlacement = CanWatchRewardedVideo(placement) && isPlacementEnabled && !isRewardedVideoAdCapped;


            if (canWatchRewardedVideoForPlacement == true)
            {
                PrintLogs("   TRUE: CanWatchRewardedVideo() for placement: '" + placementId + "' placement :" + canWatchRewardedVideoForPlacement);
            }
            else
            {
                PrintLogs("   FALSE: CanWatchRewardedVideo() for placement: '" + placementId + "' placement :" + canWatchRewardedVideoForPlacement);
            }
            PrintLogs("   IsPlacementEnabled: " + isPlacementEnabled);
            PrintLogs("   IsRewardedVideoAdCapped: " + isRewardedVideoAdCapped);
            PrintLogs("   ----------------------- )))");

            return (canWatchRewardedVideoForPlacement || IsForceEnableAds);
        }

        private string GetConfigPathForPlacement(string placementId)
        {
            string path = configRootPathPlacements + "." + placementId;
            return path;
        }


        /// <summary>
        /// Records one view for the placement: the last watch time, the view count, and the first
        /// watch time when the count becomes 1. It then saves and clears the pending context.
        /// </summary>
        public void OnRewardClaimed(string placementName)
        {
            Debug.LogFormat("<color=blue> [AdService] OnRewardClaimed placementName: " + placementName + " </color>");

            AdCapInfo adCapInfo = GetCapInfo(placementName);

            if (adCapInfo != null)
            {
                adCapInfo.LastWatchedAdTime = DateTime.Now;
                adCapInfo.NumberOfViews++;

                if (adCapInfo.NumberOfViews == 1)
                {
                    adCapInfo.FirstWatchedAdTime = DateTime.Now;
                }
            }
            else
            {
                Debug.LogError("adCappingInfo == null");
            }

            SaveAdCappingInfoState();

            // An empty name here means the next reward, if no new context is set, is counted under
            // an empty-named cap entry.
            pendingAdPlacementContext = string.Empty; // no longer needed to store -
        }


        public static void TrySurfaceRewardedVideoPopup()
        {
            Messenger.Broadcast(OnTryShowPopupWatchRewardVideo);
        }

        public void SaveAdCappingInfoState()
        {
            MonoSingleton<ApiManager>.Instance.SaveLocal(false);
        }

        /// <summary>
        /// Lets every Facebook placement use its full three load retries again. Called on return to
        /// the map.
        /// </summary>
        public void ResetFbLoadAttemptsCount()
        {
            if (facebookRewardedVideoAds != null && facebookRewardedVideoAds.Count > 0)
            {
                foreach (KeyValuePair<string, FacebookRewardedVideoAdWrapper> pair in facebookRewardedVideoAds)
                {
                    pair.Value.LoadAttempts = 0;
                }
                PrintLogs("[FB] all LoadAttempts reset to 0");
            }
        }

        /// <summary>
        /// Clears every placement's cap at most once per local calendar day. If the last reset was
        /// on an earlier date, the caps are cleared, today's date is stored and the data saved;
        /// later calls on the same day do nothing.
        /// </summary>
        public void ResetDailyCaps()
        {
            if (ApiManager.IsInit)
            {
                DateTime lastReset = ApiManager.Instance.UserData.LastAdDayReset;
                DateTime now = DateTime.Now.Date;
                if (now.Date > lastReset.Date)
                {
                    ApiManager.Instance.UserData.LastAdDayReset = now.Date;
                    AdServiceHelper.ResetAllAdCaping(true, true);
                    ApiManager.Instance.SaveLocal(false);
                    Log.Message("[AdService] ResetAllAdCaping, next reset at: " + now.AddDays(1).Date);
                }
            }
            else
            {
                Log.Error("[AdService] ApiManager IsInit==false, can't reset ad capping?");
            }
        }
    }
}
