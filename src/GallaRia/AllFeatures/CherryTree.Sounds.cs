/*
 * Checks cherry tree sound effects around three clicks: opening the tree, picking a cherry and
 * closing the screen. Each sound check is started before its click and yielded after it, so a
 * sound played during the click is still seen; each check waits up to 30 seconds.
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
        public IEnumerator CherryTree_C26323()
        {
            yield return ResetState();
            Interact.ResetFPS();

            yield return Interact.UpdateProgress(29, Interact.UpdateProgressClass.ScoreCreationType.Random);


            var buttonClickSoundCheck = AsyncCheck.CheckSoundPlaying("button", 30f);
            var appearanceSoundCheck = AsyncCheck.CheckSoundPlaying("cherry_tree", 30f);

            yield return Interact.ObsoleteWaitClickAndDelay("UIMap/MapUI/TopRightBlock/TopRightBlock/LayoutComponent/ButtonCherryTree", 0f, 20f);

            yield return appearanceSoundCheck;
            yield return buttonClickSoundCheck;

            // The variable is reused for the harvest sound; only this one check guards the pick
            // click.
            buttonClickSoundCheck = AsyncCheck.CheckSoundPlaying("cherry_tree_harvest", 30f);

            yield return Interact.ObsoleteWaitClickAndDelay("UI/CherryTree_Gamescreen/CherryTreeAnims_Harvestable/tree_resting_harvestable/CherryTree_NestedTree_HarvestableResting/cherry/Btn_CherryPick", 0f, 20f);
            
            yield return buttonClickSoundCheck;


            buttonClickSoundCheck = AsyncCheck.CheckSoundPlaying("button", 30f);
            // Closing is expected to play both the button sound and the tree sound again, just as
            // opening did.
            appearanceSoundCheck = AsyncCheck.CheckSoundPlaying("cherry_tree", 30f);

            yield return Interact.ObsoleteWaitClickAndDelay("UI/CherryTree_Gamescreen/btn_x/Btn_X", 0f, 20f);

            yield return appearanceSoundCheck;
            yield return buttonClickSoundCheck;


            yield return Wait.Seconds(1);
            Interact.SaveFPS("CherryTree_C26323_check Cherry Tree SFX");
        }
    }
}
