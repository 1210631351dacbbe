/*
 * Implements a charm bomb that takes the place of a matched chip and, when destroyed, clears every
 * chip carrying that chip's id. InitializeWithReplacedChip records the id, builds the spawn effect
 * with the bomb visual and the replaced chip nested inside, and destroys the replaced chip after
 * 0.73 s. DestroyingRoutine pulls the bomb visual out, explodes, and starts one ShootRainbowStreak
 * per matching slot, waiting on streakCount. GetDangeredChips predicts the same set ahead of time
 * by recursing into every chip with the target id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Chip))]
public class CharmBomb : IBomb, IAnimateChip
{
    private int birth;

    public GameObject bombPrefab;
    public GameObject spawnEffect;
    public GameObject streakEffect;
    public GameObject destroyEffect;

    private GameObject bombVisual;
    private GameObject spawnEffectVisual;
    private int streakCount;

    /// <summary>
    /// Id of the chip this bomb replaced: it selects the chips to clear and is the id the bomb
    /// takes on exploding.
    /// </summary>
    private int targetId;

    private Chip _chip;
    public override Chip chip { get { return _chip; } }

    void Awake()
    {
        this._chip = GetComponent<Chip>();
        chip.chipType = "CharmBomb";

        AudioAssistant.Shot("BombSpawn");
    }

    public override void InitializeWithReplacedChip(Chip replacedChip)
    {
        targetId = replacedChip.id;

        spawnEffectVisual = Instantiate(spawnEffect);
        spawnEffectVisual.transform.SetParent(gameObject.transform, false);

        Transform chipHolder = spawnEffectVisual.transform.Find("bomb");
        Transform chippy = spawnEffectVisual.transform.Find("GAME PIECE");

        bombVisual = Instantiate(bombPrefab);
        bombVisual.transform.SetParent(chipHolder, false);
        // The replaced chip is parented under the effect's GAME PIECE node, so it animates with
        // the spawn effect until it is collected.
        replacedChip.gameObject.transform.SetParent(chippy);

        StartCoroutine(CollectReplacedChip(replacedChip, 0.73f));
    }

    /// <summary>
    /// Runs 0.73 s after spawning, so the spawn animation can absorb the replaced chip before it is
    /// destroyed without a match pop.
    /// </summary>
    private IEnumerator CollectReplacedChip(Chip replacedChip, float delay)
    {
        yield return new WaitForSeconds(delay);
        replacedChip.dontPlayMatchPop = true;
        replacedChip.DestroyChip(false, false, true);
    }

    protected override IEnumerator DestroyingRoutine(bool forced, bool isCaptureBombTarget)
    {
        chip.busy = true;

        yield return new WaitForSeconds(0.1f);

        // The bomb visual moves out first and any chip left under GAME PIECE is detached, so
        // destroying the spawn effect removes neither.
        bombVisual.transform.SetParent(gameObject.transform);
        Transform chipHolder = spawnEffectVisual.transform.Find("GAME PIECE");
        if (chipHolder.transform.childCount > 0)
        {
            chipHolder.transform.GetChild(0).SetParent(null);
        }
        Destroy(spawnEffectVisual);

        Animator bombAnimator = bombVisual.GetComponent<Animator>();
        bombAnimator.Play("Explode");
        AudioAssistant.Shot("BombExplode", 0.9f, 3);

        yield return new WaitForSeconds(0.05f);

        List<Slot> targets = Slot.GetFiltered(s =>
        {
            // Matches every slot whose chip has the target id, busy or not. The bomb then takes
            // that id, or 2 when nothing matches.
            return s.chip && s.chip.id == targetId;
        });

        chip.id = targets.Count > 0 ? targetId : 2;

        foreach (Slot s in targets)
        {
            StartCoroutine(ShootRainbowStreak(s));
        }

        MonoService<AudioAssistant>.Instance.ShotDelay("CharmBombStreakHit", 0.6f, 1f, 2);

        // Each streak raises streakCount before its first yield, so this loop waits for all of
        // them.
        while (streakCount > 0)
        {
            yield return null;
        }

        yield return new WaitForSeconds(0.1f);

        chip.ParentRemove();
        chip.busy = false;

        Destroy(gameObject);
    }

    private IEnumerator ShootRainbowStreak(Slot s)
    {
        streakCount++;

        GameObject streak = Instantiate(streakEffect, transform, false);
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
        // The tail reaches x-scale 0.8 after width × 0.6 ÷ distance seconds, capped at 100.
        var streakScaleDuration = Mathf.Min((streakTailWidth * streakDuration) / dist, 100f);

        var targetAngle = Mathf.Atan2(targetPos.y - startPos.y, -(targetPos.x - startPos.x)) * Mathf.Rad2Deg + 180f;
        streak.transform.rotation = Quaternion.AngleAxis(targetAngle, -Vector3.forward);

        while (t < streakDuration)
        {
            t += Time.deltaTime;
            streak.transform.position = Vector3.Lerp(startPos, targetPos, t / streakDuration);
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

        // The target chip may be gone when the streak lands. The count is still lowered, so
        // DestroyingRoutine does not wait forever.
        if (!s.chip)
        {
            streakCount--;
            yield break;
        }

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

        // The tile effect ends 1.6 s after launch (a 0.4 s delay plus 1.2 s), about 1 s after
        // arrival. The chip is checked again because it can vanish meanwhile.
        yield return tileEffectRoutine;

        FieldAssistant.main.BlockCrush(s.coord, false, null, false, false, true);
        if (s.chip)
        {
            s.chip.DestroyChip(false, true, false);
        }

        streakCount--;
    }

    private IEnumerator ShowTileEffect(Slot target)
    {
        yield return new WaitForSeconds(0.4f);

        GameObject tileEffect = Instantiate(destroyEffect);
        tileEffect.transform.SetParent(gameObject.transform, false);
        tileEffect.transform.position = target.transform.position;

        // Borrows the target's piece child under the effect's mushroom node and returns it after
        // 1.2 s.
        Transform tChipVisual = target.chip.transform.Find("piece");
        tChipVisual.SetParent(tileEffect.transform.Find("mushroom"));

        yield return new WaitForSeconds(1.2f);

        tChipVisual.SetParent(target.chip.transform);

        Destroy(tileEffect);
    }

    public override List<Chip> GetDangeredChips(List<Chip> stack)
    {
        // Contains stops repeat visits when chips refer back to this bomb. Every other slot in the
        // level's width × height grid whose chip has the target id adds its own dangered chips, so
        // chained effects are included.
        if (stack.Contains(chip))
        {
            return stack;
        }
        else
        {
            stack.Add(chip);

            Berry.Utils.int2 coord = new Berry.Utils.int2();
            for (coord.x = 0; coord.x < LevelProfile.Main.width; coord.x++)
            {
                for (coord.y = 0; coord.y < LevelProfile.Main.height; coord.y++)
                {
                    if(coord == chip.slot.coord)
                        continue;
                    
                    var slot = Slot.GetSlot(coord);
                    if (slot && slot.chip && slot.chip.id == this.targetId)
                    {
                        stack = slot.chip.GetDangeredChips(stack);
                    }
                }
            }

            return stack;
        }
    }

    public override string GetChipType()
    {
        return "CharmBomb";
    }

    /// <summary>
    /// Potencial is 7. The bomb falls with gravity and can be swapped, but no match, enchant, near
    /// match, bomb or boost destroys or targets it, and both target priorities return -1.
    /// </summary>
    public override int GetPotencial() { return 7; }

    public override bool IsMatchable()
    {
        return false;
    }

    public override bool IsDestroyableByEnchant() { return false; }

    public override bool IsDestroyableByNearMatch(bool isArrowShot) { return false; }

    public override bool IsGravityEnabled() { return true; }

    public override bool IsSwappable() { return true; }

    public string[] GetClipNames()
    {
        return new string[] { "Destroying" };
    }

    public override bool CanBeTargetOfBomb() { return false; }
    public override int GetCharmStarTargetPriority() { return -1; }
    public override int GetCRBTargetPriority() { return -1; }

    public override bool CanBeTargetOfBoost(Boost.Type boost)
    {
        return false;
    }
}
