/*
 * Adds one rule to CRBChip: it swaps with any chip whose logic allows swapping.
 */
using UnityEngine;

public class CRBDummy : CRBChip
{
    public override bool IsSwappableWith(Chip other)
    {
        return other.logic.IsSwappable();
    }
}
