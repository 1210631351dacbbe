/*
 * Checks the harvestable state and the offline path. Once the pick button is enabled and the
 * tree's animator has entered "resting", the test waits, picks the cherry, expects the preloader
 * spinner and the "pick" animation, and checks that the counter reads 1. It then turns on airplane
 * mode, expects the offline dialog when the tree is opened again, and dismisses it with Ok.
 */
using System.Collections;
using SyleRex.UITestTools;
using UnityEngine;

namespace GallaRia.AllFeatures
{
    public partial class CherryTree : TestBase
    {
        [Timeout(2000000), EditorResolution(750, 1334)]
        [UnityTest]
        public IEnumerator CherryTree_C23994()
        {
            yield return ResetState();
            Interact.ResetFPS();

            yield return Interact.UpdateProgress(29, Interact.UpdateProgressClass.ScoreCreationType.Random);

            yield return Interact.ObsoleteWaitClickAndDelay("UIMap/MapUI/TopRightBlock/TopRightBlock/LayoutComponent/ButtonCherryTree", 0f, 20f);

           
            yield return Wait.ObjectEnabled("UI/CherryTree_Gamescreen/CherryTreeAnims_Harvestable/tree_resting_harvestable/CherryTree_NestedTree_HarvestableResting/cherry/Btn_CherryPick", 20f, false);
            yield return Check.AnimatorStateStarted("UI/CherryTree_Gamescreen/CherryTreeAnims_Harvestable", "resting", 10);

            yield return Wait.Seconds(5);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/CherryTree_Gamescreen/CherryTreeAnims_Harvestable/tree_resting_harvestable/CherryTree_NestedTree_HarvestableResting/cherry/Btn_CherryPick", 0f, 20f);


            // The spinner under the UI blocker is expected right after the pick, within 10
            // seconds, before the pick animation is checked.
            yield return Wait.ObjectEnabled("UIBlocker/OIP/PreloaderSpinner/spinner_arrows", 10f, false);
            yield return Check.AnimatorStateStarted("UI/CherryTree_Gamescreen/CherryTreeAnims_Harvestable","pick",10);

            yield return Wait.TextMeshProEquals("UI/CherryTree_Gamescreen/CherryTreeAnims_NonHarvestable/counter/CherryTree_Counter/CCLabelBMFontv2", "1", 20, false, false);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_cherryTreeClose, 0f, 20f);
            {
                // From here the game is offline, so the map button should open the
                // offline-internet dialog instead of the tree screen.
                yield return Interact.SetAirplaneMode(true);

                yield return Interact.ObsoleteWaitClickAndDelay("UIMap/MapUI/TopRightBlock/TopRightBlock/LayoutComponent/ButtonCherryTree", 0f, 20f);
                yield return this.CheckDialogOfflineInternet();
                yield return Interact.ObsoleteWaitClickAndDelay("UI/StandardDialog/CCBFile/Btn_Ok", 0f, 20f);
            }

            yield return Wait.Seconds(1);
            Interact.SaveFPS("CherryTree_C23994_check harvestable state of the Cherry Tree");
        }
    }
}
