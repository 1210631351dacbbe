/*
 * Abstract per-chip behavior. Subclasses answer the board's rule queries about matching, gravity,
 * swapping and targeting, and supply their own destruction routine. Destroying lets that routine
 * run at most once while the per-turn crush flag is set. Update clears the flag once the session
 * is idle.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Berry.Utils;

public abstract class IChipLogic : MonoBehaviour
{
    public abstract Chip chip {
        get;
    }

    public bool IsTargetOfEnchantThisTurn;

    public bool WillBeClearedByEnchantThisTurn;

    public bool IsCrushedThisTurn;

    public abstract string GetChipType();

    public abstract int GetPotencial();

    public abstract bool IsMatchable();

    public abstract bool IsDestroyableByEnchant();

    public abstract bool IsDestroyableByNearMatch(bool isArrowShot);

    public abstract bool IsGravityEnabled();

    public abstract bool IsSwappable();

    // 「ボムの効果範囲に入ったけれど、ボムの効果頻度に引っかかることで爆発しなかったチップ」を
    // 判れるように作った。
    public abstract List<Chip> GetDangeredChips(List<Chip> stack);

    public abstract bool CanBeTargetOfBomb();

    public abstract int GetCharmStarTargetPriority();

    public abstract int GetCRBTargetPriority();

    public abstract bool CanBeTargetOfBoost(Boost.Type boost);

    public virtual List<Slot> GetSwappableSlots()
    {
        // A chip that cannot swap offers no slots. Otherwise it offers the existing neighbors on
        // the straight sides that hold a chip which can also swap.
        if (!chip.logic.IsSwappable())
            return new List<Slot>();

        return Utils.straightSides.Select(
            side => Slot.GetSlot(chip.slot.coord, side))
        .Where(
                s => s != null &&
                s.chip &&
                s.chip.logic.IsSwappable()
              ).ToList();
    }

    public IEnumerator Destroying(bool forced, bool isCaptureBombTarget)
    {
        // A repeat call in the same turn clears chip.Destroying and ends without running the
        // routine again.
        if(!CrushCheck())
        {
            this.chip.Destroying = false;
            yield break;
        }

        yield return StartCoroutine(DestroyingRoutine(forced, isCaptureBombTarget));
    }

    protected abstract IEnumerator DestroyingRoutine(bool forced, bool isCaptureBombTarget);

    private bool CrushCheck()
    {
        if(this.IsCrushedThisTurn)
        {
            return false;
        }

        this.IsCrushedThisTurn = true;

        return true;
    }

    void Update()
    {
        // The flags reset only when busyCount is zero. WillBeClearedByEnchantThisTurn is not reset
        // here.
        if(this.IsCrushedThisTurn &&SessionAssistant.busyCount == 0)
        {
            this.IsTargetOfEnchantThisTurn = false;
            this.IsCrushedThisTurn = false;
        }
    }
}
