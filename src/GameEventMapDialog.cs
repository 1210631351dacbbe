/*
 * Dialog describing a challenge event. ShowScreen takes the event and a close callback, points the
 * EventTimer at the event's type, fills the reward row for the current reward pair and sets the
 * content text. A completed event hides the timer's reward text and leaves the reward row empty.
 * While the event reports a newly reached threshold, the close buttons stay hidden until the
 * progress meter broadcasts OnMeterShowCloseButtons. Subclasses extend the dialog through the
 * virtual setters, such as SetContentText.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameEventMapDialog : DialogPanel {

    [Space]
    public TMPro.TextMeshProUGUI TimerEndsInText;

    [Header("Reward")]
    [Space]
    public Transform RewardsRoot;
    public GameObject RewardPrefab;

    public TMPro.TextMeshProUGUI RewardDescriptionText;

    /// <summary>
    /// Static, so every instance of this dialog and its subclasses shares the same event, and
    /// IsEventComplete reads it.
    /// </summary>
    protected static LimitedTimeEventAssistant.EventBase _activeEvent;

    public GameObject[] CloseButtons;

    protected string _textTargetsToRewardLocalized;

    [Header("Target Description")]
    [Space]
    public TMPro.TextMeshProUGUI TextTargetsToRewardCompleted;
    public TMPro.TextMeshProUGUI TextTargetsToReward;
    public string I2TargetPluralKey;
    public string I2TargetSingularKey;

    [Header("Timer")]
    [Space]
    public EventTimer Timer;
    public GameObject TimerBlockOn;
    public GameObject TimerBlockOff;

    /// <summary>
    /// Pair returned by GetCurrentRewardPair. Its Value is the reward list turned into icons, and
    /// it stays default until SetRewardBlock runs for an incomplete event.
    /// </summary>
    protected KeyValuePair<int, List<RewardData>> _currentReward = default(KeyValuePair<int, List<RewardData>>);
    /// <summary>
    /// Icons created by SetRewardBlock, kept so RemoveOldIcons can destroy them before the next
    /// fill.
    /// </summary>
    protected List<GenericRewardItem> _currentRewardIcons = new List<GenericRewardItem>();
    public bool IsEventComplete { get { return _activeEvent != null && _activeEvent.IsEventCompleted(); } }

    public LimitedTimeEventAssistant.EventType _currentViewType = LimitedTimeEventAssistant.EventType.LevelUpChallenge;

    [Header("Timing")]
    [Space]
    public float PauseBeforeShowChestAnimation = 0.78f;

    public override void ShowScreen(params object[] input) {
        if (input != null) {
            if (input.Length > 0 && input[0] != null) {
                try {
                    // If input[0] is not a ChallengeEvent, the cast gives null and the method
                    // returns after logging. A null input[0] skips this block and keeps the
                    // previous static event. A missing input[1] throws, and the exception is
                    // logged before returning.
                    _activeEvent = input[0] as ChallengeEvent;
                    onClosed = input[1] as Action;
                } catch (Exception e) {
                    Debug.LogException(e);
                    return;
                }
            }
            if (_activeEvent == null) {
                Debug.LogError("MapChallengeAnnoucementPopup Can't get data to show the view for NULL event. Show the default view");
                return;
            }

            _currentViewType = _activeEvent.GetEventType();
            SetTimer();
            SetRewardBlock();
        } else {
            Debug.LogError("MapChallengeAnnoucementPopup Can't get data to show the view for NULL event. Show the default view");
        }

        // While a new threshold is being reached the meter animates, so close buttons start hidden
        // and ShowCloseButtons reveals them when the meter's message arrives.
        bool animationInProgress = _activeEvent.IsNewThresholdReached();

        SetContentText();
        SetCloseButtonsVisible(!animationInProgress);
    }

    public virtual void SetTimerRewardText(bool active) {
        if (TimerEndsInText) {
            TimerEndsInText.gameObject.SetActive(active);
        }
        if (RewardDescriptionText) {
            RewardDescriptionText.gameObject.SetActive(active);
        }
    }

    public virtual void SetRewardBlock() {
        // Old icons are removed first, so a completed event ends with an empty reward row.
        RemoveOldIcons();

        if (IsEventComplete) {
            SetTimerRewardText(false);
            Debug.Log("Event is complete");
            return;
        } else {
            SetTimerRewardText(true);
        }

        _currentReward = _activeEvent.GetCurrentRewardPair();
        // Each reward in the list gets one RewardPrefab instance under RewardsRoot. A null
        // RewardsRoot leaves the row empty without logging.
        if (_currentReward.Value != null) {
            if (RewardsRoot != null) {
                for (int i = 0; i < _currentReward.Value.Count; i++) {
                    GameObject instantiatedIcon = GameObject.Instantiate<GameObject>(RewardPrefab, RewardsRoot);
                    if (instantiatedIcon == null) {
                        Debug.LogError("Can't instantiate reward icon prefab");
                        continue;
                    }
                    GenericRewardItem item = instantiatedIcon.GetComponent<GenericRewardItem>();
                    item.SetItem(_currentReward.Value[i]);
                    item.gameObject.SetActive(true);
                    _currentRewardIcons.Add(item);
                }
            }
        } else {
            Debug.LogError("_currentReward == null");
        }
    }

    public virtual void SetTimer() {
        // Restarts the timer's coroutine for the event's type when the timer is active.
        Timer.SetEventType(_activeEvent.GetEventType());
        if (TimerBlockOn) {
            TimerBlockOn.SetActive(!IsEventComplete);
        }
        // The reward-text toggle runs only when TimerBlockOff is assigned.
        if (TimerBlockOff) {
            TimerBlockOff.SetActive(IsEventComplete);
            SetTimerRewardText(!IsEventComplete);
        }
    }

    // The progress meter tells when its animation is over and the dialog may be closed again.
    protected override void OnEnable() {
        base.OnEnable();
        SharedCore.Messenger.AddListener(ChallengeEventEvents.OnMeterShowCloseButtons, ShowCloseButtons);
    }

    protected override void OnDisable() {
        base.OnDisable();
        SharedCore.Messenger.RemoveListener(ChallengeEventEvents.OnMeterShowCloseButtons, ShowCloseButtons);
    }

    void ShowCloseButtons() {
        SetCloseButtonsVisible(true);
    }

    public virtual void SetCloseButtonsVisible(bool isVisible) {
        for (int i = 0; i < CloseButtons.Length; i++) {
            if (CloseButtons[i] != null) {
                CloseButtons[i].SetActive(isVisible);
            }
        }
    }

    public virtual void SetContentText() {
    }

    public virtual void RemoveOldIcons() {
        // Entries already destroyed compare as false and are skipped; the list is cleared in
        // either case.
        foreach (GenericRewardItem item in _currentRewardIcons) {
            if (item) {
                Destroy(item.gameObject);
            }
        }
        _currentRewardIcons.Clear();
    }
}
