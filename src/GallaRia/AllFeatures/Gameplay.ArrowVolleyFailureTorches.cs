/*
 * Runs scripted play-mode coroutines that drive the game UI and board and check the result through
 * hierarchy paths, animator states, sounds and on-screen text. Each test first resets state and
 * the frame-rate record. It then sets progress or resources, opens a map level and starts it. It
 * acts through swipes and clicks, and waits on expected objects, each wait bounded by its timeout.
 * Every step is yielded in order, so a click or swipe runs only after the previous check has
 * finished. The tests share helpers on the Gameplay partial class (ResetState, MapLevelClick,
 * StartLevel, GameplayPauseQuiteClose) and end by saving the frame-rate record under a label built
 * from the test name.
 */
using System;
using System.Collections;
using SyleRex.UITestTools;
using Sirenix.OdinInspector;

namespace GallaRia.AllFeatures
{
    public partial class Gameplay : TestBase
    {
        /// <summary>
        /// One coroutine replays roughly twenty level starts, which is why it carries the large
        /// timeout; the fixed editor resolution keeps every path-based click and check running
        /// against the same screen layout.
        /// </summary>
        [Timeout(2000000)]
        [EditorResolution(750, 1334)]
        [UnityTest]
        public IEnumerator Gameplay_Boosts_BoostInGameActivation_PreGameBoosts_C23942()
        {
            // The frame-rate record is reset after ResetState, so the frames spent resetting are
            // left out of the figure saved at the end.
            yield return ResetState();
            Interact.ResetFPS();

            // Only these three pre-game boosts are stocked. Arrow Volley gets 50 because it is
            // selected in all 19 level starts below; the 3 Moves and wand slots are each selected
            // only once, in the level 18 block.
            yield return Interact.SetBoostersAmount(Boost.Type.PGB3Moves, 4);
            yield return Interact.SetBoostersAmount(Boost.Type.PGBMagicWand, 2);
            yield return Interact.SetBoostersAmount(Boost.Type.PGBArrowVolley, 50);
            // Turns off the tutorial flag for the in-game Super Volley boost before its button is
            // tapped in the first level.
            yield return Interact.SetBoosterTutorial(Boost.Type.IGBSuperVolley, false);
            Interact.SetGold(18);
            Interact.SetHearts(50);
            // check Arrow Volley PGB (prioritization, effects, target objects)
            yield return Interact.UpdateProgress(21);
            // With only slot 3 (Arrow Volley) selected, the in-game Super Volley button is tapped
            // after the start, and the test then waits for an Arrow(Clone) to enter its Intro
            // state.
            yield return MapLevelClick(21);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot3/Btn_PreGameBoost_ArrowVolley(Clone)", 0f, 20f);
            yield return StartLevel();
            yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_SuperVolley", 0f, 20f);
            yield return Check.AnimatorStateStarted("Arrow(Clone)", "Intro", 10f);
            // Each level block ends the same way: wait for board animations to settle, then pause
            // and quit back to the map so the next block can open another level.
            yield return Wait.GameFieldAnimationComplete(30f, true);
            yield return GameplayPauseQuiteClose();

            yield return Interact.UpdateProgress(18);
            // All three pre-game slots are selected here. The checks that follow expect the wand's
            // Cross Screen state first, then the arrow Intro, then the 3 Moves intro timeline,
            // which is the activation order being verified.
            yield return MapLevelClick(18);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot1/Btn_PreGameBoost_3Moves(Clone)", 0f, 20f);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)", 0f, 20f);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot3/Btn_PreGameBoost_ArrowVolley(Clone)", 0f, 20f);
            yield return StartLevel();
            yield return Check.AnimatorStateStarted("WandAnim(Clone)", "Cross Screen", 10f);
            // The sound check is started as a separate handle before waiting on the arrow Intro,
            // so an arrow_boost sound that begins during that wait is still seen. The handle is
            // yielded only after the Intro check.
            var soundCheck = AsyncCheck.CheckSoundPlaying("arrow_boost", 30f);
            yield return Check.AnimatorStateStarted("Arrow(Clone)", "Intro", 10f);
            yield return soundCheck;
            yield return Check.AnimatorStateStarted("Boost_3Moves_Intro(Clone)", "Default Timeline", 20f);
            yield return Wait.GameFieldAnimationComplete(30f, true);
            yield return GameplayPauseQuiteClose();

            // From here on each block repeats one pattern: set progress to the level, fix the
            // random seed, move the camera to that level, select Arrow Volley in slot 3, start,
            // and let the board settle. Only the level number and the seed change between blocks.
            yield return Interact.UpdateProgress(21);
            Check.SetRandomSeed(1);
            yield return Interact.MoveCameraToLevel(21);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot3/Btn_PreGameBoost_ArrowVolley(Clone)", 0f, 20f);
            yield return StartLevel();
            yield return Wait.GameFieldAnimationComplete(30f, true);
            yield return GameplayPauseQuiteClose();

            yield return Interact.UpdateProgress(27);
            Check.SetRandomSeed(1);
            yield return Interact.MoveCameraToLevel(27);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot3/Btn_PreGameBoost_ArrowVolley(Clone)", 0f, 20f);
            yield return StartLevel();
            yield return Wait.GameFieldAnimationComplete(30f, true);
            yield return GameplayPauseQuiteClose();

            yield return Interact.UpdateProgress(42);
            Check.SetRandomSeed(1);
            yield return Interact.MoveCameraToLevel(42);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot3/Btn_PreGameBoost_ArrowVolley(Clone)", 0f, 20f);
            yield return StartLevel();
            yield return Wait.GameFieldAnimationComplete(30f, true);
            yield return GameplayPauseQuiteClose();

            yield return Interact.UpdateProgress(57);
            Check.SetRandomSeed(1);
            yield return Interact.MoveCameraToLevel(57);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot3/Btn_PreGameBoost_ArrowVolley(Clone)", 0f, 20f);
            yield return StartLevel();
            yield return Wait.GameFieldAnimationComplete(30f, true);
            yield return GameplayPauseQuiteClose();

            yield return Interact.UpdateProgress(75);
            Check.SetRandomSeed(1);
            yield return Interact.MoveCameraToLevel(75);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot3/Btn_PreGameBoost_ArrowVolley(Clone)", 0f, 20f);
            yield return StartLevel();
            yield return Wait.GameFieldAnimationComplete(30f, true);
            yield return GameplayPauseQuiteClose();

            yield return Interact.UpdateProgress(102);
            Check.SetRandomSeed(1);
            yield return Interact.MoveCameraToLevel(102);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot3/Btn_PreGameBoost_ArrowVolley(Clone)", 0f, 20f);
            yield return StartLevel();
            yield return Wait.GameFieldAnimationComplete(30f, true);
            yield return GameplayPauseQuiteClose();

            yield return Interact.UpdateProgress(132);
            Check.SetRandomSeed(1);
            yield return Interact.MoveCameraToLevel(132);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot3/Btn_PreGameBoost_ArrowVolley(Clone)", 0f, 20f);
            yield return StartLevel();
            yield return Wait.GameFieldAnimationComplete(30f, true);
            yield return GameplayPauseQuiteClose();

            yield return Interact.UpdateProgress(147);
            // This block and those for levels 342 and 494 use seed 2, and the level 372 block uses
            // seed 3; every other block uses seed 1.
            Check.SetRandomSeed(2);
            yield return Interact.MoveCameraToLevel(147);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot3/Btn_PreGameBoost_ArrowVolley(Clone)", 0f, 20f);
            yield return StartLevel();
            yield return Wait.GameFieldAnimationComplete(30f, true);
            yield return GameplayPauseQuiteClose();

            yield return Interact.UpdateProgress(162);
            Check.SetRandomSeed(1);
            yield return Interact.MoveCameraToLevel(162);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot3/Btn_PreGameBoost_ArrowVolley(Clone)", 0f, 20f);
            yield return StartLevel();
            yield return Wait.GameFieldAnimationComplete(30f, true);
            yield return GameplayPauseQuiteClose();

            yield return Interact.UpdateProgress(192);
            Check.SetRandomSeed(1);
            yield return Interact.MoveCameraToLevel(192);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot3/Btn_PreGameBoost_ArrowVolley(Clone)", 0f, 20f);
            yield return StartLevel();
            yield return Wait.GameFieldAnimationComplete(30f, true);
            yield return GameplayPauseQuiteClose();

            yield return Interact.UpdateProgress(252);
            Check.SetRandomSeed(1);
            yield return Interact.MoveCameraToLevel(252);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot3/Btn_PreGameBoost_ArrowVolley(Clone)", 0f, 20f);
            yield return StartLevel();
            yield return Wait.GameFieldAnimationComplete(30f, true);
            yield return GameplayPauseQuiteClose();

            // No progress update here: progress is still 252 from the block above, so level 225 is
            // opened as an already reached level.
            Check.SetRandomSeed(1);
            yield return Interact.MoveCameraToLevel(225);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot3/Btn_PreGameBoost_ArrowVolley(Clone)", 0f, 20f);
            yield return StartLevel();
            yield return Wait.GameFieldAnimationComplete(30f, true);
            yield return GameplayPauseQuiteClose();

            yield return Interact.UpdateProgress(282);
            Check.SetRandomSeed(1);
            yield return Interact.MoveCameraToLevel(282);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot3/Btn_PreGameBoost_ArrowVolley(Clone)", 0f, 20f);
            yield return StartLevel();
            yield return Wait.GameFieldAnimationComplete(30f, true);
            yield return GameplayPauseQuiteClose();

            yield return Interact.UpdateProgress(342);
            Check.SetRandomSeed(2);
            yield return Interact.MoveCameraToLevel(342);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot3/Btn_PreGameBoost_ArrowVolley(Clone)", 0f, 20f);
            yield return StartLevel();
            yield return Wait.GameFieldAnimationComplete(30f, true);
            yield return GameplayPauseQuiteClose();

            yield return Interact.UpdateProgress(372);
            Check.SetRandomSeed(3);
            yield return Interact.MoveCameraToLevel(372);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot3/Btn_PreGameBoost_ArrowVolley(Clone)", 0f, 20f);
            yield return StartLevel();
            yield return Wait.GameFieldAnimationComplete(30f, true);
            yield return GameplayPauseQuiteClose();

            yield return Interact.UpdateProgress(417);
            Check.SetRandomSeed(1);
            // The only block that centers the camera on a different level (200) before moving to
            // the target level 417.
            Interact.CenterCameraToLevel(200);
            yield return Interact.MoveCameraToLevel(417);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot3/Btn_PreGameBoost_ArrowVolley(Clone)", 0f, 20f);
            yield return StartLevel();
            yield return Wait.GameFieldAnimationComplete(30f, true);
            yield return GameplayPauseQuiteClose();

            yield return Interact.UpdateProgress(494);
            Check.SetRandomSeed(2);
            yield return Interact.MoveCameraToLevel(494);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot3/Btn_PreGameBoost_ArrowVolley(Clone)", 0f, 20f);
            yield return StartLevel();
            yield return Wait.GameFieldAnimationComplete(30f, true);
            yield return GameplayPauseQuiteClose();

            // The one-second wait comes before SaveFPS, and the label joins the test name with the
            // area it checks.
            yield return Wait.Seconds(1f);
            Interact.SaveFPS("Gameplay_Boosts_BoostInGameActivation_PreGameBoosts_C23942_check Arrow Volley PGB (prioritization, effects, target objects)");
        }

        [Timeout(2000000)]
        [EditorResolution(750, 1334)]
        [UnityTest]
        public IEnumerator Gameplay_FailureStateFunctionality_C23972()
        {
            yield return ResetState();
            Interact.ResetFPS();

            // Level 7 is started and its move count is then forced to 1. The single swipe at cell
            // (5, 6) uses that last move, which must bring up the out-of-moves dialog.
            yield return Interact.UpdateProgress(7);
            yield return MapLevelClick(7);
            yield return StartLevel();

            // The count is set after StartLevel so it replaces the level's starting moves; setting
            // it earlier would be overwritten when the level loads.
            Interact.SetMovesCount(1);
            yield return Interact.SwipeCell(5, 6, Interact.SwipeCellClass.SwipeDirection.Right);
            yield return CheckDialogOutOfMoves();

            // Giving up from the out-of-moves dialog must lead to the end-failed dialog, which is
            // then closed with its X button.
            yield return Interact.ObsoleteWaitClickAndDelay("UI/OutOfMovesEscalating/Button_GiveUp", 0f, 20f);
            yield return CheckDialogEndFailed();
            yield return Interact.ObsoleteWaitClickAndDelay(btn_endFailedBtnX);
            yield return Wait.Seconds(1f);
            Interact.SaveFPS("Gameplay_FailureStateFunctionality_C23972_check Level Failure out of moves");
        }

        [Timeout(2000000)]
        [EditorResolution(750, 1334)]
        [UnityTest]
        public IEnumerator Gameplay_FailureStateFunctionality_C23975()
        {
            yield return ResetState();
            Interact.ResetFPS();

            Interact.ReplaceGameAssistant();

            // Seed 101 and the two swipes give a fixed board result. The first swipe at cell (6,
            // 4) spends a normal move. Moves are then cut to 1, so the swipe at (2, 4) ends the
            // level.
            Check.SetRandomSeed(101);
            yield return Interact.UpdateProgress(6);
            yield return MapLevelClick(6);
            yield return StartLevel();
            yield return Interact.SwipeCell(6, 4, Interact.SwipeCellClass.SwipeDirection.Right);
            Interact.SetMovesCount(1);
            yield return Interact.SwipeCell(2, 4, Interact.SwipeCellClass.SwipeDirection.Right);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/OutOfMovesEscalating/Button_GiveUp", 0f, 20f);
            yield return CheckDialogEndFailed();
            // The failure screen checks that follow expect three target slots: the first two show
            // icon_check and the third shows box_x. The login prompt expects the exact texts
            // given.
            yield return Wait.ObjectEnabled("UI/End_Failed/CCBFile/TargetsPassFail/Target1", 20f, false);
            yield return Wait.ObjectEnabled("UI/End_Failed/CCBFile/TargetsPassFail/Target2", 20f, false);
            yield return Wait.ObjectEnabled("UI/End_Failed/CCBFile/TargetsPassFail/Target3", 20f, false);
            yield return Wait.ObjectEnabled("UI/End_Failed/CCBFile/TargetsPassFail/CCBFile/Pass_Fail_Icons/icon_check", 20f, false);
            yield return Wait.ObjectEnabled("UI/End_Failed/CCBFile/TargetsPassFail/CCBFile_1/Pass_Fail_Icons/icon_check", 20f, false);
            yield return Wait.ObjectEnabled("UI/End_Failed/CCBFile/TargetsPassFail/CCBFile_2/Pass_Fail_Icons/box_x", 20f, false);
            yield return Wait.ObjectEnabled("UI/End_Failed/TopScoresArea/Login/fb_login_backbox", 20f, false);
            yield return Wait.TextMeshProEquals("UI/End_Failed/TopScoresArea/Login/CCLabelBMFontv2", "Want to play with friends?", 20f, false, false);
            yield return Wait.ObjectEnabled("UI/End_Failed/TopScoresArea/Login/icon_fb_login", 20f, false);
            yield return Wait.ObjectEnabled("UI/End_Failed/TopScoresArea/Login/login btn/Btn_Login/button_play", 20f, false);
            yield return Wait.TextMeshProEquals("UI/End_Failed/TopScoresArea/Login/login btn/Btn_Login/CCLabelBMFontv2", "Login", 20f, false, false);

            // The fake social login is installed before its button is clicked, so the click goes
            // through the fake and returns Success.
            yield return Interact.ReplaceWithFakeFB(TestFB.LoginResult.Success);
            // The click uses a 2-second delay, and the loading spinner must disappear or stop
            // existing before the friend tiles are read.
            yield return Interact.ObsoleteWaitClickAndDelay(btn_EndFailedFBlogin, 2f);
            yield return Wait.ObjectDisabledOrNotExist("UI/FBInProgress/CCBFile/LoadingSpinnerGetGold/spinner_arrows", 20f, false);
            // Tile indices run opposite to the friend numbers: tile 2 shows In App Friend 2, tile
            // 1 shows Friend 3 and tile 0 shows Friend 4. Each text must match exactly.
            yield return Wait.TextMeshProEquals("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)2/CCLabelBMFontv2", "In App Friend 2", 20f, false, false);
            yield return Wait.TextMeshProEquals("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)1/CCLabelBMFontv2", "In App Friend 3", 20f, false, false);
            yield return Wait.TextMeshProEquals("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)0/CCLabelBMFontv2", "In App Friend 4", 20f, false, false);

            yield return Interact.ObsoleteWaitClickAndDelay(btn_endFailedBtnX);
            yield return Wait.Seconds(1f);
            Interact.SaveFPS("Gameplay_FailureStateFunctionality_C23975_check Miscellaneous Functionality");
        }

        [Timeout(2000000)]
        [EditorResolution(750, 1334)]
        [UnityTest]
        public IEnumerator Gameplay_GameSpecificPieces_Torches_C23982()
        {
            yield return ResetState();
            Interact.ResetFPS();

            // Seed 103 fixes the level 12 board so that a torch is in slot 6x3 after the first
            // swipe at (6, 4).
            Check.SetRandomSeed(103);
            Interact.ReplaceGameAssistant();
            yield return Interact.UpdateProgress(12);
            yield return MapLevelClick(12);
            yield return StartLevel();
            yield return Interact.SwipeCell(6, 4, Interact.SwipeCellClass.SwipeDirection.Right);
            yield return Wait.ObjectEnabled("Slots/Slot_6x3/Torch_6x3", 20f, false);
            // The second swipe targets the torch's own cell (6, 3). The torch is then checked
            // again at Slot_6x3/Torch_6x3, so it must not have been swapped, moved or dropped to
            // another slot.
            yield return Interact.SwipeCell(6, 3, Interact.SwipeCellClass.SwipeDirection.Top);
            yield return Wait.ObjectEnabled("Slots/Slot_6x3/Torch_6x3", 20f, false);
            yield return GameplayPauseQuiteClose();
            yield return Wait.Seconds(1f);
            Interact.SaveFPS("Gameplay_GameSpecificPieces_Torches_C23982_check Torch is not swapable, moved or fall");
        }

        [Timeout(2000000)]
        [EditorResolution(750, 1334)]
        [UnityTest]
        public IEnumerator Gameplay_GameSpecificPieces_Torches_C26257()
        {
            yield return ResetState();
            Interact.ResetFPS();

            yield return Interact.UpdateProgress(11);
            // The camera is centered on level 11 before the map click.
            Interact.CenterCameraToLevel(11);
            yield return MapLevelClick(11);
            yield return StartLevel();
            // The first tutorial step (11_1) is checked piece by piece: speech bubble, avatar,
            // overlay, exact message text, pointer finger and its Pointing left animation.
            yield return Wait.ObjectEnabled("UITutorial/11_1(Clone)/CCBFile/11_1_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble", 20f, false);
            yield return Wait.ObjectEnabled("UITutorial/11_1(Clone)/CCBFile/11_1_content/speech bubble/SpeechBubble/avatar_king", 20f, true);
            yield return Wait.ObjectEnabled("UITutorial/11_1(Clone)/CCBFile/11_1_content/overlay_square", 20f, true);
            yield return Wait.TextMeshProEquals("UITutorial/11_1(Clone)/CCBFile/11_1_content/CCLabelBMFontv2", "Make a match next to a torch to light it!", 20f, false, false);
            // The path segment "pointer " ends in a space, and paths must match hierarchy names
            // exactly.
            yield return Wait.ObjectEnabled("UITutorial/11_1(Clone)/CCBFile/11_1_content/pointer /SwipeAnim/pointer_finger", 20f, true);
            yield return Check.AnimatorStateStarted("UITutorial/11_1(Clone)/CCBFile/11_1_content/pointer /SwipeAnim", "Pointing left", 10f);
            // Orange chips must be present at slots 5x7, 5x6 and 4x5 before the swipe at (5, 6) is
            // made.
            yield return Wait.ObjectEnabled("Slots/Slot_5x7/SimpleChipOrange", 20f, true);
            yield return Wait.ObjectEnabled("Slots/Slot_5x6/SimpleChipOrange", 20f, true);
            yield return Wait.ObjectEnabled("Slots/Slot_4x5/SimpleChipOrange", 20f, true);

            // The swipe must advance the tutorial to step 11_2. Its message, arrow and Ok button
            // are checked, and Ok is clicked before the pause-and-quit.
            yield return Interact.SwipeCell(5, 6, Interact.SwipeCellClass.SwipeDirection.Right);
            yield return Wait.ObjectEnabled("UITutorial/11_2(Clone)/CCBFile/11_2_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble", 20f, false);
            yield return Wait.ObjectEnabled("UITutorial/11_2(Clone)/CCBFile/11_2_content/speech bubble/SpeechBubble/avatar_king", 20f, true);
            yield return Wait.ObjectEnabled("UITutorial/11_2(Clone)/CCBFile/11_2_content/overlay_square", 20f, true);
            yield return Wait.TextMeshProEquals("UITutorial/11_2(Clone)/CCBFile/11_2_content/CCLabelBMFontv2", "Light torches and collect crystals to pass the level!", 20f, false, false);
            yield return Wait.ObjectEnabled("UITutorial/11_2(Clone)/CCBFile/11_2_content/arrow/FtfArrow", 20f, true);
            yield return Wait.ObjectEnabled("UITutorial/11_2(Clone)/CCBFile/11_2_content/btn/Btn_Ok_Ftf", 20f, true);
            yield return Wait.TextMeshProEquals("UITutorial/11_2(Clone)/CCBFile/11_2_content/btn/Btn_Ok_Ftf/CCLabelBMFontv2", "Ok", 20f, false, false);
            yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/11_2(Clone)/CCBFile/11_2_content/btn/Btn_Ok_Ftf", 0f, 20f);
            yield return GameplayPauseQuiteClose();
            yield return Wait.Seconds(1f);
            Interact.SaveFPS("Gameplay_GameSpecificPieces_Torches_C26257_check Torches tutorial on level 11");
        }
    }
}
