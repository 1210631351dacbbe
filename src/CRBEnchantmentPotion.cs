/*
 * Implements a CRB potion chip. When destroyed, it plays its explode clip, spawns an Enchanter
 * effect on its slot and broadcasts OnEnchantementPotionApplied with that effect's chip. It then
 * waits for SessionAssistant.busyCount to reach zero before removing itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CRBEnchantmentPotion : CRBChip
{
    public GameObject Enchanter;
    private Animator _animator;

    public override bool IsSwappableWith(Chip other)
    {
        return other.logic.IsSwappable();
    }

    public override IEnumerator SpawnRoutine()
    {
        yield return base.SpawnRoutine();
        _animator = _boostVisual.GetComponent<Animator>();
    }

    protected override IEnumerator DestroyingRoutine(bool forced, bool isCaptureBombTarget)
    {
        chip.busy = true;

        MonoService<AudioAssistant>.Instance.ShotDelay("RainbowJarClose", 0f);
        _animator.Play("Explode");

        yield return null;
        yield return new WaitForSeconds(0.5f);

        PlayEnchanterEffect();

        yield return new WaitForSeconds(1f);

        chip.ParentRemove();
        chip.busy = false;

        while (SessionAssistant.busyCount > 0)
        {
            yield return null;
        }

        allActive.Remove(this);
        Destroy(gameObject);
    }

    /// <summary>
    /// Wraps the effect's own Chip as the sole chip and head of a new Solution. The Enchanter
    /// receives this as sourceSolution, together with this slot's coordinate, before SelfDestroy is
    /// called.
    /// </summary>
    private void PlayEnchanterEffect()
    {
        GameObject effectObject = GameObject.Instantiate(Enchanter);
        effectObject.transform.SetParent(gameObject.transform, false);

        Chip cp = effectObject.GetComponent<Chip>();
        cp.slot = chip.slot;
        cp.transform.position = gameObject.transform.position;

        Solution solution = new Solution();
        solution.chips.Add(cp);
        solution.head = cp;

        Enchanter e = effectObject.GetComponent<Enchanter>();
        e.coord = chip.slot.coord;
        e.sourceSolution = solution;
        e.SelfDestroy();

        SharedCore.Messenger.Broadcast(SessionAssistantEvents.OnEnchantementPotionApplied, cp);
    }
}
