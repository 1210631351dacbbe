/*
 * Runs the super charm star booster on a slot chosen by the test. After SetData supplies the
 * button, the target and the copied flags, ActivateRoutine disables input and consumes and saves
 * one boost_super_charm_star item. It then waits on MatchMeter's ShootSuperStar coroutine for the
 * target chip's id, and only after that clears isEffectPlaying and re-enables input.
 */
using System.Collections;
using SyleRex;
using SyleRex.SlotControl;
using UnityEngine;

namespace SyleRex.UITestTools
{
    public class IGBSuperCharmStarLogicTest : IGBSuperCharmStarLogic, IBoosterTest
    {
        private Slot target;
		
        public void SetData(BoosterButton button, Slot target, IBoosterLogic boosterLogic)
        {
            this.boosterButton = button;
            this.target = target;
            this.turnOffController = boosterLogic.turnOffController;
            this.isEffectPlaying = boosterLogic.isEffectPlaying;
            this.isStartingEffectPlaying = boosterLogic.isStartingEffectPlaying;
        }

        public override IEnumerator ActivateRoutine()
        {
        	ShowOverlayOnNonTargetSlots(Boost.Type.IGBSuperCharmStar);
        	
            if (!target)
            {
                Assert.Fail("Target slot is null can't apply booster charm star");
            }

            isEffectPlaying = true;

            ControlAssistant.main.EnableUIInput(false);
            boosterButton.Deactivate(false);

            boosterButton.OnBoostActivated(LevelProfile.Main.level, "boost_super_charm_star");
            ApiManager.Instance.DecreaseItemQuantity("boost_super_charm_star");
            ApiManager.Instance.SaveLocal();
            ItemCounter.RefreshBoosts();

            // target.chip must not be null here. Yielding the started coroutine makes this routine
            // resume only after the shot finishes.
            yield return StartCoroutine(MatchMeter.main.ShootSuperStar(target.chip.id));

            isEffectPlaying = false;

            ControlAssistant.main.EnableUIInput(true);
        }
    }
}
