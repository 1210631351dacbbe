/*
 * Runs the announcement popup for a level-based limited-time event. The static
 * ShowEventAnnouncement overloads find the first active event of a type and open the popup with
 * that event and a completion callback. ShowScreen reads those arguments, builds reward icons for
 * the first reward tier and toggles the views for a regular or complete event. OnEnable fills the
 * description with the event's level count. The OK button either loads the event map or returns to
 * the previous dialog.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using I2.Loc;
using SharedCore;

public class CloudyClimbAnnouncementDialog : DialogPanel
{
  private LimitedTimeLevelEvent _activeEvent;

  [Header("Reward")]
  [Space]
  public Transform RewardsRoot;
  public GameObject RewardPrefab;
  public GameObject[] ActiveOnRegularView;
  public GameObject[] ActiveOnPerfectedView;
  public GameObject[] ActiveOnCompleteView;

  public EventTimer Timer;

  //Buttons
  [Header("Buttons")]
  [Space]
  public FrameGatedButton LetsGoButton;
  public FrameGatedButton CloseButton;
  /// <summary>
  /// Icons created by SetRewardBlock. RemoveOldIcons destroys them so repeat showings do not stack
  /// icons.
  /// </summary>
  private List<GenericRewardItem> _currentRewardIcons = new List<GenericRewardItem>();
  private KeyValuePair<int, List<RewardData>> _currentReward = new KeyValuePair<int, List<RewardData>>();

  //Logic vars
  public bool IsEventComplete
  {
    get
    {
      return _activeEvent != null && _activeEvent.IsEventCompleted();
    }
  }

  public bool IsCompleted
  {
    get
    {
      return (_activeEvent.IsEventCompleted());
    }
  }

  [Header("Labels")]
  [Space]
  public string AnnouncementTargetDescriptionI2Key = "CC_Description_Progress";
  public string AnnouncementTargetDescriptionTemplate = "{[LEVEL_COUNT]}";

  public TextMeshProUGUI AnnouncementTargetDescripion;

  protected override void Awake()
  {
    base.Awake();

    if (LetsGoButton)
      LetsGoButton.IsOnceClickButton = true;
    if (CloseButton)
      CloseButton.IsOnceClickButton = true;
  }

  protected override void OnEnable()
  {
    base.OnEnable();

    OnLocalizeDescriptionText();
  }

  protected override void OnDisable()
  {
    base.OnDisable();
  }

  //External show call
  public static void ShowEventAnnouncement(LimitedTimeEventAssistant.EventType EventType, Action SequenceComplete = null)
  {
    var eventInfo = MonoService<LimitedTimeEventAssistant>.Instance.GetFirstActiveEvent(EventType);
    // Opens nothing when no event of that type is active.
    if (eventInfo != null)
      ShowEventAnnouncement(eventInfo, SequenceComplete);
  }

  public static void ShowEventAnnouncement(LimitedTimeEventAssistant.EventBase activeEvent, Action SequenceComplete = null)
  {
    UIAssistant.Instance.ShowDialog("CloudyClimbAnnouncementPopup", activeEvent, SequenceComplete);
  }

  public override void ShowScreen(params object[] input)
  {
    if (input != null)
    {
      if (input.Length > 0 && input[0] != null)
        try
        {
          _activeEvent = input[0] as LimitedTimeLevelEvent;
          // Expects the event as the first argument and the callback as the second. With only one
          // argument, the index access throws, and the catch logs and returns before the view is
          // built.
          onClosed = input[1] as Action;
        }
        catch (Exception ex)
        {
          Debug.LogException(ex);
          return;
        }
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
  }

  public void SetRewardBlock()
  {
    RemoveOldIcons();

    // A complete event shows no reward icons.
    if (IsEventComplete)
    {
      Debug.Log("Event is complete");
      return;
    }

    int index = 0;

    // Always shows the rewards at index 0 of the event's reward list.
    _currentReward = new KeyValuePair<int, List<RewardData>>(index, _activeEvent.Rewards[index]);

    if (_currentReward.Value == null)
    {
      Debug.LogError("_currentReward == null");
      return;
    }

    for (int i = 0; i < _currentReward.Value.Count; i++)
    {
      var rewardGO = Instantiate(RewardPrefab, RewardsRoot);
      if (rewardGO == null)
      {
        Debug.LogError("Can't instantiate reward icon prefab");
        continue;
      }

      var icon = rewardGO.GetComponent<GenericRewardItem>();
      icon.SetItem(_currentReward.Value[i]);
      icon.gameObject.SetActive(true);
      _currentRewardIcons.Add(icon);
    }
  }

  public void SetProgressLabels()
  {
    if (Timer!= null)
    {
      Timer.gameObject.SetActive(!IsCompleted);
    }
    for (int i = 0; i < ActiveOnRegularView.Length; i++)
    {
      if (ActiveOnRegularView[i] != null)
      {
        // Regular-view objects show while the event is incomplete and complete-view objects show
        // once it is complete. Null entries are skipped.
        ActiveOnRegularView[i].SetActive(!IsCompleted);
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

  public void RemoveOldIcons()
  {
    foreach (var icon in _currentRewardIcons)
    {
      if (icon)
        Destroy(icon.gameObject);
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

  public void OnOkButtonClicked()
  {
    // The event map is loaded only when the current progression type is a limited-time event or
    // royal tournament.
    if (Level.CurrentProgressionType == ProgressionType.LimitedTimeEvent || Level.CurrentProgressionType == ProgressionType.RoyalTournament)
    {
      SessionAssistant.LoadPlayerToEventMap(_activeEvent, "CloudyClimb");
    }
    else
    {
      UIAssistant.Instance.ShowPreviousDialog();
    }
  }

  public void OnLocalizeDescriptionText()
  {
    // Falls back to 5 levels when the event or its level list is missing.
    var totalLevelsInEvent = 5;
    if (_activeEvent == null || _activeEvent.Levels == null)
    {
      Debug.LogError("CC _activeEvent == null "+(_activeEvent == null)+" || _activeEvent.Levels == null");
    }
    else
    {
      totalLevelsInEvent = _activeEvent.Levels.Count;
    }

    string template = LocalizationManager.GetTermTranslation(AnnouncementTargetDescriptionI2Key);
    // Replaces the placeholder token in the translated text with the level count.
    AnnouncementTargetDescripion.text = template.Replace(AnnouncementTargetDescriptionTemplate, totalLevelsInEvent.ToString());

  }
}
