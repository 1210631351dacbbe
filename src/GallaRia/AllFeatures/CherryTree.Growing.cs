/*
 * Checks the growing state: after progress is applied and one cherry is picked, the tree screen
 * must show the next-cherry header and a countdown, then it is closed with the shared close button
 * and the frame rate samples are saved.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SyleRex.UITestTools;
using UnityEngine;
using Object = UnityEngine.Object;

namespace GallaRia.AllFeatures
{
    public partial class CherryTree : TestBase
    {
        [Timeout(2000000), EditorResolution(750, 1334)]
        [UnityTest]
        public IEnumerator CherryTree_C23995()
        {
            yield return ResetState();
            Interact.ResetFPS();

            yield return Interact.UpdateProgress(29, Interact.UpdateProgressClass.ScoreCreationType.Random);

            yield return Interact.ObsoleteWaitClickAndDelay("UIMap/MapUI/TopRightBlock/TopRightBlock/LayoutComponent/ButtonCherryTree", 0f, 20f);

            yield return Interact.ObsoleteWaitClickAndDelay("UI/CherryTree_Gamescreen/CherryTreeAnims_Harvestable/tree_resting_harvestable/CherryTree_NestedTree_HarvestableResting/cherry/Btn_CherryPick", 0f, 20f);

            yield return Wait.TextMeshProEquals("UI/CherryTree_Gamescreen/CherryTreeAnims_NonHarvestable/text- timer header", "Next Cherry available in", 20, false, false);
            // The expected value is a pattern of one or two digits, a colon, then one or two
            // digits, such as 5:07 or 12:30; this is the only text check here that passes true as
            // the fourth argument.
            yield return Wait.TextMeshProEquals("UI/CherryTree_Gamescreen/CherryTreeAnims_NonHarvestable/text- timer number", "\\d\\d?:\\d\\d?", 20, true, false);

            yield return Interact.ObsoleteWaitClickAndDelay(btn_cherryTreeClose, 0f, 20f);
            yield return Wait.Seconds(1);
            Interact.SaveFPS("CherryTree_C23995_check growing state of the Cherry Tree");
        }
    }
}
