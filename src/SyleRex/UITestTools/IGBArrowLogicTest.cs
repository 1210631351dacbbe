/*
 * Runs the arrow booster against a slot chosen by the test rather than by player input. SetData
 * must be called first to supply the button, the target slot and the flags copied from the live
 * booster logic. ActivateRoutine shows the overlay, disables UI input, then consumes and saves one
 * boost_arrow item. It spawns the arrow effect over the target, waits one second and crushes the
 * target through ArrowCrush. Finally it restores input and marks the next turn as started with a
 * boost.
 */
using System.Collections;
using SyleRex;
using SyleRex.SlotControl;
using UnityEngine;

namespace SyleRex.UITestTools
{
    public class IGBArrowLogicTest : IGBArrowLogic, IBoosterTest
    {
        private Slot target;
        public override IEnumerator ActivateRoutine()
        {
            ShowOverlayOnNonTargetSlots(Boost.Type.IGBArrow);

            SessionAssistant.main.StopHint();

            if (!target)
            {
                Assert.Fail("Target slot is null can't apply booster arrow");
            }

            SessionAssistant.main.GetMovementID();
            isEffectPlaying = true;

            ControlAssistant.main.EnableUIInput(false);
            boosterButton.Deactivate(false);

            boosterButton.OnBoostActivated(LevelProfile.Main.level, "boost_arrow");
            ApiManager.Instance.DecreaseItemQuantity("boost_arrow");
            ApiManager.Instance.SaveLocal();
            ItemCounter.RefreshBoosts();

            var arrow = Object.Instantiate(arrowPrefab);
            arrow.transform.position = target.transform.position;
            arrow.GetComponent<Animator>().SetBool("AutoPlayOutro", true);
            AudioAssistant.Shot("Arrow");

            // Flips the arrow horizontally for targets left of the middle column: on a field of
            // width 7, Floor(3.5) is 3, so columns 0 to 2 are flipped.
            if (Mathf.Floor(FieldAssistant.main.field.width/2f) > target.coord.x)
            {
                arrow.transform.localScale = new Vector3(-1, 1, 1);
            }

            yield return new WaitForSeconds(1.0f);

            IGBArrowLogic.ArrowCrush(target, false);

            ControlAssistant.main.EnableUIInput(true);

            SessionAssistant.main.startTurnWithBoost = true;
            Destroy(arrow);
            isEffectPlaying = false;
            
            yield return null;
        }
        public void SetData(BoosterButton button, Slot target, IBoosterLogic boosterLogic)
        {
            this.boosterButton = button;
            this.target = target;
            this.turnOffController = boosterLogic.turnOffController;
            this.isEffectPlaying = boosterLogic.isEffectPlaying;
            this.isStartingEffectPlaying = boosterLogic.isStartingEffectPlaying;
        }
    }
}
