/*
 * Runs the charm bomb booster on a slot chosen by the test. SetData must run before
 * ActivateRoutine to set the button, the target and the flags copied from the live booster logic.
 * The routine disables UI input and consumes and saves one boost_charm_bomb item. It places a
 * CharmBomb powerup at the target's coordinates, waits 1.5 seconds, destroys that chip and then
 * re-enables input.
 */
using System.Collections;
using SyleRex;
using SyleRex.SlotControl;
using UnityEngine;

namespace SyleRex.UITestTools
{
    public class IGBCharmBombTest : IGBCharmBomb, IBoosterTest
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
            ShowOverlayOnNonTargetSlots(Boost.Type.IGBCharmBomb);

            SessionAssistant.main.StopHint();

            if (!target)
            {
                Assert.Fail("Target slot is null can't apply booster charm bomb");
            }
            
            isEffectPlaying = true;

            ControlAssistant.main.EnableUIInput(false);
            boosterButton.Deactivate(false);

            boosterButton.OnBoostActivated(LevelProfile.Main.level, "boost_charm_bomb");
            ApiManager.Instance.DecreaseItemQuantity("boost_charm_bomb");
            ApiManager.Instance.SaveLocal();
            ItemCounter.RefreshBoosts();

            var chip = FieldAssistant.main.AddPowerup(target.coord, "CharmBomb", true);
            yield return new WaitForSeconds(1.5f);

            chip.DestroyChip(false, true);

            ControlAssistant.main.EnableUIInput(true);

            SessionAssistant.main.startTurnWithBoost = true;

            // isEffectPlaying stays true for two more seconds after input returns, so code that
            // polls it keeps waiting past the chip's destruction.
            yield return new WaitForSeconds(2f);

            isEffectPlaying = false;
            
            yield return null;
        }
    }
}
