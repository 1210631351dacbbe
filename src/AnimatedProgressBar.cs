/*
 * Drives a Scrollbar's size as a progress meter, either setting it at once or queuing a timed fill
 * animation into the main map's flow of operations. SetProgress stores the target in
 * _desiredProgress, wraps the AnimateProgressBar coroutine in a CoroutineFlowOperation, wraps that
 * in an OperationInputLockAdapter, and broadcasts it through Messenger so it runs in priority
 * order. The coroutine reads _desiredProgress when it runs, not when it is queued. If SetProgress
 * is called again before a queued animation starts, the earlier animation fills to the newer
 * target.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using SharedCore;

[RequireComponent(typeof(Scrollbar))]
public class AnimatedProgressBar : MonoBehaviour
{
    [SerializeField]
    private Scrollbar _scrollbar;

    [SerializeField]
    [Tooltip("Use it to affect meter fill animation. Example if curve is below value 1 then meter will slowdown animation,otherwise if value set to more that 1 then animation will speed up")]
    private AnimationCurve _animationCurveAffector = AnimationCurve.Linear(0,1,1,1);

    private float _desiredProgress;
    private Action _onAnimationComplete = null;

    public float CurrentProgress()
    {
        return _scrollbar.size;
    }

    /// <summary>
    /// The immediate path sets the size directly and returns. It leaves _desiredProgress untouched
    /// and does not invoke onStart or onComplete.
    /// </summary>
    public void SetProgress(float progress, bool immediate, Action onStart, Action onComplete, MapFlowPriorityType priority, float duration, float waitBeforeStartBannerUpdate = 0)
    {
        if (_scrollbar == null)
        {
            Debug.LogError("_scrollbar == null Please assign property in inspector");
            return;
        }

        if (immediate)
        {
            _scrollbar.size = progress;
            return;
        }

        _desiredProgress = progress;

        FlowOperationBase flowOperation = AnimateProgressBarOperation(onStart, onComplete, priority, duration, waitBeforeStartBannerUpdate);
        flowOperation = new OperationInputLockAdapter(flowOperation);
        Messenger.Broadcast<FlowOperationBase>(MessengerEvents.MainMapState.AddOperation_FlowOperationBase, flowOperation);
    }

    private FlowOperationBase AnimateProgressBarOperation(Action onStart, Action onComplete, MapFlowPriorityType priority, float animationDuration, float waitBeforeStartBannerUpdate = 0)
    {
        // The starting size is captured only for the debug label. The animation samples its own
        // start size after the delay, because earlier queued operations may have moved the bar in
        // the meantime.
        float startCurrentProgress = _scrollbar.size;
        string debugInfo = $"AnimateProgressBarOperation. from [{startCurrentProgress}] to [{_desiredProgress}]";
        CoroutineFlowOperation flowOperation = new CoroutineFlowOperation(AnimateProgressBar(onStart, onComplete, animationDuration, waitBeforeStartBannerUpdate), RegionManager.GetFlowPriority(priority),
          debugInfo, CharmKing.Instance);

        return flowOperation;
    }

    private IEnumerator AnimateProgressBar(Action onStart, Action onComplete, float animationDuration, float waitBeforeStartBannerUpdate = 0)
    {
        // The animation only fills upward. A lower target snaps the bar down without waiting, and
        // neither callback fires. For example, a size of 0.8 and a target of 0.5 give 0.5 at once.
        if (_desiredProgress < CurrentProgress())
        {
            Debug.LogError("  _desiredProgress < _scrollbar.size " + $"{_desiredProgress} < {_scrollbar.size}");
            _scrollbar.size = _desiredProgress;
            yield break;
        }

        // The delay comes before onStart, so callers see the start notification only when the bar
        // is about to move.
        yield return new WaitForSeconds(waitBeforeStartBannerUpdate);
        onStart?.Invoke();

        if (_scrollbar == null)
        {
            Debug.LogError("_scrollbar == null");
            yield break;
        }

        // A zero duration skips interpolation but still falls through to the final assignment and
        // onComplete. The bar then jumps to the target.
        if (animationDuration == 0)
        {
            Debug.LogError("AnimationDuration == 0. Are you sure AnimationDuration component has correct values in inspector?");
        }
        else
        {
            float time = 0;
            var startSize = _scrollbar.size;
            // Progress is elapsed time over duration. For example, with a duration of 2s, 1s
            // elapsed and a fill from 0.2 to 0.6, the size is Lerp(0.2, 0.6, 0.5) = 0.4. The loop
            // exits once time reaches the duration, so the last frame stops short of the target.
            while (time < animationDuration)
            {
                float progress = (time / animationDuration);
                _scrollbar.size = Mathf.Lerp(startSize, _desiredProgress, progress);
                time += Time.deltaTime;
                yield return null;
            }
        }
        
        // This assignment lands exactly on the target, which the interpolation loop never reaches.
        _scrollbar.size = _desiredProgress;
        onComplete?.Invoke();
    }
}
