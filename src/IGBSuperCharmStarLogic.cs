/*
 * Super charm star booster that works in two phases. First, MatchMeter's starting effect runs
 * while isStartingEffectPlaying is set. Then touches are polled until a targetable slot is tapped,
 * one boost_super_charm_star item is spent, and a star is shot at the tapped chip's id.
 * DeactivateRoutine holds back MatchMeter's deactivation until any shot has finished.
 */
using System.Collections;
using UnityEngine;

public class IGBSuperCharmStarLogic : IBoosterLogic
{
    public override IEnumerator ActivateRoutine()
    {
        ShowOverlayOnNonTargetSlots(Boost.Type.IGBSuperCharmStar);
        SessionAssistant.main.StopHint();

        isStartingEffectPlaying = true;
        yield return StartCoroutine(MatchMeter.main.ActivateSuperCharmStar());
        isStartingEffectPlaying = false;
        
        Slot target = null;

        
        while (true)
        {
            if (InputCheck())
            {
                target = ControlAssistant.main.GetSlotFromTouch();
            }

            if (target && CanBeTarget(target, Boost.Type.IGBSuperCharmStar))
            {
                isEffectPlaying = true;
                
                ControlAssistant.main.EnableUIInput(false);
                boosterButton.Deactivate(false);
                boosterButton.OnBoostActivated(LevelProfile.Main.level, "boost_super_charm_star");
                ApiManager.Instance.DecreaseItemQuantity("boost_super_charm_star");
                ApiManager.Instance.SaveLocal();
                ItemCounter.RefreshBoosts();

                // Input stays blocked until the shot coroutine returns. Clearing isEffectPlaying
                // afterwards lets a waiting DeactivateRoutine continue.
                yield return StartCoroutine(MatchMeter.main.ShootSuperStar(target.chip.id));

                isEffectPlaying = false;
                
                ControlAssistant.main.EnableUIInput(true);
                break;
            }

            yield return null;
        }
    }

    public override IEnumerator DeactivateRoutine()
    {
        HideShownOverlays();
        while (isEffectPlaying)
        {
            yield return null;
        }

        MatchMeter.main.DeactivateSuperCharmStar();
    }
}
