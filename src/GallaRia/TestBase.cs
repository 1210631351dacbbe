using System.Collections;
using SyleRex.TG;
using SyleRex.UITestTools;
using UnityEngine;

namespace GallaRia
{
    /// <summary>
    /// Base of the UI suites: the object paths of the screens they walk through and the steps
    /// they share (reset, opening and starting a level, pausing and quitting, Facebook login,
    /// the checks of common dialogs). The play-mode test runner finds the suites by their
    /// [UnityTest] methods.
    /// </summary>
    public class TestBase
    {
        // Labels of the pause dialog that LocalizationHelper keeps translations for.
        public const string dialog_pausedTitle = "UI/Paused/CCLabelBMFontv2";
        public const string dialog_pausedText_challenge = "UI/Paused/CCLabelBMFontv2_1";
        public const string btn_quitLabel = "UI/Paused/btn quit/Btn_Quit/CCLabelBMFontv2";
        public const string btn_resumeLabel = "UI/Paused/btn resume/Btn_Resume/CCLabelBMFontv2";

        private const string topBar = "UI-BottomTopBar/MainMenuTopBar/TopBarContainer/";
        private const string bottomBar = "UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/";
        private const string shopItems = "UIMainMenus/ShopScreen/ScreenLayoutStretchFull (1)/SpaceItemParent/GoldItems/Container/BuyGold(Clone)";
        private const string shopPopItems = "UI/ShopScreenModified/ScreenLayoutStretchFull (1)/SpaceItemParent/GoldItems/Container/BuyGold(Clone)";
        private const string fbSpinner = "UI/FBInProgress/CCBFile/LoadingSpinnerGetGold/spinner_arrows";
        private const string areYouSure = "UI/SCCareYouSurePopup/Gingerbread_AreYouSure(Clone)";

        private const string regions = "Map/Regions";

        protected readonly string map_regions = regions;
        protected readonly string map_region1_button9 = regions + "/Region1/Buttons/9";

        protected readonly string ui_livesIcon = topBar + "LivesCounter/IconLife";
        protected readonly string ui_livesAmountLabel = topBar + "LivesCounter/IconLife/LivesAmountLabel";
        protected readonly string ui_livesCounter = topBar + "LivesCounter/LivesCounterLabel";
        protected readonly string ui_goldIcon = topBar + "GoldCounter/IconGold";
        protected readonly string ui_goldCounter = topBar + "GoldCounter/GoldCounterLabel";
        protected readonly string ui_cherryIcon = topBar + "CherryCounter/IconCherry";
        protected readonly string ui_cherryCounter = topBar + "CherryCounter/CherryCounterLabel";
        protected readonly string btn_settings = topBar + "Btn_Settings";

        protected readonly string btn_map = bottomBar + "BtnMap";
        protected readonly string btn_social = bottomBar + "BtnSocial";
        protected readonly string btn_shop = bottomBar + "BtnShop";
        protected readonly string btn_tales = bottomBar + "BtnTales";

        protected readonly string btn_questOpen = "UIMap/MapUI/TopRightBlock/TopRightBlock/LayoutComponent/ButtonQuests";
        protected readonly string btn_cherryTree = "UIMap/MapUI/TopRightBlock/TopRightBlock/LayoutComponent/ButtonCherryTree";
        protected readonly string btn_questClose = "UI/QuestDialog/btn_x/Btn_X";
        protected readonly string btn_cherryTreeClose = "UI/CherryTree_Gamescreen/btn_x/Btn_X";
        protected readonly string btn_settingsClose = "UI/Settings/CCBFile/Btn_X";

        protected readonly string dialog_startLevelTitle = "UI/StartLevel/CCLabelBMFontv2";
        protected readonly string btn_play = "UI/StartLevel/btn play/Btn_Play";
        protected readonly string btn_startLevelClose = "UI/StartLevel/Btn_X";
        protected readonly string btn_startLevelFBlogin = "UI/StartLevel/TopScoresArea/Login/login btn/Btn_Login";
        protected readonly string btn_go = "UI/ChallengeDetails/LayoutObject/MainPopup/btn go/Btn_Go";
        protected readonly string btn_gamefieldPause = "UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/btn pause/Btn_Pause";
        protected readonly string btn_pausedQuit = "UI/Paused/btn quit/Btn_Quit";
        protected readonly string btn_outOfMovesGiveUp = "UI/OutOfMovesEscalating/Button_GiveUp";

        protected readonly string btn_levelSuccessNext = "UI/LevelSuccess/btn next/Btn_Next";
        protected readonly string btn_levelSuccessFBlogin = "UI/LevelSuccess/TopScoresArea/Login/login btn/Btn_Login";
        protected readonly string btn_endFailedBtnX = "UI/End_Failed/btn x/Btn_X";
        protected readonly string btn_endFailedBtnOk = "UI/End_Failed/btn replay/Btn_Okay";
        protected readonly string btn_endFailedReplay = "UI/End_Failed/btn replay/Btn_Replay";
        protected readonly string btn_EndFailedFBlogin = "UI/End_Failed/TopScoresArea/Login/login btn/Btn_Login";

        protected readonly string btn_standardDialogOk = "UI/StandardDialog/CCBFile/Btn_Ok";
        protected readonly string btn_getLivesRefil = "UI/GetLives/btn refill/Btn_Refill";
        protected readonly string btn_getLivesBtnX = "UI/GetLives/CCBFile/Btn_X";
        protected readonly string btn_RVWatch = "UI/RewardedVideo_Watch/Btn_Watch/Btn_Watch";
        protected readonly string btn_RVClaim = "UI/RewardedVideo_Claim/btn claim/Btn_Claim";
        protected readonly string btn_startLVLetsGo = "UI/LTLEAnnouncementPopup/btn_LetsGo/Btn_LTLE_PrizeBox_LetsGo";
        protected readonly string btn_startLVX = "UI/LTLEAnnouncementPopup/btn_x/Btn_X";
        protected readonly string btn_eventLevelNotReachedX = "UI/EventLevelNotReachedDialog/CCBFile/Btn_X";

        protected readonly string btn_socialFBLogin = "UIMainMenus/SocialScreen/LoginPrompt_NoMessages/LoginButtonBacking/LoginButton/Btn_Login";
        protected readonly string btn_socialAcceptAll = "UIMainMenus/SocialScreen/Messages/ButtonArea/BtnAcceptAll";

        protected readonly string btn_shopBuyBtn1 = shopItems + "1/BtnBuy";
        protected readonly string btn_shopBuyBtn2 = shopItems + "2/BtnBuy";
        protected readonly string btn_shopBuyBtn3 = shopItems + "3/BtnBuy";
        protected readonly string btn_shopBuyBtn4 = shopItems + "4/BtnBuy";
        protected readonly string btn_shopPopBuyBtn1 = shopPopItems + "1/BtnBuy";
        protected readonly string btn_shopPopBuyBtn2 = shopPopItems + "2/BtnBuy";
        protected readonly string btn_shopModifiedClose = "UI/ShopScreenModified/TitleArea/Btn_X";

        /// <summary>
        /// The last levels of the main map and their map buttons, set by OpenLastLevel.
        /// </summary>
        protected int maxlevel;
        protected int secondtolastlevel;
        protected int thirdtolastlevel;
        protected string maxlevelpath;
        protected string secondtolastlevelpath;
        protected string thirdtolastlevelpath;

        protected string GetGameObjectPath(GameObject go)
        {
            return UITestUtils.GetGameObjectFullPath(go);
        }

        /// <summary>
        /// The map button of a main map level, under its region.
        /// </summary>
        protected string LevelButtonPath(int level)
        {
            return map_regions + "/Region" + RegionManager.Instance.GetRegionIdForLevel(level) + "/Buttons/" + level;
        }

        /// <summary>
        /// Brings the game to the state every test starts from, once the backend is up: online,
        /// Facebook logged out, no messages, normal time and random, progress at level 1, 5 lives,
        /// no gold or cherries, a fresh Cherry Tree, music, sounds and notifications on, the map
        /// shown.
        /// </summary>
        public IEnumerator ResetState()
        {
            Interact.SetTimescale(1f);
            SessionAssistant.UseSeededRandom = false;
            yield return Wait.WaitFor(() => TGApi.IsInit && ApiManager.IsInit ? (WaitResults.WaitResult)new WaitResults.WaitSuccess() : new WaitResults.WaitFailed("the game did not start"), 120f, false, true);
            yield return Interact.SetAirplaneMode(false);
            yield return Interact.RestoreNormalFBAndLogout();
            Interact.ClearMessageCenter();
            yield return Interact.UpdateProgress(1);
            Interact.SetHearts(5);
            Interact.SetGold(0);
            Interact.SetCherries(0);
            Interact.ResetCherryTree();
            yield return Interact.SetSettings(true, true, true);
            yield return Wait.ObjectEnabled(btn_map, 60f);
        }

        /// <summary>
        /// Taps the level's map button and waits for its start dialog.
        /// </summary>
        public IEnumerator MapLevelClick(int level)
        {
            yield return Interact.MapButtonWaitDelayAndClick(LevelButtonPath(level));
            yield return WaitUntilDialogIsShown("UI/StartLevel");
        }

        /// <summary>
        /// From the open start dialog: Play, then Go on the level's challenge, then waits for the
        /// board.
        /// </summary>
        public IEnumerator StartLevel()
        {
            yield return Interact.ObsoleteWaitClickAndDelay(btn_play);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_go);
            yield return Wait.ObjectEnabled(btn_gamefieldPause, 30f);
        }

        public static IEnumerator WaitUntilDialogIsShown(string path)
        {
            yield return Wait.ObjectEnabled(path);
            yield return UIAssistant.WaitWhileAnyTweenOrAnimations(true);
        }

        /// <summary>
        /// Pauses (unless the pause dialog is already open) and quits the level. An event's
        /// are-you-sure popup is closed to go on quitting, or with checkDialogAreYouSureNo unset
        /// left open for the caller. The failed dialog is then closed.
        /// </summary>
        public IEnumerator GameplayPauseQuiteClose(bool pause = true, bool checkDialogAreYouSureNo = true)
        {
            yield return PauseAndQuit(pause, checkDialogAreYouSureNo);
            if (!UITestUtils.FindEnabledGameObjectByPath(areYouSure))
            {
                yield return Interact.ObsoleteWaitClickAndDelay(btn_endFailedBtnX);
            }
        }

        /// <summary>
        /// Pauses, quits and takes Replay on the failed dialog, which opens the level's start
        /// dialog again.
        /// </summary>
        public IEnumerator GameplayPauseQuiteRetry()
        {
            yield return PauseAndQuit(true, true);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_endFailedReplay);
        }

        /// <summary>
        /// Ends on the failed dialog, or on the are-you-sure popup when it is to be left open.
        /// </summary>
        private IEnumerator PauseAndQuit(bool pause, bool closeAreYouSure)
        {
            if (pause)
            {
                yield return Interact.ObsoleteWaitClickAndDelay(btn_gamefieldPause);
            }
            yield return WaitUntilDialogIsShown("UI/Paused");
            yield return Interact.ObsoleteWaitClickAndDelay(btn_pausedQuit);
            yield return Wait.WaitFor(() => UITestUtils.FindEnabledGameObjectByPath("UI/End_Failed") || UITestUtils.FindEnabledGameObjectByPath(areYouSure) ? (WaitResults.WaitResult)new WaitResults.WaitSuccess() : new WaitResults.WaitFailed("quitting shows neither the failed dialog nor the are-you-sure popup"), 20f);
            if (UITestUtils.FindEnabledGameObjectByPath(areYouSure))
            {
                if (!closeAreYouSure)
                {
                    yield break;
                }
                yield return Interact.ObsoleteWaitClickAndDelay(areYouSure + "/TitleArea/Btn_X");
            }
            yield return WaitUntilDialogIsShown("UI/End_Failed");
        }

        /// <summary>
        /// Wins the running level with three stars and takes Next on the success dialog.
        /// </summary>
        public IEnumerator GameplayCompleteLevelMap()
        {
            yield return Interact.CompleteLevelAfterSeconds(3, 1f);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext);
        }

        public IEnumerator GameplayLevel1Start()
        {
            yield return MapLevelClick(1);
            yield return StartLevel();
        }

        /// <summary>
        /// Plays the level 1 tutorial through: its two swipes and the two screens after them.
        /// </summary>
        public IEnumerator GameplayLevel1TutorialCheckComplete()
        {
            yield return Wait.ObjectEnabled("UITutorial/1_1(Clone)/CCBFile/1_1_content/pointer finger/SwipeAnim/pointer_finger");
            yield return Interact.SwipeCell(4, 7, Interact.SwipeCellClass.SwipeDirection.Down);
            yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/1_2(Clone)/CCBFile/1_2_content/btn/Btn_Ok_Ftf");
            yield return Interact.SwipeCell(6, 5, Interact.SwipeCellClass.SwipeDirection.Right);
            yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/1_4(Clone)/CCBFile/1_4_content/btn/Btn_Ok_Ftf");
        }

        /// <summary>
        /// Starts level 2 (progress must reach it), plays its tutorial and opens the pause dialog.
        /// </summary>
        public IEnumerator GameplayLevel2TutorialCompletePause()
        {
            yield return MapLevelClick(2);
            yield return StartLevel();
            yield return Interact.SwipeCell(4, 7, Interact.SwipeCellClass.SwipeDirection.Down);
            yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/2_2(Clone)/CCBFile/2_2_content/btn/Btn_Ok_Ftf");
            yield return Interact.SwipeCell(3, 5, Interact.SwipeCellClass.SwipeDirection.Top);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_gamefieldPause);
            yield return WaitUntilDialogIsShown("UI/Paused");
        }

        /// <summary>
        /// Starts level 6 on a fixed board, so that the scripted swipes of the level 6 tests
        /// always meet the same chips.
        /// </summary>
        public IEnumerator GameplayLevel6StartRepeatableActions()
        {
            Check.SetRandomSeed(100);
            yield return MapLevelClick(6);
            yield return StartLevel();
            yield return Wait.GameFieldAnimationComplete();
        }

        public IEnumerator GameplayLevel6CompleteStars2HiScores()
        {
            yield return GameplayLevel6StartRepeatableActions();
            yield return Interact.CompleteLevelAfterSeconds(2, 1f);
        }

        public IEnumerator GameplayLevel6CompleteStars3HiScores()
        {
            yield return GameplayLevel6StartRepeatableActions();
            yield return Interact.CompleteLevelAfterSeconds(3, 1f);
        }

        /// <summary>
        /// Logs in through the test Facebook from the social screen, with that many friends who
        /// play and that many of them with a message, and goes back to the map.
        /// </summary>
        public IEnumerator LoginToFB(int inAppFriendsCount = 10, int friendsWithMessageCount = 5)
        {
            yield return Interact.ReplaceWithFakeFB(TestFB.LoginResult.Success, inAppFriendsCount, friendsWithMessageCount);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_social);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_socialFBLogin);
            yield return Wait.ObjectDisabledOrNotExist(fbSpinner, 50f);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_map);
        }

        /// <summary>
        /// LoginToFB, checking the login state before and after.
        /// </summary>
        public IEnumerator LoginToFB(Interact.SaveLoginStatusClass.LoginStatus before, Interact.SaveLoginStatusClass.LoginStatus after)
        {
            CheckLoginStatus(before);
            yield return LoginToFB();
            CheckLoginStatus(after);
        }

        private static void CheckLoginStatus(Interact.SaveLoginStatusClass.LoginStatus status)
        {
            var loggedIn = FacebookAssistant.HasInstance() && FacebookAssistant.Instance.IsInitializedAndLoggedIn();
            Assert.AreEqual(status, loggedIn ? Interact.SaveLoginStatusClass.LoginStatus.LoggedIn : Interact.SaveLoginStatusClass.LoginStatus.LoggedOut, "Facebook login status");
        }

        /// <summary>
        /// Finds the last level of the main map and loads its region.
        /// </summary>
        public IEnumerator OpenLastLevel()
        {
            yield return Wait.WaitFor(() => RegionManager.IsInit ? (WaitResults.WaitResult)new WaitResults.WaitSuccess() : new WaitResults.WaitFailed("regions are not loaded"), 60f);
            maxlevel = RegionManager.Instance.TotalLevelsCount();
            secondtolastlevel = maxlevel - 1;
            thirdtolastlevel = maxlevel - 2;
            maxlevelpath = LevelButtonPath(maxlevel);
            secondtolastlevelpath = LevelButtonPath(secondtolastlevel);
            thirdtolastlevelpath = LevelButtonPath(thirdtolastlevel);
            var loaded = false;
            RegionManager.Instance.LoadMainMapRegionForLevel(maxlevel, () => loaded = true);
            yield return Wait.WaitFor(() => loaded ? (WaitResults.WaitResult)new WaitResults.WaitSuccess() : new WaitResults.WaitFailed("the last region did not load"), 60f);
        }

        /// <summary>
        /// Claims the level up challenge chest (bronze, silver or gold) shown on the map.
        /// </summary>
        public IEnumerator ClaimLUCChest()
        {
            string claim = null;
            yield return Wait.WaitFor(() =>
            {
                foreach (var chest in new[] { "Bronze", "Silver", "Gold" })
                {
                    var path = "UI/PrizeBoxChest" + chest + "/LUC_PrizeBox_Appear/BtnClaim/BtnClaim";
                    if (UITestUtils.FindEnabledGameObjectByPath(path))
                    {
                        claim = path;
                        return new WaitResults.WaitSuccess();
                    }
                }
                return new WaitResults.WaitFailed("no level up challenge chest is shown");
            }, 30f);
            yield return Interact.ObsoleteWaitClickAndDelay(claim);
        }

        public void StartEventCloudyClimb()
        {
            StartEvent(LimitedTimeEventAssistant.EventType.SkinnableCloudyClimb);
        }

        public void StartEventKingsChallenge()
        {
            StartEvent(LimitedTimeEventAssistant.EventType.KingsChallenge);
        }

        public void StartEventSunshineStreak()
        {
            StartEvent(LimitedTimeEventAssistant.EventType.SunshineStreak);
        }

        /// <summary>
        /// Installs the archived event of that type with its progress cleared.
        /// </summary>
        private static void StartEvent(LimitedTimeEventAssistant.EventType type)
        {
            var holder = Resources.Load<GameEventsHolder>("ArchivedEvents");
            var archived = holder ? holder.Events.Find(e => e.Type == type) : null;
            if (archived == null)
            {
                Assert.Fail("no archived event of type " + type);
            }
            Interact.ResetGameEventProgress(archived.Id);
            Interact.ApplyGameEvent(archived.Id);
        }

        private static IEnumerator CheckDialog(string path, params string[] labelsAndTexts)
        {
            yield return WaitUntilDialogIsShown(path);
            for (var i = 0; i < labelsAndTexts.Length; i += 2)
            {
                Check.TextMeshProEquals(labelsAndTexts[i], labelsAndTexts[i + 1]);
            }
        }

        public IEnumerator CheckDialogPause()
        {
            return CheckDialog("UI/Paused/backbox_dialog_green", dialog_pausedTitle, "PAUSED", btn_quitLabel, "Quit", btn_resumeLabel, "Resume");
        }

        public IEnumerator CheckDialogEndFailed()
        {
            return CheckDialog("UI/End_Failed/backbox_dialog_green", "UI/End_Failed/CCLabelBMFontv2_1", "Failed!");
        }

        public IEnumerator CheckDialogOutOfMoves()
        {
            return CheckDialog("UI/OutOfMovesEscalating/backbox_dialog_green", "UI/OutOfMovesEscalating/Header", "OUT OF MOVES!");
        }

        public IEnumerator CheckDialogGetLives()
        {
            return CheckDialog("UI/GetLives/backbox_dialog_green", "UI/GetLives/CCLabelBMFontv2_1", "GET LIVES!");
        }

        public IEnumerator CheckDialogOfflineInternet()
        {
            return CheckDialog("UI/StandardDialog/backbox_dialog_green", "UI/StandardDialog/CCLabelBMFontv2", "Oops!", "UI/StandardDialog/CCLabelBMFontv2_1", "You need an internet connection to do that! Please check your connection and try again.");
        }

        public IEnumerator CheckDialogOfflineFacebook()
        {
            return CheckDialog("UI/StandardDialog/backbox_dialog_green", "UI/StandardDialog/CCLabelBMFontv2", "Oops!", "UI/StandardDialog/CCLabelBMFontv2_1", "There was a problem connecting to Facebook. Please try again.");
        }

        public IEnumerator CheckDialogBoost3Moves()
        {
            return CheckDialog("UI/Buy_boost_3moves/backbox_dialog_green", "UI/Buy_boost_3moves/CCLabelBMFontv2_1", "x3", "UI/Buy_boost_3moves/CCLabelBMFontv2", "Gives you 3 extra moves at the start of a level.");
        }

        public IEnumerator CheckDialogIngameStore()
        {
            return CheckDialog("UI/ShopScreenModified/TitleArea/TitleBacking", "UI/ShopScreenModified/TitleArea/Title", "Shop");
        }

        /// <summary>
        /// The main shop screen with its four gold packs.
        /// </summary>
        public IEnumerator CheckDialogStore()
        {
            yield return WaitUntilDialogIsShown("UIMainMenus/ShopScreen/BGArt");
            foreach (var button in new[] { btn_shopBuyBtn1, btn_shopBuyBtn2, btn_shopBuyBtn3, btn_shopBuyBtn4 })
            {
                Check.CheckEnabled(button);
            }
        }

        /// <summary>
        /// The message of a finished purchase, closed with its OK.
        /// </summary>
        public IEnumerator CheckDialogSuccess()
        {
            yield return CheckDialog("UI/StandardDialog/backbox_dialog_green", "UI/StandardDialog/CCBFile/Btn_Ok/CCLabelBMFontv2", "OK");
            yield return Interact.ObsoleteWaitClickAndDelay(btn_standardDialogOk);
        }

        public IEnumerator CheckDialogAreYouSure()
        {
            yield return WaitUntilDialogIsShown(areYouSure + "/TitleArea/Btn_X");
            Check.CheckEnabled(areYouSure + "/PopupBacking/BGGreen/BgRed/btn_Play On/Btn_CB_PlayOn");
        }

        public IEnumerator CheckDialogProgressReset()
        {
            return WaitUntilDialogIsShown("UI/SCCresetProgressPopup/Gingerbread_PathReset(Clone)/TitleArea/Btn_X");
        }

        public IEnumerator CheckDialogRVWatchLives()
        {
            return WaitUntilDialogIsShown(btn_RVWatch);
        }

        public IEnumerator CheckDialogRVYouGotLives()
        {
            return WaitUntilDialogIsShown(btn_RVClaim);
        }

        public IEnumerator CheckDialogRVWatchCherryTree()
        {
            yield return WaitUntilDialogIsShown(btn_RVWatch);
            Check.CheckEnabled("UI/RewardedVideo_Watch/Btn_NoThanks/Btn_NoThanks");
        }

        public IEnumerator CheckDialogRVClaimCherryTree()
        {
            return WaitUntilDialogIsShown(btn_RVClaim);
        }

        public IEnumerator CheckDialogFiveStarRating()
        {
            return WaitUntilDialogIsShown("UI/Review_Dialog/CCBFile_1/Btn_NoThanks");
        }

        /// <summary>
        /// The last-level dialog, which offers a notification when new levels come.
        /// </summary>
        public IEnumerator CheckDialogComingSoon()
        {
            yield return WaitUntilDialogIsShown("UI/LastLevelPN_Dialog/CCBFile/Btn_LastLevelPN_yes");
            Check.CheckEnabled("UI/LastLevelPN_Dialog/CCBFile_1/Btn_LastLevelPN_no");
        }
    }
}
