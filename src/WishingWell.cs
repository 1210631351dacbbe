/*
 * A block that stays under a slot. When a crush includes the slot's chip and that chip is not
 * goo-affected, the well plays its Collect animation and adds one water drop to the session's
 * collection count. Otherwise it reports no crush this turn. Its overrides keep it out of
 * near-slot, capture-bomb, enchant and boost crushes, and let it be crushed several times in one
 * turn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A wishing well under a slot: a match made on top of it collects a water drop. It stays.
/// </summary>
public class WishingWell : IBlock
{
    public override void Initialize()
    {
    }

    protected override IEnumerator BlockCrushRoutine(List<Chip> chips, bool force)
    {
        // A null chip list, an empty slot, a chip outside the crushed set or a goo-affected chip
        // all count as no crush, and nothing is collected.
        if (chips == null || !slot.chip || !chips.Contains(slot.chip) || slot.chip.isGooEffected)
        {
            DidntCrushThisTurn();
            yield break;
        }
        var animator = GetComponent<Animator>();
        if (animator)
        {
            animator.Play("Collect");
        }
        // Counted even when there is no Animator.
        SessionAssistant.main.IncrementCollectionCount(CollectionType.WaterDrop);
    }

    public override bool CanBeCrushedByNearSlot(bool isArrowShot) { return false; }
    public override bool CanBeCrushedByCaptureBombBlast() { return false; }
    public override bool CanItContainChip() { return true; }
    public override bool ShouldContinueChipDestroy() { return true; }
    public override bool ShouldBlockSwap() { return false; }
    public override int GetLevels() { return 1; }
    public override int GetPriority() { return 0; }
    /// <summary>
    /// Lets every qualifying match in the same turn collect its own drop.
    /// </summary>
    public override bool CanBeCrushedMoreThanOnceSameTurn() { return true; }
    public override bool CanBeCrushedByEnchant() { return false; }
    public override int GetCharmStarTargetPriority() { return -1; }
    public override bool CanBeTargetOfBoost(Boost.Type boost) { return false; }
}
