/*
 * Starts the game's backend client, keeps the player's save object (UserData) and exposes its
 * fields through properties that also copy values into TGTraits and refresh ItemCounter displays.
 * Start waits for the config and CharmKing singletons, then Init runs TgInit, which installs
 * config checks, creates UserData and calls TGApi.Init; the success callback logs in, restores any
 * legacy save, fills context traits, starts Facebook setup and starts the life timer. Lives
 * regenerate through UpdateLives, which catches up elapsed time against UserData.next_life_at and
 * keeps at most one countdown coroutine running. Saves go through TGApi.SaveData, either at once,
 * at the end of the frame, or after a merged delay. Other code reacts through Messenger broadcasts
 * and the static Action hooks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;
using Facebook.Unity;
using Newtonsoft.Json.Linq;
using SyleRex.TG;
using SyleRex.TG.General;
using SyleRex.TG.Mediator;
using SharedCore;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.EventSystems;

public class ApiManager : MonoSingleton<ApiManager>
{
    /// <summary>
    /// Config keys read by CheckForAppUpdate. Each value is a version string compared with
    /// CharmKing.AppVersion. A missing optional key skips the whole check, while a missing forced
    /// key only skips the forced part.
    /// </summary>
    private const string _optionalVersionUpdateConfigKey = "build_update.optional_update_version_from";
    private const string _forcedVersionUpdateConfigKey   = "build_update.forced_update_version_from";

    /// <summary>
    /// Set to true as soon as WaitShowAppUpdate starts, even while it still waits for the UI. It is
    /// cleared only by UpdateGameVersionDone when the OnUpdateGameVersionDone message arrives.
    /// </summary>
    public static bool IsShowingAppUpdate { get; private set; }

    public static class Events
    {
        /// <summary>
        /// Message names sent through Messenger. RequestUpdateTraitValues is also listened to by
        /// this class (see OnEnable) to copy balances into TGTraits again.
        /// </summary>
        public const string OnUnlimitedLivesEnded = "ApiManager.OnUnlimitedLivesEnded";
        public const string OnUnlimitedLivesSet = "ApiManager.OnUnlimitedLivesSet";
        public const string RequestUpdateTraitValues = "ApiManager.RequestUpdateTraitValues";
    }

    /// <summary>
    /// Assigned a new instance in TgInit before TGApi.Init receives it. The wrapper properties
    /// below use it without null checks, so they need Init to have reached that point first.
    /// </summary>
    public UserData UserData;

    /// <summary>
    /// Handle of the one life countdown that is running, either LifeTimerRoutine or
    /// UnlimitedLifeTimerRoutine. UpdateLives stops it before starting another, so two countdowns
    /// never tick at once.
    /// </summary>
    UnityEngine.Coroutine    _lifeCoroutine;

    /// <summary>
    /// Seconds left until the next regenerated life. It is -1 when lives are full, counted down
    /// once a second by LifeTimerRoutine, and capped at NextLifeInSeconds by its readers.
    /// </summary>
    int _nextLifeTimer;
    /// <summary>
    /// Seconds of unlimited lives left as last worked out by UnlimitedLifeTimerRoutine. It becomes
    /// -1 once unlimited lives end. Only that coroutine refreshes it.
    /// </summary>
    int _unlimitedLifeTimer;

    public int GamesThisSession;

    /// <summary>
    /// Set by DelayedFacebookInit so that FacebookPreInit does not start a second Facebook
    /// initialisation after one has been asked for.
    /// </summary>
    bool delayedFbInit;

    /// <summary>
    /// Cached so the repeating 30-second session check in WaitCheckForNewSession does not create a
    /// new wait object on every cycle.
    /// </summary>
    WaitForSeconds waitForSeconds_30 = new WaitForSeconds(30);

    public const string OnConfigUpdated = "ApiManager.OnConfigUpdated";
    public const string OnConfigMutationsUpdated = "ApiManager.OnConfigMutationsUpdated";
    public const string OnPreparingConfigDownloaded = "ApiManager.OnPreparingConfigDownloaded";

    public const string OnUpdateGameVersion = "OnUpdateGameVersion";
    public const string OnUpdateGameVersionDone = "OnUpdateGameVersionDone";

    /// <summary>
    /// Upper limit enforced by GainLife and the regeneration loop in UpdateLives. NextLifeInSeconds
    /// is 1800 seconds, so one life returns every 30 minutes.
    /// </summary>
    public const int MaxLives = 5;
    public const int NextLifeInSeconds = 1800;

    public static string PQID
    {
        // Returns null instead of the all-zero Guid text when TGApi has not assigned a user id
        // yet.
        get { return TGApi.UserId == default(Guid) ? null : TGApi.UserId.ToString(); }
    }

    private void OnEnable()
    {
        // Listeners are added on enable and removed in OnDisable, so a disabled manager misses
        // update-done and trait-refresh messages.
        Messenger.AddListener(OnUpdateGameVersionDone, UpdateGameVersionDone);
        Messenger.AddListener(Events.RequestUpdateTraitValues, UpdateTraitValues);
    }

    private void OnDisable()
    {
        Messenger.RemoveListener(OnUpdateGameVersionDone, UpdateGameVersionDone);
        Messenger.RemoveListener(Events.RequestUpdateTraitValues, UpdateTraitValues);
    }

    protected override void Awake()
    {
        base.Awake();

        // Subscribed once in Awake and never removed here. Every game-event enrollment resets that
        // event type's per-level win and play counters.
        TGConfig.OnGameEventEnroll += ReactToEventEnroll;
    }

    IEnumerator Start()
    {
        // Init runs only after both singletons exist, because the callbacks it triggers read
        // JALDATIX.Config.Instance and call CharmKing.InitModules.
        yield return new WaitUntil(JALDATIX.Config.HasInstance);
        yield return new WaitUntil(CharmKing.HasInstance);
        Init();
    }

    //This just loads apimanager functionality. 
    public void Init()
    {
        // Everything in this callback runs only after TGApi.Init reports success. If TgInit
        // throws, none of it happens.
        TgInit(() =>
        {
            // The login callback reads this flag whenever login completes. If login finishes
            // before RestoreLegacySaveFile returns, the callback still sees false and skips its
            // extra save.
            bool restored = false;

            TGApi.Login(() =>
            {
                Debug.Log("LOGIN SUCCESS");
                IsLoggedIn = true;
                // A restored legacy save is written again once login has succeeded, in addition to
                // the save done inside RestoreLegacySaveFile.
                if (restored)
                {
                    TGApi.SaveData();
                }
            });
            restored = RestoreLegacySaveFile();

            // PostLoad runs after the legacy restore, so it sees data that may have been
            // overwritten by LoadFromLocalProfile.
            UserData.PostLoad();

            // IsInit is set before the OnInitialized hook fires, so subscribers already see the
            // manager as initialised. IsFramesAfterInit becomes true one frame later.
            IsInit = true;
            OnInitialized();
            StartCoroutine(SetFramesAfterInit());
            FacebookPreInit();
            InitContextValues(restored);

            // SoftInit calls UpdateLives, which catches up lives earned while the app was closed
            // and starts the right countdown. CharmKing modules are initialised last, after all
            // user data is ready.
            SoftInit();
            CharmKing.InitModules();
        });
    }

    private void UpdateTraitValues()
    {
        // Copies the current currency, scroll, life and boost balances into TGTraits.Economy. It
        // is called through the RequestUpdateTraitValues message. Cherry and gold counters are
        // refreshed; the other balances update traits only.
        TGTraits.Economy.CherryBalance = UserData.cherry_balance;
        ItemCounter.RefreshCherry();
        TGTraits.Economy.GoldBalance = UserData.currency_balance;
        ItemCounter.RefreshGold();
        TGTraits.Economy.ScrollBalance = UserData.Scrolls;
        TGTraits.Economy.LifeBalance = UserData.lives;

        TGTraits.Economy.IGBArrowBalance = Boost.GetQuantity(Boost.Type.IGBArrow);
        TGTraits.Economy.PGB3MovesBalance = Boost.GetQuantity(Boost.Type.PGB3Moves);
        TGTraits.Economy.IGBCharmBombBalance = Boost.GetQuantity(Boost.Type.IGBCharmBomb);
        TGTraits.Economy.PGBMagicWandBalance = Boost.GetQuantity(Boost.Type.PGBMagicWand);
        TGTraits.Economy.IGBSuperVolleyBalance = Boost.GetQuantity(Boost.Type.IGBSuperVolley);
        TGTraits.Economy.PGBArrowVolleyBalance = Boost.GetQuantity(Boost.Type.PGBArrowVolley);
        TGTraits.Economy.IGBSuperCharmStarBalance = Boost.GetQuantity(Boost.Type.IGBSuperCharmStar);
    }

    private void FacebookPreInit()
    {
        // Restore FB token if data was migrated from Cocos game version
        Debug.Log("CKFB| IsFacebookRestored: " + CharmKingCocosSaveFilUtil.IsFacebookRestored);
        // The Facebook token is restored from the migrated save at most once, guarded by the
        // IsFacebookRestored flag kept by the save-file util.
        if (!CharmKingCocosSaveFilUtil.IsFacebookRestored)
        {
            CharmKingCocosSaveFilUtil.RestoreCocosFacebookToken();
        }

        if (!delayedFbInit)
        {
            // Starts Facebook setup with no extra delay unless DelayedFacebookInit already ran and
            // started its own coroutine.
            DelayedFacebookInit(0f);
        }
    }

    void TgInit(Action onSuccess)
    {
        // Returning false from this callback rejects a downloaded config. CheckForAppUpdate runs
        // first, so an update prompt can appear even for a config that is then rejected.
        TGConfig.ConfigAvailabilityCustomChecking = tgConfig =>
        {
            CheckForAppUpdate(tgConfig);

            // An empty or missing build_version accepts the config without any version check.
            var miminumVersion = tgConfig.GetString("build_version");
            if (!string.IsNullOrEmpty(miminumVersion))
            {
                var cmpconf = miminumVersion.Split('.');
                var cmpgame = Application.version.Split('.');

                if (cmpconf.Length > 0 && cmpgame.Length > 0)
                {
                    // Only major and minor are compared; patch is forced to 0. Example: game 2.5.3
                    // against build_version 2.6.1 compares 2.5.0 with 2.6.0, so the config is
                    // rejected. Game 2.6.9 against 2.6.1 compares equal, so it is accepted. Both
                    // versions need at least two dot-separated parts.
                    var tgVersion = (cmpgame[0] + "." + cmpgame[1] + ".0");
                    var tgMinimum = (cmpconf[0] + "." + cmpconf[1] + ".0");

                    if (!CompareSemanticVersions(tgVersion, tgMinimum))
                    {
                        Debug.Log("Config not applied, game version(" + tgVersion + ") is less than downloaded(" + tgMinimum + ")");
                        return false;
                    }
                }
            }

            return true;
        };

        // Every game event is accepted; no extra rule is applied to event availability.
        TGConfig.GameEventAvailabilityCustomChecking = tgGameEvent =>
        {
            return true;
        };

        // Downloaded configs are only passed on as the OnPreparingConfigDownloaded message; they
        // are not applied here.
        TGConfig.OnConfigDownloaded += OnAppConfigDownloaded;

        UserData = new UserData();

        try
        {
            // On success the update check runs against the current root config, if one exists, and
            // then onSuccess (the rest of Init) is called.
            TGApi.Init(UserData, () =>
            {
                Debug.Log("CurrentConfigVersion: " + TGConfig.ConfigVersion);
                var node = TGConfig.GetRootNode();
                if (node != null)
                {
                    CheckForAppUpdate(TGConfig.GetRootNode());
                }

                if (onSuccess != null)
                    onSuccess();
            });
        }
        catch (Exception e)
        {
            Debug.LogError("TGApi.Init failed! Exception: " + e);
            // The exception is logged and rethrown, so Init's callback never runs and the caller
            // sees the failure.
            throw;
        }
    }

    private bool RestoreLegacySaveFile()
    {
        // Returns true when a legacy save existed and no exception was thrown, even if
        // ReadUserData returned null. Returns false when there is nothing to restore or when
        // reading or loading throws; in that case the old data is not removed.
        if (OldSaveManager.CanRestoreOldSave)
        {
            try
            {
                var data = OldSaveManager.ReadUserData();
                if (data != null)
                {
                    UserData.LoadFromLocalProfile(data);

                    // Saves right after loading, before the old save is deleted, so the migrated
                    // data is written first.
                    TGApi.SaveData();

                    // Keeps the legacy id so AppUpgradeEventMonitor can report the migration.
                    AppUpgradeEventMonitor.LegacyId = data.legacy_id;

                    Debug.Log("Legacy save data restored!");
                }

                // The old save is removed whether or not data was read, so a later launch no
                // longer sees a restorable save.
                OldSaveManager.RemoveSaveData();
                
                PlayerPrefs.SetInt("userDataJson_restored", 1);

                return true;
            } 
            catch (Exception e)
            {
                // Returning false here means Init does not save again after login and
                // InitContextValues skips copying the restored balances.
                Debug.LogError("RestoreLegacySaveFile error: " + e);
                
                return false;
            }
        }

        return false;
    }

    public void DelayedFacebookInit(float wait = .5f)
    {
        // Setting this flag before the coroutine starts stops FacebookPreInit from starting a
        // second initialisation.
        delayedFbInit = true;
        StartCoroutine(WaitFacebookInit(wait));
    }

    IEnumerator WaitFacebookInit(float wait = .5f)
    {
        // Checks once per frame until the FacebookAssistant service exists, then applies the
        // optional delay before calling DoInit.
        while(!MonoService<FacebookAssistant>.HasInstance())
        {
            yield return null;
        }
        
        if (wait > 0)
        {
            yield return new WaitForSeconds(wait);
        }

        MonoService<FacebookAssistant>.Instance.DoInit(()=>
        {
            Debug.Log("CKFB| DelayedFacebookInit completed");
        });
    }

    private static void CheckForAppUpdate(TGConfigRoot config)
    {
        string optionalVersion;
        // A missing optional key returns at once, so the forced threshold is not checked either.
        if (!config.TryGetString(_optionalVersionUpdateConfigKey, out optionalVersion))
        {
            Debug.LogWarning(string.Format("Config missing key {0}", _optionalVersionUpdateConfigKey));
            return;
        }

        bool isBehindOptionalVersion = false;
        bool isBehindForcedVersion = false;

        if (!String.IsNullOrEmpty(optionalVersion))
        {
            var tgMinimum = optionalVersion;
            // Counts as behind when the app version equals the threshold string or is lower by
            // numeric comparison. Example: AppVersion 3.1.0 with threshold 3.1.0 is behind, while
            // 3.1.1 is not.
            isBehindOptionalVersion = CharmKing.AppVersion == tgMinimum || !CompareSemanticVersions(CharmKing.AppVersion, tgMinimum);
        }

        string forcedVersion;
        if (config.TryGetString(_forcedVersionUpdateConfigKey, out forcedVersion) && !String.IsNullOrEmpty(forcedVersion))
        {
            var tgMinimum = forcedVersion;
            isBehindForcedVersion = CharmKing.AppVersion == tgMinimum || !CompareSemanticVersions(CharmKing.AppVersion, tgMinimum);
        }

        // A forced result wins when both apply, because ShowAppUpdate receives only the forced
        // flag.
        if (isBehindOptionalVersion || isBehindForcedVersion)
        {
            Log.Message("Showing app update (optional/forced): " + isBehindOptionalVersion + "/" + isBehindForcedVersion);

            // Goes through the singleton Instance because this method is static.
            Instance.ShowAppUpdate(isBehindForcedVersion);
        }
    }


    /// <summary>
    /// Check if game should update it's config, by downloading a newer one from the server, if available.
    /// </summary>
    /// <param name="withExperiments">If true, also request server-side experiment update.</param>
    /// <remarks>
    /// This method will return false if the config is already on the newest version.
    /// Use it to optionally skip something (like showing a loading screen etc).
    /// </remarks>
    /// <returns>Returns true if a newer config is found.</returns>
    public static bool CheckConfigUpdates(bool withExperiments = true)
    {
        // Exactly one message goes out per call: OnConfigUpdated when a newer config was taken, or
        // OnConfigMutationsUpdated after the mutations of the current config are recalculated.
        var gotConfigUpdate = TGConfig.CheckConfigUpdates(withExperiments);

        if (gotConfigUpdate)
        {
            Messenger.Broadcast(OnConfigUpdated);
            return true;
        }
        TGConfig.RecalculateConfigMutations();
        Messenger.Broadcast(OnConfigMutationsUpdated);
        return false;
    }

    void OnAppConfigDownloaded()
    {
        // Passes the download notice on to listeners without changing any state.
        Messenger.Broadcast(OnPreparingConfigDownloaded);
    }

    /// <summary>
    /// Holds DateTime.MinValue until the install-date key exists. InstallDate parses the stored
    /// string again on every read.
    /// </summary>
    static DateTime _installDate = DateTime.MinValue;
    const string    _installDateKey = "_installDateKey";

    public static DateTime InstallDate
    {
        get
        {
            // The value is stored by InitContextValues on first launch as DateTime.Now.ToString()
            // and parsed back here. Before that it returns DateTime.MinValue.
            if (PlayerPrefs.HasKey(_installDateKey))
                _installDate = DateTime.Parse(PlayerPrefs.GetString(_installDateKey));

            return _installDate;
        }
    }

    #region User Data Values

    public List<string> SendLivesExcludeList
    {
        get
        {
            return UserData.SendLivesExcludeList;
        }
        set
        {
            UserData.SendLivesExcludeList = value;
        }
    }

    public List<string> LiveRequestExcludeList
    {
        get
        {
            return UserData.LiveRequestExcludeList;
        }
        set
        {
            UserData.LiveRequestExcludeList = value;
        }
    }

    /// <summary>
    /// Fills player-context traits at startup. It is called once from Init with whether a legacy
    /// save was restored.
    /// </summary>
    void InitContextValues(bool restoredFromCocosData)
    {
        // The install date is written only when the key is absent, so it stays at the first launch
        // that reached this code.
        if (!PlayerPrefs.HasKey(_installDateKey))
        {
            //We can't know when this refactor is working, so we just store the installdate
            //in playerprefs instead of keeping this thing in the saveobj from now on.
            PlayerPrefs.SetString(_installDateKey, DateTime.Now.ToString());
        }

        // Sound, music and push-alert settings are copied as the current values on each launch.
        TGTraits.PlayerProfile.MusicEnabled = !JALDATIX.Config.Instance.IsMusicMute();
        TGTraits.PlayerProfile.SoundFXEnabled = !JALDATIX.Config.Instance.IsSoundMute();
        TGTraits.PlayerProfile.AlertsEnabled = SyleRexNativeServices.GetPushNotificationsEnabled();

        // Days at highest level
        if (UserData.Context.DaysAtHighestLevelStart > DateTime.MinValue)
            UserData.Context.DaysAtHighestLevel_Player = (DateTime.Now - UserData.Context.DaysAtHighestLevelStart).Days;

        // The day count above updates only once a start date is recorded and keeps whole days (2
        // days 23 hours gives 2). The highest-level trait and context both take CurrentLevel,
        // which is UserData.current_level.
        TGTraits.GameActivity.HighestLevel_Player = CurrentLevel;

        UserData.Context.HighestLevel_Player = CurrentLevel;

        // Only after a legacy restore are currency, life and every boost balance pushed into
        // traits. Boost balances go through a reflection lookup named after each enum value.
        if (restoredFromCocosData)
        {
            TGTraits.Economy.CherryBalance = UserData.cherry_balance;
            TGTraits.Economy.GoldBalance = UserData.currency_balance;
            TGTraits.Economy.LifeBalance = UserData.lives;

            foreach (Boost.Type boostType in Enum.GetValues(typeof(Boost.Type)))
            {
                SetContextItemBalanceDevice(boostType, Boost.GetQuantity(boostType));
            }
        }

        // LastActiveAt is copied to the context and then to TGTraits, because the trait keeps its
        // own separate value.
        if (TGTelemetry.LastActiveAt.HasValue)
        {
            UserData.Context.LastActiveAt_Player = TGTelemetry.LastActiveAt.Value;
            TGTraits.GameEngagement.LastActiveAt_Player = UserData.Context.LastActiveAt_Player; //TGTraits has its own value, must synch
        }

        // Each property is given its own current value, so whatever its setter does runs again
        // with the stored value.
        UserData.PayerModelScore = UserData.PayerModelScore;
        UserData.StarterPackPaid_Player = UserData.StarterPackPaid_Player;
        UserData.StarterPackPaid = UserData.StarterPackPaid;
        UserData.StarterPackPaidAmount_Player = UserData.StarterPackPaidAmount_Player;
        UserData.StarterPackPaidAmount = UserData.StarterPackPaidAmount;

        // A new session already merges device context values inside
        // CheckForNewSessionAndAdEligibility, so this branch covers the not-new case. The merge
        // runs exactly once here either way.
        if (!CheckForNewSessionAndAdEligibility())
        {
            UserData.MergeAllDeviceContextValues(null);
        }

        try
        {
            // A failure to read the country code is only logged, and the Country trait keeps its
            // previous value.
            string countryCode = DeviceUtility.GetCountryCode();
            TGTraits.CharmKingExtensions.Country = countryCode;
        }
        catch (Exception e)
        {
            Debug.LogError("Set default geo data country code exception: " + e);
        }
    }

    const string LastAdCalcKey = "LastAdCalcKey";
    
    bool CheckForNewSessionAndAdEligibility()
    {
        // IncrementSessionsPlayedPerDay returns whether a new session started. Each call schedules
        // one more call 30 seconds later, so the single call from InitContextValues becomes a
        // repeating check.
        bool newSession = UserData.IncrementSessionsPlayedPerDay();
        if (newSession)
        {
            UserData.MergeAllDeviceContextValues(null);

            // Only recalc once per day
            var lastAdCalcString = PlayerPrefs.GetString(LastAdCalcKey);
            var today = DateTime.Now;
            // Cut to midnight of today, so ad eligibility is worked out at most once per calendar
            // day.
            today = new DateTime(today.Year, today.Month, today.Day);
            if (string.IsNullOrEmpty(lastAdCalcString))
            {
                // With no stored date, MinValue is used, so the first check ever always
                // recalculates. A stored string that fails to parse skips the recalculation.
                lastAdCalcString = DateTime.MinValue.ToString();
            }

            DateTime lastAdCalcTime;
            if (DateTime.TryParse(lastAdCalcString, out lastAdCalcTime))
            {
                // Example: stored midnight yesterday is earlier than today, so it recalculates and
                // stores today's midnight. A later check the same day finds equal dates and skips.
                if (lastAdCalcTime < today)
                {
                    UserData.CalculateAdEligible();
                    PlayerPrefs.SetString(LastAdCalcKey, today.ToString());
                }
            }
        }

        StartCoroutine(WaitCheckForNewSession());
        return newSession;
    }

    public IEnumerator WaitCheckForNewSession()
    {
        // Uses the cached 30-second wait and then runs the check again, which starts the next
        // wait.
        yield return waitForSeconds_30;
        CheckForNewSessionAndAdEligibility();
    }

    /// <summary>
    /// Set Fingerprint context value on server.
    /// </summary>
    /// <param name="key">key</param>
    /// <param name="data">data dictionary</param>
    /// <param name="callback"></param>
    public void SetFingerprintContext(string key, Dictionary<string, object> data, Action<Exception> callback = null)
    {
        // Null data returns without calling the callback. A serialization failure below does the
        // same after logging.
        if (data == null)
        {
            return;
        }

        JObject jsonObject = null;

        try
        {
            // Newtonsoft serialization can throw for values it cannot convert. Those errors are
            // caught and logged, and no server call is made.
            jsonObject = JObject.FromObject(data);
        }
        catch (Exception e)
        {
            Debug.LogError(e);
            return;
        }

        if (jsonObject == null)
        {
            return;
        }

        // The callback gets null on success and the exception on failure, and is skipped when none
        // was given.
        TGVendorUserData.SetVendorUserData(key, jsonObject, () =>
        {
            if (callback != null)
            {
                callback(null);
            }
        }, exception =>
        {
            if (callback != null)
            {
                callback(exception);
            }
        });
    }

    #endregion

    #region DAPI Functions

    public void ShowAppUpdate(bool bForceUpdate)
    {
        StartCoroutine(WaitShowAppUpdate(bForceUpdate));
    }

    IEnumerator WaitShowAppUpdate(bool bForceUpdate)
    {
        // The flag is raised before waiting, so IsShowingAppUpdate is true while the UI is still
        // loading.
        IsShowingAppUpdate = true;

        // The broadcast waits until UIAssistant and CharmKing exist, so a listener that shows the
        // prompt can rely on them.
        yield return new WaitUntil(() => UIAssistant.Instance != null && CharmKing.HasInstance());

        // Sends whether the update is forced. The flag is cleared only when
        // OnUpdateGameVersionDone comes back.
        Messenger.Broadcast(OnUpdateGameVersion, bForceUpdate);
    }

    void UpdateGameVersionDone()
    {
        IsShowingAppUpdate = false;
    }

    #endregion

    #region Tutorial, Dialog and Message

    #region Version Update

    /// <summary>
    /// Returns true when installed is greater than or equal to required, comparing major, minor and
    /// patch as integers. Two-part versions get a patch of 0. Example: "2.10" against "2.9.5" gives
    /// [2,10,0] against [2,9,5]; minor 10 &gt; 9, so true. Parts must be numeric, because int.Parse
    /// throws otherwise. Each version needs at least two parts, and parts after the third are
    /// ignored.
    /// </summary>
    public static bool CompareSemanticVersions(string installed, string required)
    {
        string[] installArr = installed.Split('.');
        string[] requireArr = required.Split('.');

        List<int> numinstall = new List<int>();
        List<int> numrequire = new List<int>();

        foreach (string str in installArr)
        {
            numinstall.Add(int.Parse(str));
        }
        foreach (string str in requireArr)
        {
            numrequire.Add(int.Parse(str));
        }

        if (numinstall.Count == 2)
        {
            numinstall.Add(0);
        }

        if (numrequire.Count == 2)
        {
            numrequire.Add(0);
        }

        if (numinstall[0] > numrequire[0])
        {
            return true;
        }
        else if (numinstall[0] < numrequire[0])
        {
            return false;
        }
        else if (numinstall[1] > numrequire[1])
        {
            return true;
        }
        else if (numinstall[1] < numrequire[1])
        {
            return false;
        }
        else if (numinstall[2] > numrequire[2])
        {
            return true;
        }
        else if (numinstall[2] < numrequire[2])
        {
            return false;
        }
        else
        {
            // All three parts equal means the installed version meets the requirement.
            return true;
        }
    }

    #endregion

    #endregion

    #region Actions

    /// <summary>
    /// Each hook starts as an empty delegate, so it can be invoked without a null check.
    /// OnLivesUpdated runs at the end of every UpdateLives.
    /// </summary>
    public static Action OnLivesUpdated = () => { };
    public static Action OnUserUpdated = () => { };
    public static Action OnFriendsUpdated = () => { };
    public static Action OnInitialized = () => { };

    /// <summary>
    /// Set inside Init's success callback just before OnInitialized is invoked.
    /// </summary>
    public static bool IsInit = false;

    /// <summary>
    /// Set a frame after IsInit, once the modules started at init have had their first frame.
    /// </summary>
    public static bool IsFramesAfterInit { get; private set; }

    private IEnumerator SetFramesAfterInit()
    {
        // Waits one frame so modules started during Init get their first frame before
        // IsFramesAfterInit turns true.
        yield return null;
        IsFramesAfterInit = true;
    }
    /// <summary>
    /// Set only by the TGApi.Login success callback in Init; nothing here sets it back to false.
    /// </summary>
    public static bool IsLoggedIn = false;

    public void SoftInit() //This just loads apimanager functionality.
    {
        // Runs the life catch-up and starts the matching timer coroutine.
        UpdateLives();
    }

    public List<UserData.Score> ScoresForFriend(FacebookAssistant.FacebookFriendData friend)
    {
        // Assumes the friend's profile object is a UserData; the cast throws InvalidCastException
        // otherwise.
        return ((UserData)friend.Profile).score;
    }

    /// <summary>
    /// Unix seconds at which the next life arrives, stored in UserData. -1 means no regeneration is
    /// scheduled.
    /// </summary>
    int NextLifeAtClient
    {
        get
        {
            return UserData.next_life_at;
        }
        set
        {
            UserData.next_life_at = value;
        }
    }

    public int NextLifeInCalculated()
    {
        // Seconds until the next life. The result is negative when that moment has passed, and
        // very negative when the stored value is -1.
        return NextLifeAtClient - Utility.TimeUnixCurrent();
    }

    public int Lives
    {
        get
        {
            return UserData.lives;
        }

        private set
        {
            // Every write also updates the LifeBalance trait and the life counter display. It does
            // not touch the regeneration timer.
            UserData.lives = value;
            TGTraits.Economy.LifeBalance = UserData.lives;
            ItemCounter.RefreshLife();
        }
    }

    public void SetLives(int amount)
    {
        // Does not clamp to MaxLives or call UpdateLives, so the countdown changes only at the
        // next UpdateLives.
        Lives = amount;
    }

    public bool UnlimitedLivesActive()
    {
        // Reads UnlimitedLivesEndTime, whose getter clears an expired end time and broadcasts
        // OnUnlimitedLivesEnded.
        return DateTime.UtcNow < UnlimitedLivesEndTime;
    }

    /// <summary>
    /// Only use this function in time sensitive contexts like update, where it is significantly faster, but the returned value is not accurate
    /// </summary>
    /// <returns></returns>
    public bool UnlimitedLivesActiveFast()
    {
        // Only UnlimitedLifeTimerRoutine refreshes this value, and UpdateLives starts that
        // coroutine only when lives are at MaxLives.
        return _unlimitedLifeTimer > 0;
    }

    public DateTime UnlimitedLivesEndTime
    {
        get
        {
            // The first read after expiry resets the end time to MinValue and broadcasts the ended
            // message. Later reads fail the MinValue test, so the message goes out once per
            // expiry.
            if (this.UserData.UnlimitedLivesEndTime != DateTime.MinValue && DateTime.UtcNow > this.UserData.UnlimitedLivesEndTime)
            {
                this.UserData.UnlimitedLivesEndTime = DateTime.MinValue;
                Messenger.BroadcastMainThread(Events.OnUnlimitedLivesEnded);
            }

            return this.UserData.UnlimitedLivesEndTime;
        }

        private set
        {
            var currentTime = DateTime.UtcNow;

            // Only a later end that is also in the future is accepted, so this setter can extend
            // unlimited lives but never shorten or cancel them.
            if (value > this.UserData.UnlimitedLivesEndTime && value > currentTime)
            {
                // If there is an unlimited lives set refill the users lives
                this.Lives                      = MaxLives;
                // Lives are refilled to MaxLives and the pending next-life time is cleared, since
                // lives are not counted while unlimited is active.
                this.UserData.UnlimitedLivesEndTime     = value;
                this.NextLifeAtClient                   = -1;

                Messenger.BroadcastMainThread(Events.OnUnlimitedLivesSet);
            }
        }
    }

    public void AddUnlimitedLivesTime(int minutes)
    {
        // Extends from the current end if unlimited lives are active, otherwise from now.
        // TimeSpan(0, minutes, 1) adds one extra second. Example: active for 10 more minutes,
        // adding 30 sets the end to 40 minutes and 1 second from now.
        UnlimitedLivesEndTime = (UnlimitedLivesEndTime > DateTime.UtcNow ? UnlimitedLivesEndTime : DateTime.UtcNow) + new TimeSpan(0, minutes, 1);

        // Runs UpdateLives so the unlimited countdown coroutine replaces any life countdown.
        UpdateLives();
    }

    public void CancelUnlimitedLives()
    {

    }

    public int GainLife(int count)
    {
        // Returns how many lives were added. During unlimited lives it adds none.
        if (UnlimitedLivesActive())
        {
            return 0;
        }

        if (Lives + count > MaxLives)
        {
            // Clamps so lives never go over MaxLives. Example: Lives 3, count 4 becomes 2 and
            // Lives reaches 5. With lives already full, count becomes 0 and the method returns
            // before UpdateLives.
            count = MaxLives - Lives;
        }

        if (count == 0)
        {
            return 0;
        }

        // Calls UpdateLives after adding, so a full life total stops the countdown and clears the
        // next-life time.
        Lives += count;

        UpdateLives();

        return count;
    }

    public void ConsumeLife()
    {
        // Unlimited lives are not used up, and nothing is saved in that case.
        if (UnlimitedLivesActive())
        {
            return;
        }

        // Lives never go below 0. Even at 0, UpdateLives and a full save still run.
        if (Lives > 0)
        {
            Lives--;
        }

        UpdateLives();

        // Saves through TGApi.SaveData right away, unlike the deferred SaveLocal used after
        // catch-up.
        Save();
    }

    public void UpdateLives()
    {
        // Stops the running countdown first, because one of the branches below starts a
        // replacement.
        if (_lifeCoroutine != null)
        {
            StopCoroutine(_lifeCoroutine);
            _lifeCoroutine = null;
        }

        var     received    = false;
        var     time_unix   = Utility.TimeUnixCurrent();
        int     next_life_at;

        if(NextLifeAtClient == -1)
        {
            // No time is pending, so the next life is scheduled a full NextLifeInSeconds from now.
            next_life_at = time_unix + NextLifeInSeconds;
        }
        else 
        {
            next_life_at = NextLifeAtClient;

            // Catch-up for time spent away. Example: Lives 2 and next_life_at = now-4000 gives 3
            // (now-2200), 4 (now-400), then 5 (now+1400), and the loop stops at MaxLives. Example:
            // Lives 1 and now-100 gives 2 with the next life at now+1700, so the partial wait is
            // kept.
            while (next_life_at <= time_unix && Lives < MaxLives)
            {
                Lives++;
                next_life_at += NextLifeInSeconds;
                received = true;
            }

            // Setting -1 here lets the branch below store the caught-up next_life_at and start a
            // countdown from it.
            if (Lives < MaxLives)
            {
                NextLifeAtClient = -1;
            }
        }

        if (Lives == MaxLives)
        {
            // When full, both the stored time and the countdown are cleared. With unlimited
            // active, the unlimited countdown runs instead.
            NextLifeAtClient = -1;
            _nextLifeTimer = -1;

            if (UnlimitedLivesActive())
            {
                _lifeCoroutine = StartCoroutine(UnlimitedLifeTimerRoutine());
            }
        }
        else if (Lives < MaxLives && NextLifeAtClient == -1)
        {
            // The countdown starts from the stored time, so a next life due in 1700 seconds ticks
            // down from 1700, not from 1800. Lives above MaxLives, possible through SetLives, fall
            // through both branches and start no timer.
            NextLifeAtClient = next_life_at;
            _nextLifeTimer = NextLifeAtClient - time_unix;

            _lifeCoroutine = StartCoroutine(LifeTimerRoutine());
        }

        // Only lives gained by catch-up trigger a save here, and it is an immediate SaveLocal.
        if(received)
        {
            SaveLocal();
        }

        ItemCounter.RefreshLifeTimer();

        // OnLivesUpdated fires on every call, whether or not anything changed.
        OnLivesUpdated();
    }

    int GetTimeUntilUnlimitedLivesFinishUnix()
    {
        // Whole seconds until unlimited lives end; the fraction is dropped.
        return (int)(UnlimitedLivesEndTime - DateTime.UtcNow).TotalSeconds;
    }

    public int GetSecondsForTimer()
    {
        // During unlimited lives this returns the cached per-second value. Otherwise it returns
        // the next-life countdown capped at NextLifeInSeconds, or -1 when lives are full.
        if (UnlimitedLivesActive())
            return _unlimitedLifeTimer;

        if (_nextLifeTimer > NextLifeInSeconds)
        {
            // if nextLifeTimer is greater than the default time to next life, then it means that user changed the time on his device
            // so reset it to the default value
            _nextLifeTimer = NextLifeInSeconds;
        }
        return _nextLifeTimer;
    }

    public int GetSecondsForNextLifeStatusChange()
    {
        // Unlike GetSecondsForTimer, this works out the unlimited remainder fresh from the end
        // time instead of using the cached value.
        if(UnlimitedLivesActive())
            return GetTimeUntilUnlimitedLivesFinishUnix();

        if (_nextLifeTimer > NextLifeInSeconds)
        {
            // if nextLifeTimer is greater than the default time to next life, then it means that user changed the time on his device
            // so reset it to the default value
            _nextLifeTimer = NextLifeInSeconds;
        }
        return _nextLifeTimer;
    }

    IEnumerator LifeTimerRoutine()
    {
        if (_nextLifeTimer > NextLifeInSeconds)
        {
            // if nextLifeTimer is greater than the default time to next life, then it means that user changed the time on his device
            // so reset it to the default value
            _nextLifeTimer = NextLifeInSeconds;
        }

        // One timer object is reused for every tick and reset after each wait, instead of making a
        // new one every second.
        WaitTimer waitOneSecondRealtime = new WaitTimer(1f);
        while (true)
        {
            yield return waitOneSecondRealtime;
            waitOneSecondRealtime.Reset(0);

            // Counts down one second per tick and refreshes the displayed timer each time.
            _nextLifeTimer--;

            ItemCounter.RefreshLifeTimer();

            if (_nextLifeTimer <= 0)
            {
                // Clearing the stored time lets GainLife's UpdateLives schedule a fresh full
                // interval from now. That UpdateLives stops this coroutine through _lifeCoroutine
                // and starts a new one if lives are still below the maximum.
                NextLifeAtClient = -1;

                this.GainLife(1);
            }
        }
    }

    IEnumerator UnlimitedLifeTimerRoutine()
    {
        // Worked out once before the loop so the first display refresh already shows the remaining
        // time.
        _unlimitedLifeTimer = GetTimeUntilUnlimitedLivesFinishUnix();

        WaitTimer waitOneSecondRealtime = new WaitTimer(1f);

        ItemCounter.RefreshLifeTimer();

        while (_unlimitedLifeTimer >= 0)
        {
            yield return waitOneSecondRealtime;
            waitOneSecondRealtime.Reset(0);

            // The loop ends when unlimited lives are no longer active. That check goes through the
            // end-time getter, which broadcasts OnUnlimitedLivesEnded once.
            if (!UnlimitedLivesActive())
            {
                _unlimitedLifeTimer = -1;
            }
            else
            {
                _unlimitedLifeTimer = GetTimeUntilUnlimitedLivesFinishUnix();
            }
            ItemCounter.RefreshLifeTimer();
        }

        // A last refresh after the loop so the display shows the ended state.
        ItemCounter.RefreshLifeTimer();
    }

    public static bool IsLifeMaxedOut()
    {
        // Uses Unity's object-to-bool conversion, so it returns false when no instance exists or
        // it was destroyed. Otherwise it is true during unlimited lives or at MaxLives or more.
        return Instance && ( Instance.UnlimitedLivesActive() || Instance.Lives >= MaxLives );
    }

    public void Save()
    {
        // Immediate save with no delay or merging.
        TGApi.SaveData();
    }

    /// <summary>
    /// Three modes. With waitToSave it schedules a merged save. Example: SaveLocal(false, 2) starts
    /// a 2-second timer; 0.5s later SaveLocal(false, 1) keeps max(1.5, 1) = 1.5; SaveLocal(false,
    /// 3) raises it to 3. With waitForEndOfFrame, all calls in one frame share one save. Otherwise
    /// it saves at once.
    /// </summary>
    public void SaveLocal(bool waitForEndOfFrame = false, float waitToSave = 0f)
    {
        if (waitToSave > 0)
        {
            // Wait longer than other saves to prevent spamming saves on things that can repeat, e.g. buffs
            // Since there may be multiple calls to SaveLocal that want to wait, here we ensure that the wait 
            // time closest to the start of its wait is used. This is important because each SaveLocal resets 
            // the wait, so resetting it repeatedly is undesirable. Therefore this operates on the principle that 
            // saving earlier rather than later is preferable and each save will only reset the wait if it will increase waiting time.
            waitForEndOfFrame = false;

            if (saveTimer <= 0f) //Being extra careful here so that we do not spawn more than one waitsavecoroutine at a time
            {
                StartCoroutine(WaitForTimeOutSave(waitToSave));
            }
            else
            {
                saveTimer = Mathf.Max(saveTimer, waitToSave);
            }

            return;
        }

        if (!waitForEndOfFrame)
        {
            TGApi.SaveData();
        }
        else if(_pendingWaitForEndOfFrameSave == null)
        {
            // A second end-of-frame request in the same frame finds the pending handle and adds
            // nothing.
            _pendingWaitForEndOfFrameSave = StartCoroutine(WaitForEndOfFrameSave());
        }
    }

    /// <summary>
    /// Greater than zero while a delayed-save coroutine is counting down. It is reduced by frame
    /// time, so it follows scaled game time.
    /// </summary>
    static float saveTimer = 0f; // static for this case, as it is shared between all ApiManager instances and is used as more of a static field anyway
    IEnumerator WaitForTimeOutSave(float wait)
    {
        // Setting the timer at the start lets calls arriving during the wait only lengthen it.
        saveTimer = wait;
        while (saveTimer > 0f)
        {
            saveTimer -= Time.deltaTime;
            yield return null;
        }

        // Save only when waiting is finished
        saveTimer = 0f;
        // Calling back with zero wait takes the immediate-save path.
        SaveLocal(false, 0);
    }

    /// <summary>
    /// Not null while an end-of-frame save is waiting, which keeps requests in the same frame from
    /// starting more coroutines.
    /// </summary>
    UnityEngine.Coroutine _pendingWaitForEndOfFrameSave;
    IEnumerator WaitForEndOfFrameSave()
    {
        yield return new WaitForEndOfFrame();

        // Cleared before saving, so a request made from here on schedules a new end-of-frame save.
        _pendingWaitForEndOfFrameSave = null;

        SaveLocal();
    }

    public int CurrencyBalance
    {
        get
        {
            return UserData.currency_balance;
        }
        set
        {
            // Not clamped. The value also goes to the GoldBalance trait and the gold counter
            // display.
            UserData.currency_balance = value;
            TGTraits.Economy.GoldBalance = UserData.currency_balance;
            ItemCounter.RefreshGold();
        }
    }

    public int CherryBalance
    {
        get
        {
            return UserData.cherry_balance;
        }
        set
        {
            // Not clamped. The value also goes to the CherryBalance trait and the cherry counter
            // display.
            UserData.cherry_balance = value;
            TGTraits.Economy.CherryBalance = UserData.cherry_balance;
            ItemCounter.RefreshCherry();
        }
    }

    public int ScrollBalance
    {
        get
        {
            return UserData.Scrolls;
        }
        set
        {
            // if scrolls have been added then reset daily tournament entry
            var diff = value - UserData.Scrolls;
            // The timestamp moves only when scrolls increase. Spending them leaves it unchanged,
            // and the daily tournament counters below depend on that date.
            if (diff > 0 && DateTime.Now > UserData.LastScrollAddedTimeStamp)
            {
                UserData.LastScrollAddedTimeStamp = DateTime.Now;
            }

            UserData.Scrolls = value;
            TGTraits.Economy.ScrollBalance = UserData.Scrolls;
        }
    }

    public DateTime LastScrollAddedTimeStamp
    {
        get
        {
            return UserData.LastScrollAddedTimeStamp;
        }
    }

    /// <summary>
    /// Number of scrolls given to the user in the RT today. Note reading this may be ineffective after flag reset if not subsequently written to
    /// </summary>
    public int RoyalTournamentScrollsGrantedToday
    {
        get
        {
            // Early out for flag reset. This generalises for safety, but early out may be simpler
            if (DateTime.Now.Date > LastScrollAddedTimeStamp.Date)
                return 0;

            // After the day of the last scroll addition has passed, the getter returns 0 but
            // leaves the stored count as it is.
            return UserData.RoyalTournamentScrollsGrantedToday;
        }
        set { UserData.RoyalTournamentScrollsGrantedToday = value; }
    }

    public int LastRoyalTournamentIdParticipation
    {
        get { return UserData.LastRoyalTournamentIdParticipation; }
        set{ UserData.LastRoyalTournamentIdParticipation = value; }
    }

    public void IncrementRoyalTournamentScrollsGrantedToday(int incr)
    {
        // Starts again from incr when the last scroll addition was on an earlier day, otherwise
        // adds to the stored count. Example: stored 3, last added yesterday, incr 2 gives 2; on
        // the same day it gives 5.
        UserData.RoyalTournamentScrollsGrantedToday = DateTime.Now.Date > LastScrollAddedTimeStamp.Date ? 
            incr : 
            incr + UserData.RoyalTournamentScrollsGrantedToday;
    }

    public int CurrentLevel
    {
        get
        {
            return UserData.current_level;
        }
        set
        {
            UserData.current_level = value;
        }
    }

    public int Version
    {
        get
        {
            return UserData.version;
        }
        set
        {
            UserData.version = value;
        }
    }

    public string LegacyId
    {
        get
        {
            return UserData.legacy_id;
        }
        set
        {
            UserData.legacy_id = value;
        }
    }

    public void ClearScores()
    {
        // Removes all score entries, whereas SetScoresToZero keeps them and zeroes their values.
        UserData.score.Clear();
    }

    public void SetScoresToZero()
    {
        for (int i = 0; i < UserData.score.Count; ++i)
        {
            UserData.score[i].score = 0;
        }
    }

    public void ClearStars()
    {
        UserData.stars.Clear();
    }

    public void SetStarsToZero()
    {
        for (int i = 0; i < UserData.stars.Count; ++i)
        {
            UserData.stars[i] = 0;
        }
    }

    public string FBUid
    {
        get
        {
            return UserData.facebook.facebook_uid;
        }
        set
        {
            UserData.facebook.facebook_uid = value;
        }
    }

    public string FBUidFirst
    {
        get 
        { 
            // Read-only here; it changes only through UpdateFirstFbUid.
            return UserData.facebook.facebook_uid_first; 
        }
    }

    /// <summary>
    /// Is a full name, as parrot from facebook.
    /// e.g. "firstname middlename lastname"
    /// </summary>
    public string FBName
    {
        get
        {
            return UserData.facebook.facebook_name;
        }
        set
        {
            UserData.facebook.facebook_name = value;
        }
    }

    /// <summary>
    /// Is a first name as parrot from facebook.
    /// e.g. "firstname"
    /// </summary>
    public string FBFirstName
    {
        get
        {
            return UserData.facebook.facebook_first_name;
        }
        set
        {
            UserData.facebook.facebook_first_name = value;
        }
    }

    /// <summary>
    /// Is a lastname as parrot from facebook.
    /// e.g. "lastname"
    /// </summary>
    public string FBLastName
    {
        get
        {
            return UserData.facebook.facebook_last_name;
        }
        set
        {
            UserData.facebook.facebook_last_name = value;
        }
    }

    public void UpdateFirstFbUid()
    {
        // Copies the current uid whenever it is non-empty, replacing any earlier value each time
        // this runs.
        if (!string.IsNullOrEmpty(this.UserData.facebook.facebook_uid))
        {
            this.UserData.facebook.facebook_uid_first = this.UserData.facebook.facebook_uid;
        }
    }

    public DateTime LastCherryTreeResetTime
    {
        get
        {
            return UserData.LastCherryTreeResetTime;
        }
        set
        {
            UserData.LastCherryTreeResetTime = value;
        }
    }

    public DateTime NextCherryTreeResetTime
    {
        get
        {
            return UserData.NextCherryTreeResetTime;
        }
        set
        {
            UserData.NextCherryTreeResetTime = value;
        }
    }

    public Dictionary<string, List<RewardData>> ScheduledRewards
    {
        get { return UserData.scheduledRewards; }
    }

    public List<UserData.DailyChallengeLevel> LastFiveDailyChallenge
    {
        get { return UserData.last_five_daily_challenges; }
    }

    public void PushSelectedDailyChallenge(int levelId)
    {
        var dcl = new UserData.DailyChallengeLevel();
        dcl.level = levelId;
        // Newest entry goes first and the oldest is trimmed, so at most five remain. Repeated
        // level ids are kept as separate entries.
        UserData.last_five_daily_challenges.Insert(0, dcl);
        while (UserData.last_five_daily_challenges.Count > 5)
        {
            UserData.last_five_daily_challenges.RemoveAt(UserData.last_five_daily_challenges.Count - 1);
        }
    }

    public bool IsSMSSent
    {
        // Stored as text. Only exactly "true" reads as true, and any other stored value reads as
        // false.
        get { return UserData.sms_sent == "true"; }
        set { UserData.sms_sent = value ? "true" : "false"; }
    }

    public int SMSShareCounter
    {
        get { return UserData.sms_share_counter; }
        set { UserData.sms_share_counter = value; }
    }

    public int SMSDialogueShownCount
    {
        // The stored text is parsed on each read; int.Parse throws if it is null or not numeric.
        get { return int.Parse(UserData.sms_dialogue_shown_count); }
        set { UserData.sms_dialogue_shown_count = value.ToString();  }
    }

    public string APNToken
    {
        get { return UserData.apn_token; }
        set { UserData.apn_token = value;  }
    }

    public int NotificationDialogueShownCount
    {
        get { return UserData.notification_dialogue_shown_count; }
        set { UserData.notification_dialogue_shown_count = value; }
    }

    public int NotificationDialogueCounter
    {
        get { return UserData.notification_dialogue_counter; }
        set { UserData.notification_dialogue_counter = value; }
    }

    #endregion Actions


    #region Local save file

    public bool Is3MovesTutorialDisplayed
    {
        get { return UserData.is_3moves_tutorial_displayed; }
        set { UserData.is_3moves_tutorial_displayed = value; }
    }

    public bool IsArrowVolleyTutorialDisplayed
    {
        get { return UserData.is_arrow_volley_tutorial_displayed; }
        set { UserData.is_arrow_volley_tutorial_displayed = value; }
    }

    public bool IsMagicWandTutorialDisplayed
    {
        get { return UserData.is_magic_wand_tutorial_displayed; }
        set { UserData.is_magic_wand_tutorial_displayed = value; }
    }

    public bool IsArrowTutorialDisplayed
    {
        get { return UserData.is_arrow_tutorial_displayed; }
        set { UserData.is_arrow_tutorial_displayed = value; }
    }

    public bool IsCharmBombTutorialDisplayed
    {
        get { return UserData.is_charm_bomb_tutorial_displayed; }
        set { UserData.is_charm_bomb_tutorial_displayed = value; }
    }

    public bool IsSuperCharmStarTutorialDisplayed
    {
        get { return UserData.is_super_charm_star_tutorial_displayed; }
        set { UserData.is_super_charm_star_tutorial_displayed = value; }
    }

    public bool IsSuperVolleyTutorialDisplayed
    {
        get { return UserData.is_super_volley_tutorial_displayed; }
        set { UserData.is_super_volley_tutorial_displayed = value; }
    }

    public bool IsCherryTreeTutorialDisplayed
    {
        get { return UserData.is_cherry_tree_tutorial_displayed; }
        set {UserData.is_cherry_tree_tutorial_displayed = value; }
    }

    public bool IsCherryModuleTutorialDisplayed
    {
        get {return UserData.is_cherry_shop_module_tutorial_displayed; }
        set { UserData.is_cherry_shop_module_tutorial_displayed = value;  }
    }

    public bool IsCherryModuleMapTutorialDisplayed
    {
        get { return UserData.is_cherry_map_tutorial_displayed; }
        set { UserData.is_cherry_map_tutorial_displayed = value; }
    }

    public bool IsCollectionMapTutorialDisplayed
    {
        get { return UserData.is_collection_map_tutorial_displayed; }
        set { UserData.is_collection_map_tutorial_displayed = value; }
    }

    public bool IsCollectionScreenTutorialDisplayed
    {
        get { return UserData.is_collection_screen_tutorial_displayed; }
        set { UserData.is_collection_screen_tutorial_displayed = value; }
    }

    public bool IsLevelUpScreenTutorialDisplayed
    {
        get { return UserData.is_level_up_screen_tutorial_displayed; }
        set { UserData.is_level_up_screen_tutorial_displayed = value; }
    }

    public bool IsSuperStormAbilityTutorialDisplayed
    {
        get { return UserData.is_super_storm_ability_tutorial_displayed; }
        set { UserData.is_super_storm_ability_tutorial_displayed = value; }
    }

    public Dictionary<int, UserData.ChallengeEventProgressData> ChallengeEventProgress
    {
        get { return UserData.challengeEventProgress; }
        set { UserData.challengeEventProgress = value; }
    }

    public Dictionary<int, Dictionary<string, int>> ChallengeEventRewards
    {
        get { return UserData.challengeEventRewards; }
        set { UserData.challengeEventRewards = value; }
    }

    public Dictionary<int, LevelUpChallengeProgress> LevelUpChallengeProgresses
    {
        get { return UserData.LevelUpCaChallengeProgresses; }
        set { UserData.LevelUpCaChallengeProgresses = value; }
    }

    public Dictionary<int, TreasureHuntEventData> TreasureHuntProgress
    {
        get { return UserData.TreasureHuntProgress; }
        set { UserData.TreasureHuntProgress = value; }
    }

    public Dictionary<int, SunshineStreakEventData> SunshineStreakProgress
    {
        get { return UserData.SunshineStreakProgress; }
        set { UserData.SunshineStreakProgress = value; }
    }

    public CherryTreeState CherryTreeState
    {
        get
        {
            return UserData.CherryTreeState;
        }
        set
        {
            UserData.CherryTreeState = value;
        }
    }

    public TalesManager.TalesVaultData TalesData
    {
        get
        {
            return UserData.TalesData;
        }
        set
        {
            UserData.TalesData = value;
        }
    }

    public AdCapInfo AdCappingInfo
    { 
        get 
        { 
            return UserData.AdCappingInfo;
        }
        set 
        { 
            UserData.AdCappingInfo = value; 
        }
    }

    public Dictionary<string, AdCapInfo> AdCappingInfoPlacements
    {
        get
        {
            return UserData.AdCappingInfoPlacements;
        }
        set
        {
            UserData.AdCappingInfoPlacements = value;
        }
    }

    public int VideoAdsViewedToday
    {
        get
        {
            // Reading this has side effects: on a new day it resets the count to 0 and also writes
            // the DailyAdView trait.
            SetVideoAdsViewedTodayContextVariable(true);
            return UserData.AdsWatchedToday;
        }
    }

    public void IncrementVideoAdsViewedToday()
    {
        // reset counter if this is a new day
        if (DateTime.Now.Date > UserData.LastAdViewTimestamp.Date)
            UserData.AdsWatchedToday = 0;

        // The day check above resets the count first. Example: 4 views with the last one yesterday
        // becomes 1 after this view.
        UserData.AdsWatchedToday++;
        UserData.LastAdViewTimestamp = DateTime.Now;

        // Passes false because the day check already ran and the timestamp was just set to now.
        SetVideoAdsViewedTodayContextVariable(false);
    }

    public void SetVideoAdsViewedTodayContextVariable(bool doDateCheck = true)
    {
        // The count resets when the last view was on an earlier calendar day by local time.
        if (doDateCheck && DateTime.Now.Date > UserData.LastAdViewTimestamp.Date)
            UserData.AdsWatchedToday = 0;

        TGTraits.GameActivity.DailyAdView = UserData.AdsWatchedToday;
    }

    public void ResetDailyAdViewContextVariables()
    {
        // Setting the timestamp to MinValue makes the next view count as the first of a new day.
        UserData.AdsWatchedToday = 0;
        UserData.LastAdViewTimestamp = DateTime.MinValue;

        TGTraits.GameActivity.DailyAdView = UserData.AdsWatchedToday;
    }

    #region Depletable items (Trophies_UserData)

    public int GetItemQuantity(string itemName)
    {
        // Items not in the list read as 0. The lookup is a linear search that returns the first
        // entry with that name.
        var itemData = GetItemData(itemName);
        return itemData != null ? itemData.quantity : 0;
    }

    public void SetItemQuantity(string itemName, int quantity)
    {
        // A missing item is created on first write, so setting an unknown name adds an entry to
        // the depletable list.
        var itemData = GetItemData(itemName);
        if (itemData == null)
        {
            itemData = new UserData.Item {name = itemName};
            SetItemData(itemData);
        }
        itemData.quantity = quantity;

        // Also writes the matching boost balance trait, found by reflection from the item name,
        // and schedules an end-of-frame save.
        SetContextItemBalanceDevice(itemName, itemData.quantity);
    }

    public void IncreaseItemQuantity(string itemName, int value)
    {
        var itemData = GetItemData(itemName);
        if (itemData == null)
        {
            itemData = new UserData.Item {name = itemName};
            SetItemData(itemData);
        }
        itemData.quantity += value;

        // Only this method catches errors from writing the trait; Set and Decrease let them
        // propagate.
        try
        {
            SetContextItemBalanceDevice(itemName, itemData.quantity); 
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    public void DecreaseItemQuantity(string itemName, int value = 1)
    {
        var itemData = GetItemData(itemName);
        if (itemData == null)
        {
            itemData = new UserData.Item { name = itemName };
            SetItemData(itemData);
        }

        // Not clamped, so the quantity can go negative. The item's use count is raised by the same
        // amount before the balance trait is updated.
        itemData.quantity -= value;
        
        IncrementContextItemUseCount(itemName, value);

        SetContextItemBalanceDevice(itemName, itemData.quantity);
    }

    public bool IsItemExists(string itemName)
    {
        var itemData = GetItemData(itemName);
        return itemData != null;
    }

    UserData.Item GetItemData(string itemName)
    {
        // Returns null when no item has that name. Callers rely on that to create the entry.
        return UserData.items.depletable.Find(i => i.name == itemName);
    }

    void SetItemData(UserData.Item itemData)
    {
        UserData.items.depletable.Add(itemData);
    }

    #endregion Depletable items


    #region SE local data

    public int GetSECurrentLevel(int seId)
    {
        var data = GetSELevelData(seId);
        // A side game with no record starts at level 1, and its claim and dialogue flags read as
        // false.
        return data != null ? data.current_level : 1;
    }

    public bool GetSEClaimState(int seId)
    {
        var data = GetSEClaimStateData(seId);
        return data != null ? data.is_claimed != 0 : false;
    }

    public bool GetSE3StarClaimState(int seId)
    {
        var data = GetSE3StarClaimStateData(seId);
        return data != null ? data.is_claimed != 0 : false;
    }

    public bool GetSEDialogueState(int seId)
    {
        var data = GetSEDialogStateData(seId);
        return data != null ? data.is_displayed != 0 : false;
    }

    public void SetSECurrentLevel(int seId, int levelId)
    {
        var data = GetSELevelData(seId);
        if (data == null)
        {
            data = new UserData.SELevel {side_game_id = seId};
            SetSELevelData(data);
        }
        // Entries are created lazily on first write, one per side game id per list.
        data.current_level = levelId;
    }

    public void SetSEClaimState(int seId, bool isClaimed)
    {
        var data = GetSEClaimStateData(seId);
        if (data == null)
        {
            data = new UserData.SEClaimState { side_game_id = seId };
            SetSEClaimStateData(data);
        }
        data.is_claimed = isClaimed ? 1 : 0;
    }

    public void SetSE3StarClaimState(int seId, bool isClaimed)
    {
        // Uses the same SEClaimState type as the normal claim state but is kept in a separate
        // list.
        var data = GetSE3StarClaimStateData(seId);
        if (data == null)
        {
            data = new UserData.SEClaimState { side_game_id = seId };
            SetSE3StarClaimStateData(data);
        }
        data.is_claimed = isClaimed ? 1 : 0;
    }

    public void SetSEDialogueState(int seId, bool isDisplayed)
    {
        var data = GetSEDialogStateData(seId);
        if (data == null)
        {
            data = new UserData.SEDialogState { side_game_id = seId };
            SetSEDialogStateData(data);
        }
        data.is_displayed = isDisplayed ? 1 : 0;
    }

    UserData.SELevel GetSELevelData(int seId)
    {
        // Find returns the first entry with this id, or null when none exists.
        return UserData.side_game_current_levels.Find(s => s.side_game_id == seId);
    }

    void SetSELevelData(UserData.SELevel data)
    {
        UserData.side_game_current_levels.Add(data);
    }

    UserData.SEClaimState GetSEClaimStateData(int seId)
    {
        return UserData.side_game_claim_states.Find(s => s.side_game_id == seId);
    }

    void SetSEClaimStateData(UserData.SEClaimState data)
    {
        UserData.side_game_claim_states.Add(data);
    }

    UserData.SEClaimState GetSE3StarClaimStateData(int seId)
    {
        return UserData.side_game_3star_claim_states.Find(s => s.side_game_id == seId);
    }

    void SetSE3StarClaimStateData(UserData.SEClaimState data)
    {
        UserData.side_game_3star_claim_states.Add(data);
    }

    UserData.SEDialogState GetSEDialogStateData(int seId)
    {
        return UserData.side_game_dialogue_states.Find(s => s.side_game_id == seId);
    }

    void SetSEDialogStateData(UserData.SEDialogState data)
    {
        UserData.side_game_dialogue_states.Add(data);
    }

    #endregion SE local data

    public bool HaveSeenFBCallout
    {
        get {  return UserData.HaveSeenFBCallout; }
        set { UserData.HaveSeenFBCallout = value; }
    }

    #region LTLE
    //Helper function to check if all rewards have been aquired
    public bool GetAnySLTLERewardUnclaimed(int SltleId)
    {
        // A missing or empty record counts as unclaimed, so an event with nothing tracked returns
        // true. Otherwise it returns true if any reward state is not AWARDED. Example: {1:
        // AWARDED, 2: LOCKED} gives true.
        if (!UserData.LTLEClaimedRewards.ContainsKey(SltleId) || !UserData.LTLEClaimedRewards[SltleId].Any())
            return true;

        foreach (var kvp in UserData.LTLEClaimedRewards[SltleId])
        {
            if (kvp.Value != LTLE.LTLERewardState.AWARDED)
                return true;
        }

        return false;
    }

    public void SetLTLECurrentLevel(int LTLEId, int levelId)
    {
        // Adds the entry or overwrites it.
        UserData.LTLEProgress[LTLEId] = levelId;
    }

    public int GetLTLECurrentLevel(int LTLEId)
    {
        // Reading writes the default level 1 into the map when the event has no entry yet.
        if (!UserData.LTLEProgress.ContainsKey(LTLEId))
            UserData.LTLEProgress[LTLEId] = 1;

        return  UserData.LTLEProgress[LTLEId];
    }

    //Unfortunately the are actually different things, as you can be awarded rewards before looking at them,
    //so unlock state :/
    public LTLE.LTLERewardState GetLTLEClaimState(int LTLEId, int rewardId)
    {
        // Reading also creates missing entries, so every queried reward id is stored as LOCKED.
        if(!UserData.LTLEClaimedRewards.ContainsKey(LTLEId))
            UserData.LTLEClaimedRewards[LTLEId] = new Dictionary<int, LTLE.LTLERewardState>();

        if(!UserData.LTLEClaimedRewards[LTLEId].ContainsKey(rewardId))
            UserData.LTLEClaimedRewards[LTLEId][rewardId] = LTLE.LTLERewardState.LOCKED;

        return UserData.LTLEClaimedRewards[LTLEId][rewardId];
    }

    public void SetLTLEClaimState(int LTLEId, int rewardId, LTLE.LTLERewardState state)
    {
        if(!UserData.LTLEClaimedRewards.ContainsKey(LTLEId))
            UserData.LTLEClaimedRewards[LTLEId] = new Dictionary<int, LTLE.LTLERewardState>();

        // The LOCKED default is overwritten on the next line, so the result is the same as
        // assigning the state once the inner dictionary exists.
        if(!UserData.LTLEClaimedRewards[LTLEId].ContainsKey(rewardId))
            UserData.LTLEClaimedRewards[LTLEId][rewardId] = LTLE.LTLERewardState.LOCKED;

        UserData.LTLEClaimedRewards[LTLEId][rewardId] = state;
    }

    public void ClearLTLEClaimState(int eventId)
    {
        // Afterwards GetAnySLTLERewardUnclaimed sees an empty record and returns true.
        if (!UserData.LTLEClaimedRewards.ContainsKey(eventId))
            UserData.LTLEClaimedRewards[eventId] = new Dictionary<int, LTLE.LTLERewardState>();
        else
            UserData.LTLEClaimedRewards[eventId].Clear();
    }
    #endregion LTLE

    #region Context local data

    public int GetContextItemUseCount(string itemName)
    {
        // Item names are turned into Boost.Type by Boost.GetType, and the lookup then continues by
        // enum value.
        return GetContextItemUseCount(Boost.GetType(itemName));
    }

    public void IncrementContextItemUseCount(string itemName, int useCount)
    {
        IncrementContextItemUseCount(Boost.GetType(itemName), useCount);
    }

    public int GetContextItemUseCount(Boost.Type boost)
    {
        // The field is found by name, "<enum value>UseCount_Player" on ContextVault; for example
        // Boost.Type.IGBArrow looks up IGBArrowUseCount_Player. Renaming either side stops the
        // lookup from matching, and the code then only logs an error.
        var member = typeof (UserData.ContextVault).GetField(boost.ToString() + "UseCount_Player");
        if (member != null)
        {
            return (int) member.GetValue(UserData.Context);
        }

        Debug.LogError("No GetContextItemUseCount for " + boost.ToString());
        // ~0 is -1, used to mean that no field was found.
        return ~0;        
    }

    public void IncrementContextItemUseCount(Boost.Type boost, int useCount)
    {
        // When the getter finds no field, it returns -1, the setter's lookup also fails, and
        // nothing is written.
        var boostCount = GetContextItemUseCount(boost) + useCount;
        SetContextItemUseCount(boost, boostCount);
    }

    public void SetContextItemUseCount(Boost.Type boost, int useCount)
    {
        var member = typeof(UserData.ContextVault).GetField(boost.ToString() + "UseCount_Player");
        if (member != null)
        {
            member.SetValue(UserData.Context, useCount);
            // Each change schedules an end-of-frame save, so many changes in one frame are saved
            // together.
            SaveLocal(true);
        }
        else
        {
            Debug.LogError("No SetContextItemUseCount for " + boost.ToString());
        }
    }
    #endregion Context local data

    #region Context Device Traits

    public int GetContextItemBalanceDevice(string itemName)
    {
        return GetContextItemBalanceDevice(Boost.GetType(itemName));
    }

    public void SetContextItemBalanceDevice(string itemName, int balance)
    {
        SetContextItemBalanceDevice(Boost.GetType(itemName), balance);
    }

    public int GetContextItemBalanceDevice(Boost.Type boost)
    {
        // Looks up a static property named "<enum value>Balance" on TGTraits.Economy, for example
        // IGBArrowBalance. The value is read as long? and cast to int; reading .Value throws when
        // the trait holds null.
        var member = typeof(TGTraits.Economy).GetProperty(boost + "Balance");
        if (member != null)
        {
            return (int) ((long?)member.GetValue(null, null)).Value;
        }

        Debug.LogError("No GetContextItemBalanceDevice for " + boost);
        return ~0;
    }

    public void SetContextItemBalanceDevice(Boost.Type boost, long? balance)
    {
        var member = typeof(TGTraits.Economy).GetProperty(boost + "Balance");
        if (member != null)
        {
            // Static property, so the target object is null. An int argument becomes a long?
            // balance.
            member.SetValue(null, balance, null);
            SaveLocal(true);
        }
        else
        {
            Debug.LogError("No SetContextItemBalanceDevice for " + boost);
        }
    }

    #endregion Context Device Traits

    #region TG Settings

    static Settings _cachedTgSettings;

    public static Settings GetTgSettings()
    {
        // Loaded once and cached. If the resource is missing, Resources.Load returns null and the
        // load is tried again on the next call.
        if (_cachedTgSettings == null)
        {
            _cachedTgSettings = Resources.Load<Settings>("TGSettings");
        }

        return _cachedTgSettings;
    }

    #endregion // TG Settings

#region In App Purchase
    public int GetIAPPurchaseCount(Guid gid)
    {
        // Products never bought read as 0.
        if (UserData.IAPPurchaseCountMap.ContainsKey(gid))
        {
            return UserData.IAPPurchaseCountMap[gid];
        }

        return 0;
    }

    public void IncrementIAPPurchaseCount(Guid gid)
    {
        // The first purchase stores 1; later purchases add one each.
        if (!UserData.IAPPurchaseCountMap.ContainsKey(gid))
        {
            UserData.IAPPurchaseCountMap.Add(gid, 1);
        }
        else
        {
            ++UserData.IAPPurchaseCountMap[gid];
        }
    }

    //Multi data
    public int GetSalePurchaseCount(int saleId, string productId)
    {
        // Counts are kept per sale and then per product, and both levels must exist before
        // reading; otherwise 0.
        if(UserData.SaleMultiProductPurchaseCountMap.ContainsKey(saleId) &&
            UserData.SaleMultiProductPurchaseCountMap[saleId].ContainsKey(productId))
        {
            return UserData.SaleMultiProductPurchaseCountMap[saleId][productId];
        }

        return 0;
    }
    public void IncrementSalePurchaseCount(int saleId, string productId)
    {
        // Creates both levels of the map as needed, so the first purchase of a product in a sale
        // gives 1.
        if(!UserData.SaleMultiProductPurchaseCountMap.ContainsKey(saleId))
        {
            UserData.SaleMultiProductPurchaseCountMap.Add(saleId, new Dictionary<string, int>());
        }

        if (!UserData.SaleMultiProductPurchaseCountMap[saleId].ContainsKey(productId))
        {
            UserData.SaleMultiProductPurchaseCountMap[saleId][productId] = 0;
        }

        UserData.SaleMultiProductPurchaseCountMap[saleId][productId]++;
    }

    //Old data, here in case some sales only track by saleId
    public int GetSalePurchaseCount(int saleId)
    {
        // Count kept per sale only, separate from the per-product map above; the two are not kept
        // in step here.
        if (UserData.SalePurchaseCountMap.ContainsKey(saleId))
        {
            return UserData.SalePurchaseCountMap[saleId];
        }

        return 0;
    }
    public void IncrementSalePurchaseCount(int saleId)
    {
        if (!UserData.SalePurchaseCountMap.ContainsKey(saleId))
        {
            UserData.SalePurchaseCountMap.Add(saleId, 1);
        }
        else
        {
            ++UserData.SalePurchaseCountMap[saleId];
        }
    }

    public int GetSaleShowCount(int saleId)
    {
        if (UserData.PersistentSaleShowCount.ContainsKey(saleId))
        {
            return UserData.PersistentSaleShowCount[saleId];
        }

        return 0;
    }

    public void IncrementSaleShowData(int saleId)
    {
        // Adds one show for this sale and stamps PersistentSaleShowTime, which is shared by all
        // sales.
        if (!UserData.PersistentSaleShowCount.ContainsKey(saleId))
        {
            UserData.PersistentSaleShowCount.Add(saleId, 1);
        }
        else
        {
            ++UserData.PersistentSaleShowCount[saleId];
        }

        UserData.PersistentSaleShowTime = DateTime.Now;
    }

    public DateTime GetPersistentSaleShowTime()
    {
        return UserData.PersistentSaleShowTime;
    }

    public DateTime GetPersistentSaleCooldownExpiryTime(int saleId)
    {
        // With no recorded cooldown it returns DateTime.MaxValue, which is later than any time a
        // caller compares it with.
        if (!UserData.PersistentSaleCooldownExpiry.ContainsKey(saleId))
        {
            return DateTime.MaxValue;
        }

        return UserData.PersistentSaleCooldownExpiry[saleId];
    }

    public void IncrementPersistentSaleCooldownExpiryTime(int saleId, TimeSpan duration)
    {
        // Replaces any earlier expiry with now plus duration instead of adding to it. Example: a
        // 1-hour duration with 20 minutes left still ends one hour from now.
        if (!UserData.PersistentSaleCooldownExpiry.ContainsKey(saleId))
        {
            UserData.PersistentSaleCooldownExpiry.Add(saleId, DateTime.Now + duration);
        }
        else
        {
            UserData.PersistentSaleCooldownExpiry[saleId] = DateTime.Now + duration;
        }
    }

    public DateTime PersistentSaleLockExpiryTime
    {
        get { return UserData.PersistentSaleLockoutExpiryTime; }
        set { UserData.PersistentSaleLockoutExpiryTime = value; }
    }

    public DateTime PersistentSaleNotificationTime
    {
        get { return UserData.PersistentSaleNotificationTime; }
        set { UserData.PersistentSaleNotificationTime = value; }
    }

    public int PersistentSaleNotificationSaleId
    {
        get { return UserData.PersistentSaleNotificationSaleId; }
        set { UserData.PersistentSaleNotificationSaleId = value; }
    }

    public int PersistentSaleNotificationSaleShowCount
    {
        get { return UserData.PersistentSaleNotificationSaleShowCount; }
        set { UserData.PersistentSaleNotificationSaleShowCount = value; }
    }

    public void SetStarterPackPaidValue(double value)
    {
        this.UserData.StarterPackPaid = true;
        // Marks the pack as paid and keeps the largest amount seen. Example: stored 4.99, new 2.99
        // keeps 4.99.
        this.UserData.StarterPackPaidAmount = (value > this.UserData.StarterPackPaidAmount ? value : this.UserData.StarterPackPaidAmount);
    }
#endregion // In App Purchase

    #region Tracking Wins and Games Played

    public int GetLevelWinCount(int levelId, LimitedTimeEventAssistant.EventType eventType)
    {
        // OTHER uses a flat per-level map, while every other event type has its own nested
        // per-level map. Missing entries read as 0.
        if (eventType == LimitedTimeEventAssistant.EventType.OTHER)
        {
            return UserData.WinCountPerLevel.ContainsKey(levelId) ? UserData.WinCountPerLevel[levelId] : 0;
        }
        else
        {
            return UserData.WinCountPerEventLevel.ContainsKey(eventType) && UserData.WinCountPerEventLevel[eventType].ContainsKey(levelId) ? UserData.WinCountPerEventLevel[eventType][levelId] : 0;
        }
    }
    public int GetLevelWinCount(int levelId, int eventType)
    {
        // The int overloads cast straight to the enum and do not check that the value is defined.
        return GetLevelWinCount(levelId, (LimitedTimeEventAssistant.EventType) eventType);
    }

    public void ResetWinEventCount(LimitedTimeEventAssistant.EventType eventType)
    {
        // A reset replaces the inner map only if the event type was already tracked; otherwise it
        // does nothing.
        if (UserData.WinCountPerEventLevel.ContainsKey(eventType))
        {
            UserData.WinCountPerEventLevel[eventType] = new Dictionary<int, int>();
        }
    }

    public void IncrementLevelWinCount(int levelId, LimitedTimeEventAssistant.EventType eventType)
    {
        if (eventType == LimitedTimeEventAssistant.EventType.OTHER)
        {
            if (!UserData.WinCountPerLevel.ContainsKey(levelId))
            {
                // The first win on a level stores 1, and the nested maps for event types are
                // created as needed below.
                UserData.WinCountPerLevel.Add(levelId, 1);
            }
            else
            {
                ++UserData.WinCountPerLevel[levelId];
            }
        }
        else
        {
            if (!UserData.WinCountPerEventLevel.ContainsKey(eventType))
            {
                UserData.WinCountPerEventLevel.Add(eventType, new Dictionary<int, int>());
            }
            if (!UserData.WinCountPerEventLevel[eventType].ContainsKey(levelId))
            {
                UserData.WinCountPerEventLevel[eventType].Add(levelId, 1);
            }
            else
            {
                ++UserData.WinCountPerEventLevel[eventType][levelId];
            }
        }
    }
    public void IncrementLevelWinCount(int levelId, int eventType)
    {
        IncrementLevelWinCount(levelId, (LimitedTimeEventAssistant.EventType) eventType);
    }

    public int GetGamesPlayedCount(int levelId, LimitedTimeEventAssistant.EventType eventType)
    {
        if (eventType == LimitedTimeEventAssistant.EventType.OTHER)
        {
            return UserData.GamesPlayedPerLevel.ContainsKey(levelId) ? UserData.GamesPlayedPerLevel[levelId] : 0;
        }
        else
        {
            return UserData.GamesPlayedPerEventLevel.ContainsKey(eventType) && UserData.GamesPlayedPerEventLevel[eventType].ContainsKey(levelId) ? UserData.GamesPlayedPerEventLevel[eventType][levelId] : 0;
        }
    }
    public int GetGamesPlayedCount(int levelId, int eventType)
    {
        return GetGamesPlayedCount(levelId, (LimitedTimeEventAssistant.EventType) eventType);
    }

    public void ResetGamesPlayedEventCount(LimitedTimeEventAssistant.EventType eventType)
    {
        if (UserData.GamesPlayedPerEventLevel.ContainsKey(eventType))
        {
            UserData.GamesPlayedPerEventLevel[eventType] = new Dictionary<int, int>();
        }
    }

    public void IncrementGamesPlayedCount(int levelId, LimitedTimeEventAssistant.EventType eventType)
    {
        if (eventType == LimitedTimeEventAssistant.EventType.OTHER)
        {
            if (!UserData.GamesPlayedPerLevel.ContainsKey(levelId))
            {
                UserData.GamesPlayedPerLevel.Add(levelId, 1);
            }
            else
            {
                ++UserData.GamesPlayedPerLevel[levelId];
            }
        }
        else
        {
            if (!UserData.GamesPlayedPerEventLevel.ContainsKey(eventType))
            {
                UserData.GamesPlayedPerEventLevel.Add(eventType, new Dictionary<int, int>());
            }
            if (!UserData.GamesPlayedPerEventLevel[eventType].ContainsKey(levelId))
            {
                UserData.GamesPlayedPerEventLevel[eventType].Add(levelId, 1);
            }
            else
            {
                ++UserData.GamesPlayedPerEventLevel[eventType][levelId];
            }
        }
    }
    public void IncrementGamesPlayedCount(int levelId, int eventType)
    {
        IncrementGamesPlayedCount(levelId, (LimitedTimeEventAssistant.EventType) eventType);
    }

    void ReactToEventEnroll(TGGameEvent gameEvent)
    {
        // The event_type text from the enrolled event picks which event type's play and win
        // counters are emptied, so counts start fresh on each enrollment.
        LimitedTimeEventAssistant.EventType eenventType = LimitedTimeEventAssistant.EventBase.Parse<LimitedTimeEventAssistant.EventType>(gameEvent.GetString("event_type"));

        ResetGamesPlayedEventCount(eenventType);
        ResetWinEventCount(eenventType);
    }

    #endregion // Tracking Wins and Games Played

    #endregion Local save file
}
