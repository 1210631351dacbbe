/*
 * Implements a CRB chip that clears its whole row or column. Awake picks a random Direction, which
 * also selects the boost visual. DestroyingRoutine gathers the slots in that line and starts one
 * CrushSlot per slot; each counts itself in crushCount. Destruction waits for every crush, then
 * for the activate clip to pass 70%, then for the session to go idle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CRBLineClear : CRBChip
{
    private const float CrushDelay = 0.5f;
    private const float DelayPerSlot = 0.1f;

    public GameObject BoostVisualHorizontal;
    public GameObject BoostVisualVertical;
    [HideInInspector]
    public Direction Dir;
    private Animator _animator;
    private int crushCount;

    protected override void Awake()
    {
        base.Awake();
        // Random.Range with int bounds returns 0 or 1, that is, Horizontal or Vertical.
        SetDirection((Direction)Random.Range(0, 2));
    }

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

        _animator.Play("CRBLineClear_Activate");
        MonoService<AudioAssistant>.Instance.ShotDelay("LineClearActivate", 0.2f);

        yield return null;

        List<Slot> eligibleSlots = new List<Slot>();

        // Vertical keeps slots sharing this chip's x (its column); Horizontal keeps those sharing
        // y. The chip's own slot is included.
        if (Dir.Equals(Direction.Vertical))
        {
            eligibleSlots = Slot.GetFiltered(s =>
            {
                return s.coord.x == chip.slot.coord.x;
            });
        }
        else if (Dir.Equals(Direction.Horizontal))
        {
            eligibleSlots = Slot.GetFiltered(s =>
            {
                return s.coord.y == chip.slot.coord.y;
            });
        }

        foreach (Slot target in eligibleSlots)
        {
            StartCoroutine(CrushSlot(target));
        }

        while (crushCount > 0)
        {
            yield return null;
        }

        while (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.7f)
        {
            yield return null;
        }

        chip.ParentRemove();
        chip.busy = false;

        while (SessionAssistant.busyCount > 0)
        {
            yield return null;
        }

        allActive.Remove(this);
        Destroy(gameObject);
    }

    private IEnumerator CrushSlot(Slot slot)
    {
        crushCount++;

        int horizontalDiff = Mathf.Abs(slot.coord.x - chip.slot.coord.x);
        int verticalDiff = Mathf.Abs(slot.coord.y - chip.slot.coord.y);
        // Delay grows with distance: 0.5 s plus 0.1 s per slot, so a slot 3 away is hit at 0.8 s
        // and the chip's own slot at 0.5 s.
        int diff = Mathf.Max(verticalDiff, horizontalDiff);
        yield return new WaitForSeconds(CrushDelay + (diff * DelayPerSlot));

        // Slots that refuse CRBLineClear targeting are skipped but still counted down.
        if (IBoosterLogic.CanBeTarget(slot, Boost.Type.CRBLineClear))
        {
            IGBArrowLogic.ArrowCrush(slot, true);
        }

        crushCount--;
    }

    public void SetDirection(Direction dir)
    {
        Dir = dir;
        BoostVisual = Dir.Equals(Direction.Horizontal) ? BoostVisualHorizontal : BoostVisualVertical;
    }

    public enum Direction
    {
        Horizontal = 0,
        Vertical = 1
    }
}
