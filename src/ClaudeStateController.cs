/*
 * Drives the Animator of the Claude cloud, plus an optional second Animator for a UI copy, from
 * challenge and storm state. SetCloudClaude supplies the map cloud and SetCloudClaudeUI supplies
 * the UI copy, and each DoAnim method fires its trigger only when the animator is not already in
 * the matching state. Messenger events come from map taps, smack hits, dialog closes, claim
 * buttons, going to the main map and string animation requests. OnShowUpdateProgressNow picks
 * between stormy and claimable, and the On...Entered callbacks record flags that OnReturnToMap
 * replays once and then clears.
 */
using System.Linq;
using ChallengeSystem;
using Sirenix.OdinInspector;
using UnityEngine;

public class ClaudeStateController : MonoService<ClaudeStateController>
{
    //Events
    public const string OnClaudeSmack = "ClaudeStateController.OnClaudeSmack";
    public const string OnRequestClaudeAnimation = "ClaudeStateController.OnRequestClaudeAnimation";

    /// <summary>
    /// Localization term shown on tap before the challenge unlock level is reached; its {0} is
    /// replaced with the unlock level.
    /// </summary>
    public string unlockLevelNotReachedLocKey = "Reach_level_challenges";
    public float unlockLevelNotReachedMessageDuration = 6f;

    [SerializeField]
    private GameObject CloudPrefab;
    [SerializeField]
    private GameObject MessageBubblePrefab;

    /// <summary>
    /// Set by SetCloudClaude; the map DoAnim methods and CurrentAnimStateHash read ClaudeAnim
    /// without a null check, so it must be set before they run.
    /// </summary>
    private GameObject ClaudeCloud;
    private Animator ClaudeAnim;

    /// <summary>
    /// Optional UI copy; the DoAnim methods check ClaudeAnimUI before reading its state hash.
    /// </summary>
    private GameObject ClaudeCloudUI;
    private Animator ClaudeAnimUI;

    public const string TestCloudFlowMsg = "TestCloudFlowMsg";

    //Animator Parameters
    private const string _paramDoIdle = "DoIdle";
    private const string _paramDoBreakout = "DoBreakout";
    private const string _paramDoStormy = "DoStormy";
    private const string _paramDoClaimable = "DoClaimable";
    private const string _paramDoProgressUpdate = "DoProgressUpdate";
    private const string _paramDoMessageAvailable = "DoMessageAvailable";

    //Animator States
    private const string _idleState = "Idle Default";
    private const string _breakoutState = "Idle Breakout";
    private const string _progressState = "Progress Update";
    private const string _stormyState = "Stormy";
    private const string _claimableState = "Claimable";
    private const string _messageState = "Message Available";

    [HideInInspector]
    public int StormChargeCurrent = 0;
    public int StormThreshold = 10;


    /// <summary>
    /// Added into StormChargeCurrent and reset to zero at the start of OnShowUpdateProgressNow.
    /// </summary>
    private int PendingChargeProgress = 0;

    /// <summary>
    /// Set by the On...Entered callbacks and consumed once by OnReturnToMap.
    /// </summary>
    private bool _hasChallengeProgress;
    private bool _hasMessageAvailable;
    private bool _isStormActive;
    private bool _isChallengeClaimable;

    private bool _isInit;

    #region CLAUDE ANIMATION CALLS

    /// <summary>
    /// Drives the map animator only; the UI copy goes idle through DoAnimIdleInUi.
    /// </summary>
    private void DoAnimIdle()
    {
        // A trigger stays set until a transition uses it, so skipping it while already in the
        // state stops it from firing again after the state is left.
        if (CurrentAnimStateHash != Animator.StringToHash(_idleState))
        {
            ClaudeAnim.SetTrigger(_paramDoIdle);
        }
    }

    private void DoAnimIdleInUi()
    {
        if (ClaudeAnimUI && CurrentUiAnimStateHash != Animator.StringToHash(_idleState))
        {
            ClaudeAnimUI.SetTrigger(_paramDoIdle);
        }
    }

    private void DoAnimBreakout()
    {
        if (CurrentAnimStateHash != Animator.StringToHash(_breakoutState))
        {
            ClaudeAnim.SetTrigger(_paramDoBreakout);
        }

        if (ClaudeAnimUI && CurrentUiAnimStateHash != Animator.StringToHash(_breakoutState))
        {
            ClaudeAnimUI.SetTrigger(_paramDoBreakout);
        }
    }

    private void DoAnimStormy()
    {
        if (CurrentAnimStateHash != Animator.StringToHash(_stormyState))
        {
            ClaudeAnim.SetTrigger(_paramDoStormy);
        }

        if (ClaudeAnimUI && CurrentUiAnimStateHash != Animator.StringToHash(_stormyState))
        {
            ClaudeAnimUI.SetTrigger(_paramDoStormy);
        }
    }

    private void DoAnimClaimable()
    {
        if (CurrentAnimStateHash != Animator.StringToHash(_claimableState))
        {
            ClaudeAnim.SetTrigger(_paramDoClaimable);
        }

        if (ClaudeAnimUI && CurrentUiAnimStateHash != Animator.StringToHash(_claimableState))
        {
            ClaudeAnimUI.SetTrigger(_paramDoClaimable);
        }
    }

    private void DoAnimProgressUpdate()
    {
        if (CurrentAnimStateHash != Animator.StringToHash(_progressState))
        {
            ClaudeAnim.SetTrigger(_paramDoProgressUpdate);
        }

        if (ClaudeAnimUI && CurrentUiAnimStateHash != Animator.StringToHash(_progressState))
        {
            ClaudeAnimUI.SetTrigger(_paramDoProgressUpdate);
        }

        // After the progress trigger, the claimable trigger is also requested when any active
        // challenge has something collectable or any inactive challenge can still be claimed.
        if (MonoSingleton<ChallengeAssistant>.HasInstance())
        {
            if (MonoSingleton<ChallengeAssistant>.Instance.GetActiveChallenges().Any(ch => ch.IsAnythingCollectable()) ||
                MonoSingleton<ChallengeAssistant>.Instance.GetInactiveButClaimableChallenges().Any())
            {
                DoAnimClaimable();
            }
        }
    }

    private void DoAnimMessageAvailable()
    {
        if (CurrentAnimStateHash != Animator.StringToHash(_messageState))
        {
            ClaudeAnim.SetTrigger(_paramDoMessageAvailable);
        }

        if (ClaudeAnimUI && CurrentUiAnimStateHash != Animator.StringToHash(_messageState))
        {
            ClaudeAnimUI.SetTrigger(_paramDoMessageAvailable);
        }
    }

    /// <summary>
    /// Clears all six triggers so that a stale request cannot fire later; a null animator is
    /// ignored.
    /// </summary>
    private void ResetAllTriggers(Animator anm)
    {
        if (anm == null)
        {
            return;
        }

        anm.ResetTrigger(_paramDoIdle);
        anm.ResetTrigger(_paramDoBreakout);
        anm.ResetTrigger(_paramDoStormy);
        anm.ResetTrigger(_paramDoClaimable);
        anm.ResetTrigger(_paramDoProgressUpdate);
        anm.ResetTrigger(_paramDoMessageAvailable);
    }

    #endregion

    #region CLAUDE STATES

    public void OnIdleEntered()
    {
        DoAnimIdle();
    }

    public void OnStormyEntered()
    {
        // Only records the flag, so that OnReturnToMap can replay the stormy trigger.
        _isStormActive = true;
    }

    public void OnClaimableEntered()
    {
        _isChallengeClaimable = true;
        DoAnimClaimable();
    }

    public void OnProgressUpdateEntered()
    {
        _hasChallengeProgress = true;
        DoAnimProgressUpdate();
    }

    public void OnMessageAvailableEntered()
    {
        _hasMessageAvailable = true;
        DoAnimMessageAvailable();
    }

    #endregion

    public int CurrentAnimStateHash
    {
        // Reads layer 0 only.
        get { return ClaudeAnim.GetCurrentAnimatorStateInfo(0).shortNameHash; }
    }

    public int CurrentUiAnimStateHash
    {
        get { return ClaudeAnimUI.GetCurrentAnimatorStateInfo(0).shortNameHash; }
    }

    public GameObject GetCloudPrefab()
    {
        return CloudPrefab;
    }

    /// <summary>
    /// The whole Claude prefab dressed in that style (the current style when the id is unknown).
    /// </summary>
    public GameObject GetClaudeCompletePrefabWithStyleId(string styleId)
    {
        // Returns null when StylesAssistant gives no style for the id.
        Style style = MonoService<StylesAssistant>.Instance.GetStyleById(styleId);
        return style != null ? style.Prefab : null;
    }

    public GameObject GetMessageBubblePrefab()
    {
        return MessageBubblePrefab;
    }

    public void SetCloudClaude(GameObject cloud)
    {
        ClaudeCloud = cloud;
        // The Animator is taken from the cloud or its children, and then the cloud is brought to
        // the current storm or claimable state.
        ClaudeAnim = ClaudeCloud.GetComponentInChildren<Animator>();

        SetClaudeAnimationState();
    }

    public void SetCloudClaudeUI(GameObject cloud)
    {
        ClaudeCloudUI = cloud;
        ClaudeAnimUI = ClaudeCloudUI.GetComponentInChildren<Animator>();

        // The UI copy only goes idle; it does not run the progress check.
        DoAnimIdleInUi();
    }

    public string GetLocalizedMessage()
    {
        const string term = "AYS_Description";
        string localized = string.Empty;
        // On a missing term the error is logged and the out value is still returned.
        if (!I2.Loc.LocalizationManager.TryGetTermTranslation(term, out localized))
        {
            Log.Error($"Missing localization for claude message: {term}");
        }
        return localized;
    }

    #region UNITY FUNCTIONS

    private void Awake()
    {
        base.Awake();
        // Init checks _isInit, so the listeners below are added once per instance.
        Init();
    }

    private void OnEnable()
    {
        // Animation requests are handled only while the controller is enabled; the listeners added
        // in Init stay until OnDestroy.
        SharedCore.Messenger.AddListener<string>(OnRequestClaudeAnimation, ReactToAnimationRequest);
    }

    private void OnDisable()
    {
        SharedCore.Messenger.RemoveListener<string>(OnRequestClaudeAnimation, ReactToAnimationRequest);
    }

    private void Init()
    {
        if (_isInit)
        {
            return;
        }

        SharedCore.Messenger.AddListener(TestCloudFlowMsg, OnReturnToMap);
        SharedCore.Messenger.AddListener(Claude3d.ClaudeMapWasTapped, OnMapClaudeTapped);
        SharedCore.Messenger.AddListener(OnClaudeSmack, DoAnimProgressUpdate);
        SharedCore.Messenger.AddListener(ClaudeMapDialog.OnChallengeDialogClosed, SetClaudeAnimationState);
        SharedCore.Messenger.AddListener(SessionAssistantEvents.OnGoToMainMap, OnGoToMainMap);
        SharedCore.Messenger.AddListener(ClaudeListInsert.OnChallengeClaimButtonClick, OnRewardClaim);

        _isInit = true;
    }

    void OnDestroy()
    {
        SharedCore.Messenger.RemoveListener(TestCloudFlowMsg, OnReturnToMap);
        SharedCore.Messenger.RemoveListener(Claude3d.ClaudeMapWasTapped, OnMapClaudeTapped);
        SharedCore.Messenger.RemoveListener(OnClaudeSmack, DoAnimProgressUpdate);
        SharedCore.Messenger.RemoveListener(ClaudeMapDialog.OnChallengeDialogClosed, SetClaudeAnimationState);
        SharedCore.Messenger.RemoveListener(SessionAssistantEvents.OnGoToMainMap, OnGoToMainMap);
        SharedCore.Messenger.RemoveListener(ClaudeListInsert.OnChallengeClaimButtonClick, OnRewardClaim);
    }

    private void OnGoToMainMap()
    {
        Debug.LogFormat("<color=orange>ClaudeStateControllerOnMapOperationRequest received</color>");
        // The enumerator is created here but runs only when the main map flow executes the
        // operation at the ClaudeMapProgressCheck priority, wrapped in OperationInputLockAdapter.
        var operation = new OperationInputLockAdapter(
                                        new CoroutineFlowOperation(OnShowUpdateProgressNow(),
                                                                   RegionManager.GetFlowPriority(MapFlowPriorityType.ClaudeMapProgressCheck),
                                                                    "Map_check_show_Claude_progress", this));

        SharedCore.Messenger.Broadcast("MessengerEvents.MainMapStateAddOperation", operation as FlowOperationBase);
    }

    private void SetClaudeAnimationState()
    {
        if (ClaudeAnim == null)
        {
            return;
        }

        // Pending triggers are cleared before the progress check picks a new one.
        ResetAllTriggers(ClaudeAnim);

        StartCoroutine(OnShowUpdateProgressNow());
    }

    private void OnRewardClaim()
    {
        // After a claim, only a cloud that is currently in the claimable state returns to idle.
        if (CurrentAnimStateHash == Animator.StringToHash(_claimableState))
        {
            ResetAllTriggers(ClaudeAnim);
            DoAnimIdle();
        }
    }
     
    private System.Collections.IEnumerator OnShowUpdateProgressNow()
    {
        // Example: StormChargeCurrent 8 plus PendingChargeProgress 3 gives 11 against
        // StormThreshold 10, so the stormy branch wins even when a challenge is claimable.
        if (PendingChargeProgress > 0)
        {
            StormChargeCurrent += PendingChargeProgress;
            PendingChargeProgress = 0;
        }

        bool claudeClaimable = false;
        // When challenges are disabled or locked, claudeClaimable stays false.
        if (MonoSingleton<ChallengeAssistant>.Instance.IsEnabledAndUnlocked)
        {
            var allChallenges = MonoSingleton<ChallengeAssistant>.Instance.GetAllChallenges();
            foreach (Challenge challenge in allChallenges)
            {
                claudeClaimable |= challenge.IsAnythingCollectable();
            }
        }

        // Storm takes priority over claimable, and neither branch sets idle, so when neither
        // applies the current state is left as it is.
        if (StormChargeCurrent >= StormThreshold)
        {
            yield return new WaitForSeconds(0.25f);
            DoAnimStormy();
        }
        else if (claudeClaimable)
        {
            DoAnimClaimable();
        }

        yield return null;
    }

    public void OnMapClaudeTapped()
    {
        if (!MonoSingleton<ChallengeAssistant>.Instance.IsEnabled)
        {
            return;
        }

        if (!MonoSingleton<ChallengeAssistant>.Instance.IsUnlockLevelReached)
        {
            var message = I2.Loc.LocalizationManager.GetTermTranslation(unlockLevelNotReachedLocKey);
            // With no translation the text falls back to {0}, so only the level number is shown,
            // for example 12.
            if (string.IsNullOrEmpty(message))
            {
                message = "{0}";
            }

            message = message.Replace("{0}", MonoSingleton<ChallengeAssistant>.Instance.UnlockLevel.ToString());

            // CloudMessageBubble.ShowMessageWithDuration handles this; a tap while a timed bubble
            // is up hides that bubble instead.
            SharedCore.Messenger.Broadcast("ShowCloudMessageBubbleWithDuration", message, unlockLevelNotReachedMessageDuration);
        }
        else
        {
            UIAssistant.Instance.ShowDialog("ClaudeChallenge_Popup");
        }
    }

    private void OnReturnToMap()
    {
        // Both animators are cleared first, so only the states replayed below are pending.
        ResetAllTriggers(ClaudeAnim);
        ResetAllTriggers(ClaudeAnimUI);

        if (_hasChallengeProgress)
        {
            DoAnimProgressUpdate();
        }

        if (_hasMessageAvailable)
        {
            DoAnimMessageAvailable();
        }

         // Stormy and claimable suppress idle; progress update and message do not.
         bool showIdle = true;

        if (_isStormActive)
        {
            showIdle = false;
            DoAnimStormy();
        }

        if (_isChallengeClaimable)
        {
            showIdle = false;
            DoAnimClaimable();
        }

        if (showIdle)
        {
            DoAnimIdle();
        }

        // Clearing the flags means each recorded state is replayed only once.
        _hasChallengeProgress = false;
        _hasMessageAvailable = false;
        _isStormActive = false;
        _isChallengeClaimable = false;
    }

    private void ReactToAnimationRequest(string animation)
    {
        // Strings that match no trigger name are ignored.
        switch (animation)
        {
            case _paramDoIdle: DoAnimIdle(); break; //param Idle = state Default
            case _paramDoBreakout: DoAnimBreakout(); break;
            case _paramDoStormy: DoAnimStormy(); break;
            case _paramDoClaimable: DoAnimClaimable(); break;
            case _paramDoProgressUpdate: DoAnimProgressUpdate(); break;
            case _paramDoMessageAvailable: DoAnimMessageAvailable(); break;
        }
    }

    #endregion
}
