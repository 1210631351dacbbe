/*
 * Drives the first-time tutorial overlays of the opening levels through scripted UI actions and
 * checks that each tutorial step appears, reads the expected text and advances. Every test begins
 * with ResetState and ResetFPS, reaches a level either through the level-1 helpers or by setting
 * progress with UpdateProgress and clicking that level on the map, and ends with
 * GameplayPauseQuiteClose, a one-second wait and SaveFPS under a label naming the test. Within a
 * level, each tutorial step is gated by yielding a wait on an object under that step's
 * "UITutorial/N_M(Clone)" prefab. The non-yielded Check calls then inspect the overlay, and a
 * swipe or OK-button click moves on to the next step. The helpers, UI fields and timings all come
 * from TestBase and the SyleRex UITestTools library.
 */
using System.Collections;
using Check = SyleRex.UITestTools.Check;
using Interact = SyleRex.UITestTools.Interact;
using Wait = SyleRex.UITestTools.Wait;
using SyleRex.UITestTools;
namespace GallaRia.AllFeatures
{
    public class FTUE : TestBase
    {
        /// <summary>
        /// NUnit's Timeout takes milliseconds, so 2000000 allows each test about 33 minutes; every
        /// test in the class carries the same three attributes.
        /// </summary>
        [Timeout(2000000)]
        [EditorResolution(750, 1334)]
        [UnityTest]
        public IEnumerator FTUE_C25569()
        {
            yield return ResetState();
            // The screenshot fail flag is reset before any screenshot call, and
            // FailIfScreenShotsNotEquals runs last. Together these make the final verdict rest on
            // this run's comparison rather than on state left by an earlier test.
            Interact.ResetScreenshotFailFlag();
            Interact.ResetFPS();
            yield return GameplayLevel1Start();
            // The capture must wait until the pointer finger of step 1_1 is enabled; otherwise the
            // screenshot could be taken before the hint is drawn and would differ from the
            // reference.
            yield return Wait.ObjectEnabled("UITutorial/1_1(Clone)/CCBFile/1_1_content/pointer finger/SwipeAnim/pointer_finger", 20f, false);
            yield return Interact.MakeScreenShot("FTUE_level1 tutorial");
            // 0.8f and true are passed to the library's comparison as they stand. The reference
            // name is the capture name with a "ref_" prefix.
            yield return Interact.MakeScreenshotAndCompare("FTUE_level1 tutorial", "ref_FTUE_level1 tutorial", 0.8f, true);
            yield return GameplayLevel1TutorialCheckComplete();
            yield return GameplayPauseQuiteClose(true, true);
            yield return Wait.Seconds(1f);
            Interact.SaveFPS("FTUE_C25569_finish tutorial and successfully finish game");
            // Only this test in the class takes or compares screenshots, so only this test needs
            // the flag check.
            Interact.FailIfScreenShotsNotEquals();
        }

        [Timeout(2000000)]
        [EditorResolution(750, 1334)]
        [UnityTest]
        public IEnumerator FTUE_C25570()
        {
            yield return ResetState();
            Interact.ResetFPS();
            yield return GameplayLevel1Start();
            yield return GameplayLevel1TutorialCheckComplete();
            yield return GameplayPauseQuiteClose(true, true);
            // Unlike the Check calls, this yielded wait gives the label up to the 10f timeout to
            // update after the close, rather than reading it once.
            yield return Wait.TextMeshProEquals(ui_livesAmountLabel, "4", 10f, false, false);
            yield return Wait.Seconds(1f);
            Interact.SaveFPS("FTUE_C25570_finish tutorial and pause and quit game");
        }

        [Timeout(2000000)]
        [EditorResolution(750, 1334)]
        [UnityTest]
        public IEnumerator FTUE_C25571()
        {
            yield return ResetState();
            Interact.ResetFPS();
            yield return GameplayLevel1Start();
            yield return GameplayLevel1TutorialCheckComplete();
            yield return GameplayPauseQuiteRetry();
            yield return StartLevel();
            // The tutorial counts as absent when step 1_1's king avatar does not exist. The check
            // is not yielded, so it runs immediately after StartLevel's coroutine finishes.
            Check.DoesNotExist("UITutorial/1_1(Clone)/CCBFile/1_1_content/speech bubble/SpeechBubble/avatar_king");
            yield return GameplayPauseQuiteClose(true, true);
            yield return Wait.Seconds(1f);
            Interact.SaveFPS("FTUE_C25571_finish tutorial and quite game and retry");
        }

        [Timeout(2000000)]
        [EditorResolution(750, 1334)]
        [UnityTest]
        public IEnumerator FTUE_C26252()
        {
            yield return ResetState();
            Interact.ResetFPS();
            // Sets saved progress so that level 2 is reachable from the map. The score values are
            // generated with the Random creation type, so they differ between runs.
            yield return Interact.UpdateProgress(2, Interact.UpdateProgressClass.ScoreCreationType.Random);
            yield return MapLevelClick(2);
            yield return StartLevel();
            // Each step is entered the same way: wait up to 20f for its king avatar, then check
            // overlays, speech bubble, label text and hint synchronously. The later checks rely on
            // the whole step being shown once the avatar is.
            yield return Wait.ObjectEnabled("UITutorial/2_1(Clone)/CCBFile/2_1_content/speech bubble/SpeechBubble/avatar_king", 20f, false);
            Check.CheckEnabled("UITutorial/2_1(Clone)/CCBFile/2_1_content/overlay_square", true);
            Check.CheckEnabled("UITutorial/2_1(Clone)/CCBFile/2_1_content/overlay_square_5", true);
            Check.CheckEnabled("UITutorial/2_1(Clone)/CCBFile/2_1_content/speech bubble/SpeechBubble/speech bubble", true);
            Check.TextMeshProEquals("UITutorial/2_1(Clone)/CCBFile/2_1_content/CCLabelBMFontv2", "Match 4 to enchant the green bean charms you need in the row");
            Check.CheckEnabled("UITutorial/2_1(Clone)/CCBFile/2_1_content/pointer finger/SwipeAnim/pointer_finger", true);
            // Swiping cell (4, 7) down is the move the 2_1 hint points at. Step 2_2 is awaited
            // only after this swipe, because it appears as a result of the move.
            yield return Interact.SwipeCell(4, 7, Interact.SwipeCellClass.SwipeDirection.Down);
            yield return Wait.ObjectEnabled("UITutorial/2_2(Clone)/CCBFile/2_2_content/speech bubble/SpeechBubble/avatar_king", 20f, false);
            Check.CheckEnabled("UITutorial/2_2(Clone)/CCBFile/2_2_content/overlay_square", true);
            Check.CheckEnabled("UITutorial/2_2(Clone)/CCBFile/2_2_content/overlay_square_1", true);
            Check.CheckEnabled("UITutorial/2_2(Clone)/CCBFile/2_2_content/CCBFile_1/FtfArrow/arrow_ftf", true);
            Check.CheckEnabled("UITutorial/2_2(Clone)/CCBFile/2_2_content/CCBFile/FtfArrow/arrow_ftf", true);
            Check.CheckEnabled("UITutorial/2_2(Clone)/CCBFile/2_2_content/CCBFile_2/FtfArrow/arrow_ftf", true);
            Check.CheckEnabled("UITutorial/2_2(Clone)/CCBFile/2_2_content/speech bubble/SpeechBubble/speech bubble", true);
            Check.TextMeshProEquals("UITutorial/2_2(Clone)/CCBFile/2_2_content/CCLabelBMFontv2", "Enchanted charms are worth double!");
            // Dismissing 2_2 with its OK button is what brings up 2_3, which the next line awaits.
            yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/2_2(Clone)/CCBFile/2_2_content/btn/Btn_Ok_Ftf");
            yield return Wait.ObjectEnabled("UITutorial/2_3(Clone)/CCBFile/2_3_content/speech bubble/SpeechBubble/avatar_king", 20f, false);
            Check.CheckEnabled("UITutorial/2_3(Clone)/CCBFile/2_3_content/overlay_square", true);
            Check.CheckEnabled("UITutorial/2_3(Clone)/CCBFile/2_3_content/overlay_square_1", true);
            Check.CheckEnabled("UITutorial/2_3(Clone)/CCBFile/2_3_content/speech bubble/SpeechBubble/speech bubble", true);
            Check.TextMeshProEquals("UITutorial/2_3(Clone)/CCBFile/2_3_content/CCLabelBMFontv2", "Match the green beans to collect 5 in a single move!");
            Check.CheckEnabled("UITutorial/2_3(Clone)/CCBFile/2_3_content/pointer finger/SwipeAnim/pointer_finger", true);
            // The final swipe of step 2_3 is performed but its effect is not checked; the test
            // goes straight to quitting the level.
            yield return Interact.SwipeCell(3, 5, Interact.SwipeCellClass.SwipeDirection.Top);
            yield return GameplayPauseQuiteClose(true, true);
            yield return Wait.Seconds(1f);
            Interact.SaveFPS("FTUE_C26252_check level 2 tutorial");
        }

        [Timeout(2000000)]
        [EditorResolution(750, 1334)]
        [UnityTest]
        public IEnumerator FTUE_C26253()
        {
            yield return ResetState();
            Interact.ResetFPS();
            yield return Interact.UpdateProgress(3, Interact.UpdateProgressClass.ScoreCreationType.Random);
            yield return MapLevelClick(3);
            yield return StartLevel();
            yield return Wait.ObjectEnabled("UITutorial/3_1(Clone)/CCBFile/3_1_content/speech bubble/SpeechBubble/avatar_king", 20f, false);
            Check.CheckEnabled("UITutorial/3_1(Clone)/CCBFile/3_1_content/overlay_square", true);
            Check.CheckEnabled("UITutorial/3_1(Clone)/CCBFile/3_1_content/overlay_square_1", true);
            Check.CheckEnabled("UITutorial/3_1(Clone)/CCBFile/3_1_content/speech bubble/SpeechBubble/speech bubble", true);
            Check.TextMeshProEquals("UITutorial/3_1(Clone)/CCBFile/3_1_content/CCLabelBMFontv2", "Make a T or L-shaped match to enchant the charms you need in the row and column.");
            Check.CheckEnabled("UITutorial/3_1(Clone)/CCBFile/3_1_content/pointer /SwipeAnim/pointer_finger", true);
            // Swiping (3, 6) right completes step 3_1; step 3_2 is then awaited through its
            // avatar.
            yield return Interact.SwipeCell(3, 6, Interact.SwipeCellClass.SwipeDirection.Right);
            yield return Wait.ObjectEnabled("UITutorial/3_2(Clone)/CCBFile/3_2_content/speech bubble/SpeechBubble/avatar_king", 20f, false);
            Check.CheckEnabled("UITutorial/3_2(Clone)/CCBFile/3_2_content/overlay_square", true);
            Check.CheckEnabled("UITutorial/3_2(Clone)/CCBFile/3_2_content/overlay_square_3", true);
            Check.CheckEnabled("UITutorial/3_2(Clone)/CCBFile/3_2_content/speech bubble/SpeechBubble/speech bubble", true);
            Check.TextMeshProEquals("UITutorial/3_2(Clone)/CCBFile/3_2_content/CCLabelBMFontv2", "Collect these charms before running out of moves.");
            Check.CheckEnabled("UITutorial/3_2(Clone)/CCBFile/3_2_content/arrow/FtfArrow/arrow_ftf", true);
            yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/3_2(Clone)/CCBFile/3_2_content/btn/Btn_Ok_Ftf");
            yield return GameplayPauseQuiteClose(true, true);
            yield return Wait.Seconds(1f);
            Interact.SaveFPS("FTUE_C26253_check level 3 tutorial");
        }

        [Timeout(2000000)]
        [EditorResolution(750, 1334)]
        [UnityTest]
        public IEnumerator FTUE_C26254()
        {
            yield return ResetState();
            Interact.ResetFPS();
            yield return Interact.UpdateProgress(4, Interact.UpdateProgressClass.ScoreCreationType.Random);
            yield return MapLevelClick(4);
            yield return StartLevel();
            yield return Wait.ObjectEnabled("UITutorial/4_1(Clone)/CCBFile/4_1_content/speech bubble/SpeechBubble/avatar_king", 20f, false);
            Check.CheckEnabled("UITutorial/4_1(Clone)/CCBFile/4_1_content/overlay_square", true);
            Check.CheckEnabled("UITutorial/4_1(Clone)/CCBFile/4_1_content/overlay_square_1", true);
            Check.CheckEnabled("UITutorial/4_1(Clone)/CCBFile/4_1_content/speech bubble/SpeechBubble/speech bubble", true);
            Check.TextMeshProEquals("UITutorial/4_1(Clone)/CCBFile/4_1_content/CCLabelBMFontv2", "Match 5 for a big enchantment effect!");
            Check.CheckEnabled("UITutorial/4_1(Clone)/CCBFile/4_1_content/pointer /SwipeAnim/pointer_finger", true);
            yield return Interact.SwipeCell(3, 4, Interact.SwipeCellClass.SwipeDirection.Right);
            yield return Wait.ObjectEnabled("UITutorial/4_2(Clone)/CCBFile/4_2_content/speech bubble/SpeechBubble/avatar_king", 20f, false);
            Check.CheckEnabled("UITutorial/4_2(Clone)/CCBFile/4_2_content/overlay_square", true);
            Check.CheckEnabled("UITutorial/4_2(Clone)/CCBFile/4_2_content/overlay_square_1", true);
            Check.CheckEnabled("UITutorial/4_2(Clone)/CCBFile/4_2_content/arrow/FtfArrow/arrow_ftf", true);
            Check.CheckEnabled("UITutorial/4_2(Clone)/CCBFile/4_2_content/speech bubble/SpeechBubble/speech bubble", true);
            Check.TextMeshProEquals("UITutorial/4_2(Clone)/CCBFile/4_2_content/CCLabelBMFontv2", "Make more matches to charge the Charm Star and release its special power!");
            yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/4_2(Clone)/CCBFile/4_2_content/btn/Btn_Ok_Ftf");
            // This yielded wait polls the 4_3 label for up to 20f until it equals the given
            // string. It therefore both gates and verifies step 4_3, which has no separate checks.
            yield return Wait.TextMeshProEquals("UITutorial/4_3(Clone)/CCBFile/4_3_content/CCLabelBMFontv2", "Bigger matches charge the Charm Star faster!", 20f, false, false);
            yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/4_3(Clone)/CCBFile/4_3_content/btn/Btn_Ok_Ftf");
            yield return GameplayPauseQuiteClose(true, true);
            yield return Wait.Seconds(1f);
            Interact.SaveFPS("FTUE_C26254_check level 4 tutorial");
        }

        [Timeout(2000000)]
        [EditorResolution(750, 1334)]
        [UnityTest]
        public IEnumerator FTUE_C26255()
        {
            yield return ResetState();
            Interact.ResetFPS();
            yield return Interact.UpdateProgress(5, Interact.UpdateProgressClass.ScoreCreationType.Random);
            yield return MapLevelClick(5);
            yield return StartLevel();
            yield return Wait.ObjectEnabled("UITutorial/5_1(Clone)/CCBFile/5_1_content/speech bubble/SpeechBubble/avatar_king", 20f, false);
            Check.CheckEnabled("UITutorial/5_1(Clone)/CCBFile/5_1_content/overlay_square", true);
            Check.CheckEnabled("UITutorial/5_1(Clone)/CCBFile/5_1_content/speech bubble/SpeechBubble/speech bubble", true);
            Check.TextMeshProEquals("UITutorial/5_1(Clone)/CCBFile/5_1_content/CCLabelBMFontv2", "You can collect charms by enchanting them twice. Let's try it!");
            // Step 5_1 has no swipe hint, so the OK click alone advances to 5_2.
            yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/5_1(Clone)/CCBFile/5_1_content/btn/Btn_Ok_Ftf");
            yield return Wait.ObjectEnabled("UITutorial/5_2(Clone)/CCBFile/5_2_content/speech bubble/SpeechBubble/avatar_king", 20f, false);
            Check.CheckEnabled("UITutorial/5_2(Clone)/CCBFile/5_2_content/overlay_square", true);
            Check.CheckEnabled("UITutorial/5_2(Clone)/CCBFile/5_2_content/overlay_square_5", true);
            Check.TextMeshProEquals("UITutorial/5_2(Clone)/CCBFile/5_2_content/CCLabelBMFontv2", "Match 4 to enchant the charms you need in the row.");
            Check.CheckEnabled("UITutorial/5_2(Clone)/CCBFile/5_2_content/speech bubble/SpeechBubble/speech bubble", true);
            Check.CheckEnabled("UITutorial/5_2(Clone)/CCBFile/5_2_content/pointer finger/SwipeAnim/pointer_finger", true);
            yield return Interact.SwipeCell(6, 6, Interact.SwipeCellClass.SwipeDirection.Down);
            yield return Wait.ObjectEnabled("UITutorial/5_3(Clone)/CCBFile/5_3_content/speech bubble/SpeechBubble/avatar_king", 20f, false);
            Check.CheckEnabled("UITutorial/5_3(Clone)/CCBFile/5_3_content/overlay_square", true);
            Check.CheckEnabled("UITutorial/5_3(Clone)/CCBFile/5_3_content/overlay_square_5", true);
            Check.CheckEnabled("UITutorial/5_3(Clone)/CCBFile/5_3_content/pointer finger/SwipeAnim/pointer_finger", true);
            Check.CheckEnabled("UITutorial/5_3(Clone)/CCBFile/5_3_content/speech bubble/SpeechBubble/speech bubble", true);
            Check.TextMeshProEquals("UITutorial/5_3(Clone)/CCBFile/5_3_content/CCLabelBMFontv2", "Match 4 again to collect the enchanted charms in the row!");
            // The second swipe, (6, 4) up, acts on the result of the first swipe at (6, 6); the
            // two moves depend on each other in this order.
            yield return Interact.SwipeCell(6, 4, Interact.SwipeCellClass.SwipeDirection.Top);
            yield return GameplayPauseQuiteClose(true, true);
            yield return Wait.Seconds(1f);
            Interact.SaveFPS("FTUE_C26255_check level 5 tutorial");
        }

        [Timeout(2000000)]
        [EditorResolution(750, 1334)]
        [UnityTest]
        public IEnumerator FTUE_C26266()
        {
            yield return ResetState();
            Interact.ResetFPS();
            yield return Interact.UpdateProgress(4, Interact.UpdateProgressClass.ScoreCreationType.Random);
            yield return MapLevelClick(4);
            yield return StartLevel();
            // The steps are driven without content checks; each call only has to advance the
            // tutorial. Step 4_3's button is clicked directly after 4_2's, relying on the click
            // helper to wait for it.
            yield return Wait.ObjectEnabled("UITutorial/4_1(Clone)/CCBFile/4_1_content/speech bubble/SpeechBubble/avatar_king", 20f, false);
            yield return Interact.SwipeCell(3, 4, Interact.SwipeCellClass.SwipeDirection.Right);
            yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/4_2(Clone)/CCBFile/4_2_content/btn/Btn_Ok_Ftf");
            yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/4_3(Clone)/CCBFile/4_3_content/btn/Btn_Ok_Ftf");
            yield return GameplayPauseQuiteRetry();
            yield return StartLevel();
            // After GameplayPauseQuiteRetry and StartLevel, step 4_1's avatar must not exist. This
            // means a retry in the same session does not restart the tutorial.
            Check.DoesNotExist("UITutorial/4_1(Clone)/CCBFile/4_1_content/speech bubble/SpeechBubble/avatar_king");
            yield return GameplayPauseQuiteClose(true, true);
            // This second entry goes through the map rather than a retry. The yielded wait on the
            // next lines fails unless step 4_1 is shown again.
            yield return MapLevelClick(4);
            yield return StartLevel();
            yield return Wait.ObjectEnabled("UITutorial/4_1(Clone)/CCBFile/4_1_content/speech bubble/SpeechBubble/avatar_king", 20f, false);
            yield return Interact.SwipeCell(3, 4, Interact.SwipeCellClass.SwipeDirection.Right);
            yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/4_2(Clone)/CCBFile/4_2_content/btn/Btn_Ok_Ftf");
            yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/4_3(Clone)/CCBFile/4_3_content/btn/Btn_Ok_Ftf");
            yield return GameplayPauseQuiteClose(true, true);
            yield return Wait.Seconds(1f);
            Interact.SaveFPS("FTUE_C26266_check diff cases when should tutorial play or not");
        }

        [Timeout(2000000)]
        [EditorResolution(750, 1334)]
        [UnityTest]
        public IEnumerator FTUE_C26320()
        {
            yield return ResetState();
            Interact.ResetFPS();
            yield return MapLevelClick(1);
            // Starts level 1 through the btn_play and btn_go fields rather than
            // GameplayLevel1Start, so the sound watcher can be started between the two clicks.
            yield return Interact.ObsoleteWaitClickAndDelay(btn_play);
            // The watcher is created before the action that should trigger the sound and yielded
            // after it. Created later, it could miss a sound already played during the click;
            // yielding it waits up to 30f for the result.
            AbstractAsyncWaiter soundCheck = AsyncCheck.CheckSoundPlaying("dialog", 30f);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_go);
            yield return soundCheck;
            yield return Wait.ObjectEnabled("UITutorial/1_1(Clone)/CCBFile/1_1_content/speech bubble/SpeechBubble/avatar_king", 20f, false);
            soundCheck = AsyncCheck.CheckSoundPlaying("pieces_swap", 30f);
            // The extra arguments true and 0f are passed to SwipeCell only here. The pieces_swap
            // watcher is armed just before the swipe.
            yield return Interact.SwipeCell(4, 7, Interact.SwipeCellClass.SwipeDirection.Down, true, 0f);
            yield return soundCheck;
            yield return Wait.ObjectEnabled("UITutorial/1_2(Clone)/CCBFile/1_2_content/speech bubble/SpeechBubble/avatar_king", 20f, false);
            soundCheck = AsyncCheck.CheckSoundPlaying("button", 30f);
            yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/1_2(Clone)/CCBFile/1_2_content/btn/Btn_Ok_Ftf");
            yield return soundCheck;
            // Steps 1_3 and 1_4 are still driven so the tutorial ends normally, but no sound is
            // checked for them.
            yield return Wait.ObjectEnabled("UITutorial/1_3(Clone)/CCBFile/1_3_content/speech bubble/SpeechBubble/avatar_king", 20f, false);
            yield return Interact.SwipeCell(6, 5, Interact.SwipeCellClass.SwipeDirection.Right);
            yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/1_4(Clone)/CCBFile/1_4_content/btn/Btn_Ok_Ftf");
            yield return GameplayPauseQuiteClose(true, true);
            yield return Wait.Seconds(1f);
            Interact.SaveFPS("FTUE_C26320_check SFX on level 1 tutorial");
        }
    }
}
