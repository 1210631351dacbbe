/*
 * Shows the announcement for a skinnable cloudy-climb event, with its first reward tier, its
 * regular or completed view, and a description holding the event's level count. ShowScreen takes
 * the event and a close callback from its input, then runs SetRewardBlock, SetProgressLabels and
 * OnLocalizeDescriptionText in that order. All three read the event stored in _activeEvent. Reward
 * icons built by SetRewardBlock are kept in a list so the next call can destroy them before
 * building new ones.
 */
#region Header

using System;
using System.Collections.Generic;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UE = UnityEngine;
using SharedCore;

#endregion

public class SCCAnnouncementDialog : SkinnableDialogParams
{
    public const string DialogName = "SCCannounceDialog";

    [Header("Reward")]
    [Space]
    public Transform RewardsRoot;

    public GameObject RewardPrefab;

    public GameObject[] ActiveOnRegularView;

    public GameObject[] ActiveOnPerfectedView;

    public GameObject[] ActiveOnCompleteView;

    public EventTimer Timer;

    [Header("Buttons")]
    [Space]
    public FrameGatedButton LetsGoButton;

    public FrameGatedButton CloseButton;

    public TextMeshProUGUI AnnouncementTargetDescripion;

    private List<GenericRewardItem> _currentRewardIcons = new List<GenericRewardItem>();

    /// <summary>
    /// Pairs the reward tier index with that tier's reward list; the key is always 0 as set in
    /// SetRewardBlock.
    /// </summary>
    private KeyValuePair<int, List<RewardData>> _currentReward;

    private SkinnableCloudyClimbEvent _activeEvent;

    /// <summary>
    /// Null-guarded check on the event's completion, used where the event may be missing.
    /// </summary>
    public bool IsEventComplete
    {
        get { return _activeEvent != null && _activeEvent.IsEventCompleted(); }
    }

    /// <summary>
    /// Unlike IsEventComplete, this reads _activeEvent without a null check, so it needs ShowScreen
    /// to have stored an event.
    /// </summary>
    public bool IsCompleted
    {
        get { return _activeEvent.IsEventCompleted(); }
    }

    protected void Awake()
    {
        // Both buttons are marked once-click so a second tap cannot run their handlers again.
        if (LetsGoButton)
        {
            LetsGoButton.IsOnceClickButton = true;
        }

        if (CloseButton)
        {
            CloseButton.IsOnceClickButton = true;
        }
    }

    public static void ShowEventAnnouncement(Action SequenceComplete = null)
    {
        SkinnableCloudyClimbEvent.ShowEventAnnouncement(SequenceComplete);
    }

    /// <summary>
    /// Expects input[0] to be the event and input[1] the close callback.
    /// </summary>
    public override void ShowScreen(params object[] input)
    {
        if (input != null)
        {
            if (input.Length > 0 && input[0] != null)
            {
                try
                {
                    _activeEvent = input[0] as SkinnableCloudyClimbEvent;
                    // With a one-element input this indexing throws; the catch logs it and returns
                    // before any view is built.
                    ScreenOnClosed = input[1] as Action;
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    return;
                }
            }

            // An input that is not an event leaves _activeEvent null, and the view is not built.
            if (_activeEvent == null)
            {
                Debug.LogError("MapChallengeAnnoucementPopup Can't get data to show the view for NULL event. Show the default view");
                return;
            }
        }
        else
        {
            Debug.LogError("MapChallengeAnnoucementPopup Can't get data to show the view for NULL event. Show the default view");
        }

        SetRewardBlock();

        SetProgressLabels();

        OnLocalizeDescriptionText();
    }

    public void SetRewardBlock()
    {
        if (RewardPrefab == null || RewardsRoot == null)
        {
            Debug.LogError("TEMP IGNORE ANNOUNCE REWARDS");
            return;
        }

        RemoveOldIcons();

        // A completed event gets no reward icons; the old ones are already removed above.
        if (IsEventComplete)
        {
            Debug.Log("Event is complete");
            return;
        }

        // Only the first tier of the event's Rewards is shown, whatever progress has been made.
        var currentLevel = 0;

        _currentReward = new KeyValuePair<int, List<RewardData>>(currentLevel, _activeEvent.Rewards[currentLevel]);
        if (_currentReward.Value != null)
        {
            for (var i = 0; i < _currentReward.Value.Count; i++)
            {
                // One prefab instance per reward entry, parented under RewardsRoot; three entries
                // give three icons.
                var go = Instantiate(RewardPrefab, RewardsRoot);
                if (go == null)
                {
                    Debug.LogError("Can't instantiate reward icon prefab");
                    continue;
                }

                var rewardItem = go.GetComponent<GenericRewardItem>();
                rewardItem.SetItem(_currentReward.Value[i]);
                rewardItem.gameObject.SetActive(true);
                // Tracked so RemoveOldIcons can destroy it on the next refresh.
                _currentRewardIcons.Add(rewardItem);
            }
        }
        else
        {
            Debug.LogError("_currentReward == null");
        }
    }

    /// <summary>
    /// Regular-view objects and the timer show while the event is running; complete-view objects
    /// show once it is done.
    /// </summary>
    public void SetProgressLabels()
    {
        if (Timer != null)
        {
            Timer.gameObject.SetActive(!IsCompleted);
        }

        for (int i = 0; i < ActiveOnRegularView.Length; i++)
        {
            if (ActiveOnRegularView[i] != null) ActiveOnRegularView[i].SetActive(!IsCompleted);
        }
        for (int i = 0; i < ActiveOnCompleteView.Length; i++)
        {
            if (ActiveOnCompleteView[i] != null) ActiveOnCompleteView[i].SetActive(IsCompleted);
        }
    }

    public void RemoveOldIcons()
    {
        foreach (var icon in _currentRewardIcons)
        {
            // The Unity null check skips icons already destroyed elsewhere.
            if (icon)
            {
                Destroy(icon.gameObject);
            }
        }
        _currentRewardIcons.Clear();
    }

    public void OnCloseClick()
    {
        UIAssistant.Instance.ShowPreviousDialog();
    }

    public void OnClaimClicked()
    {
        UIAssistant.Instance.ShowPreviousDialog();
    }

    /// <summary>
    /// Asks for the event map to load by a broadcast message; does nothing when no event is stored.
    /// </summary>
    public void OnOkButtonClicked()
    {
        if (_activeEvent != null)
        {
            Messenger.Broadcast(MessengerEvents.GameFlow.SCCEMapLoadReguest);
        }
    }

    public void OnLocalizeDescriptionText()
    {
        // Fallback count shown when the event or its level list is missing.
        int levelCount = 999;

        if (_activeEvent == null || _activeEvent.Levels == null)
        {
            Debug.LogError("SCC _activeEvent == null " + (_activeEvent == null) + " || _activeEvent.Levels == null");
        }
        else
        {
            levelCount = _activeEvent.Levels.Count;
        }

        string newText = String.Empty;
        // Reads the Localize term on the label and fills its "{0}" placeholder by hand; an event
        // with 12 levels turns "{0}" into "12".
        Localize locScript = AnnouncementTargetDescripion.gameObject.GetComponent<Localize>();
        if (locScript != null) {
            string rawText = LocalizationManager.GetTermTranslation(locScript.Term);
            AnnouncementTargetDescripion.text = rawText.Replace("{0}", levelCount.ToString());
        }
    }
}
