/*
 * Runs a goo block on top of a slot. When it is active and its chips are collectable or
 * BuriedCrystal chips, a crush splatters them: they are flagged isGooEffected, their piece sprites
 * are hidden under a goo-covered animation, and the block goes inactive. Reform reactivates it
 * once a later swap has happened, and returns how long its animation lasts. While it splatters, it
 * claims animation priority 4 on the chips for one second, which makes FlowerBed and Jar wait;
 * both of them later reject goo-covered head chips.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Goo : IBlock
{
    /// <summary>
    /// Registry of live goo blocks, added in Initialize and removed in OnDestroy.
    /// </summary>
    public static List<Goo> all = new List<Goo>();

    void OnDestroy()
    {
        all.Remove(this);
    }

    public override void Initialize()
    {
        all.Add(this);
        isActive = true;
    }

    public GameObject gooCoveredPieces;

    /// <summary>
    /// Swap counter value at the last explosion; Reform compares it with the current one.
    /// </summary>
    private int explosionSwapEvent = 0;
    private bool isActive;

    protected override IEnumerator BlockCrushRoutine(List<Chip> chips, bool force)
    {
        // An exploded goo ignores crushes until Reform.
        if (!isActive)
        {
            DidntCrushThisTurn();
            yield break;
        }

        if (chips == null)
        {
            // With no chips given, the chip held in this block's own slot is used, since this
            // block can contain a chip.
            chips = new List<Chip>
            {
                slot.chip
            };
        }

        var gooVulnerableChips = new List<Chip>();
        foreach (var chip in chips)
        {
            // Null entries are skipped; only collectable and BuriedCrystal chips can be covered.
            var collectableChip = chip ? chip.GetComponent<CollectableChip>() : null;
            if (collectableChip)
            {
                gooVulnerableChips.Add(chip);
            }
            else
            {
                var buriedCrystal = chip ? chip.GetComponent<BuriedCrystal>() : null;
                if (buriedCrystal) gooVulnerableChips.Add(chip);
            }
        }

        // Nothing to cover means no explosion, and the goo stays active.
        if (gooVulnerableChips.Count == 0)
        {
            DidntCrushThisTurn();
            yield break;
        }

        var animator = GetComponent<Animator>();
        animator.Play("Explode");
        AudioAssistant.Shot("GooSplat");

        SessionAssistant.main.PauseChipDestroyFor(1f);
        // Priority 4 holds lower-priority blocks, such as FlowerBed (2) and Jar (1), in their wait
        // loops until it is cleared after the one-second wait.
        SessionAssistant.main.SetBlockAnimationPriority(chips, GetPriority());

        foreach (var iChip in gooVulnerableChips)
        {
            iChip.isGooEffected = true;

            // Every child of the chip's "piece" holder is hidden, and the goo overlay is added
            // under the same holder, playing the animation named by the chip.
            var iPieceHolder = iChip.gameObject.transform.Find("piece");
            foreach (Transform child in iPieceHolder)
            {
                child.gameObject.SetActive(false);
            }

            var iGooCoveredPieceAnim = Instantiate(gooCoveredPieces);
            iGooCoveredPieceAnim.transform.SetParent(iPieceHolder, false);
            var iGooCoveredPieceAnimator = iGooCoveredPieceAnim.GetComponent<Animator>();
            iGooCoveredPieceAnimator.Play(iChip.gooCoveredAnimName);
        }

        // Reform needs a strictly greater swap count. If the goo explodes during swap 5, it can
        // first reform when swapEvent reaches 6.
        explosionSwapEvent = SessionAssistant.main.swapEvent;
        isActive = false;

        yield return new WaitForSeconds(1f);

        SessionAssistant.main.ClearBlockAnimationPriority(chips);
    }

    /// <summary>
    /// Returns 0.75, the seconds of reform animation, when it reactivates the goo, and 0 when it
    /// does nothing.
    /// </summary>
    public float Reform()
    {
        if (!isActive && SessionAssistant.main.swapEvent > explosionSwapEvent)
        {
            var animator = GetComponent<Animator>();
            animator.Play("Reform");
            AudioAssistant.Shot("GooReform");

            isActive = true;
            explosionSwapEvent = 0;
            return 0.75f;
        }

        return 0f;
    }


    /// <summary>
    /// Goo is only splattered through its own slot's chips. It holds a chip, lets chip destruction
    /// continue, never blocks swaps and can always be targeted by these boosts.
    /// </summary>
    public override bool CanBeCrushedByNearSlot(bool isArrowShot)
    {
        return false;
    }

    public override bool CanBeCrushedByCaptureBombBlast()
    {
        return false;
    }

    public override bool CanItContainChip()
    {
        return true;
    }

    public override bool ShouldContinueChipDestroy()
    {
        return true;
    }

    public override bool ShouldBlockSwap()
    {
        return false;
    }

    public override int GetLevels()
    {
        return 1;
    }

    public override int GetPriority()
    {
        return 4;
    }

    public override bool CanBeCrushedMoreThanOnceSameTurn()
    {
        return false;
    }

    public override bool CanBeCrushedByEnchant()
    {
        return false;
    }

    public override int GetCharmStarTargetPriority()
    {
        return -1;
    }

    public override bool CanBeTargetOfBoost(Boost.Type boost)
    {
        switch (boost)
        {
            case Boost.Type.IGBArrow:
            case Boost.Type.IGBSuperVolley:
            case Boost.Type.PGBArrowVolley:
            case Boost.Type.CRBLineClear:
                return true;
            default:
                return false;
        }
    }
}
