/*
 * Runs a jar block, rainbow or honey, that swallows matched collectable chips. A crush with chips
 * uncorks the jar, flies each chip into it with a stagger, lowers Level by each chip's collection
 * value, then corks the jar and shows the collected count. A crush without chips lowers Level by
 * one. Overlapping crushes in one turn take turns through isPlaying: a later call waits, takes
 * over, and the last one runs the cork ending. While chips are being collected, busyCount,
 * gravityBlockerCount and the chip-destroy pause stay raised. Once Level drops below zero, the jar
 * frees its slot and either flies to the target area or plays a destroy animation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

public class Jar : IBlock
{
    /// <summary>
    /// True while one crush routine is animating chips into the jar; any other routine waits for
    /// it.
    /// </summary>
    bool isPlaying = false;
    /// <summary>
    /// Set once a single crush collects more than Level, after which later crushes are ignored.
    /// </summary>
    bool isDestroyed = false;

    SlotGravity gravity;

    public bool isHoneyJar = false;
    public TextMeshPro label;
    public SpriteRenderer jarBodyTop;
    public SpriteRenderer jarBody;
    public SpriteRenderer jarCork;
    public MeshRenderer jarCounter;
    public GameObject pieceAnimations;
    /// <summary>
    /// Jar parts and flying pieces are moved to this sorting layer while chips fly in.
    /// </summary>
    static string _animationLayerName = "ChipFlyTargetArea";

    /// <summary>
    /// Adds up across overlapping crushes until the cork ending shows it and resets it.
    /// </summary>
    int totalCollectionCount = 0;

    /// <summary>
    /// Original sorting layers; an empty value means the layer has not been swapped yet. They are
    /// restored and nulled at the end.
    /// </summary>
    string jarBodyTopDefaultSortingLayer;
    string jarBodyDefaultSortingLayer;
    string jarCorkDefaultSortingLayer;
    string jarCounterDefaultSortingLayer;

    public override void Initialize()
    {
        gravity = slot.GetComponent<SlotGravity>();
        gravity.enabled = false;

        UpdateLevelLabel();
    }

    protected override IEnumerator BlockCrushRoutine(List<Chip> chips, bool force)
    {
        if (isDestroyed)
        {
            DidntCrushThisTurn();
            yield break;
        }
        
        // Every path after this increment lowers busyCount exactly once: the rejection exit, the
        // hand-off exit, or the shared decrement after the branch.
        SessionAssistant.busyCount ++;

        while (SessionAssistant.main.GetBlockAnimationPriority(chips) > this.GetPriority())
        {
            yield return null;
        }


        var animator = GetComponent<Animator>();

        if (chips != null && chips.Count > 0)
        {
            var headChip = chips[0];
            var headChipCC = headChip.collectableChip;
            // Rejects the crush when the head chip is not collectable, is goo-covered, is
            // non-Yellow for a honey jar, or is an indirect chip that an enchant targets this
            // turn.
            if (!headChipCC || headChipCC.isGooEffected || (isHoneyJar && Chip.chipTypes[headChip.id] != Chip.Yellow) || (headChipCC.isIndirectType && headChip.logic.IsTargetOfEnchantThisTurn))
            {
                SessionAssistant.busyCount --;
                DidntCrushThisTurn();
                yield break;
            }

            foreach (var c in chips)
            {
                c.collectableChip.isJarAffected = true;
            }

            SessionAssistant.main.SetBlockAnimationPriority(chips, GetPriority());

            // The first routine opens the jar: it pauses chip destruction, blocks gravity, moves
            // the renderers to the animation layer and waits for the full uncork clip.
            if (!isPlaying)
            {
                SessionAssistant.main.PauseChipDestroy();

                Chip.gravityBlockerCount++;

                isPlaying = true;

                // Saving only when nothing is saved yet keeps a repeat from overwriting the real
                // layer with the animation layer.
                if (string.IsNullOrEmpty(jarBodyTopDefaultSortingLayer))
                {
                    jarBodyTopDefaultSortingLayer = jarBodyTop.sortingLayerName;
                    jarBodyTop.sortingLayerName = _animationLayerName;
                }

                if (string.IsNullOrEmpty(jarBodyDefaultSortingLayer))
                {
                    jarBodyDefaultSortingLayer = jarBody.sortingLayerName;
                    jarBody.sortingLayerName = _animationLayerName;
                }

                if (string.IsNullOrEmpty(jarCorkDefaultSortingLayer))
                {
                    jarCorkDefaultSortingLayer = jarCork.sortingLayerName;
                    jarCork.sortingLayerName = _animationLayerName;
                }

                if (string.IsNullOrEmpty(jarCounterDefaultSortingLayer))
                {
                    jarCounterDefaultSortingLayer = jarCounter.sortingLayerName;
                    jarCounter.sortingLayerName = _animationLayerName;
                }

                animator.Play("Uncorked");

                AudioAssistant.Shot("RainbowJarOpen");

                // Waits one frame so the state info reports the new clip before normalizedTime is
                // polled.
                yield return null;

                while (animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
                {
                    yield return null;
                }
            }
            else
            {
                // A later routine finds the jar already open. It waits for the current one to
                // release isPlaying and then claims it, without uncorking again.
                foreach (var c in chips)
                {
                    c.collectableChip.isJarAnimWaiting = true;
                }

                while (isPlaying)
                {
                    yield return null;
                }

                foreach (var c in chips)
                {
                    c.collectableChip.isJarAnimWaiting = false;
                }

                isPlaying = true;
            }

            while (chips[0].collectableChip.isJarAnimWaiting)
            {
                yield return null;
            }


            var jarPieceAnimHolder = gameObject.transform.Find("PIECE");

            float moveDuration = .33f;
            float pieceEnterDelay = .33f;

            var collection = 0;
            var destroyChipList = new List<GameObject>();

            var completedAnimation = 0;

            // Each chip adds its collection value. A chip already inside a jar animation is
            // cloned, and the clone is animated. Entries are staggered by i × 0.33 s.
            for (int i = 0; i < chips.Count; ++i)
            {
                var chip = chips[i];

                var collectableChip = chip.collectableChip;

                totalCollectionCount += collectableChip.GetCollectionValue();
                collection += collectableChip.GetCollectionValue();

                if (collectableChip.isJarAnimPlaying)
                {
                    var newChip = Instantiate(chip.gameObject, chip.gameObject.transform.parent);
                    chip = newChip.GetComponent<Chip>();
                }

                collectableChip.isJarAnimPlaying = true;

                StartCoroutine(PutChipIntoJar(animator, chip, jarPieceAnimHolder, moveDuration, i * pieceEnterDelay,
                    destroyChipList, () => { completedAnimation++; }));
            }
            
            // Level is lowered later, inside PutChipIntoJar. For example, Level 2 (label 3) hit by
            // three chips worth 1 each gives 3 > 2, so the jar is marked destroyed.
            if (collection > Level)
            {
                Debug.Log("Jar Destroyed - Level: " + Level + " Collected:" + collection);
                isDestroyed = true;
            }

            // Covers the staggered entries; for three chips that is 0.2 + 0.33 + 0.99 + 0.1 = 1.62
            // s.
            yield return new WaitForSeconds(.2f + moveDuration + (chips.Count * pieceEnterDelay) + .1f);

            // Releases the jar and yields a frame so a waiting routine can claim it. If one does,
            // this routine skips the ending and leaves it to that routine.
            isPlaying = false;

            yield return null;

            var doJarEnding = true;
            while (isPlaying)
            {
                doJarEnding = false;
                yield return null;
            }

            // Waits for every PutChipIntoJar callback before destroying the piece animations.
            while (completedAnimation != chips.Count)
            {
                Debug.Log("Wait");
                yield return null;
            }

            foreach (var n in destroyChipList)
            {
                Destroy(n);
            }

            // On hand-off, this routine leaves the layer restore, the gravity blocker,
            // ResumeChipDestroy and the cork to the last routine, so the single raise made by the
            // first routine is lowered once.
            if (!doJarEnding)
            {
                SessionAssistant.busyCount --;
                yield break;
            }

            animator.Play("Corked");

            AudioAssistant.Shot("RainbowJarClose");

            yield return null;

            while (animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
            {
                yield return null;
            }

            FieldAssistant.main.ShowMatchCountAnim(slot, totalCollectionCount);
            totalCollectionCount = 0;

            yield return new WaitForSeconds(.2f);

            // Nulling the saved layers lets the next opening crush save them afresh.
            jarBodyTop.sortingLayerName = jarBodyTopDefaultSortingLayer;
            jarBody.sortingLayerName = jarBodyDefaultSortingLayer;
            jarCork.sortingLayerName = jarCorkDefaultSortingLayer;
            jarCounter.sortingLayerName = jarCounterDefaultSortingLayer;

            jarBodyTopDefaultSortingLayer = null;
            jarBodyDefaultSortingLayer = null;
            jarCorkDefaultSortingLayer = null;
            jarCounterDefaultSortingLayer = null;

            Chip.gravityBlockerCount--;

            SessionAssistant.main.ResumeChipDestroy();
            SessionAssistant.main.ClearBlockAnimationPriority(chips);
        }
        else
        {
            // A crush without chips costs one level.
            Level--;
            UpdateLevelLabel();
        }
        
        SessionAssistant.busyCount --;
        
        // Below zero the jar is gone. For example, Level 0 hit once becomes -1, which clears the
        // slot's block, restores gravity and requests reshading.
        if (Level < 0)
        {
            var collectionType = isHoneyJar ? CollectionType.HoneyJar : CollectionType.RainbowJar;
            slot.block = null;
            gravity.enabled = true;
            SessionAssistant.ReshadingRequested = true;
            // If jars of this type are a level target, the jar flies to the target area over 0.5
            // s, and flyToTargetAnimCount stays raised during the flight.
            if (LevelProfile.Main.IsTarget(collectionType, true))
            {
                animator.Play("MatchPop");
                
                TargetAreaInGame.main.flyToTargetAnimCount++;
                
                yield return new WaitForSeconds(.2f);

                const float duration = .5f;

                float t = 0;
                Vector3 startPos = transform.position;
                Vector3 targetPos = TargetAreaInGame.main.GetCollectionTargetPosition(collectionType);

                while (t < duration)
                {
                    t += Time.deltaTime;
                    transform.position = Vector3.Lerp(startPos, targetPos, t / duration);
                    yield return null;
                }

                SessionAssistant.main.IncrementCollectionCount(collectionType);
                TargetAreaInGame.main.flyToTargetAnimCount--;
            }
            else
            {
                animator.Play("Destroy");
                yield return new WaitForSeconds(.3f);
            }
            
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Wraps the chip in a piece animation under the jar's holder, plays its intro, then moves the
    /// wrapper to the holder's origin. After enterDelay it plays the entry animations, and 0.16 s
    /// later it takes the chip's value off Level. Finally it hides the wrapper and reports through
    /// onComplete.
    /// </summary>
    private IEnumerator PutChipIntoJar(Animator jarAnimator, Chip chip, Transform holder,
        float moveDuration, float enterDelay, List<GameObject> destroyList, Action onComplete)
    {
        var jarPieceAnim = Instantiate(pieceAnimations);
        jarPieceAnim.transform.SetParent(holder, false);

        destroyList.Add(jarPieceAnim);

        var sc = chip.simpleChip;
        if (sc && sc.hasBubble) SessionAssistant.main.fieldBubbleCount--;
        
        chip.ParentRemove();
        chip.busy = true;

        var pieceHolder = jarPieceAnim.transform.Find("PIECE");
        chip.gameObject.transform.SetParent(pieceHolder);
        // The wrapper takes the chip's local position and the chip is zeroed inside it, so the
        // lerp below carries the chip visually to the jar.
        jarPieceAnim.transform.localPosition = chip.gameObject.transform.localPosition;
        chip.gameObject.transform.localPosition = Vector3.zero;

        // Sorting order 100 keeps the piece on top during flight; it drops back to 0 as the piece
        // enters the jar.
        Game3Utility.SetSortingLayerRecursive(chip.gameObject, _animationLayerName, 100);

        var jarPieceAnimator = jarPieceAnim.GetComponent<Animator>();
        jarPieceAnimator.Play("Intro");

        yield return null;
        while (jarPieceAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
        {
            yield return null;
        }

        jarPieceAnimator.Play("Fly to jar");

        var currentPos = jarPieceAnim.transform.localPosition;
        float t = 0f;
        while (t < 1f)
        {
            // t advances by deltaTime / moveDuration, so it reaches 1 after about 0.33 s.
            t += (Time.deltaTime / moveDuration);

            jarPieceAnim.transform.localPosition = Vector3.Lerp(currentPos, Vector3.zero, t);
            yield return null;
        }

        yield return new WaitForSeconds(enterDelay);

        Game3Utility.SetSortingLayerRecursive(chip.gameObject, _animationLayerName, 0);

        jarAnimator.Play("Piece Enters");
        jarAnimator.SetBool("PlayChipEnter", true);
        jarPieceAnimator.Play("Enter jar");

        AudioAssistant.Shot("RainbowJarEnter");

        yield return new WaitForSeconds(.16f);

        var collectableChip = chip.collectableChip;
        if (collectableChip)
        {
            Level -= collectableChip.GetCollectionValue();
            UpdateLevelLabel();
        }

        yield return null;

        jarAnimator.SetBool("PlayChipEnter", false);

        jarPieceAnim.SetActive(false);

        onComplete();
    }

    private void UpdateLevelLabel()
    {
        // The label shows Level + 1, floored at zero. Level 4 shows 5; Level -1 shows 0 and hides
        // the label.
        var level = Mathf.Max(Level + 1, 0);

        label.text = level.ToString();
        if (level == 0) label.enabled = false;
    }

    public override bool CanBeCrushedByNearSlot(bool isArrowShot)
    {
        // Neighbouring matches can crush the jar, but arrow shots cannot.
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

    /// <summary>
    /// Level count reported to the base class; priority 1 is the lowest among these blocks.
    /// </summary>
    public override int GetLevels()
    {
        return 100;
    }

    public override int GetPriority()
    {
        return 1;
    }

    public override bool CanBeCrushedMoreThanOnceSameTurn()
    {
        // One jar may take several crushes in one turn, which is why crushes are serialized
        // through isPlaying.
        return true;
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
