/*
 * Slides a dialog's RectTransform in from one screen edge to where it was placed. Animate caches
 * the dialog's rect and canvas and finds its offset within the canvas with GetGlobalPosition. It
 * then moves the dialog past the chosen edge with GetDifferenceToOutside and starts DoTween back
 * to the starting local position. TweenRoutine marks a running tween; a second Animate still moves
 * the dialog outside but leaves the running coroutine as it is.
 */
using UnityEngine;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using JetBrains.Annotations;

public class RectTransformFlyIn : MonoBehaviour
{

    public AnimationCurve Animation = default(AnimationCurve);
    public float Duration = 0.5f;
    public enum Sides
    {
        Left,
        Right,
        Top,
        Bottom
    };
    public Sides AnimationDirection = Sides.Left;
    private Vector2 inside;
    private Vector2 globalPosition;

    private Vector2 _outside;

    private RectTransform _rectTransform;
    private Canvas _canvas;


    private IEnumerator TweenRoutine;
    protected void Awake()
    {
    }

    protected void OnEnable()
    {
    }

    protected void OnDisable()
    {
        // Cleared so a later Animate can start a new tween; a coroutine on a deactivated object
        // does not resume.
        TweenRoutine = null;
    }

    /// <summary>
    /// Adds the localPositions of this transform and its parents up to, but not including, the
    /// first one with a Canvas; e.g. a child at (10,20) under a panel at (100,0) under the canvas
    /// gives (110,20).
    /// </summary>
    public Vector2 GetGlobalPosition(RectTransform trans)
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

    private void MoveOutside(Vector3 outside)
    {
        _rectTransform.localPosition = outside;
    }

    public void Animate(GameObject dialog, Sides animationDirection)
    {

        AnimationDirection = animationDirection;
        _rectTransform = dialog.gameObject.GetComponent<RectTransform>();
        _canvas = dialog.gameObject.GetComponentInParent<Canvas>();

        globalPosition = GetGlobalPosition(_rectTransform);
        inside = _rectTransform.localPosition;
        _outside = inside + GetDifferenceToOutside(_rectTransform, AnimationDirection);
        MoveOutside(_outside);

        if (TweenRoutine == null)
        {
            TweenRoutine = DoTween(_outside, inside);
            StartCoroutine(TweenRoutine);
        }
    }

    public IEnumerator DoTween(Vector3 from, Vector3 to)
    {
        float t = 0;
        float curve = 1f;
        while (t <= 1)
        {
            curve = Animation.Evaluate(t);
            // Vector2.Lerp clamps curve to 0..1, so curve values that overshoot are cut off, and
            // the result's z becomes 0.
            _rectTransform.localPosition = Vector2.Lerp(from, to, curve);
            // At Duration 0.5 and 60 frames per second, t gains about 0.033 a frame, so the loop
            // runs about 30 frames before the final snap.
            t += Time.deltaTime / Duration;
            yield return null;
        }
        _rectTransform.localPosition = to;
        TweenRoutine = null;

    }

    public Vector2 GetDifferenceToOutside(RectTransform rectTrasform, Sides side)
    {

        var size = rectTrasform.rect.size;
        var pivot = rectTrasform.pivot;
        var screenSize = _canvas.GetComponent<RectTransform>().rect.size;
       
        // Example for Left: globalPosition (0,0) and a canvas 1080 wide give toEdgeLeft 540. A
        // dialog 600 wide with pivot.x 0.5 then gets an offset of -(540+300) = -840.
        var screenCenter = globalPosition + screenSize/2f;
        switch (side)
        {
            case Sides.Top:
                {
                    var toEdgeTop = screenSize.y - (screenCenter.y);
                    return new Vector2(0f, toEdgeTop + size.y * pivot.y);
                }
            case Sides.Bottom:
                {
                    var toEdgeTop = (screenCenter.y);
                    return new Vector2(0f, -toEdgeTop - size.y * (1 - pivot.y));
                }
            case Sides.Left:
                {
                    var toEdgeLeft = screenCenter.x;
                    return new Vector2(-toEdgeLeft - size.x * (1 - pivot.x), 0f);
                }
            case Sides.Right:
                {
                    var toEdgeLeft = screenSize.x - (screenCenter.x);
                    return new Vector2(toEdgeLeft + (size.x) * pivot.x, 0f);
                }
            default:
                return Vector2.zero;
        }

    }
}
