/*
 * Draws a challenge event's progress bar with chest markers, then animates it from the event's
 * shown count up to its real collected count. SetMeterForEvent places and unlocks the chests for
 * the current shown count and records the first locked chest in _nextChestIndex. It then runs
 * AnimateProgressBarToCurrent on the ChallengeEventAssistant. Each time the animated count reaches
 * a new whole number, UpdateChestIcons unlocks the next chest, the shown count on the event is
 * updated, and a delayed label refresh starts. Messenger broadcasts tell other code when animation
 * starts and finishes, when a reward is granted and when close buttons may appear.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using SharedCore;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ChallengeEventProgressMeter : MonoBehaviour
{
  #region Public Fields

  [Header("Timings")]
  [Space(10)]
  public float AnimateDuration = 0.333f;
  public float PauseBeforeAnimateBar = 0.45f;
  public float PauseBeforeUpdateTargets = 0.3f;
  public float PauseBeforeGrantPrize = 0.5f;
  public float ShowCloseButtonsAfterPrizeDelay = 0.9123f;
  /// <summary>
  /// One animator per chest, indexed like the event's intervals. Each receives the "UnlockState"
  /// integer.
  /// </summary>
  public Animator[] ChestAnimators;
  public float ShowCloseButtonsAfterNoPrizeDelay;

  #endregion

  #region Private Fields

  [SerializeField]
  protected Scrollbar ProgressBar;

  [SerializeField]
  protected RectTransform _progressBarRectTransform;

  [SerializeField]
  protected AnimationCurve ProgressBarFillCurve;

  private IEnumerator animateCoroutine;
  /// <summary>
  /// Last unlock state set for each chest, kept so OnEnable can push it back into the animators.
  /// Starts at -1 for all three.
  /// </summary>
  private int[] _chestStates = { -1, -1, -1 };
  private bool _isAnimating;
  /// <summary>
  /// Index of the first chest still locked, or -1 when no chest is pending. UpdateChestIcons only
  /// advances while this is 0 or more.
  /// </summary>
  private int _nextChestIndex = -1;
  private bool chestCollected;

  #endregion

  #region Public Properties

  public bool ProgressBarAnimating
  {
    get { return animateCoroutine != null; }
  }

  #endregion

  #region Unity Callbacks

  protected void Awake()
  {
    _parentPanel = GetComponentInParent<DialogPanel>();
    // Overwrites any serialized value with the progress bar's own RectTransform. SetMeterForEvent
    // reads its world corners from it.
    _progressBarRectTransform = ProgressBar.GetComponent<RectTransform>();
  }

  protected void OnStart()
  {
    
  }

  protected void OnEnable()
  {
    // Reapplies the stored unlock states to the chest animators after the object is enabled again.
    for (var i = 0; i < ChestAnimators.Length; i++)
      SetChestUnlockState(i, _chestStates[i]);
  }

  #endregion

  private DialogPanel _parentPanel;

  #region Text

  [Header("Text")]
  [Space(10)]
  public List<ChallengeTypePair> TitleTypeToLocalizationKey;
  public TextMeshProUGUI TargetsCounter;
  private string _targetCounterTranslation;

  #endregion

  public void SetChestUnlockState(int chestId, int unlockState)
  {
    // Rejects chest ids past the animator array or pointing at an empty slot, logging instead of
    // throwing.
    if (ChestAnimators.Length <= chestId || ChestAnimators[chestId] == null)
    {
      Debug.LogError("[ChallengeEventProgressMeter] SetChestUnlockState invalid input chestId: " + chestId + " unlockState: " + unlockState);
      return;
    }

    ChestAnimators[chestId].SetInteger("UnlockState", unlockState);
    _chestStates[chestId] = unlockState;
  }

  public void SetChestXPosition(int chestId, float Xpos)
  {
    if (ChestAnimators.Length <= chestId || ChestAnimators[chestId] == null)
    {
      Debug.LogError("[ChallengeEventProgressMeter] SetChestXPosition invalid input chestId: " + chestId + " unlockState: ");
      return;
    }

    // Moves the chest to the given world X first. The next line then zeroes local Y and Z while
    // keeping the resulting local X, so every chest sits on the bar's line.
    ChestAnimators[chestId].transform.position = new Vector3(Xpos, ChestAnimators[chestId].transform.position.y, ChestAnimators[chestId].transform.position.z);
    ChestAnimators[chestId].transform.localPosition = new Vector3(ChestAnimators[chestId].transform.localPosition.x, 0, 0);
  }

  public IEnumerator SetMeterForEvent(ChallengeEvent cEvent)
  {
    // Waits until the meter is active in the hierarchy, so the world corners read below belong to
    // a laid-out bar.
    yield return new WaitWhile(() => !gameObject.activeInHierarchy);

    _nextChestIndex = -1;

    // Set the progress bar
    int collected = cEvent.GetCollectedVisual();
    int max = cEvent.GetSumOfAllTargets();
    // Bar size is the fraction of all targets shown so far. A total of 0 gives an empty bar
    // instead of dividing by zero.
    ProgressBar.size = (max == 0) ? 0 : (float)collected / max;

    // Chest Setup
    // Keep count of the max cumulative so we know which chest to place where
    int itemsInSegment = 0;
    var chestPercent = 0f;
    var segments = cEvent.Intervals;
    for (int i = 0; i < segments.Count; i++)
    {
      // Running total of interval sizes, which is the count at which chest i unlocks. For
      // intervals 10, 20 and 30 the totals are 10, 30 and 60, so the chests sit at about 17%, 50%
      // and 100% of the bar. With 25 collected, only chest 0 unlocks and _nextChestIndex becomes
      // 1.
      itemsInSegment += segments[i].Value;
      chestPercent = (max == 0) ? 0 : ((float)itemsInSegment / max);

      // place our chest based on our percent
      Vector3[] corners = new Vector3[4];
      _progressBarRectTransform.GetWorldCorners(corners);
      // Corner 1 is the bar's top-left and corner 3 its bottom-right in world space. The chest X
      // is placed between them by chestPercent.
      float xPosition = MathExtensions.Mix(corners[1].x, corners[3].x, chestPercent);

      SetChestXPosition(i, xPosition);

      // unlock our chest based on current progress
      bool isUnclocked = collected >= itemsInSegment;
      SetChestUnlockState(i, isUnclocked ? 1 : 0);

      // store the first chest that is locked
      if (!isUnclocked && _nextChestIndex == -1)
        _nextChestIndex = i;
    }

    SetTargetString(cEvent.GetEventType(), collected, cEvent.GetNextIntervalThreshold());

    // Animate the meter to its stored position
    yield return MonoService<ChallengeEventAssistant>.Instance.StartCoroutine(AnimateProgressBarToCurrent(cEvent));
    yield break;
  }

  public IEnumerator AnimateProgressBarToCurrent(ChallengeEvent cEvent)
  {
    // With no event, it still broadcasts finished and show-close-buttons, so listeners waiting on
    // the meter are not left hanging.
    if (cEvent == null)
    {
      Debug.LogError("cEvent == null || cEvent.Progress == null");
      Messenger.Broadcast(ChallengeEventEvents.OnMeterAnimatingFinished);
      Messenger.Broadcast(ChallengeEventEvents.OnMeterShowCloseButtons);
      yield break;
    }

    _isAnimating = true;
    int start = cEvent.GetCollectedVisual();
    int end = cEvent.GetCollected();
    int max = cEvent.GetSumOfAllTargets();

    // Nothing to animate when the shown count has already caught up. The same two broadcasts are
    // sent with no delay.
    if (start >= end)
    {
      _isAnimating = false;
      Messenger.Broadcast(ChallengeEventEvents.OnMeterAnimatingFinished);
      Messenger.Broadcast(ChallengeEventEvents.OnMeterShowCloseButtons);
      yield break;
    }

    Messenger.Broadcast(ChallengeEventEvents.OnMeterAnimatingStart);

    // Holds the animation while the parent dialog is inactive or reports it is playing. With no
    // parent panel it does not wait.
    yield return new WaitWhile(() => _parentPanel && (!_parentPanel.gameObject.activeSelf || _parentPanel.IsPlaying));

    yield return new WaitForSeconds(PauseBeforeAnimateBar);
    ProgressBar.size = (max == 0) ? 0 : (float)start / max;
    float totalTime = 0;
    int currentTargetsRounded = start;

    while (totalTime < AnimateDuration)
    {
      totalTime += Time.smoothDeltaTime;
      // Time fraction clamped to 0–1, then shaped by ProgressBarFillCurve before blending start to
      // end. For example, start 8 and end 12 gives a value between 8 and 12 on each frame.
      float percent = Mathf.Clamp01(totalTime / (AnimateDuration != 0 ? AnimateDuration : 1));
      float percentTween = MathExtensions.Mix(start, end, ProgressBarFillCurve.Evaluate(percent));

      ProgressBar.size = (max == 0) ? 0 : percentTween / max;
      // Acts only when the whole-number part changes. Chest unlocks, the event's shown count and
      // the delayed label refresh therefore happen once per step, not once per frame.
      if ((int)percentTween != currentTargetsRounded)
      {
        UpdateChestIcons((int)percentTween, cEvent.GetIntervalThresholds());
        currentTargetsRounded = (int)percentTween;
        cEvent.SetCollectedVisual(currentTargetsRounded, false);
        MonoService<ChallengeEventAssistant>.Instance.StartCoroutine(DoUpdateTargetLabels(cEvent));
      }
      yield return null;
    }

    // Commits the final count to the event once the tween ends, whatever the last frame reached.
    cEvent.SetCollectedVisual(end, true);

    // A reward is due when some interval threshold lies in (start, end]. For start 8, end 12 and
    // thresholds 10 and 30, threshold 10 qualifies, so OnRewardGranted is broadcast after
    // PauseBeforeGrantPrize.
    if (cEvent.GetIntervalThresholds().Any(interval => interval > start && interval <= end))
    {
      yield return new WaitForSeconds(PauseBeforeGrantPrize);
      Messenger.Broadcast(ChallengeEventEvents.OnRewardGranted);
      yield return new WaitForSeconds(ShowCloseButtonsAfterPrizeDelay);
    }
    else
    {
       yield return new WaitForSeconds(ShowCloseButtonsAfterNoPrizeDelay);
    }

    Messenger.Broadcast(ChallengeEventEvents.OnMeterShowCloseButtons);
    Messenger.Broadcast(ChallengeEventEvents.OnMeterAnimatingFinished);

    _isAnimating = false;
    animateCoroutine = null;
    yield break;
  }

  private IEnumerator DoUpdateTargetLabels(ChallengeEvent cEvent)
  {
    // Delay lets the label lag behind the bar. It reads the event's shown count at the moment it
    // fires, not the value from when it was started.
    yield return new WaitForSeconds(PauseBeforeUpdateTargets);
    SetTargetString(cEvent.GetEventType(), cEvent.GetCollectedVisual(), cEvent.GetNextIntervalThreshold());
    Messenger.Broadcast(ChallengeEventEvents.OnTargetValueChanged);
  }

  private void SetTargetString(LimitedTimeEventAssistant.EventType eventType, int collected, int target)
  {
    // Looks up the localization term for this event type in the inspector list.
    var titleType = TitleTypeToLocalizationKey.Find(pair => pair.ChallengeType == eventType);

    if (!LocalizationManager.TryGetTermTranslation(titleType.value, out _targetCounterTranslation))
    {
      // A missing translation falls back to the term wrapped in "##" markers, so the gap is
      // visible on screen.
      _targetCounterTranslation = $"## {titleType.value} ##";
    }

    if (TargetsCounter)
    {
      // "{[0]}" becomes the collected count clamped to 0..target, and "{[1]}" becomes the target.
      // For example, 35 collected with a target of 30 reads 30 and 30.
      TargetsCounter.text = _targetCounterTranslation.Replace("{[0]}", Mathf.Clamp(collected, 0, target).ToString())
        .Replace("{[1]}", target.ToString());
    }
  }

  /// <summary>
  /// Unlocks at most one chest per call, the one at _nextChestIndex, once itemCollected reaches
  /// that chest's threshold. It returns whether a chest was unlocked. For thresholds 10, 30 and 60,
  /// with the next index 1 and 30 items, chest 1 unlocks and the next index becomes 2. After the
  /// last chest, the index goes to -1.
  /// </summary>
  public bool UpdateChestIcons(int itemCollected, List<int> intervals)
  {
    if (_nextChestIndex < 0)
      return false;

    // if we reached our next chest
    if (intervals.Count > _nextChestIndex && (itemCollected >= intervals[_nextChestIndex]))
    {
      SetChestUnlockState(_nextChestIndex, 1);
      chestCollected = true;
      _nextChestIndex++;

      // Once we have collected the last chest there is no next chest
      if (_nextChestIndex >= intervals.Count)
        _nextChestIndex = -1;
      return true;
    }

    return false;
  }
}
