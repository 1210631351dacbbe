/*
 * UI tests for the player's lives, each a coroutine that yields ResetState, calls ResetFPS and
 * SaveFPS around its steps, and either plays a level or sets the heart count before reading lives
 * labels or dialogs. The first two play level 1 through its tutorial popups and check the hearts
 * after start or the label after the level ends. Several others set hearts directly with SetHearts
 * and open level 1 to reach the out-of-lives dialog. The last test walks the social flows, logging
 * in and out of Facebook, and pairs many clicks with a sound check created before the click and
 * yielded after it.
 */
using System.Collections;
using Timeout = SyleRex.UITestTools.TimeoutAttribute;
using EditorResolution = SyleRex.UITestTools.EditorResolutionAttribute;
using UnityTest = SyleRex.UITestTools.UnityTestAttribute;
using AsyncCheck = SyleRex.UITestTools.AsyncCheck;
using Check = SyleRex.UITestTools.Check;
using Interact = SyleRex.UITestTools.Interact;
using Wait = SyleRex.UITestTools.Wait;

namespace GallaRia.AllFeatures
{
    /// <summary>
    /// The button paths such as btn_play and ui_livesAmountLabel, and helpers like MapLevelClick,
    /// come from TestBase or its bases, since this class is not partial.
    /// </summary>
    public class Lives : TestBase
    {
        public Lives()
        {

        }

        

        

        /// <summary>
        /// Starts level 1, checks the hearts right after start, plays the tutorial swipes and
        /// finishes through GameplayCompleteLevelMap.
        /// </summary>
        [UnityTest, Timeout(2000000), EditorResolution(750, 1334)]
        public IEnumerator Lives_C25576()
        {
            yield return ResetState();
            Interact.ResetFPS();
            yield return GameplayLevel1Start();

            // Read straight after the level starts and before any move, so the count reflects what
            // starting the level left.
            Check.CheckHearts(4);

            yield return Wait.Seconds(2);

            // Each swipe is followed by a click on the tutorial popup that must then be open: 1_2
            // after the first swipe and 1_4 after the second.
            yield return Interact.SwipeCell(4, 7, Interact.SwipeCellClass.SwipeDirection.Down, true, delayAfterSwipe: 1);
            yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/1_2(Clone)/CCBFile/1_2_content/btn/Btn_Ok_Ftf");
            yield return Interact.SwipeCell(6, 5, Interact.SwipeCellClass.SwipeDirection.Right, true, delayAfterSwipe: 1);
            yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/1_4(Clone)/CCBFile/1_4_content/btn/Btn_Ok_Ftf");



            yield return GameplayCompleteLevelMap();

            yield return Interact.ObsoleteWaitClickAndDelay(btn_startLevelClose);


            yield return Wait.Seconds(1);

            Interact.SaveFPS("Lives_C25576_check player deducted 1 life on game start");
        }


        /// <summary>
        /// Same start as Lives_C25576, but the level is completed and the lives label on the map is
        /// compared afterwards.
        /// </summary>
        [UnityTest, Timeout(2000000), EditorResolution(750, 1334)]
        public IEnumerator Lives_C25577()
        {
            yield return ResetState();
            Interact.ResetFPS();
            yield return GameplayLevel1Start();

            Check.CheckHearts(4);

            yield return Wait.Seconds(2);

            yield return Interact.SwipeCell(4, 7, Interact.SwipeCellClass.SwipeDirection.Down, true, delayAfterSwipe: 1);
            yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/1_2(Clone)/CCBFile/1_2_content/btn/Btn_Ok_Ftf");
            yield return Interact.SwipeCell(6, 5, Interact.SwipeCellClass.SwipeDirection.Right, true, delayAfterSwipe: 1);
            yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/1_4(Clone)/CCBFile/1_4_content/btn/Btn_Ok_Ftf");



            // The label is checked only after the success and start popups are closed, and must
            // read 5, one more than the 4 checked before play.
            yield return Interact.CompleteLevelAfterSeconds(3, 3, 5);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_startLevelClose);
            Check.TextMeshProEquals(ui_livesAmountLabel, "5");


            yield return Wait.Seconds(1);

            Interact.SaveFPS("Lives_C25577_check add 1 life on game end if the level is passed");
        }







        /// <summary>
        /// Sets hearts below full and, after two seconds, checks that neither the counter nor the
        /// amount label shows the full state.
        /// </summary>
        [UnityTest, Timeout(2000000), EditorResolution(750, 1334)]
        public IEnumerator Lives_C25578()
        {
            yield return ResetState();
            Interact.ResetFPS();

            Interact.SetHearts(4);

            yield return Wait.Seconds(2);

            // Both are negative checks, so they pass with any text other than 5 or Full.
            Check.TextMeshProNotEquals(ui_livesCounter, "5");
            Check.TextMeshProNotEquals(ui_livesAmountLabel, "Full");


            yield return Wait.Seconds(1);

            Interact.SaveFPS("Lives_C25578_check refill 1 life every X minutes when the user's lives balance is < max capacity");
        }

        /// <summary>
        /// With no hearts, opening level 1 and pressing play must bring up the out-of-lives dialog,
        /// which CheckDialogGetLives verifies before it is closed.
        /// </summary>
        [UnityTest, Timeout(2000000), EditorResolution(750, 1334)]
        public IEnumerator Lives_C25579()
        {
            yield return ResetState();
            Interact.ResetFPS();


            Interact.SetHearts(0);

            yield return MapLevelClick(1);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_play);

            yield return CheckDialogGetLives();


            // Close
            yield return Interact.ObsoleteWaitClickAndDelay("UI/GetLives/CCBFile/Btn_X");

            yield return Wait.Seconds(1);

            Interact.SaveFPS("Lives_C25579_check show the Out of Lives dialog when the user has 0 lives and attempts to play a level");
        }



        /// <summary>
        /// Same setup as Lives_C25579; the ask-friends button must then open a login prompt with
        /// the exact title and body text.
        /// </summary>
        [UnityTest, Timeout(2000000), EditorResolution(750, 1334)]
        public IEnumerator Lives_C25580()
        {
            yield return ResetState();
            Interact.ResetFPS();


            Interact.SetHearts(0);

            yield return MapLevelClick(1);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_play);

            yield return Wait.ObjectEnabled("UI/GetLives/backbox_dialog_green");


            // Ask 
            yield return Interact.ObsoleteWaitClickAndDelay("UI/GetLives/btn ask friends/Btn_AskFriends");

            yield return Wait.ObjectEnabled("UI/FBConnectDialog/backbox_dialog_green");
            Check.TextMeshProEquals("UI/FBConnectDialog/CCLabelBMFontv2", "LOGIN?");
            Check.TextMeshProEquals("UI/FBConnectDialog/CCLabelBMFontv2_1",
                "You can ask your Facebook friends to send you extra lives! Would you like to connect to Facebook Now?");
            Check.CheckEnabled("UI/FBConnectDialog/icon_fb_login");
            Check.CheckEnabled("UI/FBConnectDialog/CCBFile/Btn_Login");

            // Dialogs are closed innermost first: the login prompt, then GetLives beneath it.
            yield return Interact.ObsoleteWaitClickAndDelay("UI/FBConnectDialog/CCBFile_1/Btn_X");



            // Close
            yield return Interact.ObsoleteWaitClickAndDelay("UI/GetLives/CCBFile/Btn_X");

            yield return Wait.Seconds(1);

            Interact.SaveFPS("Lives_C25580_check prompt the user to send out lives requests when the user clicks Ask for Lives on the Out of Lives dialog");
        }



        /// <summary>
        /// Runs several lives flows in one test; the blocks share state, so the heart count and
        /// login state left by one block carry into the next.
        /// </summary>
        [UnityTest, Timeout(2000000), EditorResolution(750, 1334)]
        public IEnumerator Lives_C26321()
        {
            yield return ResetState();
            Interact.ResetFPS();

            yield return Interact.UpdateProgress(10, Interact.UpdateProgressClass.ScoreCreationType.Random);
            // Logs in before level 2 is opened, so the heart button on the score tile below is
            // clicked while logged in.
            yield return LoginToFB(2, 1);

            // Facebook connected...
            yield return MapLevelClick(2);
            yield return StartLevel();

            yield return Interact.SwipeCell(4, 7, Interact.SwipeCellClass.SwipeDirection.Down, true, delayAfterSwipe: 1);
            yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/2_2(Clone)/CCBFile/2_2_content/btn/Btn_Ok_Ftf");
            yield return Interact.SwipeCell(3, 5, Interact.SwipeCellClass.SwipeDirection.Top, true, delayAfterSwipe: 1);


            yield return Interact.CompleteLevelAfterSeconds(3, 3, 5);


            // The sound check is created before the heart click and yielded after it, so the click
            // runs between the two.
            var soundWaiter1 = AsyncCheck.CheckSoundPlaying("button", 10);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/LevelSuccess/TopScoresArea/Scroll/Placeholder/TopScoresAreaTile(Clone)1/Btn_Heart");
            yield return soundWaiter1;

            yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext, 2);


            // Non Facebook connected...
            yield return Interact.RestoreNormalFBAndLogout(60);





            yield return Interact.ObsoleteWaitClickAndDelay("UI-BottomTopBar/MainMenuBottomBar/BottomBarContainer/BarLayoutGroup/BtnSocial");

            yield return LoginToFB(2,1);




            yield return MapLevelClick(2);


            soundWaiter1 = AsyncCheck.CheckSoundPlaying("button", 10);
            // This heart button sits on the StartLevel popup tile rather than the LevelSuccess
            // one, since this time the level is only opened, not played.
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/TopScoresArea/Scroll/Content/TopScoresAreaTile(Clone)1/Btn_Heart");
            yield return soundWaiter1;

            yield return Interact.ObsoleteWaitClickAndDelay(btn_startLevelClose);
           
          


            // Grab lives
            Interact.SetHearts(0);

            // Hearts were set to 0 before progress and the level click, so pressing play below
            // opens GetLives instead of starting the level.
            yield return Interact.UpdateProgress(2, Interact.UpdateProgressClass.ScoreCreationType.Random);
            yield return MapLevelClick(2);


            // Check "Get lives" dialog SFX
            var soundCheck = AsyncCheck.CheckSoundPlaying("dialog", 30);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_play);
            yield return soundCheck;


            // Check  "Ask friends" SFX
            soundCheck = AsyncCheck.CheckSoundPlaying("button", 30);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/GetLives/btn ask friends/Btn_AskFriends");
            yield return soundCheck;

            // Close
            yield return Interact.ObsoleteWaitClickAndDelay("UI/FriendPickerDialog/btn x/Btn_X");


            // Check "Refil free" SFX
            soundCheck = AsyncCheck.CheckSoundPlaying("button", 30);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/GetLives/btn refill/Btn_Refill");
            yield return soundCheck;

            // Close
            yield return Interact.ObsoleteWaitClickAndDelay("UI/ShopScreenModified/TitleArea/Btn_X");


            // Check "Get lives" SFX
            soundCheck = AsyncCheck.CheckSoundPlaying("button", 30);
            // Closing GetLives with its X is itself checked for the button sound before the start
            // popup and the map are left.
            yield return Interact.ObsoleteWaitClickAndDelay("UI/GetLives/CCBFile/Btn_X");
            yield return soundCheck;

            // Close
            yield return Interact.ObsoleteWaitClickAndDelay(btn_startLevelClose, 2);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_map, 2);



























            // Grab lives #2 - Facebook connected...
            Interact.SetHearts(0);

            
            // Second round: with hearts at 0, logs out and back in, then reopens level 2 so
            // GetLives appears while logged in.
            yield return Interact.RestoreNormalFBAndLogout(60);
            yield return LoginToFB(2, 1);

            yield return Interact.UpdateProgress(2, Interact.UpdateProgressClass.ScoreCreationType.Random);
            yield return MapLevelClick(2);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_play);

            // Confirms GetLives opened with zero hearts before any of its buttons are used.
            Check.TextMeshProEquals("UI/GetLives/CCLabelBMFontv2_1", "GET LIVES!");


            // Check SFX
            soundCheck = AsyncCheck.CheckSoundPlaying("dialog", 30);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/GetLives/btn ask friends/Btn_AskFriends");
            yield return soundCheck;





            // Ask friend - Check SFX
            yield return Interact.ObsoleteWaitClickAndDelay("UI/FriendPickerDialog/CCBFile_2/Btn_Select_All");

            // After select all, the first friend row's message box is clicked, so Send is pressed
            // with that box clicked once.
            yield return Interact.ObsoleteWaitClickAndDelay("UI/FriendPickerDialog/scroll_area/Placeholder/FriendPickerLine(Clone)" +
                             "0/CheckMarkBox_Messages");

            soundCheck = AsyncCheck.CheckSoundPlaying("button", 30);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/FriendPickerDialog/CCBFile/Btn_Send");
            yield return soundCheck;






            // Close - Check SFX
            yield return Interact.ObsoleteWaitClickAndDelay("UI/GetLives/btn ask friends/Btn_AskFriends");

            soundCheck = AsyncCheck.CheckSoundPlaying("button", 30);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/FriendPickerDialog/btn x/Btn_X");
            yield return soundCheck;




            // Reset and send select all - Check SFX
            yield return Interact.ObsoleteWaitClickAndDelay("UI/GetLives/btn ask friends/Btn_AskFriends");

            // Select all and the first row's box are each clicked twice, and every click gets its
            // own sound check, so each toggle is checked for the sound.
            soundCheck = AsyncCheck.CheckSoundPlaying("button", 30);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/FriendPickerDialog/CCBFile_2/Btn_Select_All");
            yield return soundCheck;

            soundCheck = AsyncCheck.CheckSoundPlaying("button", 30);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/FriendPickerDialog/CCBFile_2/Btn_Select_All");
            yield return soundCheck;

            soundCheck = AsyncCheck.CheckSoundPlaying("button", 30);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/FriendPickerDialog/scroll_area/Placeholder/FriendPickerLine(Clone)" +
                             "0/CheckMarkBox_Messages");
            yield return soundCheck;

            soundCheck = AsyncCheck.CheckSoundPlaying("button", 30);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/FriendPickerDialog/scroll_area/Placeholder/FriendPickerLine(Clone)" +
                             "0/CheckMarkBox_Messages");
            yield return soundCheck;


            // Close
            yield return Interact.ObsoleteWaitClickAndDelay("UI/FriendPickerDialog/btn x/Btn_X");
            // Closes the friend picker first and then GetLives beneath it.
            yield return Interact.ObsoleteWaitClickAndDelay("UI/GetLives/CCBFile/Btn_X");


            yield return Wait.Seconds(1);

            Interact.SaveFPS("Lives_C26321_check Lives SFX");
        }
    }
}
