/*
 * Five Unity coroutine tests each walk through the first-time tutorial that opens on one level:
 * 19, 26, 41, 56 or 64. Every test follows the same steps. It resets state, restarts the FPS
 * record and sets saved progress to its level. It then centers the map camera on that level,
 * clicks it and starts it. Next it checks each tutorial page in order: the speech bubble, avatar,
 * overlay, label text, pointer or arrows, and the Ok button. A page that asks for a move gets a
 * scripted swipe, and any other page is dismissed with Ok. The test then leaves through the pause
 * flow, waits a second and saves FPS under its own label.
 */
using System.Collections;
using System.Collections.Generic;
using SyleRex.UITestTools;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GallaRia.AllFeatures
{
    public partial class Gameplay : TestBase
    {
        /// <summary>
        /// Level 19 tutorial: a swipe page 19_1 followed by an Ok page 19_2. The attributes give a
        /// long timeout and a 750 by 1334 editor resolution.
        /// </summary>
        [UnityTest]
        [Timeout(2000000)]
        [EditorResolution(750, 1334)]
        public IEnumerator Gameplay_GameSpecificPieces_Obstacles_C26258()
        {
            //Setup
            yield return ResetState();
            // ResetFPS is called only after ResetState has finished, so the record saved by
            // SaveFPS at the end starts from this point of the test.
            Interact.ResetFPS();
            // The level number passed here must match the one given to CenterCameraToLevel and
            // MapLevelClick below, so change all three together.
            yield return Interact.UpdateProgress(19, Interact.UpdateProgressClass.ScoreCreationType.Random);

            //Action
            Interact.CenterCameraToLevel(19);
            // MapLevelClick is yielded to completion before StartLevel runs, so the level starts
            // only after the map click coroutine ends.
            yield return MapLevelClick(19);
            yield return StartLevel();
            // The first tutorial page is the clone 19_1. Its speech bubble node is waited on with
            // false, while the avatar, overlay and pointer checks that follow pass true.
            yield return Wait.ObjectEnabled("UITutorial/19_1(Clone)/CCBFile/19_1_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble",20,false);
            yield return Wait.ObjectEnabled("UITutorial/19_1(Clone)/CCBFile/19_1_content/speech bubble/SpeechBubble/avatar_king",20,true);
            yield return Wait.ObjectEnabled("UITutorial/19_1(Clone)/CCBFile/19_1_content/overlay_square", 20,true);
            // The label must match exactly, punctuation included, so any wording change in the
            // tutorial breaks this line.
            yield return Wait.TextMeshProEquals("UITutorial/19_1(Clone)/CCBFile/19_1_content/CCLabelBMFontv2", "Make a match next to the dirt to clear it away!");
            yield return Wait.ObjectEnabled("UITutorial/19_1(Clone)/CCBFile/19_1_content/pointer finger/SwipeAnim/pointer_finger",20,true);
            // The swipe hint animator must enter the state named Pointing left, which is the same
            // state checked on every swipe page in this file.
            yield return Check.AnimatorStateStarted("UITutorial/19_1(Clone)/CCBFile/19_1_content/pointer finger/SwipeAnim", "Pointing left");
            // The three purple chips are checked before the swipe, so the move runs only on the
            // board layout the tutorial expects.
            yield return Wait.ObjectEnabled("Slots/Slot_1x5/SimpleChipPurple",20,true);
            yield return Wait.ObjectEnabled("Slots/Slot_3x5/SimpleChipPurple",20,true);
            yield return Wait.ObjectEnabled("Slots/Slot_2x6/SimpleChipPurple",20,true);
            // The swipe targets cell 3, 7 with direction Down. These numbers are not the slot
            // indices checked above, so keep them in step with SwipeCell's own grid if the level
            // layout changes.
            yield return Interact.SwipeCell(3, 7, Interact.SwipeCellClass.SwipeDirection.Down,true,1);
            // Page 19_2 is only looked for after the swipe, so every check from here on depends on
            // the move above having been accepted.
            yield return Wait.ObjectEnabled("UITutorial/19_2(Clone)/CCBFile/19_2_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble",20,false);
            yield return Wait.ObjectEnabled("UITutorial/19_2(Clone)/CCBFile/19_2_content/speech bubble/SpeechBubble/avatar_king",20,true);
            yield return Wait.ObjectEnabled("UITutorial/19_2(Clone)/CCBFile/19_2_content/overlay_square",20,true);
            yield return Wait.TextMeshProEquals("UITutorial/19_2(Clone)/CCBFile/19_2_content/CCLabelBMFontv2", "Clear dirt to create space for more charms!");
            yield return Wait.ObjectEnabled("UITutorial/19_2(Clone)/CCBFile/19_2_content/btn/Btn_Ok_Ftf",20,true);
            yield return Wait.TextMeshProEquals("UITutorial/19_2(Clone)/CCBFile/19_2_content/btn/Btn_Ok_Ftf/CCLabelBMFontv2", "Ok");
            // Clicking Ok on 19_2 ends the level 19 tutorial, and no later step looks for another
            // page.
            yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/19_2(Clone)/CCBFile/19_2_content/btn/Btn_Ok_Ftf");
            // The level is left through the pause flow with both flags true, as in every test
            // here.
            yield return GameplayPauseQuiteClose(true,true);
            // The one-second wait runs before SaveFPS, so the saved record also covers that second
            // after leaving the level.
            yield return Wait.Seconds(1);

            //Check
            Interact.SaveFPS("Gameplay_GameSpecificPieces_Obstacles_C26258_check Obstacles tutorial on level 19");
        }

        /// <summary>
        /// Level 26 tutorial: a swipe page 26_1 on a board with a bubble, followed by an Ok page
        /// 26_2 that shows an arrow.
        /// </summary>
        [UnityTest]
        [Timeout(2000000)]
        [EditorResolution(750, 1334)]
        public IEnumerator Gameplay_GameSpecificPieces_Bubbles_C26259()
        {
            //Setup
            yield return ResetState();
            // As in each test, the FPS record restarts only after ResetState, so frames from the
            // reset are not counted.
            Interact.ResetFPS();
            // Level 26 appears here and in the camera and map calls below, and all three must
            // agree.
            yield return Interact.UpdateProgress(26, Interact.UpdateProgressClass.ScoreCreationType.Random);

            //Action
            Interact.CenterCameraToLevel(26);
            yield return MapLevelClick(26);
            yield return StartLevel();
            yield return Wait.ObjectEnabled("UITutorial/26_1(Clone)/CCBFile/26_1_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble",20,false);
            yield return Wait.ObjectEnabled("UITutorial/26_1(Clone)/CCBFile/26_1_content/speech bubble/SpeechBubble/avatar_king",20,true);
            yield return Wait.ObjectEnabled("UITutorial/26_1(Clone)/CCBFile/26_1_content/overlay_square", 20,true);
            yield return Wait.TextMeshProEquals("UITutorial/26_1(Clone)/CCBFile/26_1_content/CCLabelBMFontv2", "Make a match with a bubble to pop it!");
            yield return Wait.ObjectEnabled("UITutorial/26_1(Clone)/CCBFile/26_1_content/pointer finger/SwipeAnim/pointer_finger",20,true);
            yield return Check.AnimatorStateStarted("UITutorial/26_1(Clone)/CCBFile/26_1_content/pointer finger/SwipeAnim", "Pointing left");
            // This path goes one level deeper than the plain chip checks, down to piece/bubble, so
            // it confirms the bubble on the yellow chip at Slot_2x4 and not only the chip itself.
            yield return Wait.ObjectEnabled("Slots/Slot_2x4/SimpleChipYellow/piece/bubble",20,true);
            yield return Wait.ObjectEnabled("Slots/Slot_1x5/SimpleChipYellow",20,true);
            yield return Wait.ObjectEnabled("Slots/Slot_0x5/SimpleChipYellow",20,true);
            // Unlike the level 19 swipe, this one uses direction Top at cell 3, 5.
            yield return Interact.SwipeCell(3, 5, Interact.SwipeCellClass.SwipeDirection.Top,true,1);
            yield return Wait.ObjectEnabled("UITutorial/26_2(Clone)/CCBFile/26_2_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble",20,false);
            yield return Wait.ObjectEnabled("UITutorial/26_2(Clone)/CCBFile/26_2_content/speech bubble/SpeechBubble/avatar_king",20,true);
            yield return Wait.ObjectEnabled("UITutorial/26_2(Clone)/CCBFile/26_2_content/overlay_square", 20,true);
            yield return Wait.TextMeshProEquals("UITutorial/26_2(Clone)/CCBFile/26_2_content/CCLabelBMFontv2", "Pop bubbles and collect butterflies to pass the level!");
            // Page 26_2 also has an FtfArrow, which the level 19 Ok page does not check.
            yield return Wait.ObjectEnabled("UITutorial/26_2(Clone)/CCBFile/26_2_content/arrow/FtfArrow",20,true);
            yield return Wait.ObjectEnabled("UITutorial/26_2(Clone)/CCBFile/26_2_content/btn/Btn_Ok_Ftf",20,true);
            yield return Wait.TextMeshProEquals("UITutorial/26_2(Clone)/CCBFile/26_2_content/btn/Btn_Ok_Ftf/CCLabelBMFontv2", "Ok");
            // Dismissing 26_2 is the last tutorial step before the test leaves the level.
            yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/26_2(Clone)/CCBFile/26_2_content/btn/Btn_Ok_Ftf");
            yield return GameplayPauseQuiteClose(true,true);
            yield return Wait.Seconds(1);

            //Check
            Interact.SaveFPS("Gameplay_GameSpecificPieces_Bubbles_C26259_check Bubbles tutorial on level 26");
        }

        /// <summary>
        /// Level 41 tutorial, the first test here with three pages: one swipe page followed by two
        /// Ok pages.
        /// </summary>
        [UnityTest]
        [Timeout(2000000)]
        [EditorResolution(750, 1334)]
        public IEnumerator Gameplay_GameSpecificPieces_Chests_C26260()
        {
            //Setup
            yield return ResetState();
            Interact.ResetFPS();
            // Progress moves to level 41, which must stay in step with the camera and map calls
            // below.
            yield return Interact.UpdateProgress(41, Interact.UpdateProgressClass.ScoreCreationType.Random);

            //Action
            Interact.CenterCameraToLevel(41);
            yield return MapLevelClick(41);
            yield return StartLevel();
            yield return Wait.ObjectEnabled("UITutorial/41_1(Clone)/CCBFile/41_1_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble",20,false);
            yield return Wait.ObjectEnabled("UITutorial/41_1(Clone)/CCBFile/41_1_content/speech bubble/SpeechBubble/avatar_king",20,true);
            yield return Wait.ObjectEnabled("UITutorial/41_1(Clone)/CCBFile/41_1_content/overlay_square", 20,true);
            yield return Wait.TextMeshProEquals("UITutorial/41_1(Clone)/CCBFile/41_1_content/CCLabelBMFontv2", "Make a match next to a chest to unlock it!");
            yield return Wait.ObjectEnabled("UITutorial/41_1(Clone)/CCBFile/41_1_content/pointer finger/SwipeAnim/pointer_finger",20,true);
            yield return Check.AnimatorStateStarted("UITutorial/41_1(Clone)/CCBFile/41_1_content/pointer finger/SwipeAnim", "Pointing left");
            yield return Wait.ObjectEnabled("Slots/Slot_2x1/SimpleChipYellow",20,true);
            yield return Wait.ObjectEnabled("Slots/Slot_2x2/SimpleChipYellow",20,true);
            yield return Wait.ObjectEnabled("Slots/Slot_3x3/SimpleChipYellow",20,true);
            // The chest is a cloned Chest_Tier1 nested under Slot_1x2/Chest_1x2, so the check
            // needs the full nested path and not just the slot.
            yield return Wait.ObjectEnabled("Slots/Slot_1x2/Chest_1x2/Chest_Tier1(Clone)",20,true);
            // The swipe runs Left at cell 4, 4, once the three yellow chips and the chest have
            // been found.
            yield return Interact.SwipeCell(4, 4, Interact.SwipeCellClass.SwipeDirection.Left,true,1);
            yield return Wait.ObjectEnabled("UITutorial/41_2(Clone)/CCBFile/41_2_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble",20,false);
            yield return Wait.ObjectEnabled("UITutorial/41_2(Clone)/CCBFile/41_2_content/speech bubble/SpeechBubble/avatar_king",20,true);
            yield return Wait.ObjectEnabled("UITutorial/41_2(Clone)/CCBFile/41_2_content/overlay_square", 20,true);
            // Only the page text is compared here, and the test makes no further matches to
            // confirm the three-match count it states.
            yield return Wait.TextMeshProEquals("UITutorial/41_2(Clone)/CCBFile/41_2_content/CCLabelBMFontv2", "It takes 3 matches to fully open a chest.");
            yield return Wait.ObjectEnabled("UITutorial/41_2(Clone)/CCBFile/41_2_content/btn/Btn_Ok_Ftf",20,true);
            yield return Wait.TextMeshProEquals("UITutorial/41_2(Clone)/CCBFile/41_2_content/btn/Btn_Ok_Ftf/CCLabelBMFontv2", "Ok");
            // Page 41_3 is only checked after this click, so the pages must be dismissed strictly
            // in order: 41_2 before 41_3.
            yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/41_2(Clone)/CCBFile/41_2_content/btn/Btn_Ok_Ftf");
            yield return Wait.ObjectEnabled("UITutorial/41_3(Clone)/CCBFile/41_3_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble",20,false);
            yield return Wait.ObjectEnabled("UITutorial/41_3(Clone)/CCBFile/41_3_content/speech bubble/SpeechBubble/avatar_king",20,true);
            yield return Wait.ObjectEnabled("UITutorial/41_3(Clone)/CCBFile/41_3_content/overlay_square", 20,true);
            yield return Wait.TextMeshProEquals("UITutorial/41_3(Clone)/CCBFile/41_3_content/CCLabelBMFontv2", "Open chests and collect charms to pass the level!");
            // Like the last page of level 26, the final page here shows an arrow before its Ok
            // button.
            yield return Wait.ObjectEnabled("UITutorial/41_3(Clone)/CCBFile/41_3_content/arrow/FtfArrow",20,true);
            yield return Wait.ObjectEnabled("UITutorial/41_3(Clone)/CCBFile/41_3_content/btn/Btn_Ok_Ftf",20,true);
            yield return Wait.TextMeshProEquals("UITutorial/41_3(Clone)/CCBFile/41_3_content/btn/Btn_Ok_Ftf/CCLabelBMFontv2", "Ok");
            yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/41_3(Clone)/CCBFile/41_3_content/btn/Btn_Ok_Ftf");
            // The test leaves the level through pause once page 41_3 has been dismissed.
            yield return GameplayPauseQuiteClose(true,true);
            yield return Wait.Seconds(1);

            //Check
            Interact.SaveFPS("Gameplay_GameSpecificPieces_Chests_C26260_check Chests tutorial on level 41");
        }

        /// <summary>
        /// Level 56 tutorial: a swipe page followed by two Ok pages, 56_2 and 56_3.
        /// </summary>
        [UnityTest]
        [Timeout(2000000)]
        [EditorResolution(750, 1334)]
        public IEnumerator Gameplay_GameSpecificPieces_Multiplier_C26261()
        {
            //Setup
            yield return ResetState();
            Interact.ResetFPS();
            // The level number 56 is repeated in the camera and map calls below and must match
            // there.
            yield return Interact.UpdateProgress(56, Interact.UpdateProgressClass.ScoreCreationType.Random);

            //Action
            Interact.CenterCameraToLevel(56);
            yield return MapLevelClick(56);
            yield return StartLevel();
            yield return Wait.ObjectEnabled("UITutorial/56_1(Clone)/CCBFile/56_1_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble",20,false);
            yield return Wait.ObjectEnabled("UITutorial/56_1(Clone)/CCBFile/56_1_content/speech bubble/SpeechBubble/avatar_king",20,true);
            yield return Wait.ObjectEnabled("UITutorial/56_1(Clone)/CCBFile/56_1_content/overlay_square", 20,true);
            yield return Wait.TextMeshProEquals("UITutorial/56_1(Clone)/CCBFile/56_1_content/CCLabelBMFontv2", "Make a match next to a multiplier to DOUBLE its value!");
            yield return Wait.ObjectEnabled("UITutorial/56_1(Clone)/CCBFile/56_1_content/pointer finger/SwipeAnim/pointer_finger",20,true);
            yield return Check.AnimatorStateStarted("UITutorial/56_1(Clone)/CCBFile/56_1_content/pointer finger/SwipeAnim", "Pointing left");
            // The three green chips at Slot_4x4, Slot_5x3 and Slot_6x3 are checked before the move
            // is made.
            yield return Wait.ObjectEnabled("Slots/Slot_4x4/SimpleChipGreen",20,true);
            yield return Wait.ObjectEnabled("Slots/Slot_5x3/SimpleChipGreen",20,true);
            yield return Wait.ObjectEnabled("Slots/Slot_6x3/SimpleChipGreen",20,true);
            // The last argument here is 2, while every other SwipeCell call in this file passes 1.
            yield return Interact.SwipeCell(5, 5, Interact.SwipeCellClass.SwipeDirection.Down,true,2);
            yield return Wait.ObjectEnabled("UITutorial/56_2(Clone)/CCBFile/56_2_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble",20,false);
            yield return Wait.ObjectEnabled("UITutorial/56_2(Clone)/CCBFile/56_2_content/speech bubble/SpeechBubble/avatar_king",20,true);
            yield return Wait.ObjectEnabled("UITutorial/56_2(Clone)/CCBFile/56_2_content/overlay_square", 20,true);
            // The expected text contains the number 6, but the test only compares the string and
            // does not count the pieces collected.
            yield return Wait.TextMeshProEquals("UITutorial/56_2(Clone)/CCBFile/56_2_content/CCLabelBMFontv2", "Your match was doubled and you collected 6 beans in a single move!");
            yield return Wait.ObjectEnabled("UITutorial/56_2(Clone)/CCBFile/56_2_content/arrow/FtfArrow",20,true);
            yield return Wait.ObjectEnabled("UITutorial/56_2(Clone)/CCBFile/56_2_content/btn/Btn_Ok_Ftf",20,true);
            yield return Wait.TextMeshProEquals("UITutorial/56_2(Clone)/CCBFile/56_2_content/btn/Btn_Ok_Ftf/CCLabelBMFontv2", "Ok");
            // The click moves the tutorial on to 56_3, and the checks below wait for that clone.
            yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/56_2(Clone)/CCBFile/56_2_content/btn/Btn_Ok_Ftf");
            yield return Wait.ObjectEnabled("UITutorial/56_3(Clone)/CCBFile/56_3_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble",20,false);
            yield return Wait.ObjectEnabled("UITutorial/56_3(Clone)/CCBFile/56_3_content/speech bubble/SpeechBubble/avatar_king",20,true);
            yield return Wait.ObjectEnabled("UITutorial/56_3(Clone)/CCBFile/56_3_content/overlay_square", 20,true);
            yield return Wait.TextMeshProEquals("UITutorial/56_3(Clone)/CCBFile/56_3_content/CCLabelBMFontv2", "Multiply matches to collect charms faster!");
            yield return Wait.ObjectEnabled("UITutorial/56_3(Clone)/CCBFile/56_3_content/btn/Btn_Ok_Ftf",20,true);
            yield return Wait.TextMeshProEquals("UITutorial/56_3(Clone)/CCBFile/56_3_content/btn/Btn_Ok_Ftf/CCLabelBMFontv2", "Ok");
            // The click on 56_3 closes the last page, and the test then leaves through pause.
            yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/56_3(Clone)/CCBFile/56_3_content/btn/Btn_Ok_Ftf");
            yield return GameplayPauseQuiteClose(true,true);
            yield return Wait.Seconds(1);

            //Check
            Interact.SaveFPS("Gameplay_GameSpecificPieces_Multiplier_C26261_check multiplier to double its value tutorial on level 56");
        }

        /// <summary>
        /// Level 64 tutorial: three Ok pages and no swipe, so no board chip or pointer animation is
        /// checked. The test name shares the Multiplier part with the level 56 test.
        /// </summary>
        [UnityTest]
        [Timeout(2000000)]
        [EditorResolution(750, 1334)]
        public IEnumerator Gameplay_GameSpecificPieces_Multiplier_C26278()
        {
            //Setup
            yield return ResetState();
            Interact.ResetFPS();
            // Progress and the camera and map calls below all use 64.
            yield return Interact.UpdateProgress(64, Interact.UpdateProgressClass.ScoreCreationType.Random);

            //Action
            Interact.CenterCameraToLevel(64);
            yield return MapLevelClick(64);
            yield return StartLevel();
            yield return Wait.ObjectEnabled("UITutorial/64_1(Clone)/CCBFile/64_1_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble",20,false);
            yield return Wait.ObjectEnabled("UITutorial/64_1(Clone)/CCBFile/64_1_content/speech bubble/SpeechBubble/avatar_king",20,true);
            yield return Wait.ObjectEnabled("UITutorial/64_1(Clone)/CCBFile/64_1_content/overlay_square", 20,true);
            // Page 64_1 has no pointer or arrow. Only its text and Ok button are checked before
            // the click.
            yield return Wait.TextMeshProEquals("UITutorial/64_1(Clone)/CCBFile/64_1_content/CCLabelBMFontv2", "Watch out for multipliers with walls around them!");
            yield return Wait.ObjectEnabled("UITutorial/64_1(Clone)/CCBFile/64_1_content/btn/Btn_Ok_Ftf",20,true);
            yield return Wait.TextMeshProEquals("UITutorial/64_1(Clone)/CCBFile/64_1_content/btn/Btn_Ok_Ftf/CCLabelBMFontv2", "Ok");
            yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/64_1(Clone)/CCBFile/64_1_content/btn/Btn_Ok_Ftf");
            yield return Wait.ObjectEnabled("UITutorial/64_2(Clone)/CCBFile/64_2_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble",20,false);
            yield return Wait.ObjectEnabled("UITutorial/64_2(Clone)/CCBFile/64_2_content/speech bubble/SpeechBubble/avatar_king",20,true);
            yield return Wait.ObjectEnabled("UITutorial/64_2(Clone)/CCBFile/64_2_content/overlay_square", 20,true);
            yield return Wait.TextMeshProEquals("UITutorial/64_2(Clone)/CCBFile/64_2_content/CCLabelBMFontv2", "Matches next to a wall will NOT count for double!");
            // Page 64_2 checks four arrows, each under its own CCBFile, CCBFile_1, CCBFile_2 or
            // CCBFile_3 node.
            yield return Wait.ObjectEnabled("UITutorial/64_2(Clone)/CCBFile/64_2_content/CCBFile/FtfArrow",20,true);
            yield return Wait.ObjectEnabled("UITutorial/64_2(Clone)/CCBFile/64_2_content/CCBFile_1/FtfArrow",20,true);
            yield return Wait.ObjectEnabled("UITutorial/64_2(Clone)/CCBFile/64_2_content/CCBFile_2/FtfArrow",20,true);
            yield return Wait.ObjectEnabled("UITutorial/64_2(Clone)/CCBFile/64_2_content/CCBFile_3/FtfArrow",20,true);
            yield return Wait.ObjectEnabled("UITutorial/64_2(Clone)/CCBFile/64_2_content/btn/Btn_Ok_Ftf",20,true);
            yield return Wait.TextMeshProEquals("UITutorial/64_2(Clone)/CCBFile/64_2_content/btn/Btn_Ok_Ftf/CCLabelBMFontv2", "Ok");
            yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/64_2(Clone)/CCBFile/64_2_content/btn/Btn_Ok_Ftf");
            yield return Wait.ObjectEnabled("UITutorial/64_3(Clone)/CCBFile/64_3_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble",20,false);
            yield return Wait.ObjectEnabled("UITutorial/64_3(Clone)/CCBFile/64_3_content/speech bubble/SpeechBubble/avatar_king",20,true);
            yield return Wait.ObjectEnabled("UITutorial/64_3(Clone)/CCBFile/64_3_content/overlay_square", 20,true);
            yield return Wait.TextMeshProEquals("UITutorial/64_3(Clone)/CCBFile/64_3_content/CCLabelBMFontv2", "Make a match on a side without a wall to double its value!");
            // Page 64_3 checks only the first two of those arrow nodes, CCBFile and CCBFile_1.
            yield return Wait.ObjectEnabled("UITutorial/64_3(Clone)/CCBFile/64_3_content/CCBFile/FtfArrow",20,true);
            yield return Wait.ObjectEnabled("UITutorial/64_3(Clone)/CCBFile/64_3_content/CCBFile_1/FtfArrow",20,true);
            yield return Wait.ObjectEnabled("UITutorial/64_3(Clone)/CCBFile/64_3_content/btn/Btn_Ok_Ftf",20,true);
            yield return Wait.TextMeshProEquals("UITutorial/64_3(Clone)/CCBFile/64_3_content/btn/Btn_Ok_Ftf/CCLabelBMFontv2", "Ok");
            yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/64_3(Clone)/CCBFile/64_3_content/btn/Btn_Ok_Ftf");
            // The level is left through pause once the third Ok page has been dismissed, just as
            // in the other tests.
            yield return GameplayPauseQuiteClose(true,true);
            // The wait runs before SaveFPS, so the level 64 record includes one second after the
            // pause flow.
            yield return Wait.Seconds(1);

            //Check
            Interact.SaveFPS("Gameplay_GameSpecificPieces_Multiplier_C26278_check multipliers with walls around them tutorial on level 64");
        }
    }
}
