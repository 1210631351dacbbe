/*
 * Drives the announcement popup for a limited-time level event. The static ShowEventAnnouncement
 * overloads find an event and open the dialog by name. ShowScreen then receives the event and the
 * close callback, builds reward icons and toggles three view groups. The view depends on two event
 * checks: completed, or all levels done (the perfected view); otherwise the regular view is shown.
 * Buttons either return to the previous dialog or, from the main map, load the player into the
 * event map.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class KingsChallengeAnnouncementDialog : GameEventMapDialog
{
    public GameObject[] ActiveOnRegularView;
    public GameObject[] ActiveOnPerfectedView;
    public GameObject[] ActiveOnCompleteView;
    
    private LimitedTimeLevelEvent _ltle;

    [Header("Buttons")]
    [Space]
    public FrameGatedButton LetsGoButton;
    public FrameGatedButton CloseButton;

    /// <summary>
    /// Casts the base _activeEvent on first read and caches it. Later changes to _activeEvent are
    /// not seen here, and an event of another type throws InvalidCastException on that first read.
    /// </summary>
    private LimitedTimeLevelEvent ltle
    {
        get
        {
            if (_ltle == null)
            {
                _ltle = (LimitedTimeLevelEvent)_activeEvent;
            }
            return _ltle;
        }
    }

    public bool IsCompleted
    {
        get
        {
            return ltle.IsEventCompleted();
        }
    }

    public bool Is3StarView
    {
        get
        {
            return ltle.IsAllLevelsCompleted();
            
        }
    }

    protected override void Awake()
    {
        base.Awake();

        // Unity's bool check skips buttons that are unassigned or destroyed. The once-click
        // setting stops a repeated press from acting twice.
        if(LetsGoButton)
            LetsGoButton.IsOnceClickButton = true;

        if (CloseButton)
            CloseButton.IsOnceClickButton = true;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    public static void ShowEventAnnouncement(LimitedTimeEventAssistant.EventType EventType, Action SequenceComplete = null)
    {
        // When no event of this type is active, nothing is shown and SequenceComplete is never
        // called.
        LimitedTimeEventAssistant.EventBase ev = MonoService<LimitedTimeEventAssistant>.Instance.GetFirstActiveEvent(EventType);
        if (ev != null)
        {
            ShowEventAnnouncement(ev, SequenceComplete);
        }
    }

    public static void ShowEventAnnouncement(LimitedTimeEventAssistant.EventBase activeEvent, Action SequenceComplete = null)
    {
        // The dialog system receives the event and the callback, which arrive in ShowScreen as
        // input[0] and input[1].
        UIAssistant.Instance.ShowDialog("LTLEAnnouncementPopup", activeEvent, SequenceComplete);
    }

    public override void ShowScreen(params object[] input)
    {
        if (input != null)
        {
            if (input.Length > 0 && input[0] != null)
            {
                try
                {
                    // An event of another type becomes null through "as" and is caught by the null
                    // check below. Indexing input[1] throws when only one item was passed; the
                    // catch then logs the exception and returns before any view is built.
                    _activeEvent = input[0] as LimitedTimeLevelEvent;
                    onClosed = input[1] as Action;
                }
                catch (Exception e)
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
            // With null input only the error is logged, and the view is built from whatever event
            // the dialog already holds.
            Debug.LogError("MapChallengeAnnoucementPopup Can't get data to show the view for NULL event. Show the default view");
        }

        SetRewardBlock();
        SetProgressLabels();
    }

    public override void SetRewardBlock()
    {
        RemoveOldIcons();

        // IsEventComplete comes from the base dialog. A complete event hides the description and
        // shows no reward icons.
        if (IsEventComplete)
        {
            if (RewardDescriptionText)
                RewardDescriptionText.gameObject.SetActive(false);

            Debug.Log("Event is complete");
            return ;
        }

        if(RewardDescriptionText)
            RewardDescriptionText.gameObject.SetActive(true);
        // Rewards is indexed by view: 0 for the regular set, 1 once all levels are done. For
        // example, with every level finished Is3StarView is true, so Rewards[1] is shown and
        // stored under key 1.
        var _is3StarView = Is3StarView ? 1 : 0;
        _currentReward = new KeyValuePair<int, List<RewardData>>(_is3StarView, _activeEvent.Rewards[_is3StarView]);

        if (_currentReward.Value != null && RewardsRoot != null)
        {
            for (int i = 0; i < _currentReward.Value.Count; i++)
            {
                var icon = Instantiate(RewardPrefab, RewardsRoot);
                if (!icon)
                {
                    Debug.LogError("Can't instantiate reward icon prefab");
                }
                else
                {
                    var rewardIcon = icon.GetComponent<GenericRewardItem>();
                    rewardIcon.SetItem(_currentReward.Value[i]);
                    rewardIcon.gameObject.SetActive(true);
                    _currentRewardIcons.Add(rewardIcon);
                }
            }
        }
        else
        {
            Debug.LogError("_currentReward == null");
        }        
    }

    public void SetProgressLabels()
    {
        if (Timer != null)
        {
            // The countdown is hidden once the event is completed.
            Timer.gameObject.SetActive(!IsCompleted);
        }

        // The three groups are exclusive. A completed event shows only ActiveOnCompleteView;
        // otherwise all levels done shows ActiveOnPerfectedView, and anything else shows
        // ActiveOnRegularView. Null entries are skipped.
        for (int i = 0; i < ActiveOnPerfectedView.Length; i++)
        {
            if (ActiveOnPerfectedView[i] != null)
            {
                ActiveOnPerfectedView[i].SetActive(Is3StarView && !IsCompleted);
            }
        }

        for (int i = 0; i < ActiveOnRegularView.Length; i++)
        {
            if (ActiveOnRegularView[i] != null)
            {
                ActiveOnRegularView[i].SetActive(!Is3StarView && !IsCompleted);
            }
        }

        for (int i = 0; i < ActiveOnCompleteView.Length; i++)
        {
            if (ActiveOnCompleteView[i] != null)
            {
                ActiveOnCompleteView[i].SetActive(IsCompleted);
            }
        }
    }

    public void OnCloseClick()
    {
        UIAssistant.Instance.ShowPreviousDialog();
    }

    public void OnClaimClicked()
    {
        UIAssistant.Instance.ShowPreviousDialog();
    }

    public void OnOkButtonClicked()
    {
        // From the main map the OK button enters the event map; anywhere else it only returns to
        // the previous dialog.
        if (Level.CurrentProgressionType == ProgressionType.MainMap)
        {
            SessionAssistant.LoadPlayerToEventMap(_activeEvent, "LTLE", null);
        }
        else
        {
            UIAssistant.Instance.ShowPreviousDialog();
        }
    }

}
