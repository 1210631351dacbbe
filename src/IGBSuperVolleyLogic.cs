/*
 * Super volley booster that needs no target. It spends one boost_super_volley item and picks up to
 * five slots at random. It fires a staggered arrow at each slot, then crushes all the picked slots
 * together once the volley duration has passed. _shootingArrows counts the live arrow coroutines,
 * so isEffectPlaying is cleared only after every arrow object is gone.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class IGBSuperVolleyLogic : IBoosterLogic
{
    public GameObject arrowPrefab;

    private static readonly float delayBetweenArrows = 0.2f;
    private static readonly float ArrowIntroTime = 0.9f;
    private static readonly float ArrowOutroTime = 0.1f;

    private int _shootingArrows;

    public override IEnumerator ActivateRoutine()
    {
        SessionAssistant.main.StopHint();
        isEffectPlaying = true;

        ControlAssistant.main.EnableUIInput(false);
        yield return null;
        
        boosterButton.Deactivate(false);
        boosterButton.OnBoostActivated(LevelProfile.Main.level, "boost_super_volley");
        ApiManager.Instance.DecreaseItemQuantity("boost_super_volley");
        ApiManager.Instance.SaveLocal();
        ItemCounter.RefreshBoosts();

        var eligibleSlots =  Slot.GetFiltered(s => CanBeTarget(s, Boost.Type.IGBSuperVolley));
        var rnd = SessionAssistant.rnd;
        // Ordering by a random key shuffles the eligible slots, and Take(5) keeps at most five.
        List<Slot> targetSlots = eligibleSlots.OrderBy(x => rnd.Next()).Take(5).ToList();

        if (targetSlots.Count < 5)
        {
            // When fewer than five eligible slots exist, the rest come from random slots holding
            // collectable chips that are not level targets and were not already picked. The total
            // can still end up below five.
            var slotsWithRandomChips =  Slot.GetFiltered(s => !targetSlots.Contains(s) && s.chip && s.chip.collectableChip && !LevelProfile.Main.IsTarget(s.chip.collectableChip));
            targetSlots.AddRange(slotsWithRandomChips.OrderBy(x => rnd.Next()).Take(5 - targetSlots.Count));
        }
        
        // Example: five arrows give 4 × 0.2 + 0.9 + 0.1 = 1.8 seconds. The last arrow starts at
        // 0.8 seconds, and every arrow ends together at 1.8.
        float duration = (targetSlots.Count - 1) * delayBetweenArrows + ArrowIntroTime + ArrowOutroTime;
        for (var i = 0; i < targetSlots.Count; i++)
        {
            StartCoroutine(ShootArrow(targetSlots[i], i * delayBetweenArrows, duration));
        }

        yield return new WaitForSeconds(duration);

        foreach (var slot in targetSlots)
        {
            IGBArrowLogic.ArrowCrush(slot, false);
        }
        ControlAssistant.main.EnableUIInput(true);
        
        SessionAssistant.main.startTurnWithBoost = true;

        while (_shootingArrows > 0)
        {
            yield return null;
        }

        yield return new WaitForSeconds(0.35f);
        isEffectPlaying = false;
    }

    public override IEnumerator DeactivateRoutine()
    {
        yield break;
    }

    private IEnumerator ShootArrow(Slot target, float initialDelay, float duration)
    {
        _shootingArrows++;
        yield return new WaitForSeconds(initialDelay);

        GameObject arrow = Instantiate(arrowPrefab);
        arrow.transform.position = target.transform.position;

        AudioAssistant.Shot("Arrow");

        Animator arrowAnimator = arrow.GetComponent<Animator>();
        arrowAnimator.SetBool("AutoPlayOutro", false);

        // For a field width of 9, Floor(4.5) gives 4, so arrows in columns 0 to 3 are mirrored
        // horizontally.
        int middleColumn = (int)Mathf.Floor(FieldAssistant.main.field.width / 2f);

        if (middleColumn > target.coord.x)
        {
            arrow.transform.localScale = new Vector3(-1, 1, 1);
        }
        
        yield return new WaitForSeconds(duration - initialDelay - ArrowOutroTime);

        arrowAnimator.Play("Outro");
        
        yield return new WaitForSeconds(ArrowOutroTime);
        Destroy(arrow);
        _shootingArrows--;
    }
}
