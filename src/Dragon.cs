using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A dragon sleeping on its treasure in a slot. A match next to it scares it away for a few turns;
/// while it is away its slot takes pieces, and a match there collects a dragon coin. Then it comes
/// back (CheckState, once a turn).
/// </summary>
public class Dragon : IBlock
{
    public static List<Dragon> all = new List<Dragon>();

    public int turnsAway = 2;

    bool away;
    int turnsLeft;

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
        var animator = GetComponent<Animator>();
        if (!away)
        {
            if (chips != null && chips.Contains(slot.chip))
            {
                DidntCrushThisTurn();
                yield break;
            }
            away = true;
            turnsLeft = turnsAway;
            if (animator)
            {
                animator.Play("Dragon_TakeOff");
            }
            SessionAssistant.ReshadingRequested = true;
            yield break;
        }
        if (chips == null || !slot.chip || !chips.Contains(slot.chip))
        {
            DidntCrushThisTurn();
            yield break;
        }
        SessionAssistant.main.IncrementCollectionCount(CollectionType.DragonCoin);
    }

    /// <summary>
    /// Counts down the dragon's time away; returns how long its landing plays, or 0.
    /// </summary>
    public float CheckState()
    {
        if (!away || --turnsLeft > 0 || slot.chip)
        {
            return 0f;
        }
        away = false;
        SessionAssistant.ReshadingRequested = true;
        var animator = GetComponent<Animator>();
        if (animator)
        {
            animator.Play("Dragon_Landing");
        }
        return 1f;
    }

    public override bool CanBeCrushedByNearSlot(bool isArrowShot) { return !away; }
    public override bool CanBeCrushedByCaptureBombBlast() { return false; }
    public override bool CanItContainChip() { return away; }
    public override bool ShouldContinueChipDestroy() { return true; }
    public override bool ShouldBlockSwap() { return !away; }
    public override int GetLevels() { return 1; }
    public override int GetPriority() { return 1; }
    public override bool CanBeCrushedMoreThanOnceSameTurn() { return false; }
    public override bool CanBeCrushedByEnchant() { return false; }
    public override int GetCharmStarTargetPriority() { return -1; }
    public override bool CanBeTargetOfBoost(Boost.Type boost) { return false; }
}
