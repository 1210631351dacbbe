/*
 * Runs a board block that can hold a bee. When a bed with a bee is crushed, it turns up to three
 * random eligible chips into Yellow simple chips by shooting honey at them. If another bed is
 * free, the bee flies to that bed and becomes its bee. Every live bed sits in the shared static
 * list, which is used to pick that destination; isTargeted reserves the chosen bed while the bee
 * is in flight. Chip destruction is paused for the whole sequence and resumed at its end. The
 * slot's gravity is off for as long as the bed exists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FlowerBed : IBlock
{
    /// <summary>
    /// Registry of live beds, filled in Initialize and emptied in OnDestroy; BlockCrushRoutine
    /// shuffles it in place, so its order is not stable.
    /// </summary>
    public static List<FlowerBed> all = new List<FlowerBed>();
    private static readonly float BeeRotationTime = .2f;
    /// <summary>
    /// Seconds of flight per slot_offset of distance, so a bee crossing three slots flies for 0.3
    /// s.
    /// </summary>
    private static readonly float BeeFlySpeed = .1f;
    /// <summary>
    /// Resting tilt of a seated bee; the landing rotation returns the bee to this angle.
    /// </summary>
    private static readonly Vector3 BeeDefaultAngle = new Vector3(0, 0, -45f);

    /// <summary>
    /// Only a bed with a bee reacts to a crush, and only such a bed can be a boost target.
    /// </summary>
    public bool isHaveBee;
    /// <summary>
    /// Set while a bee is on its way here, so another bed crushing at the same time cannot pick
    /// this one; it is cleared on landing.
    /// </summary>
    public bool isTargeted;

    public GameObject prefabBee;
    public GameObject prefabHoneyShootAnim;
    private GameObject bee;
    private SlotGravity gravity;

    void OnDestroy()
    {
        // Gives back the slot gravity that Initialize switched off.
        gravity.enabled = true;
        all.Remove(this);
    }

    public override void Initialize()
    {
        all.Add(this);
        gravity = slot.GetComponent<SlotGravity>();
        // Gravity stays off while the bed occupies the slot.
        gravity.enabled = false;

        if (isHaveBee)
        {
            bee = Instantiate(prefabBee);
            bee.transform.SetParent(gameObject.transform, false);
            bee.transform.localEulerAngles = BeeDefaultAngle;
        }
    }

    protected override IEnumerator BlockCrushRoutine(List<Chip> chips, bool force)
    {
        if (!isHaveBee)
        {
            DidntCrushThisTurn();
            yield break;
        }

        // Waits while the priority claimed for these chips is higher than this block's 2; for
        // example, a Goo explosion claims 4, and the bee waits until that claim is cleared.
        while (SessionAssistant.main.GetBlockAnimationPriority(chips) > this.GetPriority())
        {
            yield return null;
        }

        if (chips != null)
        {
            // Only the head chip of the group decides whether the bee reacts; a goo-covered or
            // non-collectable head cancels the crush.
            var chip = chips[0];
            var collectableChip = chip.collectableChip;
            if (!collectableChip || collectableChip.isGooEffected)
            {
                DidntCrushThisTurn();
                yield break;
            }
        }

        // Yields one extra frame before choosing a destination and targets.
        yield return null;

        // Shuffling makes the first bed found by the loop below a random one.
        all.RandomizeInPlace(SessionAssistant.rnd);
        FlowerBed targetFlowerBed = null;

        foreach (var nextFlowerBed in all)
        {
            if (!nextFlowerBed.isHaveBee && !nextFlowerBed.isTargeted && nextFlowerBed != this)
            {
                targetFlowerBed = nextFlowerBed;
                break;
            }
        }

        var startFlowerBedAnimator = this.GetComponent<Animator>();

        // Eligible chips are simple non-Yellow chips or BuriedCrystal chips that are not part of
        // the crushing group, are not busy or being destroyed, and will not be cleared by an
        // enchant this turn.
        var eligibleSlots = Slot.GetFiltered(s =>
                s.chip != null
                && (s.chip.IsSimple() && !s.chip.Compare(Chip.Yellow) || s.chip.chipType == "BuriedCrystal")
                && (chips == null || !chips.Contains(s.chip))
                && !s.chip.busy && !s.chip.Destroying
                && !s.chip.logic.WillBeClearedByEnchantThisTurn)
            .ToArray();

        System.Random rnd = SessionAssistant.rnd;
        // Takes at most three in random order, or fewer if fewer qualify. Marking them busy at
        // once stops other effects from taking them before the honey lands.
        var chosenSlots =
            eligibleSlots.OrderBy(x => rnd.Next()).Take(3).ToList();
        chosenSlots.ForEach(s => s.chip.busy = true);

        // Paired with ResumeChipDestroy at the end, which both branches reach.
        SessionAssistant.main.PauseChipDestroy();

        // Intended length of the whole honey sequence in seconds; both branches below wait to fill
        // it.
        var totalHoneyShootDuration = 1f;

        if (targetFlowerBed)
        {
            // The bee is parented to the target and dropped from this bed before it flies, so this
            // bed cannot send it again mid-flight.
            var outgoingBee = bee;
            outgoingBee.transform.SetParent(targetFlowerBed.transform);
            targetFlowerBed.isTargeted = true;

            bee = null;
            isHaveBee = false;

            var targetFlowerBedAnimator = targetFlowerBed.gameObject.GetComponent<Animator>();
            var beeAnimator = outgoingBee.GetComponent<Animator>();

            var startPos = outgoingBee.transform.position;
            var targetPos = targetFlowerBed.transform.position;

            var flyDuration = (Vector3.Distance(targetPos, startPos) / ProjectParameters.main.slot_offset) *
                              BeeFlySpeed;

            // Fly bee to target
            {
                beeAnimator.Play("Take off");

                // Heading measured with x negated and rotated about -forward. A target straight
                // above gives atan2(dy, 0) = 90, and 90 - 90 = 0, so the bee needs no turn.
                var targetAngle = Mathf.Atan2(targetPos.y - startPos.y, -(targetPos.x - startPos.x)) * Mathf.Rad2Deg - 90;
                var startQuaternion = outgoingBee.transform.rotation;
                var targetQuaternion = Quaternion.AngleAxis(targetAngle, -Vector3.forward);

                float t = 0;
                while (t < BeeRotationTime)
                {
                    t += Time.deltaTime;
                    // Unity's Slerp clamps t, so an overshooting last frame still lands exactly on
                    // the target rotation.
                    outgoingBee.transform.rotation = Quaternion.Slerp(startQuaternion, targetQuaternion, t / BeeRotationTime);
                    yield return null;
                }

                if (chosenSlots.Count > 0)
                {
                    // Honey launches after the turn and flies at the same time as the bee; these
                    // coroutines are not awaited here.
                    chosenSlots.ForEach(s => StartCoroutine(ShootHoney(s)));
                    startFlowerBedAnimator.Play("HoneyShoot");
                    AudioAssistant.Shot("BeeHoneyShoot");
                }

                beeAnimator.Play("Flying");

                t = 0;
                while (t < flyDuration)
                {
                    t += Time.deltaTime;
                    outgoingBee.transform.position = Vector3.Lerp(startPos, targetPos, t / flyDuration);
                    yield return null;
                }

                beeAnimator.Play("Landing");
                AudioAssistant.Shot("BeeLand");

                // Change angle
                startQuaternion = outgoingBee.transform.rotation;
                targetQuaternion = Quaternion.Euler(BeeDefaultAngle);
                t = 0;
                while (t < BeeRotationTime)
                {
                    t += Time.deltaTime;
                    outgoingBee.transform.rotation = Quaternion.Slerp(startQuaternion, targetQuaternion, t / BeeRotationTime);
                    yield return null;
                }

                targetFlowerBedAnimator.Play("Landing");
                // Hand-off: the target now owns the bee and can send it on when it is crushed in
                // turn.
                targetFlowerBed.bee = outgoingBee;
                targetFlowerBed.isHaveBee = true;
                targetFlowerBed.isTargeted = false;
            }

            // Pads the sequence toward the one-second total. For example, a 0.3 s flight plus 0.2
            // s leaves a 0.5 s wait; a long flight leaves no wait at all.
            var waitTime = totalHoneyShootDuration - (flyDuration + BeeRotationTime);
            if (waitTime > 0)
            {
                yield return new WaitForSeconds(waitTime);
            }
        }
        else
        {
            // With no free bed, the bee stays put. It still shoots if there are targets; with no
            // targets there is no wait.
            if (chosenSlots.Count > 0)
            {
                chosenSlots.ForEach(s => StartCoroutine(ShootHoney(s)));
                startFlowerBedAnimator.Play("HoneyShoot");
                AudioAssistant.Shot("BeeHoneyShoot");
                yield return new WaitForSeconds(totalHoneyShootDuration);
            }
        }
        
        
        
        SessionAssistant.main.ResumeChipDestroy();
        SessionAssistant.main.GetMovementID();
    }

    /// <summary>
    /// Flies a honey effect from the bed to the slot over 0.5 s, then shrinks the chip. After 0.3 s
    /// it hides the chip and spawns a Yellow simple chip at the same coord, so each target turns
    /// into a Yellow chip in place.
    /// </summary>
    private IEnumerator ShootHoney(Slot targetSlot)
    {
        var honeyShootAnim = Instantiate(prefabHoneyShootAnim, gameObject.transform, false);
        var startPos = honeyShootAnim.transform.position;
        var targetPos = targetSlot.transform.position;
        targetSlot.chip.busy = true;

        const float flyDuration = .5f;
        float t = 0;
        while (t < flyDuration)
        {
            t += Time.deltaTime;
            honeyShootAnim.transform.position = Vector3.Lerp(startPos, targetPos, t / flyDuration);
            yield return null;
        }

        AudioAssistant.Shot("BeeHoneyLand");
        
        targetSlot.chip.CheckBadgeToCollect();
        targetSlot.chip.Minimize();
        yield return new WaitForSeconds(.3f);

        var sc = targetSlot.chip.simpleChip;
        // A bubbled chip leaves the board here, so the field bubble count drops with it.
        if (sc && sc.hasBubble) SessionAssistant.main.fieldBubbleCount--;
        targetSlot.chip.HideChip(false);

        FieldAssistant.main.GetNewSimpleChip(targetSlot.coord, targetSlot.transform.position, Chip.GetChipId(Chip.Yellow));
        Destroy(honeyShootAnim);
    }

    /// <summary>
    /// Neighbouring matches crush the bed, but arrow shots do not.
    /// </summary>
    public override bool CanBeCrushedByNearSlot(bool isArrowShot)
    {
        return !isArrowShot;
    }

    public override bool CanBeCrushedByCaptureBombBlast()
    {
        return false;
    }

    public override bool CanItContainChip()
    {
        return false;
    }

    public override bool ShouldContinueChipDestroy()
    {
        return false;
    }

    public override bool ShouldBlockSwap()
    {
        return true;
    }

    public override int GetLevels()
    {
        return 1;
    }

    public override int GetPriority()
    {
        return 2;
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
                // Boosts can target the bed only while it holds a bee.
                return isHaveBee;
            default:
                return false;
        }
    }
}
