/*
 * Drives the game's UI through gold purchases as coroutine tests. Each test resets saved state,
 * seeds level progress, gold, hearts or boosters, then clicks scene objects found by hierarchy
 * path and asserts label text or enabled state. Coroutine steps are yielded so each one finishes
 * before the next runs, while Check calls assert at once on the current screen. The expected
 * balances agree across tests: pack 1 bought from zero shows 16 gold, a lives refill or five extra
 * moves costs 10, and a 3-moves booster costs 18.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SyleRex.UITestTools;
using UnityEngine.UI;


namespace GallaRia.AllFeatures
{
    /// <summary>
    /// Test fixture built on TestBase; the btn_ and ui_ path fields and the ResetState, StartLevel
    /// and CheckDialog helpers used unqualified here come from it.
    /// </summary>
    public class iAP : TestBase
    {
		/// <summary>
		/// Coroutine helper with no test attribute, so it runs only when another coroutine yields
		/// it; it plays level 2 on seed 13, closes the level 2 tutorial popup and then makes a
		/// fixed series of swipes given as cell coordinates.
		/// </summary>
		public IEnumerator GameplayLevel2StartFail()
		{
		    // The seed is set before the level opens so the board comes out the same each run,
		    // which the fixed swipe coordinates below depend on.
		    Check.SetRandomSeed(13);
			yield return MapLevelClick(2);
			yield return StartLevel();
			yield return Interact.SwipeCell(4, 7, Interact.SwipeCellClass.SwipeDirection.Down, true, 1F);
			// Waits for the level 2 tutorial's OK button and clicks it, so the swipes after it
			// land on the board rather than on the popup.
			yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/2_2(Clone)/CCBFile/2_2_content/btn/Btn_Ok_Ftf");
			yield return Interact.SwipeCell(3, 5, Interact.SwipeCellClass.SwipeDirection.Top, true, 1F);

			yield return Interact.SwipeCell(1, 3, Interact.SwipeCellClass.SwipeDirection.Right, true, 1F);
			yield return Interact.SwipeCell(1, 7, Interact.SwipeCellClass.SwipeDirection.Right, true, 1F);
			yield return Interact.SwipeCell(6, 5, Interact.SwipeCellClass.SwipeDirection.Left, true, 1F);
			yield return Interact.SwipeCell(2, 5, Interact.SwipeCellClass.SwipeDirection.Down, true, 1F);
			yield return Interact.SwipeCell(2, 5, Interact.SwipeCellClass.SwipeDirection.Right, true, 1F);
			yield return Interact.SwipeCell(4, 5, Interact.SwipeCellClass.SwipeDirection.Right, true, 1F);
			yield return Interact.SwipeCell(4, 7, Interact.SwipeCellClass.SwipeDirection.Right, true, 1F);
			yield return Interact.SwipeCell(3, 6, Interact.SwipeCellClass.SwipeDirection.Right, true, 1F);
			yield return Interact.SwipeCell(4, 4, Interact.SwipeCellClass.SwipeDirection.Top, true, 1F);
			yield return Interact.SwipeCell(2, 6, Interact.SwipeCellClass.SwipeDirection.Top, true, 1F);
			yield return Interact.SwipeCell(3, 5, Interact.SwipeCellClass.SwipeDirection.Right, true, 1F);
			yield return Interact.SwipeCell(2, 5, Interact.SwipeCellClass.SwipeDirection.Top, true, 1F);
		}
		
        /// <summary>
        /// NUnit timeouts are in milliseconds, so 2,000,000 allows about 33 minutes per test.
        /// </summary>
        [Timeout(2000000)]
        [UnityTest]
        [EditorResolution(750, 1334)]
        public IEnumerator iAP_PurchasingAdditionalGold_C25656()
        {
            // This is the only test that skips the first tutorial before resetting state.
            yield return Interact.SkipFirstTutorial();
            yield return ResetState();
            Interact.ResetFPS();


            // Opens the shop from the bottom bar, and CheckDialogStore then waits for the store
            // dialog before any button is checked.
            yield return Interact.ObsoleteWaitClickAndDelay("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnShop", 2);
            yield return CheckDialogStore();


			// The four store pack buttons are only checked for being enabled, with gold set to 0
			// again between checks; nothing is bought here.
			Check.CheckEnabled(btn_shopBuyBtn1, true);
			Interact.SetGold(0);
			Check.CheckEnabled(btn_shopBuyBtn2, true);
			Interact.SetGold(0);
			Check.CheckEnabled(btn_shopBuyBtn3, true);
			Interact.SetGold(0);
			Check.CheckEnabled(btn_shopBuyBtn4, true);
			
			

            yield return Interact.ObsoleteWaitClickAndDelayIfPossible("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnMap");

            yield return Wait.Seconds(1);
            // Stores the frame rate measured since ResetFPS under this descriptive key.
            Interact.SaveFPS("iAP_PurchasingAdditionalGold_C25656_check the user receives the correct amount of gold, all purchases function correctly, awarding their corresponding amounts");
        }

        [Timeout(2000000)]
        [UnityTest]
        [EditorResolution(750, 1334)]
        public IEnumerator iAP_PurchasingAdditionalGold_C25657()
        {

            yield return ResetState();
            yield return Interact.UpdateProgress(10, Interact.UpdateProgressClass.ScoreCreationType.Random);
            Interact.SetGold(0);
            // With a single heart, quitting the paused level and pressing Play leaves no lives, so
            // the GetLives dialog is expected at 84.
            Interact.SetHearts(1);
            Interact.ResetFPS();


            yield return GameplayLevel2TutorialCompletePause();
            yield return Interact.ObsoleteWaitClickAndDelay("UI/Paused/btn quit/Btn_Quit");
            yield return Interact.ObsoleteWaitClickAndDelay(btn_endFailedReplay);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_play);
            yield return CheckDialogGetLives();



			Check.CheckEnabled(btn_getLivesRefil, true);
			Check.CheckEnabled(btn_shopPopBuyBtn1, true);
			Check.CheckEnabled(btn_getLivesRefil, true);

            // Closes GetLives without buying, and SetHearts(5) then refills lives directly so the
            // level can start again.
            yield return Interact.ObsoleteWaitClickAndDelay("UI/GetLives/CCBFile/Btn_X", 2);
            Interact.SetHearts(5);
            yield return StartLevel();
            yield return GameplayPauseQuiteClose(true, true);
            yield return Wait.ObjectEnabled("UI-BottomTopBar/MainMenuTopBar/TopBarContainer/TopBack_Notch");



			// Expected 4 is the five hearts set at 93 minus the one life lost by quitting the
			// level at 95.
			Check.TextMeshProEquals(ui_livesAmountLabel, "4");
            yield return Wait.Seconds(1);
            Interact.SaveFPS("iAP_PurchasingAdditionalGold_C25657_check the user is deducted the correct amount of gold and returns to the maximum amount of five lives (note that one life will be expended when selecting to retry the level)");
        }

        [Timeout(2000000)]
        [EditorResolution(750, 1334)]
        public IEnumerator iAP_PurchasingAdditionalGold_C25658()
        {
            yield return ResetState();
            yield return Interact.UpdateProgress(2, Interact.UpdateProgressClass.ScoreCreationType.Random);
            Interact.SetGold(0);
            Interact.ResetFPS();


            // Same seed and opening swipes as GameplayLevel2StartFail, so the board and the
            // tutorial popup match that helper.
            Check.SetRandomSeed(13);
            yield return MapLevelClick(2);
            yield return StartLevel();
            yield return Interact.SwipeCell(4, 7, Interact.SwipeCellClass.SwipeDirection.Down, true, 1F);
            yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/2_2(Clone)/CCBFile/2_2_content/btn/Btn_Ok_Ftf");
            yield return Interact.SwipeCell(3, 5, Interact.SwipeCellClass.SwipeDirection.Top, true, 1F);
            // Forces the level to fail after 3 seconds, which brings up the out-of-moves dialog
            // checked next.
            yield return Interact.FailLevelAfterSeconds(3);


            yield return CheckDialogOutOfMoves();
            // With 0 gold, Play On cannot be paid for and opens the in-game store instead.
            yield return Interact.ObsoleteWaitClickAndDelay("UI/OutOfMovesEscalating/ICONS_GROUP/Btn_PlayOn");
            yield return CheckDialogIngameStore();
            // Buys pack 1, after which the second Play On at 129 can be afforded.
            yield return Interact.ObsoleteWaitClickAndDelay(btn_shopPopBuyBtn1);
            yield return CheckDialogSuccess();
            yield return Interact.ObsoleteWaitClickAndDelay("UI/OutOfMovesEscalating/ICONS_GROUP/Btn_PlayOn");


            yield return Wait.ObjectEnabled("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/moves/MovesCount");
			Check.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/moves/MovesCount/moves header", "MOVES:");
			// Play On grants five moves, so the counter reads 5.
			Check.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/moves/MovesCount/moves number", "5");
			

            yield return GameplayPauseQuiteClose(true, true);
            yield return Wait.ObjectEnabled("UI-BottomTopBar/MainMenuTopBar/TopBarContainer/TopBack_Notch");



			// 6 is the 16 gold from pack 1 minus the 10 spent on Play On.
			Check.TextMeshProEquals(ui_goldCounter, "6");
            yield return Wait.Seconds(1);
            Interact.SaveFPS("iAP_PurchasingAdditionalGold_C25658_check the user is deducted the correct amount of gold and receives five additional turns");
        }

        [Timeout(2000000)]
        [EditorResolution(750, 1334)]
        public IEnumerator iAP_PurchasingAdditionalGold_C25659()
        {
            yield return ResetState();
            yield return Interact.UpdateProgress(11, Interact.UpdateProgressClass.ScoreCreationType.Random);
            Interact.SetGold(0);
            // No 3-moves boosters and the booster tutorial flag set, so the pre-game slot shows
            // "+" instead of a count and opens the buy dialog when clicked.
            yield return Interact.SetBoostersAmount(Boost.Type.PGB3Moves, 0);
            yield return Interact.SetBoosterTutorial(Boost.Type.PGB3Moves, true);
            Interact.ResetFPS();



            yield return MapLevelClick(11);
            yield return Wait.ObjectInstantiated("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot1/Btn_PreGameBoost_3Moves(Clone)/boost_icon");
            Check.TextMeshProEquals("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot1/Btn_PreGameBoost_3Moves(Clone)/CCLabelBMFontv2", "+");
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot1/Btn_PreGameBoost_3Moves(Clone)");
            yield return CheckDialogBoost3Moves();
            // With 0 gold the buy button cannot pay and opens the in-game store, where pack 2 is
            // bought.
            yield return Interact.ObsoleteWaitClickAndDelay("UI/Buy_boost_3moves/btn refill/Btn_10_Gold");
            yield return CheckDialogIngameStore();
            yield return Interact.ObsoleteWaitClickAndDelay(btn_shopPopBuyBtn2);
            yield return CheckDialogSuccess();
            yield return Wait.ObjectEnabled("UI/Buy_boost_3moves/backbox_dialog_green");

            // Pack 2 bought from zero gives 85 gold.
            Check.TextMeshProEquals("UI/Buy_boost_3moves/CCLabelBMFontv2_2", "85");
            // The screenshot's name refers to the 85 gold balance just checked.
            yield return Interact.MakeScreenShot("TSPAGC25419_Check Gold equals 85");
            // The second press of the same button now pays, and the slot label changes from "+" to
            // the 3 boosters received.
            yield return Interact.ObsoleteWaitClickAndDelay("UI/Buy_boost_3moves/btn refill/Btn_10_Gold");
            yield return Wait.ObjectInstantiated("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot1/Btn_PreGameBoost_3Moves(Clone)/boost_icon", 2);
			Check.TextMeshProEquals("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot1/Btn_PreGameBoost_3Moves(Clone)/CCLabelBMFontv2", "3");
			yield return Interact.ObsoleteWaitClickAndDelay(btn_startLevelClose);
			
			
			
            // 67 is 85 minus the 18 the booster costs, the same price that empties the 18 gold in
            // C25654.
            Check.TextMeshProEquals(ui_goldCounter, "67");
            yield return Wait.Seconds(1);
            Interact.SaveFPS("iAP_PurchasingAdditionalGold_C25659_check the user is deducted the correct amount of gold and receives the correct amount of boosts when purchasing");
        }

        [Timeout(2000000)]
        [EditorResolution(750, 1334)]
        public IEnumerator iAP_PurchasingAdditionalGold_C25660()
        {
            yield return ResetState();
            yield return Interact.UpdateProgress(2, Interact.UpdateProgressClass.ScoreCreationType.Random);
            // With no hearts, the shop button opens the GetLives dialog instead of the store, as
            // the wait at 197 expects.
            Interact.SetHearts(0);
            Interact.SetGold(0);
            Interact.ResetFPS();


            yield return Interact.ObsoleteWaitClickAndDelay(btn_shop);
            yield return Wait.ObjectEnabled("UI/GetLives/backbox_dialog_green");
            Check.TextMeshProEquals("UI/GetLives/CCLabelBMFontv2_1", "GET LIVES!");
            Check.CheckEnabled("UI/GetLives/icon_gold", true);
            Check.TextMeshProEquals("UI/GetLives/CCLabelBMFontv2_2", "0");
            Check.CheckEnabled("UI/GetLives/icon_lives", true);
			
			
			
            // Refill with 0 gold opens the pack store, and pack 1 is bought from there.
            yield return Interact.ObsoleteWaitClickAndDelay(btn_getLivesRefil);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_shopPopBuyBtn1);
            yield return CheckDialogSuccess();
            yield return Wait.ObjectEnabled("UI/GetLives/backbox_dialog_green");
            // Pack 1 bought from zero leaves 16 gold.
            Check.TextMeshProEquals("UI/GetLives/CCLabelBMFontv2_2", "16");
            yield return Interact.ObsoleteWaitClickAndDelay(btn_getLivesRefil);
            // The refill costs 10, so the balance falls from 16 to 6.
            Check.TextMeshProEquals("UI/GetLives/CCLabelBMFontv2_2", "6");
            Check.TextMeshProEquals(ui_livesAmountLabel, "5");
            // A full stock of five lives shows "Full" in the lives counter instead of a countdown.
            Check.TextMeshProEquals(ui_livesCounter, "Full");
            yield return Wait.Seconds(1);
            Interact.SaveFPS("iAP_PurchasingAdditionalGold_C25660_check the user is deducted the correct amount of gold and receives a full stock of lives (maximum of five)");
        }

        [Timeout(2000000)]
        [UnityTest]
        [EditorResolution(750, 1334)]
        public IEnumerator iAP_UsingPreexistingGold_C25652()
        {

            yield return ResetState();
            // Clears the screenshot failure flag before any steps run; FailIfScreenShotsNotEquals
            // reads it at the end of the test.
            Interact.ResetScreenshotFailFlag();
            yield return Interact.UpdateProgress(2, Interact.UpdateProgressClass.ScoreCreationType.Random);
            Interact.SetHearts(1);
            // Ten gold is exactly the refill price, so the purchase is paid from the balance
            // without opening the store and leaves 0.
            Interact.SetGold(10);
            Interact.ResetFPS();


            yield return GameplayLevel2TutorialCompletePause();
            yield return CheckDialogPause();
            yield return Interact.ObsoleteWaitClickAndDelay("UI/Paused/btn quit/Btn_Quit");
            yield return Interact.ObsoleteWaitClickAndDelay(btn_endFailedReplay);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_play);
            yield return CheckDialogGetLives();
            // The dialog shows the 10 gold set at 229, confirming nothing was spent before the
            // refill.
            Check.TextMeshProEquals("UI/GetLives/CCLabelBMFontv2_2", "10");
            yield return Interact.ObsoleteWaitClickAndDelay(btn_getLivesRefil);
            Check.TextMeshProEquals("UI/GetLives/CCLabelBMFontv2", "Full");
            yield return Interact.ObsoleteWaitClickAndDelay(btn_startLevelClose);
            yield return Wait.ObjectEnabled("UI-BottomTopBar/MainMenuTopBar/TopBarContainer/TopBack_Notch", 10);

            Check.TextMeshProEquals(ui_livesAmountLabel, "5");
            Check.TextMeshProEquals(ui_livesCounter, "Full");
            Check.TextMeshProEquals(ui_goldCounter, "0");
            yield return Wait.Seconds(1);
            Interact.SaveFPS("iAP_UsingPreexistingGold_C25652_check the user is deducted the correct amount of gold and returns to the maximum amount of five lives (note that one life will be expended when selecting to retry the level)");
            // Runs after SaveFPS, so frame data is saved even when a screenshot mismatch fails the
            // test.
            Interact.FailIfScreenShotsNotEquals();
        }

        [Timeout(2000000)]
        [UnityTest]
        [EditorResolution(750, 1334)]
        public IEnumerator iAP_UsingPreexistingGold_C25653()
        {
            yield return ResetState();
            Interact.ReplaceGameAssistant();
            yield return Interact.UpdateProgress(2, Interact.UpdateProgressClass.ScoreCreationType.Random);
            Interact.SetGold(10);
            Interact.ResetFPS();




            yield return MapLevelClick(2);
            yield return StartLevel();
            // Zero delay after each swipe, unlike the 1F used in the other tests.
            yield return Interact.SwipeCell(4, 7, Interact.SwipeCellClass.SwipeDirection.Down, true, 0);
            yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/2_2(Clone)/CCBFile/2_2_content/btn/Btn_Ok_Ftf", 2);
            // Leaves one move, so the swipe at 272 uses the last move and brings up the
            // out-of-moves dialog.
            Interact.SetMovesCount(1);
            yield return Interact.SwipeCell(3, 5, Interact.SwipeCellClass.SwipeDirection.Top, true, 0);




            yield return CheckDialogOutOfMoves();
            // With 10 gold, Play On is paid at once and play resumes with no store dialog, unlike
            // C25658.
            yield return Interact.ObsoleteWaitClickAndDelay("UI/OutOfMovesEscalating/ICONS_GROUP/Btn_PlayOn");
            yield return Wait.ObjectEnabled("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/moves/MovesCount", 5);

			Check.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/moves/MovesCount/moves header", "MOVES:");
			Check.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/moves/MovesCount/moves number", "5");
			

            yield return GameplayPauseQuiteClose(true, true);
            yield return Wait.ObjectEnabled("UI-BottomTopBar/MainMenuTopBar/TopBarContainer/TopBack_Notch", 10);
            // Play On cost the whole 10 gold set at 261.
            Check.TextMeshProEquals(ui_goldCounter, "0");
            yield return Wait.Seconds(1);
            Interact.SaveFPS("iAP_UsingPreexistingGold_C25653_check purchase additional moves, the correct amount of gold is deducted and the user receives five additional turns");
        }

        [Timeout(2000000)]
        [UnityTest]
        [EditorResolution(750, 1334)]
        public IEnumerator iAP_UsingPreexistingGold_C25654()
        {
            yield return ResetState();
            yield return Interact.UpdateProgress(11, Interact.UpdateProgressClass.ScoreCreationType.Random);
            // Eighteen gold is exactly the 3-moves booster price, so the buy at 321 is paid
            // directly and leaves 0.
            Interact.SetGold(18);
            yield return Interact.SetBoostersAmount(Boost.Type.PGB3Moves, 0);
            yield return Interact.SetBoosterTutorial(Boost.Type.PGB3Moves, true);



            yield return MapLevelClick(11);
            yield return Wait.ObjectEnabled("UI/StartLevel/backbox_dialog_green");
            yield return Wait.ObjectInstantiated("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot1/Btn_PreGameBoost_3Moves(Clone)/boost_icon", 2);
            Check.TextMeshProEquals("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot1/Btn_PreGameBoost_3Moves(Clone)/CCLabelBMFontv2", "+");
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot1/Btn_PreGameBoost_3Moves(Clone)");
			
			
			
            yield return Wait.ObjectInstantiated("UI/Buy_boost_3moves/backbox_dialog_green");
            // Waits until the dialog's gold label reads 18, instead of asserting once, so a label
            // that has not yet refreshed does not fail the step.
            yield return Wait.TextMeshProEquals("UI/Buy_boost_3moves/CCLabelBMFontv2_2", "18");
			Check.CheckEnabled("UI/Buy_boost_3moves/boost_+3moves", true);
			
			
			
			Check.TextMeshProEquals("UI/Buy_boost_3moves/CCLabelBMFontv2_1", "x3");
			Check.TextMeshProEquals("UI/Buy_boost_3moves/CCLabelBMFontv2", "Gives you 3 extra moves at the start of a level.");
			// Buying returns to the StartLevel dialog, whose booster slot then shows 3.
			yield return Interact.ObsoleteWaitClickAndDelay("UI/Buy_boost_3moves/btn refill/Btn_10_Gold");
			yield return Wait.ObjectEnabled("UI/StartLevel/backbox_dialog_green");
			yield return Wait.ObjectInstantiated("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot1/Btn_PreGameBoost_3Moves(Clone)/boost_icon", 2);
			Check.TextMeshProEquals("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot1/Btn_PreGameBoost_3Moves(Clone)/CCLabelBMFontv2", "3");
			yield return Interact.ObsoleteWaitClickAndDelay(btn_startLevelClose);
			
			
			
            Check.TextMeshProEquals(ui_goldCounter, "0");
            yield return Wait.Seconds(1);
            Interact.SaveFPS("iAP_UsingPreexistingGold_C25654_check purchase additional boosts, the user is deducted the correct amount of gold and receives the correct amount of boosts when purchasing");
        }

        [Timeout(2000000)]
        [EditorResolution(750, 1334)]
        public IEnumerator iAP_UsingPreexistingGold_C25655()
        {
            yield return ResetState();
            // No UpdateProgress call here; the test uses the progress left by ResetState with zero
            // hearts and 10 gold.
            Interact.SetHearts(0);
            Interact.SetGold(10);
            Interact.ResetFPS();


            // Clicks the add button on the map's life and gold toolbar, then the shop button,
            // which with no hearts leads to the GetLives dialog.
            yield return Interact.ObsoleteWaitClickAndDelay("UIMap/MapUI_LifeAndGold/CCBFile/MapToolbars/CCBFile/Btn_Add");
            yield return Interact.ObsoleteWaitClickAndDelay("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnShop");
            yield return CheckDialogGetLives();
            Check.TextMeshProEquals("UI/GetLives/CCLabelBMFontv2_2", "10");
            // The 10 gold covers the refill exactly, giving full lives and a zero balance as
            // checked below.
            yield return Interact.ObsoleteWaitClickAndDelay(btn_getLivesRefil);
            Check.TextMeshProEquals("UI/GetLives/CCLabelBMFontv2", "Full");
            yield return Wait.ObjectEnabled("UI-BottomTopBar/MainMenuTopBar/TopBarContainer/TopBack_Notch", 10);
            Check.TextMeshProEquals(ui_livesAmountLabel, "5");
            Check.TextMeshProEquals(ui_livesCounter, "Full");
            Check.TextMeshProEquals(ui_goldCounter, "0");
            yield return Wait.Seconds(1);
            Interact.SaveFPS("iAP_UsingPreexistingGold_C25655_check purchase lives while having enough gold, the correct amount of gold is deducted, and the user receives a full stock of lives (maximum of five)");
        }
    }
}
