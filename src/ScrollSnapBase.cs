/*
 * Base for scroll views that settle on a snap position after dragging stops. Start, end of drag
 * and child changes capture snap data, the start time and the normalized start position. While not
 * dragging, each Update then calls DoSnapUpdate until CeaseSnapping is true. At that point
 * ForceSnapFinalLocation runs and the ScrollRect's movement is stopped. Beginning a drag cancels
 * any snap in progress.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(ScrollRect))]
public abstract class ScrollSnapBase : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
    [SerializeField]
    protected ScrollRect _scrollRect;

    private bool _dragging;
    private bool _snapping;

    protected float _snapStartTime;
    protected Vector2 _snapStartPosition = Vector2.zero;

    protected virtual void OnStart()
    {

    }

    /// <summary>
    /// Defaults to true, so without an override, snapping ends on the first Update after it starts.
    /// </summary>
    protected virtual bool CeaseSnapping => true;

    protected virtual void DoSnapUpdate()
    {

    }

    protected virtual void ForceSnapFinalLocation()
    {
    }

    protected virtual void GetSnapData()
    {
    }

    /// <summary>
    /// Unity's editor Reset callback fills the reference when the component is added or reset.
    /// </summary>
    private void Reset()
    {
        _scrollRect = GetComponent<ScrollRect>();
    }

    private void Start()
    {
        if (!_scrollRect)
        {
            _scrollRect = GetComponent<ScrollRect>();
        }

        OnStart();

        UpdateScrollSnapping();
    }

    private void Update()
    {
        if (!_dragging && _snapping)
        {
            if (CeaseSnapping)
            {
                _snapping = false;
                ForceSnapFinalLocation();
                _scrollRect.StopMovement();
            }
            else
            {
                DoSnapUpdate();
            }
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        _dragging = true;
        _snapping = false;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        _dragging = false;
        UpdateScrollSnapping();
    }

    private void OnTransformChildrenChanged()
    {
        UpdateScrollSnapping();
    }

    public void UpdateScrollSnapping()
    {
        GetSnapData();
        _snapping = true;
        _snapStartTime = Time.time;
        _snapStartPosition = _scrollRect.normalizedPosition;
    }

}
