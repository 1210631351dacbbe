/*
 * Runs the charm bracelet event dialog, which shows progress toward the current interval's charm
 * and a row of charm slots. On enable, InitializeView fills the bar for the current interval,
 * builds the slot instances from the ordered charm list, and picks the description text. If the
 * event's shown count is behind its collected count, it animates the bar. When that animation
 * reaches a reward, the charm is marked claimable and ClaimReward grants a prize box.
 * ClaimCallback then unlocks the next charm, syncs the shown count and either refreshes the view
 * or switches to the completed state. The event is held in a static field, and AnimationsPlaying
 * blocks closing while a reward sequence runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SharedCore;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CharmBraceletChallengeDialog : DialogPanel
{
  public const string UpdatedEvent = "CharmBracelet.Updated";
  public GameObject defaultDescription;
  public GameObject rewardDescription;
  public GameObject completedDescription;
  public GameObject claimButton;

  public GameObject[] CloseButtons;
  public FrameGatedButton[] CloseFrameGatedButtons;

  public GameObject progressUI;

  public TextMeshProUGUI counterAmount;
  public TextMeshProUGUI counterTarget;
  public Image progressBar;
  public Image charmIcon;

  [Header("Timer")]
  [Space]
  public GameObject TimerBlockOn;
  public GameObject TimerBlockOff;

  public Animator prizeBoxIcon;
  [Header("Animators")]
  [Space]
  public string PrizeReachedIconTriger = "PrizeReachedIcon";

  public List<Transform> CharmSlots;

  /// <summary>
  /// Inspector defaults: one entry per charm target name. OrderedCharmSlotContents reorders these
  /// entries to match the assistant's order.
  /// </summary>
  public List<CharmSlotData> CharmSlotContents = new List<CharmSlotData>()
  {
    new CharmSlotData() { target = "piece_bean" },
    new CharmSlotData() { target = "piece_butterfly" },
    new CharmSlotData() { target = "piece_cloud" },
    new CharmSlotData() { target = "piece_crystal" },
    new CharmSlotData() { target = "piece_honey" },
    new CharmSlotData() { target = "piece_feather" },
    new CharmSlotData() { target = "piece_mushroom" }
  };

  [Serializable] public class CharmSlotData
  {
    public string target;
    public Sprite icon;
    public GameObject prefab;
    public GameObject instance;
  }

  /// <summary>
  /// Cached result of OrderedCharmSlotContents. It holds the same CharmSlotData objects as
  /// CharmSlotContents, so an instance stored on one is seen through the other.
  /// </summary>
  private List<CharmSlotData> _orderedCharmSlotContents;

  public List<CharmSlotData> OrderedCharmSlotContents
  {
    get
    {
      var orderedNames = MonoService<ChallengeEventAssistant>.Instance.CharmBraceletOrder;

      // The cache is rebuilt when it is missing, its length differs from the assistant's order, or
      // any target name differs at the same index.
      var needsInit = _orderedCharmSlotContents == null || _orderedCharmSlotContents.Count != orderedNames.Count;
      if (!needsInit)
      {
        for (var i = 0; i < _orderedCharmSlotContents.Count; i++)
        {
          if (_orderedCharmSlotContents[i].target != orderedNames[i])
          {
            needsInit = true;
            break;
          }
        }
      }

      // Initialize charms if we need it.
      if (needsInit)
      {
        _orderedCharmSlotContents = new List<CharmSlotData>();
        for (var i = 0; i < orderedNames.Count; i++)
        {
          // Returns null as soon as any ordered name has no matching entry. The partial list stays
          // cached, but its count no longer matches, so the next read rebuilds it.
          var currentCharmList = CharmSlotContents.Find(d => d.target == orderedNames[i]);
          if (currentCharmList == null)
          {
            Debug.LogError("Failed to initialize CharmSlotContents for target " + orderedNames[i]);
            return null;
          }

          _orderedCharmSlotContents.Add(currentCharmList);
        }
      }

      return _orderedCharmSlotContents;
    }
  }

  protected override void Awake()
  {
    base.Awake();
    // All buttons are frame gated so do not allow to have 2(or more) states of close/adding something in a same dialog.
    for (var i = 0; i < CloseFrameGatedButtons.Length; i++)
    {
      if (CloseFrameGatedButtons[i] != null)
        CloseFrameGatedButtons[i].IsOnceClickButton = true;
    }
  }

  public float BarFillDuration = 1f;

  public float WaitForClaimChestSeconds = 1.25f;

  //Logic vars
  private static ChallengeEvent _activeEvent;
  /// <summary>
  /// True while a reward sequence runs, which makes CloseButton do nothing. OnDisable resets it.
  /// </summary>
  private bool AnimationsPlaying;
  public bool IsEventComplete { get => _activeEvent != null && _activeEvent.IsEventCompleted(); }

  //External show call
  public static void Show(Action SequenceComplete = null)
  {
    UIAssistant.Instance.ShowDialog("CharmBraceletDialog", SequenceComplete);
  }

  private void OnTargetValueChanged()
  {
    SetTimer();
  }

  public static bool DebugModeAutoIncrement = false;

  public override void ShowScreen(params object[] input)
  {
    if (input != null)
    {
      if (input.Length > 0 && input[0] != null)
        try
        {
          // The first argument is taken as the close callback.
          onClosed = input[0] as Action;
        }
        catch (Exception ex)
        {
          Debug.LogException(ex);
          return;
        }

      // The timer is refreshed only when arguments were passed.
      SetTimer();
    }

    _activeEvent = MonoService<ChallengeEventAssistant>.Instance.GetEvent(LimitedTimeEventAssistant.EventType.CharmBracelet);

    // In debug mode, it adds the current interval's full size to the bracelet each time the dialog
    // is shown.
    if (DebugModeAutoIncrement)
    {
      var intervalId = _activeEvent.GetCurrentIntervalID();
      MonoService<ChallengeEventAssistant>.Instance.AddCharmsToBracelet(_activeEvent.Intervals[intervalId].Value);
    }
  }

  protected override void OnEnable()
  {
    base.OnEnable();
    Messenger.AddListener(ChallengeEventEvents.OnTargetValueChanged, OnTargetValueChanged);
    InitializeView();
  }

  protected override void OnDisable()
  {
    base.OnDisable();
    Messenger.RemoveListener(ChallengeEventEvents.OnTargetValueChanged, OnTargetValueChanged);
    AnimationsPlaying = false;
  }

  private void UpdateCollectedVisual()
  {
    // Does nothing unless the shown count lags the real count.
    if (_activeEvent == null || _activeEvent.GetCollectedVisual() == _activeEvent.GetCollected()) return;

    int intervalId = _activeEvent.GetCurrentIntervalID();

    var thresholdList = _activeEvent.GetIntervalThresholds();

    // Caps the shown count at the current interval's threshold, so it never moves past the
    // interval being claimed. For thresholds 5, 12 and 20, in interval 1 with 15 collected, it
    // becomes 12.
    int max = Mathf.Min(_activeEvent.GetCollected(), thresholdList[intervalId]);
    var alt = _activeEvent.SetCollectedVisual(max, true);
    // The broadcast chosen depends on what SetCollectedVisual returns: the region-node request
    // when it returns true, UpdatedEvent when it returns false.
    if (alt)
    {
      Messenger.Broadcast("RegionNodes.OnRegionNodeObjectsRequested");
    }
    else
    {
      Messenger.Broadcast(UpdatedEvent);
    }
  }

  public void CloseButton()
  {
    if (AnimationsPlaying)
      return;

    UpdateCollectedVisual();
    UIAssistant.Instance.ShowPreviousDialog();
  }

  /// <summary>
  /// Receives the interval index after the claimed one. It unlocks that next charm when one exists,
  /// and when the index equals the charm count every charm has been claimed. With seven charms,
  /// claiming interval 6 calls this with 7, which switches to the completed view and clears the
  /// bracelet user data.
  /// </summary>
  private void ClaimCallback(int intervalId)
  {
    var charmCount = OrderedCharmSlotContents.Count;
    if (intervalId < charmCount)
    {
      UnlockCharm(OrderedCharmSlotContents[intervalId].instance);
    }

    SetCloseButtonsVisible(true);
    claimButton.SetActive(false);
    AnimationsPlaying = false;
    UpdateCollectedVisual();

    if (intervalId == charmCount) //Last Reward Collected, all Charms Collected
    {
      UpdateViewToCompletedState();
      MonoSingleton<ApiManager>.Instance.UserData.ClearCharmBracelet();
      Messenger.Broadcast(CharmBraceletChallengeDialog.UpdatedEvent);
      return;
    }
    else
    {
      ShowAppropriateDescriptionText(GetProgressDetails());
      InitializeProgressBar();
    }
  }

  private void UpdateViewToCompletedState()
  {
    rewardDescription.gameObject.SetActive(false);
    completedDescription.gameObject.SetActive(true);
    defaultDescription.gameObject.SetActive(false);

    charmIcon.gameObject.SetActive(false);
    progressUI.gameObject.SetActive(false);

    SetTimer();
  }

  private void SetTimer()
  {
    // Shows the running timer block while the event is incomplete, and the other block once it is
    // complete. Each block is optional.
    if (TimerBlockOn) TimerBlockOn.SetActive(!IsEventComplete);
    if (TimerBlockOff) TimerBlockOff.SetActive(IsEventComplete);
  }

  public void ClaimReward()
  {
    AnimationsPlaying = true;

    int intervalId = _activeEvent.GetCurrentIntervalID();

    prizeBoxIcon.SetBool(PrizeReachedIconTriger, false);

    // Sets the charm just reached to Completed before the index moves on to the next one.
    SetCharmAnimatorStatus(OrderedCharmSlotContents[intervalId].instance, false, false, true);
    intervalId++;
    var currentRewards = _activeEvent.GetCurrentRewardPair();
    var alt = _activeEvent.GrantRewardPrizeBox(currentRewards.Key.ToString(), PrizeBoxType.PrizeBoxChestBronze, currentRewards.Value, () => { ClaimCallback(intervalId); });
    // When GrantRewardPrizeBox returns false, the callback is called directly so the dialog still
    // advances and re-enables closing.
    if (!alt)
    {
      ClaimCallback(intervalId);
    }
  }

  public int InitializeProgressBar()
  {
    int intervalId = _activeEvent.GetCurrentIntervalID();
    int max = _activeEvent.Intervals[intervalId].Value;

    charmIcon.sprite = OrderedCharmSlotContents[intervalId].icon;

    var t = _activeEvent.GetIntervalThresholds();
    // Shows progress within the current interval only: the shown count minus the previous
    // interval's threshold, out of this interval's size. For interval sizes 5, 7 and 8 and a shown
    // count of 9 in interval 1, the bar reads 4/7.
    int lastInterval = (intervalId > 0) ? t[intervalId - 1] : 0;
    int current = _activeEvent.GetCollectedVisual() - lastInterval;
    SetCollectedLabelAndProgressBar(current, max);
    return intervalId;
  }

  private void SetCharmAnimatorStatus(GameObject instance, bool locked, bool claimable, bool completed)
  {
    var animator = instance.GetComponent<Animator>();
    animator.SetBool("Locked", locked);
    animator.SetBool("Claimable", claimable);
    animator.SetBool("Completed", completed);
  }

  private void UnlockCharm(GameObject instance)
  {
    // Turns UI input off until the unlock animation finishes. UnlockCharmAnimRoutine turns it back
    // on.
    ControlAssistant.main.EnableUIInput(false);
    var animator = instance.GetComponent<Animator>();
    animator.SetBool("Locked", false);
    StartCoroutine(UnlockCharmAnimRoutine(instance));
    MonoService<AudioAssistant>.Instance.ShotDelay("MapLevelDotActivate", 0.25f, 1, 1);
  }

  private IEnumerator UnlockCharmAnimRoutine(GameObject instance)
  {
    // Waits one frame before reading layer 0's state, then polls each frame until its normalized
    // time reaches 1.
    yield return null;
    Animator animator = instance.GetComponent<Animator>(); ;

    while (true)
    {
      if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1)
      {
        ControlAssistant.main.EnableUIInput(true);
        yield break;
      }
      yield return null;
    }
  }

  public void InitializeCharmSlots(int intervalId)
  {
    List<CharmSlotData> orderedSlotContents = OrderedCharmSlotContents;

    for (int i = 0; i < CharmSlots.Count && i < orderedSlotContents.Count; i++)
    {
      var slot = CharmSlots[i];
      var content = orderedSlotContents[i];
      // Removes any instance from an earlier showing before making a new one.
      slot.KillChildren();
      content.instance = Instantiate(content.prefab);
      // Charms before intervalId are completed, the charm at intervalId is neither locked nor
      // completed, and later ones are locked. For intervalId 2, charms 0 and 1 show completed and
      // charms 3 onward stay locked.
      SetCharmAnimatorStatus(content.instance, (i > intervalId), false, (i < intervalId));
      content.instance.transform.SetParent(slot, false);
    }
  }

  private void ShowAppropriateDescriptionText(ProgressDetails details)
  {
    rewardDescription.SetActive(false);
    completedDescription.SetActive(false);
    defaultDescription.SetActive(false);
    // Exactly one description is shown. In a reward flow, an interval index still inside the event
    // gives the reward text; otherwise it gives the completed text when the event is done, or the
    // default text.
    if (details.IsRewardFlow)
    {
      if (details.IntervalId < _activeEvent.Intervals.Count)
      {
        rewardDescription.SetActive(true);
      }
      else if (IsEventComplete)
      {
        completedDescription.SetActive(true);
      }
      else
      {
        defaultDescription.SetActive(true);
      }
    }
    else
    {
      defaultDescription.SetActive(true);
    }
  }

  public void InitializeView()
  {
    // The bar is set up first because it returns the current interval index that the slots use.
    int intervalId = InitializeProgressBar();
    InitializeCharmSlots(intervalId);

    bool rewardFlow = _activeEvent.GetCollectedVisual() < _activeEvent.GetCollected();
    // Close buttons stay hidden while a catch-up animation is pending. AnimateProgressBar or
    // ClaimCallback shows them again.
    SetCloseButtonsVisible(!rewardFlow);
    claimButton.SetActive(false);

    var details = GetProgressDetails();
    ShowAppropriateDescriptionText(details);

    // Switches to the completed view at once when a reward flow is on the last interval or beyond
    // and the event is already complete.
    if (details.IsRewardFlow && (details.IntervalId >= _activeEvent.Intervals.Count - 1) && IsEventComplete)
    {
      UpdateViewToCompletedState();
    }

    if (_activeEvent.GetCollectedVisual() < _activeEvent.GetCollected())
    {
      StartCoroutine(AnimateProgressBar(details));
    }
  }

  public static ProgressDetails GetProgressDetails()
  {
    if (_activeEvent == null)
    {
      _activeEvent = MonoService<ChallengeEventAssistant>.Instance.GetEvent(LimitedTimeEventAssistant.EventType.CharmBracelet);
    }

    // Returns null when the stored event is not a CharmBraceletEvent.
    if (!(_activeEvent is CharmBraceletEvent cb))
    {
      return null;
    }

    return cb.GetProgressDetails();
  }

  private IEnumerator AnimateProgressBar(ProgressDetails details)
  {
    // Only a reward flow blocks closing during the fill.
    AnimationsPlaying = details.IsRewardFlow;
    float time = 0;

    while (time < BarFillDuration)
    {
      yield return null;
      time += Time.smoothDeltaTime;
      // Clamps elapsed time so the last frame lands exactly on TargetVisual.
      if (time > BarFillDuration)
      {
        time = BarFillDuration;
      }
      float percent = (time / BarFillDuration);

      var currentVisual = MathExtensions.Mix(details.StartVisual, details.TargetVisual, percent);
      SetCollectedLabelAndProgressBar(currentVisual, details.Max);
    }


    if (details.IsRewardFlow)
    {
      // A failure playing the sound is logged and does not stop the claim sequence.
      try
      {
        MonoService<AudioAssistant>.Instance.ShotHandle("MapLevelDotActivate", 0.7f);
      }
      catch(Exception e)
      {
        Debug.LogException(e);
      }

      prizeBoxIcon.SetBool(PrizeReachedIconTriger, true);

      // Marks the reached charm as claimable, waits WaitForClaimChestSeconds, then claims it
      // automatically.
      SetCharmAnimatorStatus(OrderedCharmSlotContents[details.IntervalId].instance, false, true, false);

      if (WaitForClaimChestSeconds > 0)
      {
        yield return new WaitForSeconds(WaitForClaimChestSeconds);
      }
      ClaimReward();
    }
    else
    {
      SetCloseButtonsVisible(true);
    }
  }

  public void SetCloseButtonsVisible(bool isVisible)
  {
    for (int i = 0; i < CloseButtons.Length; i++)
    {
      CloseButtons[i].SetActive(isVisible);
    }
  }

  public void SetCollectedLabelAndProgressBar(float current, int max)
  {
    // The label truncates the animated value. The fill uses the unrounded fraction of max.
    counterAmount.text = ((int)current).ToString();
    counterTarget.text = "/" + max;
    progressBar.fillAmount = current / max;
  }
}
