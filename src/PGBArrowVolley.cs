/*
 * Pre-game version of the arrow volley. It picks up to three slots at random and fires staggered
 * arrows at them. It crushes all the picked slots together when the shared duration ends, then
 * waits for every arrow coroutine to report done before destroying itself.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PGBArrowVolley : MonoBehaviour, IPreGameBoostLogic
{
    public GameObject arrowPrefab;

    private static readonly float delayBetweenArrows = 0.2f;
    private static readonly float ArrowIntroTime = 0.9f;
    private static readonly float ArrowOutroTime = 0.1f;

    private int destroyedArrows;

    public IEnumerator BoosterRountine()
    {
        var eligibleSlots =  Slot.GetFiltered(s => IBoosterLogic.CanBeTarget(s, Boost.Type.PGBArrowVolley));
        var rnd = SessionAssistant.rnd;
        var targetSlots = eligibleSlots.OrderBy(x => rnd.Next()).Take(3).ToList();

        if (targetSlots.Count < 3)
        {
            // Gaps are filled from random slots holding non-target collectable chips that were not
            // already picked, so fewer than three slots may remain.
            var slotsWithRandomChips =  Slot.GetFiltered(s => !targetSlots.Contains(s) && s.chip && s.chip.collectableChip && !LevelProfile.Main.IsTarget(s.chip.collectableChip));
            targetSlots.AddRange(slotsWithRandomChips.OrderBy(x => rnd.Next()).Take(3 - targetSlots.Count));
        }
        
        // Three arrows give 2 × 0.2 + 0.9 + 0.1 = 1.4 seconds. Each arrow waits its own delay,
        // then duration − delay − 0.1, then the 0.1-second outro, so all of them finish at 1.4.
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

        SessionAssistant.main.startTurnWithBoost = true;

        // destroyedArrows also counts slots that were gone when their delay ended, so the loop
        // ends once every picked slot is accounted for.
        while (destroyedArrows < targetSlots.Count)
        {
            yield return null;
        }
        Destroy(gameObject);   
    }

    private IEnumerator ShootArrow(Slot target, float initialDelay, float duration)
    {
        yield return new WaitForSeconds(initialDelay);

        if (target == null)
        {
            destroyedArrows++;
            yield break;
        }

        GameObject arrow = Instantiate(arrowPrefab);
        arrow.transform.position = target.transform.position;

        AudioAssistant.Shot("Arrow");

        Animator arrowAnimator = arrow.GetComponent<Animator>();
        arrowAnimator.SetBool("AutoPlayOutro", false);

        int middleColumn = (int)Mathf.Floor(FieldAssistant.main.field.width / 2f);

        if (middleColumn > target.coord.x)
        {
            arrow.transform.localScale = new Vector3(-1, 1, 1);
        }
        
        yield return new WaitForSeconds(duration - initialDelay - ArrowOutroTime);

        arrowAnimator.Play("Outro");
        
        yield return new WaitForSeconds(ArrowOutroTime);
        Destroy(arrow);
        destroyedArrows++;
    }
}
