/*
 * Two UI tests play level 20 twice and handle the review dialog shown after each win. Each test
 * first resets state and the FPS counter, then unlocks progress to level 20. Each pass opens the
 * level from the map, completes it, and clicks Next. At the end a labelled FPS result is saved.
 * The first test checks for the dialog and declines it both times; the second rates on the first
 * pass and declines on the second.
 */
using SyleRex.UITestTools;
using System.Collections;
using UnityEngine;
using static SyleRex.UITestTools.Wait;
using static SyleRex.UITestTools.Interact;

namespace GallaRia.AllFeatures
{
    public class FiveStarRatingDialog : TestBase
    {
        [Timeout(2000000)]
        [UnityTest, EditorResolution(750, 1334)]
        public IEnumerator FiveStarRatingDialog_C25691()
        {
            yield return ResetState();
            ResetFPS();
            yield return UpdateProgress(20);
            yield return MapLevelClick(20);
            yield return StartLevel();

            yield return CompleteLevelAfterSeconds(3);
            yield return ObsoleteWaitClickAndDelay(btn_levelSuccessNext, delay: 20);
            yield return CheckDialogFiveStarRating();
            yield return ObsoleteWaitClickAndDelay("UI/Review_Dialog/CCBFile_1/Btn_NoThanks");

            // The second pass repeats the same level and clicks, so the dialog is expected again
            // after another win.
            yield return MapLevelClick(20);
            yield return StartLevel();

            yield return CompleteLevelAfterSeconds(3);
            yield return ObsoleteWaitClickAndDelay(btn_levelSuccessNext, delay: 20);
            yield return CheckDialogFiveStarRating();
            yield return ObsoleteWaitClickAndDelay("UI/Review_Dialog/CCBFile_1/Btn_NoThanks");
            // The one-second pause lets the last click settle before SaveFPS records the result.
            yield return Seconds(1);
            SaveFPS("FiveStarRatingDialog_C25691_check 5 Star Rating dialog displayed after passing L20");
        }

        [Timeout(2000000)]
        [UnityTest, EditorResolution(750, 1334)]
        public IEnumerator FiveStarRatingDialog_C25693()
        {
            yield return ResetState();
            ResetFPS();

            yield return UpdateProgress(20);
            yield return MapLevelClick(20);
            yield return StartLevel();

            yield return CompleteLevelAfterSeconds(3);
            yield return ObsoleteWaitClickAndDelay(btn_levelSuccessNext, delay: 20);
            // This pass clicks Rate under CCBFile, not CCBFile_1, and skips the
            // CheckDialogFiveStarRating step.
            yield return WaitDelayAndClick("UI/Review_Dialog/CCBFile/Btn_Rate");

            yield return MapLevelClick(20);
            yield return StartLevel();

            yield return CompleteLevelAfterSeconds(3);
            yield return ObsoleteWaitClickAndDelay(btn_levelSuccessNext, delay: 20);
            // Declining here means one test covers both the Rate and No Thanks buttons.
            yield return ObsoleteWaitClickAndDelay("UI/Review_Dialog/CCBFile_1/Btn_NoThanks");
            yield return Seconds(1);

            SaveFPS("FiveStarRatingDialog_C25693_check 5 Star Rating Dialog buttons");
        }
    }
}
