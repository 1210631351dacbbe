/*
 * Drives the game's UI through scripted play and checks what the screen shows, as three coroutine
 * tests in one part of the Gameplay test class. Each test follows the same order: reset state and
 * FPS tracking, replace the game assistant, fix a random seed, set player progress, open a level
 * and then alternate swipes with waits on animations, animator states and target-counter labels.
 * Every level is left through GameplayPauseQuiteClose or GameplayPauseQuiteRetry before the next
 * one opens. The FPS figures gathered along the way are saved under a long descriptive key. The
 * first test visits many levels in turn, and the other two check the Multiplier piece.
 */
using System;
using System.Collections;
using SyleRex.UITestTools;
using UnityEngine;
using Random = System.Random;

namespace GallaRia.AllFeatures {
    public partial class Gameplay : TestBase {

        /// <summary>
        /// Runs many level checks in sequence in one coroutine, so a failure in any section stops
        /// all later sections. The NUnit Timeout value is in milliseconds, which gives 2,000,000
        /// ms, or about 33 minutes, for the whole run. EditorResolution fixes the portrait size
        /// that the slot and UI object paths below are expected to match.
        /// </summary>
        [UnityTest][Timeout(2000000)][EditorResolution(750,1334)] public IEnumerator Gameplay_CoreGameplay_MatchingAndMatchTypes_C24338() {
            // ResetState is awaited before FPS tracking is reset, so frames from the reset are not
            // part of the saved figures.
            yield return ResetState();
            Interact.ResetFPS();

            Interact.ReplaceGameAssistant();

            // Checking checkmark swapping after clear target pieces
            // NOTE Checking some particele effects and only once (rest of pieces just cleared in same way)
            Check.SetRandomSeed(104); // only for 6x6

            // Progress is set once for the whole test and must cover every level opened below, the
            // highest of which is 500.
            yield return Interact.UpdateProgress(500, Interact.UpdateProgressClass.ScoreCreationType.Random);
            yield return Interact.MoveCameraToLevel(79);
            yield return StartLevel();

            // Both animation waiters are created before the swipe and awaited only after it, so a
            // destroy animation that starts while the swipe is running can still be seen. Awaiting
            // the fly handle first and then the pop handle means the test moves on only after both
            // have been observed.
            var fruitpop = AsyncWait.StartWaitingForUnityAnimation("Slots/Slot_6x6/Fruit", "DestroyingPop");
            var fruitfly = AsyncWait.StartWaitingForUnityAnimation("Slots/Slot_6x6/Fruit", "DestroyingFly");
            yield return Interact.SwipeCell(7, 6, Interact.SwipeCellClass.SwipeDirection.Right);
            yield return fruitfly;
            yield return fruitpop;

            // The label is compared as an exact string in collected/target form, so one extra or
            // missing collected piece, for example 4/25 instead of 3/25, makes this wait fail.
            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_2/TargetPiece/CCLabelBMFontv2", "3/25");

            // The waiters name the slot where the matched chip sits, here Slot_4x5, so the swipe
            // must actually produce a match at that cell for the animation to be seen.
            var pieceBluepop1 = AsyncWait.StartWaitingForUnityAnimation("Slots/Slot_4x5/SimpleChipBlue", "DestroyingPop");
            var pieceBluefly = AsyncWait.StartWaitingForUnityAnimation("Slots/Slot_4x5/SimpleChipBlue", "DestroyingFly");
            yield return Interact.SwipeCell(3, 6, Interact.SwipeCellClass.SwipeDirection.Right);
            yield return pieceBluefly;
            yield return pieceBluepop1;

            // The CCBFile suffix picks which target counter is read; this level has at least three
            // (CCBFile, CCBFile_1, CCBFile_2), each checked after the swipe that feeds it.
            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile/TargetPiece/CCLabelBMFontv2", "3/20");

            var pieceYellowpop = AsyncWait.StartWaitingForUnityAnimation("Slots/Slot_6x5/SimpleChipYellow", "DestroyingPop");
            var pieceYellowfly = AsyncWait.StartWaitingForUnityAnimation("Slots/Slot_6x5/SimpleChipYellow", "DestroyingFly");
            yield return Interact.SwipeCell(6, 7, Interact.SwipeCellClass.SwipeDirection.Right);
            yield return pieceYellowfly;
            yield return pieceYellowpop;

            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_1/TargetPiece/CCLabelBMFontv2", "3/20");

            // Closing through the pause menu returns to the map, which the next MoveCameraToLevel
            // and StartLevel pair depends on.
            yield return GameplayPauseQuiteClose();

            // Check matching piece that drops from powerup
            // NOTE Checking some particele effects and only once (rest of pieces just cleared in same way)
            yield return Interact.MoveCameraToLevel(18);
            yield return StartLevel();

            // The yellow-named handles are reused here for the purple chip at Slot_6x7, and they
            // now hold the new waiters for this level.
            pieceYellowpop = AsyncWait.StartWaitingForUnityAnimation("Slots/Slot_6x7/SimpleChipPurple", "DestroyingPop");
            pieceYellowfly = AsyncWait.StartWaitingForUnityAnimation("Slots/Slot_6x7/SimpleChipPurple", "DestroyingFly");
            yield return Interact.SwipeCell(7, 7, Interact.SwipeCellClass.SwipeDirection.Top);
            yield return pieceYellowfly;
            yield return pieceYellowpop;

            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_2/TargetPiece/CCLabelBMFontv2", "3/15");

            var pieceRedpop = AsyncWait.StartWaitingForUnityAnimation("Slots/Slot_6x6/SimpleChipRed", "DestroyingPop");
            var pieceRedfly = AsyncWait.StartWaitingForUnityAnimation("Slots/Slot_6x6/SimpleChipRed", "DestroyingFly");
            yield return Interact.SwipeCell(5, 6, Interact.SwipeCellClass.SwipeDirection.Top);
            yield return pieceRedfly;
            yield return pieceRedpop;

            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_1/TargetPiece/CCLabelBMFontv2", "3/15");

            // These two swipes have no waiters and only set up the board for the swipe at 4,1,
            // whose green chip match at Slot_4x0 is then awaited.
            yield return Interact.SwipeCell(2, 1, Interact.SwipeCellClass.SwipeDirection.Top);
            yield return Interact.SwipeCell(4, 2, Interact.SwipeCellClass.SwipeDirection.Top);
            var pieceGreenpop = AsyncWait.StartWaitingForUnityAnimation("Slots/Slot_4x0/SimpleChipGreen", "DestroyingPop");
            var pieceGreenfly = AsyncWait.StartWaitingForUnityAnimation("Slots/Slot_4x0/SimpleChipGreen", "DestroyingFly");
            yield return Interact.SwipeCell(4, 1, Interact.SwipeCellClass.SwipeDirection.Right);
            yield return pieceGreenfly;
            yield return pieceGreenpop;

            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile/TargetPiece/CCLabelBMFontv2", "3/15");

            yield return GameplayPauseQuiteClose();

            //Check piece that is going to fall down is updating Blocker below to be able to flow through it correctly
            // NOTE Checking some particele effects and only once (rest of pieces just cleared in same way)
            yield return Interact.MoveCameraToLevel(136);
            yield return StartLevel();

            var pieceWhitepop = AsyncWait.StartWaitingForUnityAnimation("Slots/Slot_7x7/SimpleChipWhite", "DestroyingPop");
            var pieceWhitefly = AsyncWait.StartWaitingForUnityAnimation("Slots/Slot_7x7/SimpleChipWhite", "DestroyingFly");
            // This swipe passes extra arguments that the plain swipes above leave out; the same
            // forms, with true or false and a count, come back in later sections.
            yield return Interact.SwipeCell(6, 8, Interact.SwipeCellClass.SwipeDirection.Down, true, 2);
            yield return pieceWhitefly;
            yield return pieceWhitepop;

            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_1/TargetPiece/CCLabelBMFontv2", "3/45");

            // No animation waiter is created here, and the result is checked afterwards through
            // animator states on the bean plot instead.
            yield return Interact.SwipeCell(5, 3, Interact.SwipeCellClass.SwipeDirection.Right, false, 0);

            // The parent BeanPlot state is checked before the state of its spawned BeanSprout
            // child, whose path includes the (Clone) suffix of an instantiated object.
            yield return Check.AnimatorStateStarted("Slots/Slot_4x4/BeanPlot_4x4", "Grow");
            yield return Check.AnimatorStateStarted("Slots/Slot_4x4/BeanPlot_4x4/Sprout/BeanSprout(Clone)", "Default Timeline");

            // A fourth counter, CCBFile_3, exists on this level and is checked at 2/30 after the
            // bean plot grows.
            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_3/TargetPiece/CCLabelBMFontv2", "2/30");

            var pieceOrangepop = AsyncWait.StartWaitingForUnityAnimation("Slots/Slot_1x0/SimpleChipOrange", "DestroyingPop");
            var pieceOrangefly = AsyncWait.StartWaitingForUnityAnimation("Slots/Slot_1x0/SimpleChipOrange", "DestroyingFly");
            yield return Interact.SwipeCell(4, 1, Interact.SwipeCellClass.SwipeDirection.Right);
            yield return pieceOrangefly;
            yield return pieceOrangepop;

            // CCBFile and CCBFile_1 on this level both have a target of 45 but are separate
            // counters, one reading 3/45 earlier and this one 6/45.
            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile/TargetPiece/CCLabelBMFontv2", "6/45");

            yield return GameplayPauseQuiteClose();

            // Check Special powerup - Vertical and Horizontal lightening - NOTE enchanting pieces chances are randomized. To exclude instability lets put random seed.
            Check.SetRandomSeed(106);// only for 6x7
            // The seed is set just before this level opens, so the piece layout there comes from
            // seed 106 and not from where earlier levels left the generator.
            yield return Interact.MoveCameraToLevel(225);
            yield return StartLevel();

            // Four setup swipes are made in a fixed order before the final swipe at 2,3; changing
            // their order or the seed changes which pieces exist when the honey jar is reached.
            yield return Interact.SwipeCell(6, 5, Interact.SwipeCellClass.SwipeDirection.Right, true, 1);

            yield return Interact.SwipeCell(2, 6, Interact.SwipeCellClass.SwipeDirection.Down, true, 1);

            yield return Interact.SwipeCell(6, 6, Interact.SwipeCellClass.SwipeDirection.Right, true, 1);

            yield return Interact.SwipeCell(6, 6, Interact.SwipeCellClass.SwipeDirection.Right, true, 2);

            yield return Interact.SwipeCell(2, 3, Interact.SwipeCellClass.SwipeDirection.Right, false, 0);

            // This check passes an extra numeric argument that the other animator checks mostly
            // leave out, and it is kept as written.
            yield return Check.AnimatorStateStarted("Slots/Slot_0x4/HoneyJar_0x4", "FlyRotate", 30);

            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_2/TargetPiece/CCLabelBMFontv2", "1/4");

            yield return GameplayPauseQuiteClose();

            // Check line of chicken fall alligned
            // NOTE To speedup test, set hearts before entering level that is containing features that we need
            Interact.SetHearts(5);
            yield return Interact.MoveCameraToLevel(343);
            yield return StartLevel();

            // The first swipe prepares the board, and the second swipe, made with false, leads to
            // the dragon coin-collect state checked next.
            yield return Interact.SwipeCell(5, 5, Interact.SwipeCellClass.SwipeDirection.Top);

            yield return Interact.SwipeCell(4, 8, Interact.SwipeCellClass.SwipeDirection.Right, false);

            yield return Check.AnimatorStateStarted("Slots/Slot_2x6/Dragon_2x6", "Dragon_CoinCollect");

            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_2/TargetPiece/CCLabelBMFontv2", "1/50");

            yield return GameplayPauseQuiteClose();

            //Check Magic Carpet
            // NOTE need different color pieces to increate probability of carpet generation
            Check.SetRandomSeed(106);// only for 6x7
            yield return Interact.MoveCameraToLevel(500);
            yield return StartLevel();

            yield return Interact.SwipeCell(4, 5, Interact.SwipeCellClass.SwipeDirection.Top);

            yield return Interact.SwipeCell(7, 2, Interact.SwipeCellClass.SwipeDirection.Right, false, 0);

            yield return Check.AnimatorStateStarted("Slots/Slot_7x2/MagicCarpet_2x5", "Collected");

            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_2/TargetPiece/CCLabelBMFontv2", "1/12");

            yield return GameplayPauseQuiteClose();

            //Check Chest
            yield return Interact.MoveCameraToLevel(45);
            yield return StartLevel();

            // The swipe at 1,3 to the right is made twice, with a swipe at 2,4 in between; the
            // last one passes false and comes before the chest timeline check.
            yield return Interact.SwipeCell(1, 3, Interact.SwipeCellClass.SwipeDirection.Right);

            yield return Interact.SwipeCell(2, 4, Interact.SwipeCellClass.SwipeDirection.Right);

            yield return Interact.SwipeCell(1, 3, Interact.SwipeCellClass.SwipeDirection.Right, false);

            yield return Check.AnimatorStateStarted("Slots/Slot_6x1/Chest_6x1/Chest_Tier1(Clone)", "Default Timeline");

            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_1/TargetPiece/CCLabelBMFontv2", "1/4");

            yield return GameplayPauseQuiteClose();

            //Check Torch closing blocker on the opposite side of the level
            yield return Interact.MoveCameraToLevel(13);
            yield return StartLevel();

            yield return Interact.SwipeCell(7, 3, Interact.SwipeCellClass.SwipeDirection.Right, false, 0);

            // The flame animation is confirmed first, then the torch object must be enabled,
            // before the target counter is read.
            yield return Check.AnimatorStateStarted("Slots/Slot_6x1/Torch_6x1/CCBFile/FlameTongues", "Default Timeline");

            yield return Wait.ObjectEnabled("Slots/Slot_6x1/Torch_6x1", 20);

            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_3/TargetPiece/CCLabelBMFontv2", "1/6");

            yield return GameplayPauseQuiteClose();

            //Check Pirate Map
            yield return Interact.MoveCameraToLevel(27);
            yield return StartLevel();

            yield return Interact.SwipeCell(4, 7, Interact.SwipeCellClass.SwipeDirection.Top, false, 0);

            yield return Check.AnimatorStateStarted("Slots/Slot_1x6/SimpleChipOrange/piece/bubble", "Pop");

            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_2/TargetPiece/CCLabelBMFontv2", "1/15");

            yield return GameplayPauseQuiteClose();

            //Check Crystal ball
            Interact.SetHearts(5);
            yield return Interact.MoveCameraToLevel(450);
            yield return StartLevel();

            yield return Interact.SwipeCell(5, 4, Interact.SwipeCellClass.SwipeDirection.Top, false, 0);

            // The crystal ball check waits for a named explosion state, and the CCBFile_3 counter
            // is then expected at 5/25.
            yield return Check.AnimatorStateStarted("Slots/Slot_3x7/CrystalBall_3x7", "ball 2 explosion", 20);

            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_3/TargetPiece/CCLabelBMFontv2", "5/25");

            yield return GameplayPauseQuiteClose();

            //Check Sequins Mirror
            yield return Interact.MoveCameraToLevel(462);
            yield return StartLevel();

            yield return Wait.Seconds(3);// make mirror hide and become active

            yield return Interact.SwipeCell(4, 2, Interact.SwipeCellClass.SwipeDirection.Right);

            yield return Interact.SwipeCell(8, 3, Interact.SwipeCellClass.SwipeDirection.Top, false, 0);

            // The mirror state is checked only after the three-second wait and two swipes, since
            // the earlier comment notes the mirror must first hide and become active.
            yield return Check.AnimatorStateStarted("Slots/Slot_4x3/Mirror_4x3", "TransferExplode");

            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_2/TargetPiece/CCLabelBMFontv2", "1/4");

            yield return GameplayPauseQuiteClose();

            //Suspend Runestone
            Check.SetRandomSeed(104);// only for 6x6
            yield return Interact.MoveCameraToLevel(420);
            yield return StartLevel();

            yield return Interact.SwipeCell(3, 6, Interact.SwipeCellClass.SwipeDirection.Top, false, 0);
            
            // The runestone's Hide state is the sign of the effect checked here, followed by the
            // CCBFile_3 counter at 1/16.
            yield return Check.AnimatorStateStarted("Slots/Slot_1x4/RunestoneOrange_1x4", "Hide");

            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_3/TargetPiece/CCLabelBMFontv2", "1/16");

            yield return GameplayPauseQuiteClose();

            //Check Enchanting
            yield return Interact.MoveCameraToLevel(6);
            yield return StartLevel();
            
            // Checkpoint check enchanting concerning child of grid - if we change grid there will be error, piece - check whether animation would happening on child and wont throw error
            var eanchanted1Pop = AsyncWait.StartWaitingForUnityAnimation("Slots/Slot_1x2/SimpleChipBlue", "Enchanting");
            var eanchanted2Pop = AsyncWait.StartWaitingForUnityAnimation("Slots/Slot_2x3/SimpleChipBlue", "Enchanting");
            var eanchanted3Pop = AsyncWait.StartWaitingForUnityAnimation("Slots/Slot_2x4/SimpleChipBlue", "Enchanting");
            yield return Interact.SwipeCell(6, 4, Interact.SwipeCellClass.SwipeDirection.Right, false, 0);
            yield return eanchanted3Pop;
            yield return eanchanted2Pop;
            yield return eanchanted1Pop;

            // Two more swipes follow with counter checks in between, so each label value below is
            // reached only after all the swipes before it.
            yield return Interact.SwipeCell(2, 3, Interact.SwipeCellClass.SwipeDirection.Right);

            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_1/TargetPiece/CCLabelBMFontv2", "6/15");

            yield return Interact.SwipeCell(6, 2, Interact.SwipeCellClass.SwipeDirection.Top);

            // This label is CCLabelBMFontv2_1 and not CCLabelBMFontv2, and it is expected to read
            // 17/15, so the count is allowed to go past the target.
            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_1/TargetPiece/CCLabelBMFontv2_1", "17/15");

            // The check mark is enabled once the target has been passed, and this wait stops the
            // test if it does not appear.
            yield return Wait.ObjectEnabled("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_1/TargetPiece/check_mark", 20);

            yield return Interact.SwipeCell(2, 4, Interact.SwipeCellClass.SwipeDirection.Right);

            // One more swipe raises the same counter from 17 to 23 over a target of 15, showing
            // that collection keeps counting after completion.
            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_1/TargetPiece/CCLabelBMFontv2_1", "23/15");

            yield return GameplayPauseQuiteClose();

            // A short pause after closing the level comes before the FPS data is saved.
            yield return Wait.Seconds(1);

            // The key joins the test name and a description, and the other tests in this file
            // build their keys the same way.
            Interact.SaveFPS("Gameplay_CoreGameplay_MatchingAndMatchTypes_C24338_check match of pieces that correspond to the Target Objective and it's collection value");
        }

        /// <summary>
        /// Plays two swipes on level 58 and checks, after each swipe, that a multiplier object
        /// exists and is enabled at the slot path given.
        /// </summary>
        [UnityTest][Timeout(2000000)][EditorResolution(750,1334)] public IEnumerator Gameplay_GameSpecificPieces_Multiplier_C24377() {
            yield return ResetState();
            Interact.ResetFPS();

            Interact.ReplaceGameAssistant();

            // The seed is set before UpdateProgress and MoveCameraToLevel, so level 58 opens with
            // a layout fixed by seed 100.
            Check.SetRandomSeed(100); // only for 6x6

            yield return Interact.UpdateProgress(58, Interact.UpdateProgressClass.ScoreCreationType.Random);
            yield return Interact.MoveCameraToLevel(58);
            yield return StartLevel();

            yield return Interact.SwipeCell(1, 3, Interact.SwipeCellClass.SwipeDirection.Right);

            // The slot path holds the multiplier's coordinates, so this wait passes only if the
            // multiplier is still under Slot_1x2 after the swipe.
            yield return Wait.ObjectEnabled("Slots/Slot_1x2/Multiplier2X_1x2");

            yield return Interact.SwipeCell(2, 2, Interact.SwipeCellClass.SwipeDirection.Right);

            // A second multiplier is checked at Slot_3x4 after a swipe that does not start on its
            // cell.
            yield return Wait.ObjectEnabled("Slots/Slot_3x4/Multiplier2X_3x4");

            yield return GameplayPauseQuiteClose();

            yield return Wait.Seconds(1);

            Interact.SaveFPS("Gameplay_GameSpecificPieces_Multiplier_C24377_check Multiplier is not swapable, moved or fall");
        }

        /// <summary>
        /// Checks a multiplier's glow and one target counter twice: once after a plain swipe, and
        /// again after a retry that uses the SuperCharmStar booster.
        /// </summary>
        [UnityTest][Timeout(2000000)][EditorResolution(750,1334)] public IEnumerator Gameplay_GameSpecificPieces_Multiplier_C24386() {
            yield return ResetState();
            Interact.ResetFPS();

            Interact.ReplaceGameAssistant();

            Check.SetRandomSeed(100); // only for 6x6

            yield return Interact.UpdateProgress(67, Interact.UpdateProgressClass.ScoreCreationType.Random);
            // The booster amount is set to 1 before the level opens, so the booster button can be
            // used after the retry below.
            yield return Interact.SetBoostersAmount(Boost.Type.IGBSuperCharmStar, 1);
            // This test opens its level by centring the camera and clicking the map entry, not
            // through MoveCameraToLevel.
            Interact.CenterCameraToLevel(67);
            yield return MapLevelClick(67);
            yield return StartLevel();

            yield return Interact.SwipeCell(4, 7, Interact.SwipeCellClass.SwipeDirection.Right, false);

            // The glow child of the multiplier at Slot_5x5 must be missing or disabled after the
            // swipe, and the counter that follows must read exactly 3/70.
            yield return Check.DoesNotExistOrDisabled("Slots/Slot_5x5/Multiplier2X_5x5/multiplier_x2_glow");

            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_1/TargetPiece/CCLabelBMFontv2", "3/70");

            // Retry sends the test back to the level start, and StartLevel is called again to
            // begin the second attempt.
            yield return GameplayPauseQuiteRetry();

            yield return StartLevel();

            // The booster button is pressed before ApplyIGBSuperCharmStar targets cell 6,5, and
            // only then is the swipe at 2,4 made.
            yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_SuperCharmStar");

            yield return Interact.ApplyIGBSuperCharmStar(6, 5);

            yield return Interact.SwipeCell(2, 4, Interact.SwipeCellClass.SwipeDirection.Top, false);

            yield return Check.DoesNotExistOrDisabled("Slots/Slot_5x5/Multiplier2X_5x5/multiplier_x2_glow");

            // With the booster applied, the same counter must read 12/70 while the glow must still
            // be absent.
            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_1/TargetPiece/CCLabelBMFontv2", "12/70");

            yield return GameplayPauseQuiteClose();

            yield return Wait.Seconds(1);

            // The key records the description of this multiplier case, following the same pattern
            // as the other tests.
            Interact.SaveFPS("Gameplay_GameSpecificPieces_Multiplier_C24386_check adjacent match and adjacent enchanted piece are not affected by the walled side of the Multiplier");
        }
    }
}
