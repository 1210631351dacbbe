/*
 * Runs the cloudy-climb event map. Setup builds one level button per holder for the static
 * CurrentEvent and starts the event music. Init, called from OnEnable, then switches audio to the
 * map group and starts UpdatePathwayAndButtons. When no progress is pending, that coroutine shows
 * either the surfacing signal or the reset popup. Otherwise it locks map input, animates the
 * completed and newly unlocked nodes, and then grants the final chest or loads the next level.
 * Init does nothing unless a prior Setup found an event, and Close restores what an interrupted
 * progress sequence had hidden or locked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SharedCore;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class SCCMapUI : SkinnableDialogParams
{
    #region Unity Editor variables

    [Tooltip("the background image of this canvas ui, drag the obejct with image component here")]
    public Image background;

    [Tooltip("The jpeg.bytes converted image, for the GAMEPLAY backdrops")]
    public TextAsset jpegGameplayBackdrop;

    [Tooltip("drag the event level button NODE prefab here (not the mapButton prefab)")]
    public GameObject prefabLevelButton;

    /// <summary>
    /// Index i holds the button for level i + 1, so the list order is the level order.
    /// </summary>
    [Tooltip("drag all of the [empty] level object nodes here, order them properly please")]
    public List<Transform> levelButtonHolders;

    /// <summary>
    /// Each node's UnlockAtReachedLevelIndex is compared with the current level; a value of -1
    /// keeps a node out of both the idle and the claim updates.
    /// </summary>
    [Tooltip("drag all of the [empty] prize object nodes here, order them properly please")]
    public List<RewardUiNode> RewardNodeHolders;

    /// <summary>
    /// Extra delay in seconds before the final chest flow; zero or a negative value skips the wait.
    /// </summary>
    public float WaitBeforeGrantFinalPrize;
    #endregion

    #region Instance variables
    /// <summary>
    /// Set in Awake to the most recently woken map.
    /// </summary>
    public static SCCMapUI main;
    /// <summary>
    /// Built on the first successful Setup and left non-null, so later Setup calls reuse the same
    /// buttons.
    /// </summary>
    private List<SCCLevelButton> levelButtons;
    #endregion

    #region Static variables

    /// <summary>
    /// Static, so the event assigned by ShowScreen is shared by every map instance and survives
    /// disable and enable.
    /// </summary>
    public static SkinnableCloudyClimbEvent CurrentEvent;

    #endregion
    /// <summary>
    /// Reset in Init; Close sets it only while map button input is not locked.
    /// </summary>
    private bool closing;

    [Tooltip("drag any objects here that you'd like to be hidden during prize reward sequence")]
    public GameObject[] HideDuringRewardSequence;

    [Tooltip("Assign instance of StringScriptableObjectSignal. Example file is: SaleTriggerSignal_ReturnToOpeMap")]
    [Sirenix.OdinInspector.Required("Require instance of sriptable signal. Uses for triggering sale points")]
    [Header("Signals")]
    public FlowSignalComponent SCCSurfacingPointSignal;

    /// <summary>
    /// Holds the running progress coroutine. The coroutine nulls it when it finishes, and Close
    /// treats a non-null value as a sequence that was cut short.
    /// </summary>
    private IEnumerator _pathwayRoutine;
    /// <summary>
    /// True only after a Setup that found CurrentEvent, and cleared in OnDestroy; Init returns
    /// early while it is false.
    /// </summary>
    private bool _initialized;


    /// <summary>
    /// Refresh the data in this map
    /// </summary>
    public void Refresh()
    {
        // Every button gets the same current level and decides its own look from its own level
        // number.
        int ltleCurrentLevel = ApiManager.Instance.GetLTLECurrentLevel(CurrentEvent.Id);
        for (int i = 0; i < levelButtons.Count; i++)
        {
            levelButtons[i].Refresh(ltleCurrentLevel);
        }
    }

    public void Awake()
    {
        main = this;
        // Added here and removed in OnDestroy, so backdrop requests are still served while the map
        // is disabled.
        Messenger.AddListener("FieldAssistant.RequestGameplayBackground", SetGameplayBackground);
    }

    private void OnEnable()
    {
        // Setup runs first so that _initialized shows whether CurrentEvent was available before
        // Init starts anything.
        Setup();
        Init();
    }

    private void Init()
    {
        if (!_initialized)
        {
            return;
        }

        closing = false;
        // Paired with the removal in OnDisable, so the map-hidden message closes the map only
        // while it is enabled.
        Messenger.AddListener("MessengerEvents.GameEventsOnEventMapHidden", Close);
        AudioAssistant.main.SubtractAudioSFXgroup(AudioAssistant.AudioGroup.gameplay);
        AudioAssistant.main.AddAudioSFXgroup(AudioAssistant.AudioGroup.map);
        SetGameplayBackground();

        // Stored before starting because StartCoroutine runs the routine up to its first yield at
        // once, and the non-progress reset path nulls this field within that first step.
        _pathwayRoutine = UpdatePathwayAndButtons();
        StartCoroutine(_pathwayRoutine);
        // Nodes reached by one level less than the current level are shown as claimed-idle from
        // the start.
        UpdateNodesToIdle();
        
    }

    private void OnDisable()
    {
        Messenger.RemoveListener("MessengerEvents.GameEventsOnEventMapHidden", Close);
    }

    private void OnDestroy()
    {
        Messenger.RemoveListener("FieldAssistant.RequestGameplayBackground", SetGameplayBackground);
        _initialized = false;
    }
    private void Update()
    {
        // Checked every frame; once the event stops being active, Close runs on every frame for as
        // long as the map stays enabled.
        if (CurrentEvent != null)
        {
            if (!CurrentEvent.IsActive)
            {
                Close();
            }
        }
    }

    private void SetGameplayBackground()
    {
        // Applies only when a backdrop asset is assigned and the game is in cloudy-climb
        // progression.
        if (jpegGameplayBackdrop && Level.CurrentProgressionType == ProgressionType.SkinnableCloudyClimb)
        {
            FieldAssistant.main.SetPreloadedBackdrop(jpegGameplayBackdrop);
        }
    }

    public void Setup()
    {
        if (CurrentEvent == null)
        {
            Log.Error("SLTLE CurrentEvent is null, check Show() function params, or calling too early ? ");
            return;
        }

        // ShowScreen and OnEnable both call Setup, so the buttons are created only on the first
        // successful call.
        if (levelButtons == null)
        {
            int currentLevel = ApiManager.Instance.GetLTLECurrentLevel(CurrentEvent.Id);

            levelButtons = new List<SCCLevelButton>();
            for (int i = 0; i < levelButtonHolders.Count; i++)
            {
                Transform node = levelButtonHolders[i];
                // Clears whatever the holder already contains, so each holder ends up with exactly
                // one button.
                node.KillChildren();
                GameObject lb = Instantiate(prefabLevelButton, node, false);
                SCCLevelButton lbscript = lb.GetComponent<SCCLevelButton>();
                // Level numbers are 1-based: holder 0 gets level 1.
                lbscript.SetLevelButton(CurrentEvent.Id, i + 1, currentLevel);
                lb.SetActive(true);
                levelButtons.Add(lbscript);
            }
        }
        // The music restarts on every Setup call, not only on the first.
        PlayMusicRoutine();
        _initialized = true;
    }

    private void SignalSurfacingPoint()
    {
        if (SCCSurfacingPointSignal == null)
        {
            Debug.LogError("Please assign SCCSurfacingPointSignal in editor and update the bundle");
            return;
        }
        // Fires the signal without waiting for it; SignalAndWait sends the same broadcast but lets
        // the caller wait.
        Messenger.Broadcast(InAppPurchaseEventMonitor.SetPurchaseSurfacePoint, 9);
        SCCSurfacingPointSignal.Signal();
    }

    public void Close()
    {
        Log.Message("SCCMapUI  Close()");
        // This stops any running sequence first and releases what a stopped progress sequence
        // holds; showing the map again starts the sequence anew.
        StopAllCoroutines();
        if (_pathwayRoutine != null)
        {
            // PlayProgress is cleared only at the end of the progress branch. True here means
            // input was locked and objects may be hidden; the non-progress branch changes neither.
            if (LTLEMapUI.PlayProgress)
            {
                SetActiveForRewardSequence(true);
                AudioAssistant.main.TurnMusicUp();
                Messenger.Broadcast("MessengerEvents.ControlAssistantUnlockMapButtonInput");
            }
            _pathwayRoutine = null;
        }
        // _pathwayRoutine is null at this point whichever way the block above went, so only the
        // closing flag and the input lock decide.
        if (!closing && _pathwayRoutine == null)
        {
            if (!ControlAssistant.IsMapButtonInputLocked)
            {
                closing = true;
            }
        }
    }

    [Header("Timing Pause")]
    [Space]
    public float WaitBeforeShowCloudyClimbProgressResetDialog = 0.5f;

    /// <summary>
    /// Waits the configured delay, then shows the reset popup with a callback that clears
    /// waitToClose. It polls every frame until that happens, waits one more frame, and then signals
    /// the surfacing point.
    /// </summary>
    IEnumerator ShowResetProgressDialog()
    {
        yield return new WaitForSeconds(WaitBeforeShowCloudyClimbProgressResetDialog);

        var eventProgressResetPrefab =
            ContentAssistant.main
                .LoadResource(CurrentEvent.SkinnedSccData.MyBundledEventProgressResetPopup) as GameObject;
        ObservableValue<bool> waitToClose = new ObservableValue<bool>(true);
        Action wait = () =>
        {
            waitToClose.Value = false;
        };

        // Uses the same name as SCCProgressResetDialog.DialogName, whose CloseDialog runs the
        // Action it received.
        UIAssistant.Instance.ShowDialog("SCCresetProgressPopup", eventProgressResetPrefab, wait);

        while(waitToClose.Value)
            yield return null;

        yield return null;
        yield return StartCoroutine(SignalAndWait());

    }

    private IEnumerator UpdatePathwayAndButtons()
    {
        if (CurrentEvent == null)
        {
            Debug.LogError("CurrentEvent == null Can't UpdatePathwayAndButtons");
            yield break;
        }


        // With no pending progress, the map only chooses between a plain surfacing signal and the
        // reset popup.
        if (!LTLEMapUI.PlayProgress)
        {
            //new flow REset Progress
            bool isResetProgressFlow = SessionAssistant.CurrentCloudyClimbLevel > 1;
            if (!isResetProgressFlow)
            {
                yield return new WaitForSeconds(0.55f);
                SignalSurfacingPoint();
            }
            else
            {
                SessionAssistant.CurrentCloudyClimbLevel = 0;
                // Started but not awaited: the routine goes straight on to refresh and finish
                // while the popup runs on its own.
                StartCoroutine(ShowResetProgressDialog());
            }

            if (SessionAssistant.CurrentCloudyClimbLevel < 1)
            {
                CurrentEvent.ResetEventLevelStars();
            }
            Refresh();
            _pathwayRoutine = null;
            LTLEMapUI.PlayProgress = false;
            yield break;
        }
        SessionAssistant.CurrentCloudyClimbLevel = 0;
        // Map buttons stay locked for the whole sequence. They are unlocked by the shared tail at
        // the end, or by Close if the sequence is stopped first.
        Messenger.Broadcast("MessengerEvents.ControlAssistantLockMapButtonInput");
        int currentLevel = ApiManager.Instance.GetLTLECurrentLevel(CurrentEvent.Id);
        Debug.LogFormat("<color=green>"+currentLevel +"</color>");
        LTLEMapUI.PlayStarEarned = false;

        yield return new WaitForSeconds(1.0f);
        AudioAssistant.main.TurnMusicDown();

        //play award animation for completed node, if any
        if (currentLevel > 1)
        {
            // Example: currentLevel 4 plays the award animation on level 3's button, which sits at
            // index 2.
            SCCLevelButton completedLevelButton = GetLevelButton(currentLevel - 1);
            completedLevelButton.PlayAwardedAnim();
        }

        yield return new WaitForSeconds(2.0f);
        // When every level is done, reward index 0 is granted through a chest instead of unlocking
        // a new node.
        if (CurrentEvent.IsAllLevelsCompleted() == true)
        {
            ObservableValue<bool> RewardFlowFinished = new ObservableValue<bool>(false);
            var reward = CurrentEvent.GetRewards(0);

            MonoService<AnalyticsAssistant>.Instance
                .RegisterEventMonitor<GameEventActionEventMonitor>(
                    GameEventActionEventMonitor.GameEventActionEventArgs.Create(reward, CurrentEvent,
                        1,
                        GameEventActionEventMonitor.RewardSource.Earned));

            // Runs when the chest flow completes. It marks reward 0 awarded, cancels the restore
            // scheduled under the event Id with 0 appended, and ends the wait below.
            Action SCCTrunTheKeyInAction = () =>
            {

                RewardFlowFinished.Value = true;
                CurrentEvent.SetRewardClaimedStatus(0, LTLE.LTLERewardState.AWARDED);

                MonoService<RewardAssistant>.Instance.UnscheduleRewardRestore($"{CurrentEvent.Id}0");

                Log.Message("scc_finished, broadcasting message 'ltle_rewards_finished'");
                Messenger.Broadcast("ltle_rewards_finished");
                // set received final reward as claimed
                UpdateNodesToClaimedCheck(currentLevel);
            };

            if (WaitBeforeGrantFinalPrize > 0)
                yield return new WaitForSeconds(WaitBeforeGrantFinalPrize);

            // Hidden for the chest flow and shown again after it, or by Close if the sequence
            // stops first.
            SetActiveForRewardSequence(false);

            MonoService<RewardAssistant>.Instance.RunChestRewardFlow(PrizeBoxType.PrizeBoxChestGold,
                reward, RewardAssistant.RewardMoment.RewardOnButtonClick, true, SCCTrunTheKeyInAction);

            yield return new WaitUntil(() => RewardFlowFinished.Value == true);

            SetActiveForRewardSequence(true);

            yield return StartCoroutine(SignalAndWait());
        }
        else
        {
            // currentLevel must not exceed the number of holders, or GetLevelButton throws.
            SCCLevelButton unlockedLevelButton = GetLevelButton(currentLevel);
            //play Awarding Animation on new node
            unlockedLevelButton.PlayUnlockingAnim();
            yield return new WaitForSeconds(2.0f);
            yield return StartCoroutine(SignalAndWait());

            // Starts the newly unlocked level only after the surfacing signal has finished.
            Level.LoadAndStartEventLevel(currentLevel, LimitedTimeEventAssistant.EventType.SkinnableCloudyClimb);
        }
        // Shared tail for both outcomes; Close repeats the same restore steps when the routine is
        // stopped early.
        AudioAssistant.main.TurnMusicUp();
        LTLEMapUI.PlayProgress = false;
        Messenger.Broadcast("MessengerEvents.ControlAssistantUnlockMapButtonInput");
        _pathwayRoutine = null;
    }

    private SCCLevelButton GetLevelButton(int level)
    {
        // level is 1-based, so level 1 maps to index 0; level 0 or below, or a level above the
        // button count, throws.
        return levelButtons[level - 1];
    }

    public void SetActiveForRewardSequence(bool isActive)
    {
        for (int i = 0; i < HideDuringRewardSequence.Length; i++)
        {
            HideDuringRewardSequence[i].SetActive(isActive);
        }
    }

    #region Music

    private void PlayMusicRoutine()
    {
        // Picks the first configured music track, or "Menu" when the track list is null or empty.
        // The same clip is used for the map override, the gameplay override and playback.
        string musicClip = CurrentEvent.SkinnedData.SoundBank.MusicTracks != null &&
                           CurrentEvent.SkinnedData.SoundBank.MusicTracks.Any()
            ? CurrentEvent.SkinnedData.SoundBank.MusicTracks[0].ClipName
            : "Menu";
        AudioAssistant.main.SetMapMusicOverride(musicClip);
        AudioAssistant.main.SetGamePlayMusicOverride(musicClip);
        AudioAssistant.main.PlayMusic(musicClip);
        AudioAssistant.FadeMusicInOut(1f, 1f);
    }

   

    #endregion

    
    public override void ShowScreen(params object[] input)
    {
        // Input that isn't a SkinnableCloudyClimbEvent sets CurrentEvent to null, so Setup logs
        // and returns. Empty input leaves the previous event in place.
        if (input.Length > 0)
        {
           
            CurrentEvent = input[0] as SkinnableCloudyClimbEvent;
            if (CurrentEvent == null)
            {
                Debug.LogError("Can't cast input parameter into SkinnableCloudyClimbEvent");
            }
        }
        else
        {
            Debug.LogError("ShowScreen called with null input");
        }
        Setup();
    }


    /// <summary>
    /// Compares against currentLevel itself, whereas UpdateNodesToIdle uses one less. At level 5 a
    /// node with index 5 is set to claim here but is left untouched there.
    /// </summary>
    public void UpdateNodesToClaimedCheck(int currentLevel)
    {
        for (int i = 0; i < RewardNodeHolders.Count; i++)
        {
            if (RewardNodeHolders[i].UnlockAtReachedLevelIndex > -1 &&
                currentLevel >= RewardNodeHolders[i].UnlockAtReachedLevelIndex)
            {
                RewardNodeHolders[i].SetToClaim();
            }
        }
    }

    private void UpdateNodesToIdle()
    {
        if (CurrentEvent == null)
        {
            Debug.LogError("Can't updateNodesToIdle CurrentEvent == null");
            return;
        }

        // Example: an API level of 5 gives 4, so nodes with indices 0 to 4 become claimed-idle;
        // nodes with -1 never change.
        var currentLevel = ApiManager.Instance.GetLTLECurrentLevel(CurrentEvent.Id)-1;
        for (int i = 0; i < RewardNodeHolders.Count; i++)
        {
            if (RewardNodeHolders[i].UnlockAtReachedLevelIndex > -1 &&
                currentLevel >= RewardNodeHolders[i].UnlockAtReachedLevelIndex)
            {
                RewardNodeHolders[i].SetToClaimedIdle();
            }
        }
    }


    /// <summary>
    /// Unlike SignalSurfacingPoint, a caller can yield on this and resume only after the signal's
    /// own coroutine has finished.
    /// </summary>
    public IEnumerator SignalAndWait()
    {
        if (SCCSurfacingPointSignal == null)
        {
            Debug.LogError("Please assign SLTLESurfacingPointSignal in editor and update the bundle");
            yield break;
        }
        Messenger.Broadcast(InAppPurchaseEventMonitor.SetPurchaseSurfacePoint, 9);
        yield return StartCoroutine(SCCSurfacingPointSignal.SignalAndWait());
    }
}
