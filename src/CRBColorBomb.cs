/*
 * Implements a colour-bomb CRB chip that, once swapped with a simple chip, clears every chip
 * sharing that chip's id. Activate records the partner's id. DestroyingRoutine finds the matching
 * slots and starts one ShootRainbowStreak per target; each streak counts itself in streakCount, so
 * the routine can wait for all of them. ShowTileEffect runs beside each streak and borrows the
 * target's piece visual for the hit animation before the target is crushed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CRBColorBomb : CRBChip
{
    public GameObject StreakEffect;
    public GameObject DestroyEffect;

    private Animator _animator;
    private int streakCount;
    private int _swappedWithID;

    public override IEnumerator SpawnRoutine()
    {
        yield return base.SpawnRoutine();
        _animator = _boostVisual.GetComponent<Animator>();
    }

    public override void Activate(bool touched, Chip swappedWith)
    {
        // Activation is ignored unless the partner is a SimpleChip; the partner's id is what
        // DestroyingRoutine later hunts for.
        if (!swappedWith || !swappedWith.chipType.Equals("SimpleChip"))
        {
            return;
        }

        base.Activate(touched, swappedWith);
        _swappedWithID = swappedWith.id;
    }

    public override bool IsSwappableWith(Chip other)
    {
        switch (other.chipType)
        {
            case "Barrel":
            case "BuriedCrystal":
                return false;
            case "SimpleChip":
                return other.logic.IsSwappable();
            default:
                return false;
        }
    }

    protected override IEnumerator DestroyingRoutine(bool forced, bool isCaptureBombTarget)
    {
        chip.busy = true;

        yield return new WaitForSeconds(0.1f);

        _animator.Play("Explode");
        AudioAssistant.Shot("BombExplode", 0.9f, 3);

        yield return new WaitForSeconds(0.05f);

        List<Slot> eligibleSlots = Slot.GetFiltered(s =>
        {
            // Busy chips are skipped. The bomb then takes the matched id, or 2 when nothing
            // matches.
            return s.chip && !s.chip.busy && s.chip.id == _swappedWithID;
        });

        chip.id = eligibleSlots.Count > 0 ? _swappedWithID : 2;

        // StartCoroutine runs each streak up to its first yield, so streakCount is already raised
        // for every target before the wait loop checks it.
        foreach (Slot target in eligibleSlots)
        {
            StartCoroutine(ShootRainbowStreak(target));
        }

        MonoService<AudioAssistant>.Instance.ShotDelay("CharmBombStreakHit", 0.6f, 1f, 2);

        while (streakCount > 0)
        {
            yield return null;
        }

        yield return new WaitForSeconds(0.2f);

        chip.ParentRemove();
        chip.busy = false;

        // Removal waits until no session activity is busy, after the chip has left its slot.
        while (SessionAssistant.busyCount > 0)
        {
            yield return null;
        }

        allActive.Remove(this);
        Destroy(gameObject);
    }

    private IEnumerator ShootRainbowStreak(Slot s)
    {
        streakCount++;

        GameObject streak = Instantiate(StreakEffect, transform, false);
        streak.transform.position = transform.position;

        var startPos = streak.transform.position;
        var targetPos = s.transform.position;
        var tileEffectRoutine = StartCoroutine(ShowTileEffect(s));
        var streakTail = streak.transform.Find("ColorBomb_streak");
        var streakTailSprite = streakTail.Find("sprite").GetComponent<SpriteRenderer>();

        var t = 0f;
        var streakDuration = 0.6f;
        var streakFadeInOutDuration = 0.1f;
        var streakTailWidth = streakTailSprite.bounds.size.x;
        var startColor = streakTailSprite.color;
        startColor.a = 0f;
        streakTailSprite.color = startColor;
        var streakTailScale = streakTail.localScale;
        streakTailScale.x = 0f;
        streakTail.localScale = streakTailScale;

        var dist = Vector3.Distance(targetPos, startPos);
        // The tail grows to x-scale 0.8 in width × 0.6 ÷ distance seconds, capped at 100. For
        // example, width 1 and distance 3 give 0.2 s; zero distance gives infinity, which the cap
        // turns into 100.
        var streakScaleDuration = Mathf.Min((streakTailWidth * streakDuration) / dist, 100f);

        // Angle for a streak drawn along +x. A target to the right gives 360°; one straight above
        // gives 270° about -forward, which turns +x onto +y.
        var targetAngle = Mathf.Atan2(targetPos.y - startPos.y, -(targetPos.x - startPos.x)) * Mathf.Rad2Deg + 180f;
        streak.transform.rotation = Quaternion.AngleAxis(targetAngle, -Vector3.forward);

        while (t < streakDuration)
        {
            t += Time.deltaTime;
            streak.transform.position = Vector3.Lerp(startPos, targetPos, t / streakDuration);
            // Alpha rises over the first 0.1 s and falls during the last 0.1 s by (t − 0.5) ÷ 0.5,
            // reaching about 0.8 at t = 0.6, when the streak is destroyed.
            if (t < streakFadeInOutDuration)
            {
                startColor.a = Mathf.Lerp(0f, 1f, t / streakFadeInOutDuration);
                streakTailSprite.color = startColor;
            }
            else if (t > streakDuration - streakFadeInOutDuration)
            {
                startColor.a = Mathf.Lerp(1f, 0f, (t - (streakDuration - streakFadeInOutDuration)) / (streakDuration - streakFadeInOutDuration));
                streakTailSprite.color = startColor;
            }
            else
            {
                startColor.a = 1f;
                streakTailSprite.color = startColor;
            }

            streakTailScale.x = Mathf.Lerp(0f, 0.8f, t / streakScaleDuration);
            streakTail.transform.localScale = streakTailScale;
            yield return null;
        }

        Destroy(streak);

        if (s.chip.slot && s.chip.slot.blockTop)
        {
            s.chip.slot.blockTop.BlockCrush(null, true);
        }

        var sc = s.chip.simpleChip;
        var cc = s.chip.collectableChip;

        if (sc.hasBubble && cc && !cc.isGooEffected && !cc.isJarAffected)
        {
            StartCoroutine(sc.PopBubble(false));
        }

        // The tile effect, started at launch, ends 1.5 s in, so the target is crushed about 0.9 s
        // after the streak lands.
        yield return tileEffectRoutine;

        FieldAssistant.main.BlockCrush(s.coord, false, null, false, false, true);
        s.chip.DestroyChip(false, true, false);

        streakCount--;
    }

    /// <summary>
    /// Moves the target chip's piece child under the effect's mushroom node for 1.1 s, then back
    /// onto the chip.
    /// </summary>
    private IEnumerator ShowTileEffect(Slot target)
    {
        yield return new WaitForSeconds(0.4f);

        GameObject tileEffect = Instantiate(DestroyEffect);
        tileEffect.transform.SetParent(gameObject.transform, false);
        tileEffect.transform.position = target.transform.position;

        Transform tChipVisual = target.chip.transform.Find("piece");
        tChipVisual.SetParent(tileEffect.transform.Find("mushroom"));

        yield return new WaitForSeconds(1.1f);

        tChipVisual.SetParent(target.chip.transform);

        Destroy(tileEffect);
    }

    public override bool CanBeTargetOfBoost(Boost.Type boost)
    {
        switch (boost)
        {
            case Boost.Type.IGBArrow:
            case Boost.Type.IGBSuperVolley:
            case Boost.Type.PGBArrowVolley:
                // Only arrow-style boosts may target it, and only while its slot holds a top
                // block.
                return chip.slot.blockTop != null;
            default:
                return false;
        }
    }
}
