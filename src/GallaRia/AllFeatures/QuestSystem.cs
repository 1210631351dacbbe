/*
 * Drives the quest feature of the game through its on-screen UI as a set of coroutine tests that
 * move forward by yielding on helper waits and clicks. Every test begins with ResetState and
 * ResetFPS and ends with a one-second wait and SaveFPS. In between, each test forces game state
 * through Interact setters such as UpdateProgress, SetCherries or SetDailyCollectionQuest, then
 * clicks and checks objects addressed by full scene hierarchy paths. The only field, the prize
 * name list, is read by the two box-sampling coroutines, which the two prize box variant tests
 * call after their own checks.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SyleRex.UITestTools;
using static SyleRex.UITestTools.TestFB;


namespace GallaRia.AllFeatures {
    /// <summary>
    /// Test fixture. Every name used here but not declared here comes through TestBase or the
    /// static TestFB import: UI path constants such as btn_questOpen and ui_goldCounter, level
    /// values such as maxlevel and secondtolastlevel, and flows such as ResetState, StartLevel,
    /// MapLevelClick and LoginToFB. Each path string is a slash-separated scene hierarchy path
    /// matched by exact object name, so renaming or re-parenting an object in the game's UI breaks
    /// every test that names it.
    /// </summary>
    public class QuestSystem : TestBase {

        /// <summary>
        /// Names of reward icon objects that the box-sampling coroutines look for in the reward
        /// popup; the list holds eight names. A child whose name is not listed is never counted, so
        /// a new reward type needs its icon name added here before either coroutine can see it. The
        /// bitty buy dialog checked further down shows five reward circles and the fancy one shows
        /// seven, the same numbers as the targets of the two coroutines.
        /// </summary>
        List<String> prize = new List<string> { "IconLives", "IconArrowVolley", "IconArrow", "IconEnchanter", "Icon3Moves", "IconSuperCharmStar", "IconSuperArrowVolley", "IconGold" };

        /// <summary>
        /// Buys bitty boxes one after another and reads the reward icons of each popup, until five
        /// different names from prize have appeared or 100 boxes have been bought. It expects the
        /// quest dialog to be open with its bitty box button reachable, and each round dismisses
        /// the reward popup to return there. Reaching the cap ends the coroutine through yield
        /// break just like a normal finish, so the caller goes on either way and nothing here
        /// asserts which condition ended the loop.
        /// </summary>
        public IEnumerator CheckBittyBox() {
            // Distinct reward names seen so far across all rounds; its Count is what the loop
            // condition tests.
            List<String> mem = new List<string>();
            // Round counter, raised after each completed purchase and compared with the cap.
            int i = 0;
            // The do-while buys at least one box even though mem starts empty, and tests mem.Count
            // < 5 only at the end of a round. With eight candidate names in prize, any five
            // distinct ones end the loop, not necessarily the five shown in the bitty buy dialog.
            do {
                // Sets the balance to exactly the bitty price of 10 shown on the buy button, so
                // every round can afford one box whatever earlier rounds spent or won.
                Interact.SetCherries(10);
                // Three clicks per purchase: the bitty button on the quest dialog, the confirm
                // button in the bitty buy dialog, then the claim button on the opened prize box.
                yield return Interact.ObsoleteWaitClickAndDelay ("UI/QuestDialog/btn_buy_box_bitty/Btn_Quests_BuyBox");
                yield return Interact.ObsoleteWaitClickAndDelay ("UI/BuyBittyBoxDialog/Dialog/btn_buy_box_fancy/Btn_Quests_BuyBox");
                yield return Interact.ObsoleteWaitClickAndDelay ("UI/PrizeBoxBuyBittyBox/BittyBox_PrizeBox_Appear/BtnClaim/BtnClaim");
                // GameObject.Find returns only active objects, so waiting for the row to be
                // enabled first keeps rewardrow from being null on the next line.
                yield return Wait.ObjectEnabled ("UI/RewardPopup/PopupContents/RewardRow0");
                GameObject rewardrow = GameObject.Find("UI/RewardPopup/PopupContents/RewardRow0");
                // Walks three levels below the row: each row item, its container, and the objects
                // inside that container. This matches the popup layout
                // RewardRow0/RewardPopupItem(Clone)/RewardContainer/IconLives that the box tests
                // address directly.
                foreach (Transform rewardrowrow in rewardrow.transform) {
                    foreach (Transform rewardcontainer in rewardrowrow) {
                        foreach (Transform rewardrowrowitem in rewardcontainer) {
                            // An icon object that is present but inactive in the hierarchy is
                            // skipped, so only icons actually shown for this box can add a name.
                            if(rewardrowrowitem.gameObject.activeInHierarchy) {
                                foreach(string s in prize) {
                                    // Each name is added once; a repeat reward from a later box
                                    // leaves Count unchanged, so only rewards not seen before move
                                    // the loop toward its target.
                                    if(rewardrowrowitem.gameObject.name == s && !mem.Contains(s)) {
                                        mem.Add(s);
                                    }
                                }
                            }
                        }
                    }
                }
                // Dismisses the reward popup so that the quest dialog's bitty button can be
                // clicked again in the next round.
                yield return Interact.ObsoleteWaitClickAndDelay ("UI/RewardPopup/PopupContents/OnLetsGoButton/BtnOnLetsGoButton");
                i++;
                // Cap of 100 purchases. For example, if one of the needed names never turns up,
                // the coroutine still ends after round 100 and hands control back to its caller.
                if(i==100) {
                    yield break;
                }
            } while (mem.Count < 5);

        }

        /// <summary>
        /// Same sampling procedure as CheckBittyBox, applied to the fancy box. It differs only in
        /// price, cap and target: 20 cherries per round, at most 200 rounds, and the loop ends once
        /// seven distinct names from prize have appeared, the same number as the reward circles in
        /// the fancy buy dialog. Any seven of the eight names satisfy the condition, and reaching
        /// the cap ends the coroutine normally.
        /// </summary>
        public IEnumerator CheckFancyBox() {
            List<String> mem = new List<string>();
            int i = 0;
            do {
                // Resets the balance to the fancy price of 20 before every purchase, the value the
                // fancy buy button label is checked against in the fancy box test.
                Interact.SetCherries(20);
                // The fancy path uses the quest dialog's fancy button, the confirm button in
                // BuyFancyBoxDialog, and the claim button on the fancy prize box animation.
                yield return Interact.ObsoleteWaitClickAndDelay ("UI/QuestDialog/btn_buy_box_fancy/Btn_Quests_BuyBox");
                yield return Interact.ObsoleteWaitClickAndDelay ("UI/BuyFancyBoxDialog/Dialog/btn_buy_box_fancy/Btn_Quests_BuyBox");
                yield return Interact.ObsoleteWaitClickAndDelay ("UI/PrizeBoxBuyFancyBox/FancyBox_PrizeBox_Appear/BtnClaim/BtnClaim");
                yield return Wait.ObjectEnabled ("UI/RewardPopup/PopupContents/RewardRow0");
                GameObject rewardrow = GameObject.Find("UI/RewardPopup/PopupContents/RewardRow0");
                // Fancy rewards land in the same RewardRow0 row, so the same three-level walk and
                // the same activeInHierarchy filter apply.
                foreach (Transform rewardrowrow in rewardrow.transform) {
                    foreach (Transform rewardcontainer in rewardrowrow) {
                        foreach (Transform rewardrowrowitem in rewardcontainer) {
                            if(rewardrowrowitem.gameObject.activeInHierarchy) {
                                foreach(string s in prize) {
                                    if(rewardrowrowitem.gameObject.name == s && !mem.Contains(s)) {
                                        mem.Add(s);
                                    }
                                }
                            }
                        }
                    }
                }
                yield return Interact.ObsoleteWaitClickAndDelay ("UI/RewardPopup/PopupContents/OnLetsGoButton/BtnOnLetsGoButton");
                i++;
                // Cap of 200 rounds, against 100 in the bitty coroutine, which needs five names
                // rather than seven.
                if(i==200) {
                    yield break;
                }
            } while (mem.Count < 7);
        }

        /// <summary>
        /// Checks that the daily collection tile shows a zero counter out of 400 for each of seven
        /// collection types set through SetCollectionQuestTarget. Each round repeats four steps:
        /// set progress to 29, choose the target, open the quest dialog and read QuestTile 3's
        /// counter, then close the dialog. Only the target changes between rounds and the expected
        /// text stays "0/400", so the 400 goal is checked to be the same for every type.
        /// </summary>
        [Timeout (2000000), EditorResolution(750,1334), UnityTest]
        public IEnumerator QuestSystem_DailyCollection_C24345() {
            // Every test here opens with ResetState followed by ResetFPS; ResetFPS pairs with the
            // SaveFPS call at the end of the test, whose string names the run.
            yield return ResetState ();
            Interact.ResetFPS ();
            // Progress 29 is the point at which these tests expect the quest button and the quest
            // tiles to exist. The tutorial flow test instead sets 28 and wins level 28 to reach
            // it. Here the call is repeated before each target change, so every round starts from
            // the same setup.
            yield return Interact.UpdateProgress (29);
            Interact.SetCollectionQuestTarget (Interact.CollectionType.Crystal);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questOpen);
            // Each round waits only for the dialog background to be enabled; the tile's counter
            // label is then read at once.
            yield return Wait.ObjectEnabled ("UI/QuestDialog/backbox_dialog_green");
            // QuestTile 3 is where these tests expect the daily collection tile when nothing is
            // claimable. CCLabelBMFontv2_2 is the counter label of a tile, as every "n/goal" check
            // in this class reads that label.
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 3/CCLabelBMFontv2_2", "0/400");
            // Closing before the next round means the next btn_questOpen click opens the dialog
            // again after the new target has been set.
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questClose);
            yield return Interact.UpdateProgress (29);
            Interact.SetCollectionQuestTarget (Interact.CollectionType.Bean);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questOpen);
            yield return Wait.ObjectEnabled ("UI/QuestDialog/backbox_dialog_green");
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 3/CCLabelBMFontv2_2", "0/400");
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questClose);
            yield return Interact.UpdateProgress (29);
            Interact.SetCollectionQuestTarget (Interact.CollectionType.Butterfly);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questOpen);
            yield return Wait.ObjectEnabled ("UI/QuestDialog/backbox_dialog_green");
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 3/CCLabelBMFontv2_2", "0/400");
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questClose);
            yield return Interact.UpdateProgress (29);
            Interact.SetCollectionQuestTarget (Interact.CollectionType.Mushroom);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questOpen);
            yield return Wait.ObjectEnabled ("UI/QuestDialog/backbox_dialog_green");
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 3/CCLabelBMFontv2_2", "0/400");
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questClose);
            yield return Interact.UpdateProgress (29);
            Interact.SetCollectionQuestTarget (Interact.CollectionType.Feather);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questOpen);
            yield return Wait.ObjectEnabled ("UI/QuestDialog/backbox_dialog_green");
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 3/CCLabelBMFontv2_2", "0/400");
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questClose);
            yield return Interact.UpdateProgress (29);
            Interact.SetCollectionQuestTarget (Interact.CollectionType.Cloud);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questOpen);
            yield return Wait.ObjectEnabled ("UI/QuestDialog/backbox_dialog_green");
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 3/CCLabelBMFontv2_2", "0/400");
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questClose);
            yield return Interact.UpdateProgress (29);
            Interact.SetCollectionQuestTarget (Interact.CollectionType.Honey);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questOpen);
            yield return Wait.ObjectEnabled ("UI/QuestDialog/backbox_dialog_green");
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 3/CCLabelBMFontv2_2", "0/400");
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questClose);
            // The one-second wait before SaveFPS ends every test in the class.
            yield return Wait.Seconds(1);
            Interact.SaveFPS ("QuestSystem_DailyCollection_C24345_check 'Daily Collection' quest tile have a progress counter");
        }

        /// <summary>
        /// Checks the bean collection tile's target icon, title and zero counter. It then forces
        /// the counter to its goal of 400 and claims the tile. The title check expects the goal and
        /// the type name in a single string, "Daily Collection: Collect 400 Beans".
        /// </summary>
        [Timeout (2000000), EditorResolution(750,1334)]
        public IEnumerator QuestSystem_DailyCollection_C24348() {
            yield return ResetState ();
            Interact.ResetFPS ();
            yield return Interact.UpdateProgress (29);
            Interact.SetCollectionQuestTarget (Interact.CollectionType.Bean);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questOpen);
            yield return Wait.ObjectEnabled ("UI/QuestDialog/backbox_dialog_green");
            // The target icon is only checked for being enabled; which image it shows is not
            // compared.
            Check.CheckEnabled ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 3/icons/QuestIcons/collection_target_icon");
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 3/CCLabelBMFontv2", "Daily Collection: Collect 400 Beans");
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 3/CCLabelBMFontv2_2", "0/400");
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questClose);
            // SetDailyCollectionQuest runs while the dialog is closed, and the dialog is reopened
            // afterwards, so the claim click happens on a dialog opened after the change.
            Interact.SetDailyCollectionQuest (400);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questOpen);
            yield return Wait.ObjectEnabled ("UI/QuestDialog/backbox_dialog_green");
            // In this test the claimable collection tile is still expected at QuestTile 3, now
            // with a btn_claim child where btn_go used to be.
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 3/btn_claim/Btn_Quests_Claim(Clone)");
            yield return Wait.Seconds(1);
            Interact.SaveFPS("QuestSystem_DailyCollection_C24348_");
        }

        /// <summary>
        /// Completes and claims the bean collection quest, then after RefreshAllQuests sets the
        /// counter one short of the goal. Worked numbers: claiming at 400 puts the cherry balance
        /// at "1". After the refresh, 399 of 400 leaves the quest unfinished, so the tile reads
        /// "399/400" and the balance is still "1", showing that the unfinished quest paid nothing.
        /// </summary>
        [Timeout (2000000), EditorResolution(750,1334), UnityTest]
        public IEnumerator QuestSystem_DailyCollection_C24350() {
            yield return ResetState ();
            Interact.ResetFPS ();
            yield return Interact.UpdateProgress (29);
            Interact.SetCollectionQuestTarget (Interact.CollectionType.Bean);
            // Both setters run before the dialog first opens, so the collection quest is already
            // at its goal the first time the dialog appears.
            Interact.SetDailyCollectionQuest (400);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questOpen);
            yield return Wait.ObjectEnabled ("UI/QuestDialog/backbox_dialog_green");
            // With the goal forced before the first opening, the claimable collection quest is
            // expected at QuestTile 1, unlike the previous test, which claims it from QuestTile 3
            // after reopening.
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 1/btn_claim/Btn_Quests_Claim(Clone)", 5);
            // UI/QuestDialog/CCLabelBMFontv2_1 is the quest dialog's cherry balance label; the
            // prize box tests read it right after SetCherries and after spending. So "1" here is
            // the single cherry from this claim.
            Check.TextMeshProEquals ("UI/QuestDialog/CCLabelBMFontv2_1", "1");
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questClose);
            // After the refresh, UpdateProgress and SetCollectionQuestTarget run again in the same
            // order as at the start of the test, before the counter is forced to 399.
            Interact.RefreshAllQuests ();
            yield return Interact.UpdateProgress (29);
            Interact.SetCollectionQuestTarget (Interact.CollectionType.Bean);
            Interact.SetDailyCollectionQuest (399);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questOpen);
            yield return Wait.ObjectEnabled ("UI/QuestDialog/backbox_dialog_green");
            // The balance must still read "1" after the dialog reopens on the refreshed quest
            // list.
            Check.TextMeshProEquals ("UI/QuestDialog/CCLabelBMFontv2_1", "1");
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 3/CCLabelBMFontv2_2", "399/400");
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questClose);
            yield return Wait.Seconds(1);
            Interact.SaveFPS("QuestSystem_DailyCollection_C24350_check user is rewarded when successfully collecting 400 pieces");
        }

        /// <summary>
        /// Sets the daily collection counter to 10 right after the reset, with no progress update,
        /// no dialog and no check; the test passes as long as the setter and the wait complete.
        /// </summary>
        [Timeout (2000000), EditorResolution(750,1334)]
        public IEnumerator QuestSystem_DailyCollection_C26302() {
            yield return ResetState ();
            Interact.ResetFPS ();
            Interact.SetDailyCollectionQuest (10);
            yield return Wait.Seconds(1);
            Interact.SaveFPS("QuestSystem_DailyCollection_C26302_");
        }

        /// <summary>
        /// Shorter form of the zero-counter check for the bean target alone: after progress 29,
        /// QuestTile 3 must read "0/400".
        /// </summary>
        [Timeout (2000000), EditorResolution(750,1334), UnityTest]
        public IEnumerator QuestSystem_DailyCollection_C24351() {
            yield return ResetState ();
            Interact.ResetFPS ();
            yield return Interact.UpdateProgress (29);
            Interact.SetCollectionQuestTarget (Interact.CollectionType.Bean);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questOpen);
            yield return Wait.ObjectEnabled ("UI/QuestDialog/backbox_dialog_green");
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 3/CCLabelBMFontv2_2", "0/400");
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questClose);
            yield return Wait.Seconds(1);
            Interact.SaveFPS("QuestSystem_DailyCollection_C24351_");
        }

        /// <summary>
        /// The send-lives quest must be listed after logging in, and again after logging out,
        /// refreshing the quests and logging in a second time. Both logins pass the same pair of
        /// states to LoginToFB, LoggedOut and then LoggedIn.
        /// </summary>
        [UnityTest, Timeout (2000000), EditorResolution(750, 1334)]
        public IEnumerator QuestSystem_SendLives_C25692() {
            yield return ResetState ();
            Interact.ResetFPS ();
            // Here login comes before UpdateProgress; QuestSystem_QuestSystemFlow_C24014 uses the
            // opposite order and expects the same send-lives title on QuestTile 5.
            yield return LoginToFB(Interact.SaveLoginStatusClass.LoginStatus.LoggedOut,Interact.SaveLoginStatusClass.LoginStatus.LoggedIn);
            yield return Interact.UpdateProgress (29);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questOpen);
            yield return Wait.ObjectEnabled ("UI/QuestDialog/backbox_dialog_green");
            // QuestTile 5 is where the send-lives tile is expected when nothing is claimable; its
            // title carries the goal of 20 lives.
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 5/CCLabelBMFontv2", "Give 20 Lives to Friends!");
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questClose);
            // RestoreNormalFBAndLogout, RefreshAllQuests and UpdateProgress(29) rebuild the
            // starting point in a logged-out state before the second login.
            yield return Interact.RestoreNormalFBAndLogout ();
            Interact.RefreshAllQuests ();
            yield return Interact.UpdateProgress (29);
            yield return LoginToFB(Interact.SaveLoginStatusClass.LoginStatus.LoggedOut,Interact.SaveLoginStatusClass.LoginStatus.LoggedIn);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questOpen);
            yield return Wait.ObjectEnabled ("UI/QuestDialog/backbox_dialog_green");
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 5/CCLabelBMFontv2", "Give 20 Lives to Friends!");
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questClose);
            yield return Wait.Seconds(1);
            Interact.SaveFPS("QuestSystem_SendLives_C25692_check unlock Quest Send Lives by completing level 28 with FB loggeed in/logged out");
        }

        /// <summary>
        /// Walks the send-lives tile through three situations. After a fake successful login it
        /// checks the New tag, the title, the "0/20" counter and a one-cherry reward. With airplane
        /// mode on, it expects the social screen's send button to raise the "Oops!" connection
        /// dialog. After logout, the tile's Go button must lead to the social login prompt.
        /// </summary>
        [Timeout (2000000), EditorResolution(750,1334)]
        public IEnumerator QuestSystem_SendLives_C24371() {
            yield return ResetState ();
            Interact.ResetFPS ();
            yield return Interact.UpdateProgress (29);
            // ReplaceWithFakeFB is given LoginResult.Success; the login itself then happens
            // through the clicks on the social screen's login button that follow.
            yield return Interact.ReplaceWithFakeFB (LoginResult.Success, 25, 1);
            yield return Interact.ObsoleteWaitClickAndDelay ("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnSocial", 2);
            yield return Interact.ObsoleteWaitClickAndDelay ("UIMainMenus/SocialScreen/LoginPrompt_NoMessages/LoginButtonBacking/LoginButton/Btn_Login", 2);
            // Waits, with 50 as the second argument, until the login spinner is disabled or gone
            // before leaving the social screen.
            yield return Wait.ObjectDisabledOrNotExist ("UI/FBInProgress/CCBFile/LoadingSpinnerGetGold/spinner_arrows", 50);
            yield return Interact.ObsoleteWaitClickAndDelay ("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnMap");
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questOpen);
            yield return Wait.ObjectEnabled ("UI/QuestDialog/backbox_dialog_green");
            // Scrolls the dialog so that QuestTile 5 is in view before its children are checked
            // and clicked.
            yield return Interact.ScrollToPosition ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 5");
            Check.CheckEnabled ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 5/tag/New-QuestTileTag(Clone)/quest_tile_tag");
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 5/CCLabelBMFontv2", "Give 20 Lives to Friends!");
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 5/CCLabelBMFontv2_2", "0/20");
            Check.CheckEnabled ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 5/rewards icons/QuestTile_RewardsIcons/icon_cherry_quests");
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 5/CCLabelBMFontv2_1", "x1");
            // Go on this tile leads to the social screen, which is left again through the map
            // button so that the quest dialog can be reopened.
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 5/btn_go/Btn_Quests_Ok(Clone)");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnMap");
            // Airplane mode is switched on before the quest dialog reopens, so the send attempt
            // that follows has no connection.
            yield return Interact.SetAirplaneMode (true);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questOpen);
            yield return Wait.ObjectEnabled ("UI/QuestDialog/backbox_dialog_green");
            // This time the tile's btn_claim child is clicked, where btn_go was clicked earlier,
            // and the social screen's send lives button is expected to be reachable right after.
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 5/btn_claim/Btn_Quests_Claim(Clone)");
            yield return Interact.ObsoleteWaitClickAndDelay ("UIMainMenus/SocialScreen/Messages/ButtonArea/BtnSendLives");
            yield return Wait.ObjectEnabled ("UI/StandardDialog/backbox_dialog_green");
            // The standard dialog's title and body labels carry the connection error; its OK
            // button dismisses it.
            Check.TextMeshProEquals ("UI/StandardDialog/CCLabelBMFontv2", "Oops!");
            Check.TextMeshProEquals ("UI/StandardDialog/CCLabelBMFontv2_1", "You need an internet connection to do that! Please check your connection and try again.");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/StandardDialog/CCBFile/Btn_Ok");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnMap");
            // After the logout, the same Go button is expected to open the social screen's login
            // prompt, whose description text is checked next.
            yield return Interact.RestoreNormalFBAndLogout ();
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questOpen);
            yield return Wait.ObjectEnabled ("UI/QuestDialog/backbox_dialog_green");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 5/btn_go/Btn_Quests_Ok(Clone)");
            Check.TextMeshProEquals ("UIMainMenus/SocialScreen/LoginPrompt_NoMessages/Description", "Login to Facebook to send and receive extra lives from your friends!");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnMap");
            yield return Wait.Seconds(1);
            Interact.SaveFPS("QuestSystem_SendLives_C24371_check quest tile and sending lives to Facebook friends");
        }

        /// <summary>
        /// Forces the send-lives counter to its goal of 20 while logged in, then claims the quest.
        /// The finished quest is expected at QuestTile 1 rather than its usual QuestTile 5.
        /// Claiming its one-cherry reward puts the balance at "1".
        /// </summary>
        [Timeout (2000000), EditorResolution(750,1334)]
        public IEnumerator QuestSystem_SendLives_C24368() {
            yield return ResetState ();
            Interact.ResetFPS ();
            yield return LoginToFB(Interact.SaveLoginStatusClass.LoginStatus.LoggedOut,Interact.SaveLoginStatusClass.LoginStatus.LoggedIn);
            yield return Interact.UpdateProgress (29);
            Interact.SendLivesQuestProgress (20);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questOpen);
            yield return Wait.ObjectEnabled ("UI/QuestDialog/backbox_dialog_green");
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 1/CCLabelBMFontv2", "Give 20 Lives to Friends!");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 1/btn_claim/Btn_Quests_Claim(Clone)", 5);
            Check.TextMeshProEquals ("UI/QuestDialog/CCLabelBMFontv2_1", "1");
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questClose);
            yield return Wait.Seconds(1);
            Interact.SaveFPS("QuestSystem_SendLives_C24368_check reward for a successfully completed Send Lives quest");
        }

        /// <summary>
        /// Repeats the complete-and-claim cycle across a logout. The first round closes the dialog
        /// without claiming, and the second round claims. After the claim the balance reads "1" and
        /// the title label under QuestTile 1 must no longer exist.
        /// </summary>
        [UnityTest, Timeout (2000000), EditorResolution(750, 1334)]
        public IEnumerator QuestSystem_SendLives_C24369() {
            yield return ResetState ();
            Interact.ResetFPS ();
            yield return LoginToFB(Interact.SaveLoginStatusClass.LoginStatus.LoggedOut,Interact.SaveLoginStatusClass.LoginStatus.LoggedIn);
            yield return Interact.UpdateProgress (29);
            Interact.SendLivesQuestProgress (20);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questOpen);
            yield return Wait.ObjectEnabled ("UI/QuestDialog/backbox_dialog_green");
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 1/CCLabelBMFontv2", "Give 20 Lives to Friends!");
            // Closing with an unclaimed reward raises the standard dialog, and OK confirms
            // leaving, so the first round's finished quest stays unclaimed.
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questClose);
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/StandardDialog/CCBFile/Btn_Ok");
            // After the logout, login, progress and the counter of 20 are all set again before the
            // second round.
            yield return Interact.RestoreNormalFBAndLogout ();
            yield return LoginToFB(Interact.SaveLoginStatusClass.LoginStatus.LoggedOut,Interact.SaveLoginStatusClass.LoginStatus.LoggedIn);
            yield return Interact.UpdateProgress (29);
            Interact.SendLivesQuestProgress (20);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questOpen);
            yield return Wait.ObjectEnabled ("UI/QuestDialog/backbox_dialog_green");
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 1/CCLabelBMFontv2", "Give 20 Lives to Friends!");
            // Worked number: one claim of an x1 reward gives "1". If the unclaimed first round had
            // also paid out, the balance would read higher.
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 1/btn_claim/Btn_Quests_Claim(Clone)", 5);
            Check.TextMeshProEquals ("UI/QuestDialog/CCLabelBMFontv2_1", "1");
            // DoesNotExist on the title path shows that the claimed tile is removed from QuestTile
            // 1, not just given a completed look.
            Check.DoesNotExist ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 1/CCLabelBMFontv2");
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questClose);
            yield return Wait.Seconds(1);
            Interact.SaveFPS("QuestSystem_SendLives_C24369_check completion Send Lives quest and it's reward");
        }

        /// <summary>
        /// Sends lives once with a fake login and expects the counter at "1/20". It then sends
        /// through the quest's Go button using the select-all control. After refreshing, logging
        /// out and logging in with a different fake setup, it turns airplane mode on while the send
        /// lives dialog is open and expects the connection error.
        /// </summary>
        [Timeout (2000000), EditorResolution(750,1334)]
        public IEnumerator QuestSystem_SendLives_C24372() {
            yield return ResetState ();
            Interact.ResetFPS ();
            yield return Interact.UpdateProgress (29);
            yield return Interact.ReplaceWithFakeFB (LoginResult.Success, 60, 5);
            yield return Interact.ObsoleteWaitClickAndDelay ("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnSocial", 2);
            yield return Interact.ObsoleteWaitClickAndDelay ("UIMainMenus/SocialScreen/LoginPrompt_NoMessages/LoginButtonBacking/LoginButton/Btn_Login", 2);
            yield return Wait.ObjectDisabledOrNotExist ("UI/FBInProgress/CCBFile/LoadingSpinnerGetGold/spinner_arrows");
            // This single send from the social screen comes before the first quest check, where
            // the counter is expected at "1/20".
            yield return Interact.ObsoleteWaitClickAndDelay ("UIMainMenus/SocialScreen/Messages/ButtonArea/BtnSendLives", 2);
            yield return Interact.ObsoleteWaitClickAndDelay ("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnMap");
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questOpen);
            yield return Wait.ObjectEnabled ("UI/QuestDialog/backbox_dialog_green");
            yield return Interact.ScrollToPosition ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 5");
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 5/CCLabelBMFontv2_2", "1/20");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 5/btn_go/Btn_Quests_Ok(Clone)");
            yield return Interact.ObsoleteWaitClickAndDelay ("UIMainMenus/SocialScreen/Messages/ButtonArea/BtnSendLives");
            // In the send lives dialog the second line's checkbox is clicked and then Select All
            // is used before sending.
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/SendLives_Dialog/scroll_area/Placeholder/SendLivesLine(Clone)1/CheckMarkBox_SendLives");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/SendLives_Dialog/btn_select_all/Btn_SelectAll");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/SendLives_Dialog/btn_send_lives/Btn_SendLives");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnMap");
            // RefreshAllQuests and UpdateProgress run while still logged in; only after them is
            // the normal login restored and a new fake installed.
            Interact.RefreshAllQuests ();
            yield return Interact.UpdateProgress (29);
            yield return Interact.RestoreNormalFBAndLogout ();
            yield return Interact.ReplaceWithFakeFB (LoginResult.Success, 2, 1);
            yield return Interact.ObsoleteWaitClickAndDelay ("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnSocial", 2);
            yield return Interact.ObsoleteWaitClickAndDelay ("UIMainMenus/SocialScreen/LoginPrompt_NoMessages/LoginButtonBacking/LoginButton/Btn_Login", 2);
            yield return Wait.ObjectDisabledOrNotExist ("UI/FBInProgress/CCBFile/LoadingSpinnerGetGold/spinner_arrows");
            yield return Interact.ObsoleteWaitClickAndDelay ("UIMainMenus/SocialScreen/Messages/ButtonArea/BtnSendLives", 2);
            // Airplane mode goes on after the send lives dialog is open and before Send is
            // pressed, so the error is expected from the send itself.
            yield return Interact.SetAirplaneMode (true);
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/SendLives_Dialog/btn_send_lives/Btn_SendLives");
            yield return Wait.ObjectEnabled ("UI/StandardDialog/backbox_dialog_green");
            Check.TextMeshProEquals ("UI/StandardDialog/CCLabelBMFontv2", "Oops!");
            Check.TextMeshProEquals ("UI/StandardDialog/CCLabelBMFontv2_1", "You need an internet connection to do that! Please check your connection and try again.");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/StandardDialog/CCBFile/Btn_Ok");
            // The send lives dialog stays open behind the error and is closed with its own X
            // button.
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/SendLives_Dialog/btn x/Btn_X");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnMap");
            yield return Wait.Seconds(1);
            Interact.SaveFPS("QuestSystem_SendLives_C24372_check Send Lives dialog and sending lives to Facebook friends");
        }

        /// <summary>
        /// Opens the send lives dialog with a small fake friend setup and waits for the hit areas
        /// of its first two lines before clicking. The first line's checkbox is clicked twice, then
        /// Send is pressed. No state is checked; the test only needs every step to complete.
        /// </summary>
        [Timeout (2000000), EditorResolution(750,1334)]
        public IEnumerator QuestSystem_SendLives_C26166() {
            yield return ResetState ();
            Interact.ResetFPS ();
            yield return Interact.ReplaceWithFakeFB (LoginResult.Success, 2, 1);
            yield return Interact.ObsoleteWaitClickAndDelay ("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnSocial", 2);
            yield return Interact.ObsoleteWaitClickAndDelay ("UIMainMenus/SocialScreen/LoginPrompt_NoMessages/LoginButtonBacking/LoginButton/Btn_Login", 2);
            yield return Wait.ObjectDisabledOrNotExist ("UI/FBInProgress/CCBFile/LoadingSpinnerGetGold/spinner_arrows");
            yield return Interact.ObsoleteWaitClickAndDelay ("UIMainMenus/SocialScreen/Messages/ButtonArea/BtnSendLives");
            // The dialog background is waited for as instantiated, and then each line's hit area
            // as enabled. Lines are clones with their index appended to the name, 0 and 1 here.
            yield return Wait.ObjectInstantiated ("UI/SendLives_Dialog/backbox_dialog_green");
            yield return Wait.ObjectEnabled("UI/SendLives_Dialog/scroll_area/Placeholder/SendLivesLine(Clone)0/CheckMarkBox_SendLives/hit_area");
            yield return Wait.ObjectEnabled("UI/SendLives_Dialog/scroll_area/Placeholder/SendLivesLine(Clone)1/CheckMarkBox_SendLives/hit_area");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/SendLives_Dialog/scroll_area/Placeholder/SendLivesLine(Clone)0/CheckMarkBox_SendLives");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/SendLives_Dialog/scroll_area/Placeholder/SendLivesLine(Clone)0/CheckMarkBox_SendLives");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/SendLives_Dialog/btn_send_lives/Btn_SendLives");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnMap");
            yield return Wait.Seconds(1);
            Interact.SaveFPS("QuestSystem_SendLives_C26166_check Send Lives dialog and prompt the user to send lives to all selected friends");
        }

        /// <summary>
        /// Checks the harvest tile at QuestTile 4: its title, generic icon, "0/5" counter and
        /// one-gold reward. The title is waited for with Wait.TextMeshProEquals instead of being
        /// checked at once.
        /// </summary>
        [Timeout (2000000), EditorResolution(750,1334), UnityTest]
        public IEnumerator QuestSystem_DailyHarvest_C24363() {
            yield return ResetState ();
            Interact.ResetFPS ();
            yield return Interact.UpdateProgress (29);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questOpen);
            yield return Wait.ObjectEnabled ("UI/QuestDialog/backbox_dialog_green");
            yield return Wait.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 4/CCLabelBMFontv2", "Harvest Your Cherry Tree 5 Times");
            Check.CheckEnabled ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 4/icons/QuestIcons/quest_icon_generic");
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 4/CCLabelBMFontv2_2", "0/5");
            // The gold reward icon is waited for before its x1 count label is read.
            yield return Wait.ObjectEnabled("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 4/rewards icons/QuestTile_RewardsIcons/icon_gold");
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 4/CCLabelBMFontv2_1", "x1");
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questClose);
            yield return Wait.Seconds(1);
            Interact.SaveFPS("QuestSystem_DailyHarvest_C24363_check Daily Harvest quest tile");
        }

        /// <summary>
        /// Sets the harvest count one short of the goal, then finishes it by picking a cherry on
        /// the tree screen. Worked numbers: a count of 4 plus one pick makes 5 of 5, the tile
        /// becomes claimable at QuestTile 4, and claiming its x1 gold reward puts the gold counter
        /// at "1".
        /// </summary>
        [UnityTest, Timeout (2000000), EditorResolution(750, 1334)]
        public IEnumerator QuestSystem_DailyHarvest_C24364() {
            yield return ResetState ();
            Interact.ResetFPS ();
            yield return Interact.UpdateProgress (29);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questOpen);
            yield return Wait.ObjectEnabled ("UI/QuestDialog/backbox_dialog_green");
            yield return Wait.ObjectEnabled ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 4/rewards icons/QuestTile_RewardsIcons/icon_gold");
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 4/CCLabelBMFontv2_1", "x1");
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questClose);
            Interact.SetDailyCherryHarvestCount (4);
            // In this test the cherry tree is reached from the map's top-right button, not from
            // the quest tile.
            yield return Interact.ObsoleteWaitClickAndDelay ("UIMap/MapUI/TopRightBlock/TopRightBlock/LayoutComponent/ButtonCherryTree");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/CherryTree_Gamescreen/CherryTreeAnims_Harvestable/tree_resting_harvestable/CherryTree_NestedTree_HarvestableResting/cherry/Btn_CherryPick");
            // The claim click follows straight after, so the test expects the quest dialog to be
            // showing once the tree screen closes.
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/CherryTree_Gamescreen/btn_x/Btn_X");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 4/btn_claim/Btn_Quests_Claim(Clone)");
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questClose);
            // Read after the quest dialog closes, on the gold counter outside the dialog.
            Check.TextMeshProEquals (ui_goldCounter, "1");
            yield return Wait.Seconds(1);
            Interact.SaveFPS("QuestSystem_DailyHarvest_C24364_check Daily Harvest quest reward");
        }

        /// <summary>
        /// With the harvest count set to exactly 5 before opening, the finished harvest quest is
        /// expected at QuestTile 1 with a claim button. The test waits for that button to be
        /// enabled before clicking it.
        /// </summary>
        [Timeout (2000000), EditorResolution(750,1334), UnityTest]
        public IEnumerator QuestSystem_DailyHarvest_C24365() {
            yield return ResetState ();
            Interact.ResetFPS ();
            yield return Interact.UpdateProgress (29);
            Interact.SetDailyCherryHarvestCount (5);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questOpen);
            yield return Wait.ObjectEnabled ("UI/QuestDialog/backbox_dialog_green");
            yield return Wait.ObjectEnabled ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 1/btn_claim/Btn_Quests_Claim(Clone)");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 1/btn_claim/Btn_Quests_Claim(Clone)");
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questClose);
            yield return Wait.Seconds(1);
            Interact.SaveFPS("QuestSystem_DailyHarvest_C24365_check Daily Harvest quest claiming");
        }

        /// <summary>
        /// Starts the harvest quest from its Go button. One pick on the tree screen moves the tile
        /// from "0/5" to "1/5". After the pick, the tree must show its countdown header, and back
        /// in the quest dialog the tile shows "Next Cherry in" with a two-digit minutes-and-seconds
        /// timer.
        /// </summary>
        [Timeout (2000000), EditorResolution(750,1334), UnityTest]
        public IEnumerator QuestSystem_DailyHarvest_C24366() {
            yield return ResetState ();
            Interact.ResetFPS ();
            yield return Interact.UpdateProgress (29);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questOpen);
            yield return Wait.ObjectEnabled ("UI/QuestDialog/backbox_dialog_green");
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 4/CCLabelBMFontv2_2", "0/5");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 4/btn_go/Btn_Quests_Ok(Clone)");
            yield return Wait.ObjectEnabled ("UI/CherryTree_Gamescreen");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/CherryTree_Gamescreen/CherryTreeAnims_Harvestable/tree_resting_harvestable/CherryTree_NestedTree_HarvestableResting/cherry/Btn_CherryPick");
            // Waits, with 2 as the third argument, for the non-harvestable tree to show its
            // countdown header before the screen is closed.
            yield return Wait.TextMeshProEquals ("UI/CherryTree_Gamescreen/CherryTreeAnims_NonHarvestable/text- timer header", "Next Cherry available in", 2);
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/CherryTree_Gamescreen/btn_x/Btn_X");
            yield return Wait.ObjectEnabled ("UI/QuestDialog/backbox_dialog_green");
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 4/CCLabelBMFontv2_2", "1/5");
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 4/CCLabelBMFontv2_3", "Next Cherry in");
            // The expected value is a pattern, and the true flag appears in this class only
            // alongside such pattern strings. It accepts any timer such as "59:58" rather than one
            // fixed value.
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 4/CCLabelBMFontv2_4", "\\d\\d:\\d\\d", true);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questClose);
            yield return Wait.Seconds(1);
            Interact.SaveFPS("QuestSystem_DailyHarvest_C24366_check start a Daily Harvest Challenge");
        }

        /// <summary>
        /// Exercises the Pass Level quest on level 29. It checks the tile, opens the level through
        /// Go and wins it. It then expects two tiles: a new "Pass Level 30" clone tagged New with a
        /// Go button, and the old "Pass Level 29" tile at QuestTile 1, now offering Claim. Claiming
        /// removes the old tile's title.
        /// </summary>
        [UnityTest, Timeout (2000000), EditorResolution(750, 1334)]
        public IEnumerator QuestSystem_PassMaxLevel_C24006() {
            yield return ResetState ();
            Interact.ResetFPS ();
            yield return Interact.UpdateProgress (29);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questOpen);
            yield return Wait.ObjectEnabled ("UI/QuestDialog/backbox_dialog_green");
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 1/CCLabelBMFontv2", "Pass Level 29");
            Check.CheckEnabled ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 1/icons/QuestIcons/quest_icon_generic");
            Check.CheckEnabled ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 1/rewards icons/QuestTile_RewardsIcons/icon_cherry_quests");
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 1/CCLabelBMFontv2_1", "x1");
            Check.CheckEnabled ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 1/btn_go/Btn_Quests_Ok(Clone)");
            // Go closes the quest dialog and opens the level start dialog, so the test waits for
            // the first to go away and the second to appear before reading the title "LEVEL 29".
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 1/btn_go/Btn_Quests_Ok(Clone)");
            yield return Wait.ObjectDisabledOrNotExist ("UI/QuestDialog/backbox_dialog_green");
            yield return Wait.ObjectEnabled ("UI/StartLevel/backbox_dialog_green");
            Check.TextMeshProEquals (dialog_startLevelTitle, "LEVEL 29");
            yield return Interact.ObsoleteWaitClickAndDelay (btn_play);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_go);
            yield return Interact.CompleteLevelAfterSeconds (3, 3);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_levelSuccessNext);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questOpen);
            yield return Wait.ObjectEnabled ("UI/QuestDialog/backbox_dialog_green");
            // The newly unlocked quest is addressed as QuestTile(Clone) rather than by a numbered
            // tile name.
            yield return Wait.ObjectEnabled ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile(Clone)/tag/New-QuestTileTag(Clone)/quest_tile_tag");
            yield return Wait.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile(Clone)/tag/New-QuestTileTag(Clone)/CCLabelBMFontv2", "New", 2);
            Check.CheckEnabled ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile(Clone)/icons/QuestIcons/quest_icon_generic");
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile(Clone)/CCLabelBMFontv2", "Pass Level 30");
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile(Clone)/CCLabelBMFontv2_1", "x1");
            Check.CheckEnabled ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile(Clone)/btn_go/Btn_Quests_Ok(Clone)");
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 1/CCLabelBMFontv2", "Pass Level 29");
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 1/CCLabelBMFontv2_1", "x1");
            Check.CheckEnabled ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 1/btn_claim/Btn_Quests_Claim(Clone)");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 1/btn_claim/Btn_Quests_Claim(Clone)");
            // Waits until the claimed tile's title label is disabled or gone.
            yield return Wait.ObjectDisabledOrNotExist ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 1/CCLabelBMFontv2");
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questClose);
            yield return Wait.Seconds(1);
            Interact.SaveFPS("QuestSystem_PassMaxLevel_C24006_check Pass Max Level quest unlock, complete and claim");
        }

        /// <summary>
        /// Runs the Pass Level quest across the last two levels of the main path, using
        /// secondtolastlevel and maxlevel. After winning secondtolastlevel, the quest for maxlevel
        /// appears as a New clone while the old tile offers Claim. After winning maxlevel, the
        /// last-level dialog is declined, and both rewards are claimed, the clone's first.
        /// </summary>
        [Timeout (2000000), EditorResolution(750,1334), UnityTest]
        public IEnumerator QuestSystem_PassMaxLevel_C24004() {
            yield return ResetState ();
            Interact.ResetFPS ();
            // ReplaceGameAssistant and OpenLastLevel come before UpdateProgress, the same opening
            // as the regional star completion test, which also plays maxlevel.
            Interact.ReplaceGameAssistant ();
            yield return OpenLastLevel ();
            yield return Interact.UpdateProgress (secondtolastlevel);
            Interact.CenterCameraToLevel (secondtolastlevel);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questOpen);
            yield return Wait.ObjectEnabled ("UI/QuestDialog/backbox_dialog_green");
            // The expected title is built by concatenation; if secondtolastlevel were 99 it would
            // read "Pass Level 99".
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 1/CCLabelBMFontv2", "Pass Level " + secondtolastlevel);
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 1/tag/New-QuestTileTag(Clone)/CCLabelBMFontv2", "New");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 1/btn_go/Btn_Quests_Ok(Clone)");
            // StartLevel handles the start dialog that Go opens, in place of the separate btn_play
            // and btn_go clicks used in the level 29 test.
            yield return StartLevel ();
            yield return Interact.CompleteLevelAfterSeconds (3, 3);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_levelSuccessNext);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questOpen);
            yield return Wait.ObjectEnabled ("UI/QuestDialog/backbox_dialog_green");
            yield return Wait.ObjectEnabled ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile(Clone)/tag/New-QuestTileTag(Clone)/quest_tile_tag");
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile(Clone)/tag/New-QuestTileTag(Clone)/CCLabelBMFontv2", "New");
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 1/btn_claim/Btn_Quests_Claim(Clone)/CCLabelBMFontv2", "Claim");
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile(Clone)/CCLabelBMFontv2", "Pass Level " + maxlevel);
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile(Clone)/btn_go/Btn_Quests_Ok(Clone)");
            yield return StartLevel ();
            // Before completing maxlevel, the test waits for the game field animation, as the
            // regional star completion test also does on that level.
            yield return Wait.GameFieldAnimationComplete ();
            yield return Interact.CompleteLevelAfterSeconds (3, 3);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_levelSuccessNext);
            // After winning maxlevel, CheckDialogComingSoon runs before the last-level dialog is
            // dismissed with its Btn_LastLevelPN_no button.
            yield return CheckDialogComingSoon ();
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/LastLevelPN_Dialog/CCBFile_1/Btn_LastLevelPN_no");
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questOpen);
            yield return Wait.ObjectEnabled ("UI/QuestDialog/backbox_dialog_green");
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile(Clone)/CCLabelBMFontv2", "Pass Level " + maxlevel);
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile(Clone)/btn_claim/Btn_Quests_Claim(Clone)/CCLabelBMFontv2", "Claim");
            // The clone is claimed first, then QuestTile 1; both still show Claim at this point.
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile(Clone)/btn_claim/Btn_Quests_Claim(Clone)");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 1/btn_claim/Btn_Quests_Claim(Clone)");
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questClose);
            yield return Wait.Seconds(1);
            Interact.SaveFPS("QuestSystem_PassMaxLevel_C24004_check completion second-to-last level and the last level on the main path");
        }

        /// <summary>
        /// Wins level 29 through the Pass Level quest and claims it. The test expects the quest
        /// dialog's cherry icon and a balance of "1", the x1 reward shown on the tile.
        /// </summary>
        [UnityTest, Timeout (2000000), EditorResolution(750, 1334)]
        public IEnumerator QuestSystem_PassMaxLevel_C24005() {
            yield return ResetState ();
            Interact.ResetFPS ();
            yield return Interact.UpdateProgress (29);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questOpen);
            yield return Wait.ObjectEnabled ("UI/QuestDialog/backbox_dialog_green");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 1/btn_go/Btn_Quests_Ok(Clone)");
            yield return StartLevel ();
            yield return Interact.CompleteLevelAfterSeconds (3, 3);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_levelSuccessNext);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questOpen);
            yield return Wait.ObjectEnabled ("UI/QuestDialog/backbox_dialog_green");
            yield return Wait.ObjectEnabled ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 1/rewards icons/QuestTile_RewardsIcons/icon_cherry_quests");
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 1/CCLabelBMFontv2_1", "x1");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 1/btn_claim/Btn_Quests_Claim(Clone)");
            yield return Wait.ObjectEnabled ("UI/QuestDialog/icon_cherry_quests");
            yield return Wait.TextMeshProEquals ("UI/QuestDialog/CCLabelBMFontv2_1", "1");
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questClose);
            yield return Wait.Seconds(1);
            Interact.SaveFPS("QuestSystem_PassMaxLevel_C24005_check grant the user a reward of 1 Cherry when quest Pass Max Level completed");
        }

        /// <summary>
        /// Wins the daily challenge level and claims it. The tile shows a reward of x2, and after
        /// the claim the balance reads "2". The title is checked against a pattern because the
        /// challenge level is not fixed.
        /// </summary>
        [UnityTest, Timeout (2000000), EditorResolution(750, 1334)]
        public IEnumerator QuestSystem_DailyChallenge_C24359() {
            yield return ResetState ();
            Interact.ResetFPS ();
            yield return Interact.UpdateProgress (29);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questOpen);
            yield return Wait.ObjectEnabled ("UI/QuestDialog/backbox_dialog_green");
            Check.CheckEnabled ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 2/icons/QuestIcons/quest_icon_generic");
            // In the C# string, "\\d{1,3}" becomes \d{1,3}, one to three digits, so "Daily
            // Challenge: Level 7" and "Daily Challenge: Level 142" both match.
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 2/CCLabelBMFontv2", "Daily Challenge: Level \\d{1,3}", true);
            yield return Wait.ObjectEnabled ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 3/rewards icons/QuestTile_RewardsIcons/icon_cherry_quests");
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 2/CCLabelBMFontv2_1", "x2");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 2/btn_go/Btn_Quests_Ok(Clone)");
            yield return StartLevel ();
            yield return Interact.CompleteLevelAfterSeconds (3, 3);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_levelSuccessNext);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questOpen);
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 2/btn_claim/Btn_Quests_Claim(Clone)");
            yield return Wait.ObjectEnabled ("UI/QuestDialog/backbox_dialog_green");
            Check.CheckEnabled ("UI/QuestDialog/icon_cherry_quests");
            yield return Wait.TextMeshProEquals ("UI/QuestDialog/CCLabelBMFontv2_1", "2");
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questClose);
            yield return Wait.Seconds(1);
            Interact.SaveFPS("QuestSystem_DailyChallenge_C24359_check reward of 2 cherries when the Daily Challenge quest level is completed");
        }

        /// <summary>
        /// Plays the daily challenge six times in a row. Each round opens the dialog, takes Go on
        /// QuestTile 2, wins the level, claims from QuestTile 2 and closes, and RefreshAllQuests
        /// runs between rounds, five times in all. No label is checked; the test passes if every
        /// round finds a Go and then a Claim on QuestTile 2.
        /// </summary>
        [UnityTest, Timeout (2000000), EditorResolution(750, 1334)]
        public IEnumerator QuestSystem_DailyChallenge_C24360() {
            yield return ResetState ();
            Interact.ResetFPS ();
            yield return Interact.UpdateProgress (29);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questOpen);
            yield return Wait.ObjectEnabled ("UI/QuestDialog/backbox_dialog_green");
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 2/CCLabelBMFontv2", "Daily Challenge: Level \\d{1,3}", true);
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 2/btn_go/Btn_Quests_Ok(Clone)");
            yield return StartLevel ();
            yield return Interact.CompleteLevelAfterSeconds (3, 3);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_levelSuccessNext);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questOpen);
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 2/btn_claim/Btn_Quests_Claim(Clone)");
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questClose);
            // After this refresh, the next round expects a Go button on QuestTile 2 again,
            // although the previous challenge there has just been claimed.
            Interact.RefreshAllQuests ();
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questOpen);
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 2/btn_go/Btn_Quests_Ok(Clone)");
            yield return StartLevel ();
            yield return Interact.CompleteLevelAfterSeconds (3, 3);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_levelSuccessNext);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questOpen);
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 2/btn_claim/Btn_Quests_Claim(Clone)");
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questClose);
            Interact.RefreshAllQuests ();
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questOpen);
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 2/btn_go/Btn_Quests_Ok(Clone)");
            yield return StartLevel ();
            yield return Interact.CompleteLevelAfterSeconds (3, 3);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_levelSuccessNext);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questOpen);
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 2/btn_claim/Btn_Quests_Claim(Clone)");
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questClose);
            Interact.RefreshAllQuests ();
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questOpen);
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 2/btn_go/Btn_Quests_Ok(Clone)");
            yield return StartLevel ();
            yield return Interact.CompleteLevelAfterSeconds (3, 3);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_levelSuccessNext);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questOpen);
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 2/btn_claim/Btn_Quests_Claim(Clone)");
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questClose);
            Interact.RefreshAllQuests ();
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questOpen);
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 2/btn_go/Btn_Quests_Ok(Clone)");
            yield return StartLevel ();
            yield return Interact.CompleteLevelAfterSeconds (3, 3);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_levelSuccessNext);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questOpen);
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 2/btn_claim/Btn_Quests_Claim(Clone)");
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questClose);
            Interact.RefreshAllQuests ();
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questOpen);
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 2/btn_go/Btn_Quests_Ok(Clone)");
            yield return StartLevel ();
            yield return Interact.CompleteLevelAfterSeconds (3, 3);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_levelSuccessNext);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questOpen);
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 2/btn_claim/Btn_Quests_Claim(Clone)");
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questClose);
            yield return Wait.Seconds(1);
            Interact.SaveFPS("QuestSystem_DailyChallenge_C24360_check unlock and completion of Daily Challange");
        }

        /// <summary>
        /// Checks the unplayed daily challenge tile: its New tag, pattern title, x2 cherry reward
        /// and "Go" label. It then checks that Go opens the level start dialog, which is closed
        /// without playing.
        /// </summary>
        [Timeout (2000000), EditorResolution(750,1334), UnityTest]
        public IEnumerator QuestSystem_DailyChallenge_C24361() {
            yield return ResetState ();
            Interact.ResetFPS ();
            yield return Interact.UpdateProgress (29);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questOpen);
            yield return Wait.ObjectEnabled ("UI/QuestDialog/backbox_dialog_green");
            Check.CheckEnabled("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 2/tag/New-QuestTileTag(Clone)/quest_tile_tag");
            Check.TextMeshProEquals("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 2/tag/New-QuestTileTag(Clone)/CCLabelBMFontv2", "New");
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 2/CCLabelBMFontv2", "Daily Challenge: Level \\d{1,3}", true);
            Check.CheckEnabled ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 2/rewards icons/QuestTile_RewardsIcons/icon_cherry_quests");
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 2/CCLabelBMFontv2_1", "x2");
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 2/btn_go/Btn_Quests_Ok(Clone)/CCLabelBMFontv2", "Go");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 2/btn_go/Btn_Quests_Ok(Clone)");
            yield return Wait.ObjectEnabled (dialog_startLevelTitle);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_startLevelClose);
            yield return Wait.Seconds(1);
            Interact.SaveFPS("QuestSystem_DailyChallenge_C24361_check start a Daily Challenge");
        }

        /// <summary>
        /// At progress 101, the daily challenge must still be on QuestTile 2 while the regional
        /// star quest for levels 1-10 appears on QuestTile 5. The challenge title is only matched
        /// against its pattern.
        /// </summary>
        [UnityTest, Timeout (2000000), EditorResolution(750, 1334)]
        public IEnumerator QuestSystem_DailyChallenge_C25697() {
            yield return ResetState ();
            Interact.ResetFPS ();
            // Progress 101 is the value every regional star test uses before reading the star
            // quest.
            yield return Interact.UpdateProgress (101);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questOpen);
            yield return Wait.ObjectEnabled ("UI/QuestDialog/backbox_dialog_green");
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 2/CCLabelBMFontv2", "Daily Challenge: Level \\d{1,3}", true);
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 5/CCLabelBMFontv2", "Reach 30 Total Stars in Levels 1-10!");
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questClose);
            yield return Wait.Seconds(1);
            Interact.SaveFPS("QuestSystem_DailyChallenge_C25697_check region assigned to Regional Star Count quest not allow levels to be used in Daily Challenge Quests.");
        }

        /// <summary>
        /// Sets progress to 101 with two-star scores and checks the regional star tile: its icon,
        /// title, x1 gold reward and counter. Worked numbers: ten levels at two stars each give 20
        /// of the 30 stars possible in levels 1-10, the expected "20/30".
        /// </summary>
        [UnityTest, Timeout (2000000), EditorResolution(750, 1334)]
        public IEnumerator QuestSystem_RegionalStarCount_C24383() {
            yield return ResetState ();
            Interact.ResetFPS ();
            yield return Interact.UpdateProgress (101, Interact.UpdateProgressClass.ScoreCreationType.TwoStar);
            Interact.CenterCameraToLevel (101);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questOpen);
            yield return Wait.ObjectEnabled ("UI/QuestDialog/backbox_dialog_green");
            yield return Interact.ScrollToPosition ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 5", verticalPosition:-0.2f);
            Check.CheckEnabled("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 5/icons/QuestIcons/quest_icon_generic");
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 5/CCLabelBMFontv2", "Reach 30 Total Stars in Levels 1-10!");
            Check.CheckEnabled("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 5/rewards icons/QuestTile_RewardsIcons/icon_gold");
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 5/CCLabelBMFontv2_1", "x1");
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 5/CCLabelBMFontv2_2", "20/30");
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questClose);
            yield return Wait.Seconds(1);
            Interact.SaveFPS("QuestSystem_RegionalStarCount_C24383_check Regional Star Count Quest tile and icons");
        }

        /// <summary>
        /// Sets progress 101 twice, the second time with three-star scores, so levels 1-10 reach 30
        /// of 30 and the finished star quest is expected at QuestTile 1. Claiming its x1 gold
        /// reward puts the gold counter at "1".
        /// </summary>
        [UnityTest, Timeout (2000000), EditorResolution(750, 1334)]
        public IEnumerator QuestSystem_RegionalStarCount_C24380() {
            yield return ResetState ();
            Interact.ResetFPS ();
            yield return Interact.UpdateProgress (101);
            yield return Interact.UpdateProgress (101, Interact.UpdateProgressClass.ScoreCreationType.ThreeStar);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questOpen);
            yield return Wait.ObjectEnabled ("UI/QuestDialog/backbox_dialog_green");
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 1/CCLabelBMFontv2", "Reach 30 Total Stars in Levels 1-10!");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 1/btn_claim/Btn_Quests_Claim(Clone)");
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questClose);
            Check.TextMeshProEquals (ui_goldCounter, "1");
            yield return Wait.Seconds(1);
            Interact.SaveFPS("QuestSystem_RegionalStarCount_C24380_check reward 1 Gold for a successfully completed Regional Star Count quest");
        }

        /// <summary>
        /// Claims the regional star quest region by region up to maxlevel. After the 1-10 region,
        /// the loop raises progress 15 levels at a time with three-star scores and expects the next
        /// region's quest to be claimable on QuestTile 1. The last region ends at maxlevel itself
        /// and is reached by playing maxlevel from the map.
        /// </summary>
        [UnityTest, Timeout (2000000), EditorResolution(750, 1334)]
        public IEnumerator QuestSystem_RegionalStarCount_C24381() {
            yield return ResetState ();
            Interact.ResetFPS ();
            Interact.ReplaceGameAssistant ();
            yield return OpenLastLevel ();
            yield return Interact.UpdateProgress (101);
            yield return Interact.UpdateProgress (101, Interact.UpdateProgressClass.ScoreCreationType.ThreeStar);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questOpen);
            yield return Wait.ObjectEnabled ("UI/QuestDialog/backbox_dialog_green");
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 1/CCLabelBMFontv2", "Reach 30 Total Stars in Levels 1-10!");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 1/btn_claim/Btn_Quests_Claim(Clone)");
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questClose);
            // currentlvl follows the progress value; both range bounds are recomputed from it in
            // each round.
            int currentlvl = 101;
            int currentlvlrangemin = 0;
            int currentlvlrangemax = 0;
            // Trace: the first round sets currentlvl to 116 with range 101-115, and the second
            // sets 131 with range 116-130. Each range covers the 15 levels below the new progress
            // value. The body runs at least once and repeats while currentlvl < maxlevel - 15.
            do {
                currentlvl += 15;
                currentlvlrangemin = currentlvl - 15;
                currentlvlrangemax = currentlvl - 1;
                yield return Interact.UpdateProgress (currentlvl, Interact.UpdateProgressClass.ScoreCreationType.ThreeStar);
                yield return Interact.ObsoleteWaitClickAndDelay (btn_questOpen);
                yield return Wait.ObjectEnabled ("UI/QuestDialog/backbox_dialog_green");
                // In the first round the expected title is "Reach 36 Total Stars in Levels
                // 101-115!". The target of 36 stays the same in every later region, while the 1-10
                // region asks for 30.
                Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 1/CCLabelBMFontv2", "Reach 36 Total Stars in Levels " + currentlvlrangemin + "-" + currentlvlrangemax + "!");
                yield return Interact.ObsoleteWaitClickAndDelay ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 1/btn_claim/Btn_Quests_Claim(Clone)");
                yield return Interact.ObsoleteWaitClickAndDelay (btn_questClose);
            } while (currentlvl < maxlevel - 15);
            // The final range is fixed to the 15 levels ending at maxlevel, wherever the loop
            // stopped; for example, with maxlevel 200 it would be 186-200.
            currentlvlrangemin = maxlevel - 14;
            // Progress goes to maxlevel with three stars, then the level is opened from its map
            // button, maxlevelpath, and won before the final quest is checked.
            yield return Interact.UpdateProgress (maxlevel, Interact.UpdateProgressClass.ScoreCreationType.ThreeStar);
            Interact.CenterCameraToLevel (maxlevel);
            yield return Interact.MapButtonWaitDelayAndClick (maxlevelpath);
            yield return StartLevel ();
            yield return Wait.GameFieldAnimationComplete ();
            yield return Interact.CompleteLevelAfterSeconds (3, 3);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_levelSuccessNext);
            // Winning the last level brings up the last-level dialog, which is declined with its
            // no button before the quest dialog is opened.
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/LastLevelPN_Dialog/CCBFile_1/Btn_LastLevelPN_no");
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questOpen);
            yield return Wait.ObjectEnabled ("UI/QuestDialog/backbox_dialog_green");
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 1/CCLabelBMFontv2", "Reach 36 Total Stars in Levels " + currentlvlrangemin + "-" + maxlevel + "!");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 1/btn_claim/Btn_Quests_Claim(Clone)");
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questClose);
            yield return Wait.Seconds(1);
            Interact.SaveFPS("QuestSystem_RegionalStarCount_C24381_check completion of Regional Star Count quest");
        }

        /// <summary>
        /// Checks the Go path of an unfinished regional star quest: Go opens the "Earn Stars!"
        /// dialog with its icons, text and OK button. It then replays level 9 twice. A two-star win
        /// leaves the counter at "20/30" because level 9 already had two stars, and a three-star
        /// win raises it to "21/30", so only stars above a level's earlier best are counted.
        /// </summary>
        [UnityTest, Timeout (2000000), EditorResolution(750, 1334)]
        public IEnumerator QuestSystem_RegionalStarCount_C24382() {
            yield return ResetState ();
            Interact.ResetFPS ();
            yield return Interact.UpdateProgress (101, Interact.UpdateProgressClass.ScoreCreationType.TwoStar);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questOpen);
            yield return Wait.ObjectEnabled ("UI/QuestDialog/backbox_dialog_green");
            yield return Interact.ScrollToPosition ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 5");
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 5/btn_go/Btn_Quests_Ok(Clone)/CCLabelBMFontv2", "Go");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 5/btn_go/Btn_Quests_Ok(Clone)");
            yield return Wait.ObjectEnabled ("UI/Quest_Star_Dialog/backbox_dialog_green");
            Check.TextMeshProEquals ("UI/Quest_Star_Dialog/CCLabelBMFontv2", "Earn Stars!");
            Check.CheckEnabled ("UI/Quest_Star_Dialog/quest_stars_icon_glow");
            Check.CheckEnabled ("UI/Quest_Star_Dialog/quest_stars_icon");
            Check.TextMeshProEquals ("UI/Quest_Star_Dialog/CCLabelBMFontv2_1", "Earn more Stars by collecting extra Charms and completing levels with more Moves remaining!");
            Check.TextMeshProEquals ("UI/Quest_Star_Dialog/CCBFile/Btn_Ok/CCLabelBMFontv2", "OK");
            yield return Interact.ObsoleteWaitClickAndDelay("UI/Quest_Star_Dialog/CCBFile/Btn_Ok");
            // MapLevelClick(9) and map_region1_button9 refer to the same level 9 on the map.
            yield return MapLevelClick (9);
            yield return StartLevel ();
            // The first argument, 2 here and 3 in the second run, matches the star count that
            // MapStarsCheck expects on level 9 after each win.
            yield return Interact.CompleteLevelAfterSeconds (2, 3);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_levelSuccessNext);
            yield return Check.MapStarsCheck (map_region1_button9, 2);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questOpen);
            yield return Wait.ObjectEnabled ("UI/QuestDialog/backbox_dialog_green");
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 5/CCLabelBMFontv2_2", "20/30");
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questClose);
            yield return MapLevelClick (9);
            yield return StartLevel ();
            yield return Interact.CompleteLevelAfterSeconds (3, 3);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_levelSuccessNext);
            yield return Check.MapStarsCheck (map_region1_button9, 3);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questOpen);
            yield return Wait.ObjectEnabled ("UI/QuestDialog/backbox_dialog_green");
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 5/CCLabelBMFontv2_2", "21/30");
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questClose);
            yield return Wait.Seconds(1);
            Interact.SaveFPS("QuestSystem_RegionalStarCount_C24382_check Earn Stars! dialog and granting credit for stars obtained by completing levels");
        }

        /// <summary>
        /// Replays the quest tutorial. With the displayed flag cleared, winning level 28 brings up
        /// tutorial step 29_1. The test walks through steps 29_1 to 29_6, checking each step's
        /// overlay squares, speech bubble, avatar and text. Along the way it claims the first
        /// quest, buys and opens a fancy box, and dismisses the reward popup.
        /// </summary>
        [UnityTest, Timeout (2000000), EditorResolution(750, 1334)]
        public IEnumerator QuestSystem_QuestSystemFlow_C25688() {
            yield return ResetState ();
            Interact.ResetFPS ();
            // The flag is cleared before progress is set and the level is won, so the tutorial
            // steps are expected to appear afterwards.
            Interact.SetQuestTutorialDisplayed (false);
            yield return Interact.UpdateProgress (28);
            yield return MapLevelClick (28);
            yield return StartLevel ();
            yield return Interact.CompleteLevelAfterSeconds (3, 3);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_levelSuccessNext);
            // Tutorial screens are clones named by step, 29_1(Clone) to 29_6(Clone), each under
            // UITutorial.
            yield return Wait.ObjectEnabled ("UITutorial/29_1(Clone)/CCBFile/29_1_content/overlay_square_1");
            yield return Wait.ObjectEnabled ("UITutorial/29_1(Clone)/CCBFile/29_1_content/overlay_square_3");
            yield return Wait.ObjectEnabled ("UITutorial/29_1(Clone)/CCBFile/29_1_content/CCBFile/FtfPointingHandAnim/arrow_ftf");
            yield return Wait.ObjectEnabled ("UITutorial/29_1(Clone)/CCBFile/29_1_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble");
            Check.TextMeshProEquals ("UITutorial/29_1(Clone)/CCBFile/29_1_content/CCLabelBMFontv2", "Your charm matching skills are amazing! I have a quest for you!");
            yield return Wait.ObjectEnabled ("UITutorial/29_1(Clone)/CCBFile/29_1_content/speech bubble/SpeechBubble/avatar_king");
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questOpen);
            yield return Wait.ObjectEnabled ("UITutorial/29_2(Clone)/CCBFile/29_2_content/overlay_square_6");
            yield return Wait.ObjectEnabled ("UITutorial/29_2(Clone)/CCBFile/29_2_content/overlay_square_4");
            yield return Wait.ObjectEnabled ("UITutorial/29_2(Clone)/CCBFile/29_2_content/overlay_square_3");
            // The balance reads "19" before the first claim and "20" after it. The x1 Pass Level
            // reward adds one cherry, and 20 is exactly the fancy box price that the tutorial then
            // asks the player to spend.
            Check.TextMeshProEquals ("UI/QuestDialog/CCLabelBMFontv2_1", "19");
            yield return Wait.ObjectEnabled ("UITutorial/29_2(Clone)/CCBFile/29_2_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble");
            Check.TextMeshProEquals ("UITutorial/29_2(Clone)/CCBFile/29_2_content/CCLabelBMFontv2", "Complete quests to earn Cherries!");
            yield return Wait.ObjectEnabled ("UITutorial/29_2(Clone)/CCBFile/29_2_content/speech bubble/SpeechBubble/avatar_king");
            yield return Interact.ObsoleteWaitClickAndDelay ("UITutorial/29_2(Clone)/CCBFile/29_2_content/btn/Btn_Ok_Ftf");
            yield return Wait.ObjectEnabled ("UITutorial/29_3(Clone)/CCBFile/29_3_content/overlay_square");
            yield return Wait.ObjectEnabled ("UITutorial/29_3(Clone)/CCBFile/29_3_content/overlay_square_2");
            yield return Wait.ObjectEnabled ("UITutorial/29_3(Clone)/CCBFile/29_3_content/CCBFile/FtfPointingHandAnim/arrow_ftf");
            yield return Wait.ObjectEnabled ("UITutorial/29_3(Clone)/CCBFile/29_3_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble");
            Check.TextMeshProEquals ("UITutorial/29_3(Clone)/CCBFile/29_3_content/CCLabelBMFontv2", "Claim your first quest reward!");
            yield return Wait.ObjectEnabled ("UITutorial/29_3(Clone)/CCBFile/29_3_content/speech bubble/SpeechBubble/avatar_king");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 1/btn_claim/Btn_Quests_Claim(Clone)");
            yield return Wait.TextMeshProEquals ("UI/QuestDialog/CCLabelBMFontv2_1", "20", 2);
            yield return Wait.ObjectEnabled ("UITutorial/29_4(Clone)/CCBFile/29_4_content/overlay_square");
            yield return Wait.ObjectEnabled ("UITutorial/29_4(Clone)/CCBFile/29_4_content/overlay_square_1");
            yield return Wait.ObjectEnabled ("UITutorial/29_4(Clone)/CCBFile/29_4_content/overlay_square_2");
            yield return Wait.ObjectEnabled ("UITutorial/29_4(Clone)/CCBFile/29_4_content/overlay_square_2");
            yield return Wait.ObjectEnabled ("UITutorial/29_4(Clone)/CCBFile/29_4_content/overlay_square_4");
            yield return Wait.ObjectEnabled ("UITutorial/29_4(Clone)/CCBFile/29_4_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble");
            Check.TextMeshProEquals ("UITutorial/29_4(Clone)/CCBFile/29_4_content/CCLabelBMFontv2", "Exchange Cherries for prize boxes filled with Lives, Boosts, even Gold! Try it!");
            yield return Wait.ObjectEnabled ("UITutorial/29_4(Clone)/CCBFile/29_4_content/speech bubble/SpeechBubble/avatar_king");
            yield return Wait.ObjectEnabled ("UITutorial/29_4(Clone)/CCBFile/29_4_content/CCBFile/FtfPointingHandAnim/arrow_ftf");
            // The tutorial points at the fancy box button, not the bitty one.
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/QuestDialog/btn_buy_box_fancy/Btn_Quests_BuyBox");
            yield return Wait.ObjectEnabled ("UITutorial/29_5(Clone)/CCBFile/29_5_content/overlay_square");
            yield return Wait.ObjectEnabled ("UITutorial/29_5(Clone)/CCBFile/29_5_content/overlay_square_1");
            yield return Wait.ObjectEnabled ("UITutorial/29_5(Clone)/CCBFile/29_5_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble");
            Check.TextMeshProEquals ("UITutorial/29_5(Clone)/CCBFile/29_5_content/CCLabelBMFontv2", "Let's see what's inside your Fancy Box!");
            yield return Wait.ObjectEnabled ("UITutorial/29_5(Clone)/CCBFile/29_5_content/speech bubble/SpeechBubble/avatar_king");
            yield return Wait.ObjectEnabled ("UITutorial/29_5(Clone)/CCBFile/29_5_content/CCBFile/FtfPointingHandAnim/arrow_ftf");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/BuyFancyBoxDialog/Dialog/btn_buy_box_fancy/Btn_Quests_BuyBox");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/PrizeBoxBuyFancyBox/FancyBox_PrizeBox_Appear/BtnClaim/BtnClaim");
            yield return Wait.ObjectEnabled ("UI/RewardPopup/PopupContents/LayoutItemsTop/Title");
            Check.TextMeshProEquals ("UI/RewardPopup/PopupContents/LayoutItemsTop/Title", "YOU GOT");
            yield return Wait.ObjectEnabled ("UI/RewardPopup/PopupContents/RewardRow0/RewardPopupItem(Clone)/RewardContainer");
            yield return Wait.ObjectEnabled ("UI/RewardPopup/PopupContents/RewardRow0/RewardPopupItem(Clone)/RewardContainer");
            yield return Wait.ObjectEnabled ("UI/RewardPopup/PopupContents/RewardRow0/RewardPopupItem(Clone)/RewardContainer");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/RewardPopup/PopupContents/OnLetsGoButton/BtnOnLetsGoButton");
            yield return Wait.ObjectEnabled ("UITutorial/29_6(Clone)/CCBFile/29_6_content/overlay_square");
            yield return Wait.ObjectEnabled ("UITutorial/29_6(Clone)/CCBFile/29_6_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble");
            Check.TextMeshProEquals ("UITutorial/29_6(Clone)/CCBFile/29_6_content/CCLabelBMFontv2", "New quests are added every day! Come back often for more fun!");
            yield return Wait.ObjectEnabled ("UITutorial/29_6(Clone)/CCBFile/29_6_content/speech bubble/SpeechBubble/avatar_king");
            yield return Interact.ObsoleteWaitClickAndDelay ("UITutorial/29_6(Clone)/CCBFile/29_6_content/btn/Btn_Ok_Ftf");
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questClose);
            yield return Wait.Seconds(1);
            Interact.SaveFPS("QuestSystem_QuestSystemFlow_C25688_check Quest System tutorial");
        }

        /// <summary>
        /// Wins the Pass Level level and the daily challenge level from their Go buttons without
        /// claiming either, confirming the unclaimed-rewards prompt when the dialog closes. It then
        /// forces the butterfly collection quest to 399 and wins level 30 from the map. In the
        /// quest dialog that follows, the balance must still be "0", the next Pass Level quest
        /// appears as a clone tile with Go, and QuestTile 2 has its completed look.
        /// </summary>
        [UnityTest, Timeout (2000000), EditorResolution(750, 1334)]
        public IEnumerator QuestSystem_QuestSystemFlow_C25680() {
            yield return ResetState ();
            Interact.ResetFPS ();
            yield return Interact.UpdateProgress (29);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questOpen);
            yield return Wait.ObjectEnabled ("UI/QuestDialog/backbox_dialog_green");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 1/btn_go/Btn_Quests_Ok(Clone)");
            yield return StartLevel ();
            yield return Interact.CompleteLevelAfterSeconds (3, 3);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_levelSuccessNext);
            // The dialog is opened and the daily challenge Go on QuestTile 2 is clicked at once,
            // each click passing 2 as its second argument.
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questOpen, 2);
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 2/btn_go/Btn_Quests_Ok(Clone)", 2);
            yield return StartLevel ();
            yield return Interact.CompleteLevelAfterSeconds (3, 3);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_levelSuccessNext);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questOpen);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questClose);
            // Closing with unclaimed rewards raises the standard dialog; OK leaves them unclaimed.
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/StandardDialog/CCBFile/Btn_Ok");
            Interact.SetCollectionQuestTarget (Interact.CollectionType.Butterfly);
            // 399 of 400 leaves the collection quest one short of its goal while level 30 is
            // played; no collection counter is read afterwards.
            Interact.SetDailyCollectionQuest (399);
            yield return MapLevelClick (30);
            yield return StartLevel ();
            yield return Interact.CompleteLevelAfterSeconds (3, 3);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_levelSuccessNext);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questOpen, 5);
            yield return Wait.ObjectEnabled ("UI/QuestDialog/backbox_dialog_green");
            yield return Wait.ObjectEnabled ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile(Clone)/btn_go/Btn_Quests_Ok(Clone)/CCLabelBMFontv2");
            Check.CheckEnabled ("UI/QuestDialog/icon_cherry_quests");
            // A balance of "0" shows that none of the quests finished so far have been claimed,
            // since every close was confirmed with OK instead.
            Check.TextMeshProEquals ("UI/QuestDialog/CCLabelBMFontv2_1", "0");
            yield return Wait.ObjectEnabled ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile(Clone)/quest_tile");
            Check.CheckEnabled ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile(Clone)/quest_tile");
            // quest_tile_completed on QuestTile 2 and plain quest_tile on the clone tell a
            // finished quest apart from an open one.
            Check.CheckEnabled ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 2/quest_tile_completed");
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questClose);
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/StandardDialog/CCBFile/Btn_Ok");
            yield return Wait.Seconds(1);
            Interact.SaveFPS("QuestSystem_QuestSystemFlow_C25680_check automatically bring up the Quest Dialog after the user passes a quest");
        }

        /// <summary>
        /// After progress 29 and then 30, with the collection quest at its goal, the dialog must
        /// show Claim on QuestTile 1, a New tag on QuestTile 2 and Go on QuestTile 3; claiming
        /// QuestTile 1 must then complete.
        /// </summary>
        [Timeout (2000000), EditorResolution(750,1334), UnityTest]
        public IEnumerator QuestSystem_QuestSystemFlow_C24010() {
            yield return ResetState ();
            Interact.ResetFPS ();
            yield return Interact.UpdateProgress (29);
            // The quest button is waited for between the two progress updates, so the second
            // update happens only after the quest button is on screen.
            yield return Wait.ObjectEnabled (btn_questOpen);
            yield return Interact.UpdateProgress (30);
            Interact.SetDailyCollectionQuest (400);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questOpen);
            yield return Wait.ObjectEnabled ("UI/QuestDialog/backbox_dialog_green");
            yield return Wait.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 1/btn_claim/Btn_Quests_Claim(Clone)/CCLabelBMFontv2", "Claim");
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 2/tag/New-QuestTileTag(Clone)/CCLabelBMFontv2", "New");
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 3/btn_go/Btn_Quests_Ok(Clone)/CCLabelBMFontv2", "Go");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 1/btn_claim/Btn_Quests_Claim(Clone)");
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questClose);
            yield return Wait.Seconds(1);
            Interact.SaveFPS("QuestSystem_QuestSystemFlow_C24010_check Quests System unlocks and ensure that there is new quests available");
        }

        /// <summary>
        /// Scrolls to QuestTile 5, claims QuestTile 1, then scrolls to QuestTile 5 again, so
        /// scrolling runs both before and after the list changes. Progress 29 and then 101, plus
        /// the forced collection goal, set up the claim on QuestTile 1.
        /// </summary>
        [Timeout (2000000), EditorResolution(750,1334), UnityTest]
        public IEnumerator QuestSystem_QuestSystemFlow_C24012() {
            yield return ResetState ();
            Interact.ResetFPS ();
            yield return Interact.UpdateProgress (29);
            yield return Interact.UpdateProgress (101);
            Interact.SetDailyCollectionQuest (400);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questOpen);
            yield return Wait.ObjectEnabled ("UI/QuestDialog/backbox_dialog_green");
            yield return Interact.ScrollToPosition ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 5");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 1/btn_claim/Btn_Quests_Claim(Clone)");
            yield return Interact.ScrollToPosition ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 5");
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questClose);
            yield return Wait.Seconds(1);
            Interact.SaveFPS("QuestSystem_QuestSystemFlow_C24012_check scroll through the list of quests");
        }

        /// <summary>
        /// Wins levels 29, 30 and 31, then checks that QuestTile 3 is completed and QuestTile 4
        /// still open. It then logs in, jumps to progress 101 and checks the titles of tiles 4 to 9
        /// across two scroll positions. Finally it claims QuestTile 1, starts level 101 from
        /// QuestTile 4's Go, makes a swipe, dismisses three tutorial popups, wins, and expects a
        /// New clone tile.
        /// </summary>
        [UnityTest, Timeout (2000000), EditorResolution(750, 1334)]
        public IEnumerator QuestSystem_QuestSystemFlow_C24013() {
            yield return ResetState ();
            Interact.ResetFPS ();
            yield return Interact.UpdateProgress (29);
            yield return MapLevelClick (29);
            yield return StartLevel ();
            yield return Interact.CompleteLevelAfterSeconds (3, 3);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_levelSuccessNext);
            yield return MapLevelClick (30);
            yield return StartLevel ();
            yield return Interact.CompleteLevelAfterSeconds (2, 3);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_levelSuccessNext, 0, 30);
            yield return MapLevelClick (31);
            yield return StartLevel ();
            yield return Interact.CompleteLevelAfterSeconds (3, 3);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_levelSuccessNext);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questOpen);
            yield return Wait.ObjectEnabled ("UI/QuestDialog/backbox_dialog_green");
            yield return Wait.ObjectEnabled ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile(Clone)/btn_go/Btn_Quests_Ok(Clone)/CCLabelBMFontv2");
            Check.CheckEnabled ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 3/quest_tile_completed");
            Check.CheckEnabled ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 4/quest_tile");
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questClose);
            // Closing with unclaimed rewards raises the standard dialog, answered with OK.
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/StandardDialog/CCBFile/Btn_Ok", 2);
            yield return LoginToFB(Interact.SaveLoginStatusClass.LoginStatus.LoggedOut,Interact.SaveLoginStatusClass.LoginStatus.LoggedIn);
            yield return Interact.UpdateProgress (101);
            Interact.SetCollectionQuestTarget (Interact.CollectionType.Bean);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questOpen);
            yield return Wait.ObjectEnabled ("UI/QuestDialog/backbox_dialog_green");
            // At progress 101 the expected order is Pass Level 101 on QuestTile 4, then the daily
            // challenge, the bean collection, the cherry tree harvest, send lives and the 1-10
            // star quest on QuestTiles 5 to 9.
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 4/CCLabelBMFontv2", "Pass Level 101");
            // These scrolls move the scroll area itself to 0.3f, -0.1f and then 1. The checks
            // after each scroll read the tiles brought into view, and the last scroll comes before
            // the clicks on QuestTiles 1 and 4.
            yield return Interact.ScrollToPosition ("UI/QuestDialog/scroll_area", verticalPosition:0.3f);
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 5/CCLabelBMFontv2", "Daily Challenge: Level \\d{1,3}", true);
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 6/CCLabelBMFontv2", "Daily Collection: Collect 400 Beans");
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 7/CCLabelBMFontv2", "Harvest Your Cherry Tree 5 Times");
            yield return Interact.ScrollToPosition ("UI/QuestDialog/scroll_area", verticalPosition:-0.1f);
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 8/CCLabelBMFontv2", "Give 20 Lives to Friends!");
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 9/CCLabelBMFontv2", "Reach 30 Total Stars in Levels 1-10!");
            yield return Interact.ScrollToPosition ("UI/QuestDialog/scroll_area", verticalPosition:1);
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 1/btn_claim/Btn_Quests_Claim(Clone)");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 4/btn_go/Btn_Quests_Ok(Clone)");
            yield return StartLevel ();
            // SwipeCell(4, 7, Down, true) makes a move on level 101 before the three tutorial
            // popups 101_2 to 101_4 are dismissed; the level is completed only after them.
            yield return Interact.SwipeCell(4, 7, Interact.SwipeCellClass.SwipeDirection.Down, true);
            yield return Interact.ObsoleteWaitClickAndDelay ("UITutorial/101_2(Clone)/CCBFile/101_2_content/btn/Btn_Ok_Ftf");
            yield return Interact.ObsoleteWaitClickAndDelay ("UITutorial/101_3(Clone)/CCBFile/101_3_content/btn/Btn_Ok_Ftf");
            yield return Interact.ObsoleteWaitClickAndDelay ("UITutorial/101_4(Clone)/CCBFile/101_4_content/btn/Btn_Ok_Ftf");
            yield return Interact.CompleteLevelAfterSeconds (3, 3);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_levelSuccessNext);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questOpen);
            yield return Wait.ObjectEnabled ("UI/QuestDialog/backbox_dialog_green");
            yield return Wait.ObjectEnabled ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile(Clone)/tag/New-QuestTileTag(Clone)/CCLabelBMFontv2");
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile(Clone)/tag/New-QuestTileTag(Clone)/CCLabelBMFontv2", "New");
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questClose);
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/StandardDialog/CCBFile/Btn_Ok");
            yield return Wait.Seconds(1);
            Interact.SaveFPS("QuestSystem_QuestSystemFlow_C24013_check quest tiles display order and state");
        }

        /// <summary>
        /// Checks the order of the daily quests on QuestTiles 2 to 5 after login. With the
        /// collection counter forced to 400, QuestTile 3 offers Claim while QuestTile 1 still
        /// offers Go, and claiming gives a balance of "1". Raising progress to 30 is then expected
        /// to show "Pass Level 30" on QuestTile 1.
        /// </summary>
        [UnityTest, Timeout (2000000), EditorResolution(750, 1334)]
        public IEnumerator QuestSystem_QuestSystemFlow_C24014() {
            yield return ResetState ();
            Interact.ResetFPS ();
            yield return Interact.UpdateProgress (29);
            yield return LoginToFB(Interact.SaveLoginStatusClass.LoginStatus.LoggedOut,Interact.SaveLoginStatusClass.LoginStatus.LoggedIn);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questOpen);
            yield return Wait.ObjectEnabled ("UI/QuestDialog/backbox_dialog_green");
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 2/CCLabelBMFontv2", "Daily Challenge: Level \\d{1,3}", true);
            // \\w{3,} accepts any type word of three or more word characters after the goal, such
            // as "Beans" in the bean tests, because no collection target is set before this check.
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 3/CCLabelBMFontv2", "Daily Collection: Collect 400 \\w{3,}", true);
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 4/CCLabelBMFontv2", "Harvest Your Cherry Tree 5 Times");
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 5/CCLabelBMFontv2", "Give 20 Lives to Friends!");
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questClose);
            Interact.SetDailyCollectionQuest (400);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questOpen);
            yield return Wait.ObjectEnabled ("UI/QuestDialog/backbox_dialog_green");
            yield return Wait.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 1/btn_go/Btn_Quests_Ok(Clone)/CCLabelBMFontv2", "Go");
            yield return Wait.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 3/btn_claim/Btn_Quests_Claim(Clone)/CCLabelBMFontv2", "Claim");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 3/btn_claim/Btn_Quests_Claim(Clone)");
            yield return Wait.TextMeshProEquals ("UI/QuestDialog/CCLabelBMFontv2_1", "1");
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questClose);
            yield return Interact.UpdateProgress (30);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questOpen);
            yield return Wait.ObjectEnabled ("UI/QuestDialog/backbox_dialog_green");
            Check.TextMeshProEquals ("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 1/CCLabelBMFontv2", "Pass Level 30");
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questClose);
            yield return Wait.Seconds(1);
            Interact.SaveFPS("QuestSystem_QuestSystemFlow_C24014_check quest list, each daily quest type and quest status");
        }

        /// <summary>
        /// Closing the quest dialog while a finished quest is unclaimed must raise the standard
        /// dialog "You have unclaimed rewards. Are you sure you want to exit?". Its X button
        /// cancels and leaves the quest dialog open, as the close click after it shows. The second
        /// close is confirmed with OK.
        /// </summary>
        [Timeout (2000000), EditorResolution(750,1334), UnityTest]
        public IEnumerator QuestSystem_QuestSystemFlow_C25685() {
            yield return ResetState ();
            Interact.ResetFPS ();
            yield return Interact.UpdateProgress (29);
            Interact.SetDailyCollectionQuest (400);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questOpen);
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questClose);
            yield return Wait.ObjectEnabled ("UI/StandardDialog/backbox_dialog_green");
            Check.TextMeshProEquals ("UI/StandardDialog/CCLabelBMFontv2_1", "You have unclaimed rewards. Are you sure you want to exit?");
            Check.TextMeshProEquals ("UI/StandardDialog/CCBFile/Btn_Ok/CCLabelBMFontv2", "OK");
            yield return Wait.ObjectEnabled ("UI/StandardDialog/CCBFile_1/Btn_X");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/StandardDialog/CCBFile_1/Btn_X");
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questClose);
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/StandardDialog/CCBFile/Btn_Ok");
            yield return Wait.Seconds(1);
            Interact.SaveFPS("QuestSystem_QuestSystemFlow_C25685_check unclaimed rewards dialog");
        }

        /// <summary>
        /// Checks the bitty box purchase rules and its buy dialog, then samples its rewards. Worked
        /// numbers: with 1 cherry against a price of 10, the purchase raises "Not Enough Cherries".
        /// With 10 cherries, a purchase leaves "0". With hearts at 4, a box holding one life brings
        /// lives to "5". After one more box with a life, the social screen is expected to show a
        /// "Claim your prize box reward!" message line.
        /// </summary>
        [UnityTest, Timeout (2000000), EditorResolution(750, 1334)]
        public IEnumerator QuestSystem_PrizeBoxes_C24400() {
            yield return ResetState ();
            Interact.ResetFPS ();
            yield return Interact.UpdateProgress (29);
            // The balance is set before the quest dialog is opened from the map's quest button, so
            // the dialog opens already short of the price.
            Interact.SetCherries (1);
            yield return Interact.ObsoleteWaitClickAndDelay ("UIMap/MapUI/TopRightBlock/TopRightBlock/LayoutComponent/ButtonQuests");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/QuestDialog/btn_buy_box_bitty/Btn_Quests_BuyBox");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/BuyBittyBoxDialog/Dialog/btn_buy_box_fancy/Btn_Quests_BuyBox");
            yield return Wait.ObjectEnabled ("UI/StandardDialog/backbox_dialog_green");
            Check.TextMeshProEquals ("UI/StandardDialog/CCLabelBMFontv2", "Not Enough Cherries");
            Check.TextMeshProEquals ("UI/StandardDialog/CCLabelBMFontv2_1","Complete quests and visit your Cherry Tree! Remember, new quests appear daily!");
            Check.TextMeshProEquals ("UI/StandardDialog/CCBFile/Btn_Ok/CCLabelBMFontv2", "OK");
            // Dismissing the error leaves the bitty buy dialog open, and it is closed next with
            // its X.
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StandardDialog/CCBFile/Btn_Ok");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/BuyBittyBoxDialog/Dialog/btn_x/Btn_X");
            // SetCherries runs while the quest dialog is open, and the balance label is expected
            // to show the new value at once.
            Interact.SetCherries (10);
            Check.TextMeshProEquals ("UI/QuestDialog/CCLabelBMFontv2_1", "10");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/QuestDialog/btn_buy_box_bitty/Btn_Quests_BuyBox");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/BuyBittyBoxDialog/Dialog/btn_buy_box_fancy/Btn_Quests_BuyBox");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/PrizeBoxBuyBittyBox/BittyBox_PrizeBox_Appear/BtnClaim/BtnClaim");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/RewardPopup/PopupContents/OnLetsGoButton/BtnOnLetsGoButton");
            Check.TextMeshProEquals ("UI/QuestDialog/CCLabelBMFontv2_1", "0");
            Interact.SetCherries (10);
            // Hearts are set to 4 so that a one-life reward shows on the lives label: 4 + 1 = 5.
            Interact.SetHearts (4);
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/QuestDialog/btn_buy_box_bitty/Btn_Quests_BuyBox");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/BuyBittyBoxDialog/Dialog/btn_buy_box_fancy/Btn_Quests_BuyBox");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/PrizeBoxBuyBittyBox/BittyBox_PrizeBox_Appear/BtnClaim/BtnClaim");
            // Waits for IconLives in the first reward container, so this box is expected to
            // include a life among its rewards.
            yield return Wait.ObjectEnabled ("UI/RewardPopup/PopupContents/RewardRow0/RewardPopupItem(Clone)/RewardContainer/IconLives");
            Check.TextMeshProEquals ("UI/RewardPopup/PopupContents/LayoutItemsTop/Title", "YOU GOT");
            Check.TextMeshProEquals ("UI/RewardPopup/PopupContents/RewardRow0/RewardPopupItem(Clone)/RewardContainer/Counter", "x1");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/RewardPopup/PopupContents/OnLetsGoButton/BtnOnLetsGoButton");
            Check.TextMeshProEquals (ui_livesAmountLabel, "5");
            Interact.SetCherries (10);
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/QuestDialog/btn_buy_box_bitty/Btn_Quests_BuyBox");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/BuyBittyBoxDialog/Dialog/btn_buy_box_fancy/Btn_Quests_BuyBox");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/PrizeBoxBuyBittyBox/BittyBox_PrizeBox_Appear/BtnClaim/BtnClaim");
            yield return Wait.ObjectEnabled ("UI/RewardPopup/PopupContents/RewardRow0/RewardPopupItem(Clone)/RewardContainer/IconLives");
            Check.TextMeshProEquals ("UI/RewardPopup/PopupContents/LayoutItemsTop/Title", "YOU GOT");
            Check.TextMeshProEquals ("UI/RewardPopup/PopupContents/RewardRow0/RewardPopupItem(Clone)/RewardContainer/Counter", "x1");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/RewardPopup/PopupContents/OnLetsGoButton/BtnOnLetsGoButton");
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questClose, 2);
            yield return Interact.ObsoleteWaitClickAndDelay ("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnSocial", 2);
            // The message line is a clone named MessagesLine(Clone)LifeGift1; both its avatar and
            // its description are waited for.
            yield return Wait.ObjectEnabled ("UIMainMenus/SocialScreen/Messages/MessageItems/scroll_area/Placeholder/MessagesLine(Clone)LifeGift1/Avatar");
            yield return Wait.TextMeshProEquals ("UIMainMenus/SocialScreen/Messages/MessageItems/scroll_area/Placeholder/MessagesLine(Clone)LifeGift1/Description", "Claim your prize box reward!");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnMap");
            yield return Interact.ObsoleteWaitClickAndDelay ("UIMap/MapUI/TopRightBlock/TopRightBlock/LayoutComponent/ButtonQuests");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/QuestDialog/btn_buy_box_bitty/Btn_Quests_BuyBox");
            yield return Wait.ObjectEnabled ("UI/BuyBittyBoxDialog/Dialog/backbox_dialog_green");
            Check.CheckEnabled ("UI/BuyBittyBoxDialog/Dialog/btn_x/Btn_X");
            Check.CheckEnabled ("UI/BuyBittyBoxDialog/Dialog/icon_cherry_quests");
            Check.CheckEnabled ("UI/BuyBittyBoxDialog/Dialog/CCLabelBMFontv2");
            // Object names in these paths keep their exact spelling, including spaces and, in the
            // receive-text object's name, a typographic apostrophe, while the expected text uses a
            // plain one.
            Check.TextMeshProEquals ("UI/BuyBittyBoxDialog/Dialog/Header text 1 bitty", "BITTY BOX");
            Check.CheckEnabled ("UI/BuyBittyBoxDialog/Dialog/bitty box resting/BittyBoxResting/box/BittyBox_Base/box_bitty_base");
            Check.TextMeshProEquals ("UI/BuyBittyBoxDialog/Dialog/You’ll receive 2 of- text", "You'll receive 2 of:");
            Check.CheckEnabled ("UI/BuyBittyBoxDialog/Dialog/may contain reward/BoxRewardCircle/buy_boost_arrow");
            Check.CheckEnabled ("UI/BuyBittyBoxDialog/Dialog/may contain reward_1/BoxRewardCircle/buy_boost_3moves");
            Check.CheckEnabled ("UI/BuyBittyBoxDialog/Dialog/may contain reward_2/BoxRewardCircle/buy_boost_arrow_volley");
            Check.CheckEnabled ("UI/BuyBittyBoxDialog/Dialog/may contain reward_3/BoxRewardCircle/buy_boost_enchanter");
            Check.CheckEnabled ("UI/BuyBittyBoxDialog/Dialog/may contain reward_4/BoxRewardCircle/icon_lives");
            Check.CheckEnabled ("UI/BuyBittyBoxDialog/Dialog/backbox_dialog_red");
            // The price label "10" matches the SetCherries(10) used before each bitty purchase
            // here and in CheckBittyBox.
            Check.TextMeshProEquals ("UI/BuyBittyBoxDialog/Dialog/btn_buy_box_fancy/Btn_Quests_BuyBox/CCLabelBMFontv2", "10");
            yield return Wait.ObjectEnabled ("UI/BuyBittyBoxDialog/Dialog/btn_buy_box_fancy/Btn_Quests_BuyBox");
            // The buy dialog is closed before sampling because CheckBittyBox starts each round
            // from the quest dialog's bitty button.
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/BuyBittyBoxDialog/Dialog/btn_x/Btn_X");
            // Only the completion of every round's clicks and waits is required of this call; it
            // returns nothing for the test to check.
            yield return CheckBittyBox ();
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questClose);
            yield return Wait.Seconds(1);
            Interact.SaveFPS("QuestSystem_PrizeBoxes_C24400_check all variants of the bitty box");
        }

        /// <summary>
        /// Fancy box counterpart of the bitty box test. 1 cherry against a price of 20 raises "Not
        /// Enough Cherries", and 20 cherries leave "0" after a purchase. Hearts at 4 plus a
        /// one-life reward read "5", and a further box leaves the social message. The fancy buy
        /// dialog must then show seven reward circles and the price "20" before CheckFancyBox
        /// samples rewards.
        /// </summary>
        [Timeout (2000000), EditorResolution(750,1334), UnityTest]
        public IEnumerator QuestSystem_PrizeBoxes_C24403() {
            yield return ResetState ();
            Interact.ResetFPS ();
            yield return Interact.UpdateProgress (29);
            Interact.SetCherries (1);
            yield return Interact.ObsoleteWaitClickAndDelay ("UIMap/MapUI/TopRightBlock/TopRightBlock/LayoutComponent/ButtonQuests");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/QuestDialog/btn_buy_box_fancy/Btn_Quests_BuyBox");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/BuyFancyBoxDialog/Dialog/btn_buy_box_fancy/Btn_Quests_BuyBox");
            yield return Wait.ObjectEnabled ("UI/StandardDialog/backbox_dialog_green");
            Check.TextMeshProEquals ("UI/StandardDialog/CCLabelBMFontv2", "Not Enough Cherries");
            Check.TextMeshProEquals ("UI/StandardDialog/CCLabelBMFontv2_1", "Complete quests and visit your Cherry Tree! Remember, new quests appear daily!");
            Check.TextMeshProEquals ("UI/StandardDialog/CCBFile/Btn_Ok/CCLabelBMFontv2", "OK");
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StandardDialog/CCBFile/Btn_Ok");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/BuyFancyBoxDialog/Dialog/btn_x/Btn_X");
            // This is exactly the fancy price, so one purchase spends the balance down to the "0"
            // checked after the popup.
            Interact.SetCherries (20);
            Check.TextMeshProEquals ("UI/QuestDialog/CCLabelBMFontv2_1", "20");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/QuestDialog/btn_buy_box_fancy/Btn_Quests_BuyBox");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/BuyFancyBoxDialog/Dialog/btn_buy_box_fancy/Btn_Quests_BuyBox");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/PrizeBoxBuyFancyBox/FancyBox_PrizeBox_Appear/BtnClaim/BtnClaim");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/RewardPopup/PopupContents/OnLetsGoButton/BtnOnLetsGoButton");
            Check.TextMeshProEquals ("UI/QuestDialog/CCLabelBMFontv2_1", "0");
            Interact.SetCherries (20);
            Interact.SetHearts (4);
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/QuestDialog/btn_buy_box_fancy/Btn_Quests_BuyBox");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/BuyFancyBoxDialog/Dialog/btn_buy_box_fancy/Btn_Quests_BuyBox");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/PrizeBoxBuyFancyBox/FancyBox_PrizeBox_Appear/BtnClaim/BtnClaim");
            yield return Wait.ObjectEnabled ("UI/RewardPopup/PopupContents/RewardRow0/RewardPopupItem(Clone)/RewardContainer/IconLives");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/RewardPopup/PopupContents/OnLetsGoButton/BtnOnLetsGoButton");
            Check.TextMeshProEquals (ui_livesAmountLabel, "5");
            Interact.SetCherries (20);
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/QuestDialog/btn_buy_box_fancy/Btn_Quests_BuyBox");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/BuyFancyBoxDialog/Dialog/btn_buy_box_fancy/Btn_Quests_BuyBox");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/PrizeBoxBuyFancyBox/FancyBox_PrizeBox_Appear/BtnClaim/BtnClaim");
            yield return Wait.ObjectEnabled ("UI/RewardPopup/PopupContents/RewardRow0/RewardPopupItem(Clone)/RewardContainer/IconLives");
            Check.TextMeshProEquals ("UI/RewardPopup/PopupContents/LayoutItemsTop/Title", "YOU GOT");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/RewardPopup/PopupContents/OnLetsGoButton/BtnOnLetsGoButton");
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questClose);
            yield return Interact.ObsoleteWaitClickAndDelay ("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnSocial");
            yield return Wait.ObjectEnabled ("UIMainMenus/SocialScreen/Messages/MessageItems/scroll_area/Placeholder/MessagesLine(Clone)LifeGift1/Avatar");
            Check.TextMeshProEquals ("UIMainMenus/SocialScreen/Messages/MessageItems/scroll_area/Placeholder/MessagesLine(Clone)LifeGift1/Description", "Claim your prize box reward!");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnMap");
            yield return Interact.ObsoleteWaitClickAndDelay ("UIMap/MapUI/TopRightBlock/TopRightBlock/LayoutComponent/ButtonQuests");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/QuestDialog/btn_buy_box_fancy/Btn_Quests_BuyBox");
            yield return Wait.ObjectEnabled ("UI/BuyFancyBoxDialog/Dialog/backbox_dialog_green");
            Check.CheckEnabled ("UI/BuyFancyBoxDialog/Dialog/btn_x/Btn_X");
            Check.CheckEnabled ("UI/BuyFancyBoxDialog/Dialog/icon_cherry_quests");
            Check.CheckEnabled ("UI/BuyFancyBoxDialog/Dialog/CCLabelBMFontv2");
            Check.TextMeshProEquals ("UI/BuyFancyBoxDialog/Dialog/Header text 2- fancy box", "FANCY BOX");
            Check.CheckEnabled ("UI/BuyFancyBoxDialog/Dialog/fancy box resting/FancyBoxResting/box/FancyBox_Base/box_fancy_base");
            // "3 of" here against "2 of" in the bitty dialog; the number of rewards per box is
            // checked only through this text, not by counting icons in the popup.
            Check.TextMeshProEquals ("UI/BuyFancyBoxDialog/Dialog/You’ll receive 3 of- text", "You'll receive 3 of:");
            Check.CheckEnabled ("UI/BuyFancyBoxDialog/Dialog/may contain reward/BoxRewardCircle/icon_gold_large");
            Check.CheckEnabled ("UI/BuyFancyBoxDialog/Dialog/may contain reward_1/BoxRewardCircle/buy_boost_super_charm_star");
            Check.CheckEnabled ("UI/BuyFancyBoxDialog/Dialog/may contain reward_2/BoxRewardCircle/buy_boost_super_arrow_volley");
            Check.CheckEnabled ("UI/BuyFancyBoxDialog/Dialog/may contain reward_3/BoxRewardCircle/buy_boost_3moves");
            Check.CheckEnabled ("UI/BuyFancyBoxDialog/Dialog/may contain reward_4/BoxRewardCircle/buy_boost_arrow_volley");
            Check.CheckEnabled ("UI/BuyFancyBoxDialog/Dialog/may contain reward_5/BoxRewardCircle/buy_boost_enchanter");
            Check.CheckEnabled ("UI/BuyFancyBoxDialog/Dialog/may contain reward_6/BoxRewardCircle/icon_lives");
            Check.CheckEnabled ("UI/BuyFancyBoxDialog/Dialog/backbox_dialog_red");
            Check.TextMeshProEquals ("UI/BuyFancyBoxDialog/Dialog/btn_buy_box_fancy/Btn_Quests_BuyBox/CCLabelBMFontv2", "20");
            yield return Wait.ObjectEnabled ("UI/BuyFancyBoxDialog/Dialog/btn_buy_box_fancy/Btn_Quests_BuyBox");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/BuyFancyBoxDialog/Dialog/btn_x/Btn_X");
            yield return CheckFancyBox ();
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questClose);
            yield return Wait.Seconds(1);
            Interact.SaveFPS("QuestSystem_PrizeBoxes_C24403_check all variants of the fancy box");
        }

        /// <summary>
        /// Buys a bitty box and then a fancy box from one balance of 100, and checks each box's
        /// burst animation and reward popup. Worked numbers: 100 minus the bitty price of 10 leaves
        /// "90", and minus the fancy price of 20 leaves "70". Both balances are read right after
        /// confirming, before the box is claimed.
        /// </summary>
        [UnityTest, Timeout (2000000), EditorResolution(750, 1334)]
        public IEnumerator QuestSystem_PrizeBoxes_C24407() {
            yield return ResetState ();
            Interact.ResetFPS ();
            yield return Interact.UpdateProgress (29);
            Interact.CenterCameraToLevel (29);
            Interact.SetCherries (100);
            yield return Interact.ObsoleteWaitClickAndDelay ("UIMap/MapUI/TopRightBlock/TopRightBlock/LayoutComponent/ButtonQuests");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/QuestDialog/btn_buy_box_bitty/Btn_Quests_BuyBox");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/BuyBittyBoxDialog/Dialog/btn_buy_box_fancy/Btn_Quests_BuyBox");
            Check.TextMeshProEquals ("UI/QuestDialog/CCLabelBMFontv2_1", "90");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/PrizeBoxBuyBittyBox/BittyBox_PrizeBox_Appear/BtnClaim/BtnClaim");
            // AnimatorStateStarted waits, with a timeout of 10, for the explosion animator to
            // enter its burst state; the popup title is then waited for with the same timeout.
            yield return Check.AnimatorStateStarted("UI/PrizeBoxBuyBittyBox/BittyBox_PrizeBox_Anim/explosion/BoxExplosion","BoxExplosion-Burst",timeout:10);
            yield return Wait.ObjectEnabled("UI/RewardPopup/PopupContents/LayoutItemsTop/Title",10);
            Check.TextMeshProEquals ("UI/RewardPopup/PopupContents/LayoutItemsTop/Title", "YOU GOT");
            yield return Wait.ObjectEnabled ("UI/RewardPopup/PopupContents/RewardRow0/RewardPopupItem(Clone)/RewardContainer/IconLives");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/RewardPopup/PopupContents/OnLetsGoButton/BtnOnLetsGoButton");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/QuestDialog/btn_buy_box_fancy/Btn_Quests_BuyBox");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/BuyFancyBoxDialog/Dialog/btn_buy_box_fancy/Btn_Quests_BuyBox");
            Check.TextMeshProEquals ("UI/QuestDialog/CCLabelBMFontv2_1", "70");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/PrizeBoxBuyFancyBox/FancyBox_PrizeBox_Appear/BtnClaim/BtnClaim");
            yield return Check.AnimatorStateStarted("UI/PrizeBoxBuyFancyBox/FancyBox_PrizeBox_Anim/explosion/BoxExplosion","BoxExplosion-Burst",timeout:10);
            yield return Wait.ObjectEnabled("UI/RewardPopup/PopupContents/LayoutItemsTop/Title",10);
            Check.TextMeshProEquals ("UI/RewardPopup/PopupContents/LayoutItemsTop/Title", "YOU GOT");
            // The fancy box is also expected to include IconLives among its rewards.
            yield return Wait.ObjectEnabled ("UI/RewardPopup/PopupContents/RewardRow0/RewardPopupItem(Clone)/RewardContainer/IconLives");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI/RewardPopup/PopupContents/OnLetsGoButton/BtnOnLetsGoButton");
            yield return Interact.ObsoleteWaitClickAndDelay (btn_questClose);
            // The run ends on the social screen, checking that a prize box reward message is
            // listed after the two purchases.
            yield return Interact.ObsoleteWaitClickAndDelay ("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnSocial");
            yield return Wait.ObjectEnabled ("UIMainMenus/SocialScreen/Messages/MessageItems/scroll_area/Placeholder/MessagesLine(Clone)LifeGift1/Avatar");
            Check.TextMeshProEquals ("UIMainMenus/SocialScreen/Messages/MessageItems/scroll_area/Placeholder/MessagesLine(Clone)LifeGift1/Description", "Claim your prize box reward!");
            yield return Interact.ObsoleteWaitClickAndDelay ("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnMap");
            yield return Wait.Seconds(1);
            Interact.SaveFPS("QuestSystem_PrizeBoxes_C24407_check Message Box UI, Bitty Box UI and animation, and Fancy Box UI and animation");
        }
    }
}
