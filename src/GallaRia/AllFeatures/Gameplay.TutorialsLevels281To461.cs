/*
 * Runs five Unity play-mode tests. Each one steps through the tutorial popups that appear when
 * level 281, 311, 341, 371 or 416 is started. Every test follows the same path: ResetState,
 * ResetFPS, a progress update for the target level, centring the camera, clicking the level on the
 * map and StartLevel. Then, one popup at a time, in the order the game shows them, it checks the
 * popup's object paths and speech text and dismisses it, either by tapping its Ok button or by
 * doing the scripted swipe it asks for. Each test ends with GameplayPauseQuiteClose(true, true), a
 * one-second wait and SaveFPS, with a label built from the test name.
 */
using System.Collections;
using SyleRex.UITestTools;
using GallaRia;

namespace GallaRia.AllFeatures
{
    public partial class Gameplay : TestBase
    {
        /// <summary>
        /// NUnit's Timeout is in milliseconds, so 2000000 caps the test at about 33 minutes.
        /// UnityTest lets the method run as an IEnumerator, so each yield return suspends the test
        /// until the yielded step has finished. That suspension is what keeps every check and input
        /// below in strict order.
        /// </summary>
        [Timeout(2000000)]
        [EditorResolution(750, 1334)]
        [UnityTest]
        public IEnumerator Gameplay_GameSpecificPieces_BuriedCrystals_C26269()
        {
            // Setup runs in this order: ResetState, ResetFPS, UpdateProgress, CenterCameraToLevel,
            // MapLevelClick, StartLevel. The later steps go through the level map, so keep them
            // after the progress update.
            yield return ResetState();
            Interact.ResetFPS();
            // Init level.
            yield return Interact.UpdateProgress(281, Interact.UpdateProgressClass.ScoreCreationType.Random);

            // Open popup
            Interact.CenterCameraToLevel(281);
            // The same level number, 281 here, goes to UpdateProgress, CenterCameraToLevel and
            // MapLevelClick. It also prefixes every tutorial path below ("281_1", "281_2"). If the
            // test moves to another level, all of them must change together.
            yield return MapLevelClick(281);
            yield return StartLevel();

            // "(Clone)" is the suffix Unity gives to instantiated copies of a prefab, so the path
            // names the spawned popup rather than the asset. The first wait of each popup passes
            // 20f and false explicitly, while the later waits for the same popup use the helper's
            // defaults. That makes this call the one that gates the popup's arrival.
            yield return Wait.ObjectEnabled("UITutorial/281_1(Clone)/CCBFile/281_1_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble", 20f, false);
            yield return Wait.ObjectEnabled("UITutorial/281_1(Clone)/CCBFile/281_1_content/speech bubble/SpeechBubble/avatar_king");
            yield return Wait.ObjectEnabled("UITutorial/281_1(Clone)/CCBFile/281_1_content/overlay_square");
            // The expected text is compared against the label as written, punctuation included.
            // Any change to the tutorial copy has to be mirrored here, or this step will not pass.
            yield return Wait.TextMeshProEquals("UITutorial/281_1(Clone)/CCBFile/281_1_content/CCLabelBMFontv2", "Make a match next to a buried crystal to uncover it!");
            yield return Wait.ObjectEnabled("UITutorial/281_1(Clone)/CCBFile/281_1_content/pointer finger/SwipeAnim/pointer_finger");
            // The pointer's animator must enter the "Pointing left" state. The last argument is 10
            // on this popup; most later pointer checks in this file pass 5.
            yield return Check.AnimatorStateStarted("UITutorial/281_1(Clone)/CCBFile/281_1_content/pointer finger/SwipeAnim", "Pointing left", 10);
            // The three orange chips are checked before the swipe is sent, so the scripted move
            // only runs once these pieces are present. The slot names use an "AxB" form, while
            // SwipeCell takes two integers and a direction. If the level layout changes, update
            // the slot paths and the SwipeCell arguments together.
            yield return Wait.ObjectEnabled("Slots/Slot_0x4/SimpleChipOrange");
            yield return Wait.ObjectEnabled("Slots/Slot_1x4/SimpleChipOrange");
            yield return Wait.ObjectEnabled("Slots/Slot_2x5/SimpleChipOrange");
            yield return Interact.SwipeCell(3, 6, Interact.SwipeCellClass.SwipeDirection.Down);

            // The 281_2 popup is awaited only after the swipe completes. Reaching it therefore
            // shows that the game moved on from the first tutorial step after that move.
            yield return Wait.ObjectEnabled("UITutorial/281_2(Clone)/CCBFile/281_2_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble", 20f, false);
            yield return Wait.ObjectEnabled("UITutorial/281_2(Clone)/CCBFile/281_2_content/speech bubble/SpeechBubble/avatar_king");
            yield return Wait.ObjectEnabled("UITutorial/281_2(Clone)/CCBFile/281_2_content/overlay_square");
            yield return Wait.TextMeshProEquals("UITutorial/281_2(Clone)/CCBFile/281_2_content/CCLabelBMFontv2", "Uncover crystals and collect charms to pass the level!");
            yield return Wait.ObjectEnabled("UITutorial/281_2(Clone)/CCBFile/281_2_content/arrow/FtfArrow");
            yield return Wait.ObjectEnabled("UITutorial/281_2(Clone)/CCBFile/281_2_content/btn/Btn_Ok_Ftf");
            yield return Wait.TextMeshProEquals("UITutorial/281_2(Clone)/CCBFile/281_2_content/btn/Btn_Ok_Ftf/CCLabelBMFontv2", "Ok");
            // The two checks above confirm the button exists and that its label reads "Ok" before
            // it is clicked through ObsoleteWaitClickAndDelay. This popup is closed by a tap,
            // unlike 281_1, which is closed by the swipe.
            yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/281_2(Clone)/CCBFile/281_2_content/btn/Btn_Ok_Ftf");
            
            // The test leaves through GameplayPauseQuiteClose(true, true), then yields a
            // one-second wait. SaveFPS therefore runs only after both have finished.
            yield return GameplayPauseQuiteClose(true, true);
			yield return Wait.Seconds(1);
            // The label is the test's method name, then "_check " and a short description of the
            // tutorial and level.
            Interact.SaveFPS("Gameplay_GameSpecificPieces_BuriedCrystals_C26269_check Buried Crystals tutorial on level 281");
        }

        /// <summary>
        /// Level 311 shows four popups in sequence. The first is closed by a swipe and the other
        /// three by tapping Ok. The last of them also checks an arrow.
        /// </summary>
        [Timeout(2000000)]
        [EditorResolution(750, 1334)]
        [UnityTest]
        public IEnumerator Gameplay_GameSpecificPieces_CrystalBalls_C26268()
        {
            yield return ResetState();
            Interact.ResetFPS();
            // Init level.
            yield return Interact.UpdateProgress(311, Interact.UpdateProgressClass.ScoreCreationType.Random);

            // Open popup
            Interact.CenterCameraToLevel(311);
            yield return MapLevelClick(311);
            yield return StartLevel();

            yield return Wait.ObjectEnabled("UITutorial/311_1(Clone)/CCBFile/311_1_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble", 20f, false);
            yield return Wait.ObjectEnabled("UITutorial/311_1(Clone)/CCBFile/311_1_content/speech bubble/SpeechBubble/avatar_king");
            yield return Wait.ObjectEnabled("UITutorial/311_1(Clone)/CCBFile/311_1_content/overlay_square");
            yield return Wait.TextMeshProEquals("UITutorial/311_1(Clone)/CCBFile/311_1_content/CCLabelBMFontv2", "Match 4 to enchant the crystal ball!");
            yield return Wait.ObjectEnabled("UITutorial/311_1(Clone)/CCBFile/311_1_content/pointer finger/SwipeAnim/pointer_finger");
            // This pointer check passes 5 as its last argument, against 10 on the 281 and 341
            // openers.
            yield return Check.AnimatorStateStarted("UITutorial/311_1(Clone)/CCBFile/311_1_content/pointer finger/SwipeAnim", "Pointing left", 5);
            // Four blue chips are checked here, not three, before the swipe at (6, 4) downward. If
            // the board for this level changes, these four slot paths and the swipe must be
            // updated together.
            yield return Wait.ObjectEnabled("Slots/Slot_4x2/SimpleChipBlue");
            yield return Wait.ObjectEnabled("Slots/Slot_5x3/SimpleChipBlue");
            yield return Wait.ObjectEnabled("Slots/Slot_6x2/SimpleChipBlue");
            yield return Wait.ObjectEnabled("Slots/Slot_7x2/SimpleChipBlue");
            yield return Interact.SwipeCell(6, 4, Interact.SwipeCellClass.SwipeDirection.Down);

            // Order 1
            yield return Wait.ObjectEnabled("UITutorial/311_2(Clone)/CCBFile/311_2_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble", 20f, false);
            // Popups 311_2, 311_3 and 311_4 share the same shape: bubble, avatar, overlay, text,
            // then an Ok button with an "Ok" label that is tapped. Each one is awaited only after
            // the previous Ok tap has finished.
            yield return Wait.ObjectEnabled("UITutorial/311_2(Clone)/CCBFile/311_2_content/speech bubble/SpeechBubble/avatar_king");
            yield return Wait.ObjectEnabled("UITutorial/311_2(Clone)/CCBFile/311_2_content/overlay_square");
            yield return Wait.TextMeshProEquals("UITutorial/311_2(Clone)/CCBFile/311_2_content/CCLabelBMFontv2", "Enchant a crystal ball 3 times to collect it!");
            yield return Wait.ObjectEnabled("UITutorial/311_2(Clone)/CCBFile/311_2_content/btn/Btn_Ok_Ftf");
            yield return Wait.TextMeshProEquals("UITutorial/311_2(Clone)/CCBFile/311_2_content/btn/Btn_Ok_Ftf/CCLabelBMFontv2", "Ok");
            yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/311_2(Clone)/CCBFile/311_2_content/btn/Btn_Ok_Ftf");

            // Order 2
            yield return Wait.ObjectEnabled("UITutorial/311_3(Clone)/CCBFile/311_3_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble", 20f, false);
            yield return Wait.ObjectEnabled("UITutorial/311_3(Clone)/CCBFile/311_3_content/speech bubble/SpeechBubble/avatar_king");
            yield return Wait.ObjectEnabled("UITutorial/311_3(Clone)/CCBFile/311_3_content/overlay_square");
            yield return Wait.TextMeshProEquals("UITutorial/311_3(Clone)/CCBFile/311_3_content/CCLabelBMFontv2", "Crystal balls enchant nearby charms when collected.");
            yield return Wait.ObjectEnabled("UITutorial/311_3(Clone)/CCBFile/311_3_content/btn/Btn_Ok_Ftf");
            yield return Wait.TextMeshProEquals("UITutorial/311_3(Clone)/CCBFile/311_3_content/btn/Btn_Ok_Ftf/CCLabelBMFontv2", "Ok");
            yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/311_3(Clone)/CCBFile/311_3_content/btn/Btn_Ok_Ftf");

            // Order 3
            yield return Wait.ObjectEnabled("UITutorial/311_4(Clone)/CCBFile/311_4_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble", 20f, false);
            yield return Wait.ObjectEnabled("UITutorial/311_4(Clone)/CCBFile/311_4_content/speech bubble/SpeechBubble/avatar_king");
            yield return Wait.ObjectEnabled("UITutorial/311_4(Clone)/CCBFile/311_4_content/overlay_square");
            yield return Wait.TextMeshProEquals("UITutorial/311_4(Clone)/CCBFile/311_4_content/CCLabelBMFontv2", "Enchant crystal balls and collect charms to pass the level!");
            // Only this final 311 popup checks the FtfArrow object. The middle two popups of this
            // level have no arrow step.
            yield return Wait.ObjectEnabled("UITutorial/311_4(Clone)/CCBFile/311_4_content/arrow/FtfArrow");
            yield return Wait.ObjectEnabled("UITutorial/311_4(Clone)/CCBFile/311_4_content/btn/Btn_Ok_Ftf");
            yield return Wait.TextMeshProEquals("UITutorial/311_4(Clone)/CCBFile/311_4_content/btn/Btn_Ok_Ftf/CCLabelBMFontv2", "Ok");
            yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/311_4(Clone)/CCBFile/311_4_content/btn/Btn_Ok_Ftf");

            yield return GameplayPauseQuiteClose(true, true);
            yield return Wait.Seconds(1);
            Interact.SaveFPS("Gameplay_GameSpecificPieces_CrystalBalls_C26268_check Crystal Balls tutorial on level 311");
        }

        /// <summary>
        /// Level 341 opens with a popup closed by Ok rather than by a swipe. Two swipe popups
        /// follow, then a closing Ok popup.
        /// </summary>
        [Timeout(2000000)]
        [EditorResolution(750, 1334)]
        [UnityTest]
        public IEnumerator Gameplay_GameSpecificPieces_DragonsHoard_C26267()
        {
            yield return ResetState();
            Interact.ResetFPS();
            // Init level.
            yield return Interact.UpdateProgress(341, Interact.UpdateProgressClass.ScoreCreationType.Random);

            // Open popup
            Interact.CenterCameraToLevel(341);
            yield return MapLevelClick(341);
            yield return StartLevel();

            // 341_1 has no pointer or chip checks. It goes straight from its text to the Ok
            // button.
            yield return Wait.ObjectEnabled("UITutorial/341_1(Clone)/CCBFile/341_1_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble", 20f, false);
            yield return Wait.ObjectEnabled("UITutorial/341_1(Clone)/CCBFile/341_1_content/speech bubble/SpeechBubble/avatar_king");
            yield return Wait.ObjectEnabled("UITutorial/341_1(Clone)/CCBFile/341_1_content/overlay_square");
            yield return Wait.TextMeshProEquals("UITutorial/341_1(Clone)/CCBFile/341_1_content/CCLabelBMFontv2", "Try to steal the dragon's treasure!");
            yield return Wait.ObjectEnabled("UITutorial/341_1(Clone)/CCBFile/341_1_content/btn/Btn_Ok_Ftf");
            yield return Wait.TextMeshProEquals("UITutorial/341_1(Clone)/CCBFile/341_1_content/btn/Btn_Ok_Ftf/CCLabelBMFontv2", "Ok");
            yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/341_1(Clone)/CCBFile/341_1_content/btn/Btn_Ok_Ftf");

            // 1st order of pop ups
            yield return Wait.ObjectEnabled("UITutorial/341_2(Clone)/CCBFile/341_2_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble", 20f, false);
            yield return Wait.ObjectEnabled("UITutorial/341_2(Clone)/CCBFile/341_2_content/speech bubble/SpeechBubble/avatar_king");
            yield return Wait.ObjectEnabled("UITutorial/341_2(Clone)/CCBFile/341_2_content/overlay_square");
            yield return Wait.TextMeshProEquals("UITutorial/341_2(Clone)/CCBFile/341_2_content/CCLabelBMFontv2", "First make a match next to the dragon to scare it off!");
            // On the 341 swipe popups the pointer lives under "CCBFile/SwipeAnim", not under
            // "pointer finger/SwipeAnim" as on the other levels. A shared path prefix cannot be
            // used across levels without handling this difference.
            yield return Wait.ObjectEnabled("UITutorial/341_2(Clone)/CCBFile/341_2_content/CCBFile/SwipeAnim/pointer_finger");
            yield return Check.AnimatorStateStarted("UITutorial/341_2(Clone)/CCBFile/341_2_content/CCBFile/SwipeAnim", "Pointing left", 10);
            // Both 341 swipes use the same slots (1x3, 2x3, 3x2) and the same SwipeCell(4, 3,
            // Top). What changes is the chip colour: red for the first popup and purple for the
            // second. That colour is how each check is tied to its own step.
            yield return Wait.ObjectEnabled("Slots/Slot_1x3/SimpleChipRed");
            yield return Wait.ObjectEnabled("Slots/Slot_2x3/SimpleChipRed");
            yield return Wait.ObjectEnabled("Slots/Slot_3x2/SimpleChipRed");
            yield return Interact.SwipeCell(4, 3, Interact.SwipeCellClass.SwipeDirection.Top);

            // 2nd order of pop ups 1
            yield return Wait.ObjectEnabled("UITutorial/341_3(Clone)/CCBFile/341_3_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble", 20f, false);
            // 341_3 is awaited only after the first swipe completes, and the second swipe is sent
            // only after the purple chips are present. The two swipes therefore cannot overlap.
            yield return Wait.ObjectEnabled("UITutorial/341_3(Clone)/CCBFile/341_3_content/speech bubble/SpeechBubble/avatar_king");
            yield return Wait.ObjectEnabled("UITutorial/341_3(Clone)/CCBFile/341_3_content/overlay_square");
            yield return Wait.TextMeshProEquals("UITutorial/341_3(Clone)/CCBFile/341_3_content/CCLabelBMFontv2", "Now make another match while the dragon is away to collect a dragon coin!");
            yield return Wait.ObjectEnabled("UITutorial/341_3(Clone)/CCBFile/341_3_content/CCBFile/SwipeAnim/pointer_finger");
            yield return Check.AnimatorStateStarted("UITutorial/341_3(Clone)/CCBFile/341_3_content/CCBFile/SwipeAnim", "Pointing left", 5);
            yield return Wait.ObjectEnabled("Slots/Slot_1x3/SimpleChipPurple");
            yield return Wait.ObjectEnabled("Slots/Slot_2x3/SimpleChipPurple");
            yield return Wait.ObjectEnabled("Slots/Slot_3x2/SimpleChipPurple");
            yield return Interact.SwipeCell(4, 3, Interact.SwipeCellClass.SwipeDirection.Top);

            // 2nd order of pop ups 2
            yield return Wait.ObjectEnabled("UITutorial/341_4(Clone)/CCBFile/341_4_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble", 20f, false);
            // The last 341 popup has no FtfArrow check, unlike the final popups of the other four
            // levels.
            yield return Wait.ObjectEnabled("UITutorial/341_4(Clone)/CCBFile/341_4_content/speech bubble/SpeechBubble/avatar_king");
            yield return Wait.ObjectEnabled("UITutorial/341_4(Clone)/CCBFile/341_4_content/overlay_square");
            yield return Wait.TextMeshProEquals("UITutorial/341_4(Clone)/CCBFile/341_4_content/CCLabelBMFontv2", "Collect dragon coins and charms to pass the level!");
            yield return Wait.ObjectEnabled("UITutorial/341_4(Clone)/CCBFile/341_4_content/btn/Btn_Ok_Ftf");
            yield return Wait.TextMeshProEquals("UITutorial/341_4(Clone)/CCBFile/341_4_content/btn/Btn_Ok_Ftf/CCLabelBMFontv2", "Ok");
            yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/341_4(Clone)/CCBFile/341_4_content/btn/Btn_Ok_Ftf");

            // The test closes the same way as the others: GameplayPauseQuiteClose(true, true), a
            // one-second wait, then SaveFPS.
            yield return GameplayPauseQuiteClose(true, true);
            yield return Wait.Seconds(1);
            Interact.SaveFPS("Gameplay_GameSpecificPieces_DragonsHoard_C26267_check Dragon's hoard tutorial on level 341");
        }

        /// <summary>
        /// On level 371 the first popup asks for a swipe but has no pointer-finger or animator
        /// check. Two Ok popups follow it.
        /// </summary>
        [Timeout(2000000)]
        [EditorResolution(750, 1334)]
        [UnityTest]
        public IEnumerator Gameplay_GameSpecificPieces_MagicMirrors_C26265()
        {
            yield return ResetState();
            Interact.ResetFPS();
            // Init level.
            yield return Interact.UpdateProgress(371, Interact.UpdateProgressClass.ScoreCreationType.Random);

            // Open popup
            Interact.CenterCameraToLevel(371);
            yield return MapLevelClick(371);
            yield return StartLevel();

            // Order 1
            yield return Wait.ObjectEnabled("UITutorial/371_1(Clone)/CCBFile/371_1_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble", 20f, false);
            yield return Wait.ObjectEnabled("UITutorial/371_1(Clone)/CCBFile/371_1_content/speech bubble/SpeechBubble/avatar_king");
            yield return Wait.ObjectEnabled("UITutorial/371_1(Clone)/CCBFile/371_1_content/overlay_square");
            yield return Wait.TextMeshProEquals("UITutorial/371_1(Clone)/CCBFile/371_1_content/CCLabelBMFontv2", "Make a match next to the Magic Mirror using the same Charms as its reflection!");
            // The checks go straight from 371_1's text to the three green chips, then the swipe at
            // (5, 5) upward. No pointer wait sits in between, so this step relies only on the chip
            // checks before moving.
            yield return Wait.ObjectEnabled("Slots/Slot_4x4/SimpleChipGreen");
            yield return Wait.ObjectEnabled("Slots/Slot_5x5/SimpleChipGreen");
            yield return Wait.ObjectEnabled("Slots/Slot_6x5/SimpleChipGreen");
            yield return Interact.SwipeCell(5, 5, Interact.SwipeCellClass.SwipeDirection.Top);

            // Popup 2
            yield return Wait.ObjectEnabled("UITutorial/371_2(Clone)/CCBFile/371_2_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble", 20f, false);
            // 371_2 is awaited only after the swipe. It is closed with Ok, and that tap must
            // finish before 371_3 is awaited.
            yield return Wait.ObjectEnabled("UITutorial/371_2(Clone)/CCBFile/371_2_content/speech bubble/SpeechBubble/avatar_king");
            yield return Wait.ObjectEnabled("UITutorial/371_2(Clone)/CCBFile/371_2_content/overlay_square");
            yield return Wait.TextMeshProEquals("UITutorial/371_2(Clone)/CCBFile/371_2_content/CCLabelBMFontv2", "Collecting a mirror will activate other mirrors!");
            yield return Wait.ObjectEnabled("UITutorial/371_2(Clone)/CCBFile/371_2_content/btn/Btn_Ok_Ftf");
            yield return Wait.TextMeshProEquals("UITutorial/371_2(Clone)/CCBFile/371_2_content/btn/Btn_Ok_Ftf/CCLabelBMFontv2", "Ok");
            yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/371_2(Clone)/CCBFile/371_2_content/btn/Btn_Ok_Ftf");

            // Popup 3
            yield return Wait.ObjectEnabled("UITutorial/371_3(Clone)/CCBFile/371_3_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble", 20f, false);
            yield return Wait.ObjectEnabled("UITutorial/371_3(Clone)/CCBFile/371_3_content/speech bubble/SpeechBubble/avatar_king");
            yield return Wait.ObjectEnabled("UITutorial/371_3(Clone)/CCBFile/371_3_content/overlay_square");
            yield return Wait.TextMeshProEquals("UITutorial/371_3(Clone)/CCBFile/371_3_content/CCLabelBMFontv2", "Collect more Magic Mirrors and Charms to pass the level!");
            // As on levels 281 and 311, the final popup checks the FtfArrow before its Ok button.
            yield return Wait.ObjectEnabled("UITutorial/371_3(Clone)/CCBFile/371_3_content/arrow/FtfArrow");
            yield return Wait.ObjectEnabled("UITutorial/371_3(Clone)/CCBFile/371_3_content/btn/Btn_Ok_Ftf");
            yield return Wait.TextMeshProEquals("UITutorial/371_3(Clone)/CCBFile/371_3_content/btn/Btn_Ok_Ftf/CCLabelBMFontv2", "Ok");
            yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/371_3(Clone)/CCBFile/371_3_content/btn/Btn_Ok_Ftf");

            // The same closing sequence as the other tests: pause-and-close helper, one second,
            // then SaveFPS.
            yield return GameplayPauseQuiteClose(true, true);
            yield return Wait.Seconds(1);
            Interact.SaveFPS("Gameplay_GameSpecificPieces_MagicMirrors_C26265_check Magic Mirrors tutorial on level 371");
        }


        /// <summary>
        /// Level 416 is set up, centred and clicked on the map with 416 in every setup call. Two
        /// swipe popups and one Ok popup follow.
        /// </summary>
        [Timeout(2000000)]
        [EditorResolution(750, 1334)]
        [UnityTest]
        public IEnumerator Gameplay_GameSpecificPieces_Runestones_C26264()
        {
            yield return ResetState();
            Interact.ResetFPS();
            // Init level.
            yield return Interact.UpdateProgress(416, Interact.UpdateProgressClass.ScoreCreationType.Random);

            // Open popup
            Interact.CenterCameraToLevel(416);
            yield return MapLevelClick(416);
            yield return StartLevel();

            // 416_1 expects orange chips at 1x4, 2x4 and 3x5 and a swipe at (4, 6) downward. Its
            // pointer check passes 10.
            yield return Wait.ObjectEnabled("UITutorial/416_1(Clone)/CCBFile/416_1_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble", 20f, false);
            yield return Wait.ObjectEnabled("UITutorial/416_1(Clone)/CCBFile/416_1_content/speech bubble/SpeechBubble/avatar_king");
            yield return Wait.ObjectEnabled("UITutorial/416_1(Clone)/CCBFile/416_1_content/overlay_square");
            yield return Wait.TextMeshProEquals("UITutorial/416_1(Clone)/CCBFile/416_1_content/CCLabelBMFontv2", "Match Orange Butterflies next to the Orange Runestone.");
            yield return Wait.ObjectEnabled("UITutorial/416_1(Clone)/CCBFile/416_1_content/pointer finger/SwipeAnim/pointer_finger");
            yield return Check.AnimatorStateStarted("UITutorial/416_1(Clone)/CCBFile/416_1_content/pointer finger/SwipeAnim", "Pointing left", 10);
            // The orange chip checks are all yielded before the swipe, so the downward swipe is
            // sent only once all three pieces are present.
            yield return Wait.ObjectEnabled("Slots/Slot_1x4/SimpleChipOrange");
            yield return Wait.ObjectEnabled("Slots/Slot_2x4/SimpleChipOrange");
            yield return Wait.ObjectEnabled("Slots/Slot_3x5/SimpleChipOrange");
            yield return Interact.SwipeCell(4, 6, Interact.SwipeCellClass.SwipeDirection.Down);

            // Popup 2
            yield return Wait.ObjectEnabled("UITutorial/416_2(Clone)/CCBFile/416_2_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble", 20f, false);
            // 416_2 expects purple chips at 0x2, 1x2 and 2x1 and a swipe at (3, 2) upward. Its
            // pointer check passes 5.
            yield return Wait.ObjectEnabled("UITutorial/416_2(Clone)/CCBFile/416_2_content/speech bubble/SpeechBubble/avatar_king");
            yield return Wait.ObjectEnabled("UITutorial/416_2(Clone)/CCBFile/416_2_content/overlay_square");
            yield return Wait.TextMeshProEquals("UITutorial/416_2(Clone)/CCBFile/416_2_content/CCLabelBMFontv2", "Only Purple Mushrooms will activate a Purple Runestone.");
            yield return Wait.ObjectEnabled("UITutorial/416_2(Clone)/CCBFile/416_2_content/pointer finger/SwipeAnim/pointer_finger");
            yield return Check.AnimatorStateStarted("UITutorial/416_2(Clone)/CCBFile/416_2_content/pointer finger/SwipeAnim", "Pointing left", 5);
            // Both the colour and the cells differ from the first 416 swipe. Each step's chip
            // checks and SwipeCell call must stay paired with their own popup.
            yield return Wait.ObjectEnabled("Slots/Slot_0x2/SimpleChipPurple");
            yield return Wait.ObjectEnabled("Slots/Slot_1x2/SimpleChipPurple");
            yield return Wait.ObjectEnabled("Slots/Slot_2x1/SimpleChipPurple");
            yield return Interact.SwipeCell(3, 2, Interact.SwipeCellClass.SwipeDirection.Top);

            // Popup 3
            yield return Wait.ObjectEnabled("UITutorial/416_3(Clone)/CCBFile/416_3_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble", 20f, false);
            yield return Wait.ObjectEnabled("UITutorial/416_3(Clone)/CCBFile/416_3_content/speech bubble/SpeechBubble/avatar_king");
            yield return Wait.ObjectEnabled("UITutorial/416_3(Clone)/CCBFile/416_3_content/overlay_square");
            // This final popup's text is checked exactly. It is then closed through its FtfArrow,
            // Ok button and "Ok" label checks, the same way as the final popups of levels 281, 311
            // and 371.
            yield return Wait.TextMeshProEquals("UITutorial/416_3(Clone)/CCBFile/416_3_content/CCLabelBMFontv2", "Clear Runestones and collect Charms to pass the level!");
            yield return Wait.ObjectEnabled("UITutorial/416_3(Clone)/CCBFile/416_3_content/arrow/FtfArrow");
            yield return Wait.ObjectEnabled("UITutorial/416_3(Clone)/CCBFile/416_3_content/btn/Btn_Ok_Ftf");
            yield return Wait.TextMeshProEquals("UITutorial/416_3(Clone)/CCBFile/416_3_content/btn/Btn_Ok_Ftf/CCLabelBMFontv2", "Ok");
            yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/416_3(Clone)/CCBFile/416_3_content/btn/Btn_Ok_Ftf");

            // The test ends with the shared helper, a one-second wait, then SaveFPS with a label
            // that begins with this method's name.
            yield return GameplayPauseQuiteClose(true, true);
            yield return Wait.Seconds(1);
            Interact.SaveFPS("Gameplay_GameSpecificPieces_Runestones_C26264_check Bushes tutorial on level 461");
        }
    }
}
