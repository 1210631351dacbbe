/*
 * Smoke tests that turn on airplane mode and then drive the game UI into features that need a
 * network, expecting an offline dialog after each attempt. Each test starts with ResetState and
 * ResetFPS and reaches a feature through map levels, the social screen or dialog buttons addressed
 * by hierarchy path. It then calls CheckDialogOfflineInternet or CheckDialogOfflineFacebook and
 * dismisses the dialog with the standard OK button. Each test ends by waiting one second and
 * passing SaveFPS a label that names its case.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SyleRex.UITestTools;

namespace GallaRia.ProductionRCSweep
{
    /// <summary>
    /// ResetState, MapLevelClick, LoginToFB, the offline dialog checks and the button path fields
    /// such as btn_standardDialogOk are not declared here, so they come from TestBase or its bases.
    /// </summary>
    public class Offline : TestBase
    {
        [UnityTest]
        [Timeout(2000000)]
        [SmokeTest]
        [EditorResolution(750, 1334)]
        public IEnumerator Offline_C26325()
        {
            yield return ResetState();
            Interact.ResetFPS();

            // Airplane mode goes on before the tree is touched, so the first tap on the cherry
            // tree button must bring up the internet offline dialog.
            yield return Interact.SetAirplaneMode(true);

            yield return Interact.UpdateProgress(29, Interact.UpdateProgressClass.ScoreCreationType.Random);
            yield return Interact.ObsoleteWaitClickAndDelay("UIMap/MapUI/TopRightBlock/TopRightBlock/LayoutComponent/ButtonCherryTree");
            yield return CheckDialogOfflineInternet();

            yield return Interact.ObsoleteWaitClickAndDelay(btn_standardDialogOk);

            // Connectivity is restored so the next tap opens the cherry tree game screen, whose
            // cherry button is pressed below.
            yield return Interact.SetAirplaneMode(false);

            yield return Interact.ObsoleteWaitClickAndDelay("UIMap/MapUI/TopRightBlock/TopRightBlock/LayoutComponent/ButtonCherryTree");

            // Airplane mode goes back on only after the tree screen is open, so picking a cherry
            // happens offline; that dialog is closed with OK without its text being checked, then
            // Btn_X leaves the tree screen.
            yield return Interact.SetAirplaneMode(true);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/CherryTree_Gamescreen/CherryTreeAnims_Harvestable/tree_resting_harvestable/CherryTree_NestedTree_HarvestableResting/cherry/Btn_CherryPick");
            yield return Interact.ObsoleteWaitClickAndDelay(btn_standardDialogOk);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/CherryTree_Gamescreen/btn_x/Btn_X");
            yield return Wait.Seconds(1);

            Interact.SaveFPS("Offline_C26325_check Cherry Tree in Offline/Airplane mode");
        }

        [UnityTest]
        [Timeout(2000000)]
        [SmokeTest]
        [EditorResolution(750, 1334)]
        public IEnumerator Offline_C26326()
        {
            yield return ResetState();
            Interact.ResetFPS();
            // Hearts are set to zero before the level opens, so pressing play brings up the Get
            // Lives dialog that the next lines wait for and whose title is checked.
            Interact.SetHearts(0);

            yield return Interact.SetAirplaneMode(true);

            yield return MapLevelClick(1);

            yield return Interact.WaitDelayAndClick(btn_play);
            yield return Wait.ObjectEnabled("UI/GetLives/backbox_dialog_green");
            Check.TextMeshProEquals("UI/GetLives/CCLabelBMFontv2_1", "GET LIVES!");

            yield return Interact.ObsoleteWaitClickAndDelay("UI/GetLives/btn ask friends/Btn_AskFriends", 2f);
            // Waiting for the loading spinner to go away keeps the dialog check from running while
            // the ask friends request is still shown as in progress.
            yield return Wait.ObjectDisabledOrNotExist("UI/FBInProgress/CCBFile/LoadingSpinnerGetGold/spinner_arrows");

            yield return CheckDialogOfflineInternet();
            yield return Interact.ObsoleteWaitClickAndDelay(btn_standardDialogOk);

            // After the offline dialog is dismissed, btn_getLivesBtnX closes the Get Lives dialog
            // that is still open.
            yield return Interact.ObsoleteWaitClickAndDelay(btn_getLivesBtnX);
            yield return Wait.Seconds(1);

            Interact.SaveFPS("Offline_C26326_check dialog Get Lives in Offline/Airplane mode");
        }

        [UnityTest]
        [Timeout(2000000)]
        [SmokeTest]
        [EditorResolution(750, 1334)]
        public IEnumerator Offline_C26328()
        {
            yield return ResetState();
            Interact.ResetFPS();

            yield return Interact.SetAirplaneMode(true);

            yield return Interact.WaitDelayAndClick(btn_social);
            yield return Wait.ObjectEnabled("UIMainMenus/SocialScreen/LoginPrompt_NoMessages/LoginButtonBacking/LoginButton/Btn_Login");

            // The Facebook replacement is put in place after the login button appears and before
            // it is tapped, so the offline login attempt goes through it.
            yield return Interact.ReplaceWithFakeFB();
            yield return Interact.ObsoleteWaitClickAndDelay("UIMainMenus/SocialScreen/LoginPrompt_NoMessages/LoginButtonBacking/LoginButton/Btn_Login", 2f);
            yield return Wait.ObjectDisabledOrNotExist("UI/FBInProgress/CCBFile/LoadingSpinnerGetGold/spinner_arrows");

            // Facebook login is tried from three places in turn: the social screen, the start
            // level dialog of level 9 and the level success screen. Each attempt must end in the
            // Facebook offline dialog.
            yield return CheckDialogOfflineFacebook();
            yield return Interact.ObsoleteWaitClickAndDelay(btn_standardDialogOk);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_map, 2f);

            yield return Interact.UpdateProgress(10, Interact.UpdateProgressClass.ScoreCreationType.Random);
           
            yield return MapLevelClick(9);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_startLevelFBlogin, 2f);
            yield return Wait.ObjectDisabledOrNotExist("UI/FBInProgress/CCBFile/LoadingSpinnerGetGold/spinner_arrows");

            yield return CheckDialogOfflineFacebook();
            yield return Interact.ObsoleteWaitClickAndDelay(btn_standardDialogOk);

            // After the offline message on the start level dialog, the level is still started with
            // play and go and then completed, so the success screen and its login button appear.
            yield return Interact.ObsoleteWaitClickAndDelay(btn_play);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_go);

            yield return Interact.CompleteLevelAfterSeconds(3, 3);
            yield return Wait.ObjectEnabled(btn_levelSuccessFBlogin);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessFBlogin, 2f);
            yield return Wait.ObjectDisabledOrNotExist("UI/FBInProgress/CCBFile/LoadingSpinnerGetGold/spinner_arrows");
            yield return CheckDialogOfflineFacebook();
            yield return Interact.ObsoleteWaitClickAndDelay(btn_standardDialogOk);

            yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext);

            // With hearts at zero, reopening level 9 leads to the Get Lives dialog, whose ask
            // friends button must give the internet offline dialog rather than the Facebook one.
            Interact.SetHearts(0);

            yield return MapLevelClick(9);

            yield return Interact.WaitDelayAndClick(btn_play);
            yield return Wait.ObjectEnabled("UI/GetLives/backbox_dialog_green");
            Check.TextMeshProEquals("UI/GetLives/CCLabelBMFontv2_1", "GET LIVES!");

            yield return Interact.ObsoleteWaitClickAndDelay("UI/GetLives/btn ask friends/Btn_AskFriends", 2f);
            yield return Wait.ObjectDisabledOrNotExist("UI/FBInProgress/CCBFile/LoadingSpinnerGetGold/spinner_arrows");
            yield return CheckDialogOfflineInternet();
            yield return Interact.ObsoleteWaitClickAndDelay(btn_standardDialogOk);

            yield return Interact.ObsoleteWaitClickAndDelay(btn_getLivesBtnX);
            yield return Wait.Seconds(1);

            Interact.SaveFPS("Offline_C26328_check Facebook login in Offline/Airplane mode");
        }

        [UnityTest]
        [Timeout(2000000)]
        [SmokeTest]
        [EditorResolution(750, 1334)]
        public IEnumerator Offline_C26329()
        {
            yield return ResetState();
            Interact.ResetFPS();

            // LoginToFB runs before airplane mode is turned on, so the login itself happens online
            // and only the later heart tap is offline.
            yield return LoginToFB();

            yield return Interact.SetAirplaneMode(true);
            yield return MapLevelClick(1);

            // Taps the heart on the first leaderboard tile, the one whose path ends in (Clone)0.
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)0/Btn_Heart");
            yield return CheckDialogOfflineInternet();
            yield return Interact.ObsoleteWaitClickAndDelay(btn_standardDialogOk);

            yield return Interact.WaitDelayAndClick(btn_startLevelClose);
            yield return Wait.Seconds(1);

            Interact.SaveFPS("Offline_C26329_check sending Lives from Leaderboard in Offline/Airplane mode");
        }

        [UnityTest]
        [Timeout(2000000)]
        [SmokeTest]
        [EditorResolution(750, 1334)]
        public IEnumerator Offline_C26330()
        {
            yield return ResetState();
            Interact.ResetFPS();

            // As in C26329, login comes before airplane mode. The offline dialog is then expected
            // twice: first for Btn_Check on the first LifeGift message line, then for the accept
            // all button.
            yield return LoginToFB();

            yield return Interact.SetAirplaneMode(true);

            yield return Interact.ObsoleteWaitClickAndDelay(btn_social);

            yield return Interact.ObsoleteWaitClickAndDelay("UIMainMenus/SocialScreen/Messages/MessageItems/scroll_area/Placeholder/MessagesLine(Clone)LifeGift0/Btn_Check");
            yield return CheckDialogOfflineInternet();
            yield return Interact.ObsoleteWaitClickAndDelay(btn_standardDialogOk);
            //then - accept all messages
            yield return Interact.ObsoleteWaitClickAndDelay("UIMainMenus/SocialScreen/Messages/ButtonArea/BtnAcceptAll");
            yield return CheckDialogOfflineInternet();
            yield return Interact.ObsoleteWaitClickAndDelay(btn_standardDialogOk);

            yield return Interact.ObsoleteWaitClickAndDelay(btn_map);
            yield return Wait.Seconds(1);

            Interact.SaveFPS("Offline_C26330_check accepting Lives via the Message Center in Offline/Airplane mode");
        }

        [Timeout(2000000)]
        [EditorResolution(750, 1334)]
        public IEnumerator Offline_C26331()
        {
            yield return ResetState();
            Interact.ResetFPS();

            yield return Interact.SetAirplaneMode(true);

            // The booster counts listed here are set to zero before level 10 opens, so tapping the
            // 3Moves pre-game slot leads to its buy dialog.
            yield return Interact.SetBoostersAmount(Boost.Type.IGBArrow, 0);
            yield return Interact.SetBoostersAmount(Boost.Type.IGBSuperCharmStar, 0);
            yield return Interact.SetBoostersAmount(Boost.Type.PGB3Moves, 0);
            yield return Interact.SetBoostersAmount(Boost.Type.PGBArrowVolley, 0);
            yield return Interact.SetBoostersAmount(Boost.Type.PGBMagicWand, 0);
            yield return Interact.SetBoostersAmount(Boost.Type.IGBSuperVolley, 0);
            yield return Interact.SetBoostersAmount(Boost.Type.IGBCharmBomb, 0);
            yield return Interact.SetBoostersAmount(Boost.Type.PGBMagicWand, 0);

            yield return Interact.UpdateProgress(10, Interact.UpdateProgressClass.ScoreCreationType.Random);

            yield return MapLevelClick(10);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot1/Btn_PreGameBoost_3Moves(Clone)");
            // Tapping the 10 gold refill button must bring up the internet offline dialog, which
            // is checked and then dismissed with OK.
            yield return Interact.ObsoleteWaitClickAndDelay("UI/Buy_boost_3moves/btn refill/Btn_10_Gold");
            yield return CheckDialogOfflineInternet();
            yield return Interact.ObsoleteWaitClickAndDelay(btn_standardDialogOk);

            yield return Wait.Seconds(1);

            Interact.SaveFPS("Offline_C26331_check attempt to buy boosts without gold in Offline/Airplane mode");
        }
    }
}
