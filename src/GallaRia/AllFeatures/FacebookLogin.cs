using System.Collections;
using SyleRex.UITestTools;
using UnityEngine;
using System;

namespace GallaRia.AllFeatures
{
    /// <summary>
    /// UI tests for social login, run against a fake provider. Each test resets state, records FPS
    /// for the whole method and ends on the map before saving the FPS label.
    /// </summary>
    public class FacebookLogin : TestBase
    {
        /// <summary>
        /// The timeout is in milliseconds: 2,000,000 ms is about 33 minutes. These are long flows
        /// with many waits and level plays.
        /// </summary>
        [Timeout(2000000)]
        [EditorResolution(750, 1334)]
        [UnityTest]
        public IEnumerator FacebookLogin_AccessPoints_C25588()
        {
            // Every test starts by resetting state. Login, progress and hearts are then set
            // explicitly by each test rather than taken from an earlier one.
            yield return ResetState();

            //call reset fps to record for entire method
            Interact.ResetFPS();
            // Forces a logged-out start, so the first checks below cover the logged-out layout of
            // each screen.
            yield return Interact.RestoreNormalFBAndLogout();
            yield return Interact.UpdateProgress(3, Interact.UpdateProgressClass.ScoreCreationType.Random);
            yield return MapLevelClick(3);

            //On Level Intro screen
            //verify that FB Login button/icon is displayed and is not clickable
            yield return Wait.ObjectEnabled("UI/StartLevel/backbox_dialog_green");
            Check.IsDisable("UI/StartLevel/TopScoresArea/Login/login btn/Btn_Login");
            yield return Interact.ObsoleteWaitClickAndDelay(btn_play);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_go);

            //Fail level
            yield return Interact.SwipeCell(3, 6, Interact.SwipeCellClass.SwipeDirection.Right);
            // The swipe brings up this tutorial overlay on level 3. It must be dismissed before
            // the level can be failed or completed.
            yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/3_2(Clone)/CCBFile/3_2_content/btn/Btn_Ok_Ftf");
            yield return Interact.FailLevelAfterSeconds(3f);

            //on Failure screen
            //verify the FB Login icon
            yield return Interact.ObsoleteWaitClickAndDelayIfPossible("UI/OutOfMovesEscalating/Button_X", 2f);
            Check.IsDisable("UI/End_Failed/TopScoresArea/Login/login btn/Btn_Login");
            yield return Interact.ObsoleteWaitClickAndDelay("UI/End_Failed/btn x/Btn_X");
            yield return MapLevelClick(3);
            yield return StartLevel();

            //Complete level
            yield return Interact.SwipeCell(3, 6, Interact.SwipeCellClass.SwipeDirection.Right);
            yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/3_2(Clone)/CCBFile/3_2_content/btn/Btn_Ok_Ftf");
            yield return Interact.CompleteLevelAfterSeconds(2, 3f, 5f);

            //on Success Screen
            //verify the FB Login icon
            Check.IsDisable("UI/StartLevel/TopScoresArea/Login/login btn/Btn_Login");
            yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext);

            // The intro of the same level is reopened after the completion above. On the first
            // visit its login button had to be disabled; from here on it is expected to be
            // enabled, so the completion must come before this check.
            yield return MapLevelClick(3);

            //on level Intro screen
            //verify that FB Login button is clickable, verify that top scores leaderboard has FB Login connect
            yield return Wait.ObjectEnabled("UI/StartLevel/TopScoresArea/Login/login btn/Btn_Login");
            yield return Interact.ObsoleteWaitClickAndDelay(btn_play);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_go);

            //Fail level
            yield return Interact.SwipeCell(3, 6, Interact.SwipeCellClass.SwipeDirection.Right);
            yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/3_2(Clone)/CCBFile/3_2_content/btn/Btn_Ok_Ftf");
            yield return Interact.FailLevelAfterSeconds(3f);
            // Same optional close of the out-of-moves offer, this time with the default delay.
            yield return Interact.ObsoleteWaitClickAndDelayIfPossible("UI/OutOfMovesEscalating/Button_X");

            //on failure screen
            //verify that the FB Login button appears
            yield return Wait.ObjectEnabled("UI/End_Failed/TopScoresArea/Login/login btn/Btn_Login");
            yield return Interact.ObsoleteWaitClickAndDelay(btn_endFailedReplay);
            // This replay goes straight to completion with no swipe or tutorial tap before it.
            yield return StartLevel();

            //Complete level
            yield return Interact.CompleteLevelAfterSeconds(2, 3f, 5f);

            //on success screen
            //verify that the Leaderboard on Success screen shows FB login button
            yield return Wait.ObjectEnabled(btn_levelSuccessFBlogin);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext, 2f);

            // From this point the player is logged in, and every later check in this test expects
            // the login button to be gone and the leaderboard to show instead.
            yield return LoginToFB(2, 1);

            yield return MapLevelClick(3);

            //on start level dialog
            //verify that FB login button disappears and that the Leaderboard appears
            yield return Wait.ObjectEnabled("UI/StartLevel/backbox_dialog_green");
            Check.IsDisable("UI/StartLevel/TopScoresArea/Login/login btn/Btn_Login");
            yield return Interact.ObsoleteWaitClickAndDelay(btn_play);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_go);

            //Fail level
            yield return Interact.SwipeCell(3, 6, Interact.SwipeCellClass.SwipeDirection.Right);
            yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/3_2(Clone)/CCBFile/3_2_content/btn/Btn_Ok_Ftf");
            yield return Interact.FailLevelAfterSeconds(3f);
            yield return Interact.ObsoleteWaitClickAndDelayIfPossible("UI/OutOfMovesEscalating/Button_X", 2f);

            //On failure screen
            //verify that theFB Login button disappears and that the Leaderboard appears
            Check.IsDisable("UI/End_Failed/TopScoresArea/Login/login btn/Btn_Login");
            yield return Interact.ObsoleteWaitClickAndDelay(btn_endFailedReplay);
            yield return StartLevel();

            //Complete level
            yield return Interact.CompleteLevelAfterSeconds(2, 3f, 5f);

            //on success screen
            //verify that the FB Login button disappear and the Leaderboard appears
            yield return Wait.ObjectDisabled(btn_levelSuccessFBlogin);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext);
            yield return Wait.Seconds(1);

            // The label names what this run recorded, covering the whole method since ResetFPS.
            Interact.SaveFPS("FacebookLogin_AccessPoints_C25588_check FB login button on Level Intro, Failure Screen, and Success Screen when player is logged in/logged out to FB");
        }

        [Timeout(2000000)]
        [EditorResolution(750, 1334)]
        [UnityTest]
        public IEnumerator FacebookLogin_AccessPoints_C25629()
        {
            yield return ResetState();

            //call reset fps to record for entire method
            Interact.ResetFPS();
            // Login comes from the Social screen with a fake Success. No friend or message content
            // is checked in this test.
            yield return Interact.ReplaceWithFakeFB(TestFB.LoginResult.Success, 10, 5);

            //on Social screen
            //verify that the player is logged in onto FB, and the Messages and Ask areas are enabled
            yield return Interact.ObsoleteWaitClickAndDelay(btn_social);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_socialFBLogin);

            //go to Map screen

            //on map screen verify that the FB Login button is not displayed at all
            //(it is displayed on the map screen only if the player is not logged in onto FB)
            yield return Interact.ObsoleteWaitClickAndDelay(btn_map);
            yield return Wait.Seconds(1);

            Interact.SaveFPS("FacebookLogin_AccessPoints_C25629_check user log in onto Facebook, and the FB Login Map icon is not shown on the map screen if the user is logged in.");
        }

        [Timeout(2000000)]
        [EditorResolution(750, 1334)]
        [UnityTest]
        public IEnumerator FacebookLogin_AccessPoints_C25648()
        {
            yield return ResetState();

            //call reset fps to record for entire method
            Interact.ResetFPS();

            //on Social screen
            //verify that the Login prompt is displayed
            yield return Interact.ObsoleteWaitClickAndDelay(btn_social, 2f);
            // Logged out and without messages, the Social screen shows the login prompt with these
            // exact texts and the login button.
            Check.TextMeshProEquals("UIMainMenus/SocialScreen/LoginPrompt_NoMessages/TitleArea/SocialTitle", "Login");

            Check.CheckEnabled("UIMainMenus/SocialScreen/LoginPrompt_NoMessages/FlavorImage");
            Check.TextMeshProEquals("UIMainMenus/SocialScreen/LoginPrompt_NoMessages/Description", "Login to Facebook to send and receive extra lives from your friends!");
            Check.CheckEnabled("UIMainMenus/SocialScreen/LoginPrompt_NoMessages/LoginButtonBacking/LoginButton/icon_fb_login");
            Check.CheckEnabled(btn_socialFBLogin);

            //go to Map screen
            yield return Interact.ObsoleteWaitClickAndDelay(btn_map);
            yield return Wait.Seconds(1);

            Interact.SaveFPS("FacebookLogin_AccessPoints_C25648_open the Get Lives dialog and tap on Ask Friends, The Login? popup should appear");
        }

        [Timeout(2000000)]
        [EditorResolution(750, 1334)]
        [UnityTest]
        public IEnumerator FacebookLogin_LoggingIn_C25663()
        {
            yield return ResetState();
            
            //call reset fps to record for entire method
            Interact.ResetFPS();
            //test - Login Cancelled
            //verify that player can cancel the login to FB
            yield return Interact.ReplaceWithFakeFB(TestFB.LoginResult.Cancelled, 2, 1);

            //on Social screen tap on the FB Login/Connect button
            //tap on the Login/Connect button in the Login dialog
            yield return Interact.ObsoleteWaitClickAndDelay(btn_social);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_socialFBLogin);

            //verify that message popup appeared witg Login failed message:
            //- dialog title displays "Oops!"
            //- dialog message displays: "There was a problem connecting to Facebook. Please try again."
            //- dialog has Ok button below
            yield return Wait.ObjectEnabled("UI/StandardDialog/backbox_dialog_green");
            Check.TextMeshProEquals("UI/StandardDialog/CCLabelBMFontv2", "Oops!");
            Check.TextMeshProEquals("UI/StandardDialog/CCLabelBMFontv2_1", "There was a problem connecting to Facebook. Please try again.");
            Check.TextMeshProEquals("UI/StandardDialog/CCBFile/Btn_Ok/CCLabelBMFontv2", "OK");

            //on Dialog tap Ok button
            //on Social screen tap on the FB Login/Connect button
            //tap on the Login/Connect button in the Login dialog
            //verify that user sees the message posbup
            
            //test - Login Fail
            //verify Login failure
            yield return Interact.ObsoleteWaitClickAndDelay(btn_standardDialogOk);
            // The fake provider is replaced before the second attempt, so the same button now
            // returns Fail instead of Cancelled. Both outcomes end in a dialog closed with OK.
            yield return Interact.ReplaceWithFakeFB(TestFB.LoginResult.Fail, 2, 1);

            yield return Interact.ObsoleteWaitClickAndDelay(btn_social);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_socialFBLogin);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_standardDialogOk);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_map);
            yield return Wait.Seconds(1);

            Interact.SaveFPS("FacebookLogin_LoggingIn_C25663_check user can login to Facebook");
        }

        [Timeout(2000000)]
        [EditorResolution(750, 1334)]
        [UnityTest]
        public IEnumerator FacebookLogin_LoggingIn_C25589()
        {
            yield return ResetState();

            //call reset fps to record for entire method
            Interact.ResetFPS();

            //make client go offline (airplane mode)
            yield return Interact.SetAirplaneMode(true);
            yield return Interact.ReplaceWithFakeFB(TestFB.LoginResult.Success, 2, 1);

            //on Social screen tap on the FB Login/Connect button
            //verify that the No Internet Dialog appears
            yield return Interact.ObsoleteWaitClickAndDelay(btn_social);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_socialFBLogin);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_standardDialogOk);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_map);
            yield return Wait.Seconds(1);

            Interact.SaveFPS("FacebookLogin_LoggingIn_C25589_check Facebook Logging in in Offline/Airplane mode");
        }

        [Timeout(2000000)]
        [EditorResolution(750, 1334)]
        [UnityTest]
        public IEnumerator FacebookLogin_LoggingIn_C25666()
        {
            yield return ResetState();

            //call reset fps to record for entire method
            Interact.ResetFPS();

            //on Social tap on the FB Login/Connect button in the Login prompt
            //tap on the Login/Connect button in the Login dialog
            yield return LoginToFB(2, 1);
            yield return Wait.Seconds(1);

            Interact.SaveFPS("FacebookLogin_LoggingIn_C25666_check user can login to Facebook");
        }

        [Timeout(2000000)]
        [EditorResolution(750, 1334)]
        [UnityTest]
        public IEnumerator FacebookLogin_AskForLives_C25673()
        {
            yield return ResetState();

            //call reset fps to record for entire method
            Interact.ResetFPS();
            // With zero hearts, tapping Play opens the Get Lives dialog instead of starting the
            // level. The check below relies on that.
            Interact.SetHearts(0);

            //one Social screen have two in-app friends and player already connected with FB
            yield return LoginToFB(2, 2);
            yield return Interact.UpdateProgress(2, Interact.UpdateProgressClass.ScoreCreationType.Random);
            yield return MapLevelClick(2);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_play);

            //on Get Lives dialog tap on the Ask Friends button
            //Ask For Lives dialog should appear
            Check.TextMeshProEquals("UI/GetLives/CCLabelBMFontv2_1", "GET LIVES!");
            // The title is checked right after Play, before Ask Friends, to confirm the Get Lives
            // dialog opened and not the level.
            yield return Interact.ObsoleteWaitClickAndDelay("UI/GetLives/btn ask friends/Btn_AskFriends");

            //on Ask For Lives dialog verify that friends returned from In App Friends are correct:
            //- display their correct names,
            //- have radio buttons off
            yield return Wait.ObjectEnabled("UI/FriendPickerDialog/backbox_dialog_green");
            Check.TextMeshProEquals("UI/FriendPickerDialog/CCLabelBMFontv2", "ASK FOR LIVES!");
            // Waits for the first picker row to load before reading names. With two friends, rows
            // 0 and 1 are expected to be named In App Friend 0 and 1.
            yield return Wait.ObjectEnabled("UI/FriendPickerDialog/scroll_area/Placeholder/FriendPickerLine(Clone)0/CCLabelBMFontv2");
            Check.TextMeshProEquals("UI/FriendPickerDialog/scroll_area/Placeholder/FriendPickerLine(Clone)0/CCLabelBMFontv2", "In App Friend 0");
            Check.TextMeshProEquals("UI/FriendPickerDialog/scroll_area/Placeholder/FriendPickerLine(Clone)1/CCLabelBMFontv2", "In App Friend 1");

            //tap first and second friends (1 and 0) radio button to select them
            //tap on Select All button
            yield return Interact.ObsoleteWaitClickAndDelay("UI/FriendPickerDialog/scroll_area/Placeholder/FriendPickerLine(Clone)0/CheckMarkBox_Messages");
            yield return Interact.ObsoleteWaitClickAndDelay("UI/FriendPickerDialog/scroll_area/Placeholder/FriendPickerLine(Clone)1/CheckMarkBox_Messages");
            yield return Interact.ObsoleteWaitClickAndDelay("UI/FriendPickerDialog/CCBFile_2/Btn_Select_All");
            yield return Interact.ObsoleteWaitClickAndDelay("UI/FriendPickerDialog/CCBFile_2/Btn_Select_All");
            yield return Interact.ObsoleteWaitClickAndDelay("UI/FriendPickerDialog/scroll_area/Placeholder/FriendPickerLine(Clone)0/CheckMarkBox_Messages");

            //tap on Send button
            //on Get Lives dialog tap on the Ask Friends button again
            yield return Interact.ObsoleteWaitClickAndDelay("UI/FriendPickerDialog/CCBFile/Btn_Send");
            yield return Interact.ObsoleteWaitClickAndDelay("UI/GetLives/btn ask friends/Btn_AskFriends");

            //verify that only the second friend is listed
            yield return Wait.ObjectEnabled("UI/FriendPickerDialog/backbox_dialog_green");
            // Row 0 now has to show In App Friend 1, so a friend who was just asked is expected to
            // be gone from the picker.
            Check.TextMeshProEquals("UI/FriendPickerDialog/scroll_area/Placeholder/FriendPickerLine(Clone)0/CCLabelBMFontv2", "In App Friend 1");

            yield return Interact.ObsoleteWaitClickAndDelay("UI/FriendPickerDialog/btn x/Btn_X");
            yield return Interact.ObsoleteWaitClickAndDelay(btn_getLivesBtnX);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_startLevelClose);
            yield return Wait.Seconds(1);

            Interact.SaveFPS("FacebookLogin_AskForLives_C25673_check prompt the user to ask for lives on the Ask for Lives dialog");
        }

        [Timeout(2000000)]
        [EditorResolution(750, 1334)]
        [UnityTest]
        public IEnumerator FacebookLogin_AskForLives_C25674()
        {
            yield return ResetState();

            //call reset fps to record for entire method
            Interact.ResetFPS();
            // Zero hearts, so Play leads to the Get Lives dialog rather than into the level.
            Interact.SetHearts(0);

            //on Social screen log in with FB
            yield return Interact.ReplaceWithFakeFB(TestFB.LoginResult.Success, 60, 10);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_social);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_socialFBLogin);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_map);
            yield return Interact.UpdateProgress(2, Interact.UpdateProgressClass.ScoreCreationType.Random);
            yield return MapLevelClick(2);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_play);

            //on Get Lives dialog tap on the Ask Friends button
            //Ask For Lives dialog should appear
            Check.TextMeshProEquals("UI/GetLives/CCLabelBMFontv2_1", "GET LIVES!");
            yield return Interact.ObsoleteWaitClickAndDelay("UI/GetLives/btn ask friends/Btn_AskFriends");

            yield return Wait.ObjectEnabled("UI/FriendPickerDialog/backbox_dialog_green");
            Check.TextMeshProEquals("UI/FriendPickerDialog/CCLabelBMFontv2", "ASK FOR LIVES!");

            //tap on Send button
            //on Get Lives dialog tap on X
            yield return Interact.ObsoleteWaitClickAndDelay("UI/FriendPickerDialog/CCBFile/Btn_Send");
            yield return Interact.ObsoleteWaitClickAndDelay(btn_getLivesBtnX);
            yield return Wait.Seconds(1);

            Interact.SaveFPS("FacebookLogin_AskForLives_C25674_check prompt the user to ask for lives on the Ask for Lives dialog");
        }

        [Timeout(2000000)]
        [EditorResolution(750, 1334)]
        [UnityTest]
        public IEnumerator FacebookLogin_AskForLives_C25675()
        {
            yield return ResetState();

            //call reset fps to record for entire method
            Interact.ResetFPS();
            // Zero hearts, so Play opens Get Lives, where Ask Friends is tried while offline.
            Interact.SetHearts(0);

            //on Social screen have two in-app friends and player already connected with FB
            yield return LoginToFB(2, 1);
            // Airplane mode is turned on only after login has finished online, so it affects only
            // the Ask Friends request that follows.
            yield return Interact.SetAirplaneMode(true); //turn off internet connection
            yield return Interact.UpdateProgress(2, Interact.UpdateProgressClass.ScoreCreationType.Random);
            yield return MapLevelClick(2);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_play);

            //on Get Lives dialog tap on the Ask Friends button and verify that 
            //the No Internet dialog should appear
            Check.TextMeshProEquals("UI/GetLives/CCLabelBMFontv2_1", "GET LIVES!");
            // Offline, Ask Friends must open the no-connection dialog with the exact texts below
            // instead of the friend picker.
            yield return Interact.ObsoleteWaitClickAndDelay("UI/GetLives/btn ask friends/Btn_AskFriends");

            yield return Wait.ObjectEnabled("UI/StandardDialog/backbox_dialog_green");
            Check.TextMeshProEquals("UI/StandardDialog/CCLabelBMFontv2", "Oops!");
            Check.TextMeshProEquals("UI/StandardDialog/CCLabelBMFontv2_1", "You need an internet connection to do that! Please check your connection and try again.");
            Check.TextMeshProEquals("UI/StandardDialog/CCBFile/Btn_Ok/CCLabelBMFontv2", "OK");

            yield return Interact.ObsoleteWaitClickAndDelay(btn_standardDialogOk);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_getLivesBtnX);
            yield return Wait.Seconds(1);

            Interact.SaveFPS("FacebookLogin_AskForLives_C25675_check prompt the user to ask for lives on the Ask for Lives dialog");
        }

        [Timeout(2000000)]
        [EditorResolution(750, 1334)]
        [UnityTest]
        public IEnumerator FacebookLogin_MessageCenter_C25681()
        {
            yield return ResetState();

            //call reset fps to record for entire method
            Interact.ResetFPS();

            //test logic
            //when user enters the Message Center for the first time, it automatically receives one Life request and one Life gift
            //when user accepts one Life request from a friend, the friend receives one life

            //user collects one Life request and one Life gift
            //verify that the Social buttons has bubble with message count displayed and that it is enabled
            yield return Interact.UpdateProgress(5, Interact.UpdateProgressClass.ScoreCreationType.Random);
            yield return Interact.ReplaceWithFakeFB(TestFB.LoginResult.Success, 2, 1);
            yield return MapLevelClick(5);
            // Login is started from the start level dialog on level 5 rather than from the Social
            // screen. The dialog is closed afterwards only if it is still open.
            yield return Interact.ObsoleteWaitClickAndDelay(btn_startLevelFBlogin);
            // Login runs behind a spinner. Messages and counters are only checked after it is
            // disabled or gone, waiting up to 50 seconds.
            yield return Wait.ObjectDisabledOrNotExist("UI/FBInProgress/CCBFile/LoadingSpinnerGetGold/spinner_arrows", 50f);
            yield return Interact.ObsoleteWaitClickAndDelayIfPossible(btn_startLevelClose);
            yield return Wait.ObjectEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnSocial/ActiveCallout/BG");
            yield return Wait.ObjectEnabled("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnSocial/IconPosition/Icon");
            // The social counter must read "2": one life request plus one life gift received on
            // first entry.
            Check.TextMeshProEquals("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnSocial/CounterHolder/Counter", "2");

            //on the Social screen
            //tap on Accept All button
            yield return Interact.ObsoleteWaitClickAndDelay(btn_social);
            yield return Interact.ObsoleteWaitClickAndDelay("UIMainMenus/SocialScreen/Messages/ButtonArea/BtnAcceptAll");

            //go to Map
            yield return Interact.ObsoleteWaitClickAndDelay(btn_map);
            yield return Wait.Seconds(1);

            Interact.SaveFPS("FacebookLogin_MessageCenter_C25681_check Message Center button with and without pending messages on Map");
        }

        [Timeout(2000000)]
        [EditorResolution(750, 1334)]
        [UnityTest]
        public IEnumerator FacebookLogin_MessageCenter_C25684()
        {
            yield return ResetState();

            //call reset fps to record for entire method
            Interact.ResetFPS();

            //test logic
            //user logs in and receives a Life request
            //verify that the Life request is displayed and accept it
            yield return Interact.ReplaceWithFakeFB(TestFB.LoginResult.Success, 2, 1);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_social);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_socialFBLogin);
            // Waits up to 50 seconds for login to finish before the message list is checked.
            yield return Wait.ObjectDisabledOrNotExist("UI/FBInProgress/CCBFile/LoadingSpinnerGetGold/spinner_arrows", 50f);
            // The message row is waited for and then its avatar, so the text check below runs on a
            // row that has finished building.
            yield return Wait.ObjectEnabled("UIMainMenus/SocialScreen/Messages/MessageItems/scroll_area/Placeholder/MessagesLine(Clone)LifeGift0");
            yield return Wait.ObjectEnabled("UIMainMenus/SocialScreen/Messages/MessageItems/scroll_area/Placeholder/MessagesLine(Clone)LifeGift0/Avatar");
            // The description is compared exactly, including the leading name as the fake provider
            // supplies it.
            Check.TextMeshProEquals("UIMainMenus/SocialScreen/Messages/MessageItems/scroll_area/Placeholder/MessagesLine(Clone)LifeGift0/Description", "In needs a life! Help them out!");
            yield return Interact.ObsoleteWaitClickAndDelay("UIMainMenus/SocialScreen/Messages/MessageItems/scroll_area/Placeholder/MessagesLine(Clone)LifeGift0/Btn_Check");
            yield return Interact.ObsoleteWaitClickAndDelay(btn_map);
            yield return Wait.Seconds(1);

            Interact.SaveFPS("FacebookLogin_MessageCenter_C25684_check Life request displayed in the Message Center");
        }

        [Timeout(2000000)]
        [EditorResolution(750, 1334)]
        [UnityTest]
        public IEnumerator FacebookLogin_MessageCenter_C25687()
        {
            yield return ResetState();

            //call reset fps to record for entire method
            Interact.ResetFPS();

            yield return Interact.ReplaceWithFakeFB(TestFB.LoginResult.Success, 2, 2);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_social);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_socialFBLogin);
            yield return Wait.ObjectDisabledOrNotExist("UI/FBInProgress/CCBFile/LoadingSpinnerGetGold/spinner_arrows", 50f);
            yield return Wait.ObjectEnabled("UIMainMenus/SocialScreen/Messages/MessageItems/scroll_area/Placeholder/MessagesLine(Clone)LifeGift1");
            yield return Wait.ObjectEnabled("UIMainMenus/SocialScreen/Messages/MessageItems/scroll_area/Placeholder/MessagesLine(Clone)LifeGift1/Avatar");
            // The gift at index 1 is the one accepted first; index 2 is accepted after hearts are
            // reset to 5.
            Check.TextMeshProEquals("UIMainMenus/SocialScreen/Messages/MessageItems/scroll_area/Placeholder/MessagesLine(Clone)LifeGift1/Description", "In gave you a life!");
            // Hearts are set to 3 first so that accepting one gift shows up on the lives label: 3
            // + 1 must read "4".
            Interact.SetHearts(3);
            yield return Interact.ObsoleteWaitClickAndDelay("UIMainMenus/SocialScreen/Messages/MessageItems/scroll_area/Placeholder/MessagesLine(Clone)LifeGift1/Btn_Check");
            yield return Wait.TextMeshProEquals("UI-BottomTopBar/MainMenuTopBar/TopBarContainer/LivesCounter/IconLife/LivesAmountLabel", "4");
            // Starting from 5 hearts, the label must still read "5" after the next gift is
            // accepted, so the count is not expected to go above that value here.
            Interact.SetHearts(5);
            yield return Interact.ObsoleteWaitClickAndDelay("UIMainMenus/SocialScreen/Messages/MessageItems/scroll_area/Placeholder/MessagesLine(Clone)LifeGift2/Btn_Check");
            yield return Wait.TextMeshProEquals("UI-BottomTopBar/MainMenuTopBar/TopBarContainer/LivesCounter/IconLife/LivesAmountLabel", "5");
            yield return Interact.ObsoleteWaitClickAndDelay(btn_map);
            yield return Wait.Seconds(1);

            Interact.SaveFPS("FacebookLogin_MessageCenter_C25687_check Life Gift displayed in the Message Center");
        }

        [Timeout(2000000)]
        [EditorResolution(750, 1334)]
        [UnityTest]
        public IEnumerator FacebookLogin_MessageCenter_C25689()
        {
            yield return ResetState();

            //call reset fps to record for entire method
            Interact.ResetFPS();

            //on Social tap on Login button
            //verify that TestFB loaded two messages
            yield return Interact.ReplaceWithFakeFB(TestFB.LoginResult.Success, 2, 1);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_social);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_socialFBLogin);
            yield return Wait.ObjectDisabledOrNotExist("UI/FBInProgress/CCBFile/LoadingSpinnerGetGold/spinner_arrows", 50f);
            // The first message gets the long wait because the list may still be filling in. The
            // second is checked with the default wait once the first has appeared.
            yield return Wait.TextMeshProEquals("UIMainMenus/SocialScreen/Messages/MessageItems/scroll_area/Placeholder/MessagesLine(Clone)LifeGift0/Description", "In needs a life! Help them out!", 50f);
            yield return Wait.TextMeshProEquals("UIMainMenus/SocialScreen/Messages/MessageItems/scroll_area/Placeholder/MessagesLine(Clone)LifeGift1/Description", "In gave you a life!");
            // Hearts are set to 4 before Accept All takes the one request and the one gift.
            // Afterwards the label must read "5", one more than the value set here.
            Interact.SetHearts(4);

            //tap on Accept All button
            //verify that both messages were accepted
            //verify that there is no message left
            //go to Map
            yield return Interact.ObsoleteWaitClickAndDelay("UIMainMenus/SocialScreen/Messages/ButtonArea/BtnAcceptAll");
            yield return Wait.TextMeshProEquals("UI-BottomTopBar/MainMenuTopBar/TopBarContainer/LivesCounter/IconLife/LivesAmountLabel", "5");
            // Once everything is accepted, the NoMessages placeholder must be shown.
            yield return Wait.ObjectEnabled("UIMainMenus/SocialScreen/Messages/MessageItems/NoMessages");
            yield return Interact.ObsoleteWaitClickAndDelay(btn_map);
            yield return Wait.Seconds(1);

            Interact.SaveFPS("FacebookLogin_MessageCenter_C25689_check Life request and Life Gift accepted all in the Message Center");
        }

        [Timeout(2000000)]
        [EditorResolution(750, 1334)]
        [UnityTest]
        public IEnumerator FacebookLogin_FacebookInterstitialDialog_C25690()
        {
            yield return ResetState();

            //call reset fps to record for entire method
            Interact.ResetFPS();

            //move to level 10
            yield return Interact.UpdateProgress(10, Interact.UpdateProgressClass.ScoreCreationType.Random);
            yield return MapLevelClick(10);
            yield return StartLevel();
            yield return Interact.CompleteLevelAfterSeconds(3, 3f, 5f);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext, 2);

            //verify that PWF dialog appears on success screen and verify text on dialog
            //tap on No Thanks button
            yield return Wait.ObjectEnabled("UI/PlayWithFriends/backbox_dialog_green");
            Check.TextMeshProEquals("UI/PlayWithFriends/CCLabelBMFontv2", "PLAY WITH FRIENDS");
            Check.TextMeshProEquals("UI/PlayWithFriends/CCLabelBMFontv2_1", "Want FREE lives and Boosts? Connect with Facebook for more fun! ");
            Check.CheckEnabled("UI/PlayWithFriends/graphic_play_with_friends");
            Check.CheckEnabled("UI/PlayWithFriends/friends_heart");
            Check.CheckEnabled("UI/PlayWithFriends/backbox_dialog_red");
            Check.CheckEnabled("UI/PlayWithFriends/btn_no_thanks/Btn_PWF_NoThanks");
            Check.CheckEnabled("UI/PlayWithFriends/btn_login/Btn_PWF_Login");
            yield return Interact.ObsoleteWaitClickAndDelay("UI/PlayWithFriends/btn_no_thanks/Btn_PWF_NoThanks", 2);

            yield return MapLevelClick(10);
            yield return StartLevel();
            yield return Interact.CompleteLevelAfterSeconds(3, 3f, 5f);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext, 2);
            // After one No Thanks, the dialog is still expected on the next level 10 completion,
            // so it is dismissed again.
            yield return Interact.ObsoleteWaitClickAndDelay("UI/PlayWithFriends/btn_no_thanks/Btn_PWF_NoThanks", 2);

            yield return LoginToFB(2, 1);

            //verify that PWF does not appear on the success screen
            yield return MapLevelClick(10);
            yield return StartLevel();
            yield return Interact.CompleteLevelAfterSeconds(3, 3f, 5f);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext, 2);
            // Logging out again here means the next completion is played logged out, and the Play
            // With Friends dialog is expected to show once more.
            yield return Interact.RestoreNormalFBAndLogout();

            //verify that the PWF dialog is displayed after a level completion
            //tap on Login button
            //test - Login
            yield return MapLevelClick(10);
            yield return StartLevel();
            yield return Interact.CompleteLevelAfterSeconds(3, 3f, 5f);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext, 2);
            // The fake provider is set up again only after the success screen is dismissed and
            // before the dialog's Login button is tapped. RestoreNormalFBAndLogout ran above, so
            // tapping Login first would not go through the fake Success result.
            yield return Interact.ReplaceWithFakeFB(TestFB.LoginResult.Success, 2, 1);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/PlayWithFriends/btn_login/Btn_PWF_Login");
            // The test waits for the login started from the dialog to finish before logging out
            // again.
            yield return Wait.ObjectDisabledOrNotExist("UI/FBInProgress/CCBFile/LoadingSpinnerGetGold/spinner_arrows", 50f);

            yield return Interact.RestoreNormalFBAndLogout();
            yield return MapLevelClick(10);
            yield return StartLevel();
            yield return Interact.CompleteLevelAfterSeconds(3, 3f, 5f);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext, 2);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/PlayWithFriends/btn_no_thanks/Btn_PWF_NoThanks", 2);
            yield return Wait.Seconds(1);

            Interact.SaveFPS("FacebookLogin_FacebookInterstitialDialog_C25690_check FB Login Interstitial dialog after level 10");
        }
        
        [Timeout(2000000)]
        [EditorResolution(750, 1334)]
        [UnityTest]
        public IEnumerator FacebookLogin_Leaderboards_C25617()
        {
            yield return ResetState();

            //call reset fps to record for entire method
            Interact.ResetFPS();

            yield return LoginToFB(5, 1);
            yield return MapLevelClick(1);

            //on level 1 intro verify that top scores leaderboard displays the in-app friends (no current player entry)
            //close the start level dialog
            yield return Wait.ObjectEnabled("UI/StartLevel/backbox_dialog_green");
            // Only four friend tiles are checked, ranked 1 to 4 as In App Friend 4 down to In App
            // Friend 1. No tile for the player is expected before any progress exists.
            yield return Wait.TextMeshProEquals("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)0/CCLabelBMFontv2", "In App Friend 4");
            // Scores come from ScoreCreationType.Random, so only their length is checked, as a
            // pattern of one to four digits, with a wait of up to 20 seconds.
            yield return Wait.TextMeshProEquals("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)0/CCLabelBMFontv2_1", "\\d{1,4}", 20f, true);
            yield return Wait.TextMeshProEquals("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)0/Avatar/CCLabelBMFontv2", "1");
            yield return Wait.TextMeshProEquals("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)1/CCLabelBMFontv2", "In App Friend 3");
            yield return Wait.TextMeshProEquals("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)1/CCLabelBMFontv2_1", "\\d{1,4}", 20f, true);
            yield return Wait.TextMeshProEquals("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)1/Avatar/CCLabelBMFontv2", "2");
            yield return Wait.TextMeshProEquals("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)2/CCLabelBMFontv2", "In App Friend 2");
            yield return Wait.TextMeshProEquals("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)2/CCLabelBMFontv2_1", "\\d{1,4}", 20f, true);
            yield return Wait.TextMeshProEquals("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)2/Avatar/CCLabelBMFontv2", "3");
            yield return Wait.TextMeshProEquals("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)3/CCLabelBMFontv2", "In App Friend 1");
            yield return Wait.TextMeshProEquals("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)3/CCLabelBMFontv2_1", "\\d{1,4}", 20f, true);
            yield return Wait.TextMeshProEquals("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)3/Avatar/CCLabelBMFontv2", "4");
            yield return Interact.ObsoleteWaitClickAndDelay(btn_startLevelClose);

            //move to level 22
            //leaderboard on the start level dialog displays player score
            yield return Interact.UpdateProgress(22, Interact.UpdateProgressClass.ScoreCreationType.Random);
            // This is the same level 1 as above, reopened after the progress change, so the
            // leaderboard must now also hold a "You" tile. The friends shift down one rank, to 2
            // through 5.
            yield return MapLevelClick(1);
            yield return Wait.ObjectEnabled("UI/StartLevel/backbox_dialog_green");
            // After progress reaches level 22, the player has a score on level 1 and must hold
            // rank 1 above all four friends. That is why the player's score allows up to six
            // digits while friend scores allow four.
            yield return Wait.TextMeshProEquals("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)0/CCLabelBMFontv2", "You");
            yield return Wait.TextMeshProEquals("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)0/CCLabelBMFontv2_1", "\\d{1,6}", 20f, true);
            yield return Wait.TextMeshProEquals("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)0/Avatar/CCLabelBMFontv2", "1");
            yield return Wait.TextMeshProEquals("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)1/CCLabelBMFontv2", "In App Friend 4");
            yield return Wait.TextMeshProEquals("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)1/CCLabelBMFontv2_1", "\\d{1,4}", 20f, true);
            yield return Wait.TextMeshProEquals("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)1/Avatar/CCLabelBMFontv2", "2");
            yield return Wait.TextMeshProEquals("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)2/CCLabelBMFontv2", "In App Friend 3");
            yield return Wait.TextMeshProEquals("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)2/CCLabelBMFontv2_1", "\\d{1,4}", 20f, true);
            yield return Wait.TextMeshProEquals("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)2/Avatar/CCLabelBMFontv2", "3");
            yield return Wait.TextMeshProEquals("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)3/CCLabelBMFontv2", "In App Friend 2");
            yield return Wait.TextMeshProEquals("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)3/CCLabelBMFontv2_1", "\\d{1,4}", 20f, true);
            yield return Wait.TextMeshProEquals("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)3/Avatar/CCLabelBMFontv2", "4");
            yield return Wait.TextMeshProEquals("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)4/CCLabelBMFontv2", "In App Friend 1");
            yield return Wait.TextMeshProEquals("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)4/CCLabelBMFontv2_1", "\\d{1,4}", 20f, true);
            yield return Wait.TextMeshProEquals("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)4/Avatar/CCLabelBMFontv2", "5");
            yield return Interact.WaitDelayAndClick(btn_startLevelClose);

            //move to level 21
            //ensure that the player has the first place on that level
            yield return MapLevelClick(21);
            yield return Wait.ObjectEnabled("UI/StartLevel/backbox_dialog_green");
            yield return Wait.TextMeshProEquals("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)0/CCLabelBMFontv2", "You");
            yield return Wait.TextMeshProEquals("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)0/CCLabelBMFontv2_1", "\\d{1,5}", 20f, true);
            yield return Wait.TextMeshProEquals("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)0/Avatar/CCLabelBMFontv2", "1");
            yield return Interact.ObsoleteWaitClickAndDelay(btn_startLevelClose);
            yield return Wait.Seconds(1);

            Interact.SaveFPS("FacebookLogin_Leaderboards_C25617_check active level Leaderboards");
        }

        [Timeout(2000000)]
        [EditorResolution(750, 1334)]
        [UnityTest]
        public IEnumerator FacebookLogin_Leaderboards_C25618()
        {
            yield return ResetState();

            //call reset fps to record for entire method
            Interact.ResetFPS();

            yield return LoginToFB(5, 1);
            yield return Interact.UpdateProgress(10, Interact.UpdateProgressClass.ScoreCreationType.Random);

            //level success screen
            //verify the players shown on the leaderboard
            yield return MapLevelClick(10);
            yield return StartLevel();
            yield return Interact.CompleteLevelAfterSeconds(3, 3f, 5f);
            yield return Wait.ObjectEnabled("UI/LevelSuccess/TopScoresArea/Scroll");
            yield return Wait.TextMeshProEquals("UI/LevelSuccess/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)0/CCLabelBMFontv2", "You");
            yield return Wait.TextMeshProEquals("UI/LevelSuccess/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)0/CCLabelBMFontv2_1", "\\d{1,6}", 20f, true);
            yield return Wait.TextMeshProEquals("UI/LevelSuccess/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)0/Avatar/CCLabelBMFontv2", "1");
            yield return Wait.TextMeshProEquals("UI/LevelSuccess/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)1/CCLabelBMFontv2", "In App Friend 4");
            yield return Wait.TextMeshProEquals("UI/LevelSuccess/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)1/CCLabelBMFontv2_1", "\\d{1,6}", 20f, true);
            yield return Wait.TextMeshProEquals("UI/LevelSuccess/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)1/Avatar/CCLabelBMFontv2", "2");
            yield return Wait.TextMeshProEquals("UI/LevelSuccess/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)2/CCLabelBMFontv2", "In App Friend 3");
            yield return Wait.TextMeshProEquals("UI/LevelSuccess/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)2/CCLabelBMFontv2_1", "\\d{1,6}", 20f, true);
            yield return Wait.TextMeshProEquals("UI/LevelSuccess/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)2/Avatar/CCLabelBMFontv2", "3");
            yield return Wait.TextMeshProEquals("UI/LevelSuccess/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)3/CCLabelBMFontv2", "In App Friend 2");
            yield return Wait.TextMeshProEquals("UI/LevelSuccess/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)3/CCLabelBMFontv2_1", "\\d{1,6}", 20f, true);
            yield return Wait.TextMeshProEquals("UI/LevelSuccess/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)3/Avatar/CCLabelBMFontv2", "4");
            yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext);

            //fail level, verify that the leaderboard is displayed on Failure screen
            yield return MapLevelClick(10);
            yield return StartLevel();
            yield return Interact.FailLevelAfterSeconds(3f);
            // The player gives up on the out-of-moves offer, which leads to the failure screen
            // with its leaderboard.
            yield return Interact.WaitDelayAndClick(btn_outOfMovesGiveUp);
            yield return Wait.ObjectEnabled("UI/End_Failed/TopScoresArea/Scroll");
            yield return Wait.TextMeshProEquals("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)0/CCLabelBMFontv2", "You");
            yield return Wait.TextMeshProEquals("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)0/CCLabelBMFontv2_1", "\\d{1,6}", 20f, true);
            yield return Wait.TextMeshProEquals("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)0/Avatar/CCLabelBMFontv2", "1");
            yield return Wait.TextMeshProEquals("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)1/CCLabelBMFontv2", "In App Friend 4");
            yield return Wait.TextMeshProEquals("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)1/CCLabelBMFontv2_1", "\\d{1,6}", 20f, true);
            yield return Wait.TextMeshProEquals("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)1/Avatar/CCLabelBMFontv2", "2");
            yield return Wait.TextMeshProEquals("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)2/CCLabelBMFontv2", "In App Friend 3");
            yield return Wait.TextMeshProEquals("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)2/CCLabelBMFontv2_1", "\\d{1,6}", 20f, true);
            yield return Wait.TextMeshProEquals("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)2/Avatar/CCLabelBMFontv2", "3");
            yield return Wait.TextMeshProEquals("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)3/CCLabelBMFontv2", "In App Friend 2");
            yield return Wait.TextMeshProEquals("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)3/CCLabelBMFontv2_1", "\\d{1,6}", 20f, true);
            yield return Wait.TextMeshProEquals("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)3/Avatar/CCLabelBMFontv2", "4");

            yield return Interact.ObsoleteWaitClickAndDelay(btn_endFailedReplay);
            yield return StartLevel();
            // Quitting from the pause menu is expected to end on the same failure screen with the
            // same leaderboard as giving up did.
            yield return Interact.ObsoleteWaitClickAndDelay(btn_gamefieldPause);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_pausedQuit);

            //verify that the leaderboard is shown on Failure screen
            yield return Wait.ObjectEnabled("UI/End_Failed/TopScoresArea/Scroll");
            yield return Wait.TextMeshProEquals("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)0/CCLabelBMFontv2", "You");
            yield return Wait.TextMeshProEquals("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)0/CCLabelBMFontv2_1", "\\d{1,6}", 20f, true);
            yield return Wait.TextMeshProEquals("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)0/Avatar/CCLabelBMFontv2", "1");
            yield return Wait.TextMeshProEquals("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)1/CCLabelBMFontv2", "In App Friend 4");
            yield return Wait.TextMeshProEquals("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)1/CCLabelBMFontv2_1", "\\d{1,6}", 20f, true);
            yield return Wait.TextMeshProEquals("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)1/Avatar/CCLabelBMFontv2", "2");
            yield return Wait.TextMeshProEquals("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)2/CCLabelBMFontv2", "In App Friend 3");
            yield return Wait.TextMeshProEquals("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)2/CCLabelBMFontv2_1", "\\d{1,6}", 20f, true);
            yield return Wait.TextMeshProEquals("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)2/Avatar/CCLabelBMFontv2", "3");
            yield return Wait.TextMeshProEquals("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)3/CCLabelBMFontv2", "In App Friend 2");
            yield return Wait.TextMeshProEquals("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)3/CCLabelBMFontv2_1", "\\d{1,6}", 20f, true);
            yield return Wait.TextMeshProEquals("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)3/Avatar/CCLabelBMFontv2", "4");
            yield return Interact.ObsoleteWaitClickAndDelay(btn_endFailedBtnX, 2f);
            yield return Wait.Seconds(1);

            Interact.SaveFPS("FacebookLogin_Leaderboards_C25618_check end of game Leaderboards");
        }

        [Timeout(2000000)]
        [EditorResolution(750, 1334)]
        [UnityTest]
        public IEnumerator FacebookLogin_Leaderboards_C25619()
        {
            yield return ResetState();

            //call reset fps to record for entire method
            Interact.ResetFPS();

            yield return LoginToFB(5, 1);

            //leaderboard on Level Intro screen
            //send a life to the first friend and verify that the heart button is disabled afterwards
            yield return MapLevelClick(1);
            yield return Wait.ObjectEnabled("UI/StartLevel/backbox_dialog_green");
            yield return Wait.ObjectEnabled("UI/StartLevel/TopScoresArea/Scroll");
            // The first friend's heart is sent, and the heart must then be disabled.
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)0/Btn_Heart");
            yield return Wait.ObjectDisabled("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)0/Btn_Heart");
            yield return Interact.WaitDelayAndClick(btn_startLevelClose);

            //go to social screen - messages and tap on Send Lives
            //go to map
            //on leaderboard on Level Intro screen verify that the heart button of the second friend is disabled
            yield return Interact.WaitDelayAndClick(btn_social, 2f);
            yield return Wait.ObjectEnabled("UIMainMenus/SocialScreen/Messages/MessageItems/scroll_area");
            // Send Lives on the Social screen is expected to cover the second friend as well,
            // whose heart is checked as disabled below.
            yield return Interact.ObsoleteWaitClickAndDelay("UIMainMenus/SocialScreen/Messages/ButtonArea/BtnSendLives");
            yield return Interact.ObsoleteWaitClickAndDelay(btn_map);

            yield return MapLevelClick(1);
            yield return Wait.ObjectEnabled("UI/StartLevel/backbox_dialog_green");
            yield return Wait.ObjectEnabled("UI/StartLevel/TopScoresArea/Scroll");
            yield return Wait.ObjectDisabled("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)1/Btn_Heart");
            yield return Interact.WaitDelayAndClick(btn_startLevelClose);

            //set progress to level 10 so the leaderboard is visible on failure and success screens
            yield return Interact.RestoreNormalFBAndLogout();
            yield return LoginToFB(5, 1);
            yield return Interact.UpdateProgress(10, Interact.UpdateProgressClass.ScoreCreationType.Random);

            //test sending lives from failure screen
            yield return MapLevelClick(10);
            yield return StartLevel();
            yield return Interact.FailLevelAfterSeconds(3f);
            //on leaderboard on failure screen send a life to a friend
            yield return Interact.WaitDelayAndClick(btn_outOfMovesGiveUp);
            yield return Wait.ObjectEnabled("UI/End_Failed/TopScoresArea/Scroll");
            // A life is sent from the failure screen leaderboard to the friend in tile 0.
            yield return Interact.ObsoleteWaitClickAndDelay("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)0/Btn_Heart");

            //replay the level and quit it
            yield return Interact.ObsoleteWaitClickAndDelay(btn_endFailedReplay);
            yield return StartLevel();
            yield return Interact.ObsoleteWaitClickAndDelay(btn_gamefieldPause);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_pausedQuit);

            //send a life to another friend
            yield return Wait.ObjectEnabled("UI/End_Failed/TopScoresArea/Scroll");
            // After replaying and quitting, the failure screen shows again, and this time tile 1
            // gets the life.
            yield return Interact.ObsoleteWaitClickAndDelay("UI/End_Failed/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)1/Btn_Heart");
            yield return Interact.ObsoleteWaitClickAndDelay(btn_endFailedBtnX, 2f);

            //test sending lives from success screen
            //on leaderboard on success screen send a life to a friend
            yield return MapLevelClick(10);
            yield return StartLevel();
            yield return Interact.CompleteLevelAfterSeconds(3, 3f, 5f);
            yield return Wait.ObjectEnabled("UI/LevelSuccess/TopScoresArea/Scroll");
            // Tile 3 gets the life from the success screen leaderboard.
            yield return Interact.ObsoleteWaitClickAndDelay("UI/LevelSuccess/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)3/Btn_Heart");
            yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext, 2f);
            // Next moves the map avatar. Waiting for it to stop keeps the logout and level click
            // below from running mid-move.
            yield return Wait.AvatarMovementCompleted();

            //disconnect FB and log in again
            //go to map, select level 1
            //set client to go offline
            //on start level dialog send a life to a friend
            yield return Interact.RestoreNormalFBAndLogout();
            yield return LoginToFB(5, 1);
            yield return MapLevelClick(1);
            yield return Wait.ObjectEnabled("UI/StartLevel/backbox_dialog_green");
            yield return Wait.ObjectEnabled("UI/StartLevel/TopScoresArea/Scroll");

            // Going offline happens after the leaderboard has loaded. That way the heart tile is
            // present, and only the send itself meets the missing connection.
            yield return Interact.SetAirplaneMode(true);//turn off internet connection
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)1/Btn_Heart");

            //on popup tap Ok button
            //tap on Close button
            yield return CheckDialogOfflineInternet();
            yield return Interact.ObsoleteWaitClickAndDelay(btn_standardDialogOk);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_startLevelClose, 2f);
            yield return Wait.Seconds(1);

            Interact.SaveFPS("FacebookLogin_Leaderboards_C25619_check sending lives from Leaderboards");
        }
    }
}
