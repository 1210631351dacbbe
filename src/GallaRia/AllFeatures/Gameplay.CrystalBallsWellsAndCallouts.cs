/*
 * Coroutine UI tests, added to the partial Gameplay class, that drive the game through Interact,
 * pause on Wait conditions and assert with Check. Every test here yields ResetState first, calls
 * ResetFPS before its steps and SaveFPS after them, and names the SaveFPS record after the test.
 * The crystal ball and wishing well tests share one path: set progress, open a level, then step
 * through the start popup, challenge details, the field meter, the pause screen and the fail
 * dialog, checking the third target's image on each. The other tests play or wait on a level and
 * check labels, slots or sounds along the way.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Check = SyleRex.UITestTools.Check;
using Interact = SyleRex.UITestTools.Interact;
using Wait = SyleRex.UITestTools.Wait;
using AsyncCheck = SyleRex.UITestTools.AsyncCheck;
using UnityTest = SyleRex.UITestTools.UnityTestAttribute;
using Timeout = SyleRex.UITestTools.TimeoutAttribute;
using EditorResolution = SyleRex.UITestTools.EditorResolutionAttribute;


namespace GallaRia.AllFeatures
{

    public partial class Gameplay : TestBase
    {

        /// <summary>
        /// Opens level 312 and quits it through pause, so the crystal ball target is checked on
        /// every screen that lists targets without any move being made.
        /// </summary>
        [UnityTest, Timeout(2000000), EditorResolution(750, 1334)]
        public IEnumerator Gameplay_GameSpecificPieces_CrystalBalls_C25609()
        {
            yield return ResetState();

            Interact.ResetFPS();

            yield return Interact.UpdateProgress(312, Interact.UpdateProgressClass.ScoreCreationType.Random);
            Interact.CenterCameraToLevel(312);

            // Start level
            yield return MapLevelClick(312);
            yield return Wait.ObjectEnabled("UI/StartLevel", ignoreTimeScale: false);
            Check.SourceImage("UI/StartLevel/Targets/Target3/Target3", "crystal_ball_ui");

            // Accept challenge
            yield return Interact.ObsoleteWaitClickAndDelay(btn_play);
            yield return Wait.ObjectEnabled("UI/ChallengeDetails", ignoreTimeScale: false);
            Check.SourceImage("UI/ChallengeDetails/LayoutObject/MainPopup/CCBFile/Targets/Target3/Target3", "crystal_ball_ui");

            // Skip first lesson
            yield return Interact.ObsoleteWaitClickAndDelay(btn_go, 2);
            // No wait comes before these field checks; they rely on the extra delay argument given
            // with the Go click.
            Check.SourceImage("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_2/TargetPiece/Target", "crystal_ball_ui");
            // Read before any move is made, so the first part of the counter is expected to be
            // zero.
            Check.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_2/TargetPiece/CCLabelBMFontv2", "0/6");

            // Pause
            yield return Interact.ObsoleteWaitClickAndDelay(btn_gamefieldPause);
            yield return Wait.ObjectEnabled("UI/Paused", ignoreTimeScale: false);
            Check.SourceImage("UI/Paused/Targets/Target3/Target3", "crystal_ball_ui");
            // Quitting from the pause screen is what leads to the End_Failed dialog that is waited
            // for next.
            yield return Interact.ObsoleteWaitClickAndDelay(btn_pausedQuit);

            // Fail modal
            yield return Wait.ObjectEnabled("UI/End_Failed", ignoreTimeScale: false);
            Check.SourceImage("UI/End_Failed/CCBFile/TargetsPassFail/Target3", "crystal_ball_ui");
            yield return Interact.ObsoleteWaitClickAndDelay(btn_endFailedBtnX, 2);

            // Check
            yield return Wait.Seconds(1);

            Interact.SaveFPS("Gameplay_GameSpecificPieces_CrystalBalls_C25609_check level that contains and supports Crystal Balls");
        }



        /// <summary>
        /// Plays level 6 with a fixed seed and the move count forced low, then follows the end-game
        /// callouts until the success screen.
        /// </summary>
        [UnityTest, Timeout(2000000), EditorResolution(750, 1334)]
        public IEnumerator Gameplay_EndGameSequence_C26291()
        {
            yield return ResetState();

            Interact.ResetFPS();
            Interact.ReplaceGameAssistant();
            Check.SetRandomSeed(100);

            yield return Interact.UpdateProgress(7, Interact.UpdateProgressClass.ScoreCreationType.ThreeStar);
            yield return MapLevelClick(6);
            yield return StartLevel();

            // The first swipe waits for its animation; moves are then set to 4 and the second
            // swipe does not wait, so the test goes straight to waiting for the success animation.
            yield return Interact.SwipeCell(6, 4, Interact.SwipeCellClass.SwipeDirection.Right, true, 1);
            Interact.SetMovesCount(4);
            yield return Interact.SwipeCell(2, 4, Interact.SwipeCellClass.SwipeDirection.Right, waitForAnimComplete: false, delayAfterSwipe: 1f);

            yield return Wait.ObjectEnabled("UI/GameSuccessAnim(Clone)", 30, false);

            // The callout label is checked in order: +2 first, then the bomb in slot 3x0 must be
            // gone, then +6, so the test follows the sequence in which the callout changes.
            yield return Wait.TextMeshProEquals("Core/MatchCountAnim(Clone)/CCLabelBMFontv2",      "+2", 50);
            yield return Check.DoesNotExistOrDisabled("Slots/Slot_3x0/Bomb", 20);
            yield return Wait.TextMeshProEquals("Core/MatchCountAnim(Clone)/CCLabelBMFontv2",      "+6", 20);

            yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext, 2);
            yield return Wait.Seconds(1);

            Interact.SaveFPS("Gameplay_EndGameSequence_C26291_check collection callout when Capture Bomb replaces or explodes target pieces");
        }


        /// <summary>
        /// Starts level 6 and makes no move, letting the board shuffle, and checks that the dialog
        /// sound plays during that time.
        /// </summary>
        [UnityTest, Timeout(2000000), EditorResolution(750, 1334)]
        public IEnumerator Gameplay_CoreGameplay_Shuffling_C26315()
        {
            yield return ResetState();

            Interact.ResetFPS();

            yield return Interact.UpdateProgress(6, Interact.UpdateProgressClass.ScoreCreationType.Random);
            yield return MapLevelClick(6);
            yield return StartLevel();

            // The sound check is created before the shuffle wait and yielded only after it, so the
            // shuffle runs between the two.
            var soundWaiter1 = AsyncCheck.CheckSoundPlaying("dialog", 10);

            yield return Wait.WaitAndShuffle(10);
            yield return soundWaiter1;

            yield return GameplayPauseQuiteClose();
            yield return Wait.Seconds(1);

            Interact.SaveFPS("Gameplay_CoreGameplay_Shuffling_C26315_check the shuffle sound played when a shuffle occurs");
        }




         /// <summary>
         /// Same path as the crystal ball test, on level 627, with the water drop image expected on
         /// each screen and a meter of 0/15.
         /// </summary>
         [UnityTest, Timeout(2000000), EditorResolution(750, 1334)]
        public IEnumerator Gameplay_GameSpecificPieces_WishingWells_C46727()
        {
            yield return ResetState();

            Interact.ResetFPS();

            yield return Interact.UpdateProgress(627, Interact.UpdateProgressClass.ScoreCreationType.Random);
            Interact.CenterCameraToLevel(627);

            // Start level
            yield return MapLevelClick(627);
            yield return Wait.ObjectEnabled("UI/StartLevel", ignoreTimeScale: false);
            Check.SourceImage("UI/StartLevel/Targets/Target3/Target3", "water_drop_ui");

            // Accept challenge
            yield return Interact.ObsoleteWaitClickAndDelay(btn_play);
            yield return Wait.ObjectEnabled("UI/ChallengeDetails", ignoreTimeScale: false);
            Check.SourceImage("UI/ChallengeDetails/LayoutObject/MainPopup/CCBFile/Targets/Target3/Target3", "water_drop_ui");

            // Skip first lesson
            yield return Interact.ObsoleteWaitClickAndDelay(btn_go, 2);
            Check.SourceImage("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_2/TargetPiece/Target", "water_drop_ui");
            Check.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_2/TargetPiece/CCLabelBMFontv2", "0/15");

            // Pause
            yield return Interact.ObsoleteWaitClickAndDelay(btn_gamefieldPause);
            yield return Wait.ObjectEnabled("UI/Paused", ignoreTimeScale: false);
            Check.SourceImage("UI/Paused/Targets/Target3/Target3", "water_drop_ui");
            yield return Interact.ObsoleteWaitClickAndDelay(btn_pausedQuit);

            // Fail modal
            yield return Wait.ObjectEnabled("UI/End_Failed", ignoreTimeScale: false);
            Check.SourceImage("UI/End_Failed/CCBFile/TargetsPassFail/Target3", "water_drop_ui");
            yield return Interact.ObsoleteWaitClickAndDelay(btn_endFailedBtnX, 2);

            // Check
            yield return Wait.Seconds(1);

            Interact.SaveFPS("Gameplay_GameSpecificPieces_WishingWells_C46727_check level that contains and supports Wishing Wells and water drops");
        }


        [UnityTest, Timeout(2000000), EditorResolution(750, 1334)]
        public IEnumerator Gameplay_GameSpecificPieces_WishingWells_WishingWellInteraction_EndGameWishingWells_C46758()
        {
            yield return ResetState();

            Interact.ResetFPS();
            Interact.ReplaceGameAssistant();
            Check.SetRandomSeed(108);

            yield return Interact.UpdateProgress(630, Interact.UpdateProgressClass.ScoreCreationType.Random);
            Interact.CenterCameraToLevel(629);
            yield return MapLevelClick(629);
            yield return StartLevel();

            // Moves are set to one and collections are then completed; a bomb must appear in slot
            // 2x7 afterwards for the next wait to succeed.
            Interact.SetMovesCount(1);
            yield return Wait.WaitAndCompleteCollections();

            // Order matters: the bomb must first appear while the well stays enabled and holds no
            // drop, then the bomb must go away with the drop still absent.
            yield return Wait.ObjectEnabled("Slots/Slot_2x7/Bomb");
            Check.CheckEnabled("Slots/Slot_2x7/WishingWell_2x7");
            yield return Check.DoesNotExistOrDisabled("Slots/Slot_2x7/WishingWell_2x7/DropHolder/drop");

            yield return Check.DoesNotExistOrDisabled("Slots/Slot_2x7/Bomb");
            yield return Check.DoesNotExistOrDisabled("Slots/Slot_2x7/WishingWell_2x7/DropHolder/drop");

            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_2/TargetPiece/CCLabelBMFontv2_1","60/60");

            yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext, 2);
            yield return Wait.Seconds(1);

            Interact.SaveFPS("Gameplay_GameSpecificPieces_WishingWells_WishingWellInteraction_EndGameWishingWells_C46758_check Capture Bombs replace pieces on Wishing Wells and doesn't activete them");
        }
    }
}
