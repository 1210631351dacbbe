using System.Collections;
using UnityEngine;

/// <summary>
/// The arrow in-game booster: the player taps a slot and an arrow strikes it, crushing its top
/// layer, or everything in it when it has none.
/// </summary>
public class IGBArrowLogic : IBoosterLogic
{
    public GameObject arrowPrefab;

    public override IEnumerator ActivateRoutine()
    {
        ShowOverlayOnNonTargetSlots(Boost.Type.IGBArrow);
        SessionAssistant.main.StopHint();

        Slot target = null;
        while (true)
        {
            if (InputCheck())
            {
                target = ControlAssistant.main.GetSlotFromTouch();
            }

            if (target && CanBeTarget(target, Boost.Type.IGBArrow))
            {
                SessionAssistant.main.GetMovementID();
                isEffectPlaying = true;

                // The item is spent only once a valid slot is tapped.
                ControlAssistant.main.EnableUIInput(false);
                boosterButton.Deactivate(false);
                boosterButton.OnBoostActivated(LevelProfile.Main.level, "boost_arrow");
                ApiManager.Instance.DecreaseItemQuantity("boost_arrow", 1);
                ApiManager.Instance.SaveLocal();
                ItemCounter.RefreshBoosts();

                var arrow = Instantiate(arrowPrefab);
                arrow.transform.position = target.transform.position;
                arrow.GetComponent<Animator>().SetBool("AutoPlayOutro", true);
                AudioAssistant.Shot("Arrow");

                // Mirrored for the columns left of the middle one.
                if (Mathf.Floor(FieldAssistant.main.field.width / 2f) > target.coord.x)
                {
                    arrow.transform.localScale = new Vector3(-1, 1, 1);
                }

                yield return new WaitForSeconds(1.0f);

                ArrowCrush(target, false);

                ControlAssistant.main.EnableUIInput(true);
                SessionAssistant.main.startTurnWithBoost = true;
                Destroy(arrow);
                isEffectPlaying = false;
                break;
            }

            yield return null;
        }
    }

    public override IEnumerator DeactivateRoutine()
    {
        HideShownOverlays();
        yield break;
    }

    /// <summary>
    /// An arrow hit on a slot: a top layer takes the hit and shields the rest; otherwise the
    /// slot's blocks are crushed and its chip destroyed. force passes through to both.
    /// </summary>
    public static void ArrowCrush(Slot target, bool force = false)
    {
        if (!target)
        {
            return;
        }
        bool shielded = target.blockTop;
        FieldAssistant.main.BlockCrush(target.coord, false, null, force, true);
        if (!shielded && target.chip)
        {
            target.chip.DestroyChip(false, force);
        }
    }
}
