/*
 * Drives the match meter: a slider filled from 0 toward 100 as the player matches, mirrored into
 * an optional FastSlider, plus a star that fires streaks at board slots. ProcessSolutions and
 * AddPercentage raise targetPercentage and restart a single fill coroutine. That coroutine creeps
 * the slider toward the target and latches IsFull at 100, and ResetMatchMeterBar clears both. The
 * charm star path picks up to five prioritised slots and enchants them with staggered streak
 * coroutines. The super charm star path fills the bar quickly, swaps in a spawned star, and later
 * shoots every unenchanted collectable chip of one id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class MatchMeter : MonoBehaviour
{
    public const string AnimKey_Burst = "Burst";
    public const string AnimKey_Hit = "Hit";
    public const string AnimKey_TurningBlue = "Turning blue";
    public const string AnimKey_Explode = "Explode";
    public const string AnimKey_Resting = "Resting";

    /// <summary>
    /// Set in Awake, so it refers to the most recently awakened meter.
    /// </summary>
    public static MatchMeter main = null;

    public Slider slider;
    public FastSlider fastSlider;
    public GameObject starHolder;
    public GameObject star;
    public GameObject streakHolder;
    public GameObject superCharmStarPrefab;

    public Animator Animator;

    public RectTransform StarHoverParent;
    public float StarHoverBounceHeight = 3.0f;
    public float StarHoverSpeed = 2.0f;
    public RectTransform StarBurst;
    public float StartBurstRotationRate = -72;

    public string regularStreakObject = "Streak";
    public string streakParticleObject = "BonusStarEnchantParticle";
    public string superStreakObject = "SuperstarStreak";

    /// <summary>
    /// The goal value; slider.value animates toward it and can lag behind.
    /// </summary>
    protected int targetPercentage = 0;
    /// <summary>
    /// This and consecutiveMatchPieceType persist between calls, so a streak can span several
    /// batches of solutions.
    /// </summary>
    private int consecutiveMatchCount = 0;
    private int consecutiveMatchPieceType = 0;

    public bool IsFull = false;

    private GameObject superCharmStarRef;
    private Coroutine updateMatchMeterCoroutine;

    void Awake()
    {
        main = this;
        if (!Animator)
        {
            Animator = GetComponent<Animator>();
        }
    }

    void OnEnable()
    {
        ResetMatchMeterBar();
        // Stops any fill or star routine left over from before the object was disabled.
        StopAllCoroutines();
    }

    public void ResetMatchMeterBar()
    {
        slider.value = 0;
        UpdateFastSliderPercent(slider.value);
        targetPercentage = 0;
        IsFull = false;
    }

    public void UpdateFastSliderPercent(float fill01)
    {
        if (fastSlider != null)
        {
            fastSlider.UpdateSliderPercent(fill01);
        }
    }

    /// <summary>
    /// Assumes solutions is non-empty and every solution has at least one chip, since both are
    /// indexed at 0.
    /// </summary>
    public void ProcessSolutions(List<Solution> solutions)
    {
        bool doesMatchPieceTypeCanCreateCharmStar = false;
        foreach (Solution s in solutions)
        {
            // Colour match meter as a result of match
            switch (s.pattern.type)
            {
                case Solution.Type.Five:
                    targetPercentage += JALDATIX.Config.main.bonusBarFillPercentages.match5;
                    break;
                case Solution.Type.TL:
                    targetPercentage += JALDATIX.Config.main.bonusBarFillPercentages.matchTL;
                    break;
                case Solution.Type.Four:
                    targetPercentage += JALDATIX.Config.main.bonusBarFillPercentages.match4;
                    break;
                case Solution.Type.Three:
                    targetPercentage += JALDATIX.Config.main.bonusBarFillPercentages.match3;
                    break;
            }
            // Determine if match piece type matches the last match piece type
            if (s.chips[0].id == consecutiveMatchPieceType)
            {
                doesMatchPieceTypeCanCreateCharmStar = true;
            }
        }
        // Colour match meter as a result of cascade
        if (solutions[0].isCascade())
        {
            targetPercentage += (solutions.Count * JALDATIX.Config.main.bonusBarFillPercentages.cascade);
        }
        // Start a new consecutive match count for a different piece type
        else if (!doesMatchPieceTypeCanCreateCharmStar)
        {
            // The first chip of the first solution sets the new streak type.
            consecutiveMatchPieceType = solutions[0].chips[0].id;
            consecutiveMatchCount = 1;
        }
        // Colour match meter as a result of consecutive charm star types
        else
        {
            // Increment consecutive match count within the turn
            consecutiveMatchCount++;
            // If the consecutive match count reached 3, reward then reset the piece type.
            if (consecutiveMatchCount == 3)
            {
                targetPercentage += JALDATIX.Config.main.bonusBarFillPercentages.charmStreak;
                consecutiveMatchPieceType = -1;
            }
        }

        UpdateMatchMeter();
    }

    public void AddPercentage(int percentage)
    {
        targetPercentage += percentage;
        UpdateMatchMeter();
    }

    /// <summary>
    /// Jumps the bar instantly with no animation and leaves IsFull unchanged.
    /// </summary>
    public void SetPercentage(int percentage)
    {
        targetPercentage = percentage;
        slider.value = percentage;
        UpdateFastSliderPercent(slider.value);
    }

    private void UpdateMatchMeter()
    {
        // Only one fill routine runs at a time; a restart continues from the slider's current
        // value toward the new target.
        if (updateMatchMeterCoroutine != null)
        {
            StopCoroutine(updateMatchMeterCoroutine);
        }
        updateMatchMeterCoroutine = StartCoroutine(UpdateMatchMeterRoutine());
    }

    void Update()
    {
        // PingPong bounces the star between 0 and StarHoverBounceHeight, and the burst spins at
        // StartBurstRotationRate degrees per second.
        StarHoverParent.localPosition = new Vector3(0, StarHoverBounceHeight * Mathf.PingPong(Time.time * StarHoverSpeed, 1.0f), 0);
        StarBurst.Rotate(0, 0, Time.deltaTime * StartBurstRotationRate);
    }

    protected virtual IEnumerator UpdateMatchMeterRoutine()
    {
        // Once full, no more filling happens until ResetMatchMeterBar clears IsFull.
        if (IsFull)
        {
            yield break;
        }

        while (slider.value < targetPercentage)
        {
            // Advances 0.3 per frame, so filling from 0 to 30 takes 100 frames. The loop can
            // overshoot the target by less than 0.3.
            slider.value += 0.3f;
            UpdateFastSliderPercent(slider.value);
            yield return null;
            if (slider.value >= 100.0 && !IsFull)
            {
                slider.value = 100;
                UpdateFastSliderPercent(slider.value);
                IsFull = true;
                yield break;
            }
        }
    }

    /// <summary>
    /// The chip's priority is checked before the block's. Slots with neither return -1, and lower
    /// values sort first in ActivateCharmStar.
    /// </summary>
    int GetCharmStarPriority(Slot s)
    {
        if (s.chip)
        {
            return s.chip.logic.GetCharmStarTargetPriority();
        }
        if (s.block)
        {
            return s.block.GetCharmStarTargetPriority();
        }
        return -1;
    }

    public IEnumerator ActivateCharmStar()
    {
        if (!SessionAssistant.main.isPlaying)
            yield break;

        GameplayData.Instance.BonusBarFillCount++;

        System.Random rnd = SessionAssistant.rnd;

        // Shuffling before the stable OrderBy makes ties between equal priorities random. Take(5)
        // caps the targets at five.
        var targets = Slot.GetFiltered(s => (s.chip && !s.chip.busy && s.chip.logic.GetCharmStarTargetPriority() != -1)
            || (s.block && s.block.GetCharmStarTargetPriority() != -1))
            .RandomizeOrder(rnd).OrderBy(GetCharmStarPriority).Take(5).ToList();

        Animator starAnimator = star.GetComponent<Animator>();

        starAnimator.Play(AnimKey_Burst);
        AudioAssistant.Shot("CharmStarBurst");

        // The bar resets only after the burst animation has had 0.7 seconds to play.
        yield return new WaitForSeconds(0.7f);

        ResetMatchMeterBar();

        // Impact charms / objects with streaks / enchants
        for (int i = 0; i < targets.Count; i++)
        {
            Slot s = targets[i];
            // Gives 0 for the first three targets, then 1 and 2, and is passed as the index
            // argument of AudioAssistant.Shot.
            int count = Mathf.Max(i - 2, 0);
            StartCoroutine(ShootStreakAndEnchant(regularStreakObject, s, "CharmStarImpact", count));
            yield return new WaitForSeconds(0.1f);
        }

        // Keep alive for streaks
        yield return new WaitForSeconds(1.0f);
    }

    IEnumerator ShootStreakAndEnchant(string prefabName, Slot s, string hitSound, int index = -1)
    {
        GameObject streak = streakHolder.transform.Retrieve(prefabName);
        streak.transform.position = star.transform.position;

        Vector3 startPos = streak.transform.position;
        Vector3 targetPos = s.transform.position;
        // The net rotation about +z is atan2(dy, dx) minus 180 degrees, so the streak's local
        // negative x axis points at the target slot.
        float targetAngle = Mathf.Atan2(targetPos.y - startPos.y, -(targetPos.x - startPos.x)) * Mathf.Rad2Deg;
        streak.transform.rotation = Quaternion.AngleAxis(targetAngle, -Vector3.forward);

        float t = 0, streakDuration = 0.4f;
        // Linear travel over 0.4 seconds. The last step can push t/streakDuration past 1, but
        // Vector3.Lerp clamps it, so the streak ends on the slot.
        while (t < streakDuration)
        {
            t += Time.deltaTime;
            streak.transform.position = Vector3.Lerp(startPos, targetPos, t / streakDuration);
            yield return null;
        }

        Animator streakAnimator = streak.GetComponent<Animator>();
        streakAnimator.Play(AnimKey_Hit);
        GameObject streakParticle = ObjectPoolManagerExtension.Retrieve(streakParticleObject);
        streakParticle.transform.position = s.transform.position;

        AudioAssistant.Shot(hitSound, 1, 0, index);
        Enchanter.Enchant(s.coord);

        // The streak and particle stay visible for a second after the hit before returning to
        // their pools.
        yield return new WaitForSeconds(1.0f);
        streak.Recycle();
        streakParticle.Recycle();
    }

    public IEnumerator ActivateSuperCharmStar()
    {
        while (slider.value < 100)
        {
            // At 181.81818 per second an empty bar reaches 100 in about 0.55 seconds; the value is
            // clamped so it stops exactly at 100.
            slider.value += 181.81818f * Time.deltaTime;
            if (slider.value > 100)
            {
                slider.value = 100;
            }
            UpdateFastSliderPercent(slider.value);
            yield return null;
        }

        starHolder.SetActive(false);
        // Parented beside starHolder without keeping world position, so it takes the parent's
        // layout while the original star is hidden.
        superCharmStarRef = Instantiate(superCharmStarPrefab);
        superCharmStarRef.transform.SetParent(starHolder.transform.parent, false);
        Animator.EnableAndPlay(AnimKey_TurningBlue);

        yield return new WaitForSeconds(1.0f);
    }

    /// <summary>
    /// Undoes ActivateSuperCharmStar when the super star is not fired.
    /// </summary>
    public void DeactivateSuperCharmStar()
    {
        Destroy(superCharmStarRef);
        ResetToDefault();
    }

    public IEnumerator ShootSuperStar(int id)
    {
        // Targets are gathered before the explosion, so chips enchanted by these streaks are not
        // selected twice.
        var targets = Slot.GetFiltered(s => s.chip && s.chip.id == id && s.chip.collectableChip && !s.chip.collectableChip.isEnchanted()).ToList();

        superCharmStarRef.GetComponent<Animator>().Play(AnimKey_Explode);

        // Restores the slider to targetPercentage, so the bar shows the fill it had before the
        // super star sequence.
        ResetToDefault();
        AudioAssistant.Shot("SuperCharmStarExplode");

        // Impact charms / objects with streaks / enchants
        foreach (Slot s in targets)
        {
            StartCoroutine(ShootStreakAndEnchant(superStreakObject, s, "SuperCharmStarStreak"));
            yield return new WaitForSeconds(0.05f);
        }

        // Keep alive for streaks
        yield return new WaitForSeconds(2.0f);
    }

    /// <summary>
    /// Shared by both super star exits: resting animation, original star visible, and slider
    /// matched to the target.
    /// </summary>
    private void ResetToDefault()
    {
        Animator.EnableAndPlay(AnimKey_Resting);
        starHolder.SetActive(true);
        slider.value = targetPercentage;
        UpdateFastSliderPercent(slider.value);
    }
}
