/*
 * Runs the treasure-hunt dialog. ShowScreen stores the event and the close callback, and OnEnable
 * subscribes to tile messages and redraws the tiles, the icons and the state-dependent objects. A
 * tile broadcasts its claim, and OnTileClaimAnimationStarted spends the dig, locks the close
 * buttons and saves. When the tile's uncover message arrives, the regular chest flow runs.
 * OnPrizeGranted then picks the grand-reward routine, a rewarded-video offer, or simply restores
 * the close buttons. _pendingPEF ties a claim to its reward, and declinedVideo and _advReward
 * carry the video outcome between calls.
 */
using System.Collections;
using System.Collections.Generic;
using SharedCore;
using UnityEngine;

public class TreasureHuntDialog : DialogPanel
{
    /// <summary>
    /// Set by UpdateViewStateVariable: Complete first, Claimable while a dig is active, otherwise
    /// Idle.
    /// </summary>
    public TreasureHuntState ViewState;

    [Header("Enable/Disable for View")]
    [Space]
    public ViewGameObjects[] EnableForState;
    public ViewGameObjects[] DisableForState;
    public GameObject[] CloseButtons;
    
    public GameObject[] Particles;
  
    [Header("Tiles")]
    [Space]    
    public TreasureHuntTile[] Tiles;

    [Header("Icon Top Bar")]
    [Space]
    public TreasureHuntIconsCollection IconCollection;
    public GameObject ChestCompleteCheckmark;

    [Header("Timing")]
    [Space]
    public float WaitAfterCharmCollected = 0.50f;
    public float WaitAfterAllChamrsCollected = 0.70f;
    private static bool _doingDisableProcedures = false;

    /// <summary>
    /// Chest types for ordinary tile rewards and for the grand reward; RegisterRewardGrantedAward
    /// compares against the regular type to pick its analytics path.
    /// </summary>
    private PrizeBoxType _regularPrizeBoxType = PrizeBoxType.PrizeBoxChestBronze;
    private PrizeBoxType _grandPrizeBoxType = PrizeBoxType.PrizeBoxChestGold;

    private TreasureHuntEvent _activeEvent;

    /// <summary>
    /// Built once in Awake, so the same delegate is handed to the exit-confirmation dialog each
    /// time, to bring the particles back.
    /// </summary>
    private System.Action _setPatriclesVisibleAction;

    /// <summary>
    /// Set when a tile claim starts and cleared when the chest flow completes; an uncover message
    /// with no pending claim grants nothing.
    /// </summary>
    private bool _pendingPEF = false;

    /// <summary>
    /// True after a watched video granted an extra target; it tags later analytics records as
    /// RewardedVideo and is cleared on disable.
    /// </summary>
    private bool _advReward;
    
    protected override void Awake()
    {
        base.Awake();
        
        _setPatriclesVisibleAction = () => SetParticlesVisible(true);
        // Hashes the animator parameter names into the tiles' static ids, which stay zero until
        // this runs.
        TreasureHuntTile.SetAnimatorIds();
        if(ChestCompleteCheckmark == null)
        {
                Debug.LogError("ChestCompleteCheckmark == null. Please assign it in inspector");
        }

    }
    
    protected override void OnEnable()
    {
        base.OnEnable();

        // Subscriptions exist only while the dialog is enabled and are removed in OnDisable, so a
        // hidden dialog ignores tile messages.
        Messenger.AddListener<int>(TreasureHuntEvent.Events.OnTileClaimAnimationStarted, OnTileClaimAnimationStarted);
        Messenger.AddListener(TreasureHuntEvent.Events.OnTileUncoveredAnimFinished, RunPrizeEarnedFlowForRegularReward);

        // Uses whatever _activeEvent ShowScreen last stored; with null, nothing is redrawn.
        OnShowScreen();       
    }
    
    protected override void OnDisable()
    {
        _doingDisableProcedures = true;
        
        base.OnDisable();

        Messenger.RemoveListener<int>(TreasureHuntEvent.Events.OnTileClaimAnimationStarted, OnTileClaimAnimationStarted);
        Messenger.RemoveListener(TreasureHuntEvent.Events.OnTileUncoveredAnimFinished, RunPrizeEarnedFlowForRegularReward);
        
        if (_activeEvent != null)
        {
            _activeEvent.UseDig();
        }

        _doingDisableProcedures = false;
        
        // Clears the video flag, so a later opening records rewards as earned.
        _advReward = false;
        
        if (ApiManager.Instance != null)
        {
            // Saves progress locally on every close, when the API manager exists.
            ApiManager.Instance.SaveLocal();
        }
    }

    /// <summary>
    /// Looks up the event of the given type and opens the dialog only when one exists.
    /// </summary>
    public static void ShowEventAnnouncement(LimitedTimeEventAssistant.EventType EventType, System.Action SequenceComplete = null)
    {
        var holidayEvent = MonoService<ChallengeEventAssistant>.Instance.GetEvent(EventType);
        if (holidayEvent != null)
        {
            TreasureHuntDialog.Show(holidayEvent, SequenceComplete);
        }
    }

    public static void Show(ChallengeEvent activeEvent, System.Action SequenceComplete = null)
    {
        // Passes the event and the callback as the dialog input, which ShowScreen reads back as
        // input[0] and input[1].
        UIAssistant.Instance.ShowDialog("TreasureHuntDialog", activeEvent, SequenceComplete);
    }

    public override void ShowScreen(params object[] input)
    {

        if (input != null)
        {
            // With fewer than two entries nothing is read, so _activeEvent keeps any value from an
            // earlier showing.
            if (input.Length > 1)
            {
                try
                {	
                    // The as cast gives null when input[0] is not a TreasureHuntEvent, and the
                    // null check below then reports it.
                    _activeEvent = input[0] as TreasureHuntEvent;
                    onClosed = input[1] as System.Action;
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                    return;
                }
            }

            if (_activeEvent == null)
            {
                Debug.LogError("MapChallengeAnnoucementPopup Can't get data to show the view for NULL event. Show the default view");
                return;
            }            
        }
        else
        {
            Debug.LogError("MapChallengeAnnoucementPopup no any input provided. Show the default view");
        }       
    }
    
    private void OnShowScreen()
    {
        // Each opening resets the declined flag, so the video offer can appear again.
        declinedVideo = false;

        if(_activeEvent != null)
        {
                _activeEvent.PerformFTUECheck();
                _activeEvent.OnShowClaim();
                IconCollection.Init(_activeEvent);
                UpdateTiles();
                
                UpdateViewForCurrentState();
        }
    }
    
    /// <summary>
    /// Applies ViewState in three passes. First every object listed in EnableForState is switched
    /// off, then the lists whose state matches are switched on, and finally matching
    /// DisableForState lists are switched off. A disable entry therefore wins over an enable entry:
    /// in Claimable, an object in both Claimable lists ends inactive.
    /// </summary>
    public void UpdateViewForCurrentState()
    {
        UpdateViewStateVariable();
        
        //disable for current state
        for (int i = 0; i < EnableForState.Length; i++) 
        {
                for(int j = 0; j < EnableForState[i].Objects.Length; j++)
                {
                    EnableForState[i].Objects[j].SetActive(false);
                }
        }

        //enable for curr state 
        for (int i = 0; i < EnableForState.Length; i++) 
        {
                if(EnableForState[i].State == ViewState)
                {
                    for(int j = 0; j < EnableForState[i].Objects.Length; j++)
                    {
                        EnableForState[i].Objects[j].SetActive(true);
                    }
                }
        }

        //disable for curr state
        for (int i = 0; i < DisableForState.Length; i++) 
        {
                if(DisableForState[i].State == ViewState)
                {
                    for(int j = 0; j < DisableForState[i].Objects.Length; j++)
                    {
                        DisableForState[i].Objects[j].SetActive(false);
                    }
                }
        }

        // The checkmark shows only once the grand reward is taken; a null event counts as not
        // taken.
        var isGrandRewardTaken = _activeEvent != null && _activeEvent.IsGrandRewardTaken();
        ChestCompleteCheckmark.SetActive(isGrandRewardTaken);
        IconCollection.UpdateIcons();
    }
    
    /// <summary>
    /// Completion outranks an active dig, so a completed event reads Complete even while
    /// IsDigActive is true; needs _activeEvent to be set.
    /// </summary>
    public void UpdateViewStateVariable()
    {
        if(_activeEvent.IsEventCompleted())
        {
                ViewState = TreasureHuntState.Complete;
        }
        else if(_activeEvent.IsDigActive)
        {
                ViewState = TreasureHuntState.Claimable;
        }
        else 
        {
                ViewState =  TreasureHuntState.Idle;
        }
    }
    
    /// <summary>
    /// Switching each tile off and on lets its OnDisable destroy any dig animation, and lets its
    /// OnEnable reapply the stored state to the freshly enabled animator.
    /// </summary>
    public void ResetTiles()
    {
        for(int index = 0; index < Tiles.Length;index++)
        {
                Tiles[index].gameObject.SetActive(false);
                Tiles[index].gameObject.SetActive(true);
        }
    }
    
    /// <summary>
    /// Tile i reads Progress.UncoveredTiles[i], so that list needs at least as many entries as
    /// Tiles. Uncovered tiles become Collected, and the rest are Claimable during an active dig and
    /// Covered otherwise. TileId is set to the index, so each tile's claim broadcast names its
    /// slot.
    /// </summary>
    public void UpdateTiles()
    {
        {
                Log.Message("UpdateTiles _activeEvent.IsDigActive=" + _activeEvent.IsDigActive);
        }

        TreasureHuntTileState state;
        for (int i = 0; i < Tiles.Length; i++) 
        {
                Tiles[i].TileId = i;

                if(_activeEvent.Progress.UncoveredTiles[i])
                {
                        state = TreasureHuntTileState.Collected;
                }
                else 
                {
                    state = _activeEvent.IsDigActive ?  TreasureHuntTileState.Claimable : TreasureHuntTileState.Covered;
                }
        
                Tiles[i].SetState(state);
        }                
    }
    
    /// <summary>
    /// During an active dig, closing first asks for confirmation and passes the cached delegate
    /// that restores particles; otherwise it returns to the previous dialog.
    /// </summary>
    public void OnCloseClick()
    {
        SetParticlesVisible(false);
        if(ViewState == TreasureHuntState.Claimable)
        {
                UIAssistant.Instance.ShowDialog("TreasureHuntConfirmExit", _setPatriclesVisibleAction);
        }
        else
        {
                SetParticlesVisible(true);
                UIAssistant.Instance.ShowPreviousDialog();
        }
    }

    /// <summary>
    /// Handles a tile's claim broadcast. MakeDig records the chosen tile, and _pendingPEF arms the
    /// reward flow that the uncover message will start. The close buttons are hidden and every
    /// other claimable tile falls back to Covered, and then progress is saved.
    /// </summary>
    public void OnTileClaimAnimationStarted(int tileClicked)
    {
        _activeEvent.MakeDig(tileClicked);
        
        _pendingPEF = true;

        SetCloseButtons(false);
        for(int i = 0; i < Tiles.Length; ++i)
        {
            Tiles[i].DisableClaimable();
        }
        
        ApiManager.Instance.SaveLocal();
    }

    private void SetCloseButtons(bool enabled)
    {
        for (int i = 0; i < CloseButtons.Length; i++)
        {
            CloseButtons[i].SetActive(enabled);
        }
    }

    private bool IsRewardAGoldenCharm(RewardData reward)
    {
        return RewardData.GoldenCharmTypes.Contains(reward.Type);
    }

    /// <summary>
    /// True as soon as any reward's type is among the golden charm types; false for an empty list.
    /// </summary>
    private bool RewardsContainGoldenCharm(List<RewardData> rewards)
    {
        for (int i = 0; i < rewards.Count; ++i)
        {
            if (IsRewardAGoldenCharm(rewards[i]))
            {
                return true;
            }
        }
        return false;
    }

    public void SetParticlesVisible(bool visible)
    {
        for (int i = 0; i < Particles.Length; i++)
        {
            // Destroyed or unassigned entries are skipped.
            if (Particles[i])
            {
                Particles[i].SetActive(visible);
            }
        }
    }

    /// <summary>
    /// Pressing J collects one target on the treasure-hunt event, then redraws the dialog and
    /// restarts the tiles.
    /// </summary>
    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.J))
        {
            var ev = MonoService<ChallengeEventAssistant>.Instance.GetEvent(LimitedTimeEventAssistant.EventType.TreasureHunt) as TreasureHuntEvent;
            if (ev != null)
            {
                ev.CollectTarget(1);
            }
            
            OnShowScreen();
            ResetTiles();
        }
    }
    
    /// <summary>
    /// Runs after each chest flow and after a declined video. Video counts as available only if the
    /// offer service is up, an ad service exists, and that service allows the treasure_hunt_dig
    /// placement. If every charm is collected, the grand reward is ungranted and no video was
    /// declined, the grand routine starts. Otherwise, if video is available, not declined, and
    /// charms are still missing, the offer opens. Otherwise the close buttons return and progress
    /// is saved.
    /// </summary>
    public void OnPrizeGranted()
    {
        SetParticlesVisible(true);

        var videoAvailable = LevelPassOfferDisplayClient.IsVideoOfferServiceAvailable();
        if (videoAvailable)
        {
            if (AdService.HasInstance())
            {
                if (!AdService.Instance.CanWatchRewardedVideoForPlacement(AdSource.treasure_hunt_dig))
                {
                    videoAvailable = false;
                }
            }
            else
            {
                videoAvailable = false;
            }
        }

        if (_activeEvent.IsAllCharmsCollected() && _activeEvent.Progress.GrandReward.IsGranted == false && !declinedVideo)
        {
            // Runs on the assistant's MonoBehaviour, so disabling this dialog does not stop the
            // routine.
            MonoService<ChallengeEventAssistant>.Instance.StartCoroutine(DoGrandRewardRoutine());
        }
        else if (videoAvailable  && !declinedVideo && !_activeEvent.IsAllCharmsCollected())
        {
            SetCloseButtons(true);
            
            // Whichever of VideoWatchedOK or VideoWatchDeclined fires first removes both
            // listeners.
            Messenger.AddListener("AdService.RewardedVideoWatched", VideoWatchedOK);
            Messenger.AddListener("AdService.RewardedVideoDeclined", VideoWatchDeclined);
            IEnumerator watchVideoOffer = ShowVideoOffer(false, null);
            MonoService<ChallengeEventAssistant>.Instance.StartCoroutine(watchVideoOffer);
        }
        else
        {
            SetCloseButtons(true);
            ApiManager.Instance.SaveLocal();
        }
        
        UpdateViewForCurrentState();

    }
    
    /// <summary>
    /// A watched video collects one target on the event, marks later rewards as video-sourced, then
    /// redraws the dialog and restarts the tiles.
    /// </summary>
    private void VideoWatchedOK()
    {
        Messenger.RemoveListener("AdService.RewardedVideoWatched", VideoWatchedOK);
        Messenger.RemoveListener("AdService.RewardedVideoDeclined", VideoWatchDeclined);

        SetCloseButtons(true);

        var ev = MonoService<ChallengeEventAssistant>.Instance.GetEvent(LimitedTimeEventAssistant.EventType.TreasureHunt) as TreasureHuntEvent;
        if (ev != null)
        {
            ev.CollectTarget(1);
            _advReward = true;
        }
        
        OnShowScreen();
        ResetTiles();
    }

    private bool declinedVideo = false;
    public void VideoWatchDeclined()
    {
        SetCloseButtons(true);
        
        Messenger.RemoveListener("AdService.RewardedVideoWatched", VideoWatchedOK);
        Messenger.RemoveListener("AdService.RewardedVideoDeclined", VideoWatchDeclined);
        // With declinedVideo set, the rerun of OnPrizeGranted skips both the grand routine and the
        // offer, and lands in the branch that restores the close buttons and saves.
        declinedVideo = true;
        OnPrizeGranted();
    }

    private IEnumerator ShowVideoOffer(bool isRewatch, System.Action onComplete)
    {
        // Waits one frame before opening the video dialog.
        yield return null;
        RewardedVideoWatchDialog.Show(isRewatch, false, AdSource.treasure_hunt_dig, (bool accepted) =>
        {
            if (onComplete != null)
            {
                onComplete();
            }
        }, null, null, _activeEvent, false);
    }

    /// <summary>
    /// Waits WaitAfterCharmCollected, broadcasts that all charms are collected so the icon row
    /// plays its feedback, waits again, then runs the grand chest flow; with the default of 0.5 s
    /// the chest opens about 1 s after the start.
    /// </summary>
    private IEnumerator DoGrandRewardRoutine()
    {
        yield return new WaitForSeconds(WaitAfterCharmCollected);
        Messenger.Broadcast(TreasureHuntEvent.Events.OnAllCharmsCollected);
        yield return new WaitForSeconds(WaitAfterCharmCollected);
        RunPrizeEarnedFlowForGrandReward();
    }

    /// <summary>
    /// Records analytics for a granted reward. For the regular chest, a reward that holds a golden
    /// charm counts as charm CharmsCollected() + 1 (3 collected gives 4) and is recorded only while
    /// that number is below 7. A regular reward without a charm is recorded with no count. Any
    /// other chest is recorded with a count of 7.
    /// </summary>
    private void RegisterRewardGrantedAward(TreasureHuntEvent.TreasureHuntRewardItem reward, PrizeBoxType prizeBoxType)
    {
        var rewardSource =
            _advReward ? GameEventActionEventMonitor.RewardSource.RewardedVideo : GameEventActionEventMonitor.RewardSource.Earned;

        if (prizeBoxType == _regularPrizeBoxType)
        {
            bool containsGoldenCharm = RewardsContainGoldenCharm(reward.Rewards);
            var goldenCharmsCount = _activeEvent.CharmsCollected() + 1;

            if (!containsGoldenCharm ||
                containsGoldenCharm && goldenCharmsCount < 7)
            {
                var args = GameEventActionEventMonitor.GameEventActionEventArgs.Create(reward.Rewards,
                    _activeEvent,
                    containsGoldenCharm ? (int?)goldenCharmsCount : null,
                    rewardSource
                );

                MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<GameEventActionEventMonitor>(args);
            }
        }
        else
        {
            var args = GameEventActionEventMonitor.GameEventActionEventArgs.Create(reward.Rewards,
                _activeEvent,
                7,
                rewardSource
            );

            MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<GameEventActionEventMonitor>(args);
        }
    }

    public void RunPrizeEarnedFlowForRegularReward()
    {
        // Ignores uncover messages when no claim is pending.
        if (!_pendingPEF)
        {
            return;
        }

        // The reward is drawn only after the uncover animation, and is passed to OnRewardClaimed
        // once the chest flow completes.
        var reward = _activeEvent.GetNextRandomReward();
        DoPEF(reward, _regularPrizeBoxType, () =>
        {
            _pendingPEF = false;
            _activeEvent.OnRewardClaimed(reward);
            OnPrizeGranted();
        });
    }

    public void RunPrizeEarnedFlowForGrandReward()
    {

        // Uses the event's stored grand reward rather than a random draw.
        var reward = _activeEvent.Progress.GrandReward;
        DoPEF(reward, _grandPrizeBoxType, () =>
        {
            _pendingPEF = false;
            _activeEvent.OnGrandRewardClaimed();
            OnPrizeGranted();
        });
    }        

    /// <summary>
    /// Registers analytics first and hides the particles while the chest shows. The chest flow's
    /// completion marks the reward as granted and calls OnComplete, whose OnPrizeGranted shows the
    /// particles again.
    /// </summary>
    private void DoPEF(TreasureHuntEvent.TreasureHuntRewardItem reward, PrizeBoxType prizeBoxType, System.Action OnComplete)
    {
        RegisterRewardGrantedAward(reward, prizeBoxType);
        SetParticlesVisible(false);

        var RewardFlowFinished = new ObservableValue<bool>(false);
        MonoService<RewardAssistant>.Instance.RunChestRewardFlow(prizeBoxType, reward.Rewards,
        RewardAssistant.RewardMoment.RewardOnButtonClick, true, () =>
        {
                RewardFlowFinished.Value = true;
                reward.IsGranted = true;
                if (OnComplete != null)
                {
                        OnComplete();
                }
        });

    }


    [System.Serializable]
    public class ViewGameObjects
    {
        public TreasureHuntState State;

        public GameObject[] Objects;
    }
}
