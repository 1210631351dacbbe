/*
 * Smoke tests that open the Settings dialog from the pause menu during level 2 and check its
 * labels, and two of them also toggle a settings switch. Each test resets state, sets progress to
 * 2 and calls GameplayLevel2TutorialCompletePause to reach the pause screen. It waits for both
 * pause blockers before tapping Options. The switch tests read the On label, tap the switch and
 * read the Off label, then start an asynchronous sound check before tapping the switch back on and
 * yield on that check afterwards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SyleRex.UITestTools;

namespace GallaRia.ProductionRCSweep
{
    public class PauseMenuSettings : TestBase
     {
        [UnityTest]
        [Timeout(2000000)]
        [SmokeTest]
        [EditorResolution(750, 1334)]
        public IEnumerator PauseMenuSettings_C25421()
        {
            yield return ResetState();
            Interact.ResetFPS();

            yield return Interact.UpdateProgress(2, Interact.UpdateProgressClass.ScoreCreationType.Random);

            yield return GameplayLevel2TutorialCompletePause();

            // Waiting for both blockers keeps the Options tap from running before the pause screen
            // is shown.
            yield return Wait.ObjectEnabled("UI/Paused/BlockerTop");
            yield return Wait.ObjectEnabled("UI/Paused/BlockerBottom");

            yield return Interact.ObsoleteWaitClickAndDelay("UI/Paused/btn options/Btn_Options");
            yield return Wait.ObjectEnabled("UI/Settings/backbox_dialog_green");

            Check.TextMeshProEquals("UI/Settings/CCLabelBMFontv2", "SETTINGS");
            Check.TextMeshProEquals("UI/Settings/CCLabelBMFontv2_1", "Music");
            Check.TextMeshProEquals("UI/Settings/CCLabelBMFontv2_2", "Sounds");
            Check.TextMeshProEquals("UI/Settings/CCLabelBMFontv2_3", "Notifications");

            // The switch under CCBFile_1 must first show its on child with the text On; after a
            // tap with a two second delay, its off child must read Off.
            Check.TextMeshProEquals("UI/Settings/CCBFile_1/SettingsSwitch" + "/on", "On");
            yield return Interact.ObsoleteWaitClickAndDelay("UI/Settings/CCBFile_1/SettingsSwitch", 2f);
            Check.TextMeshProEquals("UI/Settings/CCBFile_1/SettingsSwitch" + "/off", "Off");

            // The check is created before the tap that turns the switch back on and awaited after
            // it, so it is already watching for gameplay1 when the tap happens.
            var soundCheck = AsyncCheck.CheckSoundPlaying("gameplay1");
            yield return Interact.ObsoleteWaitClickAndDelay("UI/Settings/CCBFile_1/SettingsSwitch");
            yield return soundCheck;

            yield return Interact.ObsoleteWaitClickAndDelay("UI/Settings/CCBFile/Btn_X");

            // Once the Settings dialog is closed with Btn_X, GameplayPauseQuiteClose(false) leaves
            // the paused level.
            yield return GameplayPauseQuiteClose(false);

            yield return Wait.Seconds(1);

            Interact.SaveFPS("PauseMenuSettings_C25421_check toggle the 'Music' button in Settings dialog");

        }

        [UnityTest]
        [Timeout(2000000)]
        [SmokeTest]
        [EditorResolution(750, 1334)]
        public IEnumerator PauseMenuSettings_C25422()
        {
            yield return ResetState();
            Interact.ResetFPS();

            yield return Interact.UpdateProgress(2, Interact.UpdateProgressClass.ScoreCreationType.Random);

            yield return GameplayLevel2TutorialCompletePause();

            yield return Wait.ObjectEnabled("UI/Paused/BlockerTop");
            yield return Wait.ObjectEnabled("UI/Paused/BlockerBottom");

            yield return Interact.ObsoleteWaitClickAndDelay("UI/Paused/btn options/Btn_Options");
            yield return Wait.ObjectEnabled("UI/Settings/backbox_dialog_green");

            Check.TextMeshProEquals("UI/Settings/CCLabelBMFontv2", "SETTINGS");
            Check.TextMeshProEquals("UI/Settings/CCLabelBMFontv2_1", "Music");
            Check.TextMeshProEquals("UI/Settings/CCLabelBMFontv2_2", "Sounds");
            Check.TextMeshProEquals("UI/Settings/CCLabelBMFontv2_3", "Notifications");

            Check.TextMeshProEquals("UI/Settings/CCBFile_2/SettingsSwitch" + "/on", "On");
            yield return Interact.ObsoleteWaitClickAndDelay("UI/Settings/CCBFile_2/SettingsSwitch", 2f);
            Check.TextMeshProEquals("UI/Settings/CCBFile_2/SettingsSwitch" + "/off", "Off");

            // This follows the same pattern as the previous test but on the CCBFile_2 switch, and
            // it watches for the button sound with a second argument of 2.
            var soundCheck = AsyncCheck.CheckSoundPlaying("button", 2);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/Settings/CCBFile_2/SettingsSwitch");
            yield return soundCheck;

            yield return Interact.ObsoleteWaitClickAndDelay("UI/Settings/CCBFile/Btn_X");

            // Unlike the other two tests, this one leaves through the pause Quit button and closes
            // the End_Failed screen with its Btn_X.
            yield return Interact.ObsoleteWaitClickAndDelay("UI/Paused/btn quit/Btn_Quit");
            yield return Interact.ObsoleteWaitClickAndDelay("UI/End_Failed/btn x/Btn_X");

            yield return Wait.Seconds(1);

            Interact.SaveFPS("PauseMenuSettings_C25422_check toggle the 'Sound Effects' button in Setting dialog");

        }
         

        [UnityTest]
        [Timeout(2000000)]
        [SmokeTest]
        [EditorResolution(750, 1334)]
        public IEnumerator PauseMenuSettings_C25423()
        {
            yield return ResetState();
            Interact.ResetFPS();

            yield return Interact.UpdateProgress(2, Interact.UpdateProgressClass.ScoreCreationType.Random);

            yield return GameplayLevel2TutorialCompletePause();

            yield return Wait.ObjectEnabled("UI/Paused/BlockerTop");
            yield return Wait.ObjectEnabled("UI/Paused/BlockerBottom");

            yield return Interact.ObsoleteWaitClickAndDelay("UI/Paused/btn options/Btn_Options");
            yield return Wait.ObjectEnabled("UI/Settings/backbox_dialog_green");

            Check.TextMeshProEquals("UI/Settings/CCLabelBMFontv2", "SETTINGS");
            Check.TextMeshProEquals("UI/Settings/CCLabelBMFontv2_1", "Music");
            Check.TextMeshProEquals("UI/Settings/CCLabelBMFontv2_2", "Sounds");
            Check.TextMeshProEquals("UI/Settings/CCLabelBMFontv2_3", "Notifications");

            // Only the dialog labels are checked here, and no switch is toggled before Btn_X
            // closes Settings.
            yield return Interact.ObsoleteWaitClickAndDelay("UI/Settings/CCBFile/Btn_X");

            yield return GameplayPauseQuiteClose(false);
            
            yield return Wait.Seconds(1);

            Interact.SaveFPS("PauseMenuSettings_C25423_check options appear in Settings dialog");
        }
    }
}
