/*
 * A board block with two states that takes two separate crushes to clear. The first crush only
 * switches it to the target state. The second counts it, empties its slot, requests reshading and
 * destroys it. Its Animator, when there is one, shows the current state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A block that is collected when crushed in its target state; crushed in the other state, it
/// turns to the target state.
/// </summary>
public class SEGF : IBlock
{
    public bool isTarget;

    public override void Initialize()
    {
        Show();
    }

    protected override IEnumerator BlockCrushRoutine(List<Chip> chips, bool force)
    {
        if (!isTarget)
        {
            isTarget = true;
            Show();
            yield break;
        }
        SessionAssistant.main.IncrementCollectionCount(CollectionType.SEGF);
        // The slot is emptied before the object is destroyed, so the slot no longer refers to this
        // block.
        slot.block = null;
        SessionAssistant.ReshadingRequested = true;
        Destroy(gameObject);
    }

    void Show()
    {
        var animator = GetComponent<Animator>();
        if (animator)
        {
            animator.Play(isTarget ? "Target" : "Idle");
        }
    }

    public override bool CanBeCrushedByNearSlot(bool isArrowShot) { return true; }
    public override bool CanBeCrushedByCaptureBombBlast() { return true; }
    public override bool CanItContainChip() { return false; }
    public override bool ShouldContinueChipDestroy() { return false; }
    public override bool ShouldBlockSwap() { return true; }
    public override int GetLevels() { return 1; }
    public override int GetPriority() { return 1; }
    public override bool CanBeCrushedMoreThanOnceSameTurn() { return false; }
    public override bool CanBeCrushedByEnchant() { return true; }
    /// <summary>
    /// Gives 0 in the target state and -1 otherwise, so its charm star priority changes with the
    /// first crush.
    /// </summary>
    public override int GetCharmStarTargetPriority() { return isTarget ? 0 : -1; }

    public override bool CanBeTargetOfBoost(Boost.Type boost)
    {
        return boost == Boost.Type.IGBArrow || boost == Boost.Type.IGBSuperVolley || boost == Boost.Type.PGBArrowVolley || boost == Boost.Type.CRBLineClear;
    }
}
