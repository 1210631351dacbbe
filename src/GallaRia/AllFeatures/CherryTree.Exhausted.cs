/*
 * Drives the cherry tree screen to its exhausted state and checks that it stays exhausted when
 * reopened. The test resets, applies progress, seeds the daily harvest count, picks one cherry and
 * expects the come-back-tomorrow text. It then closes the screen, claims the first quest tile in
 * the quest dialog that follows, and reopens the tree to see the same text. Frame rate samples are
 * reset at the start and saved under a descriptive label at the end.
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
        public IEnumerator CherryTree_C23996()
        {
            yield return ResetState();
            Interact.ResetFPS();

            yield return Interact.UpdateProgress(29, Interact.UpdateProgressClass.ScoreCreationType.Random);

            // Seeded before the tree is opened, so the single pick below is expected to end the
            // day's harvests.
            Interact.SetDailyCherryHarvestCount(4);
            yield return Interact.ObsoleteWaitClickAndDelay("UIMap/MapUI/TopRightBlock/TopRightBlock/LayoutComponent/ButtonCherryTree", 0f, 20f);

            yield return Interact.ObsoleteWaitClickAndDelay("UI/CherryTree_Gamescreen/CherryTreeAnims_Harvestable/tree_resting_harvestable/CherryTree_NestedTree_HarvestableResting/cherry/Btn_CherryPick", 0f, 20f);

            yield return Wait.TextMeshProEquals("UI/CherryTree_Gamescreen/CherryTreeAnims_NonHarvestable/text- come back tomorrow", "Come back tomorrow for more Cherries!", 20, false, false);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/CherryTree_Gamescreen/btn_x/Btn_X", 0f, 20f);
            // Closing the tree is expected to raise the quest dialog; its first tile is claimed
            // and the dialog closed so that the map button can be reached again.
            yield return Wait.ObjectEnabled("UI/QuestDialog/backbox_dialog_green", 20f, false);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/QuestDialog/scroll_area/Viewport/Content/QuestTile 1/btn_claim/Btn_Quests_Claim(Clone)", 0f, 20f);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/QuestDialog/CCBFile/Btn_X", 0f, 20f);

            {
                yield return Interact.ObsoleteWaitClickAndDelay("UIMap/MapUI/TopRightBlock/TopRightBlock/LayoutComponent/ButtonCherryTree", 0f, 20f);
                yield return Wait.Seconds(2f, true);
                yield return Wait.TextMeshProEquals("UI/CherryTree_Gamescreen/CherryTreeAnims_NonHarvestable/text- come back tomorrow", "Come back tomorrow for more Cherries!", 20, false, false);
                yield return Interact.ObsoleteWaitClickAndDelay(btn_cherryTreeClose, 0f, 20f);
                yield return Wait.Seconds(1);
            }
            Interact.SaveFPS("CherryTree_C23996_check exhausted state of the Cherry Tree");
        }
    }
}
