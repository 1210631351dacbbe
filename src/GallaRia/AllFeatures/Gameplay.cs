/*
 * Runs in-game UI tests for a match-three level screen, each written as a coroutine test method.
 * Every test resets state and the FPS counter, sets player progress, opens a level, then mixes
 * swipes, yielded waits and immediate checks on objects found by hierarchy path, such as chips in
 * named slots, TextMeshPro labels and animator states. Wait calls are yielded and poll up to a
 * limit, while most Check calls return at once, so each block of checks depends on the wait or
 * settled animation before it. Every test waits one second and saves FPS under its own method name
 * plus a note on what was observed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

using SyleRex.UITestTools;
using GallaRia;


namespace GallaRia.AllFeatures
{
    public partial class Gameplay : TestBase
    {
        /// <summary>
        /// The constructor does no work; each test builds its starting point itself by calling
        /// ResetState first.
        /// </summary>
        public Gameplay()
        {
        }


        /// <summary>
        /// All nine tests carry the same three attributes: a Timeout of 2000000, an editor
        /// resolution of 750 by 1334 that the hierarchy paths and swipe cells are run against, and
        /// UnityTest to mark the coroutine as a test.
        /// </summary>
        [SyleRex.UITestTools.Timeout(2000000)]
        [SyleRex.UITestTools.EditorResolution(750, 1334)]
        [SyleRex.UITestTools.UnityTest()]
        public IEnumerator Gameplay_CoreGameplay_C23935()
        {
            // ResetState and ResetFPS come first in every test, so the FPS figure saved at the end
            // covers only this test's steps.
            yield return ResetState();
            Interact.ResetFPS();
            // Progress is set to level 57, so the next call can centre the map camera on that
            // level before it is clicked.
            yield return Interact.UpdateProgress(57, Interact.UpdateProgressClass.ScoreCreationType.Random);
            Interact.CenterCameraToLevel(57);
            yield return MapLevelClick(57);
            yield return StartLevel();
            // The checks below are not yielded and run in the same frame. This wait, up to 20, for
            // the pause button is what makes sure the top UI exists before they run.
            yield return Wait.ObjectEnabled("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/btn pause/Btn_Pause/btn_pause", 20, false);
            Check.CheckEnabled("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/moves/MovesCount/moves header", true);
            // The moves header must read exactly "MOVES:", and the last argument stays false in
            // every text check in this file.
            Check.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/moves/MovesCount/moves header", "MOVES:", false);
            Check.CheckEnabled("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/moves/MovesCount/moves number", true);
            // Four boost buttons are checked by their frame child: CharmBomb, SuperCharmStar,
            // SuperVolley and Arrow.
            Check.CheckEnabled("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_CharmBomb/frame", true);
            Check.CheckEnabled("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_SuperCharmStar/frame", true);
            Check.CheckEnabled("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_SuperVolley/frame", true);
            Check.CheckEnabled("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_Arrow/frame", true);
            Check.CheckEnabled("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/match meter/MatchMeter/mask/match_meter_bar", true);
            Check.CheckEnabled("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/match meter/MatchMeter/Bonus Star/StarHover/CCBFile_2/Star2/face", true);
            // The root "Slots" object holds the board's slots, and later tests address chips under
            // it as Slot_NxM children.
            Check.CheckEnabled("Slots", true);
            // The bottom meter shows four target pieces, CCBFile through CCBFile_3, and each one
            // is checked for both its Target image and its label.
            Check.CheckEnabled("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/backbox_target_pieces", true);
            Check.CheckEnabled("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile/TargetPiece/Target", true);
            Check.CheckEnabled("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile/TargetPiece/CCLabelBMFontv2", true);
            Check.CheckEnabled("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_1/TargetPiece/Target", true);
            Check.CheckEnabled("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_1/TargetPiece/CCLabelBMFontv2", true);
            Check.CheckEnabled("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_2/TargetPiece/Target", true);
            Check.CheckEnabled("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_2/TargetPiece/CCLabelBMFontv2", true);
            Check.CheckEnabled("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_3/TargetPiece/Target", true);
            Check.CheckEnabled("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_3/TargetPiece/CCLabelBMFontv2", true);
            Check.CheckEnabled("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/bottom meter/BottomMeter/backbox_meter", true);
            // Six meter stars, CCBFile through CCBFile_5, are expected to be in their off state at
            // the start of the level.
            Check.CheckEnabled("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/bottom meter/BottomMeter/CCBFile/MeterStar/meter_star_off", true);
            Check.CheckEnabled("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/bottom meter/BottomMeter/CCBFile_1/MeterStar/meter_star_off", true);
            Check.CheckEnabled("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/bottom meter/BottomMeter/CCBFile_2/MeterStar/meter_star_off", true);
            Check.CheckEnabled("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/bottom meter/BottomMeter/CCBFile_3/MeterStar/meter_star_off", true);
            Check.CheckEnabled("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/bottom meter/BottomMeter/CCBFile_4/MeterStar/meter_star_off", true);
            Check.CheckEnabled("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/bottom meter/BottomMeter/CCBFile_5/MeterStar/meter_star_off", true);
            // Leaves the level through pause and quit. The same helper closes most tests in this
            // file before the final one-second wait.
            yield return GameplayPauseQuiteClose(true, true);
            yield return Wait.Seconds(1, false);

            // The FPS label is the method name followed by a note on what was inspected, the same
            // pattern every test uses.
            Interact.SaveFPS("Gameplay_CoreGameplay_C23935_observe the top bar, below the bar, the game board, the UI elements below the Game Board of the in-game UI");
        }

        [SyleRex.UITestTools.Timeout(2000000)]
        [SyleRex.UITestTools.EditorResolution(750, 1334)]
        [SyleRex.UITestTools.UnityTest()]
        public IEnumerator Gameplay_CoreGameplay_C23962()
        {
            yield return ResetState();
            Interact.ResetFPS();
            // ReplaceGameAssistant is always paired with a fixed SetRandomSeed in this file. The
            // exact chip colour expected in each named slot below is tied to seed 100.
            Interact.ReplaceGameAssistant();
            Check.SetRandomSeed(100);
            // Progress reaches 23, but level 20 is played first, and level 23 is played after the
            // first level is closed.
            yield return Interact.UpdateProgress(23, Interact.UpdateProgressClass.ScoreCreationType.Random);
            yield return MapLevelClick(20);
            yield return StartLevel();
            // Level 20's chip checks run right after StartLevel, with no animation wait, and they
            // expect purple, green and white in column-0 slots 5 to 7 and orange and blue
            // elsewhere.
            Check.CheckEnabled("Slots/Slot_0x5/SimpleChipPurple", true);
            Check.CheckEnabled("Slots/Slot_0x6/SimpleChipGreen", true);
            Check.CheckEnabled("Slots/Slot_0x7/SimpleChipWhite", true);
            Check.CheckEnabled("Slots/Slot_1x7/SimpleChipOrange", true);
            Check.CheckEnabled("Slots/Slot_7x4/SimpleChipBlue", true);
            yield return GameplayPauseQuiteClose(true, true);
            yield return MapLevelClick(23);
            yield return StartLevel();
            // Level 23's chip checks are made only after the field animation has finished, with a
            // limit of 10.
            yield return Wait.GameFieldAnimationComplete(10, true);
            Check.CheckEnabled("Slots/Slot_1x1/SimpleChipYellow", true);
            Check.CheckEnabled("Slots/Slot_3x1/SimpleChipRed", true);
            yield return GameplayPauseQuiteClose(true, true);
            yield return Wait.Seconds(1, false);

            Interact.SaveFPS("Gameplay_CoreGameplay_C23962_check the piece types displayed");
        }

        [SyleRex.UITestTools.Timeout(2000000)]
        [SyleRex.UITestTools.EditorResolution(750, 1334)]
        [SyleRex.UITestTools.UnityTest()]
        public IEnumerator Gameplay_CoreGameplay_C23965()
        {
            yield return ResetState();
            Interact.ResetFPS();
            // Level 1000 is used here; the progress update comes before the seed, unlike the
            // previous test.
            yield return Interact.UpdateProgress(1000, Interact.UpdateProgressClass.ScoreCreationType.Random);
            Interact.ReplaceGameAssistant();
            Check.SetRandomSeed(100);
            Interact.CenterCameraToLevel(1000);
            yield return MapLevelClick(1000);
            yield return StartLevel();
            yield return Wait.GameFieldAnimationComplete(10, true);
            // This swipe is followed by waiting for a purple chip to appear at Slot_4x0, which
            // shows that pieces have settled after the match.
            yield return Interact.SwipeCell(4, 3, Interact.SwipeCellClass.SwipeDirection.Right, true, 1);
            yield return Wait.ObjectEnabled("Slots/Slot_4x0/Chip_Purple", 20, false);
            // The retry helper restarts the level, and StartLevel must follow it before any swipe
            // or check on the board.
            yield return GameplayPauseQuiteRetry();
            yield return StartLevel();
            // Waits for the field animation to start before waiting for it to complete, so the
            // completion wait runs against the restarted board.
            yield return AsyncWait.StartWaitingForGameFieldAnimationStarted(10);
            yield return Wait.GameFieldAnimationComplete(10, true);
            // Two vertical swipes in a row; each is confirmed by a white chip appearing in column
            // 3, first at slot 5 and then at slot 2, before the next step.
            yield return Interact.SwipeCell(4, 4, Interact.SwipeCellClass.SwipeDirection.Top, true, 1);
            yield return Wait.ObjectEnabled("Slots/Slot_3x5/Chip_White", 20, false);
            yield return Interact.SwipeCell(4, 3, Interact.SwipeCellClass.SwipeDirection.Top, true, 1);
            yield return Wait.ObjectEnabled("Slots/Slot_3x2/Chip_White", 20, false);
            yield return GameplayPauseQuiteRetry();
            yield return StartLevel();
            yield return Wait.GameFieldAnimationComplete(10, true);
            // After this retry, no swipe is made; the test only waits for chips expected on the
            // freshly started board.
            yield return Wait.ObjectEnabled("Slots/Slot_5x3/Chip_Purple", 20, false);
            yield return Wait.ObjectEnabled("Slots/Slot_2x3/Chip_Green", 20, false);
            yield return GameplayPauseQuiteRetry();
            yield return StartLevel();
            yield return Wait.GameFieldAnimationComplete(10, true);
            // Eight slots of column 3, indices 0 to 7, are checked in order, ending with a
            // BuriedCrystal at Slot_3x7.
            yield return Wait.ObjectEnabled("Slots/Slot_3x0/Chip_White", 20, false);
            yield return Wait.ObjectEnabled("Slots/Slot_3x1/Chip_Green", 20, false);
            yield return Wait.ObjectEnabled("Slots/Slot_3x2/Chip_Green", 20, false);
            yield return Wait.ObjectEnabled("Slots/Slot_3x3/Chip_White", 20, false);
            yield return Wait.ObjectEnabled("Slots/Slot_3x4/Chip_Purple", 20, false);
            yield return Wait.ObjectEnabled("Slots/Slot_3x5/Chip_Green", 20, false);
            yield return Wait.ObjectEnabled("Slots/Slot_3x6/Chip_White", 20, false);
            yield return Wait.ObjectEnabled("Slots/Slot_3x7/BuriedCrystal", 20, false);
            yield return GameplayPauseQuiteClose(true, true);
            yield return Wait.Seconds(1, false);

            Interact.SaveFPS("Gameplay_CoreGameplay_C23965_check pices falling after match on the board");
        }

        [SyleRex.UITestTools.Timeout(2000000)]
        [SyleRex.UITestTools.EditorResolution(750, 1334)]
        [SyleRex.UITestTools.UnityTest()]
        public IEnumerator Gameplay_CoreGameplay_C23980()
        {
            yield return ResetState();
            Interact.ResetFPS();
            yield return Interact.UpdateProgress(20, Interact.UpdateProgressClass.ScoreCreationType.Random);
            Interact.ReplaceGameAssistant();
            Check.SetRandomSeed(100);
            yield return MapLevelClick(20);
            yield return StartLevel();
            // Setting the remaining moves to 5 puts the level into the low-moves state, so each
            // swipe should start the warning flash.
            Interact.SetMovesCount(5);
            // The Flash waiter is created before the swipe and yielded after it, so a flash that
            // starts while the swipe is still running is not missed.
            AbstractAsyncWaiter unityAnimationStartWaiter1 = AsyncWait.StartWaitingForUnityAnimation("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/moves/MovesCount", "MovesCount-Warning Flash", 10);
            yield return Interact.SwipeCell(4, 7, Interact.SwipeCellClass.SwipeDirection.Top, true, 1);
            yield return unityAnimationStartWaiter1;
            // After the flash, the Pulse animation on the same MovesCount object is awaited, with
            // a limit of 10.
            yield return AsyncWait.StartWaitingForUnityAnimation("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/moves/MovesCount", "MovesCount-Warning Pulse", 10);
            // The waiter is started again for the second swipe, since each waiter covers one
            // animation start.
            unityAnimationStartWaiter1 = AsyncWait.StartWaitingForUnityAnimation("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/moves/MovesCount", "MovesCount-Warning Flash", 10);
            yield return Interact.SwipeCell(1, 6, Interact.SwipeCellClass.SwipeDirection.Top, true, 1);
            yield return unityAnimationStartWaiter1;
            yield return AsyncWait.StartWaitingForUnityAnimation("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/moves/MovesCount", "MovesCount-Warning Pulse", 10);
            yield return GameplayPauseQuiteClose(true, true);
            yield return Wait.Seconds(1, false);

            Interact.SaveFPS("Gameplay_CoreGameplay_C23980_check the Moves Module flash signaling that the user has few turns remaining");
        }

        [SyleRex.UITestTools.Timeout(2000000)]
        [SyleRex.UITestTools.EditorResolution(750, 1334)]
        [SyleRex.UITestTools.UnityTest()]
        public IEnumerator Gameplay_CoreGameplay_PauseQuitFunctionality_C24340()
        {
            yield return ResetState();
            Interact.ResetFPS();
            Interact.ReplaceGameAssistant();
            // Seed 1 fixes the level 2 board that the "8/12" count further down depends on.
            Check.SetRandomSeed(1);
            yield return Interact.UpdateProgress(2, Interact.UpdateProgressClass.ScoreCreationType.Random);
            // Level 2 is reached through a helper that finishes the tutorial and opens the pause
            // menu, instead of MapLevelClick and StartLevel.
            yield return GameplayLevel2TutorialCompletePause();
            yield return Wait.ObjectEnabled("UI/Paused/BlockerTop", 20, false);
            yield return Wait.ObjectEnabled("UI/Paused/BlockerBottom", 20, false);
            yield return Wait.ObjectEnabled("UI/Paused/backbox_dialog_green", 20, false);
            Check.TextMeshProEquals("UI/Paused/CCLabelBMFontv2", "PAUSED", false);
            // btn_pausedQuit is a shared path field, reused for both the check and the click in
            // the next test.
            Check.CheckEnabled(btn_pausedQuit, true);
            Check.TextMeshProEquals("UI/Paused/btn quit/Btn_Quit/CCLabelBMFontv2", "Quit", false);
            Check.CheckEnabled("UI/Paused/btn options/Btn_Options", true);
            Check.CheckEnabled("UI/Paused/btn options/Btn_Options/icon_gear", true);
            Check.CheckEnabled("UI/Paused/btn resume/Btn_Resume", true);
            Check.TextMeshProEquals("UI/Paused/btn resume/Btn_Resume/CCLabelBMFontv2", "Resume", false);
            Check.CheckEnabled("UI/Paused/backbox_dialog_extension_red2", true);
            Check.TextMeshProEquals("UI/Paused/CCLabelBMFontv2_1", "Challenge", false);
            // The pause dialog shows the level's challenge: 14 moves to collect the target, and
            // the target count below must read "12".
            Check.TextMeshProEquals("UI/Paused/CCLabelBMFontv2_2", "Collect these Elements in 14 Moves:", false);
            Check.CheckEnabled("UI/Paused/Targets/backbox_target_pieces", true);
            Check.CheckEnabled("UI/Paused/Targets/Target1/Target1", true);
            Check.CheckEnabled("UI/Paused/Targets/Target1/Target1Count", true);
            Check.TextMeshProEquals("UI/Paused/Targets/Target1/Target1Count", "12", false);
            // Resume returns to the board. The trailing 0 and 20 are passed the same way to every
            // ObsoleteWaitClickAndDelay call here.
            yield return Interact.ObsoleteWaitClickAndDelay("UI/Paused/btn resume/Btn_Resume", 0, 20);
            yield return Interact.SwipeCell(2, 4, Interact.SwipeCellClass.SwipeDirection.Down, true, 1);
            // With seed 1, a single downward swipe at (2,4) should collect 8 of the 12 targets, so
            // the label must read "8/12", the same 12 the pause dialog showed.
            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile/TargetPiece/CCLabelBMFontv2", "8/12", 20, false, false);
            yield return GameplayPauseQuiteClose(true, true);
            yield return Wait.Seconds(1, false);

            Interact.SaveFPS("Gameplay_CoreGameplay_PauseQuitFunctionality_C24340_check Pause menu during gameplay");
        }

        [SyleRex.UITestTools.Timeout(2000000)]
        [SyleRex.UITestTools.EditorResolution(750, 1334)]
        [SyleRex.UITestTools.UnityTest()]
        public IEnumerator Gameplay_CoreGameplay_PauseQuitFunctionality_C24343()
        {
            yield return ResetState();
            Interact.ResetFPS();
            // No seed or assistant replacement here, since this test only walks through menus and
            // never checks chip positions.
            yield return Interact.UpdateProgress(2, Interact.UpdateProgressClass.ScoreCreationType.Random);
            yield return GameplayLevel2TutorialCompletePause();
            yield return Wait.ObjectEnabled("UI/Paused/BlockerTop", 20, false);
            yield return Wait.ObjectEnabled("UI/Paused/BlockerBottom", 20, false);
            yield return Wait.ObjectEnabled("UI/Paused/backbox_dialog_green", 20, false);
            Check.TextMeshProEquals("UI/Paused/CCLabelBMFontv2", "PAUSED", false);
            Check.CheckEnabled(btn_pausedQuit, true);
            Check.TextMeshProEquals("UI/Paused/btn quit/Btn_Quit/CCLabelBMFontv2", "Quit", false);
            Check.CheckEnabled("UI/Paused/btn options/Btn_Options", true);
            Check.CheckEnabled("UI/Paused/btn options/Btn_Options/icon_gear", true);
            Check.CheckEnabled("UI/Paused/btn resume/Btn_Resume", true);
            Check.TextMeshProEquals("UI/Paused/btn resume/Btn_Resume/CCLabelBMFontv2", "Resume", false);
            Check.CheckEnabled("UI/Paused/backbox_dialog_extension_red2", true);
            Check.TextMeshProEquals("UI/Paused/CCLabelBMFontv2_1", "Challenge", false);
            Check.TextMeshProEquals("UI/Paused/CCLabelBMFontv2_2", "Collect these Elements in 14 Moves:", false);
            Check.CheckEnabled("UI/Paused/Targets/backbox_target_pieces", true);
            Check.CheckEnabled("UI/Paused/Targets/Target1/Target1", true);
            Check.CheckEnabled("UI/Paused/Targets/Target1/Target1Count", true);
            Check.TextMeshProEquals("UI/Paused/Targets/Target1/Target1Count", "12", false);
            // Quitting from pause leads to the End_Failed dialog, whose title must read "Failed!".
            yield return Interact.ObsoleteWaitClickAndDelay(btn_pausedQuit, 0, 20);
            yield return Wait.ObjectEnabled("UI/End_Failed/backbox_dialog_green", 20, false);
            Check.TextMeshProEquals("UI/End_Failed/CCLabelBMFontv2_1", "Failed!", false);
            // Replay from the failed dialog starts the level again, so StartLevel must follow
            // before the pause button can be clicked.
            yield return Interact.ObsoleteWaitClickAndDelay(btn_endFailedReplay, 0, 20);
            yield return StartLevel();
            // The second pass pauses and quits again, and then closes the failed dialog with its X
            // button instead of the shared close helper.
            yield return Interact.ObsoleteWaitClickAndDelay(btn_gamefieldPause, 0, 20);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_pausedQuit, 0, 20);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_endFailedBtnX, 0, 20);
            yield return Wait.Seconds(1, false);

            Interact.SaveFPS("Gameplay_CoreGameplay_PauseQuitFunctionality_C24343_check Pause menu during gameplay");
        }

        [SyleRex.UITestTools.Timeout(2000000)]
        [SyleRex.UITestTools.EditorResolution(750, 1334)]
        [SyleRex.UITestTools.UnityTest()]
        public IEnumerator Gameplay_CoreGameplay_MatchingAndMatchTypes_C23944()
        {
            yield return ResetState();
            Interact.ResetFPS();
            Interact.ReplaceGameAssistant();
            Check.SetRandomSeed(100);
            yield return Interact.UpdateProgress(7, Interact.UpdateProgressClass.ScoreCreationType.Random);
            yield return MapLevelClick(7);
            yield return StartLevel();
            // A left swipe at (3,3) with seed 100 is expected to set off a match followed by a
            // cascade match.
            yield return Interact.SwipeCell(3, 3, Interact.SwipeCellClass.SwipeDirection.Left, true, 1);
            yield return Wait.GameFieldAnimationComplete(10, true);
            // After the board settles, six chips must be gone: three yellow at 2x2, 1x3 and 1x4,
            // and three purple at 1x5, 2x6 and 3x7.
            Check.DoesNotExist("Slots/Slot_2x2/SimpleChipYellow");
            Check.DoesNotExist("Slots/Slot_1x3/SimpleChipYellow");
            Check.DoesNotExist("Slots/Slot_1x4/SimpleChipYellow");
            Check.DoesNotExist("Slots/Slot_1x5/SimpleChipPurple");
            Check.DoesNotExist("Slots/Slot_2x6/SimpleChipPurple");
            Check.DoesNotExist("Slots/Slot_3x7/SimpleChipPurple");
            yield return GameplayPauseQuiteClose(true, true);
            yield return Wait.Seconds(1, false);

            Interact.SaveFPS("Gameplay_CoreGameplay_MatchingAndMatchTypes_C23944_check chip falling into a position which result in a (cascade) match");
        }

        [SyleRex.UITestTools.Timeout(2000000)]
        [SyleRex.UITestTools.EditorResolution(750, 1334)]
        [SyleRex.UITestTools.UnityTest()]
        public IEnumerator Gameplay_CoreGameplay_MatchingAndMatchTypes_C23945()
        {
            yield return ResetState();
            Interact.ResetFPS();
            yield return Interact.UpdateProgress(6, Interact.UpdateProgressClass.ScoreCreationType.Random);
            Interact.ReplaceGameAssistant();
            // Seed 101 gives the layout in which each of the two swipes below makes one straight
            // three-chip match.
            Check.SetRandomSeed(101);
            yield return MapLevelClick(6);
            yield return StartLevel();
            yield return Interact.SwipeCell(2, 6, Interact.SwipeCellClass.SwipeDirection.Top, true, 1);
            yield return Wait.GameFieldAnimationComplete(10, true);
            // The three blue chips all share second index 6 (1x6, 2x6, 3x6), a line match across
            // the first index.
            Check.DoesNotExist("Slots/Slot_1x6/SimpleChipBlue");
            Check.DoesNotExist("Slots/Slot_2x6/SimpleChipBlue");
            Check.DoesNotExist("Slots/Slot_3x6/SimpleChipBlue");
            yield return Interact.SwipeCell(5, 6, Interact.SwipeCellClass.SwipeDirection.Right, true, 1);
            yield return Wait.GameFieldAnimationComplete(10, true);
            // The three orange chips all share first index 4 (4x7, 4x6, 4x5), a line match along
            // the second index.
            Check.DoesNotExist("Slots/Slot_4x7/SimpleChipOrange");
            Check.DoesNotExist("Slots/Slot_4x6/SimpleChipOrange");
            Check.DoesNotExist("Slots/Slot_4x5/SimpleChipOrange");
            yield return GameplayPauseQuiteClose(true, true);
            yield return Wait.Seconds(1, false);

            Interact.SaveFPS("Gameplay_CoreGameplay_MatchingAndMatchTypes_C23945_check Match-3 horizontally and vertically, resulting in those chips being cleared from the board");
        }

        [SyleRex.UITestTools.Timeout(2000000)]
        [SyleRex.UITestTools.EditorResolution(750, 1334)]
        [SyleRex.UITestTools.UnityTest()]
        public IEnumerator Gameplay_CoreGameplay_MatchingAndMatchTypes_C23946()
        {
            yield return ResetState();
            Interact.ResetFPS();
            yield return Interact.UpdateProgress(9, Interact.UpdateProgressClass.ScoreCreationType.Random);
            Interact.ReplaceGameAssistant();
            Check.SetRandomSeed(106);
            yield return MapLevelClick(9);
            yield return StartLevel();
            // Unlike the other swipes in this file, these pass false and 0 as the last two
            // arguments.
            yield return Interact.SwipeCell(3, 5, Interact.SwipeCellClass.SwipeDirection.Top, false, 0);
            // A four-chip match should start the "4 Tile" state on the enchantment effect under
            // M4HEnchanter; this check is yielded, unlike most checks.
            yield return Check.AnimatorStateStarted("M4HEnchanter/SpecialMatchEffect_Tile4(Clone)", "4 Tile", 10);
            // Each four-match adds 4 to the target counter: it goes from 0 to 4 of 50 here, then
            // to 8 of 50 after the second swipe.
            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile/TargetPiece/CCLabelBMFontv2", "4/50", 20, false, false);
            yield return Interact.SwipeCell(5, 3, Interact.SwipeCellClass.SwipeDirection.Right, false, 0);
            // The second four-match is checked under M4VEnchanter, where the "3 Tile" state is
            // expected to start.
            yield return Check.AnimatorStateStarted("M4VEnchanter/SpecialMatchEffect_Tile3(Clone)", "3 Tile", 10);
            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile/TargetPiece/CCLabelBMFontv2", "8/50", 20, false, false);
            yield return GameplayPauseQuiteClose(true, true);
            yield return Wait.Seconds(1, false);

            Interact.SaveFPS("Gameplay_CoreGameplay_MatchingAndMatchTypes_C23946_check Match-4 and an 'Enchantment' visual effect applied to the match.");
        }
    }
}
