/*
 * Walks through the three-step cherry tree tutorial. The tutorial flag is set before progress is
 * applied and the map is centred on the level, and the tree button and its jewel must appear
 * before the tree is opened. Each step waits for its king avatar, runs one-shot checks on the
 * overlay, speech bubble and text, and is advanced by Ok or, in step two, by picking the cherry.
 * Finally the counter must hold one cherry, and the screen is closed.
 */
using System.Collections;
using SyleRex.UITestTools;

namespace GallaRia.AllFeatures
{
    public partial class CherryTree : TestBase
    {
        [Timeout(2000000), EditorResolution(750, 1334)]
        [UnityTest]
        public IEnumerator CherryTree_C23993()
        {
            yield return ResetState();
            Interact.ResetFPS();

            // The steps below expect the tutorial prefabs CherryTree_1 to CherryTree_3 to appear
            // after this call with false.
            Interact.SetCherryTreeTutorialState(false);
            yield return Interact.UpdateProgress(29, Interact.UpdateProgressClass.ScoreCreationType.Random);
            Interact.CenterCameraToLevel(29);

            yield return Wait.ObjectEnabled("UIMap/MapUI/TopRightBlock/TopRightBlock/LayoutComponent/ButtonCherryTree", 20f, false);
            // The jewel on the button's claim callout must also be enabled before the button is
            // clicked.
            yield return Wait.ObjectEnabled("UIMap/MapUI/TopRightBlock/TopRightBlock/LayoutComponent/ButtonCherryTree/MapCalloutTagAnim_Claim/QuestButtonJewel/quest_map_btn_jewel", 20f, false);
            yield return Interact.ObsoleteWaitClickAndDelay("UIMap/MapUI/TopRightBlock/TopRightBlock/LayoutComponent/ButtonCherryTree", 0f, 20f);


            yield return Wait.ObjectEnabled("UITutorial/CherryTree_1(Clone)/CCBFile/CherryTree_1_content/speech bubble/SpeechBubble/avatar_king", 20f, false);
            // Check calls are not yielded, so they test the state once, right after the avatar
            // wait; they rely on that wait having let the tutorial content appear.
            Check.CheckEnabled("UITutorial/CherryTree_1(Clone)/CCBFile/CherryTree_1_content/overlay_square", true);
            Check.CheckEnabled("UITutorial/CherryTree_1(Clone)/CCBFile/CherryTree_1_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble/speech_bubble_edge_1", true);
            Check.TextMeshProEquals("UITutorial/CherryTree_1(Clone)/CCBFile/CherryTree_1_content/CCLabelBMFontv2", "Your Cherry Tree grows a free Cherry once per hour!", false);

            yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/CherryTree_1(Clone)/CCBFile/CherryTree_1_content/btn/Btn_Ok_Ftf", 0f, 20f);

            yield return Wait.ObjectEnabled("UITutorial/CherryTree_2(Clone)/CCBFile/CherryTree_2_content/speech bubble/SpeechBubble/avatar_king", 20f, false);
            Check.CheckEnabled("UITutorial/CherryTree_2(Clone)/CCBFile/CherryTree_2_content/overlay_square", true);
            Check.CheckEnabled("UITutorial/CherryTree_2(Clone)/CCBFile/CherryTree_2_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble/speech_bubble_slice_3", true);
            Check.TextMeshProEquals("UITutorial/CherryTree_2(Clone)/CCBFile/CherryTree_2_content/CCLabelBMFontv2", "There's one now! Grab it!", false);
            Check.CheckEnabled("UITutorial/CherryTree_2(Clone)/CCBFile/CherryTree_2_content/CCBFile/FtfPointingHandAnim/arrow_ftf", true);


            // The tutorial's second step is finished by the real pick button rather than an Ok
            // button; the pointing hand checked above marks it.
            yield return Interact.ObsoleteWaitClickAndDelay("UI/CherryTree_Gamescreen/CherryTreeAnims_Harvestable/tree_resting_harvestable/CherryTree_NestedTree_HarvestableResting/cherry/Btn_CherryPick", 0f, 20f);

            yield return Wait.ObjectEnabled("UITutorial/CherryTree_3(Clone)/CCBFile/CherryTree_3_content/speech bubble/SpeechBubble/avatar_king", 20f, false);
            Check.CheckEnabled("UITutorial/CherryTree_3(Clone)/CCBFile/CherryTree_3_content/overlay_square", true);
            // The game screen's timer header is checked while the third tutorial step is still on
            // top.
            Check.TextMeshProEquals("UI/CherryTree_Gamescreen/CherryTreeAnims_NonHarvestable/text- timer header", "Next Cherry available in", false);

            Check.CheckEnabled("UITutorial/CherryTree_3(Clone)/CCBFile/CherryTree_3_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble/speech_bubble_edge_1", true);
            Check.TextMeshProEquals("UITutorial/CherryTree_3(Clone)/CCBFile/CherryTree_3_content/CCLabelBMFontv2", "Come back later for more free Cherries!", false);

            yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/CherryTree_3(Clone)/CCBFile/CherryTree_3_content/btn/Btn_Ok_Ftf", 0f, 20f);


            // The counter cherry must be instantiated before its label is read, since the label
            // check does not wait.
            yield return Wait.ObjectInstantiated("UI/CherryTree_Gamescreen/CherryTreeAnims_NonHarvestable/counter/CherryTree_Counter/cherry_tree_cherry", 20f, false);
            Check.TextMeshProEquals("UI/CherryTree_Gamescreen/CherryTreeAnims_NonHarvestable/counter/CherryTree_Counter/CCLabelBMFontv2", "1", false);

            // This close allows 30 seconds instead of the 20 used elsewhere.
            yield return Interact.ObsoleteWaitClickAndDelay(btn_cherryTreeClose, 0f, 30f);
            yield return Wait.Seconds(1);
            Interact.SaveFPS("CherryTree_C23993_check that after completion the level 28 Cherry Tree is unlocked and tutorial displayed");

        }
    }
}
