/*
 * Runs four Unity play-mode tests, each of which unlocks one level, opens it from the map and
 * walks through its first-time tutorial popups. Every test uses the same order: reset shared state
 * and the frame-rate counter, set progress to the level, center the map camera on it, click it and
 * start it. It then alternates between waiting for tutorial UI and acting on it with board swipes
 * or Ok clicks. Swipes are issued only after the board pieces they rely on are seen enabled. Each
 * test ends by leaving through the pause menu and saving the frame-rate figure under a label
 * naming the test and the tutorial it covers.
 */
using System.Collections;
using SyleRex.UITestTools;

namespace GallaRia.AllFeatures
{
    public partial class Gameplay : TestBase
    {
        /// <summary>
        /// Level 71 test, which has four tutorial steps. Step 1 is a barrel match done by swipe,
        /// step 2 is an Ok popup about the fruit the match created, step 3 is a fruit match done by
        /// swipe and step 4 is a closing Ok popup. The Timeout value is in milliseconds (2,000,000
        /// ms is about 33 minutes), so a hung wait is normally reported by the 20-second per-wait
        /// timeouts long before this limit is reached.
        /// </summary>
        [UnityTest, Timeout(2000000), EditorResolution(750, 1334)]
        public IEnumerator Gameplay_GameSpecificPieces_BarrelsFruit_C26262()
        {
            // ResetState runs before anything else so the progress written next starts from a
            // known state. ResetFPS comes after it, so the frame-rate figure saved at the end of
            // the method covers this test's run.
            yield return ResetState();
            Interact.ResetFPS();

            // Sets the player's progress to level 71, using the Random score creation type, so
            // that level can be opened from the map.
            yield return Interact.UpdateProgress(71, Interact.UpdateProgressClass.ScoreCreationType.Random);
            // The camera is centered on level 71 before MapLevelClick, which keeps the click aimed
            // at that level's map entry rather than wherever the map was last scrolled.
            Interact.CenterCameraToLevel(71);

            yield return MapLevelClick(71);
            yield return StartLevel();

            // ---------------- Tutorial A (Barrels match-3) ----------------
            yield return Wait.ObjectEnabled("UITutorial/71_1(Clone)/CCBFile/71_1_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble", 20f, ignoreTimeScale: false);
            yield return Wait.ObjectEnabled("UITutorial/71_1(Clone)/CCBFile/71_1_content/speech bubble/SpeechBubble/avatar_king", 20f);
            yield return Wait.ObjectEnabled("UITutorial/71_1(Clone)/CCBFile/71_1_content/overlay_square", 20f);
            // The label must match this exact string, so any change to the tutorial wording makes
            // the wait time out after 20 seconds and fails the test.
            yield return Wait.TextMeshProEquals("UITutorial/71_1(Clone)/CCBFile/71_1_content/CCLabelBMFontv2", "Match 3 or more barrels to break them open!", 20f);
            yield return Wait.ObjectEnabled("UITutorial/71_1(Clone)/CCBFile/71_1_content/pointer finger/SwipeAnim/pointer_finger", 20f);
            // Checks that the pointer's SwipeAnim animator enters the "Pointing left" state within
            // 10 seconds, a shorter limit than the 20 seconds used by the object waits.
            yield return Check.AnimatorStateStarted("UITutorial/71_1(Clone)/CCBFile/71_1_content/pointer finger/SwipeAnim", "Pointing left", 10f);

            // These three barrels must be enabled before the swipe runs. If the waits were
            // removed, the swipe could fire before the board has finished building and miss the
            // intended match, and the next tutorial step would never appear.
            yield return Wait.ObjectEnabled("Slots/Slot_2x5/Barrel", 20f);
            yield return Wait.ObjectEnabled("Slots/Slot_3x4/Barrel", 20f);
            yield return Wait.ObjectEnabled("Slots/Slot_4x5/Barrel", 20f);

            // The swipe uses grid coordinates passed to SwipeCell, not the slot names checked
            // above. The 71_2 popup waited for next only appears if this swipe produces the match
            // the tutorial expects.
            yield return Interact.SwipeCell(4, 5, Interact.SwipeCellClass.SwipeDirection.Top);

            // ---------------- Tutorial B (fruit) ----------------
            yield return Wait.ObjectEnabled("UITutorial/71_2(Clone)/CCBFile/71_2_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble", 20f, ignoreTimeScale: false);
            yield return Wait.ObjectEnabled("UITutorial/71_2(Clone)/CCBFile/71_2_content/speech bubble/SpeechBubble/avatar_king", 20f);
            yield return Wait.ObjectEnabled("UITutorial/71_2(Clone)/CCBFile/71_2_content/overlay_square", 20f);
            yield return Wait.TextMeshProEquals("UITutorial/71_2(Clone)/CCBFile/71_2_content/CCLabelBMFontv2", "The match created a single piece of fruit!", 20f);
            yield return Wait.ObjectEnabled("UITutorial/71_2(Clone)/CCBFile/71_2_content/CCBFile/FtfArrow", 20f);
            yield return Wait.ObjectEnabled("UITutorial/71_2(Clone)/CCBFile/71_2_content/btn/Btn_Ok_Ftf", 20f);
            yield return Wait.TextMeshProEquals("UITutorial/71_2(Clone)/CCBFile/71_2_content/btn/Btn_Ok_Ftf/CCLabelBMFontv2", "Ok", 20f);
            // Clicking Ok dismisses step 71_2. Without this click the 71_3 prefab waited for next
            // would not be shown.
            yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/71_2(Clone)/CCBFile/71_2_content/btn/Btn_Ok_Ftf");

            yield return Wait.ObjectEnabled("UITutorial/71_3(Clone)/CCBFile/71_3_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble", 20f, ignoreTimeScale: false);
            yield return Wait.ObjectEnabled("UITutorial/71_3(Clone)/CCBFile/71_3_content/speech bubble/SpeechBubble/avatar_king", 20f);
            yield return Wait.ObjectEnabled("UITutorial/71_3(Clone)/CCBFile/71_3_content/overlay_square", 20f);
            yield return Wait.TextMeshProEquals("UITutorial/71_3(Clone)/CCBFile/71_3_content/CCLabelBMFontv2", "Match fruit to collect them!", 20f);
            yield return Wait.ObjectEnabled("UITutorial/71_3(Clone)/CCBFile/71_3_content/CCBFile/SwipeAnim/pointer_finger", 20f);
            yield return Check.AnimatorStateStarted("UITutorial/71_3(Clone)/CCBFile/71_3_content/CCBFile/SwipeAnim", "Pointing left", 10f);

            // Only the 3x5 path ends in "(Clone)", unlike 3x3 and 3x2. This wait therefore expects
            // a piece that was instantiated at runtime there, in line with the previous popup's
            // text about the match creating fruit.
            yield return Wait.ObjectEnabled("Slots/Slot_3x5/Fruit(Clone)", 20f);
            yield return Wait.ObjectEnabled("Slots/Slot_3x3/Fruit", 20f);
            yield return Wait.ObjectEnabled("Slots/Slot_3x2/Fruit", 20f);

            // Performs the fruit match the 71_3 pointer demonstrates. The closing popup 71_4 is
            // the next thing waited for.
            yield return Interact.SwipeCell(4, 6, Interact.SwipeCellClass.SwipeDirection.Down);

            // ---------------- Ending Tutorial ----------------
            yield return Wait.ObjectEnabled("UITutorial/71_4(Clone)/CCBFile/71_4_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble", 20f, ignoreTimeScale: false);
            yield return Wait.ObjectEnabled("UITutorial/71_4(Clone)/CCBFile/71_4_content/speech bubble/SpeechBubble/avatar_king", 20f);
            // Unlike the earlier steps, this closing step has no overlay_square wait. It checks
            // the text, the arrow and the Ok button instead.
            yield return Wait.TextMeshProEquals("UITutorial/71_4(Clone)/CCBFile/71_4_content/CCLabelBMFontv2", "Collect charms and fruit to pass the level!", 20f);
            yield return Wait.ObjectEnabled("UITutorial/71_4(Clone)/CCBFile/71_4_content/arrow/FtfArrow", 20f);
            yield return Wait.ObjectEnabled("UITutorial/71_4(Clone)/CCBFile/71_4_content/btn/Btn_Ok_Ftf", 20f);
            yield return Wait.TextMeshProEquals("UITutorial/71_4(Clone)/CCBFile/71_4_content/btn/Btn_Ok_Ftf/CCLabelBMFontv2", "Ok", 20f);
            yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/71_4(Clone)/CCBFile/71_4_content/btn/Btn_Ok_Ftf");

            // The level is left through the pause menu, so the quit
            // path itself is checked, not just the tutorial.
            yield return GameplayPauseQuiteClose(true, true);
            // The one-second wait sits between the quit sequence and SaveFPS, so the saved
            // frame-rate figure also covers that second after leaving the level.
            yield return Wait.Seconds(1);
            // The label combines the test name with a description of what was checked. Each test
            // in this class uses its own label, so their frame-rate records stay apart.
            Interact.SaveFPS("Gameplay_GameSpecificPieces_BarrelsFruit_C26262_check match Barrels and Fruit tutorial on level 71");
        }

        /// <summary>
        /// Level 72 test, which covers only two tutorial steps. The first is an Ok-only explanation
        /// of enchanting barrels, and the second is a match-4 swipe. The test quits right after
        /// that swipe without waiting for any further popup or result.
        /// </summary>
        [UnityTest, Timeout(2000000), EditorResolution(750, 1334)]
        public IEnumerator Gameplay_GameSpecificPieces_BarrelsFruit_C26277()
        {
            yield return ResetState();
            Interact.ResetFPS();

            yield return Interact.UpdateProgress(72, Interact.UpdateProgressClass.ScoreCreationType.Random);
            Interact.CenterCameraToLevel(72);

            yield return MapLevelClick(72);
            yield return StartLevel();

            // Same setup order as the level 71 test, here targeting level 72. The first popup has
            // no pointer or swipe, only an Ok button.
            yield return Wait.ObjectEnabled("UITutorial/72_1(Clone)/CCBFile/72_1_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble", 20f, ignoreTimeScale: false);
            yield return Wait.ObjectEnabled("UITutorial/72_1(Clone)/CCBFile/72_1_content/speech bubble/SpeechBubble/avatar_king", 20f);
            yield return Wait.ObjectEnabled("UITutorial/72_1(Clone)/CCBFile/72_1_content/overlay_square", 20f);
            yield return Wait.TextMeshProEquals("UITutorial/72_1(Clone)/CCBFile/72_1_content/CCLabelBMFontv2", "You can enchant barrels to break them open. Let's try it!", 20f);
            yield return Wait.ObjectEnabled("UITutorial/72_1(Clone)/CCBFile/72_1_content/btn/Btn_Ok_Ftf", 20f);
            yield return Wait.TextMeshProEquals("UITutorial/72_1(Clone)/CCBFile/72_1_content/btn/Btn_Ok_Ftf/CCLabelBMFontv2", "Ok", 20f);
            // The click on Ok is the only action in step 72_1, and it is what brings up 72_2.
            yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/72_1(Clone)/CCBFile/72_1_content/btn/Btn_Ok_Ftf");

            yield return Wait.ObjectEnabled("UITutorial/72_2(Clone)/CCBFile/72_2_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble", 20f, ignoreTimeScale: false);
            yield return Wait.ObjectEnabled("UITutorial/72_2(Clone)/CCBFile/72_2_content/speech bubble/SpeechBubble/avatar_king", 20f);
            yield return Wait.ObjectEnabled("UITutorial/72_2(Clone)/CCBFile/72_2_content/overlay_square", 20f);
            yield return Wait.TextMeshProEquals("UITutorial/72_2(Clone)/CCBFile/72_2_content/CCLabelBMFontv2", "Match 4 to break open the barrels in a row!", 20f);
            yield return Wait.ObjectEnabled("UITutorial/72_2(Clone)/CCBFile/72_2_content/pointer finger/SwipeAnim/pointer_finger", 20f);
            yield return Check.AnimatorStateStarted("UITutorial/72_2(Clone)/CCBFile/72_2_content/pointer finger/SwipeAnim", "Pointing left", 10f);

            // Four orange chips are required here, one more than the three pieces checked in the
            // other swipe steps, because the tutorial asks for a match of 4. A board where any of
            // them is missing fails at this wait instead of producing a wrong swipe.
            yield return Wait.ObjectEnabled("Slots/Slot_3x5/SimpleChipOrange", 20f);
            yield return Wait.ObjectEnabled("Slots/Slot_2x4/SimpleChipOrange", 20f);
            yield return Wait.ObjectEnabled("Slots/Slot_4x4/SimpleChipOrange", 20f);
            yield return Wait.ObjectEnabled("Slots/Slot_5x4/SimpleChipOrange", 20f);

            // After this swipe the test goes straight to the pause-menu quit. Whether the barrels
            // in the row actually broke is not checked.
            yield return Interact.SwipeCell(4, 6, Interact.SwipeCellClass.SwipeDirection.Down);

            // Leaves level 72 through the same pause-menu quit, with the same arguments as the
            // other tests.
            yield return GameplayPauseQuiteClose(true, true);
            yield return Wait.Seconds(1);
            Interact.SaveFPS("Gameplay_GameSpecificPieces_BarrelsFruit_C26277_check enchant Barrels to break them tutorial on level 72");
        }

        /// <summary>
        /// Level 101 test of the rainbow jar tutorial. It performs one swipe followed by three Ok
        /// popups: one reports the charms added, one explains that jar charms are not collected and
        /// one gives the goal.
        /// </summary>
        [UnityTest, Timeout(2000000), EditorResolution(750, 1334)]
        public IEnumerator Gameplay_GameSpecificPieces_RainbowJar_C26276()
        {
            yield return ResetState();
            Interact.ResetFPS();

            // Progress is set to 101 so this later level is open on the map. The score creation
            // type is again Random.
            yield return Interact.UpdateProgress(101, Interact.UpdateProgressClass.ScoreCreationType.Random);
            Interact.CenterCameraToLevel(101);

            yield return MapLevelClick(101);
            yield return StartLevel();

            yield return Wait.ObjectEnabled("UITutorial/101_1(Clone)/CCBFile/101_1_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble", 20f, ignoreTimeScale: false);
            yield return Wait.ObjectEnabled("UITutorial/101_1(Clone)/CCBFile/101_1_content/speech bubble/SpeechBubble/avatar_king", 20f);
            yield return Wait.ObjectEnabled("UITutorial/101_1(Clone)/CCBFile/101_1_content/overlay_square", 20f);
            yield return Wait.TextMeshProEquals("UITutorial/101_1(Clone)/CCBFile/101_1_content/CCLabelBMFontv2", "Make a match next to a rainbow jar to fill it with charms!", 20f);
            yield return Wait.ObjectEnabled("UITutorial/101_1(Clone)/CCBFile/101_1_content/pointer finger/SwipeAnim/pointer_finger", 20f);
            yield return Check.AnimatorStateStarted("UITutorial/101_1(Clone)/CCBFile/101_1_content/pointer finger/SwipeAnim", "Pointing left", 10f);

            // The three white chips must be enabled before the swipe, which is the match the first
            // popup says should be made next to a rainbow jar.
            yield return Wait.ObjectEnabled("Slots/Slot_2x5/SimpleChipWhite", 20f);
            yield return Wait.ObjectEnabled("Slots/Slot_3x6/SimpleChipWhite", 20f);
            yield return Wait.ObjectEnabled("Slots/Slot_4x5/SimpleChipWhite", 20f);

            // The swipe must produce a match beside the jar. The 101_2 text checked next depends
            // on how many charms that match added.
            yield return Interact.SwipeCell(4, 7, Interact.SwipeCellClass.SwipeDirection.Down);

            yield return Wait.ObjectEnabled("UITutorial/101_2(Clone)/CCBFile/101_2_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble", 20f, ignoreTimeScale: false);
            yield return Wait.ObjectEnabled("UITutorial/101_2(Clone)/CCBFile/101_2_content/speech bubble/SpeechBubble/avatar_king", 20f);
            yield return Wait.ObjectEnabled("UITutorial/101_2(Clone)/CCBFile/101_2_content/overlay_square", 20f);
            // The string fixes the counts at 3 added and 7 more needed. A swipe that added a
            // different number of charms, or a change to the jar's size, would make this
            // exact-text wait fail.
            yield return Wait.TextMeshProEquals("UITutorial/101_2(Clone)/CCBFile/101_2_content/CCLabelBMFontv2", "You added 3 charms to the rainbow jar! Add 7 more charms to fill it.", 20f);
            yield return Wait.ObjectEnabled("UITutorial/101_2(Clone)/CCBFile/101_2_content/CCBFile/FtfArrow", 20f);
            yield return Wait.ObjectEnabled("UITutorial/101_2(Clone)/CCBFile/101_2_content/btn/Btn_Ok_Ftf", 20f);
            yield return Wait.TextMeshProEquals("UITutorial/101_2(Clone)/CCBFile/101_2_content/btn/Btn_Ok_Ftf/CCLabelBMFontv2", "Ok", 20f);
            yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/101_2(Clone)/CCBFile/101_2_content/btn/Btn_Ok_Ftf");

            yield return Wait.ObjectEnabled("UITutorial/101_3(Clone)/CCBFile/101_3_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble", 20f, ignoreTimeScale: false);
            yield return Wait.ObjectEnabled("UITutorial/101_3(Clone)/CCBFile/101_3_content/speech bubble/SpeechBubble/avatar_king", 20f);
            yield return Wait.ObjectEnabled("UITutorial/101_3(Clone)/CCBFile/101_3_content/overlay_square", 20f);
            yield return Wait.TextMeshProEquals("UITutorial/101_3(Clone)/CCBFile/101_3_content/CCLabelBMFontv2", "Charms that fill rainbow jars do not get collected.", 20f);
            yield return Wait.ObjectEnabled("UITutorial/101_3(Clone)/CCBFile/101_3_content/btn/Btn_Ok_Ftf", 20f);
            yield return Wait.TextMeshProEquals("UITutorial/101_3(Clone)/CCBFile/101_3_content/btn/Btn_Ok_Ftf/CCLabelBMFontv2", "Ok", 20f);
            // Clicking Ok dismisses the explanation in 101_3. The final popup 101_4 is then waited
            // for with the same set of checks as the closing step of level 71, plus
            // overlay_square.
            yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/101_3(Clone)/CCBFile/101_3_content/btn/Btn_Ok_Ftf");

            yield return Wait.ObjectEnabled("UITutorial/101_4(Clone)/CCBFile/101_4_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble", 20f, ignoreTimeScale: false);
            yield return Wait.ObjectEnabled("UITutorial/101_4(Clone)/CCBFile/101_4_content/speech bubble/SpeechBubble/avatar_king", 20f);
            yield return Wait.ObjectEnabled("UITutorial/101_4(Clone)/CCBFile/101_4_content/overlay_square", 20f);
            yield return Wait.TextMeshProEquals("UITutorial/101_4(Clone)/CCBFile/101_4_content/CCLabelBMFontv2", "Fill rainbow jars and collect charms to pass the level!", 20f);
            yield return Wait.ObjectEnabled("UITutorial/101_4(Clone)/CCBFile/101_4_content/arrow/FtfArrow", 20f);
            yield return Wait.ObjectEnabled("UITutorial/101_4(Clone)/CCBFile/101_4_content/btn/Btn_Ok_Ftf", 20f);
            yield return Wait.TextMeshProEquals("UITutorial/101_4(Clone)/CCBFile/101_4_content/btn/Btn_Ok_Ftf/CCLabelBMFontv2", "Ok", 20f);
            // This last Ok dismisses the final tutorial step, so the level is playable when the
            // pause menu is opened next.
            yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/101_4(Clone)/CCBFile/101_4_content/btn/Btn_Ok_Ftf");

            // Leaves level 101 through the pause menu with the same arguments as the other tests.
            yield return GameplayPauseQuiteClose(true, true);
            yield return Wait.Seconds(1);
            Interact.SaveFPS("Gameplay_GameSpecificPieces_RainbowJar_C26276_check Rainbow Jars tutorial on level 101");
        }

        /// <summary>
        /// Level 131 test of the bean plot and sprout tutorial. Two swipe steps, one on each side
        /// of an Ok popup, are followed by a closing Ok popup.
        /// </summary>
        [UnityTest, Timeout(2000000), EditorResolution(750, 1334)]
        public IEnumerator Gameplay_GameSpecificPieces_BeanPlotsSprouts_C26275()
        {
            yield return ResetState();
            Interact.ResetFPS();

            // Unlocks level 131 with randomly created scores, the furthest level set by any of the
            // four tests.
            yield return Interact.UpdateProgress(131, Interact.UpdateProgressClass.ScoreCreationType.Random);
            Interact.CenterCameraToLevel(131);

            yield return MapLevelClick(131);
            yield return StartLevel();

            // Intro seq: "Match beans on plots to grow sprouts!"
            yield return Wait.ObjectEnabled("UITutorial/131_1(Clone)/CCBFile/131_1_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble", 20f, ignoreTimeScale: false);
            yield return Wait.ObjectEnabled("UITutorial/131_1(Clone)/CCBFile/131_1_content/speech bubble/SpeechBubble/avatar_king", 20f);
            yield return Wait.ObjectEnabled("UITutorial/131_1(Clone)/CCBFile/131_1_content/overlay_square", 20f);
            yield return Wait.TextMeshProEquals("UITutorial/131_1(Clone)/CCBFile/131_1_content/CCLabelBMFontv2", "Match beans on plots to grow sprouts!", 20f);
            yield return Wait.ObjectEnabled("UITutorial/131_1(Clone)/CCBFile/131_1_content/pointer finger/SwipeAnim/pointer_finger", 20f);
            yield return Check.AnimatorStateStarted("UITutorial/131_1(Clone)/CCBFile/131_1_content/pointer finger/SwipeAnim", "Pointing left", 10f);

            // Green chips at 1x5, 2x5 and 3x4 must be present before the first swipe, which must
            // match them on a plot for the 131_2 popup to report one sprout.
            yield return Wait.ObjectEnabled("Slots/Slot_1x5/SimpleChipGreen", 20f);
            yield return Wait.ObjectEnabled("Slots/Slot_2x5/SimpleChipGreen", 20f);
            yield return Wait.ObjectEnabled("Slots/Slot_3x4/SimpleChipGreen", 20f);

            // This is the same cell and direction as the first swipe in the level 71 test. The two
            // tests are still independent, because each one starts from ResetState.
            yield return Interact.SwipeCell(4, 5, Interact.SwipeCellClass.SwipeDirection.Top);

            // After grow: "You matched a bean on a plot to grow 1 sprout!"
            yield return Wait.ObjectEnabled("UITutorial/131_2(Clone)/CCBFile/131_2_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble", 20f, ignoreTimeScale: false);
            yield return Wait.ObjectEnabled("UITutorial/131_2(Clone)/CCBFile/131_2_content/speech bubble/SpeechBubble/avatar_king", 20f);
            yield return Wait.ObjectEnabled("UITutorial/131_2(Clone)/CCBFile/131_2_content/overlay_square", 20f);
            yield return Wait.TextMeshProEquals("UITutorial/131_2(Clone)/CCBFile/131_2_content/CCLabelBMFontv2", "You matched a bean on a plot to grow 1 sprout!", 20f);
            // The second step uses the "arrow/FtfArrow" path, while 71_2 and 101_2 use
            // "CCBFile/FtfArrow". Each level's path has to match how that level's tutorial prefab
            // is structured.
            yield return Wait.ObjectEnabled("UITutorial/131_2(Clone)/CCBFile/131_2_content/arrow/FtfArrow", 20f);
            yield return Wait.ObjectEnabled("UITutorial/131_2(Clone)/CCBFile/131_2_content/btn/Btn_Ok_Ftf", 20f);
            yield return Wait.TextMeshProEquals("UITutorial/131_2(Clone)/CCBFile/131_2_content/btn/Btn_Ok_Ftf/CCLabelBMFontv2", "Ok", 20f);
            yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/131_2(Clone)/CCBFile/131_2_content/btn/Btn_Ok_Ftf");

            yield return Wait.ObjectEnabled("UITutorial/131_3(Clone)/CCBFile/131_3_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble", 20f, ignoreTimeScale: false);
            yield return Wait.ObjectEnabled("UITutorial/131_3(Clone)/CCBFile/131_3_content/speech bubble/SpeechBubble/avatar_king", 20f);
            yield return Wait.ObjectEnabled("UITutorial/131_3(Clone)/CCBFile/131_3_content/overlay_square", 20f);
            yield return Wait.TextMeshProEquals("UITutorial/131_3(Clone)/CCBFile/131_3_content/CCLabelBMFontv2", "Match beans on more plots to grow more sprouts!", 20f);
            yield return Wait.ObjectEnabled("UITutorial/131_3(Clone)/CCBFile/131_3_content/pointer finger/SwipeAnim/pointer_finger", 20f);
            yield return Check.AnimatorStateStarted("UITutorial/131_3(Clone)/CCBFile/131_3_content/pointer finger/SwipeAnim", "Pointing left", 10f);

            // These three green chips all sit in column 5 of the slot names. They must be enabled
            // before the second swipe, which has to match beans on more plots.
            yield return Wait.ObjectEnabled("Slots/Slot_5x6/SimpleChipGreen", 20f);
            yield return Wait.ObjectEnabled("Slots/Slot_5x4/SimpleChipGreen", 20f);
            yield return Wait.ObjectEnabled("Slots/Slot_5x3/SimpleChipGreen", 20f);

            // The second swipe targets a different cell from the first. The closing popup 131_4 is
            // only reached if this match is accepted.
            yield return Interact.SwipeCell(6, 7, Interact.SwipeCellClass.SwipeDirection.Down);

            // Final tutorial: "Collect charms and grow sprouts to pass the level!"
            yield return Wait.ObjectEnabled("UITutorial/131_4(Clone)/CCBFile/131_4_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble", 20f, ignoreTimeScale: false);
            yield return Wait.ObjectEnabled("UITutorial/131_4(Clone)/CCBFile/131_4_content/speech bubble/SpeechBubble/avatar_king", 20f);
            yield return Wait.ObjectEnabled("UITutorial/131_4(Clone)/CCBFile/131_4_content/overlay_square", 20f);
            yield return Wait.TextMeshProEquals("UITutorial/131_4(Clone)/CCBFile/131_4_content/CCLabelBMFontv2", "Collect charms and grow sprouts to pass the level!", 20f);
            yield return Wait.ObjectEnabled("UITutorial/131_4(Clone)/CCBFile/131_4_content/arrow/FtfArrow", 20f);
            yield return Wait.ObjectEnabled("UITutorial/131_4(Clone)/CCBFile/131_4_content/btn/Btn_Ok_Ftf", 20f);
            yield return Wait.TextMeshProEquals("UITutorial/131_4(Clone)/CCBFile/131_4_content/btn/Btn_Ok_Ftf/CCLabelBMFontv2", "Ok", 20f);
            // Dismisses the closing popup. Any popup left open here would interfere with the
            // pause-menu quit that follows.
            yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/131_4(Clone)/CCBFile/131_4_content/btn/Btn_Ok_Ftf");

            // Quits level 131 through the pause menu with the same arguments as the other tests.
            yield return GameplayPauseQuiteClose(true, true);
            yield return Wait.Seconds(1);
            // Saves the frame-rate figure measured since ResetFPS at the top of this method, under
            // this test's own label.
            Interact.SaveFPS("Gameplay_GameSpecificPieces_BeanPlotsSprouts_C26275_check Bean Plots & Sprouts tutorial on level 131");
        }
    }
}
