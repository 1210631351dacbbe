/*
 * Runs scripted smoke scenarios against the live game UI. Each scenario resets the game and seeds
 * lives, gold, level progress or a fake Facebook layer through Interact. It then taps scene
 * objects by their hierarchy path and asserts on labels and object states through Check and Wait.
 * Every step is chained with yield return, so each UI action finishes before the next one starts.
 * Shared flows come from inherited helpers such as ResetState, MapLevelClick, StartLevel, the
 * Gameplay and CheckDialog routines, and LoginToFB. Most scenarios start a frame-rate record with
 * ResetFPS and store it under a descriptive label with SaveFPS.
 */
using UnityEngine;
using System.Collections;
using SyleRex.UITestTools;

namespace GallaRia.ProductionRCSweep
{
	/// <summary>
	/// As a TestBase subclass, every scenario can use the inherited helpers and path fields
	/// (btn_play, ui_livesAmountLabel, ui_goldCounter and the rest) without qualification. Every
	/// method marked SmokeTest also carries UnityTest. Four scenarios keep only Timeout and
	/// EditorResolution and lack UnityTest.
	/// </summary>
	public class Launch : TestBase
	{
		/// <summary>
		/// Does nothing on construction. Each scenario builds the state it needs inside its own
		/// body, starting from ResetState.
		/// </summary>
		public Launch()
		{
		}
		/// <summary>
		/// Plays a fixed run of swipes on level 2 and asserts nothing. It carries no test
		/// attributes, so it only does work when another coroutine yields to it.
		/// </summary>
		public IEnumerator GameplayLevel2StartFail()
		{
			// The seed is set before the level loads. The hard-coded cells below assume the board
			// that this seed produces. Two purchase scenarios further down reuse seed 13 with the
			// same opening swipes.
			Check.SetRandomSeed(13);
			// Opens level 2 from the map and then starts it, the same two-step entry most
			// scenarios use.
			yield return MapLevelClick(2);
			yield return StartLevel();
			// One downward swipe at (4,7) comes before the level-2 tutorial's OK button is
			// pressed. The purchase scenarios that share this seed keep the same order.
			yield return Interact.SwipeCell(4,7,Interact.SwipeCellClass.SwipeDirection.Down,true, 0f);
			// The path names the runtime clone 2_2(Clone). Renaming the tutorial object breaks
			// this lookup and the identical lookups in the seeded purchase scenarios.
			yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/2_2(Clone)/CCBFile/2_2_content/btn/Btn_Ok_Ftf", 2f, 20f);

			// Thirteen more swipes follow in three blank-line groups of 4, 4 and 5. Every one
			// passes true and 0f as its last two arguments, like the opening swipe.
			yield return Interact.SwipeCell(3,5,Interact.SwipeCellClass.SwipeDirection.Top,true, 0f);
			yield return Interact.SwipeCell(1,3,Interact.SwipeCellClass.SwipeDirection.Right,true, 0f);
			yield return Interact.SwipeCell(1,7,Interact.SwipeCellClass.SwipeDirection.Right,true, 0f);
			yield return Interact.SwipeCell(6,5,Interact.SwipeCellClass.SwipeDirection.Left,true, 0f);

			// Cell (2,5) is swiped twice in a row, first Down and then Right. The second swipe
			// therefore acts on the board the first move left behind, so reordering these two
			// lines changes the run.
			yield return Interact.SwipeCell(2,5,Interact.SwipeCellClass.SwipeDirection.Down,true, 0f);
			yield return Interact.SwipeCell(2,5,Interact.SwipeCellClass.SwipeDirection.Right,true, 0f);
			yield return Interact.SwipeCell(4,5,Interact.SwipeCellClass.SwipeDirection.Right,true, 0f);
			yield return Interact.SwipeCell(4,7,Interact.SwipeCellClass.SwipeDirection.Right,true, 0f);

			yield return Interact.SwipeCell(3,6,Interact.SwipeCellClass.SwipeDirection.Right,true, 0f);
			yield return Interact.SwipeCell(4,4,Interact.SwipeCellClass.SwipeDirection.Top,true, 0f);
			yield return Interact.SwipeCell(2,6,Interact.SwipeCellClass.SwipeDirection.Top,true, 0f);
			yield return Interact.SwipeCell(3,5,Interact.SwipeCellClass.SwipeDirection.Right,true, 0f);
			// No check or wait follows the last swipe. The coroutine ends with the level still
			// running for whatever yielded to it.
			yield return Interact.SwipeCell(2,5,Interact.SwipeCellClass.SwipeDirection.Top,true, 0f);
		}
		// ====== RC Test Cases ======

		/// <summary>
		/// C42327: P1 - Smoke - Play & Pause - FTUE (level 1 tutorial)
		/// </summary>
		[Timeout (2000000)][EditorResolution(750, 1334)][UnityTest][SmokeTest]public IEnumerator Launch_FTUE_C42327()
		{
			// Plays the level-1 tutorial, takes and compares a screenshot while the tutorial
			// pointer is visible, then pauses and quits. ResetState comes first here, as in every
			// scenario except the store one, which skips the tutorial before resetting.
			yield return ResetState();
			// The flag reset here pairs with FailIfScreenShotsNotEquals at the end. The comparison
			// in between runs mid-scenario, and the final call is where a recorded mismatch
			// surfaces.
			Interact.ResetScreenshotFailFlag();
			Interact.ResetFPS();

			yield return MapLevelClick(1);
			yield return StartLevel ();
			// Waiting for the pointer finger inside the 1_1(Clone) tutorial makes sure the overlay
			// is on screen before the capture is taken.
			yield return Wait.ObjectEnabled("UITutorial/1_1(Clone)/CCBFile/1_1_content/pointer finger/SwipeAnim/pointer_finger", 20f, false);
			// The capture is saved under a name, and the comparison uses the reference formed by
			// prefixing ref_ to that same name. If either string is renamed, the other must change
			// with it.
			yield return Interact.MakeScreenShot("FTUE_level1 tutorial");
			yield return Interact.MakeScreenshotAndCompare("FTUE_level1 tutorial", "ref_FTUE_level1 tutorial", 0.8f, true);
			// Finishing the tutorial before pausing matters: the pause-and-quit helper runs
			// against a level whose tutorial is already dismissed.
			yield return GameplayLevel1TutorialCheckComplete ();
			yield return GameplayPauseQuiteClose ();
			yield return Wait.Seconds(1f);

			// The label is free text that identifies this run's frame-rate record. Every scenario
			// writes its own label.
			Interact.SaveFPS("Launch_FTUE_C42327_finish tutorial and successfully finish game");
			// Runs last so that any screenshot mismatch recorded earlier fails the scenario only
			// after the frame-rate record is saved.
			Interact.FailIfScreenShotsNotEquals();
		}

		/// <summary>
		/// C26195: P1 - Smoke - FTUE (level 1 tutorial) (fully passed tutorial)
		/// </summary>
		[Timeout (2000000)][EditorResolution(750, 1334)][UnityTest][SmokeTest]public IEnumerator Launch_FTUE_C26195()
		{
			// Finishes the level-1 tutorial, quits without completing the level, and expects the
			// lives label to read 4. Starting a level spends one of the 5 lives that other
			// scenarios treat as full, so 5 − 1 = 4, and quitting gives nothing back.
			yield return ResetState();
			Interact.ResetFPS();

			yield return MapLevelClick(1);
			yield return StartLevel ();
			yield return GameplayLevel1TutorialCheckComplete();
			yield return GameplayPauseQuiteClose ();
			// Wait is used here rather than Check, so the top-bar label gets up to the given time
			// to reach "4" after the quit returns to the map.
			yield return Wait.TextMeshProEquals(ui_livesAmountLabel, "4" , 10); 				
			yield return Wait.Seconds(1f);

			Interact.SaveFPS("Launch_FTUE_C26195_finish tutorial and pause and quit game");
		}

		/// <summary>
		/// C26196: P1 - Smoke - FTUE (level 1 tutorial) (skip tutorial) (C204157 leaner tutorial) Tutorial Smoke Test (Normal Path + No Localization Strings + Quit & Retry Path + Target Levels) 
		/// </summary>
		[Timeout (2000000)][EditorResolution(750, 1334)][UnityTest][SmokeTest]public IEnumerator Launch_FTUE_C26196()
		{
			// Plays the tutorial once, takes the quit-then-retry path, and starts level 1 again.
			// It then confirms that the scripted speech bubble does not appear on the second run.
			yield return ResetState();
			Interact.ResetFPS();

			yield return MapLevelClick(1);
			yield return StartLevel ();
			yield return GameplayLevel1TutorialCheckComplete();
			// After the retry path, StartLevel begins the second run. The DoesNotExist check below
			// inspects that second run's tutorial layer.
			yield return GameplayPauseQuiteRetry ();
			yield return StartLevel ();

			// Scripted tutorial banner should not appear on the second playthrough
			Check.DoesNotExist("UITutorial/1_1(Clone)/CCBFile/1_1_content/speech bubble/SpeechBubble/avatar_king");
			
			// The second run is closed through the usual pause-and-quit helper before the closing
			// wait and frame-rate save.
			yield return GameplayPauseQuiteClose ();
			yield return Wait.Seconds(1f);

			Interact.SaveFPS("Launch_FTUE_C26196_finish tutorial and quite game and retry");
		}

		/// <summary>
		/// C25455: P1-Smoke-Player deducted life on game start
		/// </summary>
		[Timeout (2000000)][EditorResolution(750, 1334)][UnityTest][SmokeTest]public IEnumerator Launch_Lives_C25455()
		{
			// Checks the life spent at level start through the heart display instead of the label.
			// CheckHearts(4) expects the same 5 − 1 = 4 that another scenario asserts on
			// ui_livesAmountLabel.
			yield return ResetState();
			Interact.ResetFPS();

			yield return MapLevelClick(1);
			yield return StartLevel ();
			yield return GameplayLevel1TutorialCheckComplete();
			// The heart check runs while the level is still playing, before pause and quit. The
			// deduction must therefore already apply at level start, not on leaving the level.
			Check.CheckHearts(4);
			yield return GameplayPauseQuiteClose ();
			yield return Wait.Seconds(1f);

			Interact.SaveFPS("Launch_Lives_C25455_check player deducted 1 life on game start");
		}

		/// <summary>
		/// C25456: P1-Smoke-Player awarded 1 life if a level is passed
		/// </summary>
		[Timeout (2000000)][EditorResolution(750, 1334)][UnityTest][SmokeTest]public IEnumerator Launch_Lives_C25456()
		{
			// Completes level 1 and expects the lives label back at 5. One life is spent on start
			// (5 − 1 = 4) and one is returned on success (4 + 1 = 5).
			yield return ResetState();
			Interact.ResetFPS();

			yield return MapLevelClick(1);
			yield return StartLevel ();
			yield return GameplayLevel1TutorialCheckComplete();
			// The win comes from Interact rather than from swipes, which is why this scenario sets
			// no random seed.
			yield return Interact.CompleteLevelAfterSeconds (3);

			yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext, 2f, 20f); //we do not close page now. Mark to click 2 times...

			// The start-level dialog is closed before reading the label, so the value is read on
			// the map's top bar.
			yield return Interact.ObsoleteWaitClickAndDelay(btn_startLevelClose, 2f, 20f);

			// Check, not Wait, is used, so the label must already read "5" by the time the close
			// click's yield returns.
			Check.TextMeshProEquals(ui_livesAmountLabel, "5");
			yield return Wait.Seconds(1f);

			Interact.SaveFPS("Launch_Lives_C25456_check add 1 life on game end if the level is passed");
		}

		/// <summary>
		/// C25457: P1-Smoke-After some period of time the user receives lives
		/// </summary>
		[Timeout (2000000)][EditorResolution(750, 1334)][UnityTest][SmokeTest]public IEnumerator Launch_Lives_C25457()
		{
			// Sets lives to 4 without playing, waits three seconds, and asserts only negatives:
			// the label is not "5" and the counter is not "Full". With one life missing, the
			// counter must show something other than Full, and three seconds is treated as too
			// short for a refill to reach 4 + 1 = 5.
			yield return ResetState();
			Interact.ResetFPS();

			// SetHearts writes the count directly, so no level start spends a life and no success
			// returns one.
			Interact.SetHearts(4);
			yield return Wait.Seconds(3);

			Check.TextMeshProNotEquals(ui_livesAmountLabel, "5");
			Check.TextMeshProNotEquals(ui_livesCounter, "Full");

			yield return Wait.Seconds(1f);

			Interact.SaveFPS("Launch_Lives_C25457_check refill 1 life every X minutes when the user's lives balance is < max capacity");
		}

		/// <summary>
		/// C25458: P1-Smoke-Out of Lives pop up
		/// </summary>
		[Timeout (2000000)][EditorResolution(750, 1334)][UnityTest][SmokeTest]public IEnumerator Launch_Lives_C25458()
		{
			// With lives set to 0, pressing play on level 1 is expected to open the get-lives
			// dialog that CheckDialogGetLives verifies. The dialog is then closed with its X
			// button.
			yield return ResetState();
			Interact.ResetFPS();

			// Zero lives is the precondition that sends the play button to the get-lives dialog
			// instead of into the level.
			Interact.SetHearts(0);
			yield return MapLevelClick(1);				
			yield return Interact.ObsoleteWaitClickAndDelay(btn_play, 0, 20f);				
			yield return CheckDialogGetLives ();
			yield return Interact.ObsoleteWaitClickAndDelay(btn_getLivesBtnX, 0, 20f);				
			yield return Wait.Seconds(1f);

			Interact.SaveFPS("Launch_Lives_C25458_check show the Out of Lives dialog when the user has 0 lives and attempts to play a level");
		}

		/// <summary>
		/// C25459: P1-Smoke-Ask for Lives dialog
		/// </summary>
		[Timeout (2000000)][EditorResolution(750, 1334)][UnityTest][SmokeTest]public IEnumerator Launch_Lives_C25459()
		{
			// From the same zero-lives start, taps Ask Friends while not logged in to Facebook. It
			// checks the connect dialog's title, body, icon and login button, then backs out
			// through both dialogs.
			yield return ResetState();
			Interact.ResetFPS();

			Interact.SetHearts(0);
			yield return MapLevelClick(1);				
			yield return Interact.ObsoleteWaitClickAndDelay(btn_play, 0, 20f);
			// The green backbox is used as the readiness signal for a dialog here and in many
			// later waits.
			yield return Wait.ObjectEnabled("UI/GetLives/backbox_dialog_green", 20f);
			yield return Interact.ObsoleteWaitClickAndDelay("UI/GetLives/btn ask friends/Btn_AskFriends", 0, 20f);
			yield return Wait.ObjectEnabled("UI/FBConnectDialog/backbox_dialog_green", 20f);

			// The expected strings are literals, so changing the dialog copy means changing these
			// lines as well.
			Check.TextMeshProEquals("UI/FBConnectDialog/CCLabelBMFontv2", "LOGIN?");
			Check.TextMeshProEquals("UI/FBConnectDialog/CCLabelBMFontv2_1", "You can ask your Facebook friends to send you extra lives! Would you like to connect to Facebook Now?");
			Check.CheckEnabled("UI/FBConnectDialog/icon_fb_login", true);
			Check.CheckEnabled("UI/FBConnectDialog/CCBFile/Btn_Login", true);

			// The dialogs close in reverse order of opening: first the connect dialog, then the
			// get-lives dialog under it.
			yield return Interact.ObsoleteWaitClickAndDelay("UI/FBConnectDialog/CCBFile_1/Btn_X", 0, 20f);				
			yield return Interact.ObsoleteWaitClickAndDelay(btn_getLivesBtnX, 0, 20f);				
			yield return Wait.Seconds(1f);

			Interact.SaveFPS("Launch_Lives_C25459_check prompt the user to send out lives requests when the user clicks Ask for Lives on the Out of Lives dialog");
		}

		/// <summary>
		/// C25416: P1-Smoke-Test iAP purchasing additional gold 
		/// </summary>
		[Timeout (2000000)][EditorResolution(750, 1334)][UnityTest][SmokeTest]public IEnumerator Launch_Online_iAP_PurchasingAdditionalGold_C25416()
		{
			// SkipFirstTutorial is yielded before ResetState, the only scenario where anything
			// runs ahead of the reset. The scenario then opens the shop from the bottom bar.
			yield return Interact.SkipFirstTutorial();
			yield return ResetState();
			Interact.ResetFPS();

			yield return Interact.ObsoleteWaitClickAndDelay("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnShop", 2, 20f);
			// CheckDialogStore confirms the shop is showing before its buy buttons are inspected.
			yield return CheckDialogStore ();			
			Check.CheckEnabled(btn_shopBuyBtn1, true);
			// Gold is forced to 0 between checks, so the second, third and fourth buy buttons are
			// all checked with an empty wallet. Only the first is checked at whatever gold the
			// reset left.
			Interact.SetGold(0);
			Check.CheckEnabled(btn_shopBuyBtn2, true);
			Interact.SetGold(0);
			Check.CheckEnabled(btn_shopBuyBtn3, true);
			Interact.SetGold(0);
			Check.CheckEnabled(btn_shopBuyBtn4, true);

			// The return to the map goes through the bottom bar's BtnMap.
			yield return Interact.ObsoleteWaitClickAndDelayIfPossible("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnMap", 0, 20f);
			yield return Wait.Seconds(1f);

			Interact.SaveFPS("Launch_Online_iAP_PurchasingAdditionalGold_C25416_check the user receives the correct amount of gold, all purchases function correctly, awarding their corresponding amounts");
			Interact.FailIfScreenShotsNotEquals();
		}

		/// <summary>
		/// C25417: P1-Smoke-Player is deducted gold and receives five lives after playing additional lives
		/// </summary>
		[Timeout (2000000)][EditorResolution(750, 1334)][UnityTest][SmokeTest]public IEnumerator Launch_Online_iAP_PurchasingAdditionalGold_C25417()
		{
			// Unlocks up to level 10 with random scores, then sets gold to 0 and lives to 1 before
			// the measured part. The single life is spent by the level-2 helper, so the later
			// replay meets the get-lives dialog.
			yield return ResetState();
			
			// UpdateProgress is itself a coroutine and must be yielded so the progress change
			// completes before gold and lives are set.
			yield return Interact.UpdateProgress (10, 
				Interact.UpdateProgressClass.ScoreCreationType.Random);

			Interact.SetGold(0);
			Interact.SetHearts (1);
			Interact.ResetFPS();
			yield return GameplayLevel2TutorialCompletePause ();			
			// Quit from pause, then replay on the failed dialog, then play on the start dialog.
			// With 1 − 1 = 0 lives left, play opens the get-lives dialog.
			yield return Interact.ObsoleteWaitClickAndDelay("UI/Paused/btn quit/Btn_Quit", 0, 20f);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_endFailedReplay, 0, 20f);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_play, 0f, 20f);
			yield return CheckDialogGetLives();	
			// The refill and first pop-up store buttons are expected to be enabled even though
			// gold is 0.
			Check.CheckEnabled(btn_getLivesRefil, true);
			Check.CheckEnabled(btn_shopPopBuyBtn1, true);
			Check.CheckEnabled(btn_getLivesRefil, true);

			// After the get-lives dialog closes, lives go straight to 5. Starting and quitting a
			// level then spends one, so the label is expected at 5 − 1 = 4.
			yield return Interact.ObsoleteWaitClickAndDelay("UI/GetLives/CCBFile/Btn_X", 2, 20f);
			Interact.SetHearts (5);
			yield return StartLevel ();
			yield return GameplayPauseQuiteClose ();

			// The top bar's notch object is waited for so the label is read only once the map's
			// top bar is back.
			yield return Wait.ObjectEnabled("UI-BottomTopBar/MainMenuTopBar/TopBarContainer/TopBack_Notch", 20f);
			Check.TextMeshProEquals(ui_livesAmountLabel, "4");
			yield return Wait.Seconds(1f);

			Interact.SaveFPS("Launch_Online_iAP_PurchasingAdditionalGold_C25417_check the user is deducted the correct amount of gold and returns to the maximum amount of five lives (note that one life will be expended when selecting to retry the level)");
		}

		/// <summary>
		/// C73594: P1-Smoke-Player has insufficient gold to play additional lives
		/// </summary>
		[Timeout (2000000)][EditorResolution(750, 1334)][UnityTest][SmokeTest]public IEnumerator Launch_Online_iAP_PurchasingAdditionalGold_C73594()
		{
			// Starts with gold and lives both at 0. Play on level 1 opens the get-lives dialog,
			// and a refill with no gold opens the in-game store. The first pack is bought and
			// confirmed, and a second refill tap then succeeds.
			yield return ResetState();
			Interact.ResetFPS();

			Interact.SetGold(0);
			Interact.SetHearts (0);
			// These checks run right after the setters, so the top-bar labels must already reflect
			// SetHearts and SetGold.
			Check.TextMeshProEquals(ui_livesAmountLabel, "0");
			Check.TextMeshProEquals(ui_goldCounter, "0");
			yield return MapLevelClick (1);
			yield return Wait.ObjectEnabled ("UI/StartLevel/backbox_dialog_green", 20f);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_play, 0f, 20f);
			yield return Wait.ObjectEnabled ("UI/GetLives/backbox_dialog_green", 20f);
			// The first refill tap cannot be paid for, so the next expected screen is the in-game
			// store rather than full lives.
			yield return Interact.ObsoleteWaitClickAndDelay(btn_getLivesRefil, 0f, 20f);
			yield return CheckDialogIngameStore();
			yield return Interact.ObsoleteWaitClickAndDelay (btn_shopPopBuyBtn1, 0f, 20f);
			// The standard dialog's OK dismisses the purchase confirmation. The get-lives dialog
			// is waited for again before the second refill tap.
			yield return Interact.ObsoleteWaitClickAndDelay (btn_standardDialogOk, 0f, 20f);
			yield return Wait.ObjectEnabled ("UI/GetLives/backbox_dialog_green", 20f);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_getLivesRefil, 2f, 20f);
			// The expected end state is 5 lives, counter Full, and 6 gold. If the refill costs the
			// 10 gold the pre-existing-gold scenarios expect it to take (10 → 0), the first pack
			// added 16, since 16 − 10 = 6.
			Check.TextMeshProEquals(ui_livesAmountLabel, "5");
			Check.TextMeshProEquals(ui_livesCounter, "Full");

			Check.TextMeshProEquals(ui_goldCounter, "6");
			yield return Wait.Seconds(1f);

			Interact.SaveFPS("Launch_Online_iAP_PurchasingAdditionalGold_C73594_check the user is deducted the correct amount of gold and receives a full stock of lives (maximum of five)");
		}

		/// <summary>
		/// C25418: P1-Smoke-Test iAP +5 x turns  VALID PRODUCT ID
		/// </summary>
		[Timeout (2000000)][EditorResolution(750, 1334)]
		public IEnumerator Launch_Online_iAP_PurchasingAdditionalGold_C25418()
		{
			// Unlocks level 2 with 0 gold and uses seed 13 and the opening swipes of
			// GameplayLevel2StartFail, passing 1f as the last swipe argument. The level is then
			// failed, and the out-of-moves dialog leads through the store to a paid play-on.
			yield return ResetState();
			
			yield return Interact.UpdateProgress (2, 
				Interact.UpdateProgressClass.ScoreCreationType.Random);

			Interact.SetGold(0);
			Interact.ResetFPS();

			Check.SetRandomSeed(13);
			yield return MapLevelClick (2);
			yield return StartLevel();
			yield return Interact.SwipeCell (4, 7, Interact.SwipeCellClass.SwipeDirection.Down, true, 1f);
			yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/2_2(Clone)/CCBFile/2_2_content/btn/Btn_Ok_Ftf", 0f, 20f);
			yield return Interact.SwipeCell (3, 5, Interact.SwipeCellClass.SwipeDirection.Top, true, 1f);
			// FailLevelAfterSeconds ends the moves, so CheckDialogOutOfMoves can then expect the
			// out-of-moves dialog.
			yield return Interact.FailLevelAfterSeconds (3f);
			yield return CheckDialogOutOfMoves ();
			// With no gold, the first play-on tap opens the in-game store. After the first pack is
			// bought and the success dialog is confirmed, play-on is tapped again and this time
			// goes through.
			yield return Interact.ObsoleteWaitClickAndDelay("UI/OutOfMovesEscalating/ICONS_GROUP/Btn_PlayOn", 0f, 20f);
			yield return CheckDialogIngameStore();
			yield return Interact.ObsoleteWaitClickAndDelay(btn_shopPopBuyBtn1, 0f, 20f);
			yield return CheckDialogSuccess();
			yield return Interact.ObsoleteWaitClickAndDelay("UI/OutOfMovesEscalating/ICONS_GROUP/Btn_PlayOn", 0f, 20f);
			yield return Wait.ObjectEnabled ("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/moves/MovesCount", 20f);
			// After playing on, the moves header must read "MOVES:" and the count "5".
			Check.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/moves/MovesCount/moves header", "MOVES:");
			Check.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/moves/MovesCount/moves number", "5");
			yield return GameplayPauseQuiteClose ();

			yield return Wait.ObjectEnabled("UI-BottomTopBar/MainMenuTopBar/TopBarContainer/TopBack_Notch", 20f);
			// Gold ends at 6, the same figure as the zero-gold lives refill after the first pack.
			// With play-on taking 10 as in the pre-existing-gold case, this is again 16 − 10 = 6.
			Check.TextMeshProEquals(ui_goldCounter, "6");
			yield return Wait.Seconds(1f);

			Interact.SaveFPS("Launch_Online_iAP_PurchasingAdditionalGold_C25418_check the user is deducted the correct amount of gold and receives five additional turns");
		}

		/// <summary>
		/// C25419: P1-Smoke-Test iAP +3 x pre level boosts VALID PRODUCT ID
		/// </summary>
		[Timeout (2000000)][EditorResolution(750, 1334)]
		public IEnumerator Launch_Online_iAP_PurchasingAdditionalGold_C25419()
		{
			// Unlocks level 11, empties gold and the 3-moves pre-game boost, and marks that
			// boost's tutorial. The boost is bought from its dialog with no gold, which routes
			// through the in-game store for the second pack, and then bought again.
			yield return ResetState();

			yield return Interact.UpdateProgress (11, 
				Interact.UpdateProgressClass.ScoreCreationType.Random);
			Interact.SetGold(0);
			// With zero boosts, the slot label reads "+". The later check expects "3" once a
			// purchase lands.
			yield return Interact.SetBoostersAmount(Boost.Type.PGB3Moves, 0);
			yield return Interact.SetBoosterTutorial(Boost.Type.PGB3Moves, true);
			Interact.ResetFPS();
			yield return MapLevelClick(11);
			// The boost button is a runtime clone inside slot 1, so the scenario waits for it to
			// be instantiated rather than enabled.
			yield return Wait.ObjectInstantiated ("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot1/Btn_PreGameBoost_3Moves(Clone)/boost_icon", 20f);
			Check.TextMeshProEquals ("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot1/Btn_PreGameBoost_3Moves(Clone)/CCLabelBMFontv2", "+");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot1/Btn_PreGameBoost_3Moves(Clone)", 0f, 20f);
			yield return CheckDialogBoost3Moves ();
			yield return Interact.ObsoleteWaitClickAndDelay("UI/Buy_boost_3moves/btn refill/Btn_10_Gold", 0f, 20f);

			yield return CheckDialogIngameStore();	
			// Here the second pop-up pack is bought, unlike the first pack in the lives and moves
			// flows.
			yield return Interact.ObsoleteWaitClickAndDelay(btn_shopPopBuyBtn2, 0f, 20f);

			yield return CheckDialogSuccess();	

			yield return Wait.ObjectEnabled ("UI/Buy_boost_3moves/backbox_dialog_green", 20f);
			// After the pack, the boost dialog's gold label must read 85, and a screenshot records
			// it. Buying the boost then leaves 67 on the top bar, so the boost costs 85 − 67 = 18,
			// the same amount that empties an 18-gold wallet in the pre-existing-gold boost
			// scenario.
			Check.TextMeshProEquals ("UI/Buy_boost_3moves/CCLabelBMFontv2_2", "85");
			yield return Interact.MakeScreenShot("TSPAGC25419_Check Gold equals 85");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/Buy_boost_3moves/btn refill/Btn_10_Gold", 0f, 20f);
			yield return Wait.ObjectInstantiated ("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot1/Btn_PreGameBoost_3Moves(Clone)/boost_icon", 2f);

			// The slot label changes from "+" to "3" once the second tap on the boost dialog's buy
			// button goes through.
			Check.TextMeshProEquals ("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot1/Btn_PreGameBoost_3Moves(Clone)/CCLabelBMFontv2", "3");
			yield return Interact.ObsoleteWaitClickAndDelay(btn_startLevelClose, 0f, 20f);

			// The gold counter is read after the start dialog closes, on the map's top bar.
			Check.TextMeshProEquals(ui_goldCounter, "67");
			yield return Wait.Seconds(1f);

			Interact.SaveFPS("Launch_Online_iAP_PurchasingAdditionalGold_C25419_check the user is deducted the correct amount of gold and receives the correct amount of boosts when purchasing");
		}

		/// <summary>
		/// C25412: P1-Smoke-Player is deducted gold and receives five lives after playing additional lives
		/// </summary>
		[Timeout (2000000)][EditorResolution(750, 1334)][UnityTest][SmokeTest]public IEnumerator Launch_Online_iAP_UsingPreexistingGold_C25412()
		{
			// Unlocks level 2 with 1 life and 10 gold. The level-2 helper spends the life, so quit
			// and replay lead to the get-lives dialog, which is paid from the gold already held.
			yield return ResetState();
			// Pairs with FailIfScreenShotsNotEquals at the end of this scenario.
			Interact.ResetScreenshotFailFlag();
			yield return Interact.UpdateProgress (2, 
				Interact.UpdateProgressClass.ScoreCreationType.Random);
			Interact.SetHearts (1);
			Interact.SetGold (10);
			Interact.ResetFPS();

			yield return GameplayLevel2TutorialCompletePause ();
			// CheckDialogPause confirms that the pause dialog left by the helper is open before
			// its quit button is pressed.
			yield return CheckDialogPause ();				
			yield return Interact.ObsoleteWaitClickAndDelay("UI/Paused/btn quit/Btn_Quit", 0f, 20f);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_endFailedReplay, 0f, 20f);

			yield return Interact.ObsoleteWaitClickAndDelay(btn_play, 0f, 20f);
			yield return CheckDialogGetLives();	

			// The get-lives dialog shows the 10 gold on hand before the refill, and its own
			// counter reads Full afterwards. The top bar then shows 5 lives and 0 gold: 10 − 10 =
			// 0.
			Check.TextMeshProEquals("UI/GetLives/CCLabelBMFontv2_2", "10");	
			yield return Interact.ObsoleteWaitClickAndDelay(btn_getLivesRefil, 0f, 20f);
			Check.TextMeshProEquals("UI/GetLives/CCLabelBMFontv2", "Full");	

			yield return Interact.ObsoleteWaitClickAndDelay(btn_startLevelClose, 0f, 20f);

			// Waiting for the notch object makes sure the map's top bar is back before the lives
			// and gold labels are read.
			yield return Wait.ObjectEnabled("UI-BottomTopBar/MainMenuTopBar/TopBarContainer/TopBack_Notch", 10f);
			Check.TextMeshProEquals(ui_livesAmountLabel, "5");
			Check.TextMeshProEquals(ui_livesCounter, "Full");

			Check.TextMeshProEquals(ui_goldCounter, "0");
			yield return Wait.Seconds(1f);

			Interact.SaveFPS("Launch_Online_iAP_UsingPreexistingGold_C25412_check the user is deducted the correct amount of gold and returns to the maximum amount of five lives (note that one life will be expended when selecting to retry the level)");
			Interact.FailIfScreenShotsNotEquals();
		}

		/// <summary>
		/// C25413: P1-Smoke-iAP +5 turns  
		/// </summary>
		[Timeout (2000000)][EditorResolution(750, 1334)][UnityTest][SmokeTest]public IEnumerator Launch_Online_iAP_UsingPreexistingGold_C25413()
		{
			// Replaces the game assistant, unlocks level 2 with 10 gold, and reuses seed 13 with
			// the opening swipe and tutorial OK of GameplayLevel2StartFail. Forcing a single move
			// makes the next swipe the last one.
			yield return ResetState();
			// This is the only scenario that calls ReplaceGameAssistant. It runs before progress
			// is updated.
			Interact.ReplaceGameAssistant ();
			yield return Interact.UpdateProgress (2, 
				Interact.UpdateProgressClass.ScoreCreationType.Random);
			Interact.SetGold (10);
			Interact.ResetFPS();

			Check.SetRandomSeed(13);
			yield return MapLevelClick (2);
			yield return StartLevel();

			yield return Interact.SwipeCell (4, 7, Interact.SwipeCellClass.SwipeDirection.Down, true, 0f);
			yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/2_2(Clone)/CCBFile/2_2_content/btn/Btn_Ok_Ftf", 2f, 20f);

			// With 1 move and 1 swipe, 0 moves remain after the swipe at (3,5), so the
			// out-of-moves dialog is expected right after it.
			Interact.SetMovesCount (1);
			yield return Interact.SwipeCell (3, 5, Interact.SwipeCellClass.SwipeDirection.Top, true, 0f);
			yield return CheckDialogOutOfMoves ();

			// With 10 gold, one play-on tap buys the turns directly, with no store detour as in
			// the zero-gold flow. Moves then read 5 and gold ends at 10 − 10 = 0.
			yield return Interact.ObsoleteWaitClickAndDelay("UI/OutOfMovesEscalating/ICONS_GROUP/Btn_PlayOn", 0f, 20f);
			yield return Wait.ObjectEnabled ("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/moves/MovesCount", 5);

			Check.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/moves/MovesCount/moves header", "MOVES:");
			Check.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/moves/MovesCount/moves number", "5");

			yield return GameplayPauseQuiteClose ();
			yield return Wait.ObjectEnabled("UI-BottomTopBar/MainMenuTopBar/TopBarContainer/TopBack_Notch", 10f);

			Check.TextMeshProEquals(ui_goldCounter, "0");
			yield return Wait.Seconds(1f);

			Interact.SaveFPS("Launch_Online_iAP_UsingPreexistingGold_C25413_check purchase additional moves, the correct amount of gold is deducted and the user receives five additional turns");
		}

		/// <summary>
		/// C25414: P1-Smoke- Test pre-existing gold purchasing 3 X extra moves
		/// </summary>
		[Timeout (2000000)][EditorResolution(750, 1334)][UnityTest][SmokeTest]public IEnumerator Launch_Online_iAP_UsingPreexistingGold_C25414()
		{
			// Unlocks level 11 with 18 gold, no 3-moves boosts and the boost tutorial marked. It
			// then buys one boost from the slot dialog with the gold already held, never visiting
			// the store.
			yield return ResetState();
			yield return Interact.UpdateProgress (11, 
				Interact.UpdateProgressClass.ScoreCreationType.Random);
			Interact.SetGold (18);
			yield return Interact.SetBoostersAmount(Boost.Type.PGB3Moves, 0);
			yield return Interact.SetBoosterTutorial(Boost.Type.PGB3Moves, true);

			yield return MapLevelClick(11);
			yield return Wait.ObjectEnabled("UI/StartLevel/backbox_dialog_green", 20f);

			yield return Wait.ObjectInstantiated ("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot1/Btn_PreGameBoost_3Moves(Clone)/boost_icon", 2f);
			Check.TextMeshProEquals ("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot1/Btn_PreGameBoost_3Moves(Clone)/CCLabelBMFontv2", "+");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot1/Btn_PreGameBoost_3Moves(Clone)", 0f, 20f);
			yield return Wait.ObjectInstantiated ("UI/Buy_boost_3moves/backbox_dialog_green", 20f);
			// The boost dialog must show the wallet amount of 18, together with the x3 quantity,
			// the icon and the description checked below.
			yield return Wait.TextMeshProEquals ("UI/Buy_boost_3moves/CCLabelBMFontv2_2", "18", 20f);
			Check.CheckEnabled("UI/Buy_boost_3moves/boost_+3moves", true);
			Check.TextMeshProEquals ("UI/Buy_boost_3moves/CCLabelBMFontv2_1", "x3");
			Check.TextMeshProEquals ("UI/Buy_boost_3moves/CCLabelBMFontv2", "Gives you 3 extra moves at the start of a level.");

			// This single purchase moves gold from 18 to 0 and the slot label from "+" to "3".
			// That matches the 85 − 67 = 18 cost traced in the zero-gold boost scenario.
			yield return Interact.ObsoleteWaitClickAndDelay("UI/Buy_boost_3moves/btn refill/Btn_10_Gold", 0f, 20f);

			yield return Wait.ObjectEnabled("UI/StartLevel/backbox_dialog_green", 20f);
			yield return Wait.ObjectInstantiated ("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot1/Btn_PreGameBoost_3Moves(Clone)/boost_icon", 2f);

			Check.TextMeshProEquals ("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot1/Btn_PreGameBoost_3Moves(Clone)/CCLabelBMFontv2", "3");
			yield return Interact.ObsoleteWaitClickAndDelay(btn_startLevelClose, 0f, 20f);
			Check.TextMeshProEquals(ui_goldCounter, "0");
			yield return Wait.Seconds(1f);

			Interact.SaveFPS("Launch_Online_iAP_UsingPreexistingGold_C25414_check purchase additional boosts, the user is deducted the correct amount of gold and receives the correct amount of boosts when purchasing");
		}

		/// <summary>
		/// C25415: P1-Smoke-Test pre-existing gold purchasing lives
		/// </summary>
		[Timeout (2000000)][EditorResolution(750, 1334)][UnityTest][SmokeTest]public IEnumerator Launch_Online_iAP_UsingPreexistingGold_C25415()
		{
			// Pre-existing-gold version of the lives refill: 0 lives and 10 gold. Play on level 1
			// opens the get-lives dialog, and one refill tap gives 5 lives, counter Full, and 0
			// gold, with no store visit.
			yield return ResetState();
			Interact.ResetFPS();

			Interact.SetHearts (0);
			Interact.SetGold (10);
			Check.TextMeshProEquals(ui_livesAmountLabel, "0");

			yield return MapLevelClick(1);
			yield return Wait.ObjectEnabled ("UI/StartLevel/backbox_dialog_green", 20f);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_play, 0f, 20f);
			yield return Wait.ObjectEnabled ("UI/GetLives/backbox_dialog_green", 20f);
			// Gold is confirmed at 10 while the dialog is up, just before the refill tap, so the
			// 10 → 0 drop is measured from a known value.
			Check.TextMeshProEquals(ui_goldCounter, "10");		
			yield return Interact.ObsoleteWaitClickAndDelay(btn_getLivesRefil, 2f, 20f);

			Check.TextMeshProEquals(ui_livesAmountLabel, "5");
			Check.TextMeshProEquals(ui_livesCounter, "Full");
			Check.TextMeshProEquals(ui_goldCounter, "0");
			yield return Wait.Seconds(1f);

			Interact.SaveFPS("Launch_Online_iAP_UsingPreexistingGold_C25415_check purchase lives while having enough gold");
		}
		#region Facebook

		/// <summary>
		/// Tracks the Facebook login button on the level-3 intro, failure and success screens
		/// across three phases. Before level 3 is passed, the intro and failure buttons are
		/// disabled. After one pass, all three are shown. After LoginToFB, all three are hidden
		/// again.
		/// </summary>
		[Timeout (2000000)][EditorResolution(750, 1334)][UnityTest][SmokeTest]public IEnumerator Launch_Online_FacebookLogin_AccessPoints_C26184()
		{
			yield return ResetState();
			Interact.ResetFPS();

			// Forcing a logout first means the first two phases run logged out.
			yield return Interact.RestoreNormalFBAndLogout ();

			yield return Interact.UpdateProgress (3, 
				Interact.UpdateProgressClass.ScoreCreationType.Random);

			yield return MapLevelClick(3);
			yield return WaitUntilDialogIsShown ("UI/StartLevel");
			Check.IsDisable (btn_startLevelFBlogin);

			yield return Interact.ObsoleteWaitClickAndDelay(btn_play, 0f, 20f);
			// Play then go starts the level by hand. The swipe at (3,6) followed by the 3_2
			// tutorial OK is the opening every level-3 run in this file uses.
			yield return Interact.ObsoleteWaitClickAndDelay(btn_go, 0f, 20f);
			yield return Interact.SwipeCell (3,6,Interact.SwipeCellClass.SwipeDirection.Right,true, 0f);
			yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/3_2(Clone)/CCBFile/3_2_content/btn/Btn_Ok_Ftf", 0f, 20f);
			yield return Interact.FailLevelAfterSeconds (3f);
			// The out-of-moves X is tapped through the IfPossible variant before each
			// failure-screen step, which then expects the failed dialog to be up.
			yield return Interact.ObsoleteWaitClickAndDelayIfPossible("UI/OutOfMovesEscalating/Button_X", 2f, 20f);

			Check.IsDisable (btn_EndFailedFBlogin);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_endFailedBtnX, 0f, 20f);

			//Succeed level
			yield return MapLevelClick(3);
			yield return StartLevel ();
			yield return Interact.SwipeCell (3, 6, Interact.SwipeCellClass.SwipeDirection.Right, true, 0f);
			yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/3_2(Clone)/CCBFile/3_2_content/btn/Btn_Ok_Ftf", 0f, 20f);
			yield return Interact.CompleteLevelAfterSeconds (2);
			// The intro's login button is checked again right after the first success and is still
			// expected to be disabled.
			Check.IsDisable (btn_startLevelFBlogin);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext, 0f, 20f);

			yield return MapLevelClick(3);
			// Phase two: with level 3 passed once, the intro's login button is expected to become
			// enabled. The failure and success buttons below are waited for in the same way.
			yield return Wait.ObjectEnabled(btn_startLevelFBlogin, 20f);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_play, 0f, 20f);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_go, 0f, 20f);
			yield return Interact.SwipeCell (3, 6, Interact.SwipeCellClass.SwipeDirection.Right, true, 0f);
			yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/3_2(Clone)/CCBFile/3_2_content/btn/Btn_Ok_Ftf", 0f, 20f);
			yield return Interact.FailLevelAfterSeconds (3f);
			yield return Interact.ObsoleteWaitClickAndDelayIfPossible("UI/OutOfMovesEscalating/Button_X", 0f, 20f);
			yield return Wait.ObjectEnabled(btn_EndFailedFBlogin, 20f);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_endFailedReplay, 0f, 20f);

			yield return StartLevel ();
			yield return Interact.CompleteLevelAfterSeconds (2);
			yield return Wait.ObjectEnabled(btn_levelSuccessFBlogin, 20f);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext, 2f, 20f);

			//Now connect with FB 
			yield return LoginToFB (2, 1);

			//Retest again
			yield return MapLevelClick(3);
			// Phase three, after LoginToFB: the intro, failure and success screens are all
			// expected to hide the login button.
			yield return WaitUntilDialogIsShown ("UI/StartLevel");
			Check.IsDisable (btn_startLevelFBlogin);

			yield return Interact.ObsoleteWaitClickAndDelay(btn_play, 0f, 20f);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_go, 0f, 20f);
			yield return Interact.SwipeCell (3, 6, Interact.SwipeCellClass.SwipeDirection.Right, true, 0f);
			yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/3_2(Clone)/CCBFile/3_2_content/btn/Btn_Ok_Ftf", 0f, 20f);
			yield return Interact.FailLevelAfterSeconds (3f);

			yield return Interact.ObsoleteWaitClickAndDelayIfPossible("UI/OutOfMovesEscalating/Button_X", 2f, 20f);
			Check.IsDisable (btn_EndFailedFBlogin);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_endFailedReplay, 0f, 20f);

			yield return StartLevel ();
			yield return Interact.CompleteLevelAfterSeconds (2);

			// Unlike the intro and failure checks in this phase, the success dialog's button is
			// waited into the disabled state instead of being checked at once.
			yield return Wait.ObjectDisabled (btn_levelSuccessFBlogin, 20f);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext, 2f, 20f);

			yield return Wait.Seconds(1f);
			Interact.SaveFPS("Launch_Online_FacebookLogin_AccessPoints_C26184_check FB login button on Level Intro, Failure Screen, and Success Screen when player is logged in/logged out to FB");
		}

		/// <summary>
		/// Opens the social screen while logged out and checks the login prompt's title, image,
		/// description, icon and login button, then returns to the map.
		/// </summary>
		[Timeout (2000000)][EditorResolution(750, 1334)][UnityTest][SmokeTest]public IEnumerator Launch_Online_FacebookLogin_AccessPoints_C26186()
		{
			yield return ResetState();
			Interact.ResetFPS();

			// btn_social opens the social screen from the bottom bar, and btn_map is the way back
			// in every social-screen scenario.
			yield return Interact.ObsoleteWaitClickAndDelay(btn_social, 2f, 20f);

			Check.TextMeshProEquals ("UIMainMenus/SocialScreen/LoginPrompt_NoMessages/TitleArea/SocialTitle", "Login");
			Check.CheckEnabled ("UIMainMenus/SocialScreen/LoginPrompt_NoMessages/FlavorImage", true);
			Check.TextMeshProEquals ("UIMainMenus/SocialScreen/LoginPrompt_NoMessages/Description", "Login to Facebook to send and receive extra lives from your friends!");
			Check.CheckEnabled ("UIMainMenus/SocialScreen/LoginPrompt_NoMessages/LoginButtonBacking/LoginButton/icon_fb_login", true);
			Check.CheckEnabled (btn_socialFBLogin, true);

			yield return Interact.ObsoleteWaitClickAndDelay(btn_map, 2f, 20f);
			yield return Wait.Seconds(1f);

			Interact.SaveFPS("Launch_Online_FacebookLogin_AccessPoints_C26186_open the Get Lives dialog and tap on Ask Friends, The Login? popup should appear");
		}

		/// <summary>
		/// Opens the social screen, swaps in a fake Facebook layer that reports success, and taps
		/// login. The screen's title is then expected to switch to MESSAGES.
		/// </summary>
		[Timeout (2000000)][EditorResolution(750, 1334)][UnityTest][SmokeTest]public IEnumerator Launch_Online_FacebookLogin_AccessPoints_C65240()
		{
			yield return ResetState();
			Interact.ResetFPS();

			yield return Wait.ObjectEnabled(btn_social, 20f);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_social, 0f, 20f);
			yield return Wait.ObjectEnabled ("UIMainMenus/SocialScreen/BGArt", 20f);
			yield return Wait.ObjectEnabled (btn_socialFBLogin, 20f);

			// The fake is installed after the login button is visible and before it is tapped, so
			// that tap gets the fake's Success result.
			yield return Interact.ReplaceWithFakeFB (TestFB.LoginResult.Success);

			yield return Interact.ObsoleteWaitClickAndDelay(btn_socialFBLogin, 0f, 20f);
			yield return Wait.ObjectEnabled ("UIMainMenus/SocialScreen/BGArt", 20f);
			yield return Wait.TextMeshProEquals("UIMainMenus/SocialScreen/Messages/TitleArea/SocialTitle", "MESSAGES", 20f);	//title loading have effect.
			yield return Interact.ObsoleteWaitClickAndDelay(btn_map, 0f, 20f); //Ignore in view
			yield return Wait.Seconds(1f);

			Interact.SaveFPS("Launch_Online_FacebookLogin_AccessPoints_C65240_check user is able to login in Message Center");
		}

		/// <summary>
		/// Covers two failed logins in turn. Cancelled shows the Oops dialog, whose title, body and
		/// OK label are checked. Fail is then dismissed through the same OK button without text
		/// checks.
		/// </summary>
		[Timeout (2000000)][EditorResolution(750, 1334)][UnityTest][SmokeTest]public IEnumerator Launch_Online_FacebookLogin_LoggingIn_C26180()
		{
			yield return ResetState();
			Interact.ResetFPS();
			// The Cancelled fake is installed before the social screen is opened, so the very
			// first login tap fails.
			yield return Interact.ReplaceWithFakeFB (TestFB.LoginResult.Cancelled);

			yield return Interact.ObsoleteWaitClickAndDelay(btn_social, 0f, 20f);

			yield return Interact.ObsoleteWaitClickAndDelay(btn_socialFBLogin, 0f, 20f);
			yield return Wait.ObjectEnabled ("UI/StandardDialog/backbox_dialog_green", 20f);	

			Check.TextMeshProEquals ("UI/StandardDialog/CCLabelBMFontv2", "Oops!");
			Check.TextMeshProEquals ("UI/StandardDialog/CCLabelBMFontv2_1", "There was a problem connecting to Facebook. Please try again.");
			Check.TextMeshProEquals ("UI/StandardDialog/CCBFile/Btn_Ok/CCLabelBMFontv2", "OK");
			yield return Interact.ObsoleteWaitClickAndDelay(btn_standardDialogOk, 0f, 20f);

			// Swapping the fake between attempts lets one scenario cover two result values. The
			// second attempt reopens the social screen before tapping login.
			yield return Interact.ReplaceWithFakeFB (TestFB.LoginResult.Fail);

			yield return Interact.ObsoleteWaitClickAndDelay(btn_social, 0f, 20f);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_socialFBLogin, 0f, 20f);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_standardDialogOk, 0f, 20f);

			yield return Interact.ObsoleteWaitClickAndDelay(btn_map, 0f, 20f); //Ignore in view
			yield return Wait.Seconds(1f);

			Interact.SaveFPS("Launch_Online_FacebookLogin_LoggingIn_C26180_check user can login to Facebook");
		}

		/// <summary>
		/// Turns airplane mode on, installs a successful fake, and taps login. The link request
		/// fails offline, and the standard dialog that follows is dismissed with OK.
		/// </summary>
		[Timeout (2000000)][EditorResolution(750, 1334)][UnityTest][SmokeTest]public IEnumerator Launch_Online_FacebookLogin_LoggingIn_C26181()
		{
			yield return ResetState();
			Interact.ResetFPS();
			yield return Interact.SetAirplaneMode(true);

			yield return Interact.ReplaceWithFakeFB (TestFB.LoginResult.Success);

			yield return Interact.ObsoleteWaitClickAndDelay(btn_social, 0f, 20f);

			// Registered just before the login tap, this permits the offline link failure logged
			// by that tap. The string holds the logged message with an embedded newline between
			// the prefix and the exception text.
			PermittedErrors.AddPermittedError ("[FB] Failed to link:\nSyleRex.TG.Core.Exceptions.UnhandledHttpException: Offline mode");

			yield return Interact.ObsoleteWaitClickAndDelay(btn_socialFBLogin, 0f, 20f);
			// Clearing right after the tap keeps the permission from covering the rest of the
			// scenario.
			PermittedErrors.Clear ();

			yield return Interact.ObsoleteWaitClickAndDelay(btn_standardDialogOk, 0f, 20f);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_map, 0f, 20f); //Ignore in view
			yield return Wait.Seconds(1f);

			Interact.SaveFPS("Launch_Online_FacebookLogin_LoggingIn_C26181_check Facebook Logging in in Offline/Airplane mode");
		}

		/// <summary>
		/// The whole flow is LoginToFB(2, 1) from a reset state. The login steps and their checks
		/// come from that inherited helper.
		/// </summary>
		[Timeout (2000000)][EditorResolution(750, 1334)][UnityTest][SmokeTest]public IEnumerator Launch_Online_FacebookLogin_LoggingIn_C26182()
		{
			yield return ResetState();
			Interact.ResetFPS();
			yield return LoginToFB (2, 1);
			yield return Wait.Seconds(1f);

			Interact.SaveFPS("Launch_Online_FacebookLogin_LoggingIn_C26182_check user can login to Facebook");
		}

		/// <summary>
		/// Logs in with five friends and reads the level-start leaderboard tiles, each as a name, a
		/// score matched against a digit pattern, and a rank in the avatar. With no progress, In
		/// App Friend 4 down to 1 hold ranks 1 to 4. After UpdateProgress(22), You leads on levels
		/// 1 and 21 and each friend drops one place.
		/// </summary>
		[Timeout (2000000)][EditorResolution(750, 1334)][UnityTest][SmokeTest]public IEnumerator Launch_Online_FacebookLogin_LevelLeaderboards_C26187()
		{
			yield return ResetState();
			Interact.ResetFPS();

			yield return LoginToFB (5, 1); //5 Friends
			yield return MapLevelClick (1);
			yield return Wait.ObjectEnabled("UI/StartLevel/backbox_dialog_green", 20f);
			yield return Wait.TextMeshProEquals ("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)0/CCLabelBMFontv2", "In App Friend 4", 20f);
			// \d{1,4} accepts one to four digits, so 9999 matches and 10000 does not. The player's
			// row uses \d{1,6} (up to 999999), and true is passed with every pattern check.
			yield return Wait.TextMeshProEquals ("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)0/CCLabelBMFontv2_1", @"\d{1,4}", 20f, true);
			yield return Wait.TextMeshProEquals ("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)0/Avatar/CCLabelBMFontv2", "1", 20f);
			yield return Wait.TextMeshProEquals ("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)1/CCLabelBMFontv2", "In App Friend 3", 20f);
			yield return Wait.TextMeshProEquals ("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)1/CCLabelBMFontv2_1", @"\d{1,4}", 20f, true);
			yield return Wait.TextMeshProEquals ("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)1/Avatar/CCLabelBMFontv2", "2", 20f);
			yield return Wait.TextMeshProEquals ("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)2/CCLabelBMFontv2", "In App Friend 2", 20f);
			yield return Wait.TextMeshProEquals ("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)2/CCLabelBMFontv2_1", @"\d{1,4}", 20f, true);
			yield return Wait.TextMeshProEquals ("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)2/Avatar/CCLabelBMFontv2", "3", 20f);
			yield return Wait.TextMeshProEquals ("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)3/CCLabelBMFontv2", "In App Friend 1", 20f);
			yield return Wait.TextMeshProEquals ("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)3/CCLabelBMFontv2_1", @"\d{1,4}", 20f, true);
			yield return Wait.TextMeshProEquals ("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)3/Avatar/CCLabelBMFontv2", "4", 20f);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_startLevelClose, 0f, 20f);

			yield return Interact.UpdateProgress (22, 
				Interact.UpdateProgressClass.ScoreCreationType.Random);

			// After progress through 22, level 1 lists You at rank 1 and the four friends at ranks
			// 2 to 5, one place lower than in the first check.
			yield return MapLevelClick (1);
			yield return Wait.ObjectEnabled("UI/StartLevel/backbox_dialog_green", 20f);
			yield return Wait.TextMeshProEquals ("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)0/CCLabelBMFontv2", "You", 20f);
			yield return Wait.TextMeshProEquals ("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)0/CCLabelBMFontv2_1", @"\d{1,6}", 20f, true);
			yield return Wait.TextMeshProEquals ("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)0/Avatar/CCLabelBMFontv2", "1", 20f);
			yield return Wait.TextMeshProEquals ("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)1/CCLabelBMFontv2", "In App Friend 4", 20f);
			yield return Wait.TextMeshProEquals ("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)1/CCLabelBMFontv2_1", @"\d{1,4}", 20f, true);
			yield return Wait.TextMeshProEquals ("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)1/Avatar/CCLabelBMFontv2", "2", 20f);
			yield return Wait.TextMeshProEquals ("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)2/CCLabelBMFontv2", "In App Friend 3", 20f);
			yield return Wait.TextMeshProEquals ("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)2/CCLabelBMFontv2_1", @"\d{1,4}", 20f, true);
			yield return Wait.TextMeshProEquals ("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)2/Avatar/CCLabelBMFontv2", "3", 20f);
			yield return Wait.TextMeshProEquals ("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)3/CCLabelBMFontv2", "In App Friend 2", 20f);
			yield return Wait.TextMeshProEquals ("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)3/CCLabelBMFontv2_1", @"\d{1,4}", 20f, true);
			yield return Wait.TextMeshProEquals ("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)3/Avatar/CCLabelBMFontv2", "4", 20f);
			yield return Wait.TextMeshProEquals ("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)4/CCLabelBMFontv2", "In App Friend 1", 20f);
			yield return Wait.TextMeshProEquals ("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)4/CCLabelBMFontv2_1", @"\d{1,4}", 20f, true);
			yield return Wait.TextMeshProEquals ("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)4/Avatar/CCLabelBMFontv2", "5", 20f);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_startLevelClose, 0f, 20f);

			// On level 21 only the first tile is read: You at rank 1 with a score of up to five
			// digits.
			yield return MapLevelClick (21);
			yield return Wait.ObjectEnabled("UI/StartLevel/backbox_dialog_green", 20f);
			yield return Wait.TextMeshProEquals ("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)0/CCLabelBMFontv2", "You", 20f);
			yield return Wait.TextMeshProEquals ("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)0/CCLabelBMFontv2_1", @"\d{1,5}", 20f, true);
			yield return Wait.TextMeshProEquals ("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)0/Avatar/CCLabelBMFontv2", "1", 20f);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_startLevelClose, 0f, 20f);

			yield return Interact.UpdateProgress (19, 
				Interact.UpdateProgressClass.ScoreCreationType.Random);

			// After UpdateProgress(19), the first tile on level 19 is expected to be In App Friend
			// 4, not You.
			yield return MapLevelClick (19);
			yield return Wait.ObjectEnabled("UI/StartLevel/backbox_dialog_green", 20f);
			yield return Wait.TextMeshProEquals ("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)0/CCLabelBMFontv2", "In App Friend 4", 20f);
			yield return Wait.TextMeshProEquals ("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)0/CCLabelBMFontv2_1", @"\d{1,4}", 20f, true);
			yield return Wait.TextMeshProEquals ("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)0/Avatar/CCLabelBMFontv2", "1", 20f);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_startLevelClose, 0f, 20f);
			yield return Wait.Seconds(1f);

			Interact.SaveFPS("Launch_Online_FacebookLogin_LevelLeaderboards_C26187_check user and user's friends score on Level Start Dialog Level Leaderboards");
		}

		[Timeout (2000000)][EditorResolution(750, 1334)][UnityTest][SmokeTest]public IEnumerator Launch_Online_FacebookLogin_LevelLeaderboards_C26188()
		{
			// Repeats the start-dialog ranking, then checks the same ranking on the success and
			// failure dialogs, whose tiles sit under Placeholder rather than Content. Later runs
			// on levels 9 and 3, after progress updates to 9, 3 and 4, show which screens put You
			// first.
			yield return ResetState();
			Interact.ResetFPS();

			yield return LoginToFB (5, 1); //5 Friends
			yield return MapLevelClick (1);
			yield return Wait.ObjectEnabled("UI/StartLevel/backbox_dialog_green", 20f);
			yield return Wait.TextMeshProEquals ("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)0/CCLabelBMFontv2", "In App Friend 4", 20f);
			yield return Wait.TextMeshProEquals ("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)0/CCLabelBMFontv2_1", @"\d{1,4}", 20f, true);
			yield return Wait.TextMeshProEquals ("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)0/Avatar/CCLabelBMFontv2", "1", 20f);
			yield return Wait.TextMeshProEquals ("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)1/CCLabelBMFontv2", "In App Friend 3", 20f);
			yield return Wait.TextMeshProEquals ("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)1/CCLabelBMFontv2_1", @"\d{1,4}", 20f, true);
			yield return Wait.TextMeshProEquals ("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)1/Avatar/CCLabelBMFontv2", "2", 20f);
			yield return Wait.TextMeshProEquals ("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)2/CCLabelBMFontv2", "In App Friend 2", 20f);
			yield return Wait.TextMeshProEquals ("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)2/CCLabelBMFontv2_1", @"\d{1,4}", 20f, true);
			yield return Wait.TextMeshProEquals ("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)2/Avatar/CCLabelBMFontv2", "3", 20f);
			yield return Wait.TextMeshProEquals ("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)3/CCLabelBMFontv2", "In App Friend 1", 20f);
			yield return Wait.TextMeshProEquals ("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)3/CCLabelBMFontv2_1", @"\d{1,4}", 20f, true);
			yield return Wait.TextMeshProEquals ("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)3/Avatar/CCLabelBMFontv2", "4", 20f);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_startLevelClose, 0f, 20f);

			yield return Interact.UpdateProgress (22, 
				Interact.UpdateProgressClass.ScoreCreationType.Random);

			yield return MapLevelClick (1);
			yield return Wait.ObjectEnabled("UI/StartLevel/backbox_dialog_green", 20f);
			yield return Wait.TextMeshProEquals ("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)0/CCLabelBMFontv2", "You", 20f);
			yield return Wait.TextMeshProEquals ("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)0/CCLabelBMFontv2_1", @"\d{1,6}", 20f, true);
			yield return Wait.TextMeshProEquals ("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)0/Avatar/CCLabelBMFontv2", "1", 20f);
			yield return Wait.TextMeshProEquals ("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)1/CCLabelBMFontv2", "In App Friend 4", 20f);
			yield return Wait.TextMeshProEquals ("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)1/CCLabelBMFontv2_1", @"\d{1,4}", 20f, true);
			yield return Wait.TextMeshProEquals ("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)1/Avatar/CCLabelBMFontv2", "2", 20f);
			yield return Wait.TextMeshProEquals ("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)2/CCLabelBMFontv2", "In App Friend 3", 20f);
			yield return Wait.TextMeshProEquals ("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)2/CCLabelBMFontv2_1", @"\d{1,4}", 20f, true);
			yield return Wait.TextMeshProEquals ("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)2/Avatar/CCLabelBMFontv2", "3", 20f);
			yield return Wait.TextMeshProEquals ("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)3/CCLabelBMFontv2", "In App Friend 2", 20f);
			yield return Wait.TextMeshProEquals ("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)3/CCLabelBMFontv2_1", @"\d{1,4}", 20f, true);
			yield return Wait.TextMeshProEquals ("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)3/Avatar/CCLabelBMFontv2", "4", 20f);
			yield return Wait.TextMeshProEquals ("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)4/CCLabelBMFontv2", "In App Friend 1", 20f);
			yield return Wait.TextMeshProEquals ("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)4/CCLabelBMFontv2_1", @"\d{1,4}", 20f, true);
			yield return Wait.TextMeshProEquals ("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)4/Avatar/CCLabelBMFontv2", "5", 20f);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_startLevelClose, 0f, 20f);
			// Level 1 is reopened right after its dialog closes, so StartLevel can play it for the
			// success-screen check.
			yield return MapLevelClick (1);

			yield return StartLevel ();
			yield return GameplayLevel1TutorialCheckComplete ();
			yield return Interact.CompleteLevelAfterSeconds (3);

			yield return Wait.ObjectEnabled ("UI/LevelSuccess/TopScoresArea/Scroll", 20f);
			// On the success dialog, You is at rank 1 and friends 4 to 1 at ranks 2 to 5, the same
			// order as the start dialog after progress 22.
			yield return Wait.TextMeshProEquals ("UI/LevelSuccess/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)0/CCLabelBMFontv2", "You", 20f);
			yield return Wait.TextMeshProEquals ("UI/LevelSuccess/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)0/CCLabelBMFontv2_1", @"\d{1,6}", 20f, true);
			yield return Wait.TextMeshProEquals ("UI/LevelSuccess/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)0/Avatar/CCLabelBMFontv2", "1", 20f);
			yield return Wait.TextMeshProEquals ("UI/LevelSuccess/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)1/CCLabelBMFontv2", "In App Friend 4", 20f);
			yield return Wait.TextMeshProEquals ("UI/LevelSuccess/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)1/CCLabelBMFontv2_1", @"\d{1,4}", 20f, true);
			yield return Wait.TextMeshProEquals ("UI/LevelSuccess/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)1/Avatar/CCLabelBMFontv2", "2", 20f);
			yield return Wait.TextMeshProEquals ("UI/LevelSuccess/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)2/CCLabelBMFontv2", "In App Friend 3", 20f);
			yield return Wait.TextMeshProEquals ("UI/LevelSuccess/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)2/CCLabelBMFontv2_1", @"\d{1,4}", 20f, true);
			yield return Wait.TextMeshProEquals ("UI/LevelSuccess/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)2/Avatar/CCLabelBMFontv2", "3", 20f);
			yield return Wait.TextMeshProEquals ("UI/LevelSuccess/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)3/CCLabelBMFontv2", "In App Friend 2", 20f);
			yield return Wait.TextMeshProEquals ("UI/LevelSuccess/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)3/CCLabelBMFontv2_1", @"\d{1,4}", 20f, true);
			yield return Wait.TextMeshProEquals ("UI/LevelSuccess/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)3/Avatar/CCLabelBMFontv2", "4", 20f);
			yield return Wait.TextMeshProEquals ("UI/LevelSuccess/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)4/CCLabelBMFontv2", "In App Friend 1", 20f);
			yield return Wait.TextMeshProEquals ("UI/LevelSuccess/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)4/CCLabelBMFontv2_1", @"\d{1,4}", 20f, true);
			yield return Wait.TextMeshProEquals ("UI/LevelSuccess/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)4/Avatar/CCLabelBMFontv2", "5", 20f);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext, 0f, 20f);      

			yield return MapLevelClick (1);
			yield return StartLevel ();
			yield return GameplayLevel1TutorialCheckComplete ();
			yield return Interact.FailLevelAfterSeconds (3f);
			// Giving up on the out-of-moves dialog leads to End_Failed, whose leaderboard repeats
			// that five-row order.
			yield return Interact.ObsoleteWaitClickAndDelay(btn_outOfMovesGiveUp, 0f, 20f);
			yield return Wait.ObjectEnabled ("UI/End_Failed/backbox_dialog_green", 20f);
			yield return Wait.TextMeshProEquals ("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)0/CCLabelBMFontv2", "You", 20f);
			yield return Wait.TextMeshProEquals ("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)0/CCLabelBMFontv2_1", @"\d{1,6}", 20f, true);
			yield return Wait.TextMeshProEquals ("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)0/Avatar/CCLabelBMFontv2", "1", 20f);
			yield return Wait.TextMeshProEquals ("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)1/CCLabelBMFontv2", "In App Friend 4", 20f);
			yield return Wait.TextMeshProEquals ("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)1/CCLabelBMFontv2_1", @"\d{1,4}", 20f, true);
			yield return Wait.TextMeshProEquals ("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)1/Avatar/CCLabelBMFontv2", "2", 20f);
			yield return Wait.TextMeshProEquals ("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)2/CCLabelBMFontv2", "In App Friend 3", 20f);
			yield return Wait.TextMeshProEquals ("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)2/CCLabelBMFontv2_1", @"\d{1,4}", 20f, true);
			yield return Wait.TextMeshProEquals ("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)2/Avatar/CCLabelBMFontv2", "3", 20f);
			yield return Wait.TextMeshProEquals ("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)3/CCLabelBMFontv2", "In App Friend 2", 20f);
			yield return Wait.TextMeshProEquals ("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)3/CCLabelBMFontv2_1", @"\d{1,4}", 20f, true);
			yield return Wait.TextMeshProEquals ("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)3/Avatar/CCLabelBMFontv2", "4", 20f);
			yield return Wait.TextMeshProEquals ("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)4/CCLabelBMFontv2", "In App Friend 1", 20f);
			yield return Wait.TextMeshProEquals ("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)4/CCLabelBMFontv2_1", @"\d{1,4}", 20f, true);
			yield return Wait.TextMeshProEquals ("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)4/Avatar/CCLabelBMFontv2", "5", 20f);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_endFailedBtnX, 2f, 20f);

			yield return Interact.UpdateProgress (9, 
				Interact.UpdateProgressClass.ScoreCreationType.Random);

			yield return MapLevelClick (9);
			yield return StartLevel ();
			yield return Interact.FailLevelAfterSeconds (3f);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_outOfMovesGiveUp, 0f, 20f);
			yield return Wait.ObjectEnabled ("UI/End_Failed/backbox_dialog_green", 20f);

			// With progress at 9, level 9's failed dialog lists In App Friend 4 to 2 at ranks 1 to
			// 3 with up to five digits each, and no You row is checked.
			yield return Wait.TextMeshProEquals ("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)0/CCLabelBMFontv2", "In App Friend 4", 20f);
			yield return Wait.TextMeshProEquals ("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)0/CCLabelBMFontv2_1", @"\d{1,5}", 20f, true);
			yield return Wait.TextMeshProEquals ("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)0/Avatar/CCLabelBMFontv2", "1", 20f);	
			yield return Wait.TextMeshProEquals ("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)1/CCLabelBMFontv2", "In App Friend 3", 20f);
			yield return Wait.TextMeshProEquals ("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)1/CCLabelBMFontv2_1", @"\d{1,5}", 20f, true);
			yield return Wait.TextMeshProEquals ("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)1/Avatar/CCLabelBMFontv2", "2", 20f);	
			yield return Wait.TextMeshProEquals ("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)2/CCLabelBMFontv2", "In App Friend 2", 20f);
			yield return Wait.TextMeshProEquals ("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)2/CCLabelBMFontv2_1", @"\d{1,5}", 20f, true);
			yield return Wait.TextMeshProEquals ("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)2/Avatar/CCLabelBMFontv2", "3", 20f);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_endFailedBtnX, 0f, 20f);

			yield return Interact.UpdateProgress (3, 
				Interact.UpdateProgressClass.ScoreCreationType.Random);

			// With progress at 3, level 3 is quit through pause after the tutorial opener. The
			// failed dialog shows friends 4 to 1 at ranks 1 to 4 and no You row.
			yield return MapLevelClick (3);
			yield return StartLevel ();
			yield return Interact.SwipeCell (3, 6, Interact.SwipeCellClass.SwipeDirection.Right, true, 0f);
			yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/3_2(Clone)/CCBFile/3_2_content/btn/Btn_Ok_Ftf", 0f, 20f);
			// The pause button is tapped by its full in-level path, followed by btn_pausedQuit.
			yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/btn pause/Btn_Pause", 0f, 20f);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_pausedQuit, 0f, 20f);

			yield return Wait.ObjectEnabled ("UI/End_Failed/backbox_dialog_green", 20f);
			yield return Wait.TextMeshProEquals ("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)0/CCLabelBMFontv2", "In App Friend 4", 20f);
			yield return Wait.TextMeshProEquals ("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)0/CCLabelBMFontv2_1", @"\d{1,4}", 20f, true);
			yield return Wait.TextMeshProEquals ("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)0/Avatar/CCLabelBMFontv2", "1", 20f);
			yield return Wait.TextMeshProEquals ("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)1/CCLabelBMFontv2", "In App Friend 3", 20f);
			yield return Wait.TextMeshProEquals ("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)1/CCLabelBMFontv2_1", @"\d{1,4}", 20f, true);
			yield return Wait.TextMeshProEquals ("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)1/Avatar/CCLabelBMFontv2", "2", 20f);
			yield return Wait.TextMeshProEquals ("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)2/CCLabelBMFontv2", "In App Friend 2", 20f);
			yield return Wait.TextMeshProEquals ("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)2/CCLabelBMFontv2_1", @"\d{1,4}", 20f, true);
			yield return Wait.TextMeshProEquals ("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)2/Avatar/CCLabelBMFontv2", "3", 20f);
			yield return Wait.TextMeshProEquals ("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)3/CCLabelBMFontv2", "In App Friend 1", 20f);
			yield return Wait.TextMeshProEquals ("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)3/CCLabelBMFontv2_1", @"\d{1,4}", 20f, true);
			yield return Wait.TextMeshProEquals ("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)3/Avatar/CCLabelBMFontv2", "4", 20f);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_endFailedBtnX, 0f, 20f);

			yield return Interact.UpdateProgress (4, 
				Interact.UpdateProgressClass.ScoreCreationType.Random);

			// Progress 4 and the same level-3 quit: now You leads at rank 1 and the four friends
			// follow at ranks 2 to 5.
			yield return MapLevelClick (3);
			yield return StartLevel ();
			yield return Interact.SwipeCell (3, 6, Interact.SwipeCellClass.SwipeDirection.Right, true, 0f);
			yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/3_2(Clone)/CCBFile/3_2_content/btn/Btn_Ok_Ftf", 0f, 20f);
			yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/btn pause/Btn_Pause", 0f, 20f);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_pausedQuit, 0f, 20f);

			yield return Wait.ObjectEnabled ("UI/End_Failed/backbox_dialog_green", 20f);
			yield return Wait.TextMeshProEquals ("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)0/CCLabelBMFontv2", "You", 20f);
			yield return Wait.TextMeshProEquals ("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)0/CCLabelBMFontv2_1", @"\d{1,6}", 20f, true);
			yield return Wait.TextMeshProEquals ("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)0/Avatar/CCLabelBMFontv2", "1", 20f);
			yield return Wait.TextMeshProEquals ("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)1/CCLabelBMFontv2", "In App Friend 4", 20f);
			yield return Wait.TextMeshProEquals ("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)1/CCLabelBMFontv2_1", @"\d{1,4}", 20f, true);
			yield return Wait.TextMeshProEquals ("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)1/Avatar/CCLabelBMFontv2", "2", 20f);
			yield return Wait.TextMeshProEquals ("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)2/CCLabelBMFontv2", "In App Friend 3", 20f);
			yield return Wait.TextMeshProEquals ("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)2/CCLabelBMFontv2_1", @"\d{1,4}", 20f, true);
			yield return Wait.TextMeshProEquals ("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)2/Avatar/CCLabelBMFontv2", "3", 20f);
			yield return Wait.TextMeshProEquals ("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)3/CCLabelBMFontv2", "In App Friend 2", 20f);
			yield return Wait.TextMeshProEquals ("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)3/CCLabelBMFontv2_1", @"\d{1,4}", 20f, true);
			yield return Wait.TextMeshProEquals ("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)3/Avatar/CCLabelBMFontv2", "4", 20f);
			yield return Wait.TextMeshProEquals ("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)4/CCLabelBMFontv2", "In App Friend 1", 20f);
			yield return Wait.TextMeshProEquals ("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)4/CCLabelBMFontv2_1", @"\d{1,4}", 20f, true);
			yield return Wait.TextMeshProEquals ("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)4/Avatar/CCLabelBMFontv2", "5", 20f);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_endFailedBtnX, 0f, 20f);
			yield return Wait.Seconds(1f);

			Interact.SaveFPS("Launch_Online_FacebookLogin_LevelLeaderboards_C26188_check user and user's friends score on Level Failed/Success Dialog Level Leaderboards");
		}

		/// <summary>
		/// Logs in with five friends at progress 9 and taps one leaderboard heart on each of level
		/// 9's start, failed and success dialogs. Each tapped heart must become disabled. The tiles
		/// used are index 0, 1 and 3 respectively.
		/// </summary>
		[Timeout (2000000)][EditorResolution(750, 1334)][UnityTest][SmokeTest]public IEnumerator Launch_Online_FacebookLogin_LevelLeaderboards_C26189()
		{
			yield return ResetState();
			Interact.ResetFPS();
			yield return LoginToFB (5, 1); //5 Friends
			yield return Interact.UpdateProgress (9, 
				Interact.UpdateProgressClass.ScoreCreationType.Random);

			yield return MapLevelClick (9);
			yield return Wait.ObjectEnabled("UI/StartLevel/backbox_dialog_green", 20f);
			yield return Wait.ObjectEnabled ("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)0/Btn_Heart", 20f);
			yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)0/Btn_Heart", 0f, 20f);
			// The heart going disabled after its tap is the only sign this scenario reads that the
			// request was sent.
			yield return Wait.ObjectDisabled ("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)0/Btn_Heart", 20f);

			yield return Interact.ObsoleteWaitClickAndDelay(btn_play, 0f, 20f);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_go, 0f, 20f);

			yield return Interact.FailLevelAfterSeconds (3f);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_outOfMovesGiveUp, 0f, 20f);

			//Ask for lives on Level Failed Dialog
			yield return Wait.ObjectEnabled ("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)1/Btn_Heart", 20f);
			yield return Interact.ObsoleteWaitClickAndDelay("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)1/Btn_Heart", 0f, 20f);
			yield return Wait.ObjectDisabled ("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)1/Btn_Heart", 20f);

			//Go back Level
			yield return Interact.ObsoleteWaitClickAndDelay(btn_endFailedReplay, 0f, 20f);		
			// Replay from the failed dialog lands on the start dialog, which StartLevel then takes
			// into the level.
			yield return StartLevel ();
			yield return Interact.CompleteLevelAfterSeconds (3);

			//Ask for lives on Level Success Dialog
			yield return Wait.ObjectEnabled ("UI/LevelSuccess/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)3/Btn_Heart", 20f);
			yield return Interact.ObsoleteWaitClickAndDelay("UI/LevelSuccess/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)3/Btn_Heart", 0f, 20f);
			yield return Wait.ObjectDisabled ("UI/LevelSuccess/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)3/Btn_Heart", 20f);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext, 0f, 20f);

			//Wait until game start new event...
			yield return Wait.AvatarMovementCompleted (20f, true);
			yield return Wait.Seconds(1f);

			Interact.SaveFPS("Launch_Online_FacebookLogin_LevelLeaderboards_C26189_check user and user's friends score on Level Start Dialog Level Leaderboards");
		}

		/// <summary>
		/// With two friends, opens the social screen, waits for the Send Lives text and taps the
		/// button. Only the button's presence and text are checked, not any outcome of the tap.
		/// </summary>
		[Timeout (2000000)][EditorResolution(750, 1334)][UnityTest][SmokeTest]public IEnumerator Launch_Online_FacebookLogin_SendLives_C65241()
		{
			yield return ResetState();
			Interact.ResetFPS();

			yield return LoginToFB (2, 1);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_social, 0f, 20f);
			yield return Wait.ObjectEnabled ("UIMainMenus/SocialScreen/BGArt", 20f);
			yield return Wait.TextMeshProEquals ("UIMainMenus/SocialScreen/Messages/ButtonArea/BtnSendLives/Text", "Send Lives", 20f);
			yield return Interact.ObsoleteWaitClickAndDelay("UIMainMenus/SocialScreen/Messages/ButtonArea/BtnSendLives", 0, 20f);

			yield return Interact.ObsoleteWaitClickAndDelay(btn_map, 0f, 20f); //Ignore in view
			yield return Wait.Seconds(1f);

			Interact.SaveFPS("Launch_Online_FacebookLogin_SendLives_C65241_check Send Lives on Message Social Screen");
		}

		/// <summary>
		/// Logs in with LoginToFB(2, 2), empties lives and opens level 2 so play raises the
		/// get-lives dialog, then asks friends twice. The first picker lists In App Friend 0 and 1.
		/// After friend 0 is sent a request, the reopened picker starts with In App Friend 1.
		/// </summary>
		[Timeout (2000000)][EditorResolution(750, 1334)][UnityTest][SmokeTest]public IEnumerator Launch_Online_FacebookLogin_AskForLives_C26177()
		{
			yield return ResetState();
			Interact.ResetFPS();
			yield return LoginToFB (2,2);

			Interact.SetHearts (0);
			yield return Interact.UpdateProgress (2, 
				Interact.UpdateProgressClass.ScoreCreationType.Random);
			yield return MapLevelClick (2);

			yield return Interact.ObsoleteWaitClickAndDelay(btn_play, 0, 20f);
			yield return WaitUntilDialogIsShown ("UI/GetLives");

			// The get-lives title is checked as "GET LIVES!" before Ask Friends is tapped.
			Check.TextMeshProEquals ("UI/GetLives/CCLabelBMFontv2_1", "GET LIVES!");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/GetLives/btn ask friends/Btn_AskFriends", 0, 20f);
			yield return WaitUntilDialogIsShown ("UI/FriendPickerDialog");

			Check.TextMeshProEquals ("UI/FriendPickerDialog/CCLabelBMFontv2", "ASK FOR LIVES!");
			Check.TextMeshProEquals ("UI/FriendPickerDialog/scroll_area/Placeholder/FriendPickerLine(Clone)0/CCLabelBMFontv2", "In App Friend 0");
			Check.TextMeshProEquals ("UI/FriendPickerDialog/scroll_area/Placeholder/FriendPickerLine(Clone)1/CCLabelBMFontv2", "In App Friend 1");
			//Select Friend & Send
			yield return Interact.ObsoleteWaitClickAndDelay("UI/FriendPickerDialog/scroll_area/Placeholder/FriendPickerLine(Clone)0/CheckMarkBox_Messages", 0, 20f);
			// Send follows the tap on the first line's check box.
			yield return Interact.ObsoleteWaitClickAndDelay("UI/FriendPickerDialog/CCBFile/Btn_Send", 0, 20f);

			//Again
			yield return Interact.ObsoleteWaitClickAndDelay("UI/GetLives/btn ask friends/Btn_AskFriends", 0, 20f);
			yield return WaitUntilDialogIsShown ("UI/FriendPickerDialog");
			// Friend 1 now sits at line index 0, so a friend who was just asked no longer fills
			// the first line.
			Check.TextMeshProEquals ("UI/FriendPickerDialog/scroll_area/Placeholder/FriendPickerLine(Clone)0/CCLabelBMFontv2", "In App Friend 1");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/FriendPickerDialog/btn x/Btn_X", 0, 20f); //close without send life
			yield return Interact.ObsoleteWaitClickAndDelay(btn_getLivesBtnX, 0, 20f);

			yield return Interact.ObsoleteWaitClickAndDelay(btn_startLevelClose, 2f, 20f); //we do not close page now. Mark to click 2 times...
			// Lives go to 1 after backing out, so the closing level-2 helper has a life to spend
			// on start.
			Interact.SetHearts (1);

			yield return GameplayLevel2TutorialCompletePause ();
			yield return Wait.Seconds(1f);

			Interact.SaveFPS("Launch_Online_FacebookLogin_AskForLives_C26177_check prompt the user to ask for lives on the Ask for Lives dialog");
		}

		[Timeout (2000000)][EditorResolution(750, 1334)]
		public IEnumerator Launch_Online_FacebookLogin_AskForLives_C26178()
		{
			// Logs in through a fake success layer built with 60 and 10 as extra arguments instead
			// of LoginToFB. With 0 lives, it opens the friend picker from the get-lives dialog and
			// taps Send without ticking any line.
			yield return ResetState();
			Interact.ResetFPS();

			Interact.SetHearts (0);
			yield return Interact.ReplaceWithFakeFB (TestFB.LoginResult.Success, 60, 10);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_social, 0f, 20f);				
			yield return Interact.ObsoleteWaitClickAndDelay(btn_socialFBLogin, 0f, 20f);

			// ObjectDisabledOrNotExist accepts the login spinner either hidden or removed, so the
			// scenario continues in both cases.
			yield return Wait.ObjectDisabledOrNotExist ("UI/FBInProgress/CCBFile/LoadingSpinnerGetGold/spinner_arrows", 20f);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_map, 0f, 20f);
			yield return Interact.UpdateProgress (2, 
				Interact.UpdateProgressClass.ScoreCreationType.Random);

			yield return MapLevelClick (2);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_play, 0, 20f);

			yield return Wait.ObjectEnabled ("UI/GetLives/backbox_dialog_green", 20f);
			Check.TextMeshProEquals ("UI/GetLives/CCLabelBMFontv2_1", "GET LIVES!");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/GetLives/btn ask friends/Btn_AskFriends", 0, 20f);

			yield return Wait.ObjectEnabled ("UI/FriendPickerDialog/backbox_dialog_green", 20f);
			Check.TextMeshProEquals ("UI/FriendPickerDialog/CCLabelBMFontv2", "ASK FOR LIVES!");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/FriendPickerDialog/CCBFile/Btn_Send", 0, 20f);

			yield return Interact.ObsoleteWaitClickAndDelay(btn_getLivesBtnX, 0, 20f);				
			yield return Interact.ObsoleteWaitClickAndDelay(btn_startLevelClose, 0, 20f); //we do not close page now. Mark to click 2 times...

			yield return Wait.Seconds(1f);
			Interact.SaveFPS("Launch_Online_FacebookLogin_AskForLives_C26178_check prompt the user to ask for lives on the Ask for Lives dialog");
		}

		/// <summary>
		/// Watches the social callout icon on the bottom bar: shown after reset, hidden once the
		/// social screen has been opened, and still hidden back on the map. It then logs in through
		/// a fake with 0 and 0, logs out, and logs in again from the message list header with 10
		/// and 5.
		/// </summary>
		[Timeout (2000000)][EditorResolution(750, 1334)]
		public IEnumerator Launch_Online_FacebookLogin_MessageCenter_C65245()
		{
			//Bottom bar test.
			yield return ResetState();
			Interact.ResetFPS();

			yield return Wait.ObjectEnabled ("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup", 20f);
			Check.CheckEnabled ("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnSocial/SocialCalloutFB/Icon", true);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_social, 0f, 20f);
			yield return Wait.ObjectEnabled ("UIMainMenus/SocialScreen/BGArt", 20f);
			// The callout is waited into the disabled state after the social screen opens and is
			// expected to stay that way on the map.
			yield return Wait.ObjectDisabled ("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnSocial/SocialCalloutFB/Icon", 20f);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_map, 0f, 20f);
			yield return Wait.ObjectEnabled ("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup", 20f);
			yield return Wait.ObjectDisabled ("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnSocial/SocialCalloutFB/Icon", 20f);

			//Login
			yield return Interact.ReplaceWithFakeFB (TestFB.LoginResult.Success, 0, 0);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_social, 0f, 20f);				
			yield return Interact.ObsoleteWaitClickAndDelay(btn_socialFBLogin, 0f, 20f);
			yield return Wait.ObjectDisabledOrNotExist ("UI/FBInProgress/CCBFile/LoadingSpinnerGetGold/spinner_arrows", 20f);

			//Back to Main screen - does not have SocialScreen
			yield return Wait.ObjectEnabled (btn_social, 20f);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_map, 0f, 20f);				
			// The first fake is undone before a second one with different arguments is installed.
			yield return Interact.RestoreNormalFBAndLogout ();

			yield return Interact.ReplaceWithFakeFB (TestFB.LoginResult.Success, 10, 5);	
			yield return Interact.ObsoleteWaitClickAndDelay(btn_social, 0f, 20f);

			// This login button sits in the message list's Facebook header rather than the prompt
			// behind btn_socialFBLogin, so its full path is given.
			yield return Interact.ObsoleteWaitClickAndDelay("UIMainMenus/SocialScreen/Messages/MessageItems/scroll_area/Placeholder/FacebookLoginLineSocialScreen(Clone)FacebookHeader/LoginButton/Btn_Login", 0f, 20f);
			// All four taps use the same unindexed path, MessagesLine(Clone)LifeGift, unlike the
			// LifeGift0 to LifeGift2 lines used by the other message scenarios.
			yield return Interact.ObsoleteWaitClickAndDelay("UIMainMenus/SocialScreen/Messages/MessageItems/scroll_area/Placeholder/MessagesLine(Clone)LifeGift/Btn_Check", 0f, 20f);
			yield return Interact.ObsoleteWaitClickAndDelay("UIMainMenus/SocialScreen/Messages/MessageItems/scroll_area/Placeholder/MessagesLine(Clone)LifeGift/Btn_Check", 0f, 20f);
			yield return Interact.ObsoleteWaitClickAndDelay("UIMainMenus/SocialScreen/Messages/MessageItems/scroll_area/Placeholder/MessagesLine(Clone)LifeGift/Btn_Check", 0f, 20f);
			yield return Interact.ObsoleteWaitClickAndDelay("UIMainMenus/SocialScreen/Messages/MessageItems/scroll_area/Placeholder/MessagesLine(Clone)LifeGift/Btn_Check", 0f, 20f);

			yield return Wait.Seconds(1f);
			Interact.SaveFPS("Launch_Online_FacebookLogin_MessageCenter_C65245_check bottom bar icon functionality");
		}

		[Timeout (2000000)][EditorResolution(750, 1334)][UnityTest][SmokeTest]public IEnumerator Launch_Online_FacebookLogin_MessageCenter_C26174()
		{
			// Logs in with LoginToFB(4, 1), opens the social screen, and accepts the first life
			// message. The line's description must differ after the check tap.
			yield return ResetState();
			Interact.ResetFPS();
			yield return LoginToFB (4, 1);

			yield return Interact.ObsoleteWaitClickAndDelay(btn_social, 0f, 20f);
			yield return Wait.ObjectEnabled ("UIMainMenus/SocialScreen/BGArt", 20f);

			yield return Wait.ObjectEnabled ("UIMainMenus/SocialScreen/Messages/MessageItems/scroll_area/Placeholder/MessagesLine(Clone)LifeGift0/Avatar", 20f);
			Check.TextMeshProEquals ("UIMainMenus/SocialScreen/Messages/MessageItems/scroll_area/Placeholder/MessagesLine(Clone)LifeGift0/Description", "In needs a life! Help them out!");
			// The check tap is what changes the description. The next line asserts it no longer
			// matches the original text.
			yield return Interact.ObsoleteWaitClickAndDelay("UIMainMenus/SocialScreen/Messages/MessageItems/scroll_area/Placeholder/MessagesLine(Clone)LifeGift0/Btn_Check", 2f, 20f);

			Check.TextMeshProNotEquals ("UIMainMenus/SocialScreen/Messages/MessageItems/scroll_area/Placeholder/MessagesLine(Clone)LifeGift0/Description", "In needs a life! Help them out!");
			yield return Interact.ObsoleteWaitClickAndDelay(btn_map, 0f, 20f);
			yield return Wait.Seconds(1f);

			Interact.SaveFPS("Launch_Online_FacebookLogin_MessageCenter_C26174_check Ask for Life message and accept it");
		}

		[Timeout (2000000)][EditorResolution(750, 1334)][UnityTest][SmokeTest]public IEnumerator Launch_Online_FacebookLogin_MessageCenter_C26175()
		{
			// With LoginToFB(4, 2) and lives at 4, accepting the LifeGift1 gift raises lives to 4
			// + 1 = 5. The LifeGift2 gift is then accepted with lives already full: its line must
			// disappear and the label must stay at 5.
			yield return ResetState();
			Interact.ResetFPS();
			yield return LoginToFB (4, 2);

			Interact.SetHearts (4);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_social, 0f, 20f);

			yield return Wait.ObjectEnabled ("UIMainMenus/SocialScreen/BGArt", 20f);
			yield return Wait.ObjectEnabled ("UIMainMenus/SocialScreen/Messages/MessageItems/scroll_area/Placeholder/MessagesLine(Clone)LifeGift1/Avatar", 20f);
			Check.TextMeshProEquals ("UIMainMenus/SocialScreen/Messages/MessageItems/scroll_area/Placeholder/MessagesLine(Clone)LifeGift1/Description", "In gave you a life!");
			yield return Interact.ObsoleteWaitClickAndDelay("UIMainMenus/SocialScreen/Messages/MessageItems/scroll_area/Placeholder/MessagesLine(Clone)LifeGift1/Btn_Check", 2f, 20f);
			Check.TextMeshProNotEquals ("UIMainMenus/SocialScreen/Messages/MessageItems/scroll_area/Placeholder/MessagesLine(Clone)LifeGift1/Description", "In gave you a life!");

			yield return Wait.TextMeshProEquals (ui_livesAmountLabel, "5", 20f);
			//Accept difference
			yield return Interact.ObsoleteWaitClickAndDelay("UIMainMenus/SocialScreen/Messages/MessageItems/scroll_area/Placeholder/MessagesLine(Clone)LifeGift2/Btn_Check", 2f, 20f);
			// DoesNotExist on the description confirms the second gift line is removed after its
			// check tap, even though no life could be added.
			Check.DoesNotExist ("UIMainMenus/SocialScreen/Messages/MessageItems/scroll_area/Placeholder/MessagesLine(Clone)LifeGift2/Description");

			yield return Wait.TextMeshProEquals (ui_livesAmountLabel, "5", 20f);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_map, 0f, 20f);
			yield return Wait.Seconds(1f);

			Interact.SaveFPS("Launch_Online_FacebookLogin_MessageCenter_C26175_check accepting Ask for Life message and ");
		}

		[Timeout (2000000)][EditorResolution(750, 1334)][UnityTest][SmokeTest]public IEnumerator Launch_Online_FacebookLogin_MessageCenter_C26176()
		{
			// With two friends and lives at 3, Accept All is expected to fill lives to 5 and show
			// Full. The check covers the 5 − 3 = 2 missing lives as a total, not per message.
			yield return ResetState();
			Interact.ResetFPS();
			yield return LoginToFB (2, 1); //2 Friends

			Interact.SetHearts (3);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_social, 0f, 20f);
			yield return Wait.ObjectEnabled ("UIMainMenus/SocialScreen/BGArt", 20f);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_socialAcceptAll, 2f, 20f);

			Check.TextMeshProEquals (ui_livesAmountLabel, "5");
			Check.TextMeshProEquals (ui_livesCounter, "Full");
			yield return Interact.ObsoleteWaitClickAndDelay(btn_map, 0f, 20f);
			yield return Wait.Seconds(1f);
			Interact.SaveFPS("Launch_Online_FacebookLogin_MessageCenter_C26176_check Ask for Life and Sent Life messages should be collected when tap Accept All button");
		}

		[Timeout (2000000)][EditorResolution(750, 1334)][UnityTest][SmokeTest]public IEnumerator Launch_Online_FacebookLogin_FacebookInterstitialDialog_C26183()
		{
			// Unlocks level 10 and completes it five times to see what follows Next. Twice while
			// logged out, the play-with-friends dialog is declined. After LoginToFB no decline
			// follows. After a logout its Login button is used with a fake success. After a second
			// logout it is declined again.
			yield return ResetState();
			Interact.ResetFPS();

			yield return Interact.UpdateProgress (10, 
				Interact.UpdateProgressClass.ScoreCreationType.Random);
			yield return MapLevelClick (10);
			yield return StartLevel ();
			yield return Interact.CompleteLevelAfterSeconds (3);

			yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext, 0f, 20f);

			yield return Wait.ObjectEnabled ("UI/PlayWithFriends/backbox_dialog_green", 20f);
			// The title, the body text with its trailing space, the images and both buttons are
			// checked only the first time the dialog appears.
			Check.TextMeshProEquals ("UI/PlayWithFriends/CCLabelBMFontv2", "PLAY WITH FRIENDS");
			Check.TextMeshProEquals ("UI/PlayWithFriends/CCLabelBMFontv2_1", "Want FREE lives and Boosts? Connect with Facebook for more fun! ");
			Check.CheckEnabled ("UI/PlayWithFriends/graphic_play_with_friends", true);
			Check.CheckEnabled ("UI/PlayWithFriends/friends_heart", true);
			Check.CheckEnabled ("UI/PlayWithFriends/backbox_dialog_red", true);
			Check.CheckEnabled ("UI/PlayWithFriends/btn_no_thanks/Btn_PWF_NoThanks", true);
			Check.CheckEnabled ("UI/PlayWithFriends/btn_login/Btn_PWF_Login", true);

			yield return Interact.ObsoleteWaitClickAndDelay("UI/PlayWithFriends/btn_no_thanks/Btn_PWF_NoThanks", 0f, 20f);
			yield return MapLevelClick (10);

			yield return StartLevel ();
			yield return Interact.CompleteLevelAfterSeconds (3);

			yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext, 2f, 20f);
			yield return Interact.ObsoleteWaitClickAndDelay("UI/PlayWithFriends/btn_no_thanks/Btn_PWF_NoThanks", 2f, 20f);
			// Login comes after the second decline. The third Next is not followed by a No Thanks
			// tap.
			yield return LoginToFB (2, 1);
			yield return MapLevelClick (10);

			yield return StartLevel ();
			yield return Interact.CompleteLevelAfterSeconds (3);

			yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext, 2f, 20f);
			yield return Interact.RestoreNormalFBAndLogout ();
			yield return MapLevelClick (10);
			yield return StartLevel ();

			yield return Interact.CompleteLevelAfterSeconds (3);

			yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext, 2f, 20f);
			// The fake is installed after the logout and before Login is tapped on the dialog. The
			// spinner is waited out and the session logged out again before the last round.
			yield return Interact.ReplaceWithFakeFB (TestFB.LoginResult.Success, 2, 1);
			yield return Interact.ObsoleteWaitClickAndDelay("UI/PlayWithFriends/btn_login/Btn_PWF_Login", 2f, 20f);
			yield return Wait.ObjectDisabledOrNotExist ("UI/FBInProgress/CCBFile/LoadingSpinnerGetGold/spinner_arrows", 20f);
			yield return Interact.RestoreNormalFBAndLogout ();
			yield return MapLevelClick (10);
			yield return StartLevel ();
			yield return Interact.CompleteLevelAfterSeconds (3);

			yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext, 0f, 20f);

			// The final No Thanks tap is what the closing check rests on: logged out again, the
			// dialog must be present after level 10's success.
			yield return Interact.ObsoleteWaitClickAndDelay("UI/PlayWithFriends/btn_no_thanks/Btn_PWF_NoThanks", 0f, 20f);
			yield return Wait.Seconds(1f);
			Interact.SaveFPS("Launch_Online_FacebookLogin_FacebookInterstitialDialog_C26183_check FB Login Interstitial dialog after level 10");
		}
		#endregion
	}
}
