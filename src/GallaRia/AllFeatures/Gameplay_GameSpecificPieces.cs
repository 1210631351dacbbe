/*
 * Drives one long UI play-test of bubble pieces on map level 27. After resetting state, seeding
 * the random generator and stocking two arrow boosters, it opens the level and runs a series of
 * rounds. Each round starts the level, sometimes with a new seed or an applied arrow booster,
 * performs swipes, then waits for the Pop animator state on named bubble objects and for the
 * target counter to read an exact "n/15" value. Rounds are chained by GameplayPauseQuiteRetry,
 * which leaves the game where StartLevel can run again, and the last round ends with
 * GameplayPauseQuiteClose instead. The expected slot paths and counts in each round belong to the
 * seed and swipes before them, so these must be kept together when anything is changed.
 */
using System.Collections;
using SyleRex.UITestTools;
using UnityEngine.SceneManagement;

namespace GallaRia.AllFeatures
{
    public partial class Gameplay : TestBase
    {
        /// <summary>
        /// NUnit's Timeout is in milliseconds, so this allows 2,000,000 ms, about 33 minutes, for
        /// all the rounds together.
        /// </summary>
        [Timeout(2000000)]
        [EditorResolution(750, 1334)]
        [UnityTest]
        public IEnumerator Gameplay_GameSpecificPieces_Bubbles_C24333()
        {
            yield return ResetState();
            // The FPS record reset here pairs with SaveFPS at the end, so the saved figures cover
            // the whole run of rounds.
            Interact.ResetFPS();
            Interact.ReplaceGameAssistant();
            // The first round's expected slots and counter values assume seed 126, which is set
            // before progress is generated with a random score creation type.
            Check.SetRandomSeed(126);
            // Progress is set to level 27 before the camera is centred on it and its map node
            // clicked, and all three calls use the same level number.
            yield return Interact.UpdateProgress(27, Interact.UpdateProgressClass.ScoreCreationType.Random);
            // Two arrow boosters are stocked here, and two rounds below each press the arrow
            // button and apply one.
            yield return Interact.SetBoostersAmount(Boost.Type.IGBArrow, 2);
            Interact.CenterCameraToLevel(27);
            yield return MapLevelClick(27);
            yield return StartLevel();

            //check match and special matches pop Bubble with non-target, target, enchanted and double enchanted pieces, and bubble pieces are not affected by piece enchantment
            //check bubble special match with non-target, target, enchanted, double enchanted and enchanted bubble pieces
            yield return Interact.SwipeCell(6, 4, Interact.SwipeCellClass.SwipeDirection.Top);
            // The counter path is the same in every wait, and within one start of the level the
            // value accumulates: 1/15 here, then 2/15 after the next swipe.
            yield return Check.AnimatorStateStarted("Slots/Slot_6x4/SimpleChipOrange/piece/bubble", "Pop");
            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_2/TargetPiece/CCLabelBMFontv2", "1/15");
            //swipe bubble piece as color pieces
            yield return Interact.SwipeCell(3, 4, Interact.SwipeCellClass.SwipeDirection.Top);
            yield return Check.AnimatorStateStarted("Slots/Slot_1x4/SimpleChipOrange/piece/bubble", "Pop");
            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_2/TargetPiece/CCLabelBMFontv2", "2/15");
            // Quits the running level and retries, so the next StartLevel begins anew and its
            // counter checks start from low values again.
            yield return GameplayPauseQuiteRetry();
            
            //enchanted pieces case
            Check.SetRandomSeed(108);
            yield return StartLevel();
            //add IGBArrow
            yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_Arrow");
            // The arrow is applied before the swipe, and the pops and the 5/15 count checked next
            // are expected after both.
            yield return Interact.ApplyIGBArrow(2, 7);
            //swipe bubble piece as color pieces
            yield return Interact.SwipeCell(7, 4, Interact.SwipeCellClass.SwipeDirection.Top);
            // Three pops are awaited in Slot_6x1, Slot_6x2 and Slot_6x3 before the counter must
            // read 5/15.
            yield return Check.AnimatorStateStarted("Slots/Slot_6x1/SimpleChipPurple/piece/bubble", "Pop");
            yield return Check.AnimatorStateStarted("Slots/Slot_6x2/SimpleChipPurple/piece/bubble", "Pop");
            yield return Check.AnimatorStateStarted("Slots/Slot_6x3/SimpleChipPurple/piece/bubble", "Pop");
            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_2/TargetPiece/CCLabelBMFontv2", "5/15");
            //swipe enchanted bubble piece as NOT same enchanted pieces
            yield return Interact.SwipeCell(2, 5, Interact.SwipeCellClass.SwipeDirection.Right);
            yield return Check.AnimatorStateStarted("Slots/Slot_1x3/SimpleChipPurple/piece/bubble", "Pop");
            yield return Check.AnimatorStateStarted("Slots/Slot_1x5/SimpleChipPurple/piece/bubble", "Pop");
            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_2/TargetPiece/CCLabelBMFontv2", "7/15");

            yield return GameplayPauseQuiteRetry();
            
            //double enchanted pieces case
            Check.SetRandomSeed(104);
            yield return StartLevel();
            yield return Interact.SwipeCell(7, 3, Interact.SwipeCellClass.SwipeDirection.Top);
            yield return Check.AnimatorStateStarted("Slots/Slot_6x2/SimpleChipPurple/piece/bubble", "Pop");
            yield return Check.AnimatorStateStarted("Slots/Slot_6x3/SimpleChipGreen/piece/bubble", "Pop");
            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_2/TargetPiece/CCLabelBMFontv2", "2/15");

            yield return GameplayPauseQuiteRetry();
            
            //enchanted pieces case
            yield return StartLevel();
            yield return Interact.SwipeCell(7, 3, Interact.SwipeCellClass.SwipeDirection.Top);
            yield return Check.AnimatorStateStarted("Slots/Slot_6x2/SimpleChipPurple/piece/bubble", "Pop");
            yield return Check.AnimatorStateStarted("Slots/Slot_6x3/SimpleChipGreen/piece/bubble", "Pop");
            yield return Check.AnimatorStateStarted("Slots/Slot_6x1/SimpleChipOrange/piece/bubble", "Pop");
            yield return Check.AnimatorStateStarted("Slots/Slot_6x2/SimpleChipOrange/piece/bubble", "Pop");
            yield return Check.AnimatorStateStarted("Slots/Slot_6x5/Chip_Purple/piece/bubble", "Pop");
            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_2/TargetPiece/CCLabelBMFontv2", "5/15");
            
            yield return GameplayPauseQuiteRetry();
            
            //target pieces double enchanted case
            Check.SetRandomSeed(127);
            yield return StartLevel();
            yield return Interact.SwipeCell(6, 4, Interact.SwipeCellClass.SwipeDirection.Right);
            yield return Check.AnimatorStateStarted("Slots/Slot_6x1/SimpleChipYellow/piece/bubble", "Pop");
            yield return Check.AnimatorStateStarted("Slots/Slot_6x2/SimpleChipYellow/piece/bubble", "Pop");
            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_2/TargetPiece/CCLabelBMFontv2", "4/15");
            
            yield return GameplayPauseQuiteRetry();
            
            //target pieces enchanted case
            Interact.SetHearts(5);
            yield return StartLevel();
            yield return Interact.SwipeCell(7, 1, Interact.SwipeCellClass.SwipeDirection.Top);
            yield return Check.AnimatorStateStarted("Slots/Slot_6x0/SimpleChipYellow/piece/bubble", "Pop");
            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_2/TargetPiece/CCLabelBMFontv2", "1/15");
            
            yield return GameplayPauseQuiteRetry();
            
            // Repeats the start without a new seed or heart change, using a rightward swipe at 7,1
            // where the previous round swiped upward.
            yield return StartLevel();
            yield return Interact.SwipeCell(7, 1, Interact.SwipeCellClass.SwipeDirection.Right);
            yield return Check.AnimatorStateStarted("Slots/Slot_6x1/SimpleChipYellow/piece/bubble", "Pop");
            yield return Check.AnimatorStateStarted("Slots/Slot_6x2/SimpleChipYellow/piece/bubble", "Pop");
            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_2/TargetPiece/CCLabelBMFontv2", "2/15");
            
            yield return GameplayPauseQuiteRetry();
            
            //target double enchanted pieces + IGBArrow
            Check.SetRandomSeed(160);
            yield return StartLevel();
            //add IGBArrow
            yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_Arrow");
            // This call takes three numbers where the earlier arrow call took two. Only the
            // Slot_6x1 pop is awaited afterwards, and no counter value is checked in this round.
            yield return Interact.ApplyIGBArrow(4, 2, 10);
            yield return Interact.SwipeCell(5, 2, Interact.SwipeCellClass.SwipeDirection.Top);
            yield return Check.AnimatorStateStarted("Slots/Slot_6x1/SimpleChipYellow/piece/bubble", "Pop");
            
            yield return GameplayPauseQuiteRetry();
            
            //target pieces enchanted case
            Check.SetRandomSeed(159);
            yield return StartLevel();
            yield return Interact.SwipeCell(2, 6, Interact.SwipeCellClass.SwipeDirection.Top);
            yield return Check.AnimatorStateStarted("Slots/Slot_1x3/SimpleChipGreen/piece/bubble", "Pop");
            yield return Check.AnimatorStateStarted("Slots/Slot_1x4/SimpleChipGreen/piece/bubble", "Pop");
            yield return Check.AnimatorStateStarted("Slots/Slot_1x5/SimpleChipGreen/piece/bubble", "Pop");
            yield return Check.AnimatorStateStarted("Slots/Slot_1x6/SimpleChipYellow/piece/bubble", "Pop");
            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_2/TargetPiece/CCLabelBMFontv2", "4/15");
            
            yield return GameplayPauseQuiteRetry();
            
            //target double enchanted pieces
            Check.SetRandomSeed(156);
            yield return StartLevel();
            yield return Interact.SwipeCell(1, 5, Interact.SwipeCellClass.SwipeDirection.Right);
            yield return Check.AnimatorStateStarted("Slots/Slot_1x6/SimpleChipGreen/piece/bubble", "Pop");
            yield return Check.AnimatorStateStarted("Slots/Slot_1x5/SimpleChipGreen/piece/bubble", "Pop");
            // No counter wait follows these pops, and the round goes straight to quit and retry.
            yield return Check.AnimatorStateStarted("Slots/Slot_1x3/SimpleChipYellow/piece/bubble", "Pop");
            
            yield return GameplayPauseQuiteRetry();
            
            //specials physically falling on Bubble with NON-spp pieces
            Interact.SetHearts(5);
            Check.SetRandomSeed(111);
            yield return StartLevel();
            // This swipe passes two extra arguments, true and 1, unlike every other swipe in the
            // test.
            yield return Interact.SwipeCell(3, 6, Interact.SwipeCellClass.SwipeDirection.Right, true, 1);
            // Instead of Pop states, these waits require the bubble sprite objects in four slots
            // to be enabled.
            yield return Wait.ObjectEnabled("Slots/Slot_1x6/SimpleChipOrange/piece/bubble/game_piece/sprite");
            yield return Wait.ObjectEnabled("Slots/Slot_1x5/SimpleChipYellow/piece/bubble/game_piece/sprite");
            yield return Wait.ObjectEnabled("Slots/Slot_1x4/SimpleChipOrange/piece/bubble/game_piece/sprite");
            yield return Wait.ObjectEnabled("Slots/Slot_6x4/SimpleChipYellow/piece/bubble/game_piece/sprite");
            
            // The last round closes rather than retries, which ends the chain of level starts.
            yield return GameplayPauseQuiteClose();
            
            // A one-second wait runs before SaveFPS stores the figures under a label made of the
            // test name joined to the description of its main check.
            yield return Wait.Seconds(1);
            Interact.SaveFPS("Gameplay_GameSpecificPieces_Bubbles_C24333" + "_check match and special matches pop Bubble with non-target, target, enchanted and double enchanted pieces, and bubble pieces are not affected by piece enchantment");
        }
    }
}
