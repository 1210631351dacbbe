/*
 * Fills an event dialog from the arguments given to ShowScreen: the first is taken as the event
 * and the second as the close callback. It then sets the timer and its on/off blocks and rebuilds
 * one reward icon per entry in the event's current reward list. Subclasses fill text through
 * SetContentText. The close buttons are hidden while the event reports a newly reached threshold.
 * The event sits in a static field, so all instances share the last event shown.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class OPEGameEventMapDialog : SkinnableDialogParams
{
    [Space]
    public TextMeshProUGUI TimerEndsInText;

    [Header("Reward")]
    [Space]
    public Transform RewardsRoot;

    public GameObject RewardPrefab;

    public TextMeshProUGUI RewardDescriptionText;

    /// <summary>
    /// Static: it survives between showings and is shared by every instance of this class and its
    /// subclasses.
    /// </summary>
    protected static LimitedTimeEventAssistant.EventBase _activeEvent;

    public GameObject[] CloseButtons;

    protected string _textTargetsToRewardLocalized;

    [Header("Target Description")]
    [Space]
    public TextMeshProUGUI TextTargetsToRewardCompleted;

    public TextMeshProUGUI TextTargetsToReward;

    public string I2TargetPluralKey;

    public string I2TargetSingularKey;

    [Header("Timer")]
    [Space]
    public EventTimer Timer;

    public GameObject TimerBlockOn;

    public GameObject TimerBlockOff;

    protected List<GenericRewardItem> _currentRewardIcons = new List<GenericRewardItem>();

    protected KeyValuePair<int, List<RewardData>> _currentReward = default(KeyValuePair<int, List<RewardData>>);

    public LimitedTimeEventAssistant.EventType _currentViewType = LimitedTimeEventAssistant.EventType.LevelUpChallenge;

    [Header("Timing")]
    [Space]
    public float PauseBeforeShowChestAnimation = 0.78f;

    /// <summary>
    /// False when no event has been set.
    /// </summary>
    public bool IsEventComplete => _activeEvent != null && _activeEvent.IsEventCompleted();

    public override void ShowScreen(params object[] input)
    {
        if (input != null)
        {
            if (input.Length > 0 && input[0] != null)
            {
                try
                {
                    // "as" yields null instead of throwing for a value that is not a
                    // ChallengeEvent, so a wrong type reaches the null check below.
                    _activeEvent = (input[0] as ChallengeEvent);
                    // A one-element input makes this index throw. The catch logs it and returns
                    // before anything is drawn, with _activeEvent already replaced.
                    base.ScreenOnClosed = (input[1] as Action);
                }
                catch (Exception exception)
                {
                    Debug.LogException(exception);
                    return;
                }
            }
            // A null first element skips the assignment above, so the event from an earlier
            // showing, if any, is used here.
            if (_activeEvent == null)
            {
                Debug.LogError("MapChallengeAnnoucementPopup Can't get data to show the view for NULL event. Show the default view");
                return;
            }
            _currentViewType = _activeEvent.GetEventType();
            SetTimer();
            SetRewardBlock();
        }
        else
        {
            Debug.LogError("MapChallengeAnnoucementPopup Can't get data to show the view for NULL event. Show the default view");
        }
        bool thresholdReached = _activeEvent.IsNewThresholdReached();
        SetContentText();
        SetCloseButtonsVisible(!thresholdReached);
    }

    public virtual void SetTimerRewardText(bool active)
    {
        if (TimerEndsInText)
        {
            TimerEndsInText.gameObject.SetActive(active);
        }
        if (RewardDescriptionText)
        {
            RewardDescriptionText.gameObject.SetActive(active);
        }
    }

    public virtual void SetRewardBlock()
    {
        // Icons from an earlier showing are destroyed first, so repeated calls do not stack icons.
        RemoveOldIcons();
        if (IsEventComplete)
        {
            SetTimerRewardText(active: false);
            Debug.Log("Event is complete");
            return;
        }
        SetTimerRewardText(active: true);
        // The pair's Value lists the rewards. For example, a list of three RewardData yields three
        // icons under RewardsRoot, in list order.
        _currentReward = _activeEvent.GetCurrentRewardPair();
        if (_currentReward.Value != null)
        {
            if (RewardsRoot != null)
            {
                for (int i = 0; i < _currentReward.Value.Count; i++)
                {
                    GameObject rewardIcon = UnityEngine.Object.Instantiate(RewardPrefab, RewardsRoot);
                    if (rewardIcon == null)
                    {
                        Debug.LogError("Can't instantiate reward icon prefab");
                        continue;
                    }
                    GenericRewardItem rewardItem = rewardIcon.GetComponent<GenericRewardItem>();
                    rewardItem.SetItem(_currentReward.Value[i]);
                    rewardItem.gameObject.SetActive(value: true);
                    // Tracked so RemoveOldIcons can destroy it on the next rebuild.
                    _currentRewardIcons.Add(rewardItem);
                }
            }
        }
        else
        {
            Debug.LogError("_currentReward == null");
        }
    }

    public virtual void SetTimer()
    {
        Timer.SetEventType(_activeEvent.GetEventType());
        if (TimerBlockOn)
        {
            TimerBlockOn.SetActive(!IsEventComplete);
        }
        if (TimerBlockOff)
        {
            TimerBlockOff.SetActive(IsEventComplete);
            // The texts are toggled here only when TimerBlockOff is assigned. SetRewardBlock sets
            // them again afterwards from the same IsEventComplete check.
            SetTimerRewardText(!IsEventComplete);
        }
    }

    public virtual void SetCloseButtonsVisible(bool isVisible)
    {
        for (int i = 0; i < CloseButtons.Length; i++)
        {
            if (CloseButtons[i] != null)
            {
                CloseButtons[i].SetActive(isVisible);
            }
        }
    }

    /// <summary>
    /// Empty hook for subclasses; ShowScreen calls it after the timer and reward block are set.
    /// </summary>
    public virtual void SetContentText()
    {
    }

    public virtual void RemoveOldIcons()
    {
        foreach (GenericRewardItem currentRewardIcon in _currentRewardIcons)
        {
            // Unity's null check skips icons already destroyed elsewhere.
            if (currentRewardIcon)
            {
                UnityEngine.Object.Destroy(currentRewardIcon.gameObject);
            }
        }
        _currentRewardIcons.Clear();
    }
}
