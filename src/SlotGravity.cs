using Berry.Utils;
using SyleRex.SlotControl;
using UnityEngine;

/// <summary>
/// Falling on one slot, stepped by SessionAssistant.FallAndSpawn: a chip moves to the free slot on
/// the gravity side (ManualUpdate), or, when that is closed, slides diagonally into a free slot in
/// shadow (ManualLateUpdate). The chip itself then moves to its new slot's centre. A block that
/// holds its chip turns this component off.
/// </summary>
[RequireComponent(typeof(Slot))]
public class SlotGravity : MonoBehaviour
{
    public Side gravityDirection = Side.Bottom;
    public Side fallingDirection = Side.Bottom;

    /// <summary>
    /// True when no chip can reach this slot by falling straight from a generator, so chips may
    /// slide into it from the side.
    /// </summary>
    public bool shadow;

    public BreakLocation GravityReactionDebugPosition;

    Slot _slot;

    public Slot slot
    {
        get
        {
            if (!_slot)
            {
                _slot = GetComponent<Slot>();
            }
            return _slot;
        }
    }

    /// <summary>
    /// Recomputes the shadow of every slot after the board changed.
    /// </summary>
    public static void Reshading()
    {
        foreach (var s in Slot.all)
        {
            var gravity = s ? s.slotGravity : null;
            if (gravity)
            {
                gravity.shadow = !gravity.ReachesGenerator();
            }
        }
    }

    bool ReachesGenerator()
    {
        var current = slot;
        for (int i = 0; i < Slot.all.Count; i++)
        {
            if (current.generator)
            {
                return true;
            }
            var gravity = current.slotGravity;
            var above = current[Utils.MirrorSide(gravity ? gravity.gravityDirection : Side.Bottom)];
            if (!above || !LetsChipsThrough(above))
            {
                return false;
            }
            current = above;
        }
        return false;
    }

    static bool LetsChipsThrough(Slot s)
    {
        return CanHoldFallingChip(s) && (!s.chip || (s.chip.logic && s.chip.logic.IsGravityEnabled()));
    }

    static bool CanHoldFallingChip(Slot s)
    {
        return s && s.slotGravity && s.slotGravity.enabled && !s.blockTop && (!s.block || s.block.CanItContainChip());
    }

    static bool CanReceive(Slot s)
    {
        return CanHoldFallingChip(s) && !s.chip;
    }

    bool CanLeave(Chip chip)
    {
        return enabled && chip && !chip.Destroying && (!chip.busy || chip.falling) && Chip.gravityBlockerCount == 0 &&
               chip.logic && chip.logic.IsGravityEnabled();
    }

    /// <summary>
    /// Moves this slot's chip one slot along gravity. True when a chip started or went on falling.
    /// </summary>
    public bool ManualUpdate()
    {
        GravityReactionDebugPosition = BreakLocation.GravityReaction_1;
        var chip = slot.chip;
        if (chip)
        {
            chip.LandIfCentred();
        }
        if (!CanLeave(chip))
        {
            return false;
        }
        var target = slot[gravityDirection];
        if (!CanReceive(target))
        {
            return false;
        }
        fallingDirection = gravityDirection;
        target.chip = chip;
        chip.BeginFall();
        return true;
    }

    /// <summary>
    /// Slides this slot's chip diagonally into a free shadowed slot that nothing above will fill.
    /// Runs after every ManualUpdate of the frame, so straight falls go first.
    /// </summary>
    public bool ManualLateUpdate()
    {
        GravityReactionDebugPosition = BreakLocation.GravityReaction_2;
        var chip = slot.chip;
        if (!CanLeave(chip) || CanReceive(slot[gravityDirection]))
        {
            return false;
        }
        foreach (var side in DiagonalSides(gravityDirection))
        {
            var target = slot[side];
            if (!CanReceive(target) || !target.slotGravity.shadow)
            {
                continue;
            }
            var above = target[Utils.MirrorSide(target.slotGravity.gravityDirection)];
            if (above && above.chip && above.slotGravity && above.slotGravity.CanLeave(above.chip))
            {
                continue;
            }
            GravityReactionDebugPosition = BreakLocation.GravityReaction_3;
            fallingDirection = side;
            target.chip = chip;
            chip.BeginFall();
            return true;
        }
        return false;
    }

    static Side[] DiagonalSides(Side gravity)
    {
        switch (gravity)
        {
            case Side.Top: return new[] { Side.TopLeft, Side.TopRight };
            case Side.Left: return new[] { Side.BottomLeft, Side.TopLeft };
            case Side.Right: return new[] { Side.BottomRight, Side.TopRight };
            default: return new[] { Side.BottomLeft, Side.BottomRight };
        }
    }
}
