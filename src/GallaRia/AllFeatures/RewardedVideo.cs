/*
 * Drives the game's UI through Unity play-mode coroutine tests of rewarded-video offers, for the
 * Cherry Tree and for running out of lives. Each test yields ResetState first, calls ResetFPS, and
 * sets progress, hearts and the cherry tree ad flag through Interact. It then taps a fixed chain
 * of scene paths, yielding each tap so the dialogs are met in order. Checks come from CheckDialog
 * helpers, from Check, and from Wait on label text. Each test ends by closing the screen, waiting
 * a second and handing a case-specific label to SaveFPS.
 */
using System.Collections;
using UnityEngine.SceneManagement;
using SyleRex.UITestTools;

using static SyleRex.UITestTools.Interact.UpdateProgressClass.ScoreCreationType;

namespace GallaRia.AllFeatures
{
    /// <summary>
    /// Declares no fields. The button paths such as btn_play and btn_RVWatch, and helpers like
    /// MapLevelClick and StartLevel, are used unqualified, so they resolve outside this class.
    /// </summary>
    public class RewardedVideo : TestBase{
        /// <summary>
        /// Timeout takes milliseconds under NUnit, so 2000000 allows about 33 minutes. The case
        /// picks the cherry, declines the video with No Thanks, claims, and expects the counter
        /// label to read 1.
        /// </summary>
        [Timeout(2000000)]
        [EditorResolution(750, 1334)]
        [UnityTest]
        public IEnumerator RewardedVideo_CherryTree_C26198() { // RewardedVideo_CherryTree_C26198
            // ResetFPS here and SaveFPS at the end bracket the whole flow, so the saved label
            // covers every step between them.
            yield return ResetState();
            Interact.ResetFPS();
            // Random is the ScoreCreationType member brought in by the static import, not
            // System.Random.
            yield return Interact.UpdateProgress(29, Random);
            // The ad flag is set before any UI opens, ahead of the taps that lead to the Watch
            // dialog.
            Interact.ForceEnableCherryTreeAds(true);
            
            // Each tap is yielded, so the next path is only clicked after the previous click's
            // coroutine finishes. The chain is map button, then cherry pick, then the
            // rewarded-video Watch dialog.
            yield return Interact.ObsoleteWaitClickAndDelay("UIMap/MapUI/TopRightBlock/TopRightBlock/LayoutComponent/ButtonCherryTree");
            yield return Interact.ObsoleteWaitClickAndDelay("UI/CherryTree_Gamescreen/CherryTreeAnims_Harvestable/tree_resting_harvestable/CherryTree_NestedTree_HarvestableResting/cherry/Btn_CherryPick");
            yield return CheckDialogRVWatchCherryTree();
            // Confirms that Watch is enabled even though this case then chooses No Thanks. The
            // extra argument 2 on the next tap appears only here; C26199 makes the same tap
            // without it.
            Check.CheckEnabled("UI/RewardedVideo_Watch/Btn_Watch/Btn_Watch", true);

            yield return Interact.ObsoleteWaitClickAndDelay("UI/RewardedVideo_Watch/Btn_NoThanks/Btn_NoThanks", 2);

            // Declining still leads to the Claim dialog, and claiming moves the counter on the
            // non-harvestable tree to 1.
            yield return CheckDialogRVClaimCherryTree();
            yield return Interact.ObsoleteWaitClickAndDelay("UI/RewardedVideo_Claim/btn claim/Btn_Claim");
            // The trailing 5 is passed only in this case; C26199 waits on the same label with no
            // third argument.
            yield return Wait.TextMeshProEquals("UI/CherryTree_Gamescreen/CherryTreeAnims_NonHarvestable/counter/CherryTree_Counter/CCLabelBMFontv2", "1", 5);

            yield return Interact.ObsoleteWaitClickAndDelay("UI/CherryTree_Gamescreen/btn_x/Btn_X");
            yield return Wait.Seconds(1);
            Interact.SaveFPS("RewardedVideo_CherryTree_C26198_check rewarded video flow after claiming a cherry from the Cherry Tree");
        }

        /// <summary>
        /// Same steps as C26198 without the Watch-enabled check, so the 'No Thanks' path is covered
        /// on its own.
        /// </summary>
        [Timeout(2000000)]
        [EditorResolution(750, 1334)]
        [UnityTest]
        public IEnumerator RewardedVideo_CherryTree_C26199() { // RewardedVideo_CherryTree_C26199
            yield return ResetState();
            Interact.ResetFPS();
            yield return Interact.UpdateProgress(29, Random);
            Interact.ForceEnableCherryTreeAds(true);
            
            yield return Interact.ObsoleteWaitClickAndDelay("UIMap/MapUI/TopRightBlock/TopRightBlock/LayoutComponent/ButtonCherryTree");
            yield return Interact.ObsoleteWaitClickAndDelay("UI/CherryTree_Gamescreen/CherryTreeAnims_Harvestable/tree_resting_harvestable/CherryTree_NestedTree_HarvestableResting/cherry/Btn_CherryPick");
            yield return CheckDialogRVWatchCherryTree();
            yield return Interact.ObsoleteWaitClickAndDelay("UI/RewardedVideo_Watch/Btn_NoThanks/Btn_NoThanks");

            yield return CheckDialogRVClaimCherryTree();
            yield return Interact.ObsoleteWaitClickAndDelay("UI/RewardedVideo_Claim/btn claim/Btn_Claim");
            yield return Wait.TextMeshProEquals("UI/CherryTree_Gamescreen/CherryTreeAnims_NonHarvestable/counter/CherryTree_Counter/CCLabelBMFontv2", "1");

            yield return Interact.ObsoleteWaitClickAndDelay("UI/CherryTree_Gamescreen/btn_x/Btn_X");
            yield return Wait.Seconds(1);
            Interact.SaveFPS("RewardedVideo_CherryTree_C26199_check user tapping 'No Thanks' to Ad Offer");
        }

        /// <summary>
        /// Watches instead of declining, then uses Watch Another twice. The counter is checked at 2
        /// after the first Watch Another, and at 4 after the second one plus Claim.
        /// </summary>
        [Timeout(2000000)]
        [EditorResolution(750, 1334)]
        [UnityTest]
        public IEnumerator RewardedVideo_CherryTree_WatchAnother_C67746() { // RewardedVideo_CherryTree_WatchAnother_C67746
            yield return ResetState();
            Interact.ResetFPS();
            yield return Interact.UpdateProgress(29, Random);
            Interact.ForceEnableCherryTreeAds(true);
            
            yield return Interact.ObsoleteWaitClickAndDelay("UIMap/MapUI/TopRightBlock/TopRightBlock/LayoutComponent/ButtonCherryTree");
            yield return Interact.ObsoleteWaitClickAndDelay("UI/CherryTree_Gamescreen/CherryTreeAnims_Harvestable/tree_resting_harvestable/CherryTree_NestedTree_HarvestableResting/cherry/Btn_CherryPick");
            yield return CheckDialogRVWatchCherryTree();
            yield return Interact.ObsoleteWaitClickAndDelay("UI/RewardedVideo_Watch/Btn_Watch/Btn_Watch");

            // Watch Another sits under the Watch dialog's path, so that dialog is tapped again
            // after the first Watch. The counter reading 2 here ties one Watch plus one Watch
            // Another to two cherries.
            yield return Interact.ObsoleteWaitClickAndDelay("UI/RewardedVideo_Watch/Btn_WatchAnother/Btn_RW_Watch");
            yield return Wait.TextMeshProEquals("UI/CherryTree_Gamescreen/CherryTreeAnims_NonHarvestable/counter/CherryTree_Counter/CCLabelBMFontv2", "2");

            yield return Interact.ObsoleteWaitClickAndDelay("UI/RewardedVideo_Watch/Btn_WatchAnother/Btn_RW_Watch");
            yield return Interact.ObsoleteWaitClickAndDelay("UI/RewardedVideo_Claim/btn claim/Btn_Claim");
            // After the final Claim the non-harvestable view must show the timer header text and
            // the timer number object before the counter is read. The counter then reads 4, up
            // from 2 after the second Watch Another and the Claim.
            yield return Wait.TextMeshProEquals("UI/CherryTree_Gamescreen/CherryTreeAnims_NonHarvestable/text- timer header", "Next Cherry available in");
            yield return Wait.ObjectEnabled("UI/CherryTree_Gamescreen/CherryTreeAnims_NonHarvestable/text- timer number");
            yield return Wait.TextMeshProEquals("UI/CherryTree_Gamescreen/CherryTreeAnims_NonHarvestable/counter/CherryTree_Counter/CCLabelBMFontv2", "4");

            yield return Interact.ObsoleteWaitClickAndDelay("UI/CherryTree_Gamescreen/btn_x/Btn_X");
            yield return Wait.Seconds(1);
            Interact.SaveFPS("RewardedVideo_CherryTree_WatchAnother_C67746_check Watch Another flow on Cherry Tree Rewarded Video");
        }

        /// <summary>
        /// Out-of-lives flow at level 2: zero hearts, Play, close GetLives, then watch and claim
        /// the lives video.
        /// </summary>
        [Timeout(2000000)]
        [EditorResolution(750, 1334)]
        [UnityTest]
        public IEnumerator RewardedVideo_OutOfLivesRV_C67986() { // RewardedVideo_OutOfLivesRV_C67986
            yield return ResetState();
            Interact.ResetFPS();
            yield return Interact.UpdateProgress(2, Random);
            // Hearts are set to 0 after progress is updated and before the map is opened, so the
            // Play tap below meets the GetLives dialog that the next tap closes.
            Interact.SetHearts(0);
            Interact.ForceEnableCherryTreeAds(true);

            yield return MapLevelClick(2);

            yield return Interact.ObsoleteWaitClickAndDelay(btn_play);
            // In this flow, closing GetLives with X is the step right before the Watch offer is
            // checked.
            yield return Interact.ObsoleteWaitClickAndDelay("UI/GetLives/CCBFile/Btn_X");
            yield return CheckDialogRVWatchLives();

            yield return Interact.ObsoleteWaitClickAndDelay(btn_RVWatch);
            yield return CheckDialogRVYouGotLives();

            // After the claim the level is not started; the start-level dialog is closed and the
            // test ends.
            yield return Interact.ObsoleteWaitClickAndDelay(btn_RVClaim);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_startLevelClose);
            yield return Wait.Seconds(1);
            Interact.SaveFPS("RewardedVideo_OutOfLivesRV_C67986_check Out of Lives Rewarded Video UI");
        }

        /// <summary>
        /// Runs the same steps as C67986 with the same level, hearts and taps, saved under its own
        /// case label.
        /// </summary>
        [Timeout(2000000)]
        [EditorResolution(750, 1334)]
        [UnityTest]
        public IEnumerator RewardedVideo_OutOfLivesRV_C76484() {
            yield return ResetState();
            Interact.ResetFPS();
            yield return Interact.UpdateProgress(2, Random);
            Interact.SetHearts(0);
            Interact.ForceEnableCherryTreeAds(true);

            yield return MapLevelClick(2);

            yield return Interact.ObsoleteWaitClickAndDelay(btn_play);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/GetLives/CCBFile/Btn_X");
            yield return CheckDialogRVWatchLives();

            yield return Interact.ObsoleteWaitClickAndDelay(btn_RVWatch);
            yield return CheckDialogRVYouGotLives();

            yield return Interact.ObsoleteWaitClickAndDelay(btn_RVClaim);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_startLevelClose);
            yield return Wait.Seconds(1);
            Interact.SaveFPS("RewardedVideo_OutOfLivesRV_C76484_check Out of Lives Rewarded Video UI");
        }

        /// <summary>
        /// At level 10, checks that hearts go from 0 to 1 after one claim, then plays and quits. It
        /// then reaches the Watch offer again through Ask Friends with a replaced FB login.
        /// </summary>
        [Timeout(2000000)]
        [EditorResolution(750, 1334)]
        [UnityTest]
        public IEnumerator RewardedVideo_OutOfLivesRV_C67987() { // RewardedVideo_OutOfLivesRV_C67987
            yield return ResetState();
            Interact.ResetFPS();
            yield return Interact.UpdateProgress(10, Random);
            Interact.SetHearts(0);
            Interact.ForceEnableCherryTreeAds(true);

            yield return MapLevelClick(10);

            yield return Interact.ObsoleteWaitClickAndDelay(btn_play);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/GetLives/CCBFile/Btn_X");
            yield return CheckDialogRVWatchLives();
            yield return Interact.ObsoleteWaitClickAndDelay(btn_RVWatch);

            yield return Interact.ObsoleteWaitClickAndDelay(btn_RVClaim);
            // CheckHearts(1) is not yielded and runs right after the claim tap: SetHearts(0) plus
            // one claimed video gives 1.
            Check.CheckHearts(1);
            yield return StartLevel();

            // After quitting, level 10 is opened and Play tapped again; the next tap is on
            // GetLives' Ask Friends button, so GetLives is expected to show again.
            yield return GameplayPauseQuiteClose();
            yield return MapLevelClick(10);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_play);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/GetLives/btn ask friends/Btn_AskFriends");

            // ReplaceWithFakeFB must be yielded before Login is tapped, so that login resolves
            // with Success and the friend picker is there for Send.
            yield return Interact.ReplaceWithFakeFB(TestFB.LoginResult.Success);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/FBConnectDialog/CCBFile/Btn_Login");
            yield return Interact.ObsoleteWaitClickAndDelay("UI/FriendPickerDialog/CCBFile/Btn_Send");
            // Closing GetLives here goes straight to Watch and Claim, without the CheckDialog step
            // used in the first pass.
            yield return Interact.ObsoleteWaitClickAndDelay("UI/GetLives/CCBFile/Btn_X");
            yield return Interact.ObsoleteWaitClickAndDelay(btn_RVWatch);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_RVClaim);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_startLevelClose);
            yield return Wait.Seconds(1);
            Interact.SaveFPS("RewardedVideo_OutOfLivesRV_C67987_check Out of Lives Rewarded Video flow from Map");
        }

        /// <summary>
        /// Reaches the out-of-lives offer four times from level 10, starting each round at one
        /// heart. The rounds are quit and retry, fail and replay, quit and retry with Ask Friends,
        /// and fail and replay with Ask Friends after a logout.
        /// </summary>
        [Timeout(2000000)]
        [EditorResolution(750, 1334)]
        [UnityTest]
        public IEnumerator RewardedVideo_OutOfLivesRV_C76479() {
            yield return ResetState();
            Interact.ResetFPS();
            yield return Interact.UpdateProgress(10, Random);
            Interact.ForceEnableCherryTreeAds(true);
            // SetHearts(1) is called again before each later round, so every round starts from the
            // same single heart.
            Interact.SetHearts(1);

            yield return MapLevelClick(10);
            yield return StartLevel();

            yield return GameplayPauseQuiteRetry();
            // Play after a retry or a replay is tapped with WaitDelayAndClick; the other taps use
            // ObsoleteWaitClickAndDelay.
            yield return Interact.WaitDelayAndClick(btn_play);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/GetLives/CCBFile/Btn_X");
            yield return CheckDialogRVWatchLives();
            yield return Interact.ObsoleteWaitClickAndDelay(btn_RVWatch);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_RVClaim);
            yield return StartLevel();

            yield return GameplayPauseQuiteClose();
            Interact.SetHearts(1);
            yield return MapLevelClick(10);
            yield return StartLevel();

            // Fails the level, gives up at Out of Moves, then taps Replay on the failed screen;
            // Play from there is followed by the same GetLives close as in the retry round.
            yield return Interact.FailLevelAfterSeconds();
            yield return Interact.ObsoleteWaitClickAndDelay(btn_outOfMovesGiveUp);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_endFailedReplay);
            yield return Interact.WaitDelayAndClick(btn_play);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/GetLives/CCBFile/Btn_X");
            yield return CheckDialogRVWatchLives();
            yield return Interact.ObsoleteWaitClickAndDelay(btn_RVWatch);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_RVClaim);
            yield return StartLevel();

            yield return GameplayPauseQuiteClose();
            Interact.SetHearts(1);
            yield return MapLevelClick(10);
            yield return StartLevel();

            yield return GameplayPauseQuiteRetry();
            yield return Interact.WaitDelayAndClick(btn_play);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/GetLives/btn ask friends/Btn_AskFriends");
            yield return Interact.ReplaceWithFakeFB(TestFB.LoginResult.Success);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/FBConnectDialog/CCBFile/Btn_Login");
            yield return Interact.ObsoleteWaitClickAndDelay("UI/FriendPickerDialog/CCBFile/Btn_Send");
            yield return Interact.ObsoleteWaitClickAndDelay("UI/GetLives/CCBFile/Btn_X");
            yield return CheckDialogRVWatchLives();
            yield return Interact.ObsoleteWaitClickAndDelay(btn_RVWatch);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_RVClaim);
            yield return StartLevel();
            yield return GameplayPauseQuiteClose();

            // Logs out and restores normal FB before the last round. That round therefore replaces
            // FB again and taps Login before Send.
            yield return Interact.RestoreNormalFBAndLogout();
            Interact.SetHearts(1);
            yield return MapLevelClick(10);
            yield return StartLevel();

            yield return Interact.FailLevelAfterSeconds();
            yield return Interact.ObsoleteWaitClickAndDelay(btn_outOfMovesGiveUp);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_endFailedReplay);
            yield return Interact.WaitDelayAndClick(btn_play);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/GetLives/btn ask friends/Btn_AskFriends");

            yield return Interact.ReplaceWithFakeFB(TestFB.LoginResult.Success);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/FBConnectDialog/CCBFile/Btn_Login");
            yield return Interact.ObsoleteWaitClickAndDelay("UI/FriendPickerDialog/CCBFile/Btn_Send");
            yield return Interact.ObsoleteWaitClickAndDelay("UI/GetLives/CCBFile/Btn_X");
            yield return CheckDialogRVWatchLives();
            yield return Interact.ObsoleteWaitClickAndDelay(btn_RVWatch);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_RVClaim);
            yield return StartLevel();
            yield return GameplayPauseQuiteClose();
            yield return Wait.Seconds(1);
            Interact.SaveFPS("RewardedVideo_OutOfLivesRV_C76479_check Out of Lives Rewarded Video flow from level");
        }

        /// <summary>
        /// Dismissal only: with zero hearts, it closes GetLives, taps No Thanks on the Watch offer,
        /// then closes the start-level dialog without any claim.
        /// </summary>
        [Timeout(2000000)]
        [EditorResolution(750, 1334)]
        [UnityTest]
        public IEnumerator RewardedVideo_OutOfLivesRV_C67988() {
            yield return ResetState();
            Interact.ResetFPS();
            yield return Interact.UpdateProgress(10, Random);
            Interact.ForceEnableCherryTreeAds(true);
            Interact.SetHearts(0);

            yield return MapLevelClick(10);
            yield return Interact.WaitDelayAndClick(btn_play);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/GetLives/CCBFile/Btn_X");
            yield return Interact.ObsoleteWaitClickAndDelay("UI/RewardedVideo_Watch/Btn_NoThanks/Btn_NoThanks");
            yield return Interact.ObsoleteWaitClickAndDelay(btn_startLevelClose);
            yield return Wait.Seconds(1);
            Interact.SaveFPS("RewardedVideo_OutOfLivesRV_C67988_check Out of Lives Rewarded Video dismiss");
        }
    }
}
