/*
 * Drives the game's main menu through scripted Unity play-mode coroutine tests that click objects,
 * wait on them and assert their state. Every test opens with ResetState and ResetFPS. It then sets
 * progress, hearts, boosters or scrolls through Interact, moves between screens by clicking button
 * fields or hierarchy paths, and asserts through Check, Wait and AsyncCheck. Every test ends with
 * a one-second wait and a SaveFPS call labelled with the test name and a short description. Steps
 * run strictly in order, because each yield return suspends the coroutine until the yielded wait
 * or nested coroutine has finished. Plain Check calls run in the same frame and are not yielded,
 * so a test awaits the screen or dialog first when its content must exist before the checks.
 */
using System.Collections;
using SyleRex.UITestTools;
using UnityEngine;

/// <summary>
/// UIHFV-2824 "User Interface Revision"
/// 
/// </summary>
namespace GallaRia.AllFeatures
{  
	/// <summary>
	/// Holds five coroutine tests covering the top resource bar, the bottom navigation bar, its
	/// callouts, the gold shop and the modified shop. The button fields, the Interact, Check, Wait
	/// and AsyncCheck helpers, and ResetState, MapLevelClick, StartLevel and CheckDialogStore are
	/// not declared in this class.
	/// </summary>
	public class UserInterfaceRevision : TestBase
	{
		/// <summary>
		/// Calls the TestBase constructor with no arguments and adds nothing. Per-test state comes
		/// from the ResetState call at the top of each test, not from construction.
		/// </summary>
		public UserInterfaceRevision() : base()
		{

		}

		/// <summary>
		/// All five tests carry the same attributes. UnityTest runs the method as a coroutine
		/// across frames. Timeout(2000000) gives NUnit 2,000,000 ms, about 33 minutes, before it
		/// fails the test. EditorResolution gets 750 by 1334 in every test, so the hierarchy paths
		/// below are asserted under one setting.
		/// </summary>
		[UnityTest, Timeout(2000000), EditorResolution(750, 1334)]
		public IEnumerator UserInterfaceRevision_V1_TopResourceBar_C51244()
		{		
			// ResetState is yielded, so the reset finishes before ResetFPS runs. All tests here
			// open with this pair in this order.
			yield return ResetState();
            Interact.ResetFPS();			

			// Progress is set with 19 and Random score creation before any assertion. The expected
			// counter texts below, "Full" and "5" for lives and "0" for gold and cherries, are
			// read against the state left by the reset and this call.
			yield return Interact.UpdateProgress(19, Interact.UpdateProgressClass.ScoreCreationType.Random);

            // Each resource in the top bar gets the same steps: its icon must be enabled, its
            // counter must show the expected text, and then each element is clicked. The clicks
            // are not yielded and no check follows them, so they only exercise the click without
            // asserting a response.
            Check.CheckEnabled(ui_livesIcon, true);
            Check.TextMeshProEquals(ui_livesCounter, "Full", false);
            Check.TextMeshProEquals(ui_livesAmountLabel, "5", false);
            Interact.Click(ui_livesIcon);
            Interact.Click(ui_livesCounter);
            Interact.Click(ui_livesAmountLabel);
            Check.CheckEnabled(ui_goldIcon, true);
            Check.TextMeshProEquals(ui_goldCounter, "0", false);
			Interact.Click(ui_goldIcon);
			Interact.Click(ui_goldCounter);
            Check.CheckEnabled(ui_cherryIcon, true);
            Check.TextMeshProEquals(ui_cherryCounter, "0", false);
            Interact.Click(ui_cherryIcon);
            Interact.Click(ui_cherryCounter);

			// Opens the shop and then the settings dialog. The same open, check and close cycle
			// then repeats from the map, tales and social screens, so settings is opened over each
			// of the four bottom-bar screens.
			yield return Interact.ObsoleteWaitClickAndDelay(btn_shop);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_settings);
			// The dialog is awaited before the blocker checks, because the immediate Check calls
			// could otherwise run before the dialog has appeared.
			yield return WaitUntilDialogIsShown("UI/Settings");
            // All four blocker children, named for bottom, top, left and right, must be enabled
            // each time the settings dialog opens.
            Check.CheckEnabled("UI/Settings/BlockerBottom", true);
            Check.CheckEnabled("UI/Settings/BlockerTop", true);
            Check.CheckEnabled("UI/Settings/BlockerLeft", true);
            Check.CheckEnabled("UI/Settings/BlockerRight", true);
			// Settings is closed before each screen change, so every cycle opens the dialog again
			// from a different screen.
			yield return Interact.ObsoleteWaitClickAndDelay(btn_settingsClose);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_map);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_settings);
			yield return WaitUntilDialogIsShown("UI/Settings");
            Check.CheckEnabled("UI/Settings/BlockerBottom", true);
            Check.CheckEnabled("UI/Settings/BlockerTop", true);
            Check.CheckEnabled("UI/Settings/BlockerLeft", true);
            Check.CheckEnabled("UI/Settings/BlockerRight", true);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_settingsClose);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_tales);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_settings);
			yield return WaitUntilDialogIsShown("UI/Settings");
            Check.CheckEnabled("UI/Settings/BlockerBottom", true);
            Check.CheckEnabled("UI/Settings/BlockerTop", true);
            Check.CheckEnabled("UI/Settings/BlockerLeft", true);
            Check.CheckEnabled("UI/Settings/BlockerRight", true);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_settingsClose);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_social);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_settings);
			yield return WaitUntilDialogIsShown("UI/Settings");
            Check.CheckEnabled("UI/Settings/BlockerBottom", true);
            Check.CheckEnabled("UI/Settings/BlockerTop", true);
            Check.CheckEnabled("UI/Settings/BlockerLeft", true);
            Check.CheckEnabled("UI/Settings/BlockerRight", true);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_settingsClose);
			// Returning to the map and waiting one second puts a fixed pause between the last
			// click and SaveFPS. Every test in this class ends with this pause.
			yield return Interact.ObsoleteWaitClickAndDelay(btn_map);
			yield return Wait.Seconds(1);
            Interact.SaveFPS("UserInterfaceRevision_V1_TopResourceBar_C51244_check Top Nav Bar functionality");
		}

		/// <summary>
		/// Walks the four bottom-bar tabs in four passes. First it checks each screen's content,
		/// including a faked social login. Then it checks the active and inactive look of every tab
		/// button, then makes a run of unchecked switches, and last it checks the BtnActive
		/// animator state and the button and dialog sounds for each tab.
		/// </summary>
		[UnityTest, Timeout(2000000), EditorResolution(750, 1334)]
		public IEnumerator UserInterfaceRevision_V1_BottomNavBar_C51191()
		{		
			yield return ResetState();
            Interact.ResetFPS();

			// Progress is set with 30 here, not the 19 of the top-bar test. The quest and
			// cherry-tree buttons are then awaited on the map to confirm that screen is up.
			yield return Interact.UpdateProgress(30, Interact.UpdateProgressClass.ScoreCreationType.Random);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_shop);
			yield return CheckDialogStore();
			yield return Interact.ObsoleteWaitClickAndDelay(btn_map);
			yield return Wait.ObjectEnabled(btn_questOpen);
            yield return Wait.ObjectEnabled(btn_cherryTree);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_social, 2);
            // Before login, the title under LoginPrompt_NoMessages must read "Login". After login,
            // the title under Messages must read "MESSAGES", so the two title paths tell the two
            // social states apart.
            yield return Wait.ObjectEnabled("UIMainMenus/SocialScreen/BGArt");
            yield return Wait.TextMeshProEquals("UIMainMenus/SocialScreen/LoginPrompt_NoMessages/TitleArea/SocialTitle", "Login");
            // The TestFB replacement with a Success result is installed before the login button is
            // clicked, so it is in place when the click arrives.
            yield return Interact.ReplaceWithFakeFB(TestFB.LoginResult.Success);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_socialFBLogin, 2);
            // The spinner under UI/FBInProgress must be disabled or gone before the social screen
            // is checked again. This wait passes 50, while the similar wait in the ignored test
            // passes nothing.
            yield return Wait.ObjectDisabledOrNotExist("UI/FBInProgress/CCBFile/LoadingSpinnerGetGold/spinner_arrows", 50);
            yield return Wait.ObjectEnabled("UIMainMenus/SocialScreen/BGArt");
            yield return Wait.TextMeshProEquals("UIMainMenus/SocialScreen/Messages/TitleArea/SocialTitle", "MESSAGES");
			yield return Interact.ObsoleteWaitClickAndDelay(btn_tales, 2);
			// From here each step follows one pattern. It clicks a tab and asserts that the tab's
			// BgActive is on and its Label shows the tab name. Before clicking the next tab in
			// order, it asserts that tab is inactive: BgActive and Label off, icon on. For
			// example, on tales, shop's BgActive and Label must be off; after the shop click,
			// shop's BgActive is on and its Label reads "Shop", while map's are off.
			Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnShop/BgActive", false);
            Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnShop/Label", false);
            Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnShop/IconPosition/Icon", true);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_shop, 2);
			// The shop screen's BGArt is awaited before the shop button is checked, so the tab
			// state is read only after that screen has appeared.
			yield return Wait.ObjectEnabled("UIMainMenus/ShopScreen/BGArt");
			Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnShop/BgActive", true);
			Check.TextMeshProEquals("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnShop/Label", "Shop", false);
			Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnShop/IconPosition/Icon", true);
            Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnMap/BgActive", false);
            Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnMap/Label", false);
            Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnMap/IconPosition/Icon", true);
			// Map and tales are checked directly after their clicks, with no screen wait first,
			// unlike the shop and social steps.
			yield return Interact.ObsoleteWaitClickAndDelay(btn_map, 2);
            Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnMap/BgActive", true);
			Check.TextMeshProEquals("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnMap/Label", "Map", false);
            Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnMap/IconPosition/Icon", true);
            Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnTales/BgActive", false);
            Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnTales/Label", false);
            Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnTales/IconPosition/Icon", true);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_tales, 2);
            Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnTales/BgActive", true);
            Check.TextMeshProEquals("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnTales/Label", "Tales", false);
            Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnTales/IconPosition/Icon", true);
            Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnSocial/BgActive", false);
            Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnSocial/Label", false);
            Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnSocial/IconPosition/Icon", true);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_social, 2);
            // The social screen's BGArt is awaited before its button checks, as with shop.
            yield return Wait.ObjectEnabled("UIMainMenus/SocialScreen/BGArt");
            Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnSocial/BgActive", true);
            Check.TextMeshProEquals("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnSocial/Label", "Social", false);
            Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnSocial/IconPosition/Icon", true);

			// Eleven tab clicks follow with no checks between them. They start from the social
			// screen left by the previous step and mix neighbouring and non-neighbouring switches
			// in both directions.
			yield return Interact.ObsoleteWaitClickAndDelay(btn_shop);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_map);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_tales);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_social);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_tales);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_map);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_shop);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_tales);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_shop);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_social);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_map, 2);
            // Both sound waiters are obtained before the shop click and yielded only after the
            // animator check, so their span includes the click. Dialog is yielded before button.
            // The same two variables are reassigned for each of the four tabs, so every pair
            // belongs to one click.
            var soundWaiter1 = AsyncCheck.CheckSoundPlaying("button");
            var soundWaiter2 = AsyncCheck.CheckSoundPlaying("dialog");
			yield return Interact.ObsoleteWaitClickAndDelay(btn_shop, 2);
			// Unlike the plain Check calls, the animator check is yielded, so it runs as a wait on
			// the shop button reaching BtnActive.
			yield return Check.AnimatorStateStarted(btn_shop, "BtnActive");
            yield return soundWaiter2;
            yield return soundWaiter1;
            soundWaiter1 = AsyncCheck.CheckSoundPlaying("button");
            soundWaiter2 = AsyncCheck.CheckSoundPlaying("dialog");
			yield return Interact.ObsoleteWaitClickAndDelay(btn_map, 2);
			yield return Check.AnimatorStateStarted(btn_map, "BtnActive");
            yield return soundWaiter2;
            yield return soundWaiter1;
            soundWaiter1 = AsyncCheck.CheckSoundPlaying("button");
            soundWaiter2 = AsyncCheck.CheckSoundPlaying("dialog");
			yield return Interact.ObsoleteWaitClickAndDelay(btn_tales, 2);
			yield return Check.AnimatorStateStarted(btn_tales, "BtnActive");
            yield return soundWaiter2;
            yield return soundWaiter1;
            soundWaiter1 = AsyncCheck.CheckSoundPlaying("button");
            soundWaiter2 = AsyncCheck.CheckSoundPlaying("dialog");
			yield return Interact.ObsoleteWaitClickAndDelay(btn_social, 2);
			yield return Check.AnimatorStateStarted(btn_social, "BtnActive");
            yield return soundWaiter2;
            yield return soundWaiter1;
			yield return Interact.ObsoleteWaitClickAndDelay(btn_map);
			yield return Wait.Seconds(1);
            Interact.SaveFPS("UserInterfaceRevision_V1_BottomNavBar_C51191_check Bottom Nav Bar navigation and core functionality");
		}

		/// <summary>
		/// NUnit's Ignore attribute makes the runner skip this test and report it as ignored with
		/// the given reason, so none of its steps run while the attribute is present. The test
		/// covers the bar's idle and active looks, including the border objects, and then the
		/// callouts that appear on the tales and social buttons.
		/// </summary>
		[UnityTest, Timeout(2000000), EditorResolution(750, 1334), Ignore("Review bottom nav active 'golden' bg")]
		public IEnumerator UserInterfaceRevision_V1_BottomNavBar_C51193()
		{		
			yield return ResetState();
            Interact.ResetFPS();

			// Progress is set with 3, and the bar is checked as left by the reset. The cover must
			// be enabled, shop's icon and both borders enabled, and shop's BgActive and Label
			// disabled.
			yield return Interact.UpdateProgress(3, Interact.UpdateProgressClass.ScoreCreationType.Random);
			Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BottomBarCover", true);
            Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnShop/IconPosition/Icon", true);
            Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnShop/BgActive", false);
            Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnShop/Label", false);
            Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnShop/BorderLeft", true);
            Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnShop/BorderRight", true);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_shop, 2);
            // After the shop click, the test waits, with 10 as the limit argument, for map's
            // BgActive to turn off before checking the other three tabs as inactive.
            yield return Wait.ObjectDisabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnMap/BgActive", 10);
            Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnMap/IconPosition/Icon", true);
            Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnMap/Label", false);
            Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnMap/BorderLeft", true);
            Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnMap/BorderRight", true);
            Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnTales/IconPosition/Icon", true);
            Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnTales/BgActive", false);
            Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnTales/Label", false);
            Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnTales/BorderLeft", true);
            Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnTales/BorderRight", true);
            Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnSocial/IconPosition/Icon", true);
            Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnSocial/BgActive", false);
            Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnSocial/Label", false);
            Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnSocial/BorderLeft", true);
            Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnSocial/BorderRight", true);
			// Shop's active look requires BgActive, Label and both borders to be enabled. Here the
			// Label is only checked as enabled, whereas the navigation test above compares its
			// text. Borders are expected enabled in both states for every tab.
			Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnShop/BgActive", true);
            Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnShop/IconPosition/Icon", true);
            Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnShop/Label", true);
            Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnShop/BorderLeft", true);
            Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnShop/BorderRight", true);                        
			yield return Interact.ObsoleteWaitClickAndDelay(btn_map, 2);
            // For map, tales and social, the tab's BgActive is awaited after the click rather than
            // checked at once, and only then are its icon, Label and borders checked.
            yield return Wait.ObjectEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnMap/BgActive");
            Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnMap/IconPosition/Icon", true);
            Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnMap/Label", true);
            Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnMap/BorderLeft", true);
            Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnMap/BorderRight", true);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_tales, 2);
            yield return Wait.ObjectEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnTales/BgActive");
            Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnTales/IconPosition/Icon", true);
            Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnTales/Label", true);
            Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnTales/BorderLeft", true);
            Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnTales/BorderRight", true);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_social, 2);
            yield return Wait.ObjectEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnSocial/BgActive");
            Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnSocial/IconPosition/Icon", true);
            Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnSocial/Label", true);
            Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnSocial/BorderLeft", true);
            Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnSocial/BorderRight", true);

			// Back on the map, progress is set with 1 and the tales tutorial is enabled before
			// level 1 starts. The tutorial helpers run to completion first. The swipe at cell (2,
			// 3) to the right is then expected to finish the level, since the success dialog's
			// next button is clicked straight after it.
			yield return Interact.ObsoleteWaitClickAndDelay(btn_map);
			yield return Interact.UpdateProgress(1, Interact.UpdateProgressClass.ScoreCreationType.Random);
			Interact.SetTalesTutorialEnabling(true);
			yield return GameplayLevel1Start();
			yield return GameplayLevel1TutorialCheckComplete();
			yield return Interact.SwipeCell(2, 3, Interact.SwipeCellClass.SwipeDirection.Right);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext);
			yield return Wait.AvatarMovementCompleted();
			yield return Interact.ObsoleteWaitClickAndDelay(btn_startLevelClose);
			// Once the start-level dialog is closed, the TalesCalloutPetunia clone must appear
			// under the tales button while that button stays inactive.
			yield return Wait.ObjectEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnTales/TalesCalloutPetunia(Clone)");
            Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnTales/IconPosition/Icon", true);
            Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnTales/BgActive", false);
            Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnTales/Label", false);
            Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnTales/BorderLeft", true);
            Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnTales/BorderRight", true);
			// Progress is set with 4, one scroll is given and the tales tutorials and progress are
			// reset, with no yield between the last two calls. The tales ActiveCallout background
			// is then awaited, and its additive layer, both sparkles and sheen must be enabled
			// with it.
			yield return Interact.UpdateProgress(4, Interact.UpdateProgressClass.ScoreCreationType.Random);
            Interact.SetSCrollsAmount(1);
			Interact.TalesResetTutorialsAndProgress();
            yield return Wait.ObjectEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnTales/ActiveCallout/BG");
            Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnTales/ActiveCallout/BGAdditive", true);
            Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnTales/ActiveCallout/SparklesLeft", true);
            Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnTales/ActiveCallout/SparklesRight", true);
            Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnTales/ActiveCallout/Sheen", true);
			// The test opens level 4 and logs in from the start-level dialog through the fake,
			// this time with extra argument 1. It expects this to light the social button's
			// callout, which it awaits once the spinner is gone.
			yield return MapLevelClick(4);
            yield return Interact.ReplaceWithFakeFB(TestFB.LoginResult.Success, 1);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_startLevelFBlogin);
            yield return Wait.ObjectDisabledOrNotExist("UI/FBInProgress/CCBFile/LoadingSpinnerGetGold/spinner_arrows");
            yield return Wait.ObjectEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnSocial/ActiveCallout/BG");
            Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnSocial/ActiveCallout/BGAdditive", true);
            Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnSocial/ActiveCallout/SparklesLeft", true);
            Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnSocial/ActiveCallout/SparklesRight", true);
            Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnSocial/ActiveCallout/Sheen", true);
			// Switching to shop and then to map leaves both callouts on. A callout turns off only
			// when its own tab is opened, tales first and then social, and that tab shows BgActive
			// at that point.
			yield return Interact.ObsoleteWaitClickAndDelay(btn_shop, 2);
			Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnSocial/ActiveCallout/BG", true);
			Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnTales/ActiveCallout/BG", true);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_map, 2);
			Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnSocial/ActiveCallout/BG", true);
			Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnTales/ActiveCallout/BG", true);
			// The tales tutorial is switched off before tales is opened, and it stays off for the
			// rest of the test.
			Interact.SetTalesTutorialEnabling(false);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_tales, 2);
			Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnSocial/ActiveCallout/BG", true);
			Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnTales/ActiveCallout/BG", false);
            Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnTales/BgActive", true);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_social, 2);
			Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnSocial/ActiveCallout/BG", false);
            Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnSocial/BgActive", true);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_map, 2);
			// SetTaleProgress(0, 0, 1) and one more scroll are applied while on the map. After the
			// move to social, the tales callout must be enabled again, so this state brings back
			// the callout that opening tales had cleared.
			Interact.SetTaleProgress(0, 0, 1);
			Interact.SetSCrollsAmount(1);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_social, 2);
			Check.CheckEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnTales/ActiveCallout/BG", true);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_map);
			yield return Wait.Seconds(1);
            Interact.SaveFPS("UserInterfaceRevision_V1_BottomNavBar_C51193_check Shop, Map, Talse and Social navigation buttons states");
		}

		/// <summary>
		/// Opens the shop straight after the reset, with no progress update, checks the four gold
		/// offers and then buys the first one.
		/// </summary>
		[UnityTest, Timeout(2000000), EditorResolution(750, 1334)]
		public IEnumerator UserInretfaceRevision_V1_ShopModifiedGoldShop_C51248()
		{		
			yield return ResetState();
            Interact.ResetFPS();

			yield return Interact.ObsoleteWaitClickAndDelay(btn_shop, 2);
			//	Check selection/active state.
			yield return CheckDialogStore();
            // Each offer is a BuyGold clone numbered 1 to 4, and in every offer the amount text
            // sits on a child named 200. The expected amounts are 16, 85, 185 and 500. The first
            // offer shows one big gold icon, and the others show two, three and four small icons.
            Check.CheckEnabled("UIMainMenus/ShopScreen/ScreenLayoutStretchFull (1)/SpaceItemParent/GoldItems/Container/BuyGold(Clone)1/BG", true);
            Check.TextMeshProEquals("UIMainMenus/ShopScreen/ScreenLayoutStretchFull (1)/SpaceItemParent/GoldItems/Container/BuyGold(Clone)1/200", "16");
            Check.CheckEnabled("UIMainMenus/ShopScreen/ScreenLayoutStretchFull (1)/SpaceItemParent/GoldItems/Container/BuyGold(Clone)1/IconContainer/GoldIcon1(Clone)/icon_gold_big", true);
            Check.CheckEnabled("UIMainMenus/ShopScreen/ScreenLayoutStretchFull (1)/SpaceItemParent/GoldItems/Container/BuyGold(Clone)1/BtnBuy/ButtonBase", true);
            Check.CheckEnabled("UIMainMenus/ShopScreen/ScreenLayoutStretchFull (1)/SpaceItemParent/GoldItems/Container/BuyGold(Clone)1/BtnBuy/Price", true);
            Check.CheckEnabled("UIMainMenus/ShopScreen/ScreenLayoutStretchFull (1)/SpaceItemParent/GoldItems/Container/BuyGold(Clone)2/BG", true);
            Check.TextMeshProEquals("UIMainMenus/ShopScreen/ScreenLayoutStretchFull (1)/SpaceItemParent/GoldItems/Container/BuyGold(Clone)2/200", "85");
            Check.CheckEnabled("UIMainMenus/ShopScreen/ScreenLayoutStretchFull (1)/SpaceItemParent/GoldItems/Container/BuyGold(Clone)2/IconContainer/GoldIcon2(Clone)/icon_gold_small", true);
            Check.CheckEnabled("UIMainMenus/ShopScreen/ScreenLayoutStretchFull (1)/SpaceItemParent/GoldItems/Container/BuyGold(Clone)2/IconContainer/GoldIcon2(Clone)/icon_gold_small_1", true);
            // Offer 2 must carry the blue tag reading "Popular!" and offer 4 the Best Deal tag
            // reading "Best Deal!". Offers 1 and 3 are checked with no tag.
            Check.CheckEnabled("UIMainMenus/ShopScreen/ScreenLayoutStretchFull (1)/SpaceItemParent/GoldItems/Container/BuyGold(Clone)2/tag_popular/GetGoldTag_Popular/get_gold_tag_blue", true);
            Check.TextMeshProEquals("UIMainMenus/ShopScreen/ScreenLayoutStretchFull (1)/SpaceItemParent/GoldItems/Container/BuyGold(Clone)2/tag_popular/GetGoldTag_Popular/CCLabelBMFontv2", "Popular!");
            Check.CheckEnabled("UIMainMenus/ShopScreen/ScreenLayoutStretchFull (1)/SpaceItemParent/GoldItems/Container/BuyGold(Clone)2/BtnBuy/ButtonBase", true);
            Check.CheckEnabled("UIMainMenus/ShopScreen/ScreenLayoutStretchFull (1)/SpaceItemParent/GoldItems/Container/BuyGold(Clone)2/BtnBuy/Price", true);
            Check.CheckEnabled("UIMainMenus/ShopScreen/ScreenLayoutStretchFull (1)/SpaceItemParent/GoldItems/Container/BuyGold(Clone)3/BG", true);
            Check.TextMeshProEquals("UIMainMenus/ShopScreen/ScreenLayoutStretchFull (1)/SpaceItemParent/GoldItems/Container/BuyGold(Clone)3/200", "185");
            Check.CheckEnabled("UIMainMenus/ShopScreen/ScreenLayoutStretchFull (1)/SpaceItemParent/GoldItems/Container/BuyGold(Clone)3/IconContainer/GoldIcon3(Clone)/icon_gold_small", true);
            Check.CheckEnabled("UIMainMenus/ShopScreen/ScreenLayoutStretchFull (1)/SpaceItemParent/GoldItems/Container/BuyGold(Clone)3/IconContainer/GoldIcon3(Clone)/icon_gold_small_1", true);
            Check.CheckEnabled("UIMainMenus/ShopScreen/ScreenLayoutStretchFull (1)/SpaceItemParent/GoldItems/Container/BuyGold(Clone)3/IconContainer/GoldIcon3(Clone)/icon_gold_small_2", true);
            Check.CheckEnabled("UIMainMenus/ShopScreen/ScreenLayoutStretchFull (1)/SpaceItemParent/GoldItems/Container/BuyGold(Clone)3/BtnBuy/ButtonBase", true);
            Check.CheckEnabled("UIMainMenus/ShopScreen/ScreenLayoutStretchFull (1)/SpaceItemParent/GoldItems/Container/BuyGold(Clone)3/BtnBuy/Price", true);
            Check.CheckEnabled("UIMainMenus/ShopScreen/ScreenLayoutStretchFull (1)/SpaceItemParent/GoldItems/Container/BuyGold(Clone)4/BG", true);
            Check.TextMeshProEquals("UIMainMenus/ShopScreen/ScreenLayoutStretchFull (1)/SpaceItemParent/GoldItems/Container/BuyGold(Clone)4/200", "500");
            Check.CheckEnabled("UIMainMenus/ShopScreen/ScreenLayoutStretchFull (1)/SpaceItemParent/GoldItems/Container/BuyGold(Clone)4/IconContainer/GoldIcon4(Clone)/icon_gold_small_3", true);
            Check.CheckEnabled("UIMainMenus/ShopScreen/ScreenLayoutStretchFull (1)/SpaceItemParent/GoldItems/Container/BuyGold(Clone)4/IconContainer/GoldIcon4(Clone)/icon_gold_small", true);
            Check.CheckEnabled("UIMainMenus/ShopScreen/ScreenLayoutStretchFull (1)/SpaceItemParent/GoldItems/Container/BuyGold(Clone)4/IconContainer/GoldIcon4(Clone)/icon_gold_small_1", true);
            Check.CheckEnabled("UIMainMenus/ShopScreen/ScreenLayoutStretchFull (1)/SpaceItemParent/GoldItems/Container/BuyGold(Clone)4/IconContainer/GoldIcon4(Clone)/icon_gold_small_2", true);
            Check.CheckEnabled("UIMainMenus/ShopScreen/ScreenLayoutStretchFull (1)/SpaceItemParent/GoldItems/Container/BuyGold(Clone)4/tag_best deal/GetGoldTag_BestDeal/get_gold_tag_greem", true);
            Check.TextMeshProEquals("UIMainMenus/ShopScreen/ScreenLayoutStretchFull (1)/SpaceItemParent/GoldItems/Container/BuyGold(Clone)4/tag_best deal/GetGoldTag_BestDeal/CCLabelBMFontv2", "Best Deal!");
            Check.CheckEnabled("UIMainMenus/ShopScreen/ScreenLayoutStretchFull (1)/SpaceItemParent/GoldItems/Container/BuyGold(Clone)4/BtnBuy/ButtonBase", true);
            Check.CheckEnabled("UIMainMenus/ShopScreen/ScreenLayoutStretchFull (1)/SpaceItemParent/GoldItems/Container/BuyGold(Clone)4/BtnBuy/Price", true);
			// Pressing the first buy button must bring up UI/StandardDialog, awaited with 10. The
			// dialog is dismissed with its OK button before the return to the map.
			yield return Interact.ObsoleteWaitClickAndDelay(btn_shopBuyBtn1);
			yield return Wait.ObjectEnabled("UI/StandardDialog", 10);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_standardDialogOk);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_map);
			yield return Wait.Seconds(1);
            Interact.SaveFPS("UserInretfaceRevision_V1_ShopModifiedGoldShop_C51248_check Shop Screen functionality");
		}

		/// <summary>
		/// Tries each purchase route that leads into the modified shop in one run, with no gold
		/// added: refilling lives, buying the 3-moves pre-game boost, buying the arrow boost during
		/// play, and Play On after running out of moves.
		/// </summary>
		[UnityTest, Timeout(2000000), EditorResolution(750, 1334)]
		public IEnumerator UserInretfaceRevision_V1_ShopModifiedGoldShop_C51245 ()
		{		
			yield return ResetState();
            Interact.ResetFPS();

			// The random seed is set first, ahead of the Random progress update and every swipe in
			// this test.
			Check.SetRandomSeed(100);
			yield return Interact.UpdateProgress(20, Interact.UpdateProgressClass.ScoreCreationType.Random);
			// The camera is centred on level 20 before its map node is clicked. Hearts are set to
			// 0 so that pressing play leads to the GetLives dialog the test waits for.
			Interact.CenterCameraToLevel(20);
			Interact.SetHearts(0);
			yield return MapLevelClick(20);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_play);
			yield return WaitUntilDialogIsShown("UI/GetLives");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/GetLives/btn refill/Btn_Refill");
			// Every purchase attempt is expected to end in UI/ShopScreenModified. Each time, the
			// test waits for its ModifiedShopScreenIntro animation to complete, closes that shop,
			// and then closes the dialog that opened it with that dialog's own Btn_X, in that
			// order.
			yield return Wait.AnimationCompleted("UI/ShopScreenModified", "ModifiedShopScreenIntro");
			yield return Interact.ObsoleteWaitClickAndDelay(btn_shopModifiedClose);
			yield return Interact.ObsoleteWaitClickAndDelay("UI/GetLives/CCBFile/Btn_X");
			// The 3-moves booster is set to 0 before its slot is clicked, and the test then
			// expects UI/Buy_boost_3moves rather than a selected booster.
			yield return Interact.SetBoostersAmount(Boost.Type.PGB3Moves, 0);
			yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot1/Btn_PreGameBoost_3Moves(Clone)");
			yield return WaitUntilDialogIsShown("UI/Buy_boost_3moves");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/Buy_boost_3moves/btn refill/Btn_10_Gold");
			yield return Wait.AnimationCompleted("UI/ShopScreenModified", "ModifiedShopScreenIntro");
			yield return Interact.ObsoleteWaitClickAndDelay(btn_shopModifiedClose);
			yield return Interact.ObsoleteWaitClickAndDelay("UI/Buy_boost_3moves/CCBFile/Btn_X");
			// Hearts go back to 5 and the arrow booster to 0 before play and go. The level then
			// starts, and the arrow button in the in-game top bar must open UI/Buy_boost_arrow.
			Interact.SetHearts(5);
			yield return Interact.SetBoostersAmount(Boost.Type.IGBArrow, 0);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_play);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_go);
			yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_Arrow");
			yield return WaitUntilDialogIsShown("UI/Buy_boost_arrow");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/Buy_boost_arrow/btn refill/Btn_10_Gold");
			yield return Wait.AnimationCompleted("UI/ShopScreenModified", "ModifiedShopScreenIntro");
			yield return Interact.ObsoleteWaitClickAndDelay(btn_shopModifiedClose);
			yield return Interact.ObsoleteWaitClickAndDelay("UI/Buy_boost_arrow/CCBFile/Btn_X");
			// Moves are set to 1, so the single upward swipe at cell (8, 7), with extra arguments
			// true and 1, is expected to bring up UI/OutOfMovesEscalating, awaited with 10.
			Interact.SetMovesCount(1);
			yield return Interact.SwipeCell(8, 7, Interact.SwipeCellClass.SwipeDirection.Top, true, 1);
			yield return Wait.ObjectEnabled("UI/OutOfMovesEscalating", 10);
			// Play On from the out-of-moves dialog is the fourth route into the modified shop.
			// After that shop closes, the test gives up and replays.
			yield return Interact.ObsoleteWaitClickAndDelay("UI/OutOfMovesEscalating/ICONS_GROUP/Btn_PlayOn");
			yield return Wait.AnimationCompleted("UI/ShopScreenModified", "ModifiedShopScreenIntro");
			yield return Interact.ObsoleteWaitClickAndDelay(btn_shopModifiedClose);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_outOfMovesGiveUp);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_endFailedReplay);
			// With hearts at 1, the level is started and failed once more without trying Play On.
			// The replayed play button is then expected to show GetLives again, and the refill
			// route into the modified shop is repeated.
			Interact.SetHearts(1);
			yield return StartLevel();
			Interact.SetMovesCount(1);
			yield return Interact.SwipeCell(8, 7, Interact.SwipeCellClass.SwipeDirection.Top, true, 1);
			yield return Wait.ObjectEnabled("UI/OutOfMovesEscalating");
			yield return Interact.ObsoleteWaitClickAndDelay(btn_outOfMovesGiveUp);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_endFailedReplay);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_play);
			yield return WaitUntilDialogIsShown("UI/GetLives");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/GetLives/btn refill/Btn_Refill");
			yield return Wait.AnimationCompleted("UI/ShopScreenModified", "ModifiedShopScreenIntro");
			yield return Interact.ObsoleteWaitClickAndDelay(btn_shopModifiedClose);
			yield return Interact.ObsoleteWaitClickAndDelay("UI/GetLives/CCBFile/Btn_X");
			// Hearts are set back to 5 for a third failed run. After it, the 3-moves route is
			// tried again from the replayed start-level dialog, and that dialog is closed before
			// the final one-second wait.
			Interact.SetHearts(5);
			yield return StartLevel();
			Interact.SetMovesCount(1);
			yield return Interact.SwipeCell(8, 7, Interact.SwipeCellClass.SwipeDirection.Top, true, 1);
			yield return Wait.ObjectEnabled("UI/OutOfMovesEscalating", 10);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_outOfMovesGiveUp);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_endFailedReplay);
			yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot1/Btn_PreGameBoost_3Moves(Clone)");
			yield return WaitUntilDialogIsShown("UI/Buy_boost_3moves");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/Buy_boost_3moves/btn refill/Btn_10_Gold");
			yield return Wait.AnimationCompleted("UI/ShopScreenModified", "ModifiedShopScreenIntro");
			yield return Interact.ObsoleteWaitClickAndDelay(btn_shopModifiedClose);
			yield return Interact.ObsoleteWaitClickAndDelay("UI/Buy_boost_3moves/CCBFile/Btn_X");
			yield return Interact.ObsoleteWaitClickAndDelay(btn_startLevelClose);
			yield return Wait.Seconds(1);
            Interact.SaveFPS("UserInretfaceRevision_V1_ShopModifiedGoldShop_C51245_check the Modified Gold Shop when user has no gold enough to make a purchase.");
		}
	}
}
