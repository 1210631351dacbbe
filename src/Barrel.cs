/*
 * Barrel piece logic: a piece that never matches, falls under gravity, and can be swapped unless a
 * Net block sits on its slot. Near matches, enchants, bombs and three boost kinds destroy it.
 * Destruction plays a short animation, then removes the object from its parent and destroys it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A barrel: an obstacle piece that falls and swaps like a piece but never matches; a match next
/// to it breaks it.
/// </summary>
[RequireComponent(typeof(Chip))]
public class Barrel : IChipLogic
{
    public static readonly string key = "Barrel";

    /// <summary>
    /// Cached Chip component, looked up once on first access through the chip property and reused
    /// afterwards.
    /// </summary>
    Chip _chip;

    public override Chip chip
    {
        get
        {
            if (!_chip)
            {
                _chip = GetComponent<Chip>();
            }
            return _chip;
        }
    }

    protected override IEnumerator DestroyingRoutine(bool forced, bool isCaptureBombTarget)
    {
        // busy stays set for the whole 0.3-second animation and is cleared before ParentRemove
        // unlinks the chip and the game object is destroyed.
        chip.busy = true;
        chip.Play("Destroying");
        yield return new WaitForSeconds(0.3f);
        chip.busy = false;
        chip.ParentRemove();
        Destroy(gameObject);
    }

    public override string GetChipType() { return key; }
    public override int GetPotencial() { return 0; }
    public override bool IsMatchable() { return false; }
    public override bool IsDestroyableByEnchant() { return true; }
    public override bool IsDestroyableByNearMatch(bool isArrowShot) { return true; }
    public override bool IsGravityEnabled() { return true; }
    public override bool IsSwappable() { return !chip.slot.isHaveBlockType(typeof(JALDATIX.Net)); }
    public override bool CanBeTargetOfBomb() { return true; }
    public override int GetCharmStarTargetPriority() { return -1; }
    public override int GetCRBTargetPriority() { return -1; }

    public override List<Chip> GetDangeredChips(List<Chip> stack)
    {
        // The barrel endangers only itself: it appends its own chip to the caller's list and
        // returns that same list.
        stack.Add(chip);
        return stack;
    }

    public override bool CanBeTargetOfBoost(Boost.Type boost)
    {
        return boost == Boost.Type.IGBArrow || boost == Boost.Type.IGBCharmBomb || boost == Boost.Type.CRBLineClear;
    }
}
