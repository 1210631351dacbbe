/*
 * Drives the game through UI test coroutines that turn airplane mode on and then check that the
 * cherry tree, Facebook login and lives actions each bring up an offline dialog. Each test yields
 * its steps in order. A typical step clicks a scene object by hierarchy path, waits for the
 * loading spinner to go, checks the dialog and closes it with its OK button. Every test starts
 * with ResetState and ResetFPS and ends with SaveFPS under a label naming the case, so the
 * frame-rate sample covers the whole run.
 */
using System.Collections;
using System.Collections.Generic;
using SyleRex.UITestTools;
using Check = SyleRex.UITestTools.Check;

namespace GallaRia.AllFeatures
{
	/// <summary>
	/// Each public method is a separate test coroutine. Every nested IEnumerator is yielded before
	/// the next line runs, so the steps within a test never overlap.
	/// </summary>
	public class Offline : TestBase
	{
		[UnityTest]
		[Timeout( 2000000 )]
		[EditorResolution( 750, 1334 )]
		public IEnumerator Offline_C26307()
		{
			yield return ResetState();
			Interact.ResetFPS();
			// Airplane mode goes on before any cherry tree click, so the first attempt to open the
			// tree runs offline.
			yield return Interact.SetAirplaneMode( true );
			yield return Interact.UpdateProgress( 29, Interact.UpdateProgressClass.ScoreCreationType.Random );
			yield return Interact.ObsoleteWaitClickAndDelay( "UIMap/MapUI/TopRightBlock/TopRightBlock/LayoutComponent/ButtonCherryTree" );
			// The dialog is checked only after the spinner object is disabled or gone, with 50
			// passed as the wait's limit argument.
			yield return Wait.ObjectDisabledOrNotExist( "UI/FBInProgress/CCBFile/LoadingSpinnerGetGold/spinner_arrows", 50 );
			yield return CheckDialogOfflineInternet();
			yield return Interact.ObsoleteWaitClickAndDelay( "UI/StandardDialog/CCBFile/Btn_Ok" );
			// The tree screen is opened with airplane mode off, and then airplane mode goes back
			// on. This makes the second offline case a cherry pick from inside the already open
			// screen.
			yield return Interact.SetAirplaneMode( false );
			yield return Interact.ObsoleteWaitClickAndDelay( "UIMap/MapUI/TopRightBlock/TopRightBlock/LayoutComponent/ButtonCherryTree" );
			yield return Interact.SetAirplaneMode( true );
			yield return Interact.ObsoleteWaitClickAndDelay( "UI/CherryTree_Gamescreen/CherryTreeAnims_Harvestable/tree_resting_harvestable/CherryTree_NestedTree_HarvestableResting/cherry/Btn_CherryPick" );
			yield return Wait.ObjectDisabledOrNotExist( "UI/FBInProgress/CCBFile/LoadingSpinnerGetGold/spinner_arrows", 50 );
			// The dialog after the pick is dismissed with OK without a CheckDialogOfflineInternet
			// call, and both clicks here pass 0 as the second argument.
			yield return Interact.ObsoleteWaitClickAndDelay( "UI/StandardDialog/CCBFile/Btn_Ok", 0 );
			yield return Interact.ObsoleteWaitClickAndDelay( "UI/CherryTree_Gamescreen/btn_x/Btn_X", 0 );
			yield return Wait.Seconds( 1 );
			Interact.SaveFPS( "Offline_C26307_check Cherry Tree in Offline/Airplane mode" );
		}

		[UnityTest]
		[Timeout( 2000000 )]
		[EditorResolution( 750, 1334 )]
		public IEnumerator Offline_C26310()
		{
			yield return ResetState();
			Interact.ResetFPS();
			// Airplane mode is switched on before the fake Facebook replacement and stays on for
			// the whole test, so every login button below is pressed offline.
			yield return Interact.SetAirplaneMode( true );
			yield return Interact.ReplaceWithFakeFB();
			// Four login entry points are tried in turn: the social screen, the start-level
			// dialog, the level success screen and the play-with-friends screen. Each follows the
			// same pattern of click, spinner wait, dialog check and OK.
			yield return Interact.ObsoleteWaitClickAndDelay( "UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnSocial" );
			yield return Interact.ObsoleteWaitClickAndDelay( "UIMainMenus/SocialScreen/LoginPrompt_NoMessages/LoginButtonBacking/LoginButton/Btn_Login" );
			yield return Wait.ObjectDisabledOrNotExist( "UI/FBInProgress/CCBFile/LoadingSpinnerGetGold/spinner_arrows", 50 );
			yield return CheckDialogOfflineFacebook();
			yield return Interact.ObsoleteWaitClickAndDelay( "UI/StandardDialog/CCBFile/Btn_Ok", 0 );
			yield return Interact.ObsoleteWaitClickAndDelay( "UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnMap", 0 );
			// Progress is updated after returning to the map and before MapLevelClick( 10 ), the
			// level whose start dialog holds the second login button.
			yield return Interact.UpdateProgress( 10, Interact.UpdateProgressClass.ScoreCreationType.Random );
			yield return MapLevelClick( 10 );
			yield return Interact.ObsoleteWaitClickAndDelay( "UI/StartLevel/TopScoresArea/Login/login btn/Btn_Login" );
			yield return Wait.ObjectDisabledOrNotExist( "UI/FBInProgress/CCBFile/LoadingSpinnerGetGold/spinner_arrows", 50 );
			yield return CheckDialogOfflineFacebook();
			yield return Interact.ObsoleteWaitClickAndDelay( "UI/StandardDialog/CCBFile/Btn_Ok", 0 );
			yield return StartLevel();
			// The level is completed to reach the level success screen, which holds the third
			// login button. Its Next button comes before the play-with-friends login click.
			yield return Interact.CompleteLevelAfterSeconds( 3 );
			yield return Interact.ObsoleteWaitClickAndDelay( "UI/LevelSuccess/TopScoresArea/Login/login btn/Btn_Login" );
			yield return Wait.ObjectDisabledOrNotExist( "UI/FBInProgress/CCBFile/LoadingSpinnerGetGold/spinner_arrows", 50 );
			yield return CheckDialogOfflineFacebook();
			yield return Interact.ObsoleteWaitClickAndDelay( "UI/StandardDialog/CCBFile/Btn_Ok", 0 );
			yield return Interact.ObsoleteWaitClickAndDelay( "UI/LevelSuccess/ScreenLayoutGroup/BtnNextObject/BtnNext", 0 );
			yield return Interact.ObsoleteWaitClickAndDelay( "UI/PlayWithFriends/btn_login/Btn_PWF_Login" );
			yield return Wait.ObjectDisabledOrNotExist( "UI/FBInProgress/CCBFile/LoadingSpinnerGetGold/spinner_arrows", 50 );
			yield return CheckDialogOfflineFacebook();
			yield return Interact.ObsoleteWaitClickAndDelay( "UI/StandardDialog/CCBFile/Btn_Ok" );
			yield return Wait.AvatarMovementCompleted();
			yield return Wait.Seconds( 1 );
			Interact.SaveFPS( "Offline_C26310_check Facebook login in Offline/Airplane mode" );
		}

		[UnityTest]
		[Timeout( 2000000 )]
		[EditorResolution( 750, 1334 )]
		public IEnumerator Offline_C26311()
		{
			yield return ResetState();
			Interact.ResetFPS();
			// The Facebook login runs before airplane mode is switched on, so only the heart
			// button on the first leaderboard tile is pressed offline.
			yield return LoginToFB( 2, 1 );
			yield return Interact.SetAirplaneMode( true );
			yield return Interact.UpdateProgress( 2, Interact.UpdateProgressClass.ScoreCreationType.Random );
			yield return MapLevelClick( 2 );
			yield return Interact.ObsoleteWaitClickAndDelay( "UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)0/Btn_Heart", 0 );
			yield return CheckDialogOfflineInternet();
			yield return Interact.ObsoleteWaitClickAndDelay( "UI/StandardDialog/CCBFile/Btn_Ok", 0 );
			yield return Interact.ObsoleteWaitClickAndDelay( "UI/StartLevel/Btn_X", 0 );
			yield return Wait.Seconds( 1 );
			Interact.SaveFPS( "Offline_C26311_check sending Lives from Leaderboard in Offline/Airplane mode" );
		}

		[UnityTest]
		[Timeout( 2000000 )]
		[EditorResolution( 750, 1334 )]
		public IEnumerator Offline_C26312()
		{
			yield return ResetState();
			Interact.ResetFPS();
			// Here the fake Facebook login completes online, and airplane mode is switched on only
			// after the spinner wait.
			yield return Interact.ReplaceWithFakeFB();
			yield return Interact.ObsoleteWaitClickAndDelay( "UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnSocial" );
			yield return Interact.ObsoleteWaitClickAndDelay( "UIMainMenus/SocialScreen/LoginPrompt_NoMessages/LoginButtonBacking/LoginButton/Btn_Login" );
			yield return Wait.ObjectDisabledOrNotExist( "UI/FBInProgress/CCBFile/LoadingSpinnerGetGold/spinner_arrows", 50 );
			yield return Interact.SetAirplaneMode( true );
			// Both the single message check and Accept All are tried offline. Each must show the
			// internet offline dialog before OK is clicked.
			yield return Interact.ObsoleteWaitClickAndDelay( "UIMainMenus/SocialScreen/Messages/MessageItems/scroll_area/Placeholder/MessagesLine(Clone)LifeGift0/Btn_Check", 0 );
			yield return CheckDialogOfflineInternet();
			yield return Interact.ObsoleteWaitClickAndDelay( "UI/StandardDialog/CCBFile/Btn_Ok", 0 );
			yield return Interact.ObsoleteWaitClickAndDelay( "UIMainMenus/SocialScreen/Messages/ButtonArea/BtnAcceptAll", 0 );
			yield return CheckDialogOfflineInternet();
			yield return Interact.ObsoleteWaitClickAndDelay( "UI/StandardDialog/CCBFile/Btn_Ok", 0 );
			yield return Interact.ObsoleteWaitClickAndDelay( "UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnMap" );
			yield return Wait.Seconds( 1 );
			Interact.SaveFPS( "Offline_C26312_check accepting Lives via the Message Center in Offline/Airplane mode" );
		}
	}
}
