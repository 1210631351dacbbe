/*
 * Charm bomb booster. It shows overlays and polls touches each frame until a targetable slot is
 * tapped. Then it spends one boost_charm_bomb item, saves locally, refreshes the counters and
 * places a CharmBomb powerup on that slot. Input stays blocked for 1.5 seconds, and
 * isEffectPlaying stays true for 2 seconds after that.
 */
using System.Collections;
using UnityEngine;

public class IGBCharmBomb : IBoosterLogic
{
    public override IEnumerator ActivateRoutine()
    {
        ShowOverlayOnNonTargetSlots(Boost.Type.IGBCharmBomb);
        SessionAssistant.main.StopHint();

        Slot target = null;

        while (true)
        {
            if (InputCheck())
            {
                target = ControlAssistant.main.GetSlotFromTouch();
            }

            if (target && CanBeTarget(target, Boost.Type.IGBCharmBomb))
            {
                isEffectPlaying = true;

                ControlAssistant.main.EnableUIInput(false);
                boosterButton.Deactivate(false);
                boosterButton.OnBoostActivated(LevelProfile.Main.level, "boost_charm_bomb");
                // The item is spent and saved before the powerup appears, so it is consumed even
                // if the routine stops during the waits below.
                ApiManager.Instance.DecreaseItemQuantity("boost_charm_bomb");
                ApiManager.Instance.SaveLocal();
                ItemCounter.RefreshBoosts();

                Chip chip = FieldAssistant.main.AddPowerup(target.coord, "CharmBomb");

                yield return new WaitForSeconds(1.5f);
                
                chip.DestroyChip();
                
                ControlAssistant.main.EnableUIInput(true);

                SessionAssistant.main.startTurnWithBoost = true;

                yield return new WaitForSeconds(2.0f);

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
}
