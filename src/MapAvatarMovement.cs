/*
 * Drives the map's avatar animations and the popups that follow level progress. Messenger events
 * only set flags: a passed level sets IsPlayAvatarMovement, and earned stars set
 * IsPlayAvatarStarIncrease together with the level and its previous star count. Refresh, first run
 * once the needed assistants exist, then picks one path. It either walks the player avatar from
 * the previous level dot to the current one along the region spline, or replays the star gain on a
 * level dot, or just places all avatars into per-level stacks and runs the queued progression
 * screens. Most long coroutines run on the CharmKing singleton, and the handles in
 * _mapProgressionScreenCoroutine and _mapAvatarCoroutine block a second run while one is active.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Com.LuisPedroFonseca.ProCamera2D;
using SharedCore;
using Sirenix.OdinInspector;

public class MapAvatarMovement : MonoService<MapAvatarMovement>
{
    /// <summary>
    /// Divisor shared by both coordinate converters at the end of the class; for example,
    /// ConvertDotPosition turns a raw x of 100 into 100 / 50 = 2 units.
    /// </summary>
    private static float DIFF_FACTOR = 50;

    [SerializeField] private GameObject _avatarPrefab;
    [SerializeField] private GameObject _avatarStackPrefab;

    [Header("Avatar moving properties")]
    [Space]
    public bool IsConstantTime;

    /// <summary>
    /// Set by the PlayAvatarProgression message and by OnNewLevelPassedEvent, and cleared by
    /// CancelAvatarProgression or once DoMoveAvatar lands. Refresh reads it to choose the walking
    /// path.
    /// </summary>
    public bool IsPlayAvatarMovement { get; private set; }
    /// <summary>
    /// Set by OnStarEarned and cleared only at the very end of StartStarIncrease, after any
    /// progression screens it started have finished, so IsAnimating stays true across them.
    /// </summary>
    public bool IsPlayAvatarStarIncrease { get; private set; }

    /// <summary>
    /// -1 means no pending star gain. StartStarIncrease exits at once for any level of 0 or below,
    /// and it resets both fields to -1 after playing.
    /// </summary>
    public int StarIncrementLevel = -1;
    public int StarIncrementPreviousStarCount = -1;

    private Dictionary<string, object> _currentLevelData;
    private LevelProfile _currentLevelProfile;

    public int pathIterateSpeedPerSeconds = 1;

    // Timing constants
    [Header("Timings")][Space]
    public float WaitAfterGateAnimation = 0.9f;

    public float WaitForStarsEarnedAnim = 2.0f;
    public float WaitForPlayAvatarAppearPointerAnimation = 0.1f;
    public float WaitBeforeDisableLevelDotActivation = 1.0f;
    public float WaitStarRefreshAnimation = 1.0f;
    public float WaitStarGoldTransitionAnim = 2.0f;
    public float WaitForStarEarnedAnim = 1.0f;
    public float WaitForAvatarRetractPointerAnimation = 0.3f;
    public float WaitForNoAnimLoadingScreenEnd = 2.0f;
    public float mapAvatarFootstepInterval = 0.5f;
    /// <summary>
    /// ConstantTimeValue is the walk time in seconds when IsConstantTime is set. Otherwise
    /// GetMoveDuration divides the spline distance by ConstantDistanceInUnitsValue, and
    /// DistanceAproximation is passed to that distance calculation.
    /// </summary>
    public float ConstantTimeValue = 3.0f;
    public float ConstantDistanceInUnitsValue = 0.5f;
    public int DistanceAproximation = 100;

    /// <summary>
    /// One stack per level id, created lazily by PlaceAvatar at that level button's avatar
    /// position. Entries are only ever added in this class, and RefreshAvatarsI refreshes every
    /// stack after placing avatars.
    /// </summary>
    private Dictionary<int, MapAvatarStack> _avatarStackByLevel = new Dictionary<int, MapAvatarStack>();

    /// <summary>
    /// Single shared overlay instances, loaded in Start and kept inactive under this object.
    /// DoMoveAvatar and StartStarIncrease move them onto a level dot, show them and hide them
    /// again; they stay null until Start has loaded them.
    /// </summary>
    private GameObject levelDotActivation;
    private GameObject levelDotAwarded;
    private GameObject levelDotAwardedGold;

    /// <summary>
    /// starIncreaseStarted stops PlayStarsEarnedOnLevelAnimation from starting StartStarIncrease
    /// twice. cloudGateAnimPlaying keeps KeepCloudGateActive looping until PlayClearGateAnim clears
    /// it.
    /// </summary>
    private bool starIncreaseStarted = false;
    private bool cloudGateAnimPlaying = false;

    /// <summary>
    /// Static, so steps queued from anywhere outlive any single instance.
    /// ShowScreensForMapProgression runs each list in order through DoAllInSequence, which empties
    /// it afterwards.
    /// </summary>
    private static List<IEnumerator> PreAvatarMoveProgression = new List<IEnumerator>();
    private static List<IEnumerator> PostAvatarMoveProgressions = new List<IEnumerator>();

    // Surfacing point triggers for observers
    [Header("Signals")][Space]
    [Required("Require instance of sriptable signal. Uses for triggering sale points")]
    public FlowSignalComponent MapSurfacingPointSignal;

    // Level dot animation prefabs. They are instantiated on start and shown when an avatar lands on a level dot
    [Header("Level Dot Animation Prefabs")]
    [Required] public AssetByGuidBundleReference prefablevelDotActivation;

    [Required] public AssetByGuidBundleReference prefablevelDotAwarded;
    [Required] public AssetByGuidBundleReference prefablevelDotAwardedGold;

    private int lastFrame = -1;

    /// <summary>
    /// Static handshake between ShowLastLevelCompletedDialogs, which sets it and waits, and
    /// OnShowMoreLevelsClosed, which clears it when the dialog closes.
    /// </summary>
    static bool showingMoreLevelsSoon = false;

    /// <summary>
    /// These listeners are added in Awake and removed in OnDestroy, so they keep working while the
    /// object is disabled. The opening-dialog and level-sync listeners added in OnEnable only live
    /// while the object is enabled.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        SharedCore.Messenger.AddListener(MapAvatarMovementEvents.RequestEarnMoreScrollsTaleMapFlow, EarnMoreScrollsTaleMapFlow);

        SharedCore.Messenger.AddListener<bool>(CharmKing.OnNewLevelPassedEvent_Bool, OnNewLevelPassedEvent);
        SharedCore.Messenger.AddListener(MessengerEvents.Map.PlayAvatarProgression, SetPlayAvatarProgression);
        SharedCore.Messenger.AddListener(MessengerEvents.Map.CancelAvatarProgression, CancelAvatarProgression);
        SharedCore.Messenger.AddListener<int, int>(MessengerEvents.Map.StarsEarned_Int_Int, OnStarEarned);
    }
     
    /// <summary>
    /// Unity runs an IEnumerator Start as a coroutine, so the overlays are created on the first
    /// frame ContentAssistant.main exists; until then the level dot fields are null.
    /// </summary>
    protected IEnumerator Start()
    {
        // There is no guarantee that the content is loaded when awake started, that's why Start waits for it before loading assets
        while (ContentAssistant.main == null)
            yield return null;
        CreateAndStoreLevelDotAnimations();
    }

    /// <summary>
    /// Removes each handler Awake added, with the same event names and signatures.
    /// </summary>
    void OnDestroy()
    {
        SharedCore.Messenger.RemoveListener(MapAvatarMovementEvents.RequestEarnMoreScrollsTaleMapFlow, EarnMoreScrollsTaleMapFlow);
        SharedCore.Messenger.RemoveListener<bool>(CharmKing.OnNewLevelPassedEvent_Bool, OnNewLevelPassedEvent);

        SharedCore.Messenger.RemoveListener(MessengerEvents.Map.PlayAvatarProgression, SetPlayAvatarProgression);
        SharedCore.Messenger.RemoveListener(MessengerEvents.Map.CancelAvatarProgression, CancelAvatarProgression);

        SharedCore.Messenger.RemoveListener<int, int>(MessengerEvents.Map.StarsEarned_Int_Int, OnStarEarned);

    }

    /// <summary>
    /// Debug dump of the flags that decide whether Refresh may start a new animation.
    /// </summary>
    public void PrintStatus()
    {
        Debug.Log(" ============ Avatar Movement ====================");
        Debug.Log(" avatarMovementStarted " + avatarMovementStarted);
        Debug.Log(" starIncreaseStarted " + starIncreaseStarted);
        Debug.Log(" cloudGateAnimPlaying " + cloudGateAnimPlaying);
        Debug.Log(" IsPlayAvatarMovement " + IsPlayAvatarMovement);
        Debug.Log(" IsPlayAvatarStarIncrease " + IsPlayAvatarStarIncrease);
        Debug.Log(" ============ Avatar Movement ====================");

    }

    // isAnimating is used for detect running DoMoveAvatar() or StartStarIncrease()
    public bool IsAnimating
    {
        get { return IsPlayAvatarMovement || IsPlayAvatarStarIncrease; }
    }

    /// <summary>
    /// The wait-and-refresh coroutine runs on CharmKing rather than on this object, and Refresh is
    /// only called once every assistant it touches is present.
    /// </summary>
    private void OnEnable()
    {
        MonoSingleton<CharmKing>.Instance.StartCoroutine(WaitForAssistantsAndRefresh());

        EnableForFacebook();

        Messenger.AddListener<Map>("Map.InitializingLastOpeningDialogsMessage", ReactToOpeningDialogsInit);
        Messenger.AddListener(MessengerEvents.Map.UpdatePlayerAvatarLevelToCurrent, UpdatePlayerAvatarLevelToCurrent);
    }

    /// <summary>
    /// ResetObject stops the progression-screen coroutine explicitly. It runs on CharmKing, so
    /// disabling this object alone would not stop it.
    /// </summary>
    protected void OnDisable()
    {
        ResetObject();
        Messenger.RemoveListener<Map>("Map.InitializingLastOpeningDialogsMessage", ReactToOpeningDialogsInit);
        Messenger.RemoveListener(MessengerEvents.Map.UpdatePlayerAvatarLevelToCurrent, UpdatePlayerAvatarLevelToCurrent);
    }

    /// <summary>
    /// Each flag is set directly if its data is already loaded; otherwise a listener sets it later.
    /// RefreshAvatars is only triggered from those listeners, and only once both flags are true.
    /// Without a FacebookAssistant nothing is set or subscribed.
    /// </summary>
    void EnableForFacebook()
    {
        if (!FacebookAssistant.HasInstance())
            return;

        if (FacebookAssistant.Instance.IsAppFriendsReady)
            friendsReady = true;
        else
        {
            Messenger.AddListener("FB.OnFacebookFriendsReady", FaceBookFriendsReady);
        }

        if (FacebookAssistant.Instance.IsFriendsVaultDataReady)
            vaultReady = true;
        else
        {
            Messenger.AddListener("FB.OnPublicVaultsReady", VaultDataReady);
        }
    }

    /// <summary>
    /// Hands the surfacing-signal coroutine to the map as one of its opening sequence requests.
    /// </summary>
    void ReactToOpeningDialogsInit(Map map)
    {
        map.RegisterOpeningSequenceRequest(SignalMapSufracePointAndWait(), 10000);
    }

    protected void ResetObject()
    {
        if (_mapProgressionScreenCoroutine != null)
        {
            MonoSingleton<CharmKing>.Instance.StopCoroutine(_mapProgressionScreenCoroutine);
            _mapProgressionScreenCoroutine = null;
        }
    }
    
    /// <summary>
    /// Polls once per frame until the region assistant, Map.main, audio, map config and ApiManager
    /// are all available, because Refresh and the paths it starts use them.
    /// </summary>
    IEnumerator WaitForAssistantsAndRefresh()
    {
        while (!MapRegionAssistant.IsExist || !Map.main || !AudioAssistant.HasInstance() || !MapConfig.HasInstance() || !ApiManager.IsInit)
        {
            yield return null;
        }
        Refresh();
    }

    bool vaultReady;
    /// <summary>
    /// Runs when vault data arrives and refreshes avatars only if the friends list has already
    /// arrived. FaceBookFriendsReady does the same in the other order, so the refresh happens when
    /// the second of the two arrives.
    /// </summary>
    void VaultDataReady()
    {
        Log.Message("FB VaultDataReady()");
        vaultReady = true;
        if (friendsReady)
        {
            Log.Message("FB friends and vault data ready, refreshing map avatars !!!");
            RefreshAvatars();
        }
    }

    bool friendsReady;
    void FaceBookFriendsReady()
    {
        Log.Message("FB FaceBookFriendsReady()");
        friendsReady = true;
        if (vaultReady)
        {
            Log.Message("FB friends and vault data ready, refreshing map avatars !!!");
            RefreshAvatars();
        }
    }

    /// <summary>
    /// Loads each overlay prefab and parents it under this object, keeping its local transform
    /// values. Each one stays hidden until an animation needs it.
    /// </summary>
    void CreateAndStoreLevelDotAnimations()
    {
        levelDotActivation = ContentAssistant.main.LoadAndInstantiateResource(prefablevelDotActivation);
        levelDotActivation.transform.SetParent(this.transform, false);
        levelDotActivation.SetActive(false);

        levelDotAwarded = ContentAssistant.main.LoadAndInstantiateResource(prefablevelDotAwarded);
        levelDotAwarded.transform.SetParent(this.transform, false);
        levelDotAwarded.SetActive(false);

        levelDotAwardedGold = ContentAssistant.main.LoadAndInstantiateResource(prefablevelDotAwardedGold);
        levelDotAwardedGold.transform.SetParent(this.transform, false);
        levelDotAwardedGold.SetActive(false);
    }

    /// <summary>
    /// Only prefabs that carry a LevelDotHelper get the challenge event icon for the level; others
    /// are left unchanged.
    /// </summary>
    void TrySetEventIcon(GameObject go, int level)
    {
        LevelDotHelper helper = go.GetComponent<LevelDotHelper>();

        if (helper)
        {
            helper.AssignChallengeEventIcon(level);
        }
    }

    /// <summary>
    /// Picks one path per call in priority order: a pending avatar walk, then a pending star gain,
    /// else a plain avatar refresh plus the progression screens. Menu music is restarted unless the
    /// hub is showing, even when the call then returns early because a walk is running. The screens
    /// start only if none are already running and the map is not showing its opening dialogs.
    /// </summary>
    public void Refresh()
    {
        Debug.LogFormat("<color=blue>[MapAvatarMovement] Refresh()</blue>");

        if (!TalesHubScreen.OnHubNow)
        {
            AudioAssistant.main.PlayMusic("Menu", false, true);
            AudioAssistant.FadeMusicInOut(1.0f, 1.0f, false);
        }

        if (avatarMovementStarted)
        {
            Debug.LogWarning(" avatarMovementStarted trying to refresh the map while another coroutine is active.");
            return;
        }

        if (IsPlayAvatarMovement)
        {
            RefreshMoveAvatarFromPointToPoint();
        }
        else if (IsPlayAvatarStarIncrease)
        {
            PlayStarsEarnedOnLevelAnimation();
        }
        else
        {
            Debug.Log("[MapAvatarMovement] Refresh() 3");
            RefreshAvatars();
            if (_mapProgressionScreenCoroutine == null && !Map.main.IsShowOpeningDialogsRoutine() && avatarMovementStarted == false)
            {
                _mapProgressionScreenCoroutine = MonoSingleton<CharmKing>.Instance.StartCoroutine(ShowScreensForMapProgression());
            }
        }

        Log.Message("MapAvatarMovement Refresh() exit");
    }

    /// <summary>
    /// Places the player avatar on CurrentLevel - 1 so the walk starts from the level just
    /// completed, then starts StartAvatarMovement on CharmKing. With CurrentLevel 12, the avatar is
    /// placed on 11 and walks to 12. The profile lookup is capped at LevelsCount, and a missing
    /// profile is only logged.
    /// </summary>
    void RefreshMoveAvatarFromPointToPoint()
    {
        if (!avatarMovementStarted)
        {
            Log.Message("MapAvatarMovement Refresh() level=" + MonoSingleton<ApiManager>.Instance.CurrentLevel);

            int level = Mathf.Min(MonoSingleton<ApiManager>.Instance.CurrentLevel, MapConfig.Instance.LevelsCount());

            _currentLevelProfile = Level.GetLevel(level);

            if (_currentLevelProfile == null)
            {
                Log.Error("Failed to find level profile data for level" + level);
            }

            Log.Message("Set avatar to level: " + (MonoSingleton<ApiManager>.Instance.CurrentLevel-1));
            RefreshAvatars(MonoSingleton<ApiManager>.Instance.CurrentLevel - 1);
            MonoSingleton<CharmKing>.Instance.StartCoroutine(StartAvatarMovement());
        }
    }

    /// <summary>
    /// Refreshes avatar placement, then starts the star replay unless one is already running.
    /// </summary>
    void PlayStarsEarnedOnLevelAnimation()
    {

        Debug.Log("[MapAvatarMovement] IsPlayAvatarStarIncrease");
        if (!starIncreaseStarted)
        {
            RefreshAvatars();
            MonoSingleton<CharmKing>.Instance.StartCoroutine(StartStarIncrease());
        }
    }

    /// <summary>
    /// Skips a step already in the list unless addDuplicates is set. List.Contains compares with
    /// Equals, so passing the same enumerator object twice counts as a duplicate.
    /// </summary>
    public static void AddPreAvatarMoveProgressionStep(IEnumerator step, bool addDuplicates = false)
    {
        if (!addDuplicates && MapAvatarMovement.PreAvatarMoveProgression.Contains(step))
            return;

        MapAvatarMovement.PreAvatarMoveProgression.Add(step);
    }

    public static void AddPostAvatarMoveProgressionStep(IEnumerator step, bool addDuplicates = false)
    {
        if (!addDuplicates && PostAvatarMoveProgressions.Contains(step))
            return;

        PostAvatarMoveProgressions.Add(step);
    }

    private Coroutine _mapProgressionScreenCoroutine;

    /// <summary>
    /// True while either the progression screens or the earn-more-scrolls flow holds the shared
    /// handle.
    /// </summary>
    public bool AnyMapProgressionScreenCoroutine()
    {
        return _mapProgressionScreenCoroutine != null;
    }

    /// <summary>
    /// Runs the queued progression UI in a fixed order: pre-move steps, scheduled event
    /// announcements, the quest dialog, post-move steps, then the surfacing signal. The quest
    /// dialog shows only when the level is not unlocked and the quest manager asks for it. It bails
    /// out while SessionAssistant reports playing or a tale is playing, and otherwise waits until
    /// the map is the current state. Clearing the handle at the end lets Refresh and
    /// StartStarIncrease start it again.
    /// </summary>
    IEnumerator ShowScreensForMapProgression()
    {
        if ((SessionAssistant.main && SessionAssistant.main.isPlaying) || MonoService<TalesManager>.Instance.IsPlayingTale)
        {
            // Waits one frame so the caller has stored the handle before it is cleared.
            yield return null;
            _mapProgressionScreenCoroutine = null;
            yield break;
        }

        while (!Map.main.IsCurrentState)
            yield return null;

        yield return StartCoroutine(DoAllInSequence(PreAvatarMoveProgression));
        yield return MonoSingleton<CharmKing>.Instance.StartCoroutine(ShowEventAnouncements());

        if (!MonoService<TalesManager>.Instance.IsLevelUnlocked() && MonoSingleton<QM>.main.ShowDialogOnQuestCompleted)
            yield return StartCoroutine(MonoSingleton<QM>.main.OpenDialogAndWait());


        yield return StartCoroutine(DoAllInSequence(PostAvatarMoveProgressions));

        yield return StartCoroutine(SignalMapSufracePointAndWait());
        _mapProgressionScreenCoroutine = null;
    }

    /// <summary>
    /// Public entry for the RequestEarnMoreScrollsTaleMapFlow message. The work runs on CharmKing,
    /// so it is not tied to this object's active state.
    /// </summary>
    public void EarnMoreScrollsTaleMapFlow()
    {
        MonoSingleton<CharmKing>.Instance.StartCoroutine(EarnMoreScrollsTaleMapFlowCoroutine());
    }

    /// <summary>
    /// Refuses to run while another progression coroutine is active. It stores its own handle in
    /// the same field, so AnyMapProgressionScreenCoroutine and Refresh see the map as busy until it
    /// ends.
    /// </summary>
    IEnumerator EarnMoreScrollsTaleMapFlowCoroutine()
    {
        if (_mapProgressionScreenCoroutine != null)
        {
            Debug.LogError("Can't start EarnMoreScrollsTaleMapFlow another _mapProgressionScreenCoroutine is active");
            yield break;
        }

        _mapProgressionScreenCoroutine = MonoSingleton<CharmKing>.Instance.StartCoroutine(DoEarnMoreScrollsTaleMapFlow());
        yield return _mapProgressionScreenCoroutine;
        _mapProgressionScreenCoroutine = null;
    }

    /// <summary>
    /// Blocks all input, hides the earn-scrolls dialog and clicks the bottom-bar map button. It
    /// then waits until the go-to-main-map message has fired, the map object is active and no UI
    /// tween is running. Input comes back before the surfacing signal, so any popup it raises can
    /// be used. Finally the level read at the start is launched, unless the region assistant exists
    /// and the map config has fewer levels than that.
    /// </summary>
    IEnumerator DoEarnMoreScrollsTaleMapFlow()
    {
        int levelId = ApiManager.Instance.CurrentLevel;

        ControlAssistant.main.DisableUIInput();
        ControlAssistant.main.EnableAllInput(false);
        // this is for instance where the map is not opened
        UIAssistant.Instance.HideDialog("EarnScrollsDialog", false, true);
        yield return UIAssistant.WaitWhileAnyTweenOrAnimations(false);

        ObservableValue<bool> waitUntilBackToMainMap = new ObservableValue<bool>(true);

        System.Action OnBackToMainMap = () =>
        {
            waitUntilBackToMainMap.Value = false;
        };
        // The listener is removed right after the wait loop, so the lambda only reacts during this
        // one wait.
        Messenger.AddListener(SessionAssistantEvents.OnGoToMainMap, OnBackToMainMap);
        MainMenuBottomBarController.PerformClick(typeof(MainMenuMapButton));
        while (waitUntilBackToMainMap.Value || !Map.main.gameObject.activeInHierarchy || UIAssistant.IsAnyTweenOrAnimations())
        {
            yield return null;
        }
        Messenger.RemoveListener(SessionAssistantEvents.OnGoToMainMap, OnBackToMainMap);

        ControlAssistant.main.EnableAllInput(true);
        ControlAssistant.main.EnableUIInput();
        Messenger.Broadcast(InAppPurchaseEventMonitor.SetPurchaseSurfacePoint, 8);
        yield return StartCoroutine(MapSurfacingPointSignal.SignalAndWait());
        if (MapRegionAssistant.IsExist && MapConfig.Instance.LevelsCount() < levelId)
        {
            levelId = MapConfig.Instance.LevelsCount();
        }
        else
        {
            Level.LoadAndStartMainMapLevel(levelId, false, false);
        }
    }

    /// <summary>
    /// Pans the camera to the target plus offset, then waits one frame and for the surfacing
    /// signal. After that it either starts the next tournament level or shows the tournament
    /// announcement.
    /// </summary>
    public IEnumerator GoToTournamentsRegionAndShowPopup(Vector3 cameraTarget, Vector3 tournamentRegionOffset, bool showLevelStart)
    {
        yield return MoveCameraToPosition(cameraTarget + tournamentRegionOffset);
        yield return null;

        yield return StartCoroutine(SignalMapSufracePointAndWait());

        if (showLevelStart)
        {
            RoyalTournamentEvent.PlayNextLevel();
        }
        else
        {
            RoyalTournamentEventPopup.ShowEventAnnouncement();
        }       
    }

    /// <summary>
    /// Iterates a copy, so steps may add to the list while it runs without breaking the
    /// enumeration. Each step finishes before the next starts, and the whole list is cleared
    /// afterwards, including anything appended in the meantime.
    /// </summary>
    IEnumerator DoAllInSequence(List<IEnumerator> sequence)
    {
        foreach (IEnumerator step in sequence.ToList())
        {
            yield return StartCoroutine(step);
        }

        sequence.Clear();
    }

    /// <summary>
    /// Skips when a refresh is already in flight or this object is inactive. A playerLevel of -1
    /// means the level is taken from the existing player avatar or from the API.
    /// </summary>
    void RefreshAvatars(int playerLevel = -1)
    {
        if (!refreshing && gameObject.activeInHierarchy)
            MonoSingleton<CharmKing>.Instance.StartCoroutine(RefreshAvatarsI(playerLevel));
    }

    /// <summary>
    /// Only syncs the player avatar's level field without moving it between stacks; the next
    /// RefreshAvatarsI called with -1 places it using this value.
    /// </summary>
    void UpdatePlayerAvatarLevelToCurrent()
    {
        MapAvatar playerAvatar = GetPlayerAvatar();

        if (playerAvatar)
        {
            playerAvatar.level = ApiManager.Instance.CurrentLevel;
        }
    }

    void SetPlayAvatarProgression()
    {
        IsPlayAvatarMovement = true;
    }

    void CancelAvatarProgression()
    {
        IsPlayAvatarMovement = false;
    }

    /// <summary>
    /// Only records the pending star gain; StartStarIncrease plays it on the next Refresh.
    /// </summary>
    void OnStarEarned(int starIncrementLevel, int starIncrementPreviousStarCount)
    {
        IsPlayAvatarStarIncrease = true;
        StarIncrementLevel = starIncrementLevel;
        StarIncrementPreviousStarCount = starIncrementPreviousStarCount;
    }

    bool refreshing;
    /// <summary>
    /// Creates the player avatar if none is flagged IsPlayer and resolves its level: the explicit
    /// argument, else its stored level, else CurrentLevel when that value is 0 or below. When
    /// friends are ready, each in-game friend with a profile is placed at its score count plus one,
    /// so a friend with 11 score entries stands on level 12. Every stack then refreshes in its own
    /// coroutine. The refreshing flag clears one frame later, so a second call in the same frame is
    /// ignored.
    /// </summary>
    IEnumerator RefreshAvatarsI( int playerLevel = -1)
    {
        if (refreshing)
            yield break;

        refreshing = true;

        MapAvatar playerAvatar = GetPlayerAvatar();

        if (playerAvatar == null)
            playerAvatar = Instantiate(_avatarPrefab).GetComponent<MapAvatar>();

        if (playerLevel == -1)
        {
            if (playerAvatar)
                playerLevel = playerAvatar.level;

            if (playerLevel <= 0)
                playerLevel = MonoSingleton<ApiManager>.Instance.CurrentLevel;
        }

        if (!string.IsNullOrEmpty(MonoSingleton<ApiManager>.Instance.FBUid))
            playerAvatar.uid = MonoSingleton<ApiManager>.Instance.FBUid;

        playerAvatar.Refresh();

        PlaceAvatar(playerAvatar, playerLevel, true);

        if (FacebookAssistant.Instance.IsAppFriendsReady)
        {
            Dictionary<string, FacebookAssistant.FacebookFriendData>  inGameFriends  =  FacebookAssistant.Instance.GetInGameFriends();


            foreach (KeyValuePair<string, FacebookAssistant.FacebookFriendData> friend in inGameFriends)
            {
                if (friend.Value.Profile == null)
                    continue;

                MapAvatar avatar = GetFriendAvatar(friend.Value.FacebookId);

                if (avatar == null)
                {
                    avatar = Instantiate(_avatarPrefab).GetComponent<MapAvatar>();
                    avatar.uid = friend.Value.FacebookId;
                    Debug.LogFormat("<color=green> CREATE friend Avatar </color>" + friend.Value.FacebookId);
                }
                avatar.Refresh();

                PlaceAvatar(avatar, friend.Value.Profile.score.Count + 1, false);
            }
        }

        foreach (MapAvatarStack stack in _avatarStackByLevel.Values)
        {
            MonoSingleton<CharmKing>.Instance.StartCoroutine(stack.Refresh());
        }

        yield return null;
        refreshing = false;
    }

    /// <summary>
    /// Caps the level at LevelsCount and stores it and the player flag on the avatar. The avatar is
    /// then added to that level's stack, which is created at the level button's avatar position the
    /// first time. With 100 levels, an avatar at 105 lands in the level 100 stack.
    /// </summary>
    void PlaceAvatar(MapAvatar avatar, int levelId, bool playerAvatar)
    {
        int lastLevel = MapConfig.Instance.LevelsCount();
        levelId = Mathf.Min(levelId, lastLevel);
        avatar.level = levelId;
        avatar.IsPlayer = playerAvatar;
        MapAvatarStack stack;
        if (!_avatarStackByLevel.ContainsKey(levelId))
        {
            MapLevelButton mapLevelButton = Map.main.GetLevelButton(levelId);

            stack = Instantiate(_avatarStackPrefab).GetComponent<MapAvatarStack>();
            stack.transform.SetParent(gameObject.transform, false);

            stack.transform.position = mapLevelButton.AvatarPosition.transform.position;
            stack.SetAvatarMovement(this);
            _avatarStackByLevel.Add(levelId, stack);
        }
        else
        {
            stack = _avatarStackByLevel[levelId];
        }

        stack.AddAvatar(avatar, playerAvatar);
    }

    /// <summary>
    /// Linear search of MapAvatar.all; it returns null when no avatar is flagged as the player yet.
    /// </summary>
    MapAvatar GetPlayerAvatar()
    {
        MapAvatar avatar = MapAvatar.all.Find(a => a.IsPlayer);
        return avatar;
    }

    MapAvatar GetFriendAvatar(string friendUid)
    {
        MapAvatar avatar = MapAvatar.all.Find(a => a.uid == friendUid);
        return avatar;
    }

    /// <summary>
    /// True while StartAvatarMovement holds a walk enumerator. Refresh and
    /// RefreshMoveAvatarFromPointToPoint check it so they never start a second walk.
    /// </summary>
    private bool avatarMovementStarted => _mapAvatarCoroutine != null;

    private IEnumerator _mapAvatarCoroutine;
    /// <summary>
    /// Disables input for the walk and keeps the DoMoveAvatar enumerator in _mapAvatarCoroutine, so
    /// avatarMovementStarted reads true until it finishes. Then it clears the enumerator and
    /// re-enables input.
    /// </summary>
    public IEnumerator StartAvatarMovement()
    {
        ControlAssistant.main.EnableAllInput(false);
        _mapAvatarCoroutine = DoMoveAvatar(GetPlayerAvatar(), MonoSingleton<ApiManager>.Instance.CurrentLevel - 1);
        yield return MonoSingleton<CharmKing>.Instance.StartCoroutine(_mapAvatarCoroutine);
        _mapAvatarCoroutine = null;
        ControlAssistant.main.EnableAllInput(true);
    }

    // Called when show more levels dialog closed
    public static void OnShowMoreLevelsClosed()
    {
        showingMoreLevelsSoon = false;
    }

    /// <summary>
    /// Broadcasts the purchase surface point and waits for the scriptable signal's observers; a
    /// missing signal is logged and skipped. It runs on this object, so deactivating the object
    /// ends the wait.
    /// </summary>
    public IEnumerator SignalMapSufracePointAndWait()
    {
        if (!MapSurfacingPointSignal)
        {
            Debug.LogError("Please assign MapSurfacingPointSignal in editor");
            yield break;
        }
        Messenger.Broadcast<int>(InAppPurchaseEventMonitor.SetPurchaseSurfacePoint, 8);
        yield return StartCoroutine(MapSurfacingPointSignal.SignalAndWait());
    }

    /// <summary>
    /// Shows the tournament last-level popup when it reports success, and otherwise the last-level
    /// dialog. It enables input so the dialog can be used and waits until OnShowMoreLevelsClosed
    /// clears the flag. Input is disabled again on exit, matching the state StartAvatarMovement set
    /// before the walk.
    /// </summary>
    private IEnumerator ShowLastLevelCompletedDialogs()
    {
        showingMoreLevelsSoon = true; // sry for this naming, look at the other places where this code participates

        if (!RoyalTournamentEvent.TryShowLastLevelPopup())
        {
            UIAssistant.main.ShowDialog("LastLevelPN_Dialog");
        }

        yield return null;
        ControlAssistant.main.EnableAllInput(true);
        while (showingMoreLevelsSoon)
            yield return null;
        showingMoreLevelsSoon = false;
        ControlAssistant.main.EnableAllInput(false);
    }

    /// <summary>
    /// Walks the avatar from startLevel to startLevel + 1 in phases. The pointer rests on the start
    /// dot, the end dot shows locked unless it is a chest, and a region's last dot keeps its cloud
    /// gate active. After WaitAfterGateAnimation the awarded overlay replaces the start dot and
    /// plays its stars. Then come either the last-level dialogs, or the gate clear, the spline walk
    /// with the camera following, the end dot's own sequence and the activation overlay. Finally
    /// the dots and the avatar's level are restored and input returns for the popups and tutorials.
    /// </summary>
    IEnumerator DoMoveAvatar(MapAvatar avatar, int startLevel)
    {
        avatar.DrawAboveAllOtherAvatars();
        // Prepare 
        bool isLastLevelCompleted = false;
        // When startLevel is already at or past LevelsCount there is no next dot, so both ends
        // become LevelsCount and the dialogs replace the walk. With 100 levels and CurrentLevel
        // 101, startLevel is 100 and takes that path.
        int endLevel = startLevel + 1;

        if (startLevel >= MapConfig.Instance.LevelsCount())
        {
            isLastLevelCompleted = true;
            startLevel = endLevel = MapConfig.Instance.LevelsCount();
        }

        MapLevelButton startLevelButton = Map.main.GetLevelButton(startLevel);

        Animator avatarAnimator = avatar.GetComponent<Animator>();

        avatarAnimator.Play(startLevelButton.AvatarDirection == MapAvatarPointerDirection.Left ? "PointingLeft Resting" : "PointingRight Resting");
        startLevelButton.SetState(MapLevelButton.State.ACTIVE);
        MapLevelButton endLevelButton = null;

        if (!isLastLevelCompleted)
        {
            endLevelButton = Map.main.GetLevelButton(endLevel);
            if (!endLevelButton.isChest)
                endLevelButton.SetState(MapLevelButton.State.LOCKED);
        }

        GameObject cloudGate = null;


        // Startup CloudGate Animation indefinitely
        if (Map.main.isLastLevelOfRegion(startLevel))
        {
            MapRegion mapRegion = Map.main.GetRegionFromLevel(startLevel);
            cloudGate = mapRegion.CloudGateChild;

            if (cloudGate)
            {
                if (!cloudGate.activeInHierarchy)
                {
                    cloudGate.SetActive(true);
                }

                cloudGateAnimPlaying = true;
                MonoSingleton<CharmKing>.Instance.StartCoroutine(KeepCloudGateActive(cloudGate));
            }
        }

        yield return new WaitForSeconds(WaitAfterGateAnimation);

        // The real button is hidden while the shared overlay stands in for it at the same
        // position, showing the level number and that level's earned stars.
        startLevelButton.gameObject.SetActive(false);
        GameObject awardedAnim = startLevelButton.IsGold() ? levelDotAwardedGold : levelDotAwarded;
        awardedAnim.SetActive(true);
        TrySetEventIcon(awardedAnim, startLevel);
        awardedAnim.transform.position = startLevelButton.transform.position;
        awardedAnim.GetComponentInChildren<TMPro.TextMeshPro>().text = startLevelButton.level.ToString();

        ScoreStarFromMemory awardedAnimStars = awardedAnim.GetComponentInChildren<ScoreStarFromMemory>();
        awardedAnimStars.level = startLevelButton.level;
        Log.Message("DoMoveAvatar() 5.8");
        awardedAnimStars.PlayStarsEarnedAnim();
        Log.Message("DoMoveAvatar() 5.9");
        yield return new WaitForSeconds(WaitForStarsEarnedAnim);

        Log.Message("DoMoveAvatar() 6");
        if (isLastLevelCompleted)
        {
            // This is the last level completion scenario
            SharedCore.Messenger.Broadcast("TalesManager.RequestScrollFlyAnimation", startLevelButton.transform, "ScrollRewardForLevelCompletion");
            yield return StartCoroutine(ShowLastLevelCompletedDialogs());

            yield return StartCoroutine(SignalMapSufracePointAndWait());
        }
        else
        {
            // Play gate clear animation now as we have waited for all the animations needed. Play in separate coroutine so it will happen simultaniously 
            // with avatar movement.
            Log.Message("DoMoveAvatar() 6.1");
            // Started in parallel, so the gate clears while the avatar walks; it also ends the
            // KeepCloudGateActive loop.
            if (cloudGate)
            {
                Debug.Log("PlayClearGateAnim");
                MonoSingleton<CharmKing>.Instance.StartCoroutine(PlayClearGateAnim(cloudGate));
            }
            
            if (!avatarAnimator.enabled)
                avatarAnimator.enabled = true;
            
            avatarAnimator.Play(startLevelButton.AvatarDirection == MapAvatarPointerDirection.Left ? "PointingLeft Retract" : "PointingRight Retract");

            yield return new WaitForSeconds(WaitForAvatarRetractPointerAnimation);

            Log.Message("DoMoveAvatar() 6.2");
            // Move avatar between level dots
            float duration = GetMoveDuration(avatar, startLevelButton, endLevelButton);

            // Camera look at avatar target while moving
            Messenger.Broadcast("MessengerEvents.MapCamera.SetPanTargetPosition", endLevelButton.transform.position);
            Messenger.Broadcast("MessengerEvents.MapCamera.DisablePan");
            yield return null;
            var cameraTarget = endLevelButton.transform;
            var p2dCinematics = Map.main.MapCamera.GetComponent<ProCamera2DCinematics>();
            p2dCinematics.AddCinematicTarget(cameraTarget, duration, 1f, 1f, EaseType.EaseInOut);
            p2dCinematics.Play();
           
            // Start and wait for a avatar moving from levelPosition to levelPosition
            SharedCore.Messenger.Broadcast("TalesManager.RequestScrollFlyAnimation", startLevelButton.transform, "ScrollRewardForLevelCompletion");
            yield return MonoSingleton<CharmKing>.Instance.StartCoroutine(MoveAvatar(avatar, startLevelButton, endLevelButton, duration));
            p2dCinematics.Stop();
            p2dCinematics.RemoveCinematicTarget(cameraTarget);
            yield return null;

            // Pan was disabled for the cinematic. The camera and pan target are snapped to the end
            // dot before pan is re-enabled, so the pan controller resumes from there.
            Messenger.Broadcast("MessengerEvents.MapCamera.SetCamera_Vector3", endLevelButton.transform.position);
            Messenger.Broadcast("MessengerEvents.MapCamera.SetPanTargetPosition", endLevelButton.transform.position);
            Messenger.Broadcast("MessengerEvents.MapCamera.EnablePan");

            // The end dot's own sequence runs before the pointer reappears and the activation
            // overlay plays.
            yield return StartCoroutine(DoPostAvatarMoveSequence(endLevelButton));

            Log.Message("DoMoveAvatar() 6.31");
            // Animate avatar moving from level to point
            avatarAnimator.Play(endLevelButton.AvatarDirection == MapAvatarPointerDirection.Left ? "PointingLeft Appear" : "PointingRight Appear");

            yield return new WaitForSeconds(WaitForPlayAvatarAppearPointerAnimation);

            // Same overlay swap as on the start dot, this time with the activation prefab on the
            // end dot, shown for WaitBeforeDisableLevelDotActivation seconds.
            endLevelButton.gameObject.SetActive(false);
            var activationAnim = levelDotActivation;
            activationAnim.SetActive(true);
            TrySetEventIcon(activationAnim, endLevel);
            activationAnim.transform.position = endLevelButton.transform.position;
            activationAnim.GetComponentInChildren<TMPro.TextMeshPro>().text = endLevelButton.level.ToString();
            AudioAssistant.Shot("MapLevelDotActivate");
            yield return new WaitForSeconds(WaitBeforeDisableLevelDotActivation);
            activationAnim.SetActive(false);
        }

        Log.Message("DoMoveAvatar() 7");
        // Update avatar current level number
        avatar.level = endLevel;
        RefreshAvatars();

        // Clearing the flag here means the next Refresh takes the plain path. The awarded overlay
        // is hidden, and the real dots are shown and refreshed.
        IsPlayAvatarMovement = false;
        awardedAnim.SetActive(false);
        startLevelButton.gameObject.SetActive(true);
        startLevelButton.Refresh();
        if (!isLastLevelCompleted)
        {
            endLevelButton.gameObject.SetActive(true);
            endLevelButton.Refresh();
        }

        // Now that avatar is landed on its level, let the player execute more actions
        yield return null;
        // Input returns one frame after the dots are restored, so the popups and tutorials that
        // follow can be used.
        ControlAssistant.main.EnableAllInput(true);

        // Show popup if possible
        yield return MonoSingleton<CharmKing>.Instance.StartCoroutine(ShowPopupsForMoveEndSequnce());

        if (TalesManager.IsNeedToShowMapTutorial())
        {
            MonoSingleton<TalesTutorials>.Instance.TryToShowMapTutorial();
        }
        else
        {
            yield return StartCoroutine(DoCherryTreeAndQuestTutorials(endLevel));
        }

        // In the last-level case endLevelButton is null, so the pan target falls back to the start
        // dot.
        Vector3 buttonToCenter = !isLastLevelCompleted ? endLevelButton.transform.position : startLevelButton.transform.position;
        Messenger.Broadcast<Vector3>("MessengerEvents.MapCamera.SetPanTargetPosition", buttonToCenter);
        ControlAssistant.main.EnableAllInput (false); 
    }

    /// <summary>
    /// Runs the end dot's AvatarMovedOnSequence only when its helper reports one. A missing helper
    /// is logged and the walk continues.
    /// </summary>
    private IEnumerator DoPostAvatarMoveSequence(MapLevelButton endLevelButton)
    {
        LevelDotHelper buttonDotHelper = endLevelButton.LevelDotHelper;
        if (buttonDotHelper == null)
            Debug.LogError("Can't find chestDot script on the MapChest some reward restore and granting progress might be corrupted");
        else if (buttonDotHelper.AvatarMovedOnSequenceImplemented)
            yield return StartCoroutine(buttonDotHelper.AvatarMovedOnSequence());
    }

    /// <summary>
    /// Checks after each rendered frame and re-enables the gate if something deactivated it, for as
    /// long as cloudGateAnimPlaying stays true.
    /// </summary>
    IEnumerator KeepCloudGateActive(GameObject cloudGate)
    {
        while (cloudGateAnimPlaying)
        {
            yield return new WaitForEndOfFrame();

            if (!cloudGate.activeInHierarchy)
            {
                cloudGate.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Event announcements come first, then the new-tale announcement unless the map tutorial is
    /// active. goToHubCallback is a shared reference the announcement can set, and here its value
    /// is only logged.
    /// </summary>
    IEnumerator ShowPopupsForMoveEndSequnce()
    {
        yield return MonoSingleton<CharmKing>.Instance.StartCoroutine(ShowEventAnouncements());

        SharedCore.ReferenceValue<bool> goToHubCallback = new SharedCore.ReferenceValue<bool>(false);

        if (MonoService<TalesManager>.Instance != null && !MonoService<TalesManager>.Instance.IsMapTutorialActive())
        {
            yield return MonoSingleton<CharmKing>.Instance.StartCoroutine(MonoService<TalesManager>.Instance.ShowNewTaleAnnouncement(goToHubCallback));
        }

        if (goToHubCallback.Value)
        {
            Log.Message("ShowPopupsForMoveEndSequnce cancelled, ShowNewTaleAnnouncement go to hub");
            yield break;
        }
    }

    /// <summary>
    /// Three cases. If the level is not unlocked, the quest dialog opens when the quest system is
    /// unlocked; otherwise endLevel is started and the coroutine returns without the surfacing
    /// signal. Reaching exactly the quest unlock level before the quest tutorial was shown also
    /// opens the quest dialog, and otherwise the map refreshes. Every case except the level start
    /// ends with the surfacing signal.
    /// </summary>
    private IEnumerator DoCherryTreeAndQuestTutorials(int endLevel)
    {
        // Special excception. This level was scored to reward with task
        if (!MonoService<TalesManager>.Instance.IsLevelUnlocked())
        {
            if (Game3Utility.IsQuestSystemUnlocked())
                yield return StartCoroutine(MonoSingleton<QM>.Instance.OpenDialogAndWait());
            else {
                // Force level start later
                Level.LoadAndStartMainMapLevel(endLevel, false, false);
                yield break;
            }
                
        }
        else if (Game3Utility.IsQuestSystemUnlocked() && (endLevel == MonoSingleton<JALDATIX.Config>.Instance.questSystemUnlockLevel && !Game3Utility.GetIsQuestTutorialDisplayed()))
        {
            yield return StartCoroutine(MonoSingleton<QM>.Instance.OpenDialogAndWait());
        }
        else if (Map.main)
            Map.main.Refresh();

        yield return StartCoroutine(SignalMapSufracePointAndWait());
    }

    /// <summary>
    /// Plays each scheduled screen in order, each waiting for the previous one, then unschedules
    /// all of them.
    /// </summary>
    IEnumerator ShowEventAnouncements()
    {
        if (!MonoService<ChallengeEventAssistant>.HasInstance())
            yield break;
        
        foreach(LimitedTimeEventAssistant.EventType screen in MonoService<ChallengeEventAssistant>.Instance.GetSceduledScreens())
        {
            yield return MonoSingleton<CharmKing>.Instance.StartCoroutine(ShowEventAnnouncement(screen));
        }

        MonoService<ChallengeEventAssistant>.Instance.UnscheduleAllScreens();
    }

    /// <summary>
    /// Skips a type that is no longer scheduled. Tournament and trader events are shown whenever
    /// active. Challenge events are shown only when active, unlocked and not complete, and other
    /// event kinds show nothing.
    /// </summary>
    IEnumerator ShowEventAnnouncement(LimitedTimeEventAssistant.EventType eventType)
    {
        if (!MonoService<ChallengeEventAssistant>.Instance.IsScreenSceduled(eventType))
            yield break;

        LimitedTimeEventAssistant.EventBase currentEvent = MonoService<LimitedTimeEventAssistant>.Instance.GetFirstActiveEvent(eventType);
        if (currentEvent != null)
        {
            if (currentEvent is TournamentBaseEvent 
                || currentEvent is TravelingTraderEvent)
            {
                yield return StartCoroutine(EventAnnouncementsManager.ShowEventAnnouncementWhileActive(
                    eventType
                ));
            }
            else
            if (currentEvent is ChallengeEvent && MonoService<ChallengeEventAssistant>.Instance.IsEventActiveUnlockedAndNotComplete(eventType))
            {
                yield return MonoSingleton<CharmKing>.Instance.StartCoroutine(EventAnnouncementsManager.ShowEventAnnouncementWhileActive(
                    eventType
                ));
            }
        }
    }

    /// <summary>
    /// Converts both level numbers to 1-based indices within the start dot's region. It then
    /// returns either ConstantTimeValue or the spline distance divided by
    /// ConstantDistanceInUnitsValue. Example: in a region starting at level 10, walking from 12 to
    /// 13 gives points 3 and 4, and a distance of 2 units at 0.5 gives 4 seconds.
    /// </summary>
    float GetMoveDuration(MapAvatar avatar, MapLevelButton startLevelButton, MapLevelButton endLevelButton)
    {
        MapRegion Region = Map.main.GetRegionFromLevel(startLevelButton.level);

        int firstLevelOnRegion = MapConfig.Instance.FirstRegionLevel(Region.id);
        int startLevelPoint = (startLevelButton.level - firstLevelOnRegion) + 1;
        int endLevelPoint = (endLevelButton.level - firstLevelOnRegion) + 1;

        if (IsConstantTime)
        {
            return ConstantTimeValue;
        }
        else
        {
            return avatar.splineWalker.GetVectorDistance(Region.markers.WaySpline, startLevelPoint, endLevelPoint, DistanceAproximation) / ConstantDistanceInUnitsValue;
        }
    }

    /// <summary>
    /// Uses the same indices as GetMoveDuration, both taken on the start region's spline. Footstep
    /// sounds start in parallel while the avatar walks from the start dot's avatar offset to the
    /// end dot's over duration seconds.
    /// </summary>
    IEnumerator MoveAvatar(MapAvatar avatar, MapLevelButton startLevelButton, MapLevelButton endLevelButton, float duration)
    {
        MapRegion Region = Map.main.GetRegionFromLevel(startLevelButton.level);

        int firstLevelOnRegion = MapConfig.Instance.FirstRegionLevel(Region.id);
        int startLevelPoint = (startLevelButton.level - firstLevelOnRegion) + 1;
        int endLevelPoint = (endLevelButton.level - firstLevelOnRegion) + 1;

        Vector3 offsetStart = startLevelButton.GetOffsetToAvatarPosition();
        Vector3 offsetEnd = endLevelButton.GetOffsetToAvatarPosition();

        MonoSingleton<CharmKing>.Instance.StartCoroutine(MoveAvatarSound(duration));
        // Start walking along the path
        yield return avatar.splineWalker.Walk(Region.markers.WaySpline, startLevelPoint, endLevelPoint, offsetStart, offsetEnd, duration);
    }

    /// <summary>
    /// Plays a footstep each time more than mapAvatarFootstepInterval seconds have passed since the
    /// last one, until duration is reached. With an interval of 0.5, steps fire roughly every half
    /// second. The cue index runs 1 to 5 and then stays at 5 because of the clamp.
    /// </summary>
    IEnumerator MoveAvatarSound(float duration)
    {
        float time = 0;
        float lastFootstepTime = 0;
        int lastFootstepId = 1;
        while (time <= duration)
        {
            time += Time.deltaTime;
            if (time > lastFootstepTime + mapAvatarFootstepInterval)
            {
                lastFootstepTime = time;
                string footstepCue = "MapFootstep" + lastFootstepId;
                AudioAssistant.Shot(footstepCue);
                lastFootstepId = Mathf.Clamp(lastFootstepId + 1, 1, 5);
            }
            yield return null;
        }
    }

    /// <summary>
    /// Parses string coordinates, quarters them and divides by DIFF_FACTOR, then flips y and shifts
    /// it by a further 1.8. For example, "400" and "200" give (2, -2.8, 0). An entry that is not a
    /// string throws InvalidCastException.
    /// </summary>
    static Vector3 ConvertMapMovementPosition(List<object> positions)
    {
        float x = float.Parse((string)positions[0]);
        float y = float.Parse((string)positions[1]);
        return new Vector3((x / 4f) / DIFF_FACTOR, -(y / 4f) / DIFF_FACTOR - 1.8f, 0);
    }

    /// <summary>
    /// Expects boxed doubles. y is taken as 891 minus y and negated, so (100, 391) becomes (2, -10,
    /// 0).
    /// </summary>
    static Vector3 ConvertDotPosition(List<object> positions)
    {
        float x = (float) ((double)positions[0]);
        float y = (float) ((double)positions[1]);
        return new Vector3(x / DIFF_FACTOR, -((891 - y) / DIFF_FACTOR), 0);
    }

    /// <summary>
    /// Clears cloudGateAnimPlaying first so KeepCloudGateActive stops re-enabling the gate. Then it
    /// runs the gate's clear routine and hides the gate.
    /// </summary>
    IEnumerator PlayClearGateAnim(GameObject cloudGate)
    {
        CloudGateControl cloudGateAnimator = cloudGate.GetComponent<CloudGateControl>();
        if (!cloudGate.activeInHierarchy)
        {
            cloudGate.SetActive(true);
        }
        cloudGateAnimPlaying = false;

        yield return StartCoroutine(cloudGateAnimator.ClearGateRoutine());

        cloudGate.SetActive(false);
    }

    /// <summary>
    /// Pans to the level button's position by running MoveCameraToPosition on CharmKing.
    /// </summary>
    public IEnumerator MoveCameraToLevel(int levelId)
    {
        MapLevelButton level = Map.main.GetLevelButton(levelId);
        yield return MonoSingleton<CharmKing>.Instance.StartCoroutine(MoveCameraToPosition(level.transform.position));
    }

    /// <summary>
    /// Adds a temporary object as a cinematic target and waits until the cinematic reports that it
    /// reached the target or was disabled. After about 10 seconds it gives up with an error.
    /// Duration is distance over the configured speed with a 0.5 second floor, so 3 units at speed
    /// 10 gives 0.3, raised to 0.5. Afterwards the pan target and camera snap to the position, and
    /// the target and helper object are removed.
    /// </summary>
    public IEnumerator MoveCameraToPosition(Vector3 position)
    {
        var p2d = Map.main.MapCamera.GetComponent<ProCamera2D>();
        var p2dPan = Map.main.MapCamera.GetComponent<ProCamera2DPanAndZoomCK>();
        var p2dCinematics = p2d.GetComponent<ProCamera2DCinematics>();

        Transform target = new GameObject("MoveCameraHelper").transform; 
        target.transform.position = position;

        int speed = MonoSingleton<JALDATIX.Config>.Instance.mapMovementSpeed;
        float distance = Vector3.Distance(p2d.transform.position, position);
        float duration = Mathf.Max(distance / speed, 0.5f);

        p2dCinematics.AddCinematicTarget(target, duration, -1.0f, 1f, EaseType.EaseInOut);
        p2dCinematics.Play();

        bool reachedTarget = false;
        // Either callback ends the wait loop below.
        p2dCinematics.OnDisableAction += () =>
        {
            reachedTarget = true;
        };
        p2dCinematics.CinematicReachedTarget += (int v) =>
        {
            reachedTarget = true;
        };


        float TimeOutToLogErrors = 10.0f;
        while (!reachedTarget)
        {
            yield return null;
            if (TimeOutToLogErrors < 0.0f)
            {
                Debug.LogError("Stuck in the Cinematic loop !reachedTarget. Exit from loop");
                break;
            }
            TimeOutToLogErrors -= Time.deltaTime;
        }

        p2dCinematics.OnDisableAction = null;

        p2dPan.SetPanTargetPosition(position);
        p2d.MoveCameraInstantlyToPosition(position);
        yield return null;

        p2dCinematics.Stop();
        p2dCinematics.RemoveCinematicTarget(target);
        Destroy(target.gameObject);
        yield return null;

        
    }

    /// <summary>
    /// Replays a star gain on StarIncrementLevel. It waits until that button is active, shows it
    /// unlocked with the previous star count, and disables its stars component and auto refresh
    /// during the replay. Gold results play the gold awarded overlay, while others animate the
    /// button's own stars. Afterwards the button is restored, the pending values reset to -1 and
    /// input returned. The progression screens run if none are active, before
    /// IsPlayAvatarStarIncrease is cleared.
    /// </summary>
    IEnumerator StartStarIncrease()
    {
        if (StarIncrementLevel <= 0)
            yield break;

        ControlAssistant.main.EnableAllInput(false);

        starIncreaseStarted = true;
        MapLevelButton incrementedLevelButton = Map.main.GetLevelButton(StarIncrementLevel);

        // WAIT for the end of the close levelmap screen
        while (!incrementedLevelButton.gameObject.activeInHierarchy)
        {
            yield return null;
        }

        incrementedLevelButton.SetState(MapLevelButton.State.UNLOCKED);
        incrementedLevelButton.stars.Refresh(StarIncrementPreviousStarCount, true);
        incrementedLevelButton.stars.enabled = false;
        incrementedLevelButton.disableAutoRefresh = true;

        yield return new WaitForSeconds(WaitStarRefreshAnimation);

        if (incrementedLevelButton.IsGold())
        {
            incrementedLevelButton.gameObject.SetActive(false);
            GameObject awardedAnim = incrementedLevelButton.IsGold() ? levelDotAwardedGold : levelDotAwarded;
            awardedAnim.SetActive(true);
            TrySetEventIcon(awardedAnim, StarIncrementLevel);
            awardedAnim.transform.position = incrementedLevelButton.transform.position;
            awardedAnim.GetComponentInChildren<TMPro.TextMeshPro>().text = incrementedLevelButton.level.ToString();

            ScoreStarFromMemory awardedAnimStars = awardedAnim.GetComponentInChildren<ScoreStarFromMemory>();
            awardedAnimStars.level = incrementedLevelButton.level;

            awardedAnimStars.PlayStarsEarnedAnim();
            yield return new WaitForSeconds(WaitStarGoldTransitionAnim);

            awardedAnim.SetActive(false);
        }
        else
        {
            incrementedLevelButton.stars.PlayStarsEarnedAnim();
            yield return new WaitForSeconds(WaitForStarEarnedAnim);
        }



        incrementedLevelButton.stars.enabled = true;
        incrementedLevelButton.disableAutoRefresh = false;

        incrementedLevelButton.gameObject.SetActive(true);
        incrementedLevelButton.Refresh();

        StarIncrementLevel = -1;
        StarIncrementPreviousStarCount = -1;
        starIncreaseStarted = false;
        ControlAssistant.main.EnableAllInput(true);

        if (_mapProgressionScreenCoroutine == null)
        {
            _mapProgressionScreenCoroutine = MonoSingleton<CharmKing>.Instance.StartCoroutine(ShowScreensForMapProgression());
            yield return _mapProgressionScreenCoroutine;
        }
        IsPlayAvatarStarIncrease = false;
    }

    /// <summary>
    /// A passed level flags the walk and refreshes avatars. The walk itself is started later by
    /// Refresh, because RefreshAvatars does not read IsPlayAvatarMovement.
    /// </summary>
    private void OnNewLevelPassedEvent(bool IsSuccesful)
    {
        SetPlayAvatarProgression();

        RefreshAvatars();
    }
}
