/*
 * Automated UI tests, run as Unity coroutines, for the settings dialog: its labels, the three
 * switches, the sounds those switches trigger, and the Privacy Policy and Help buttons. Each test
 * first resets the game with ResetState and ResetFPS. It then reaches the dialog from the pause
 * menu of a level, and in one test also from the map. It drives the dialog by clicking objects
 * found by hierarchy path and checking TextMeshPro text, then closes the dialog and leaves the
 * level. It ends by passing its own title to SaveFPS, so each frame-rate sample is stored under
 * the test that produced it.
 */
using UnityEngine;
using SyleRex;
using System.Collections;
using SyleRex.UITestTools;
using UITestTools = SyleRex.UITestTools;

namespace GallaRia.AllFeatures
{
    public class Settings : TestBase
    {
        /// <summary>
        /// Turns the switch under CCBFile_1, labelled Music, off and back on. It checks that the
        /// switch shows "On", then "Off" after the first click, and that "gameplay1" starts playing
        /// once it is turned back on.
        /// </summary>
        [UnityTest, EditorResolution(750, 1334), Timeout(2000000)]
        /// <summary>
        /// Settings_C24341_check toggle the 'Music' button in Settings dialog
        /// </summary>
        public IEnumerator Settings_C24341()
        {
            yield return ResetState();
            Interact.ResetFPS();
            // Progress is set to 2 with random scores before GameplayLevel2TutorialCompletePause,
            // the shared helper that opens the pause menu these steps click through next.
            yield return UITestTools.Interact.UpdateProgress(2, UITestTools.Interact.UpdateProgressClass.ScoreCreationType.Random);
            yield return GameplayLevel2TutorialCompletePause();
            // Waits up to 20 seconds on each pause blocker's enabled state, with false as the
            // third argument, before clicking Options, so the click happens only after the
            // blockers have settled.
            yield return UITestTools.Wait.ObjectEnabled("UI/Paused/BlockerTop", 20f, false);
            yield return UITestTools.Wait.ObjectEnabled("UI/Paused/BlockerBottom", 20f, false);
            yield return UITestTools.Interact.ObsoleteWaitClickAndDelay("UI/Paused/btn options/Btn_Options");
            // All four dialog labels are checked before any switch is touched, so a wrong or
            // missing dialog fails here rather than at a switch click.
            UITestTools.Check.TextMeshProEquals("UI/Settings/CCLabelBMFontv2", "SETTINGS");
            UITestTools.Check.TextMeshProEquals("UI/Settings/CCLabelBMFontv2_1", "Music");
            UITestTools.Check.TextMeshProEquals("UI/Settings/CCLabelBMFontv2_2", "Sounds");
            UITestTools.Check.TextMeshProEquals("UI/Settings/CCLabelBMFontv2_3", "Notifications");
            UITestTools.Check.TextMeshProEquals("UI/Settings/CCBFile_1/SettingsSwitch/on", "On");
            yield return UITestTools.Interact.ObsoleteWaitClickAndDelay("UI/Settings/CCBFile_1/SettingsSwitch");
            UITestTools.Check.TextMeshProEquals("UI/Settings/CCBFile_1/SettingsSwitch/off", "Off");
            // The sound check is created before the second click so that it is already listening
            // when music resumes. Yielding it only after the click gives the sound up to 30
            // seconds to appear; creating it after the click could miss a sound that starts at
            // once.
            var soundCheck = UITestTools.AsyncCheck.CheckSoundPlaying("gameplay1", 30f);
            yield return UITestTools.Interact.ObsoleteWaitClickAndDelay("UI/Settings/CCBFile_1/SettingsSwitch");
            yield return soundCheck;
            yield return UITestTools.Interact.ObsoleteWaitClickAndDelay("UI/Settings/CCBFile/Btn_X");
            // GameplayPauseQuiteClose(false) is the shared helper that leaves the level from the
            // pause menu once the dialog is closed.
            yield return GameplayPauseQuiteClose(false);
            yield return Wait.Seconds();
            Interact.SaveFPS("Settings_C24341_check toggle the 'Music' button in Settings dialog");
        }

        /// <summary>
        /// Does the same as the Music test, but on the switch under CCBFile_2, labelled Sounds. It
        /// expects the "button" sound within 2 seconds after the switch is turned back on, since
        /// switching effects off would silence that click.
        /// </summary>
        [UnityTest, EditorResolution(750, 1334), Timeout(2000000)]
        /// <summary>
        /// Settings_C24342_check toggle the 'Sound Effects' button in Setting dialog
        /// </summary>
        public IEnumerator Settings_C24342()
        {
            yield return ResetState();
            Interact.ResetFPS();
            yield return UITestTools.Interact.UpdateProgress(2, UITestTools.Interact.UpdateProgressClass.ScoreCreationType.Random);
            yield return GameplayLevel2TutorialCompletePause();
            yield return UITestTools.Wait.ObjectEnabled("UI/Paused/BlockerTop", 20f, false);
            yield return UITestTools.Wait.ObjectEnabled("UI/Paused/BlockerBottom", 20f, false);
            yield return UITestTools.Interact.ObsoleteWaitClickAndDelay("UI/Paused/btn options/Btn_Options");
            UITestTools.Check.TextMeshProEquals("UI/Settings/CCLabelBMFontv2", "SETTINGS");
            UITestTools.Check.TextMeshProEquals("UI/Settings/CCLabelBMFontv2_1", "Music");
            UITestTools.Check.TextMeshProEquals("UI/Settings/CCLabelBMFontv2_2", "Sounds");
            UITestTools.Check.TextMeshProEquals("UI/Settings/CCLabelBMFontv2_3", "Notifications");
            UITestTools.Check.TextMeshProEquals("UI/Settings/CCBFile_2/SettingsSwitch/on", "On");
            yield return UITestTools.Interact.ObsoleteWaitClickAndDelay("UI/Settings/CCBFile_2/SettingsSwitch");
            UITestTools.Check.TextMeshProEquals("UI/Settings/CCBFile_2/SettingsSwitch/off", "Off");
            var soundCheck = UITestTools.AsyncCheck.CheckSoundPlaying("button", 2f);
            yield return UITestTools.Interact.ObsoleteWaitClickAndDelay("UI/Settings/CCBFile_2/SettingsSwitch");
            yield return soundCheck;
            yield return UITestTools.Interact.ObsoleteWaitClickAndDelay("UI/Settings/CCBFile/Btn_X");
            // Leaves the level by clicking Quit and then the X on the End_Failed dialog directly,
            // instead of calling GameplayPauseQuiteClose.
            yield return UITestTools.Interact.ObsoleteWaitClickAndDelay("UI/Paused/btn quit/Btn_Quit");
            yield return UITestTools.Interact.ObsoleteWaitClickAndDelay("UI/End_Failed/btn x/Btn_X");
            yield return Wait.Seconds();
            Interact.SaveFPS("Settings_C24342_check toggle the 'Sound Effects' button in Setting dialog");
        }

        /// <summary>
        /// Opens the settings dialog from two places: the map's top bar, and the pause menu of a
        /// level.
        /// </summary>
        [UnityTest, EditorResolution(750, 1334), Timeout(2000000)]
        /// <summary>
        /// Settings_C25620_open Settings dialog from Map and level
        /// </summary>
        public IEnumerator Settings_C25620()
        {
            yield return ResetState();
            Interact.ResetFPS();
            // The settings button on the map's top bar is clicked while the game is still in its
            // reset state, before any progress is set.
            yield return UITestTools.Interact.ObsoleteWaitClickAndDelay("UI-BottomTopBar/MainMenuTopBar/TopBarContainer/Btn_Settings");
            UITestTools.Check.TextMeshProEquals("UI/Settings/CCLabelBMFontv2", "SETTINGS");
            yield return UITestTools.Interact.ObsoleteWaitClickAndDelay("UI/Settings/CCBFile/Btn_X");
            // Progress is set to 10 before level 9 is clicked on the map, and StartLevel enters
            // the level. The pause button in the level's top UI then leads to the same Options
            // button used by the other tests.
            yield return Interact.UpdateProgress(10, UITestTools.Interact.UpdateProgressClass.ScoreCreationType.Random);
            yield return MapLevelClick(9);
            yield return StartLevel();
            yield return UITestTools.Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/btn pause/Btn_Pause");
            yield return UITestTools.Interact.ObsoleteWaitClickAndDelay("UI/Paused/btn options/Btn_Options");
            UITestTools.Check.TextMeshProEquals("UI/Settings/CCLabelBMFontv2", "SETTINGS");
            yield return UITestTools.Interact.ObsoleteWaitClickAndDelay("UI/Settings/CCBFile/Btn_X");
            yield return GameplayPauseQuiteClose(false);
            yield return Wait.Seconds();
            Interact.SaveFPS("Settings_C25620_open Settings dialog from Map and level");
        }

        /// <summary>
        /// Toggles the switch under CCBFile_3, labelled Notifications, off and back on, checking
        /// only its On and Off text. No sound is checked, and this test does not wait on the pause
        /// blockers before clicking Options.
        /// </summary>
        [UnityTest, EditorResolution(750, 1334), Timeout(2000000)]
        /// <summary>
        /// Settings_C24344_check toggle the Notifications option in Settings dialog
        /// </summary>
        public IEnumerator Settings_C24344()
        {
            yield return ResetState();
            Interact.ResetFPS();
            yield return UITestTools.Interact.UpdateProgress(2, UITestTools.Interact.UpdateProgressClass.ScoreCreationType.Random);
            yield return GameplayLevel2TutorialCompletePause();
            yield return UITestTools.Interact.ObsoleteWaitClickAndDelay("UI/Paused/btn options/Btn_Options");
            UITestTools.Check.TextMeshProEquals("UI/Settings/CCLabelBMFontv2", "SETTINGS");
            UITestTools.Check.TextMeshProEquals("UI/Settings/CCLabelBMFontv2_1", "Music");
            UITestTools.Check.TextMeshProEquals("UI/Settings/CCLabelBMFontv2_2", "Sounds");
            UITestTools.Check.TextMeshProEquals("UI/Settings/CCLabelBMFontv2_3", "Notifications");
            UITestTools.Check.TextMeshProEquals("UI/Settings/CCBFile_3/SettingsSwitch/on", "On");
            yield return UITestTools.Interact.ObsoleteWaitClickAndDelay("UI/Settings/CCBFile_3/SettingsSwitch");
            UITestTools.Check.TextMeshProEquals("UI/Settings/CCBFile_3/SettingsSwitch/off", "Off");
            // The second click puts the switch back to On, so the stored setting ends in the state
            // it started in.
            yield return UITestTools.Interact.ObsoleteWaitClickAndDelay("UI/Settings/CCBFile_3/SettingsSwitch");
            yield return UITestTools.Interact.ObsoleteWaitClickAndDelay("UI/Settings/CCBFile/Btn_X");
            yield return GameplayPauseQuiteClose(false);
            yield return Wait.Seconds();
            Interact.SaveFPS("Settings_C24344_check toggle the Notifications option in Settings dialog");
        }

        /// <summary>
        /// Clicks Privacy Policy and expects the game to log that the page was opened, instead of
        /// checking that a browser actually opens.
        /// </summary>
        [UnityTest, EditorResolution(750, 1334), Timeout(2000000)]
        /// <summary>
        /// Settings_C25586_check Privacy Policy button in Settings dialog
        /// </summary>
        public IEnumerator Settings_C25586()
        {
            yield return ResetState();
            Interact.ResetFPS();
            yield return UITestTools.Interact.UpdateProgress(2, UITestTools.Interact.UpdateProgressClass.ScoreCreationType.Random);
            yield return GameplayLevel2TutorialCompletePause();
            yield return UITestTools.Interact.ObsoleteWaitClickAndDelay("UI/Paused/btn options/Btn_Options");
            UITestTools.Check.TextMeshProEquals("UI/Settings/CCLabelBMFontv2", "SETTINGS");
            UITestTools.Check.TextMeshProEquals("UI/Settings/CCLabelBMFontv2_1", "Music");
            UITestTools.Check.TextMeshProEquals("UI/Settings/CCLabelBMFontv2_2", "Sounds");
            UITestTools.Check.TextMeshProEquals("UI/Settings/CCLabelBMFontv2_3", "Notifications");
            // The static SettingsDialog.NotOpenWebPage flag is set before the click, and the log
            // waiter is started before the click too. With a 2-second limit, it catches the exact
            // message the dialog logs for this page, while the flag keeps the page itself from
            // being opened.
            SettingsDialog.NotOpenWebPage = true;
            var waiter = UITestTools.AsyncWait.StartWaitingForLog("https://www.studio.example/en-us/privacy is opened.", false, 2f);
            yield return UITestTools.Interact.ObsoleteWaitClickAndDelay("UI/Settings/btn Privacy Policy/Btn_Privacy", 2f);
            yield return waiter;
            yield return UITestTools.Interact.ObsoleteWaitClickAndDelay("UI/Settings/CCBFile/Btn_X");
            yield return GameplayPauseQuiteClose(false);
            yield return Wait.Seconds();
            Interact.SaveFPS("Settings_C25586_check Privacy Policy button in Settings dialog");
        }

        /// <summary>
        /// Does the same as the Privacy Policy test, but for the Help button and the log message of
        /// its own page.
        /// </summary>
        [UnityTest, EditorResolution(750, 1334), Timeout(2000000)]
        /// <summary>
        /// Settings_C25587_check Help button in Settings dialog
        /// </summary>
        public IEnumerator Settings_C25587()
        {
            yield return ResetState();
            Interact.ResetFPS();
            yield return UITestTools.Interact.UpdateProgress(2, UITestTools.Interact.UpdateProgressClass.ScoreCreationType.Random);
            yield return GameplayLevel2TutorialCompletePause();
            yield return UITestTools.Interact.ObsoleteWaitClickAndDelay("UI/Paused/btn options/Btn_Options");
            UITestTools.Check.TextMeshProEquals("UI/Settings/CCLabelBMFontv2", "SETTINGS");
            UITestTools.Check.TextMeshProEquals("UI/Settings/CCLabelBMFontv2_1", "Music");
            UITestTools.Check.TextMeshProEquals("UI/Settings/CCLabelBMFontv2_2", "Sounds");
            UITestTools.Check.TextMeshProEquals("UI/Settings/CCLabelBMFontv2_3", "Notifications");
            SettingsDialog.NotOpenWebPage = true;
            var waiter = UITestTools.AsyncWait.StartWaitingForLog("https://support.example is opened.", false, 2f);
            yield return UITestTools.Interact.ObsoleteWaitClickAndDelay("UI/Settings/btn Help/Btn_Help", 2f);
            yield return waiter;
            yield return UITestTools.Interact.ObsoleteWaitClickAndDelay("UI/Settings/CCBFile/Btn_X");
            yield return GameplayPauseQuiteClose(false);
            yield return Wait.Seconds();
            Interact.SaveFPS("Settings_C25587_check Help button in Settings dialog");
        }

        /// <summary>
        /// Checks that every interaction in the dialog plays its sound effect. Opening the dialog
        /// from a level-9 pause menu must play both "button" and "dialog".
        /// </summary>
        [UnityTest, EditorResolution(750, 1334), Timeout(2000000)]
        /// <summary>
        /// Settings_C26322_check SFX in Settings dialog
        /// </summary>
        public IEnumerator Settings_C26322()
        {
            yield return ResetState();
            Interact.ResetFPS();
            yield return Interact.UpdateProgress(10, UITestTools.Interact.UpdateProgressClass.ScoreCreationType.Random);
            yield return MapLevelClick(9);
            yield return StartLevel();
            yield return UITestTools.Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/btn pause/Btn_Pause");
            // Both checks are started before Options is clicked. They are then awaited in turn,
            // each allowing up to 30 seconds.
            var soundCheck = UITestTools.AsyncCheck.CheckSoundPlaying("button", 30f);
            var soundCheck2 = UITestTools.AsyncCheck.CheckSoundPlaying("dialog", 30f);
            yield return UITestTools.Interact.ObsoleteWaitClickAndDelay("UI/Paused/btn options/Btn_Options");
            yield return soundCheck;
            yield return soundCheck2;
            // A new "button" check is made before each switch click, because a check waits for a
            // single play.
            soundCheck = UITestTools.AsyncCheck.CheckSoundPlaying("button", 30f);
            // The Music switch (CCBFile_1) and the Notifications switch (CCBFile_3) are each
            // clicked twice: Music off, Notifications off, Music on, Notifications on. Each click
            // must make the button sound, and both settings end as they began.
            yield return UITestTools.Interact.ObsoleteWaitClickAndDelay("UI/Settings/CCBFile_1/SettingsSwitch");
            yield return soundCheck;
            soundCheck = UITestTools.AsyncCheck.CheckSoundPlaying("button", 30f);
            yield return UITestTools.Interact.ObsoleteWaitClickAndDelay("UI/Settings/CCBFile_3/SettingsSwitch");
            yield return soundCheck;
            soundCheck = UITestTools.AsyncCheck.CheckSoundPlaying("button", 30f);
            yield return UITestTools.Interact.ObsoleteWaitClickAndDelay("UI/Settings/CCBFile_1/SettingsSwitch");
            yield return soundCheck;
            soundCheck = UITestTools.AsyncCheck.CheckSoundPlaying("button", 30f);
            yield return UITestTools.Interact.ObsoleteWaitClickAndDelay("UI/Settings/CCBFile_3/SettingsSwitch");
            yield return soundCheck;
            // The first click on the Sounds switch (CCBFile_2) has no check, as it turns sound
            // effects off. The check is set up only for the second click, which turns them back on
            // and must be heard.
            yield return UITestTools.Interact.ObsoleteWaitClickAndDelay("UI/Settings/CCBFile_2/SettingsSwitch");
            soundCheck = UITestTools.AsyncCheck.CheckSoundPlaying("button", 30f);
            yield return UITestTools.Interact.ObsoleteWaitClickAndDelay("UI/Settings/CCBFile_2/SettingsSwitch");
            yield return soundCheck;
            yield return UITestTools.Interact.ObsoleteWaitClickAndDelay("UI/Settings/CCBFile/Btn_X");
            yield return GameplayPauseQuiteClose(false);
            yield return Wait.Seconds();
            Interact.SaveFPS("Settings_C26322_check SFX in Settings dialog");
        }

    }
}
