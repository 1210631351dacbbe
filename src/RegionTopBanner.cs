/*
 * Drives the map's top banner with the name, level range and progress of the region chosen for
 * display. It listens on the shared messenger: a passed level sets a flag so the next update
 * animates the progress bar, and a started level clears it. Map scheduling and first-load events
 * refresh the banner, and the first-load event jumps the bar to its value at once. Progress is the
 * share of the region's levels that come before the current level. The banner animation played
 * after the bar update depends on whether the bar was already full or is becoming full, and
 * clicking the banner opens the region list dialog unless map input is locked.
 */
using JetBrains.Annotations;
using I2.Loc;
using UnityEngine;
using TMPro;
using System;
using Sirenix.OdinInspector;

public class RegionTopBanner : MonoBehaviour
{
    [SerializeField]
    public TMP_Text _regionName;
    [SerializeField]
    public TMP_Text _regionLevelsRange;
    [SerializeField]
    public AnimatedProgressBar _progressScrollBar;

    [Header("Animations")]
    [Space()]
    [SerializeField]
    private Animation _animation;

    [Header("Animation names")]
    public string AnimationNameDefaultState;
    public string AnimationNameCompleteState;
    public string AnimationDefaultToComplete;
    public string AnimationProgressIncrease;
    /// <summary>
    /// Set by a passed level and cleared by a started level and by every SetBannerProgress call, so
    /// only the first update after a pass animates.
    /// </summary>
    private bool _isAnimateProgress = false;

    [Header("Progress bar. Timing")]
    public float WaitBeforeStartBannerUpdate = 0.3f;
    public float ProgressAnimationDuration = 0.233f;

    [Header("Priorities")]
    public MapFlowPriorityType ProgressBarProgressUpdatePriority = MapFlowPriorityType.MapFXReturnOperations;
    /// <summary>
    /// Added to the priority enum value when handing the bar its update priority.
    /// </summary>
    public int ProgressBarProgressUpdatePriorityOffset = 4;

    protected virtual void Awake()
    {
        // Each listener added here has a matching RemoveListener in OnDestroy with the same event
        // and handler.
        SharedCore.Messenger.AddListener("MessengerEvents.MainMapStateOnFirstLoadToMainMapState", SetRegionTopBannerToCurrent);
        SharedCore.Messenger.AddListener<bool>(CharmKing.OnNewLevelPassedEvent_Bool, OnNewLevelPassed);
        SharedCore.Messenger.AddListener(SessionAssistantEvents.OnLevelStarted, OnNewLevelStarted);
        SharedCore.Messenger.AddListener("MessengerEvents.MainMapStateSceduleMapOperations", ScheduleMapOperations);
        SharedCore.Messenger.AddListener(MessengerEvents.RegionTopBanner.SetRegionTopBanerToCurrent, this.SetRegionTopBannerToCurrent);
        if (_animation == null)
        {
            _animation = GetComponent<Animation>();
        }
    }

    protected virtual void Start()
    {
        UpdateUI();
    }

    protected virtual void OnDestroy()
    {
        SharedCore.Messenger.RemoveListener("MessengerEvents.MainMapStateOnFirstLoadToMainMapState", SetRegionTopBannerToCurrent);
        SharedCore.Messenger.RemoveListener<bool>(CharmKing.OnNewLevelPassedEvent_Bool, OnNewLevelPassed);
        SharedCore.Messenger.RemoveListener(SessionAssistantEvents.OnLevelStarted, OnNewLevelStarted);
        SharedCore.Messenger.RemoveListener("MessengerEvents.MainMapStateSceduleMapOperations", ScheduleMapOperations);
        SharedCore.Messenger.RemoveListener(MessengerEvents.RegionTopBanner.SetRegionTopBanerToCurrent, this.SetRegionTopBannerToCurrent);        
    }

    private void SetRegionTopBannerToCurrent()
    {
        SetBannerProgress(immediate: true);
    }

    private void ScheduleMapOperations()
    {
        UpdateUI();
    }

    private void OnNewLevelPassed(bool b)
    {
        OnNewLevelCompleted();
    }

    private void OnNewLevelCompleted()
    {
        _isAnimateProgress = true;
    }

    private void OnNewLevelStarted()
    {
        _isAnimateProgress = false;
    }

    public void UpdateUI()
    {
        UpdateBannerUI();
    }

    private void UpdateBannerUI()
    {
        // Without the RegionManager service nothing is updated.
        if (!MonoService<RegionManager>.HasInstance())
        {
            Debug.LogError($"RegionManager has no instance");
            return;
        }

        SetBannerName();
        // Animates only if a level was passed since the last update.
        SetBannerProgress(!_isAnimateProgress);
    }

    private RegionManager.RegionDefinition GetRegionDefinition()
    {
        // The region shown is the one cached in the user data for display.
        var regionId = MonoSingleton<ApiManager>.Instance.UserData.CachedRegionIdForDisplay;
        return MonoService<RegionManager>.Instance.GetRegionDefinition(regionId);
    }

    private void SetBannerName()
    {
        RegionManager.RegionDefinition def = GetRegionDefinition();
        if (def != null && def.Metadata != null)
        {
            SetRegionName(def.Metadata.TitleLocalized);
            SetLevelsRange(def.LevelIdMin, def.LevelIdMax);
        }
    }

    private void SetBannerProgress(bool immediate)
    {
        RegionManager.RegionDefinition def = GetRegionDefinition();
        if (def != null && def.Metadata != null)
        {
            var currentProgress = 0f;
            // Example: LevelIdMin 21, LevelsCount 20 and current level 31 give 10 / 20 = 0.5. A
            // level of 41 or more clamps to 1, a level of 21 or less stays at 0, and a LevelsCount
            // of 0 divides by 1 instead.
            if (MonoSingleton<ApiManager>.main.CurrentLevel > def.LevelIdMin)
            {
                currentProgress = (float)(MonoSingleton<ApiManager>.main.CurrentLevel - def.LevelIdMin) / (def.LevelsCount == 0 ? 1 : def.LevelsCount);
                currentProgress = Mathf.Clamp01(currentProgress);
            }
            SetProgress(currentProgress, immediate);
        }
        // Cleared even when no definition is found.
        _isAnimateProgress = false;
    }

    public void SetRegionName(string regionName)
    {
        if (_regionName == null)
        {
            Debug.LogError($"_regionName property is unasigned in editor");
            return;
        }

        _regionName.text = regionName;
    }

    public void SetLevelsRange(int levelsFrom, int levelsTo)
    {
        if (_regionLevelsRange == null)
        {
            Debug.LogError($"_regionLevelsRange property is unasigned in editor");
            return;
        }

        // A plain range with no localization, unlike the list rows.
        var currentValueFormat = "{0}-{1}";
        var currentValueForRegion = string.Format(currentValueFormat, levelsFrom, levelsTo);
        _regionLevelsRange.text = currentValueForRegion;
    }

    [Button("Test Set Progress")]
    public void TestSetProgress()
    {
        // Resets the bar at once to 0 and then animates it to half, to preview the animation from
        // the inspector button.
        _progressScrollBar.SetProgress(0f, true, null, null, ProgressBarProgressUpdatePriority + ProgressBarProgressUpdatePriorityOffset, ProgressAnimationDuration);
        SetProgress(.5f, false);
    }

    public void SetProgress(float progress, bool immediate = false)
    {
        // Picked before the bar is given the new value, since GetAnimationName reads the bar's
        // current progress.
        var outcomeAnimationName = GetAnimationName(progress);
        _progressScrollBar.SetProgress(progress, immediate, () =>
        {
            // Immediate updates skip the increase animation.
            if (!immediate)
            {
                SetBannerAnimation(AnimationProgressIncrease);
            }
        }, () =>
        {
            SetBannerAnimation(outcomeAnimationName);
        },
            (ProgressBarProgressUpdatePriority + ProgressBarProgressUpdatePriorityOffset), 
            ProgressAnimationDuration, WaitBeforeStartBannerUpdate);
        Debug.Log($"RegionTopBanner SetProgress to {progress}");
    }

    private string GetAnimationName(float progress)
    {
        // A bar that is already full keeps the completed state, a bar reaching exactly 1 now plays
        // the transition, and anything else uses the default. Exact comparison works because
        // SetBannerProgress clamps to 1.
        if (_progressScrollBar.CurrentProgress() == 1)
        {
            return AnimationNameCompleteState;
        }

        if (progress == 1)
        {
            return AnimationDefaultToComplete;
        }

        return AnimationNameDefaultState;
    }

    private void SetBannerAnimation(string animationName)
    {
        if (_animation == null)
        {
            Debug.LogError($"_animation == null");
            return;
        }

        _animation.Play(animationName);
    }

    public void OnBannerClicked()
    {
        // Ignored while map input is locked.
        if(ControlAssistant.IsMapButtonInputLocked)
        {
            return;
        }

        UIAssistant.main.ShowDialog("RegionListDialog");
    }
}
