/*
 * Unity play-mode coroutine tests for special board pieces: barrels, rainbow jars, nets, honey
 * jars and the dragon. Each test clears state and resets the FPS record, then sets a random seed
 * so the board repeats. It then unlocks progress up to the target level, opens the level, swipes
 * given cells and waits for named objects under the slot paths "Slots/Slot_XxY/...". The level is
 * left through the pause menu, and the FPS record is saved under a label naming the expected
 * behaviour. The barrels test reruns one level with several seeds, and three of the tests carry
 * Ignore and are skipped by the runner.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SyleRex.UITestTools;
using UnityEngine;
using Facebook.Unity;
using SyleRex;
using Sirenix.OdinInspector;
using GallaRia;


namespace GallaRia.AllFeatures
{
    public partial class Gameplay : TestBase
    {
        /// <summary>
        /// The timeout of 2000000 milliseconds is about 33 minutes, enough for seven runs of level
        /// 111. The first run is entered from the map; the later runs only call StartLevel after
        /// each pause-and-retry.
        /// </summary>
        [Timeout(2000000), EditorResolution(750, 1334), UnityTest]
        public IEnumerator Gameplay_GameSpecificPieces_BarrelsFruit_Barrels_C24388()
        {
            // Runs first so that progress, seed and booster changes from an earlier test do not
            // carry into this one.
            yield return ResetState();

            Interact.ResetFPS();
            Interact.ReplaceGameAssistant();

            // The seed is set before the level starts. Every later run sets its own seed again
            // before its StartLevel so that it gets a known board.
            Check.SetRandomSeed(103);
            yield return Interact.UpdateProgress(111);
            Interact.CenterCameraToLevel(111);
            yield return MapLevelClick(111);
            yield return StartLevel();
            // swap seed 103.1
            yield return Interact.SwipeCell(3, 1, Interact.SwipeCellClass.SwipeDirection.Top);
            // The swipe on cell (3,1) upward is expected to leave a Fruit object enabled in slot
            // 2x1, the barrel's replacement.
            yield return Wait.ObjectEnabled("Slots/Slot_2x1/Fruit(Clone)");
            // end
            yield return GameplayPauseQuiteRetry();
            // swap seed 102.1
            Check.SetRandomSeed(102);
            // No MapLevelClick is needed here, because GameplayPauseQuiteRetry leaves the game
            // ready to start the same level again.
            yield return StartLevel();
            yield return Interact.SwipeCell(3, 1, Interact.SwipeCellClass.SwipeDirection.Top);
            yield return Wait.ObjectEnabled("Slots/Slot_2x1/Fruit(Clone)");
            // end
            yield return GameplayPauseQuiteRetry();
            // swap seed 142.1
            Check.SetRandomSeed(142);
            yield return StartLevel();
            // With seed 142 the swipe is on cell (5,2) to the right, and the fruit shows up in
            // slot 5x0 rather than 2x1.
            yield return Interact.SwipeCell(5, 2, Interact.SwipeCellClass.SwipeDirection.Right);
            yield return Wait.ObjectEnabled("Slots/Slot_5x0/Fruit(Clone)");
            // end
            yield return GameplayPauseQuiteRetry();
            // boundary check
            Check.SetRandomSeed(136);
            yield return StartLevel();
            // Two swipes come before the single wait, so only the board state after both moves is
            // checked.
            yield return Interact.SwipeCell(1, 3, Interact.SwipeCellClass.SwipeDirection.Right);
            yield return Interact.SwipeCell(3, 1, Interact.SwipeCellClass.SwipeDirection.Top);
            yield return Wait.ObjectEnabled("Slots/Slot_2x0/Fruit(Clone)");
            // end
            yield return GameplayPauseQuiteRetry();
            // moves check seed 155.1
            Check.SetRandomSeed(155);
            yield return StartLevel();
            // The false argument makes the swipe not wait, so the following waits can see barrels
            // and fruit while the board is still moving.
            yield return Interact.SwipeCell(5, 7, Interact.SwipeCellClass.SwipeDirection.Right, false);
            yield return Wait.ObjectEnabled("Slots/Slot_4x7/Barrel");
            yield return Wait.ObjectEnabled("Slots/Slot_5x6/Barrel");
            yield return Wait.ObjectEnabled("Slots/Slot_4x6/Fruit(Clone)");
            yield return Wait.ObjectEnabled("Slots/Slot_5x6/Fruit(Clone)");
            // end
            yield return GameplayPauseQuiteRetry();
            // Falls with mix - 142.1 + Auto set hearts 5
            Interact.SetHearts(5);
            // Same seed as the third run but a different swipe, cell (5,1) upward, so the falls
            // differ while the board starts the same.
            Check.SetRandomSeed(142);
            yield return StartLevel();
            yield return Interact.SwipeCell(5, 1, Interact.SwipeCellClass.SwipeDirection.Top, false);
            yield return Wait.ObjectEnabled("Slots/Slot_4x0/Fruit(Clone)");
            yield return Wait.ObjectEnabled("Slots/Slot_7x1/Barrel");
            yield return Wait.ObjectEnabled("Slots/Slot_7x1/Fruit(Clone)");
            // end
            yield return GameplayPauseQuiteRetry();
            // Over fruit seed 103
            Check.SetRandomSeed(103);
            yield return StartLevel();
            yield return Interact.SwipeCell(3, 2, Interact.SwipeCellClass.SwipeDirection.Right);
            yield return Wait.ObjectEnabled("Slots/Slot_0x1/Fruit(Clone)");
            yield return Wait.ObjectEnabled("Slots/Slot_1x1/Fruit(Clone)");
            // end
            yield return GameplayPauseQuiteClose();
            // The final run closes the level instead of retrying. The one-second wait comes before
            // the FPS record is saved.
            yield return Wait.Seconds(1);
            // The label is the test name followed by the behaviour being checked.
            Interact.SaveFPS("Gameplay_GameSpecificPieces_BarrelsFruit_Barrels_C24388_check Barrels should be cleared and replaced with a Fruit piece when matched or enchanced");
        }

        
        /// <summary>
        /// Skipped by the Ignore attribute. It reaches the level with MoveCameraToLevel and goes
        /// straight to StartLevel, without a map click.
        /// </summary>
        [Timeout(2000000), EditorResolution(750, 1334), UnityTest, Ignore("Level changed")]
        public IEnumerator Gameplay_GameSpecificPieces_RainbowJars_C24394()
        {
            yield return ResetState();

            Interact.ResetFPS();
            Interact.ReplaceGameAssistant();          
            Check.SetRandomSeed(100);
            yield return Interact.UpdateProgress(102);
            yield return Interact.MoveCameraToLevel(102, 30f, false);
            yield return StartLevel();
            yield return Interact.SwipeCell(6, 1, Interact.SwipeCellClass.SwipeDirection.Right);
            // After cell (6,1) is swiped right, the jar must still be enabled in its own slot 6x0.
            yield return Wait.ObjectEnabled("Slots/Slot_6x0/RainbowJar_6x0");
            yield return Interact.SwipeCell(7, 2, Interact.SwipeCellClass.SwipeDirection.Right);
            // The second swipe is on cell (7,2), and the jar checked here is the one in slot 6x4.
            yield return Wait.ObjectEnabled("Slots/Slot_6x4/RainbowJar_6x4");
            yield return GameplayPauseQuiteClose();
            yield return Wait.Seconds(1);
            Interact.SaveFPS("Gameplay_GameSpecificPieces_RainbowJars_C24394_check Rainbow Jar is not swapable, moved or fall");
        }

        
        /// <summary>
        /// Skipped by the Ignore attribute. It plays level 149 and then level 148, and progress is
        /// updated only once, to 149.
        /// </summary>
        [Timeout(2000000), EditorResolution(750, 1334), UnityTest, Ignore("Level changed")]
        public IEnumerator Gameplay_GameSpecificPieces_Nets_C24406()
        {
            yield return ResetState();

            Interact.ResetFPS();
            Interact.ReplaceGameAssistant();
            
            Check.SetRandomSeed(100);
            yield return Interact.UpdateProgress(149);
            Interact.CenterCameraToLevel(149);
            yield return MapLevelClick(149);
            yield return StartLevel();
            // All three animation waiters are started before any is awaited, so a flash that
            // begins while another waiter is pending is still caught.
            AbstractAsyncWaiter threeWhiteAgainAnimFrameWaiter1 = AsyncWait.StartWaitingForUnityAnimation("Slots/Slot_1x1/SimpleChipOrange", "Flashing");
            AbstractAsyncWaiter threeWhiteAgainAnimFrameWaiter2 = AsyncWait.StartWaitingForUnityAnimation("Slots/Slot_1x2/SimpleChipOrange", "Flashing");
            AbstractAsyncWaiter threeWhiteAgainAnimFrameWaiter3 = AsyncWait.StartWaitingForUnityAnimation("Slots/Slot_1x4/SimpleChipOrange", "Flashing");
            // They are awaited in reverse order of creation, and the order makes no difference
            // because each was already running.
            yield return threeWhiteAgainAnimFrameWaiter3;
            yield return threeWhiteAgainAnimFrameWaiter2;
            yield return threeWhiteAgainAnimFrameWaiter1;
            yield return GameplayPauseQuiteClose();
            
            // Level 148 is opened from the map after 149 was closed; progress set to 149 keeps it
            // open.
            yield return MapLevelClick(148);
            yield return StartLevel();
            // After the shuffle, six slots are checked, and each must still hold the same coloured
            // chip together with its net.
            yield return Wait.WaitAndShuffle();
            yield return Wait.ObjectEnabled("Slots/Slot_6x2/SimpleChipPurple");
            yield return Wait.ObjectEnabled("Slots/Slot_6x2/Net_6x2");
            yield return Wait.ObjectEnabled("Slots/Slot_5x3/SimpleChipWhite");
            yield return Wait.ObjectEnabled("Slots/Slot_5x3/Net_5x3");
            yield return Wait.ObjectEnabled("Slots/Slot_1x3/SimpleChipWhite");
            yield return Wait.ObjectEnabled("Slots/Slot_1x3/Net_1x3");
            yield return Wait.ObjectEnabled("Slots/Slot_6x4/SimpleChipOrange");
            yield return Wait.ObjectEnabled("Slots/Slot_6x4/Net_6x4");
            yield return Wait.ObjectEnabled("Slots/Slot_2x4/SimpleChipGreen");
            yield return Wait.ObjectEnabled("Slots/Slot_2x4/Net_2x4");
            yield return Wait.ObjectEnabled("Slots/Slot_1x5/SimpleChipWhite");
            yield return Wait.ObjectEnabled("Slots/Slot_1x5/Net_1x5");
            // After each swipe, the netted piece next to the swiped cell is checked again in the
            // same slot.
            yield return Interact.SwipeCell(5, 4, Interact.SwipeCellClass.SwipeDirection.Right);
            yield return Wait.ObjectEnabled("Slots/Slot_5x3/SimpleChipWhite");
            yield return Wait.ObjectEnabled("Slots/Slot_5x3/Net_5x3");
            yield return Interact.SwipeCell(2, 5, Interact.SwipeCellClass.SwipeDirection.Right);
            yield return Wait.ObjectEnabled("Slots/Slot_2x4/SimpleChipGreen");
            yield return Wait.ObjectEnabled("Slots/Slot_2x4/Net_2x4");
            // The third swipe, cell (3,2), is followed by another check of slot 2x4 rather than a
            // slot near the swipe.
            yield return Interact.SwipeCell(3, 2, Interact.SwipeCellClass.SwipeDirection.Right);
            yield return Wait.ObjectEnabled("Slots/Slot_2x4/SimpleChipGreen");
            yield return Wait.ObjectEnabled("Slots/Slot_2x4/Net_2x4");
            yield return GameplayPauseQuiteClose();
            yield return Wait.Seconds(1);
            Interact.SaveFPS("Gameplay_GameSpecificPieces_Nets_C24406_check pieces in Nets can't be shuffled, moved, swapped or fall");
        }

        
        /// <summary>
        /// Skipped by the Ignore attribute. It is the same pattern as the rainbow jar test, on
        /// level 231.
        /// </summary>
        [Timeout(2000000), EditorResolution(750, 1334), UnityTest, Ignore("Level changed")]
        public IEnumerator Gameplay_GameSpecificPieces_HoneyJars_C25013()
        {
            yield return ResetState();

            Interact.ResetFPS();
            Interact.ReplaceGameAssistant();

            Check.SetRandomSeed(100);
            yield return Interact.UpdateProgress(231);
            yield return Interact.MoveCameraToLevel(231, 30f, false);
            yield return StartLevel();
            // swap seed 100.1
            yield return Interact.SwipeCell(5, 7, Interact.SwipeCellClass.SwipeDirection.Right);
            // The jar in slot 5x6 must still be there after cell (5,7) is swiped right.
            yield return Wait.ObjectEnabled("Slots/Slot_5x6/HoneyJar_5x6");
            yield return Interact.SwipeCell(6, 5, Interact.SwipeCellClass.SwipeDirection.Top);
            // The jar is checked again after a vertical swipe on cell (6,5), so both swipe
            // directions are covered.
            yield return Wait.ObjectEnabled("Slots/Slot_5x6/HoneyJar_5x6");            
            // end
            yield return GameplayPauseQuiteClose();
            yield return Wait.Seconds(1);
            Interact.SaveFPS("Gameplay_GameSpecificPieces_HoneyJars_C25013_check Honey Jar is not swapable, moved or fall");
        }

        
        /// <summary>
        /// Plays level 343 and watches the dragon move from slot 2x3 to slot 5x3. Then four
        /// boosters are used, and after each one the dragon's idle animation object must be
        /// disabled.
        /// </summary>
        [Timeout(2000000), EditorResolution(750, 1334), UnityTest]
        public IEnumerator Gameplay_GameSpecificPieces_DragonsHoard_C25557()
        {
            yield return ResetState();

            Interact.ResetFPS();
            Interact.ReplaceGameAssistant();

            Check.SetRandomSeed(100);
            yield return Interact.UpdateProgress(343);
            Interact.CenterCameraToLevel(343);
            // Each booster count is set to one before the level is clicked, so all four buttons
            // can be used once in the level.
            yield return Interact.SetBoostersAmount(Boost.Type.IGBArrow, 1);
            yield return Interact.SetBoostersAmount(Boost.Type.IGBSuperCharmStar, 1);
            yield return Interact.SetBoostersAmount(Boost.Type.IGBSuperVolley, 1);
            yield return Interact.SetBoostersAmount(Boost.Type.IGBCharmBomb, 1);
            yield return MapLevelClick(343);
            yield return StartLevel();
            // These first two swipes are meant to provoke the dragon in slot 2x3.
            yield return Interact.SwipeCell(3, 1, Interact.SwipeCellClass.SwipeDirection.Top);
            yield return Interact.SwipeCell(2, 2, Interact.SwipeCellClass.SwipeDirection.Right);
            yield return Wait.ObjectEnabled("Slots/Slot_2x3/Dragon_2x3/dragon idle anim");  // dragon provoke & wakes up
            yield return Interact.SwipeCell(1, 2, Interact.SwipeCellClass.SwipeDirection.Right);
            yield return Interact.SwipeCell(7, 5, Interact.SwipeCellClass.SwipeDirection.Right);
            yield return Wait.ObjectEnabled("Slots/Slot_2x3/Dragon_2x3/dragon idle anim");  // idle again
            // The sound check starts before the next swipe, so the sound is caught even if it
            // begins during that swipe.
            AbstractAsyncWaiter dragonSoundWaiter = AsyncCheck.CheckSoundPlaying("dragon_return");  // start dragon sound
            yield return Interact.SwipeCell(7, 1, Interact.SwipeCellClass.SwipeDirection.Top, false);  // move up without waiting
            // The dragon is now looked up under slot 5x3, not 2x3, so landing means it has moved.
            yield return Check.AnimatorStateStarted("Slots/Slot_5x3/Dragon_5x3", "Dragon_Landing");  // landing
            yield return dragonSoundWaiter;  // wait for full dragon sound ending and dragon landing
            yield return Interact.SwipeCell(6, 5, Interact.SwipeCellClass.SwipeDirection.Top);
            // Waiting for the board to settle before the booster button is clicked.
            yield return Wait.GameFieldAnimationComplete();
            // test IGB CharmBomb
            yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_CharmBomb");  // charm bomb apply for X=2 Y=8
            // Applies the charm bomb at cell (2,8) after its button has been clicked.
            yield return Interact.ApplyIGBCharmBomb(2, 8);
            yield return Wait.ObjectDisabled("Slots/Slot_5x3/Dragon_5x3/dragon idle anim");  // landed & happy
            yield return Wait.GameFieldAnimationComplete();
            // test IGB SuperCharmStar
            yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_SuperCharmStar");  // super charm star apply for X=7 Y=1
            yield return Interact.ApplyIGBSuperCharmStar(7, 1);  // X=7 Y=1
            yield return Wait.ObjectDisabled("Slots/Slot_5x3/Dragon_5x3/dragon idle anim");  // landed & happy
            // Each booster step ends with this wait, so the next button click happens on a still
            // board.
            yield return Wait.GameFieldAnimationComplete();
            // test IGB SuperVolley
            yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_SuperVolley");  // super volley apply
            // SuperVolley takes no target cell, so only the button click comes before the check.
            yield return Wait.ObjectDisabled("Slots/Slot_5x3/Dragon_5x3/dragon idle anim");  // landed & happy
            yield return Wait.GameFieldAnimationComplete();
            // test IGB Arrow
            yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_Arrow");  // arrow apply for X=2 Y=8
            yield return Interact.ApplyIGBArrow(2, 8);  // X=2 Y=8
            // After the last booster there is no wait for the board to settle before the pause
            // menu is used.
            yield return Wait.ObjectDisabled("Slots/Slot_5x3/Dragon_5x3/dragon idle anim");  // landed & happy                    
            // end
            yield return GameplayPauseQuiteClose();
            yield return Wait.Seconds(1);
            // Saved after the one-second wait, as in the other tests.
            Interact.SaveFPS("Gameplay_GameSpecificPieces_DragonsHoard_C25557_check Dragon's Hoard transition from Unguarded to Guarded state");
        }
        
    }
}
