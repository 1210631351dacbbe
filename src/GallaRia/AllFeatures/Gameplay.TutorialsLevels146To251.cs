/*
 * Five UI tests each open one level whose tutorial introduces a board piece, check every tutorial
 * popup in order, and then leave the level. All five follow the same path: reset state and the FPS
 * record, set progress to the level, center the map camera, click the level and start it. Then,
 * for each popup, they wait for its speech bubble, king avatar, overlay and label text, and either
 * click its Ok button or make the swipe that a pointer-finger step asks for. The popups are found
 * under UITutorial by level and step, such as 146_2(Clone), so each wait only makes sense once the
 * step before it has been dismissed. Each test ends by closing the level, waiting one second and
 * saving the FPS record under a label made from the test name and its summary.
 */
using UnityEngine;
using System.Collections;
using SyleRex.UITestTools;
using System;

namespace GallaRia.AllFeatures
{
	public partial class Gameplay : TestBase
	{
        /// <summary>
        /// C26274 check Nets tutorial on level 146
        /// </summary>
        [Timeout(2000000), EditorResolution(750, 1334), UnityTest]
        public IEnumerator Gameplay_GameSpecificPieces_Nets_C26274()
        {
            // ResetState comes first so that progress or tutorial state left by an earlier test
            // does not change which popups appear. ResetFPS pairs with the SaveFPS call at the
            // end, so the saved record covers only this run.
            yield return ResetState();
            Interact.ResetFPS();

            // Progress is set to level 146 with random scores before the map is touched.
            // CenterCameraToLevel then moves the map to that level before MapLevelClick, and
            // StartLevel enters the board where the tutorial is checked.
            yield return Interact.UpdateProgress(146, Interact.UpdateProgressClass.ScoreCreationType.Random);
            Interact.CenterCameraToLevel(146);
            yield return MapLevelClick(146);
            yield return StartLevel();

            // First popup, 146_1. Every wait in these tests passes 20f as its limit. The speech
            // bubble check passes false as its last argument, while the avatar, overlay, button
            // and finger checks pass true; all steps keep that split.
            yield return Wait.ObjectEnabled("UITutorial/146_1(Clone)/CCBFile/146_1_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble", 20f, false);
            yield return Wait.ObjectEnabled("UITutorial/146_1(Clone)/CCBFile/146_1_content/speech bubble/SpeechBubble/avatar_king", 20f, true);
            yield return Wait.ObjectEnabled("UITutorial/146_1(Clone)/CCBFile/146_1_content/overlay_square", 20f, true);
            // The label must match this text exactly, punctuation included, so any change to the
            // tutorial copy needs the same change here.
            yield return Wait.TextMeshProEquals("UITutorial/146_1(Clone)/CCBFile/146_1_content/CCLabelBMFontv2", "Watch out for nets! They prevent charms from moving!", 20f, false, false);
            yield return Wait.ObjectEnabled("UITutorial/146_1(Clone)/CCBFile/146_1_content/btn/Btn_Ok_Ftf", 20f, true);
            yield return Wait.TextMeshProEquals("UITutorial/146_1(Clone)/CCBFile/146_1_content/btn/Btn_Ok_Ftf/CCLabelBMFontv2", "Ok", 20f, false, false);
            // Clicking Ok with a 0f delay dismisses 146_1. The 146_2 objects are only looked for
            // after this call returns.
            yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/146_1(Clone)/CCBFile/146_1_content/btn/Btn_Ok_Ftf", 0f, 20f);
            
            // The second popup has no Ok button. The swipe below moves the test on instead of a
            // click.
            yield return Wait.ObjectEnabled("UITutorial/146_2(Clone)/CCBFile/146_2_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble", 20f, false);
            yield return Wait.ObjectEnabled("UITutorial/146_2(Clone)/CCBFile/146_2_content/speech bubble/SpeechBubble/avatar_king", 20f, true);
            yield return Wait.ObjectEnabled("UITutorial/146_2(Clone)/CCBFile/146_2_content/overlay_square", 20f, true);
            yield return Wait.TextMeshProEquals("UITutorial/146_2(Clone)/CCBFile/146_2_content/CCLabelBMFontv2", "Make a match with a charm under a net to clear it!", 20f, false, false);
            yield return Wait.ObjectEnabled("UITutorial/146_2(Clone)/CCBFile/146_2_content/pointer finger/SwipeAnim/pointer_finger", 20f, true);
            // Waits up to 5f for the pointer animator to enter the "Pointing left" state. The
            // later tests give the same check 10f.
            yield return Check.AnimatorStateStarted("UITutorial/146_2(Clone)/CCBFile/146_2_content/pointer finger/SwipeAnim", "Pointing left", 5f);

            // The three slot checks confirm that the blue chips used by the hinted match are on
            // the board before the swipe is sent. If the level layout changes, the test fails here
            // rather than at the swipe.
            yield return Wait.ObjectEnabled("Slots/Slot_4x5/SimpleChipBlue", 20f, true);
            yield return Wait.ObjectEnabled("Slots/Slot_5x6/SimpleChipBlue", 20f, true);
            yield return Wait.ObjectEnabled("Slots/Slot_6x5/SimpleChipBlue", 20f, true);
            // The swipe coordinates use different numbers from the slot names above, so they
            // cannot be copied from a slot name. Moving the tutorial match means updating both the
            // slot checks and this call.
            yield return Interact.SwipeCell(6, 7, Interact.SwipeCellClass.SwipeDirection.Down, true, 1f);
            
            // This step is reached only after the swipe call returns. If the swipe does not lead
            // to 146_3, this wait runs to its limit.
            yield return Wait.ObjectEnabled("UITutorial/146_3(Clone)/CCBFile/146_3_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble", 20f, false);
            yield return Wait.ObjectEnabled("UITutorial/146_3(Clone)/CCBFile/146_3_content/speech bubble/SpeechBubble/avatar_king", 20f, true);
            yield return Wait.ObjectEnabled("UITutorial/146_3(Clone)/CCBFile/146_3_content/overlay_square", 20f, true);
            yield return Wait.TextMeshProEquals("UITutorial/146_3(Clone)/CCBFile/146_3_content/CCLabelBMFontv2", "Clear nets to unlock spaces!", 20f, false, false);
            yield return Wait.ObjectEnabled("UITutorial/146_3(Clone)/CCBFile/146_3_content/btn/Btn_Ok_Ftf", 20f, true);
            yield return Wait.TextMeshProEquals("UITutorial/146_3(Clone)/CCBFile/146_3_content/btn/Btn_Ok_Ftf/CCLabelBMFontv2", "Ok", 20f, false, false);
            // Dismissing 146_3 ends this tutorial. No further popup is waited for before the level
            // is closed.
            yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/146_3(Clone)/CCBFile/146_3_content/btn/Btn_Ok_Ftf", 0f, 20f);
                
            // The level is closed with both flags true before the one-second wait and SaveFPS, so
            // the saved record also covers the exit.
            yield return GameplayPauseQuiteClose(true, true);
            yield return Wait.Seconds(1f, false);
            // The label is the method name, an underscore, then the summary text. Keep it in step
            // if the test is renamed.
            Interact.SaveFPS("Gameplay_GameSpecificPieces_Nets_C26274_check Nets tutorial on level 146");
        }
        
        /// <summary>
        /// C26273 check Bees & Flower Beds tutorial on level 161
        /// </summary>
        [Timeout(2000000), EditorResolution(750, 1334), UnityTest]
        public IEnumerator Gameplay_GameSpecificPieces_BeesFlowerBeds_C26273()
        {
            // Same fresh start as the other tests. Without ResetState, the level 161 tutorial may
            // not be in the state this test expects.
            yield return ResetState();
            Interact.ResetFPS();

            // Level 161 is prepared, centered, clicked and started in the same order as in the
            // other tests. CenterCameraToLevel has to come before MapLevelClick on the same level
            // number.
            yield return Interact.UpdateProgress(161, Interact.UpdateProgressClass.ScoreCreationType.Random);
            Interact.CenterCameraToLevel(161);
            yield return MapLevelClick(161);
            yield return StartLevel();

            // In this tutorial the swipe hint is the first popup (161_1), not the second. The
            // finger and animator checks therefore come before any Ok click.
            yield return Wait.ObjectEnabled("UITutorial/161_1(Clone)/CCBFile/161_1_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble", 20f, false);
            yield return Wait.ObjectEnabled("UITutorial/161_1(Clone)/CCBFile/161_1_content/speech bubble/SpeechBubble/avatar_king", 20f, true);
            yield return Wait.ObjectEnabled("UITutorial/161_1(Clone)/CCBFile/161_1_content/overlay_square", 20f, true);
            yield return Wait.TextMeshProEquals("UITutorial/161_1(Clone)/CCBFile/161_1_content/CCLabelBMFontv2", "Make a match next to a bee to create honey charms!", 20f, false, false);
            yield return Wait.ObjectEnabled("UITutorial/161_1(Clone)/CCBFile/161_1_content/pointer finger/SwipeAnim/pointer_finger", 20f, true);
            // This pointer check allows 10f for the "Pointing left" state, twice the limit used in
            // the level 146 test.
            yield return Check.AnimatorStateStarted("UITutorial/161_1(Clone)/CCBFile/161_1_content/pointer finger/SwipeAnim", "Pointing left", 10f);
            
            // Red chips in slots 2x4, 3x5 and 4x4 are required before the swipe. If any one is
            // missing, the test stops here.
            yield return Wait.ObjectEnabled("Slots/Slot_2x4/SimpleChipRed", 20f, true);
            yield return Wait.ObjectEnabled("Slots/Slot_3x5/SimpleChipRed", 20f, true);
            yield return Wait.ObjectEnabled("Slots/Slot_4x4/SimpleChipRed", 20f, true);
            // The swipe is made at cell (4, 6), downward. The two trailing arguments match those
            // of every other swipe in these tests.
            yield return Interact.SwipeCell(4, 6, Interact.SwipeCellClass.SwipeDirection.Down, true, 1f);

            // 161_2 is checked only after the swipe returns. Its Ok button is the first click in
            // this test.
            yield return Wait.ObjectEnabled("UITutorial/161_2(Clone)/CCBFile/161_2_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble", 20f, false);
            yield return Wait.ObjectEnabled("UITutorial/161_2(Clone)/CCBFile/161_2_content/speech bubble/SpeechBubble/avatar_king", 20f, true);
            yield return Wait.ObjectEnabled("UITutorial/161_2(Clone)/CCBFile/161_2_content/overlay_square", 20f, true);
            yield return Wait.TextMeshProEquals("UITutorial/161_2(Clone)/CCBFile/161_2_content/CCLabelBMFontv2", "Bees fly to empty flower beds when dropping honey!", 20f, false, false);
            yield return Wait.ObjectEnabled("UITutorial/161_2(Clone)/CCBFile/161_2_content/btn/Btn_Ok_Ftf", 20f, true);
            yield return Wait.TextMeshProEquals("UITutorial/161_2(Clone)/CCBFile/161_2_content/btn/Btn_Ok_Ftf/CCLabelBMFontv2", "Ok", 20f, false, false);
            // Dismissing 161_2 lets 161_3 be checked next. The steps cannot be reordered, because
            // each path names a specific step number.
            yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/161_2(Clone)/CCBFile/161_2_content/btn/Btn_Ok_Ftf", 0f, 20f);
                
            // The last popup adds an arrow (FtfArrow) to the usual checks. The test requires it to
            // be enabled before the Ok button.
            yield return Wait.ObjectEnabled("UITutorial/161_3(Clone)/CCBFile/161_3_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble", 20f, false);
            yield return Wait.ObjectEnabled("UITutorial/161_3(Clone)/CCBFile/161_3_content/speech bubble/SpeechBubble/avatar_king", 20f, true);
            yield return Wait.ObjectEnabled("UITutorial/161_3(Clone)/CCBFile/161_3_content/overlay_square", 20f, true);
            yield return Wait.TextMeshProEquals("UITutorial/161_3(Clone)/CCBFile/161_3_content/CCLabelBMFontv2", "Create honey and collect charms to pass the level!", 20f, false, false);
            yield return Wait.ObjectEnabled("UITutorial/161_3(Clone)/CCBFile/161_3_content/arrow/FtfArrow", 20f, true);
            yield return Wait.ObjectEnabled("UITutorial/161_3(Clone)/CCBFile/161_3_content/btn/Btn_Ok_Ftf", 20f, true);
            yield return Wait.TextMeshProEquals("UITutorial/161_3(Clone)/CCBFile/161_3_content/btn/Btn_Ok_Ftf/CCLabelBMFontv2", "Ok", 20f, false, false);
            // This is the final Ok of the level 161 tutorial. After it, the test closes the level.
            yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/161_3(Clone)/CCBFile/161_3_content/btn/Btn_Ok_Ftf", 0f, 20f);
                
            // Closing, waiting one second and saving the FPS record follow the same order as in
            // every other test here.
            yield return GameplayPauseQuiteClose(true, true);
            yield return Wait.Seconds(1f, false);
            // The FPS label again joins the method name with its summary text.
            Interact.SaveFPS("Gameplay_GameSpecificPieces_BeesFlowerBeds_C26273_check Bees & Flower Beds tutorial on level 161");
        }
        
        /// <summary>
        /// C26272 check Bushes tutorial on level 191
        /// </summary>
        [Timeout(2000000), EditorResolution(750, 1334), UnityTest]
        public IEnumerator Gameplay_GameSpecificPieces_Bushes_C26272()
        {
            // Fresh state and a reset FPS record before level 191 is prepared.
            yield return ResetState();
            Interact.ResetFPS();

            // Level 191 is prepared and entered in the same order as in the other tests.
            yield return Interact.UpdateProgress(191, Interact.UpdateProgressClass.ScoreCreationType.Random);
            Interact.CenterCameraToLevel(191);
            yield return MapLevelClick(191);
            yield return StartLevel();

            // The level 191 tutorial has four popups, the most in this set. The swipe hint is the
            // second of them.
            yield return Wait.ObjectEnabled("UITutorial/191_1(Clone)/CCBFile/191_1_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble", 20f, false);
            yield return Wait.ObjectEnabled("UITutorial/191_1(Clone)/CCBFile/191_1_content/speech bubble/SpeechBubble/avatar_king", 20f, true);
            yield return Wait.ObjectEnabled("UITutorial/191_1(Clone)/CCBFile/191_1_content/overlay_square", 20f, true);
            yield return Wait.TextMeshProEquals("UITutorial/191_1(Clone)/CCBFile/191_1_content/CCLabelBMFontv2", "Watch out for bushes! They cover up plots.", 20f, false, false);
            yield return Wait.ObjectEnabled("UITutorial/191_1(Clone)/CCBFile/191_1_content/btn/Btn_Ok_Ftf", 20f, true);
            yield return Wait.TextMeshProEquals("UITutorial/191_1(Clone)/CCBFile/191_1_content/btn/Btn_Ok_Ftf/CCLabelBMFontv2", "Ok", 20f, false, false);
            // Clicking Ok on 191_1 moves the test on to the swipe hint in 191_2.
            yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/191_1(Clone)/CCBFile/191_1_content/btn/Btn_Ok_Ftf", 0f, 20f);
            
            yield return Wait.ObjectEnabled("UITutorial/191_2(Clone)/CCBFile/191_2_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble", 20f, false);
            yield return Wait.ObjectEnabled("UITutorial/191_2(Clone)/CCBFile/191_2_content/speech bubble/SpeechBubble/avatar_king", 20f, true);
            yield return Wait.ObjectEnabled("UITutorial/191_2(Clone)/CCBFile/191_2_content/overlay_square", 20f, true);
            yield return Wait.TextMeshProEquals("UITutorial/191_2(Clone)/CCBFile/191_2_content/CCLabelBMFontv2", "Make a match next to a bush to clear it!", 20f, false, false);
            yield return Wait.ObjectEnabled("UITutorial/191_2(Clone)/CCBFile/191_2_content/pointer finger/SwipeAnim/pointer_finger", 20f, true);
            // Waits up to 10f for the pointer animator to reach "Pointing left".
            yield return Check.AnimatorStateStarted("UITutorial/191_2(Clone)/CCBFile/191_2_content/pointer finger/SwipeAnim", "Pointing left", 10f);

            // Orange chips in slots 0x5, 1x5 and 2x6 must be present before the swipe is sent.
            yield return Wait.ObjectEnabled("Slots/Slot_0x5/SimpleChipOrange", 20f, true);
            yield return Wait.ObjectEnabled("Slots/Slot_1x5/SimpleChipOrange", 20f, true);
            yield return Wait.ObjectEnabled("Slots/Slot_2x6/SimpleChipOrange", 20f, true);
            // The swipe is made downward at cell (3, 7). The same numbers appear in the level 221
            // test, but each level's slot checks are different.
            yield return Interact.SwipeCell(3, 7, Interact.SwipeCellClass.SwipeDirection.Down, true, 1f);
            
            // 191_3 and 191_4 both close with Ok buttons, so two clicks follow the swipe before
            // the level is closed.
            yield return Wait.ObjectEnabled("UITutorial/191_3(Clone)/CCBFile/191_3_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble", 20f, false);
            yield return Wait.ObjectEnabled("UITutorial/191_3(Clone)/CCBFile/191_3_content/speech bubble/SpeechBubble/avatar_king", 20f, true);
            yield return Wait.ObjectEnabled("UITutorial/191_3(Clone)/CCBFile/191_3_content/overlay_square", 20f, true);
            yield return Wait.TextMeshProEquals("UITutorial/191_3(Clone)/CCBFile/191_3_content/CCLabelBMFontv2", "Bushes grow back unless a bush is cleared every turn!", 20f, false, false);
            yield return Wait.ObjectEnabled("UITutorial/191_3(Clone)/CCBFile/191_3_content/btn/Btn_Ok_Ftf", 20f, true);
            yield return Wait.TextMeshProEquals("UITutorial/191_3(Clone)/CCBFile/191_3_content/btn/Btn_Ok_Ftf/CCLabelBMFontv2", "Ok", 20f, false, false);
            // Dismissing 191_3 is what lets 191_4 be checked. Waiting for 191_4 before this click
            // would run to its limit.
            yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/191_3(Clone)/CCBFile/191_3_content/btn/Btn_Ok_Ftf", 0f, 20f);
                
            yield return Wait.ObjectEnabled("UITutorial/191_4(Clone)/CCBFile/191_4_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble", 20f, false);
            yield return Wait.ObjectEnabled("UITutorial/191_4(Clone)/CCBFile/191_4_content/speech bubble/SpeechBubble/avatar_king", 20f, true);
            yield return Wait.ObjectEnabled("UITutorial/191_4(Clone)/CCBFile/191_4_content/overlay_square", 20f, true);
            yield return Wait.TextMeshProEquals("UITutorial/191_4(Clone)/CCBFile/191_4_content/CCLabelBMFontv2", "Clear all bushes to stop them from growing back!", 20f, false, false);
            yield return Wait.ObjectEnabled("UITutorial/191_4(Clone)/CCBFile/191_4_content/btn/Btn_Ok_Ftf", 20f, true);
            yield return Wait.TextMeshProEquals("UITutorial/191_4(Clone)/CCBFile/191_4_content/btn/Btn_Ok_Ftf/CCLabelBMFontv2", "Ok", 20f, false, false);
            // This final Ok ends the four-step tutorial.
            yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/191_4(Clone)/CCBFile/191_4_content/btn/Btn_Ok_Ftf", 0f, 20f);
                
            // Closing the level, waiting and saving the FPS record finish the level 191 test.
            yield return GameplayPauseQuiteClose(true, true);
            yield return Wait.Seconds(1f, false);
            Interact.SaveFPS("Gameplay_GameSpecificPieces_Bushes_C26272_check Bushes tutorial on level 191");
        }
        
        /// <summary>
        /// C26271 check Honey Jars tutorial on level 221
        /// </summary>
        [Timeout(2000000), EditorResolution(750, 1334), UnityTest]
        public IEnumerator Gameplay_GameSpecificPieces_HoneyJar_C26271()
        {
            // Fresh state and a reset FPS record before level 221.
            yield return ResetState();
            Interact.ResetFPS();

            // Level 221 is prepared with random scores, then centered, clicked and started.
            yield return Interact.UpdateProgress(221, Interact.UpdateProgressClass.ScoreCreationType.Random);
            Interact.CenterCameraToLevel(221);
            yield return MapLevelClick(221);
            yield return StartLevel();

            // As at level 161, the swipe hint comes in the first popup (221_1), so no Ok is
            // clicked before the swipe.
            yield return Wait.ObjectEnabled("UITutorial/221_1(Clone)/CCBFile/221_1_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble", 20f, false);
            yield return Wait.ObjectEnabled("UITutorial/221_1(Clone)/CCBFile/221_1_content/speech bubble/SpeechBubble/avatar_king", 20f, true);
            yield return Wait.ObjectEnabled("UITutorial/221_1(Clone)/CCBFile/221_1_content/overlay_square", 20f, true);
            yield return Wait.TextMeshProEquals("UITutorial/221_1(Clone)/CCBFile/221_1_content/CCLabelBMFontv2", "Match honey charms next to a honey jar to fill it!", 20f, false, false);
            yield return Wait.ObjectEnabled("UITutorial/221_1(Clone)/CCBFile/221_1_content/pointer finger/SwipeAnim/pointer_finger", 20f, true);
            // The animator must reach "Pointing left" within 10f.
            yield return Check.AnimatorStateStarted("UITutorial/221_1(Clone)/CCBFile/221_1_content/pointer finger/SwipeAnim", "Pointing left", 10f);

            // Yellow chips in slots 1x5, 2x6 and 3x5 must be on the board before the swipe.
            yield return Wait.ObjectEnabled("Slots/Slot_1x5/SimpleChipYellow", 20f, true);
            yield return Wait.ObjectEnabled("Slots/Slot_2x6/SimpleChipYellow", 20f, true);
            yield return Wait.ObjectEnabled("Slots/Slot_3x5/SimpleChipYellow", 20f, true);
            // The swipe is made downward at cell (3, 7), with the same trailing arguments as the
            // other swipes.
            yield return Interact.SwipeCell(3, 7, Interact.SwipeCellClass.SwipeDirection.Down, true, 1f);
            
            // 221_2 is checked after the swipe and has only an Ok button, with no arrow or finger.
            yield return Wait.ObjectEnabled("UITutorial/221_2(Clone)/CCBFile/221_2_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble", 20f, false);
            yield return Wait.ObjectEnabled("UITutorial/221_2(Clone)/CCBFile/221_2_content/speech bubble/SpeechBubble/avatar_king", 20f, true);
            yield return Wait.ObjectEnabled("UITutorial/221_2(Clone)/CCBFile/221_2_content/overlay_square", 20f, true);
            yield return Wait.TextMeshProEquals("UITutorial/221_2(Clone)/CCBFile/221_2_content/CCLabelBMFontv2", "Only honey can fill a honey jar.", 20f, false, false);
            yield return Wait.ObjectEnabled("UITutorial/221_2(Clone)/CCBFile/221_2_content/btn/Btn_Ok_Ftf", 20f, true);
            yield return Wait.TextMeshProEquals("UITutorial/221_2(Clone)/CCBFile/221_2_content/btn/Btn_Ok_Ftf/CCLabelBMFontv2", "Ok", 20f, false, false);
            yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/221_2(Clone)/CCBFile/221_2_content/btn/Btn_Ok_Ftf", 0f, 20f);
                
            // The last popup, 221_3, requires FtfArrow to be enabled, just like the last popup at
            // level 161.
            yield return Wait.ObjectEnabled("UITutorial/221_3(Clone)/CCBFile/221_3_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble", 20f, false);
            yield return Wait.ObjectEnabled("UITutorial/221_3(Clone)/CCBFile/221_3_content/speech bubble/SpeechBubble/avatar_king", 20f, true);
            yield return Wait.ObjectEnabled("UITutorial/221_3(Clone)/CCBFile/221_3_content/overlay_square", 20f, true);
            yield return Wait.TextMeshProEquals("UITutorial/221_3(Clone)/CCBFile/221_3_content/CCLabelBMFontv2", "Fill honey jars and collect charms to pass the level!", 20f, false, false);
            yield return Wait.ObjectEnabled("UITutorial/221_3(Clone)/CCBFile/221_3_content/arrow/FtfArrow", 20f, true);
            yield return Wait.ObjectEnabled("UITutorial/221_3(Clone)/CCBFile/221_3_content/btn/Btn_Ok_Ftf", 20f, true);
            yield return Wait.TextMeshProEquals("UITutorial/221_3(Clone)/CCBFile/221_3_content/btn/Btn_Ok_Ftf/CCLabelBMFontv2", "Ok", 20f, false, false);
            // The final Ok ends the level 221 tutorial before the level is closed.
            yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/221_3(Clone)/CCBFile/221_3_content/btn/Btn_Ok_Ftf", 0f, 20f);
                
            // Close, wait one second, then save the FPS record under the test's own label.
            yield return GameplayPauseQuiteClose(true, true);
            yield return Wait.Seconds(1f, false);
            Interact.SaveFPS("Gameplay_GameSpecificPieces_HoneyJar_C26271_check Honey Jars tutorial on level 221");
        }
        
        /// <summary>
        /// C26270 check Bubble Pools tutorial on level 251
        /// </summary>
        [Timeout(2000000), EditorResolution(750, 1334), UnityTest]
        public IEnumerator Gameplay_GameSpecificPieces_BubblePools_C26270()
        {
            // Fresh state and a reset FPS record before level 251.
            yield return ResetState();
            Interact.ResetFPS();

            // Level 251 is prepared and entered in the same order as in the other tests.
            yield return Interact.UpdateProgress(251, Interact.UpdateProgressClass.ScoreCreationType.Random);
            Interact.CenterCameraToLevel(251);
            yield return MapLevelClick(251);
            yield return StartLevel();

            // The level 251 tutorial has only two popups: the swipe hint, then a closing step with
            // an arrow.
            yield return Wait.ObjectEnabled("UITutorial/251_1(Clone)/CCBFile/251_1_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble", 20f, false);
            yield return Wait.ObjectEnabled("UITutorial/251_1(Clone)/CCBFile/251_1_content/speech bubble/SpeechBubble/avatar_king", 20f, true);
            yield return Wait.ObjectEnabled("UITutorial/251_1(Clone)/CCBFile/251_1_content/overlay_square", 20f, true);
            yield return Wait.TextMeshProEquals("UITutorial/251_1(Clone)/CCBFile/251_1_content/CCLabelBMFontv2", "Match charms on pools to create bubbles!", 20f, false, false);
            yield return Wait.ObjectEnabled("UITutorial/251_1(Clone)/CCBFile/251_1_content/pointer finger/SwipeAnim/pointer_finger", 20f, true);
            // The animator must reach "Pointing left" within 10f.
            yield return Check.AnimatorStateStarted("UITutorial/251_1(Clone)/CCBFile/251_1_content/pointer finger/SwipeAnim", "Pointing left", 10f);

            // Red chips in slots 1x5, 2x5 and 3x4 must be present before the swipe.
            yield return Wait.ObjectEnabled("Slots/Slot_1x5/SimpleChipRed", 20f, true);
            yield return Wait.ObjectEnabled("Slots/Slot_2x5/SimpleChipRed", 20f, true);
            yield return Wait.ObjectEnabled("Slots/Slot_3x4/SimpleChipRed", 20f, true);
            // The swipe is made downward at cell (4, 6), the same cell used at level 161.
            yield return Interact.SwipeCell(4, 6, Interact.SwipeCellClass.SwipeDirection.Down, true, 1f);
            
            // 251_2 is both the second and last popup, so its Ok is the only click in this test.
            yield return Wait.ObjectEnabled("UITutorial/251_2(Clone)/CCBFile/251_2_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble", 20f, false);
            yield return Wait.ObjectEnabled("UITutorial/251_2(Clone)/CCBFile/251_2_content/speech bubble/SpeechBubble/avatar_king", 20f, true);
            yield return Wait.ObjectEnabled("UITutorial/251_2(Clone)/CCBFile/251_2_content/overlay_square", 20f, true);
            yield return Wait.TextMeshProEquals("UITutorial/251_2(Clone)/CCBFile/251_2_content/CCLabelBMFontv2", "Pop bubbles and collect charms to pass the level!", 20f, false, false);
            yield return Wait.ObjectEnabled("UITutorial/251_2(Clone)/CCBFile/251_2_content/arrow/FtfArrow", 20f, true);
            yield return Wait.ObjectEnabled("UITutorial/251_2(Clone)/CCBFile/251_2_content/btn/Btn_Ok_Ftf", 20f, true);
            yield return Wait.TextMeshProEquals("UITutorial/251_2(Clone)/CCBFile/251_2_content/btn/Btn_Ok_Ftf/CCLabelBMFontv2", "Ok", 20f, false, false);
            // Dismissing 251_2 ends this tutorial. The test then closes the level straight away.
            yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/251_2(Clone)/CCBFile/251_2_content/btn/Btn_Ok_Ftf", 0f, 20f);
                
            // Close, wait one second, then save the FPS record.
            yield return GameplayPauseQuiteClose(true, true);
            yield return Wait.Seconds(1f, false);
            // The label follows the same method-name-plus-summary pattern as in the other four
            // tests.
            Interact.SaveFPS("Gameplay_GameSpecificPieces_BubblePools_C26270_check Bubble Pools tutorial on level 251");
        }
	}
}
