/*
 * Drives the game through five Unity play-mode scenarios: the Magic Carpet tutorial on level 491,
 * the Wishing Well tutorial on level 626, the challenge details popup for level 6, and two
 * end-of-level flows that play levels 6 and 3 to success. Each test resets state and the FPS
 * counter, sets player progress, and opens a level from the map. It then steps through the UI by
 * waiting on hierarchy paths, label text and animator states before each click or swipe. The steps
 * are strictly ordered, because each tutorial page or popup is looked for only after the action
 * before it. Each test ends by saving the FPS record under a label that names the test case and
 * what it checked.
 */
using System.Collections;
using System.Collections.Generic;
using SyleRex.UITestTools;
using UnityEngine;

namespace GallaRia.AllFeatures
{
    public partial class Gameplay : TestBase
    {
        /// <summary>
        /// The same timeout, 750 by 1334 editor resolution and UnityTest attribute are repeated on
        /// each of the five tests in this class.
        /// </summary>
        [Timeout(2000000)]
        [EditorResolution(750, 1334)]
        [UnityTest]
        public IEnumerator Gameplay_GameSpecificPieces_MagicCarpets_C26263()
        {
            // ResetState is awaited before anything else in each test, so the progress update and
            // level click below start from whatever state it leaves.
            yield return ResetState();

            // The FPS counter reset here pairs with SaveFPS at the end, so the saved record covers
            // the whole scenario from the progress update to closing the level.
            Interact.ResetFPS();
            // Progress is set to 491 with randomly created scores, then the camera is centred on
            // 491 and that level is clicked, so all three numbers must be changed together if the
            // level moves.
            yield return Interact.UpdateProgress(491, Interact.UpdateProgressClass.ScoreCreationType.Random);

            //center camera in levels
            Interact.CenterCameraToLevel(491);
            yield return MapLevelClick(491);
            // The first tutorial page is looked for only after StartLevel returns.
            yield return StartLevel();

            // Page 491_1 must show its speech bubble, king avatar, overlay, text and pointing
            // finger, each with a timeout of 20, before the finger's animator is required to be in
            // "Pointing left".
            yield return Wait.ObjectEnabled("UITutorial/491_1(Clone)/CCBFile/491_1_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble", 20, false);
            yield return Wait.ObjectEnabled("UITutorial/491_1(Clone)/CCBFile/491_1_content/speech bubble/SpeechBubble/avatar_king", 20, true);
            yield return Wait.ObjectEnabled("UITutorial/491_1(Clone)/CCBFile/491_1_content/overlay_square", 20, true);
            yield return Wait.TextMeshProEquals("UITutorial/491_1(Clone)/CCBFile/491_1_content/CCLabelBMFontv2", "Make a match on the Magic Carpet to make it fly!");
            yield return Wait.ObjectEnabled("UITutorial/491_1(Clone)/CCBFile/491_1_content/pointer finger/SwipeAnim/pointer_finger", 20, true);
            yield return Check.AnimatorStateStarted("UITutorial/491_1(Clone)/CCBFile/491_1_content/pointer finger/SwipeAnim", "Pointing left");
            // The three white chips are confirmed in these slots before the swipe. If the level
            // layout changes, these slot paths and the SwipeCell coordinates below must be updated
            // together.
            yield return Wait.ObjectEnabled("Slots/Slot_3x4/SimpleChipWhite", 20, true);
            yield return Wait.ObjectEnabled("Slots/Slot_4x4/SimpleChipWhite", 20, true);
            yield return Wait.ObjectEnabled("Slots/Slot_5x3/SimpleChipWhite", 20, true);
            // Swipes cell (6, 4) upward, passing true and 1 as the last two arguments. The 491_2
            // page is awaited only after this call returns.
            yield return Interact.SwipeCell(6, 4, Interact.SwipeCellClass.SwipeDirection.Top, true, 1);

            // Page 491_2 repeats the first page's checks with new text. Orange chips must be in
            // slots 0x3, 1x3 and 2x2 before cell (3, 3) is swiped upward.
            yield return Wait.ObjectEnabled("UITutorial/491_2(Clone)/CCBFile/491_2_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble", 20, false);
            yield return Wait.ObjectEnabled("UITutorial/491_2(Clone)/CCBFile/491_2_content/speech bubble/SpeechBubble/avatar_king", 20, true);
            yield return Wait.ObjectEnabled("UITutorial/491_2(Clone)/CCBFile/491_2_content/overlay_square", 20, true);
            yield return Wait.TextMeshProEquals("UITutorial/491_2(Clone)/CCBFile/491_2_content/CCLabelBMFontv2", "Now make another match to collect it!");
            yield return Wait.ObjectEnabled("UITutorial/491_2(Clone)/CCBFile/491_2_content/pointer finger/SwipeAnim/pointer_finger", 20, true);
            yield return Check.AnimatorStateStarted("UITutorial/491_2(Clone)/CCBFile/491_2_content/pointer finger/SwipeAnim", "Pointing left");
            yield return Wait.ObjectEnabled("Slots/Slot_0x3/SimpleChipOrange", 20, true);
            yield return Wait.ObjectEnabled("Slots/Slot_1x3/SimpleChipOrange", 20, true);
            yield return Wait.ObjectEnabled("Slots/Slot_2x2/SimpleChipOrange", 20, true);
            yield return Interact.SwipeCell(3, 3, Interact.SwipeCellClass.SwipeDirection.Top, true, 1);

            // Page 491_3 has no pointing finger or chip checks; it shows an arrow and an Ok
            // button, and the button's label must read "Ok" before it is clicked.
            yield return Wait.ObjectEnabled("UITutorial/491_3(Clone)/CCBFile/491_3_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble", 20, false);
            yield return Wait.ObjectEnabled("UITutorial/491_3(Clone)/CCBFile/491_3_content/speech bubble/SpeechBubble/avatar_king", 20, true);
            yield return Wait.ObjectEnabled("UITutorial/491_3(Clone)/CCBFile/491_3_content/overlay_square", 20, true);
            yield return Wait.TextMeshProEquals("UITutorial/491_3(Clone)/CCBFile/491_3_content/CCLabelBMFontv2", "Collect Magic Carpets and Charms to pass the level!");
            yield return Wait.ObjectEnabled("UITutorial/491_3(Clone)/CCBFile/491_3_content/arrow/FtfArrow", 20, true);
            yield return Wait.ObjectEnabled("UITutorial/491_3(Clone)/CCBFile/491_3_content/btn/Btn_Ok_Ftf", 20, true);
            yield return Wait.TextMeshProEquals("UITutorial/491_3(Clone)/CCBFile/491_3_content/btn/Btn_Ok_Ftf/CCLabelBMFontv2", "Ok");
            // Clicks Ok with 0 and 20 as the last two arguments. GameplayPauseQuiteClose is then
            // called, and a one second wait follows before the FPS record is saved.
            yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/491_3(Clone)/CCBFile/491_3_content/btn/Btn_Ok_Ftf", 0, 20);
            yield return GameplayPauseQuiteClose();
            yield return Wait.Seconds(1);

            // The label joins the method name to what was checked, so each saved FPS entry can be
            // traced back to its test case.
            Interact.SaveFPS("Gameplay_GameSpecificPieces_MagicCarpets_C26263_check Magic Carpets tutorial on level 491");
        }

        [Timeout(2000000)]
        [EditorResolution(750, 1334)]
        [UnityTest]
        public IEnumerator Gameplay_GameSpecificPieces_WishingWells_C46730()
        {
            // Follows the same steps as the Magic Carpet test, using level 626 and the
            // WishingWellStep1 and WishingWellStep2 prefabs, whose content nodes are named
            // 1_1_content and 1_2_content.
            yield return ResetState();

            Interact.ResetFPS();
            // 626 is used for the progress update, the camera centring and the map click, and all
            // three must agree.
            yield return Interact.UpdateProgress(626, Interact.UpdateProgressClass.ScoreCreationType.Random);

            //center camera in levels
            Interact.CenterCameraToLevel(626);
            yield return MapLevelClick(626);
            yield return StartLevel();

            // Step one checks the same bubble, avatar, overlay, text and finger set as level 491
            // before testing the finger's animator state.
            yield return Wait.ObjectEnabled("UITutorial/WishingWellStep1(Clone)/CCBFile/1_1_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble", 20, false);
            yield return Wait.ObjectEnabled("UITutorial/WishingWellStep1(Clone)/CCBFile/1_1_content/speech bubble/SpeechBubble/avatar_king", 20, true);
            yield return Wait.ObjectEnabled("UITutorial/WishingWellStep1(Clone)/CCBFile/1_1_content/overlay_square", 20, true);
            yield return Wait.TextMeshProEquals("UITutorial/WishingWellStep1(Clone)/CCBFile/1_1_content/CCLabelBMFontv2", "Match charms on top of wishing wells to collect water drops!");
            yield return Wait.ObjectEnabled("UITutorial/WishingWellStep1(Clone)/CCBFile/1_1_content/pointer finger/SwipeAnim/pointer_finger", 20, true);
            yield return Check.AnimatorStateStarted("UITutorial/WishingWellStep1(Clone)/CCBFile/1_1_content/pointer finger/SwipeAnim", "Pointing left");
            // Green chips at 2x5, 3x4 and 4x5 are confirmed before cell (4, 5) is swiped upward.
            // These slot paths and the swipe coordinates describe the same board and must be kept
            // in step.
            yield return Wait.ObjectEnabled("Slots/Slot_2x5/SimpleChipGreen", 20, true);
            yield return Wait.ObjectEnabled("Slots/Slot_3x4/SimpleChipGreen", 20, true);
            yield return Wait.ObjectEnabled("Slots/Slot_4x5/SimpleChipGreen", 20, true);
            yield return Interact.SwipeCell(4, 5, Interact.SwipeCellClass.SwipeDirection.Top, true, 1);

            // Step two is awaited only after that swipe. Like the last Magic Carpet page, it has
            // an arrow and an Ok button instead of a finger, so the test ends by confirming the
            // label and clicking Ok.
            yield return Wait.ObjectEnabled("UITutorial/WishingWellStep2(Clone)/CCBFile/1_2_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble", 20, false);
            yield return Wait.ObjectEnabled("UITutorial/WishingWellStep2(Clone)/CCBFile/1_2_content/speech bubble/SpeechBubble/avatar_king", 20, true);
            yield return Wait.ObjectEnabled("UITutorial/WishingWellStep2(Clone)/CCBFile/1_2_content/overlay_square", 20, true);
            yield return Wait.TextMeshProEquals("UITutorial/WishingWellStep2(Clone)/CCBFile/1_2_content/CCLabelBMFontv2", "Collect charms and water drops to pass the level!");
            yield return Wait.ObjectEnabled("UITutorial/WishingWellStep2(Clone)/CCBFile/1_2_content/arrow/FtfArrow", 20, true);
            yield return Wait.ObjectEnabled("UITutorial/WishingWellStep2(Clone)/CCBFile/1_2_content/btn/Btn_Ok_Ftf", 20, true);
            yield return Wait.TextMeshProEquals("UITutorial/WishingWellStep2(Clone)/CCBFile/1_2_content/btn/Btn_Ok_Ftf/CCLabelBMFontv2", "Ok");
            yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/WishingWellStep2(Clone)/CCBFile/1_2_content/btn/Btn_Ok_Ftf", 0, 20);
            // The level is closed the same way as in the Magic Carpet test before the FPS record
            // is saved.
            yield return GameplayPauseQuiteClose();
            yield return Wait.Seconds(1);

            Interact.SaveFPS("Gameplay_GameSpecificPieces_WishingWells_C46730_check Wishing Wells tutorial on level 626");
        }

        [Timeout(2000000)]
        [EditorResolution(750, 1334)]
        [UnityTest]
        public IEnumerator Gameplay_EnteringGameplay_C25708()
        {
            yield return ResetState();

            Interact.ResetFPS();
            // Unlike the tutorial tests, this one clicks btn_play directly after the map click and
            // inspects the ChallengeDetails popup before pressing btn_go.
            yield return Interact.UpdateProgress(6, Interact.UpdateProgressClass.ScoreCreationType.Random);
            yield return MapLevelClick(6);
            yield return Interact.WaitDelayAndClick(btn_play);

            //start waiting for the challenge details intro animation
            var async1 = AsyncWait.StartWaitingForUnityAnimation("UI/ChallengeDetails", "IntroOutro-Intro");

            // The intro animation watcher is started on the line above, before this wait on the
            // popup's background, so an intro that begins during the wait is still caught. async1
            // is yielded only after the background is enabled.
            yield return Wait.ObjectEnabled("UI/ChallengeDetails/LayoutObject/MainPopup/backbox_dialog_green", 20, false);

            yield return async1;
            yield return Wait.TextMeshProEquals("UI/ChallengeDetails/LayoutObject/MainPopup/CCLabelBMFontv2", "CHALLENGE");
            // The expected subtitle holds \d{1,2} in place of the move count and is passed with 20
            // and true. The title check above uses a plain literal with no extra arguments.
            yield return Wait.TextMeshProEquals("UI/ChallengeDetails/LayoutObject/MainPopup/CCLabelBMFontv2_1", @"Collect these Elements in \d{1,2} Moves:", 20, true);


            // Each of the three targets is checked the same way: its icon must be enabled and its
            // count label must read "15".
            yield return Wait.ObjectEnabled("UI/ChallengeDetails/LayoutObject/MainPopup/CCBFile/Targets/Target1/Target1", 20, false);
            yield return Wait.TextMeshProEquals("UI/ChallengeDetails/LayoutObject/MainPopup/CCBFile/Targets/Target1/Target1Count", "15", 20, false);

            yield return Wait.ObjectEnabled("UI/ChallengeDetails/LayoutObject/MainPopup/CCBFile/Targets/Target2/Target2", 20, false);
            yield return Wait.TextMeshProEquals("UI/ChallengeDetails/LayoutObject/MainPopup/CCBFile/Targets/Target2/Target2Count", "15", 20, false);

            yield return Wait.ObjectEnabled("UI/ChallengeDetails/LayoutObject/MainPopup/CCBFile/Targets/Target3/Target3", 20, false);
            yield return Wait.TextMeshProEquals("UI/ChallengeDetails/LayoutObject/MainPopup/CCBFile/Targets/Target3/Target3Count", "15", 20, false);

            // btn_go is awaited as enabled before the click helper runs, so the click is made only
            // once the button is ready.
            yield return Wait.ObjectEnabled(btn_go);
            yield return Interact.WaitDelayAndClick(btn_go);

            // GameplayPauseQuiteClose and a one second wait close out the level before the FPS
            // record is saved, as in the tutorial tests.
            yield return GameplayPauseQuiteClose();
            yield return Wait.Seconds(1);

            Interact.SaveFPS("Gameplay_EnteringGameplay_C25708_check Chellenge Details Screen");
        }

        [Timeout(2000000)]
        [EditorResolution(750, 1334)]
        [UnityTest]
        public IEnumerator Gameplay_EndGameSequence_C24355()
        {
            yield return ResetState();
            Interact.ResetFPS();
            // ReplaceGameAssistant and a fixed seed of 100 are applied before the progress update
            // and level start. The slot paths, chip colours and target counts checked later are
            // the ones expected under this seed.
            Interact.ReplaceGameAssistant();
            Check.SetRandomSeed(100);
            yield return Interact.UpdateProgress(6, Interact.UpdateProgressClass.ScoreCreationType.Random);
            Interact.CenterCameraToLevel(6);
            yield return MapLevelClick(6);
            yield return StartLevel();
            // Moves are set to 6 once the level has started. The moves counter checks below expect
            // it to count down from 6 to 0.
            Interact.SetMovesCount(6);

            yield return Wait.WaitAndCompleteCollections();

            // Checks the success animation in order: the root Intro state, the cloud poof Spacer,
            // and the cloud sway Sway with a 20 timeout. Then the starburst, the three cloud
            // parts, the backbox piece and the "SUCCESS!" label must be present.
            yield return Wait.ObjectEnabled("UI/GameSuccessAnim(Clone)", 20, false);

            //Check all animations started on the Success animation
            yield return Check.AnimatorStateStarted("UI/GameSuccessAnim(Clone)", "Intro");
            yield return Check.AnimatorStateStarted("UI/GameSuccessAnim(Clone)/CCBFile/CloudPoof", "Spacer");
            yield return Check.AnimatorStateStarted("UI/GameSuccessAnim(Clone)/final cloud/CloudSwayAnim", "Sway", 20);

            yield return Wait.ObjectEnabled("UI/GameSuccessAnim(Clone)/starburst/SuccessStarburst");
            yield return Wait.ObjectEnabled("UI/GameSuccessAnim(Clone)/final cloud/CloudSwayAnim/CCBFile/CloudWIthCrown/cloud");
            yield return Wait.ObjectEnabled("UI/GameSuccessAnim(Clone)/final cloud/CloudSwayAnim/CCBFile/CloudWIthCrown/cloud_crown");
            yield return Wait.ObjectEnabled("UI/GameSuccessAnim(Clone)/final cloud/CloudSwayAnim/CCBFile/CloudWIthCrown/cloud_piece");
            yield return Wait.ObjectEnabled("UI/GameSuccessAnim(Clone)/backbox/SuccessBackbox/success_backbox_piece");
            yield return Wait.TextMeshProEquals("UI/GameSuccessAnim(Clone)/backbox/SuccessBackbox/CCLabelBMFontv2", "SUCCESS!");

            //check correct movements count
            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/moves/MovesCount/moves number", "6");
            
            // Each count from 5 down to 1 follows the same order: start a "MovesCount-Warning
            // Flash" watcher, wait for the number text, then yield the watcher. Starting it first
            // means a flash that fires as the number changes is not missed. Worked through, 6 is
            // checked plain, async1 to async5 cover 5, 4, 3, 2 and 1, and 0 gets no watcher.
            var async1 = AsyncWait.StartWaitingForUnityAnimation("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/moves/MovesCount", "MovesCount-Warning Flash");
            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/moves/MovesCount/moves number", "5");
            yield return async1;

            var async2 = AsyncWait.StartWaitingForUnityAnimation("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/moves/MovesCount", "MovesCount-Warning Flash");
            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/moves/MovesCount/moves number", "4");
            yield return async2;

            var async3 = AsyncWait.StartWaitingForUnityAnimation("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/moves/MovesCount", "MovesCount-Warning Flash");
            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/moves/MovesCount/moves number", "3");
            yield return async3;

            var async4 = AsyncWait.StartWaitingForUnityAnimation("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/moves/MovesCount", "MovesCount-Warning Flash");
            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/moves/MovesCount/moves number", "2");
            yield return async4;

            var async5 = AsyncWait.StartWaitingForUnityAnimation("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/moves/MovesCount", "MovesCount-Warning Flash");
            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/moves/MovesCount/moves number", "1");
            yield return async5;

            // The counter must reach 0 before the bomb checks, and no flash watcher is started for
            // this last step.
            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/moves/MovesCount/moves number", "0");

            //check that the bombs explode
            yield return Check.AnimatorStateStarted("Slots/Slot_0x4/Bomb/BombPrefab(Clone)", "Explode");
            // Five bombs, at 0x4, 4x4, 0x3, 1x5 and 2x6, must each enter Explode, and they are
            // checked one after another.
            yield return Check.AnimatorStateStarted("Slots/Slot_4x4/Bomb/BombPrefab(Clone)", "Explode");
            yield return Check.AnimatorStateStarted("Slots/Slot_0x3/Bomb/BombPrefab(Clone)", "Explode");
            yield return Check.AnimatorStateStarted("Slots/Slot_1x5/Bomb/BombPrefab(Clone)", "Explode");
            yield return Check.AnimatorStateStarted("Slots/Slot_2x6/Bomb/BombPrefab(Clone)", "Explode");


            // The async variables are reused for five chip destruction watchers, each with 10 as
            // its third argument. All five are started before any is yielded, so each is already
            // running while the others are awaited, and yielding them in reverse order does not
            // miss an early one.
            async1 = AsyncWait.StartWaitingForUnityAnimation("Slots/Slot_3x3/SimpleChipGreen","DestroyingPop", 10);
            // The orange chip at 4x3 and the white chip at 2x4 expect "Destroying", while the
            // other three expect "DestroyingPop".
            async2 = AsyncWait.StartWaitingForUnityAnimation("Slots/Slot_4x3/SimpleChipOrange","Destroying", 10);
            async3 = AsyncWait.StartWaitingForUnityAnimation("Slots/Slot_5x3/SimpleChipPurple","DestroyingPop", 10);
            async4 = AsyncWait.StartWaitingForUnityAnimation("Slots/Slot_1x4/SimpleChipBlue","DestroyingPop", 10);
            async5 = AsyncWait.StartWaitingForUnityAnimation("Slots/Slot_2x4/SimpleChipWhite","Destroying", 10);

            yield return async5;
            yield return async4;
            yield return async3;
            yield return async2;
            yield return async1;


            //after success animation, check progress bar for balloons or target pieces
            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile/TargetPiece/CCLabelBMFontv2_1", "19/15", 10);
            // The three target meters are expected to read 19/15, 20/15 and 23/15, each above the
            // 15 shown for every target on the challenge popup.
            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_1/TargetPiece/CCLabelBMFontv2_1", "20/15", 10);
            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_2/TargetPiece/CCLabelBMFontv2_1", "23/15", 10);

            // The field animation must finish before LevelSuccess is checked and Next is clicked.
            // The avatar movement wait after that lets the map settle before level 6 is clicked
            // again.
            yield return Wait.GameFieldAnimationComplete(10, true);

            yield return Wait.ObjectEnabled("UI/LevelSuccess");
            yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext, 2);

            yield return Wait.AvatarMovementCompleted(10, true);
            yield return MapLevelClick(6);

            yield return StartLevel();
            // On the second run of level 6, moves are set to 0, so the success screen is checked
            // without a moves countdown.
            Interact.SetMovesCount(0);

            yield return Wait.WaitAndCompleteCollections();

            //Check Level Success animation / populating
            yield return Wait.ObjectEnabled("UI/LevelSuccess");
            // Expects "LEVEL 6" and a score of "100,000", with only the first star enabled and
            // star_1 and star_2 disabled.
            yield return Wait.TextMeshProEquals("UI/LevelSuccess/ScreenLayoutGroup/StarsObject/LevelNumber", "LEVEL 6");
            yield return Wait.TextMeshProEquals("UI/LevelSuccess/ScreenLayoutGroup/StarsObject/Score", "100,000");
            yield return Wait.ObjectEnabled("UI/LevelSuccess/ScreenLayoutGroup/StarsObject/star/LevelStar/star", 20, false);
            yield return Wait.ObjectDisabled("UI/LevelSuccess/ScreenLayoutGroup/StarsObject/star_1/LevelStar/star", 20, false);
            yield return Wait.ObjectDisabled("UI/LevelSuccess/ScreenLayoutGroup/StarsObject/star_2/LevelStar/star", 20, false);

            //Click FB login
            yield return Interact.ReplaceWithFakeFB(TestFB.LoginResult.Success);
            // FB is replaced by a fake that returns Success before the login button is clicked.
            // The test then waits for the FBInProgress spinner arrows to be disabled or gone
            // before reading the scores table.
            yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessFBlogin, 2);
            yield return Wait.ObjectDisabledOrNotExist("UI/FBInProgress/CCBFile/LoadingSpinnerGetGold/spinner_arrows");

            //Check Top scores table filled
            yield return Wait.ObjectEnabled("UI/LevelSuccess/TopScoresArea/Scroll");
            // Top score tiles are read by index: tile 0 must be "You", and tiles 1 to 3 must list
            // In App Friend 4, 3 and 2 in that order.
            yield return Wait.TextMeshProEquals("UI/LevelSuccess/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)0/CCLabelBMFontv2", "You");
            yield return Wait.TextMeshProEquals("UI/LevelSuccess/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)1/CCLabelBMFontv2", "In App Friend 4");
            yield return Wait.TextMeshProEquals("UI/LevelSuccess/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)2/CCLabelBMFontv2", "In App Friend 3");
            yield return Wait.TextMeshProEquals("UI/LevelSuccess/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)3/CCLabelBMFontv2", "In App Friend 2");

            // Next closes the level success screen, then a one second wait follows before the FPS
            // record is saved.
            yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext);
            yield return Wait.Seconds(1f);

            Interact.SaveFPS(
                "Gameplay_EndGameSequence_C24355_check level Completion Flow, FB login via Level Success");
        }

        [Timeout(2000000)]
        [EditorResolution(750, 1334)]
        [UnityTest]
        public IEnumerator Gameplay_EndGameSequence_C26251()
        {
            yield return ResetState();

            Interact.ResetFPS();
            Interact.ReplaceGameAssistant();
            yield return Interact.UpdateProgress(6, Interact.UpdateProgressClass.ScoreCreationType.Random);
            // Seed 999 is set after the progress update here. Progress stays at 6, but level 3 is
            // opened first.
            Check.SetRandomSeed(999);
            yield return MapLevelClick(3);
            yield return StartLevel();

            // Swipes cell (3, 6) to the right with 2 as the last argument. The Ok button of the
            // 3_2 tutorial page is then clicked with 0 and 20.
            yield return Interact.SwipeCell(3, 6, Interact.SwipeCellClass.SwipeDirection.Right, true, 2);

            yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/3_2(Clone)/CCBFile/3_2_content/btn/Btn_Ok_Ftf", 0, 20);

            yield return Wait.WaitAndCompleteCollections();
            // After the collections complete, the success animation object must appear within 5.
            yield return Wait.ObjectEnabled("UI/GameSuccessAnim(Clone)", 5, false);

            //count movements passed
            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/moves/MovesCount/moves number", "15");
            // The moves number is expected to read 15 both while the success animation shows and
            // after LevelSuccess appears. Before Next is clicked, the success animation must be
            // hidden or gone and the LevelSuccess window enabled.
            yield return Check.DoesNotExistOrDisabled("UI/GameSuccessAnim(Clone)", 10);
            yield return Wait.ObjectEnabled("UI/LevelSuccess", 10);
            yield return Check.DoesNotExistOrDisabled("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/moves/MovesCount/moves number", 10);
            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/moves/MovesCount/moves number", "15");
            yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext, 0, 20);

            yield return MapLevelClick(6);
            // Next, level 6 is played with moves set to 5. The bombs at 2x0, 3x0, 7x3, 1x4 and 5x7
            // are the positions expected with seed 999 set above.
            yield return StartLevel();
            Interact.SetMovesCount(5);

            yield return Wait.WaitAndCompleteCollections();

            //check that the bombs are enabled
            yield return Wait.ObjectEnabled("Slots/Slot_2x0/Bomb", 10, false);
            yield return Wait.ObjectEnabled("Slots/Slot_3x0/Bomb", 10, false);
            yield return Wait.ObjectEnabled("Slots/Slot_7x3/Bomb", 10, false);
            yield return Wait.ObjectEnabled("Slots/Slot_1x4/Bomb", 10, false);
            yield return Wait.ObjectEnabled("Slots/Slot_5x7/Bomb", 10, false);

            //check for success window became enabled
            yield return Wait.ObjectEnabled("UI/LevelSuccess", 30);
            yield return Check.DoesNotExistOrDisabled("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/moves/MovesCount/moves number", 10);
            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/moves/MovesCount/moves number", "0");
            yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext, 2);
            yield return Wait.Seconds(1);

            // The label names the test case and the bomb unlock scenario it checks.
            Interact.SaveFPS("Gameplay_EndGameSequence_C26251_check Capture Bomb - Unlock");
        }

    }
}
