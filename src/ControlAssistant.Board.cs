using Berry.Utils;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The board side of ControlAssistant: a swipe that starts on a chip and travels half a cell
/// becomes the move of that chip to the neighbouring cell in the swipe's main direction.
/// </summary>
public partial class ControlAssistant
{
    private Slot _pressedSlot;
    private Vector3 _pressPoint;
    private Move _pendingMove;

    /// <summary>
    /// The move the player has swiped since the last call, or null.
    /// </summary>
    public virtual Move CheckMove()
    {
        Move move = _pendingMove;
        _pendingMove = null;
        return _gameInputEnabled ? move : null;
    }

    /// <summary>
    /// The slot under the finger (or the mouse), or null.
    /// </summary>
    public Slot GetSlotFromTouch()
    {
        Vector3 point = PointerWorldPosition();
        float half = ProjectParameters.main.slot_offset / 2f;
        foreach (Slot slot in Slot.all)
        {
            Vector3 position = slot.transform.position;
            if (Mathf.Abs(point.x - position.x) <= half && Mathf.Abs(point.y - position.y) <= half)
                return slot;
        }
        return null;
    }

    partial void UpdateSwipe()
    {
        if (!_gameInputEnabled || Camera.main == null)
        {
            _pressedSlot = null;
            return;
        }
        bool touching = Input.touchCount > 0;
        bool pressed = touching ? Input.GetTouch(0).phase == TouchPhase.Began : Input.GetMouseButtonDown(0);
        bool held = touching ? Input.GetTouch(0).phase != TouchPhase.Ended && Input.GetTouch(0).phase != TouchPhase.Canceled : Input.GetMouseButton(0);
        if (pressed)
        {
            bool overUI = EventSystem.current != null && (touching ? EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId) : EventSystem.current.IsPointerOverGameObject(-1));
            _pressedSlot = overUI ? null : GetSlotFromTouch();
            if (_pressedSlot != null && !_pressedSlot.chip)
                _pressedSlot = null;
            _pressPoint = PointerWorldPosition();
            return;
        }
        if (_pressedSlot == null)
            return;
        if (!held)
        {
            _pressedSlot = null;
            return;
        }
        Vector3 delta = PointerWorldPosition() - _pressPoint;
        if (delta.magnitude < ProjectParameters.main.slot_offset / 2f)
            return;
        int2 from = _pressedSlot.coord;
        int2 to = Mathf.Abs(delta.x) > Mathf.Abs(delta.y)
            ? new int2(from.x + (delta.x > 0 ? 1 : -1), from.y)
            : new int2(from.x, from.y + (delta.y > 0 ? 1 : -1));
        _pendingMove = new Move(from, to);
        _pressedSlot = null;
    }

    private static Vector3 PointerWorldPosition()
    {
        Vector3 screen = Input.touchCount > 0 ? (Vector3)Input.GetTouch(0).position : Input.mousePosition;
        return Camera.main.ScreenToWorldPoint(screen);
    }
}
