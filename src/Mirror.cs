/*
 * Mirror is a block that occupies slot.block, holds no chip, and accepts crushes only from chips
 * of one chosen colour. All live mirrors sit in a static list sorted by activationOrder. Either
 * ActivateNextMirrors or a shattering mirror activates the group with the lowest order. Each
 * activation picks a colour and waits for busyCount to reach zero before the mirror becomes
 * crushable. Each matching hit at a non-zero Level switches the mirror to a new random colour and
 * counts Level down. At Level 0 the mirror shatters: it sends energy bolts that activate the next
 * group, increments the Mirror collection count, frees its slot and destroys itself. Each bolt is
 * built from three parallel coroutines for scale, opacity and position.
 */
using Berry.Utils; // int2
using SharedCore;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

public class Mirror : IBlock
{
    public static Mirror[] nextMirrors;
    /// <summary>
    /// Live mirrors, added in Initialize and removed on shatter or in OnDestroy, kept sorted
    /// ascending so all[0] has the lowest activationOrder.
    /// </summary>
    private static List<Mirror> all = new List<Mirror>();

    /// <summary>
    /// Mirrors with equal activationOrder form one group that activates together; lower values come
    /// first.
    /// </summary>
    public int activationOrder = 1;
    private SlotGravity gravity;
    /// <summary>
    /// Both the index into chipSprites and the id a crushing chip must have; 0 counts as unset when
    /// Activate runs.
    /// </summary>
    public int targetChipId;
    public bool isMirrorActive;
    public SpriteRenderer chipTypeRenderer;
    public SpriteRenderer nextchipTypeRenderer;
    public TextMeshPro countLabel;
    public TextMeshPro nextCountLabel;
    public List<Sprite> chipSprites;
    public GameObject energyBolt;

    public Mirror()
    {
    }

    private void OnDestroy()
    {
        // Also covers mirrors destroyed without shattering; if the shatter path already removed
        // this mirror, Remove finds nothing and the list is unchanged.
        all.Remove(this);
    }

    #region overriding virtual method
    public override void Initialize()
    {
        gravity = slot.GetComponent<SlotGravity>();
        gravity.enabled = false;

        // The label shows Level + 1, the number of matching hits left: Level 0 reads 1 and
        // shatters on the next hit.
        countLabel.text = (Level + 1).ToString();

        all.Add(this);
        // Re-sorting after each add keeps all[0] at the lowest activationOrder, which
        // GetNextMirrors relies on.
        all.Sort((x, y) => x.activationOrder.CompareTo(y.activationOrder));
    }

    public void Activate()
    {
        // An unset id of 0 is replaced by a seeded random colour id; a preset id is shifted down
        // by one, so 3 becomes 2 for both the sprite and the match check.
        if (targetChipId == 0)
        {
            targetChipId = FieldAssistant.main.field.colorIds.GetRandomSeeded();
        }
        else
        {
            --targetChipId;
        }

        chipTypeRenderer.sprite = chipSprites[targetChipId];
        var animator = GetComponent<Animator>();
        animator.SetTrigger("Activate");

        StartCoroutine(AfterActivate());
    }

    public IEnumerator AfterActivate()
    {
        // The mirror becomes crushable only once busyCount reaches 0, so it ignores hits while the
        // shattering mirror that activated it still holds busyCount.
        while (SessionAssistant.busyCount > 0)
        {
            yield return null;
        }
        isMirrorActive = true;
    }

    protected override IEnumerator BlockCrushRoutine(List<Chip> chips, bool force)
    {
        // The mirror declines the crush if it is inactive, if the chips are goo-affected, or (just
        // below) if the first chip's id differs from targetChipId; a null or empty list skips the
        // colour check.
        if (!isMirrorActive) 
        {
            DidntCrushThisTurn();
            yield break;
        }
        if (FieldAssistant.main.isChipsGooEffected(chips))
        {
            DidntCrushThisTurn();
            yield break;
        }
        
        if (chips != null && chips.Count > 0)
        {
            // If the chip color doesn't match the required color, we return without getting crushed
            var chip = chips[0];
            if (chip.id != targetChipId)
            {
                DidntCrushThisTurn();
                yield break;
            }
        }

        SessionAssistant.main.PauseChipDestroyFor(1.5f);

        var animator = GetComponent<Animator>();
        if (Level == 0)
        {
            // The damaged event, with this block and an amount of 1, is broadcast only on the
            // shattering hit.
            Messenger.Broadcast<IBlock, int>(IBlockDamagedEvent, this, 1);

            SessionAssistant.busyCount++;
            // The mirror is removed before GetNextMirrors runs. If another mirror of the lowest
            // order is still active, the lookup returns null and no bolt is sent, so normally only
            // a group's last mirror hands over to the next order.
            all.Remove(this);

            animator.SetTrigger("Explode");
            AudioAssistant.Shot("MirrorActivate");

            Mirror[] mirrors = GetNextMirrors();
            if (mirrors != null && mirrors.Length > 0)
            {
                foreach (var m in mirrors)
                {
                    StartCoroutine(ActivateMirror(m));
                }

                // The bolt appears after its own 0.8 s delay, in time with the beam sound, and
                // ActivateMirror activates the target at 1 s. Both branches take 1.0 s before the
                // shatter sound.
                yield return new WaitForSeconds(0.8f);
                AudioAssistant.Shot("MirrorBeam");
                yield return new WaitForSeconds(0.2f);
            }
            else
            {
                yield return new WaitForSeconds(1.0f);
            }

            AudioAssistant.Shot("MirrorShatter");
            yield return new WaitForSeconds(0.5f);

            SessionAssistant.main.IncrementCollectionCount(CollectionType.Mirror);
            if (LevelProfile.Main.IsTarget(CollectionType.Mirror)) FieldAssistant.main.ShowMatchCountAnim(slot, 1);
            // Clearing slot.block and re-enabling gravity lets chips fall into the freed slot;
            // busyCount drops next, and the object lingers 1 s more before Destroy.
            slot.block = null;
            SessionAssistant.ReshadingRequested = true;
            gravity.enabled = true;

            SessionAssistant.busyCount--;
            
            yield return new WaitForSeconds(1.0f);

            Destroy(gameObject);
        }
        else
        {
            // For a non-zero Level, the new colour is drawn now and shown on the next* label and
            // renderer during Switch. The main label and sprite update only after the 1.5 s wait.
            nextCountLabel.text = Level.ToString();
            targetChipId = FieldAssistant.main.field.colorIds.GetRandomSeeded();
            nextchipTypeRenderer.sprite = chipSprites[targetChipId];
            animator.SetTrigger("Switch");
            AudioAssistant.Shot("MirrorActivate");
            // mirror with non-zero level
            // switch the chip type to new color
            // style it
            // wait for 1.5
            yield return new WaitForSeconds(1.5f);

            Level--;
            // For example, Level 2 shows 3; after this hit Level is 1 and the label reads 2.
            countLabel.text = (Level + 1).ToString();
            chipTypeRenderer.sprite = chipSprites[targetChipId];
        }
    }

    private IEnumerator ActivateMirror(Mirror mirror)
    {
        // The bolt and the 1 s wait start together; the bolt shows at 0.8 s and travels 0.5 s, so
        // the target activates partway through its flight.
        StartCoroutine(TransferBolt(mirror.transform.position));
        yield return new WaitForSeconds(1);
        mirror.Activate();
    }

    private IEnumerator TransferBolt(Vector3 targetPos)
    {
        Vector3 startPos = transform.position;
        Vector3 halfwayPos = (startPos + targetPos) / 2;
        Vector3 targetApproachPos = targetPos;

        GameObject bolt = Instantiate(energyBolt);
        var boltSpriteRenderer = bolt.GetComponent<SpriteRenderer>();

        float distance = Vector3.Distance(targetPos, startPos);
        float boltLength = boltSpriteRenderer.bounds.size.x;
        // Twice the distance over the bolt sprite's width, capped at 1, measured before localScale
        // is changed below; a distance of 1.5 with a width of 6 gives 0.5.
        float scaleFactor = Mathf.Min(distance / boltLength * 2, 1);

        float angleInDeg = Mathf.Atan2(
            targetPos.y - startPos.y, -(targetPos.x - startPos.x)
            ) * Mathf.Rad2Deg;
        bolt.transform.rotation = Quaternion.AngleAxis(angleInDeg, -Vector3.forward);

        bolt.transform.position = startPos;
        bolt.transform.localScale = new Vector3(0.216f, 0.688f);
        // Hidden for 0.8 s, matching the wait before the beam sound in the crush routine.
        bolt.SetActive(false);

        yield return new WaitForSeconds(0.8f);

        bolt.SetActive(true);
        
        bool scaleDone = false;
        // The three routines run in parallel and each sets its flag through the callback. Scale
        // ends 0.4 s after the bolt shows, position at 0.5 s and opacity at 0.6 s; only then is
        // the bolt destroyed.
        StartCoroutine(TransferBoltScaleRoutine(bolt.transform, scaleFactor, () => scaleDone = true));

        bool opacityDone = false;
        StartCoroutine(TransferBoltOpacityRoutine(boltSpriteRenderer, () => opacityDone = true));

        bool positionDone = false;
        StartCoroutine(TransferBoltPositionRoutine(bolt.transform, halfwayPos, targetApproachPos, targetPos, () => positionDone = true));

        while (!scaleDone || !opacityDone || !positionDone)
        {
            yield return null;
        }
        
        Destroy(bolt);
    }

    private IEnumerator TransferBoltScaleRoutine(Transform bolt, float scaleFactor, Action onDone)
    {
        Vector3 startScale = bolt.localScale;
        // The first phase changes only x, stretching from 0.216 to scaleFactor; the second sets
        // fixed x and y.
        Vector3 targetScale = new Vector3(scaleFactor, bolt.localScale.y, bolt.localScale.z);
        ////do local scale 0 to target
        yield return StartCoroutine(ScaleLerpRoutine(bolt, startScale, targetScale, 0.2f));

        startScale = bolt.localScale;
        targetScale = new Vector3(0.186f, 1.114f, bolt.localScale.z);
        ////do local scale 0 to target
        yield return StartCoroutine(ScaleLerpRoutine(bolt, startScale, targetScale, 0.2f));

        onDone?.Invoke();
    }

    private IEnumerator TransferBoltOpacityRoutine(SpriteRenderer boltSprite, Action onDone)
    {
        // Fading starts after 0.4 s, once both scale phases are over, and takes alpha to 0 in 0.2
        // s.
        yield return new WaitForSeconds(0.4f);

        Color startColor = boltSprite.color;
        Color targetColor = new Color(boltSprite.color.r, boltSprite.color.g, boltSprite.color.b, 0);
        ////do alpha 1 to 0
        yield return StartCoroutine(ColorLerpRoutine(boltSprite, startColor, targetColor, 0.2f));

        onDone?.Invoke();
    }

    /// <summary>
    /// Each phase starts from the bolt's current position, so it picks up where the previous
    /// clamped lerp ended; the phases take 0.2, 0.2 and 0.1 s.
    /// </summary>
    private IEnumerator TransferBoltPositionRoutine(Transform bolt, Vector3 halfwayPos, Vector3 targetApproachPos, Vector3 targetPos, Action onDone)
    {
        ////do pos start to halfway position
        yield return StartCoroutine(PositionLerpRoutine(bolt, bolt.position, halfwayPos, 0.2f));
        
        ////do pos half way to target approach
        yield return StartCoroutine(PositionLerpRoutine(bolt, bolt.position, targetApproachPos, 0.2f));

        ////do pos to target
        yield return StartCoroutine(PositionLerpRoutine(bolt, bolt.position, targetPos, 0.1f));

        onDone?.Invoke();
    }

    /// <summary>
    /// These lerp helpers add frame time to t and let Lerp clamp t / duration, so the last frame
    /// sets exactly the target; a duration of 0 ends with no change.
    /// </summary>
    private IEnumerator PositionLerpRoutine(Transform transform, Vector3 start, Vector3 target, float duration)
    {
        float t = 0;
        while (t < duration)
        {
            t += Time.deltaTime;
            transform.position = Vector3.Lerp(start, target, t / duration);
            yield return null;
        }
    }

    private IEnumerator ScaleLerpRoutine(Transform transform, Vector3 start, Vector3 target, float duration)
    {
        float t = 0;
        while (t < duration)
        {
            t += Time.deltaTime;
            transform.localScale = Vector3.Lerp(start, target, t / duration);
        
            yield return null;
        }
    }

    private IEnumerator ColorLerpRoutine(SpriteRenderer renderer, Color start, Color target, float duration)
    {
        float t = 0;
        while (t < duration)
        {
            t += Time.deltaTime;
            renderer.color = Color.Lerp(start, target, t / duration);
        
            yield return null;
        }
    }

    /// <summary>
    /// Activates the lowest-order group unless one of its mirrors is already active, plays one
    /// sound for the whole group, and returns whether any mirror was activated.
    /// </summary>
    public static bool ActivateNextMirrors()
    {
        var mirrors = GetNextMirrors();
        if (mirrors != null && mirrors.Length > 0)
        {
            foreach (var mirror in mirrors)
            {
                mirror.Activate();
            }

            AudioAssistant.Shot("MirrorActivate");

            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns null when no mirrors remain or any lowest-order mirror is active; otherwise returns
    /// every mirror sharing all[0]'s order. For example, with orders 1, 1, 2 and both order-1
    /// mirrors inactive, it returns those two.
    /// </summary>
    private static Mirror[] GetNextMirrors()
    {
        if (all.Count == 0) return null;

        var lowestOrder = all[0].activationOrder;
        var lowestOrderMirrors = all.Where(m => m.activationOrder == lowestOrder).ToArray();
        if (lowestOrderMirrors.Any(m => m.isMirrorActive))
        {
            return null;
        }
        else
        {
            return lowestOrderMirrors;
        }
    }

    public override bool CanBeCrushedByNearSlot(bool isArrowShot)
    {
        // Matches in neighbouring slots crush a mirror, but arrow shots do not.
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
        return 25;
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
        switch(boost)
        {
            // targetable boosts
            case Boost.Type.IGBArrow:
            case Boost.Type.IGBSuperVolley:
            case Boost.Type.PGBArrowVolley:
            case Boost.Type.CRBLineClear:
            // The listed line boosts can target a mirror only while it is active; other boosts
            // never can.
            return isMirrorActive;

            default:
            return false;
        }
    }
    #endregion
}
