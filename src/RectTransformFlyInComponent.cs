/*
 * Slides a UI panel in from a screen edge to its resting local position and can shove another
 * panel along with it frame by frame. Awake runs Init once, which caches the rect, the canvas, the
 * starting world position and the resting local position used as every later tween's target.
 * Animate places the panel outside, optionally marks a second component as pushed, and starts
 * DoTween, which hands each frame's movement to the pushed panel through PushOtherUi and
 * PushThisDialog. UI input is off while a tween runs, and the static ActiveTweens counts running
 * tweens across all instances.
 */
using UnityEngine;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using JetBrains.Annotations;
using System;

public class RectTransformFlyInComponent : MonoBehaviour
{
    /// <summary>
    /// Raised when a DoTween starts and lowered when it ends or when its object is disabled
    /// mid-tween.
    /// </summary>
    public static int ActiveTweens = 0;

    public float Duration = 0.5f;

    public AnimationCurve Animation = default(AnimationCurve);

    public bool IsAffectedByPush = false;
    public string by;
    public RectTransformFlyInComponent PushDialog;
    protected RectTransform _pushDialogRectCached;

    protected Vector2 inside;
    protected Vector2 globalPosition;
    protected Vector2 _outside;

    protected RectTransform _rectTransform;
    private Vector3 _startPosition;
    protected Canvas _canvas;

    protected IEnumerator _tweenRoutine;
    private Action _onFinished;

    protected bool _inited = false;

    protected void Awake()
    {
        Init();
    }

    protected void OnEnable()
    {
    }

    protected virtual void OnDisable()
    {
        // A tween cut short never reaches its own cleanup, so the counter, UI input and callback
        // are handled here instead. The callback is cleared before it runs, so it fires at most
        // once from this path.
        if (_tweenRoutine != null)
        {
            ActiveTweens--;
            _tweenRoutine = null;
            ControlAssistant.main.EnableUIInput(true);
            var finished = _onFinished;
            _onFinished = null;
            if (finished != null)
                finished();
        }

        if (_inited)
        {
            // Restores the world position cached in InitCanvases, undoing any slide or push.
            _rectTransform.position = _startPosition;
        }

        if (PushDialog != null)
        {
            PushDialog.IsAffectedByPush = false;
            PushDialog = null;
        }
        IsAffectedByPush = false;
    }

    protected virtual void Init()
    {
        if (_inited)
        {
            return;
        }

        InitCanvases();
        _inited = true;
    }

    protected void InitCanvases()
    {
        _rectTransform = gameObject.GetComponent<RectTransform>();
        _canvas = gameObject.GetComponentInParent<Canvas>();
        _startPosition = _rectTransform.position;

        globalPosition = GetGlobalPosition(_rectTransform);
        // Cached once; later layout changes do not move the tween target, because Init returns
        // early after its first call.
        inside = _rectTransform.localPosition;
    }

    protected virtual void MoveOutside(Vector3 outside)
    {
        _rectTransform.localPosition = outside;
    }

    public virtual void Animate(GameObject dialog, TweenType animationDirection, GameObject pushDialog = null, Action onFinished = null)
    {
        // None leaves the panel where it is and calls no callback.
        if (animationDirection == TweenType.None)
        {
            return;
        }
        // Calls made while a tween is running are dropped, including their onFinished.
        if (_tweenRoutine == null)
        {
            Init();
            _outside = inside + GetDifferenceToOutside(_canvas, _rectTransform, globalPosition, animationDirection);
            MoveOutside(_outside);
            if (pushDialog)
            {
                var pushedDialogFlyInComponent = pushDialog.GetComponent<RectTransformFlyInComponent>();
                if (pushedDialogFlyInComponent != null)
                {
                    if (!pushedDialogFlyInComponent.IsAffectedByPush)
                    {

                        PushDialog = pushedDialogFlyInComponent;
                        PushDialog.Init();
                        // Runs on the pushed component, which stores this panel's name in by and
                        // flags itself so that a second pusher is refused.
                        PushDialog.PushStarted(PushDialog, _outside, this.name);
                    }
                    else
                    {
                        Debug.LogError("Trying to push dialog " + pushedDialogFlyInComponent.name + " while it is already pushed. This action will be skiped");
                    }
                }
            }
            _onFinished = onFinished;
            _tweenRoutine = DoTween(_outside, inside, onFinished);
            StartCoroutine(_tweenRoutine);
        }
    }

    protected virtual IEnumerator DoTween(Vector3 from, Vector3 to, Action onFinished)
    {

        // UI input stays off for the whole tween and comes back when the tween runs to its
        // end or its object is disabled.
        ControlAssistant.main.EnableUIInput(false);
        ActiveTweens++;
        float t = 0;
        float curve = 1f;
        Vector2 moved = Vector2.zero;
        while (t <= 1)
        {
            curve = Animation.Evaluate(t);
            Vector3 newPos = Vector2.Lerp(from, to, curve);
            // Only this frame's step is passed on, so the pushed panel moves by the same amounts;
            // e.g. a slide from x -840 to 0 pushes it 840 to the right in total.
            var delta = newPos - _rectTransform.localPosition;
            PushOtherUi(delta);
            _rectTransform.localPosition = newPos;
            t += Time.deltaTime / Duration;
            yield return null;
        }
        // Covers the distance the last frame left, since the loop can end before the curve reaches
        // its end value.
        PushOtherUi(to - _rectTransform.localPosition);
        _rectTransform.localPosition = to;
        _tweenRoutine = null;

        if (PushDialog)
        {
            // Called on the pushed component, which clears its own pushed flag.
            PushDialog.PushFinished(PushDialog, from);
            PushDialog = null;
        }

        ActiveTweens--;
        ControlAssistant.main.EnableUIInput(true);
        if (onFinished != null)
            onFinished();

    }

    protected virtual void PushStarted(RectTransformFlyInComponent pushedDialog, Vector3 position, string by)
    {
        pushedDialog.by = by;
        pushedDialog.IsAffectedByPush = true;
    }

    protected virtual void PushFinished(RectTransformFlyInComponent pushedDialog, Vector3 position)
    {
        pushedDialog.IsAffectedByPush = false;
        PushDialog = null;

    }

    protected virtual void PushOtherUi(Vector3 push)
    {
        if (PushDialog != null)
        {
            PushDialog.PushThisDialog(push);
        }
    }

    public virtual void PushThisDialog(Vector3 push)
    {
        _rectTransform.localPosition += push;
    }

    /// <summary>
    /// Gives the offset from the resting position that puts the panel just past the chosen edge.
    /// Top example: a canvas 1920 high and globalPosition y 0 give toEdgeTop 960; a panel 400 high
    /// with pivot.y 0.5 adds 200, for 1160. Other TweenType values give zero, so the panel tweens
    /// in place.
    /// </summary>
    public static Vector2 GetDifferenceToOutside(Canvas _canvas, RectTransform rectTrasform, Vector2 globalPosition, TweenType side)
    {

        var size = rectTrasform.rect.size;
        var pivot = rectTrasform.pivot;
        var screenSize = _canvas.GetComponent<RectTransform>().rect.size;

        var screenCenter = globalPosition + screenSize / 2f;

        switch (side)
        {
            case TweenType.TopToCenter:
                {
                    var toEdgeTop = screenSize.y - (screenCenter.y);
                    return new Vector2(0f, toEdgeTop + size.y * pivot.y);
                }
            case TweenType.BottomToCenter:
                {
                    var toEdgeTop = (screenCenter.y);
                    return new Vector2(0f, -toEdgeTop - size.y * (1 - pivot.y));
                }
            case TweenType.LeftToCenter:
                {
                    var toEdgeLeft = screenCenter.x;
                    return new Vector2(-toEdgeLeft - size.x * (1 - pivot.x), 0f);
                }
            case TweenType.RightToCenter:
                {
                    var toEdgeLeft = screenSize.x - (screenCenter.x);
                    return new Vector2(toEdgeLeft + (size.x) * pivot.x, 0f);
                }
            default:
                return Vector2.zero;
        }

    }

    /// <summary>
    /// Sums localPositions from this transform up through its parents, stopping before the first
    /// one with a Canvas; with no Canvas above, every ancestor is added.
    /// </summary>
    public static Vector2 GetGlobalPosition(RectTransform trans)
    {
        var p = Vector3.zero;
        {
            var list = trans.GetComponentsInParent<RectTransform>();
            foreach (var i in list)
            {
                if (i.GetComponent<Canvas>() == null)
                {
                    p += i.localPosition;
                }
                else
                {
                    return p;
                }
            }
        }

        return p;
    }
}
