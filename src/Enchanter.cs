using System.Collections;
using Berry.Utils;
using UnityEngine;

/// <summary>
/// The enchantment a special match (or a potion) leaves on its cell: once the cell holds a settled
/// piece again, that piece is enchanted, and the enchanter removes itself.
/// </summary>
public class Enchanter : MonoBehaviour
{
    const float maxWait = 10f;

    public int2 coord;
    public Solution sourceSolution;

    public void SelfDestroy()
    {
        transform.SetParent(null, true);
        StartCoroutine(SelfDestroyRoutine());
    }

    IEnumerator SelfDestroyRoutine()
    {
        for (float t = 0f; t < maxWait; t += Time.deltaTime)
        {
            var slot = Slot.GetSlot(coord);
            var chip = slot ? slot.chip : null;
            if (SessionAssistant.busyCount == 0 && chip && !chip.busy && !chip.Destroying && (sourceSolution == null || !sourceSolution.chips.Contains(chip)))
            {
                Enchant(coord);
                break;
            }
            yield return null;
        }
        Destroy(gameObject);
    }

    /// <summary>
    /// Enchants the collectable piece at coord (not one coated in goo).
    /// </summary>
    public static void Enchant(int2 coord, bool playEffect = true)
    {
        var slot = Slot.GetSlot(coord);
        var chip = slot ? slot.chip : null;
        var cc = chip ? chip.collectableChip : null;
        if (!cc || cc.isGooEffected)
        {
            return;
        }
        chip.logic.IsTargetOfEnchantThisTurn = true;
        cc.Enchant(playEffect, false);
    }
}
