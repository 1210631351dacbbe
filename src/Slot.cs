using System;
using System.Collections.Generic;
using System.Linq;
using Berry.Utils;
using UnityEngine;

/// <summary>
/// One board cell. The static part is the registry of the board's slots by coordinate; the cell
/// holds a chip (kept in step with chip.slot) and up to three block layers.
/// </summary>
public class Slot : MonoBehaviour
{
    static readonly Dictionary<(int, int), Slot> grid = new Dictionary<(int, int), Slot>();
    static readonly List<Slot> slots = new List<Slot>();

    public static Transform folder { get; set; }

    /// <summary>
    /// Every slot of the board, by row from the bottom, then by column, once Initialize has run.
    /// </summary>
    public static List<Slot> all
    {
        get { return slots; }
    }

    public int2 coord { get; set; }
    public IBlock block;
    public IBlock blockTop;
    public IBlock blockBottom;
    public bool generator;
    public bool dontShuffleInitial;
    public bool sugarDropSlot;

    Chip _chip;
    SlotGravity _slotGravity;
    OverlayController _slotOverlay;

    public int x
    {
        get { return coord.x; }
    }

    public int y
    {
        get { return coord.y; }
    }

    public SlotGravity slotGravity
    {
        get
        {
            if (!_slotGravity)
            {
                _slotGravity = GetComponent<SlotGravity>();
            }
            return _slotGravity;
        }
    }

    public OverlayController slotOverlay
    {
        get
        {
            if (!_slotOverlay)
            {
                _slotOverlay = GetComponentInChildren<OverlayController>(true);
            }
            return _slotOverlay;
        }
    }

    /// <summary>
    /// The neighbour on that side, or null at the edge of the board or at a hole.
    /// </summary>
    public Slot this[Side side]
    {
        get { return GetSlot(coord, side); }
    }

    /// <summary>
    /// Setting a chip makes it this slot's child and points chip.slot here; the slot the chip came
    /// from lets it go. A chip put on the board from nowhere (a new one) starts falling at once if
    /// it is off the slot's centre.
    /// </summary>
    public Chip chip
    {
        get { return _chip; }
        set
        {
            _chip = value;
            if (!value)
            {
                return;
            }
            var previous = value.slot;
            if (previous && previous != this && previous._chip == value)
            {
                previous._chip = null;
            }
            value.slot = this;
            if (value.transform.parent != transform)
            {
                value.transform.SetParent(transform, true);
            }
            if (!previous)
            {
                value.BeginFall();
            }
        }
    }

    public static Slot GetSlot(int x, int y)
    {
        Slot slot;
        return grid.TryGetValue((x, y), out slot) && slot ? slot : null;
    }

    public static Slot GetSlot(int2 coord)
    {
        return coord == null ? null : GetSlot(coord.x, coord.y);
    }

    public static Slot GetSlot(int2 coord, Side side)
    {
        return coord == null ? null : GetSlot(coord.x + Utils.SideOffsetX(side), coord.y + Utils.SideOffsetY(side));
    }

    public static List<Slot> GetFiltered(Func<Slot, bool> filter)
    {
        return slots.Where(s => s && filter(s)).ToList();
    }

    public static void SetSlot(int2 coord, Slot slot)
    {
        Slot old;
        if (grid.TryGetValue((coord.x, coord.y), out old))
        {
            slots.Remove(old);
        }
        grid[(coord.x, coord.y)] = slot;
        slots.Add(slot);
    }

    public static void ClearAllSlots()
    {
        grid.Clear();
        slots.Clear();
    }

    /// <summary>
    /// Called once every slot of a new board is registered: orders the list by row, then column.
    /// </summary>
    public static void Initialize()
    {
        slots.RemoveAll(s => !s);
        slots.Sort((a, b) => a.y != b.y ? a.y.CompareTo(b.y) : a.x.CompareTo(b.x));
    }

    public bool isHaveBlockType(Type type)
    {
        return (block && type.IsInstanceOfType(block)) || (blockTop && type.IsInstanceOfType(blockTop)) ||
               (blockBottom && type.IsInstanceOfType(blockBottom));
    }

    /// <summary>
    /// Adds points for clearing something in this cell (v times scoreC).
    /// </summary>
    public void SetScore(float v)
    {
        if (SessionAssistant.main)
        {
            SessionAssistant.main.score += Mathf.RoundToInt(v * SessionAssistant.scoreC);
        }
    }

    void OnDestroy()
    {
        Slot registered;
        if (coord != null && grid.TryGetValue((coord.x, coord.y), out registered) && ReferenceEquals(registered, this))
        {
            grid.Remove((coord.x, coord.y));
        }
        slots.Remove(this);
    }
}
