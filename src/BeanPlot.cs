/*
 * Bottom-layer block that turns a matched bean on its slot into one collected bean sprout.
 * Initialize adds each instance to the static all list and OnDestroy takes it out again, so the
 * list tracks the plots that have been initialized and not yet destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A bean plot under a slot: matching a bean on it grows (and collects) a bean sprout. Bushes
/// spread over the plots.
/// </summary>
public class BeanPlot : IBlock
{
    public static List<BeanPlot> all = new List<BeanPlot>();

    public override void Initialize()
    {
        all.Add(this);
    }

    void OnDestroy()
    {
        all.Remove(this);
    }

    protected override IEnumerator BlockCrushRoutine(List<Chip> chips, bool force)
    {
        var chip = slot.chip;
        var cc = chip ? chip.collectableChip : null;
        // The crush counts only when the slot's own chip is among the crushed chips and is a Bean
        // collectable that goo does not cover. Anything else stops the routine after reporting no
        // crush this turn, including a null list, an empty slot or a chip without a collectable
        // part.
        if (chips == null || !cc || !chips.Contains(chip) || cc.isGooEffected || cc.type != CollectionType.Bean)
        {
            DidntCrushThisTurn();
            yield break;
        }
        var animator = GetComponent<Animator>();
        if (animator)
        {
            animator.Play("Grow");
        }
        // The sprout count rises even when there is no Animator to play Grow.
        SessionAssistant.main.IncrementCollectionCount(CollectionType.BeanSprout);
    }

    public override bool CanBeCrushedByNearSlot(bool isArrowShot) { return false; }
    public override bool CanBeCrushedByCaptureBombBlast() { return false; }
    public override bool CanItContainChip() { return true; }
    public override bool ShouldContinueChipDestroy() { return true; }
    public override bool ShouldBlockSwap() { return false; }
    public override int GetLevels() { return 1; }
    public override int GetPriority() { return 0; }
    /// <summary>
    /// Returning true lets this plot be crushed again within the same turn.
    /// </summary>
    public override bool CanBeCrushedMoreThanOnceSameTurn() { return true; }
    public override bool CanBeCrushedByEnchant() { return false; }
    public override int GetCharmStarTargetPriority() { return -1; }
    public override bool CanBeTargetOfBoost(Boost.Type boost) { return false; }
}
