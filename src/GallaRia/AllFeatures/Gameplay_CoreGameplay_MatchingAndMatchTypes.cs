/*
 * Four coroutine tests in a partial Gameplay test class drive scripted swipes on chosen levels and
 * check the match effects, collected pieces and target counters that follow. Each test resets
 * state and frame-rate data, sets progress and a seed, picks a level on the map and starts it. It
 * then alternates swipes with waits on animator states, field-animation completion, enabled
 * objects and counter text. A level is left either with GameplayPauseQuiteClose(true), after which
 * the next level is picked on the map again, or with GameplayPauseQuiteRetry, after which
 * StartLevel runs directly on the same level. At the end, frame-rate data is saved under a name
 * built from the test ID and description.
 */
using SyleRex.UITestTools;
using System.Collections;
using UnityEngine;

namespace GallaRia.AllFeatures
{
    public partial class Gameplay : TestBase
    {
        /// <summary>
        /// Test Case ID: C23947
        /// Description: Gameplay: check T- and L-shape Matches and an 'Enchantment' visual effect extend from any end of the shape (both horizontally and vertically).
        /// </summary>
        [Timeout(2000000), EditorResolution(750, 1334), UnityTest]
        public IEnumerator Gameplay_CoreGameplay_MatchingAndMatchTypes_C23947()
        {
            // Every test begins here, so no board, progress or level state carries over from an
            // earlier test in the class.
            yield return ResetState();

            // Paired with the SaveFPS call at the end of the method; everything between the two
            // calls falls inside the measured span.
            Interact.ResetFPS();

            // select level, start, resolve target objectives, select match type, default mouse, pass final message
            yield return Interact.UpdateProgress(9, Interact.UpdateProgressClass.ScoreCreationType.Random);
            // Called once per test, before any level is opened; none of the later steps call it
            // again.
            Interact.ReplaceGameAssistant();
            // The hard-coded swipe cells, slot paths and counter texts below are tied to the board
            // that this seed and level 8 give, so changing the seed or the level means
            // re-recording all of them.
            Check.SetRandomSeed(106);
            // The progress value 9 set just above is at least every level this test opens (8, 6
            // and 9); each test's UpdateProgress argument follows the same rule.
            yield return MapLevelClick(8);
            yield return StartLevel();

            //+Check the L
            yield return Interact.SwipeCell(2, 7, Interact.SwipeCellClass.SwipeDirection.Top);
            //++Check the effect
            yield return Check.AnimatorStateStarted("MTLEnchanter/SpecialMatchEffect_Tile1(Clone)", "1 Tile", 10);
            // Both tile effects must start within the given limit; the waits run in order, so a
            // tile 6 that started before tile 1 finished is still accepted only if its state is
            // still observable.
            yield return Check.AnimatorStateStarted("MTLEnchanter/SpecialMatchEffect_Tile6(Clone)", "6 Tile", 10);
            // The CheckEnabled calls below have no yield, so they run in the same frame this wait
            // returns in; without it they would inspect a field that is still moving.
            yield return Wait.GameFieldAnimationComplete(10);
            //++Check the collection of pieces (target)
            Check.CheckEnabled("Slots/Slot_1x0/SimpleChipYellow/piece/EnchantAnim_honey(Clone)", true);
            Check.CheckEnabled("Slots/Slot_1x2/SimpleChipYellow/piece/EnchantAnim_honey(Clone)", true);
            Check.CheckEnabled("Slots/Slot_4x6/SimpleChipOrange/piece/EnchantAnim_butterfly(Clone)", true);
            Check.CheckEnabled("Slots/Slot_5x6/SimpleChipOrange/piece/EnchantAnim_butterfly(Clone)", true);
            Check.CheckEnabled("Slots/Slot_7x6/SimpleChipOrange/piece/EnchantAnim_butterfly(Clone)", true);
            //++Check the counter
            yield return Wait.TextMeshProEquals(
                "UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile/TargetPiece/CCLabelBMFontv2",
                "5/12");
            //+Check the T
            yield return Interact.SwipeCell(7, 7, Interact.SwipeCellClass.SwipeDirection.Right);
            // The same two effect tiles as the L shape are expected for the T shape, since the
            // test treats both as one match family.
            yield return Check.AnimatorStateStarted("MTLEnchanter/SpecialMatchEffect_Tile1(Clone)", "1 Tile", 10);
            yield return Check.AnimatorStateStarted("MTLEnchanter/SpecialMatchEffect_Tile6(Clone)", "6 Tile", 10);
            yield return Wait.GameFieldAnimationComplete(10);
            // Slot paths include the chip object name (Chip_Yellow here versus SimpleChipYellow
            // earlier), so a piece of a different kind in the same slot makes the check fail even
            // if the effect child exists.
            Check.CheckEnabled("Slots/Slot_0x6/Chip_Yellow/piece/EnchantAnim_honey(Clone)", true);
            Check.CheckEnabled("Slots/Slot_1x6/Chip_Green/piece/EnchantAnim_bean(Clone)", true);
            Check.CheckEnabled("Slots/Slot_6x0/SimpleChipBlue/piece/EnchantAnim_gem(Clone)", true);
            Check.CheckEnabled("Slots/Slot_6x2/SimpleChipBlue/piece/EnchantAnim_gem(Clone)", true);
            Check.CheckEnabled("Slots/Slot_6x3/SimpleChipBlue/piece/EnchantAnim_gem(Clone)", true);
            // Each shape reads a different target label (CCBFile, CCBFile_1, CCBFile_2,
            // CCBFile_3), so each counter reflects only its own piece type and the values do not
            // add across shapes.
            yield return Wait.TextMeshProEquals(
                "UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_1/TargetPiece/CCLabelBMFontv2",
                "8/12");
            //+Check the T upDown
            yield return Interact.SwipeCell(7, 1, Interact.SwipeCellClass.SwipeDirection.Top);
            // This swipe reuses row 7 from the T check above, but vertically, to show the same T
            // triggers when the stem points the other way.
            yield return Check.AnimatorStateStarted("MTLEnchanter/SpecialMatchEffect_Tile1(Clone)", "1 Tile", 10);
            yield return Check.AnimatorStateStarted("MTLEnchanter/SpecialMatchEffect_Tile6(Clone)", "6 Tile", 10);
            yield return Wait.GameFieldAnimationComplete(10);
            Check.CheckEnabled("Slots/Slot_0x1/SimpleChipYellow/piece/EnchantAnim_honey(Clone)", true);
            Check.CheckEnabled("Slots/Slot_2x1/SimpleChipYellow/piece/EnchantAnim_honey(Clone)", true);
            Check.CheckEnabled("Slots/Slot_3x1/SimpleChipYellow/piece/EnchantAnim_honey(Clone)", true);
            Check.CheckEnabled("Slots/Slot_7x1/Chip_Blue/piece/EnchantAnim_gem(Clone)", true);
            Check.CheckEnabled("Slots/Slot_6x2/Chip_Blue/piece/EnchantAnim_gem(Clone)", true);
            yield return Wait.TextMeshProEquals(
                "UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_2/TargetPiece/CCLabelBMFontv2",
                "8/12");
            //+Check the T flip
            yield return Interact.SwipeCell(1, 2, Interact.SwipeCellClass.SwipeDirection.Right);
            // Expected effects match the previous shapes again; only the slot list and counter
            // differ per orientation.
            yield return Check.AnimatorStateStarted("MTLEnchanter/SpecialMatchEffect_Tile1(Clone)", "1 Tile", 10);
            yield return Check.AnimatorStateStarted("MTLEnchanter/SpecialMatchEffect_Tile6(Clone)", "6 Tile", 10);
            yield return Wait.GameFieldAnimationComplete(10);
            Check.CheckEnabled("Slots/Slot_0x1/Chip_Orange/piece/EnchantAnim_butterfly(Clone)", true);
            Check.CheckEnabled("Slots/Slot_1x1/Chip_Orange/piece/EnchantAnim_butterfly(Clone)", true);
            Check.CheckEnabled("Slots/Slot_5x1/SimpleChipBlue/piece/EnchantAnim_gem(Clone)", true);
            Check.CheckEnabled("Slots/Slot_6x1/Chip_Blue/piece/EnchantAnim_gem(Clone)", true);
            // The label here is CCLabelBMFontv2_1 rather than CCLabelBMFontv2, and 14/12 shows the
            // counter is expected to run past its target instead of stopping at 12.
            yield return Wait.TextMeshProEquals(
                "UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_3/TargetPiece/CCLabelBMFontv2_1",
                "14/12");
            // Leaving with Close means the next section must pick a level on the map again before
            // StartLevel.
            yield return GameplayPauseQuiteClose(true);

            //+Check the 4+3
            Check.SetRandomSeed(101);
            // The seed is set before the map click, as at the start of the test, so the level 6
            // board for the 4+3 case is the one the coordinates below expect.
            yield return MapLevelClick(6);
            yield return StartLevel();
            // One swipe down from (2,4) is expected to produce a combined four-and-three match, so
            // four distinct tile effects are awaited below instead of two.
            yield return Interact.SwipeCell(2, 4, Interact.SwipeCellClass.SwipeDirection.Down);
            //++Check the effect
            yield return Check.AnimatorStateStarted("MTLEnchanter/SpecialMatchEffect_Tile1(Clone)", "1 Tile", 10);
            // Tiles are awaited in the order 1, 3, 2, 6; each wait has its own limit of 10, so the
            // worst case is four limits in a row.
            yield return Check.AnimatorStateStarted("MTLEnchanter/SpecialMatchEffect_Tile3(Clone)", "3 Tile", 10);
            yield return Check.AnimatorStateStarted("MTLEnchanter/SpecialMatchEffect_Tile2(Clone)", "2 Tile", 10);
            yield return Check.AnimatorStateStarted("MTLEnchanter/SpecialMatchEffect_Tile6(Clone)", "6 Tile", 10);
            // Checks below are not coroutines and need this wait first, as in the shapes above.
            yield return Wait.GameFieldAnimationComplete(10);
            //++Check the collection of pieces (target)
            Check.CheckEnabled("Slots/Slot_0x3/SimpleChipPurple/piece/EnchantAnim_mushroom(Clone)", true);
            Check.CheckEnabled("Slots/Slot_1x2/SimpleChipPurple/piece/EnchantAnim_mushroom(Clone)", true);
            Check.CheckEnabled("Slots/Slot_1x1/SimpleChipBlue/piece/EnchantAnim_gem(Clone)", true);
            Check.CheckEnabled("Slots/Slot_5x3/SimpleChipPurple/piece/EnchantAnim_mushroom(Clone)", true);
            Check.CheckEnabled("Slots/Slot_6x3/SimpleChipBlue/piece/EnchantAnim_gem(Clone)", true);
            //++Check the counter
            yield return Wait.TextMeshProEquals(
                "UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_1/TargetPiece/CCLabelBMFontv2",
                "5/15");
            // Closing returns to the map, so level 9 below is reached with another MapLevelClick.
            yield return GameplayPauseQuiteClose(true);

            //+Check the 5+4
            yield return MapLevelClick(9);
            // No SetRandomSeed call precedes this level start, unlike every other level start in
            // this method.
            yield return StartLevel();
            // Only tiles 1 and 4 are awaited for the 5+4 case, where the L and T cases awaited 1
            // and 6.
            yield return Interact.SwipeCell(3, 6, Interact.SwipeCellClass.SwipeDirection.Top);
            //++Check the effect
            yield return Check.AnimatorStateStarted("MTLEnchanter/SpecialMatchEffect_Tile1(Clone)", "1 Tile", 10);
            yield return Check.AnimatorStateStarted("MTLEnchanter/SpecialMatchEffect_Tile4(Clone)", "4 Tile", 10);
            yield return Wait.GameFieldAnimationComplete(10);
            //++Check the collection of pieces (target)
            Check.CheckEnabled("Slots/Slot_1x5/SimpleChipYellow/piece/EnchantAnim_honey(Clone)", true);
            Check.CheckEnabled("Slots/Slot_5x5/SimpleChipRed/piece/EnchantAnim_leaf(Clone)", true);
            Check.CheckEnabled("Slots/Slot_6x5/SimpleChipYellow/piece/EnchantAnim_honey(Clone)", true);
            Check.CheckEnabled("Slots/Slot_2x2/SimpleChipRed/piece/EnchantAnim_leaf(Clone)", true);
            Check.CheckEnabled("Slots/Slot_2x1/SimpleChipYellow/piece/EnchantAnim_honey(Clone)", true);
            //++Check the counter
            yield return Wait.TextMeshProEquals(
                "UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile/TargetPiece/CCLabelBMFontv2",
                "5/50");
            // The second swipe on the same board must add another 5 to the same CCBFile label,
            // taking the expected text from 5/50 to 10/50.
            yield return Interact.SwipeCell(6, 3, Interact.SwipeCellClass.SwipeDirection.Down);
            //++Check the effect
            yield return Check.AnimatorStateStarted("MTLEnchanter/SpecialMatchEffect_Tile1(Clone)", "1 Tile", 10);
            yield return Check.AnimatorStateStarted("MTLEnchanter/SpecialMatchEffect_Tile4(Clone)", "4 Tile", 10);
            yield return Wait.GameFieldAnimationComplete(10);
            //++Check the collection of pieces (target)
            Check.CheckEnabled("Slots/Slot_1x2/SimpleChipYellow/piece/EnchantAnim_honey(Clone)", true);
            Check.CheckEnabled("Slots/Slot_6x2/SimpleChipYellow/piece/EnchantAnim_honey(Clone)", true);
            Check.CheckEnabled("Slots/Slot_5x2/SimpleChipYellow/piece/EnchantAnim_honey(Clone)", true);
            Check.CheckEnabled("Slots/Slot_5x1/SimpleChipRed/piece/EnchantAnim_leaf(Clone)", true);
            //++Check the counter
            yield return Wait.TextMeshProEquals(
                "UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile/TargetPiece/CCLabelBMFontv2",
                "10/50");
            // Retry keeps level 9 selected, so the next section calls StartLevel without a
            // MapLevelClick.
            yield return GameplayPauseQuiteRetry();

            //+Check the T upDown, 5+4 mixed
            Check.SetRandomSeed(106);
            // The seed is set again before restarting, and the counter below is expected back at
            // 5/50 rather than 15/50, so the collected count starts over with each attempt.
            yield return StartLevel();
            yield return Interact.SwipeCell(6, 6, Interact.SwipeCellClass.SwipeDirection.Right);
            //++Check the effect
            yield return Check.AnimatorStateStarted("MTLEnchanter/SpecialMatchEffect_Tile1(Clone)", "1 Tile", 10);
            yield return Check.AnimatorStateStarted("MTLEnchanter/SpecialMatchEffect_Tile4(Clone)", "4 Tile", 10);
            yield return Wait.GameFieldAnimationComplete(10);
            //++Check the collection of pieces (target)
            Check.CheckEnabled("Slots/Slot_1x5/SimpleChipYellow/piece/EnchantAnim_honey(Clone)", true);
            Check.CheckEnabled("Slots/Slot_2x5/SimpleChipRed/piece/EnchantAnim_leaf(Clone)", true);
            Check.CheckEnabled("Slots/Slot_6x5/SimpleChipRed/piece/EnchantAnim_leaf(Clone)", true);
            Check.CheckEnabled("Slots/Slot_5x3/SimpleChipYellow/piece/EnchantAnim_honey(Clone)", true);
            Check.CheckEnabled("Slots/Slot_5x2/SimpleChipRed/piece/EnchantAnim_leaf(Clone)", true);
            Check.CheckEnabled("Slots/Slot_5x1/SimpleChipYellow/piece/EnchantAnim_honey(Clone)", true);
            //++Check the counter
            yield return Wait.TextMeshProEquals(
                "UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile/TargetPiece/CCLabelBMFontv2",
                "5/50");
            // The last section ends with Close, leaving the game at the level map before the
            // frame-rate data is saved.
            yield return GameplayPauseQuiteClose(true);

            // A one-second pause separates the last game action from the frame-rate save.
            yield return Wait.Seconds(1);
            // The saved name is the method name followed by the test description, so two tests
            // never share a record unless both parts match.
            Interact.SaveFPS("Gameplay_CoreGameplay_MatchingAndMatchTypes_C23947_check T- and L-shape Matches and an 'Enchantment' visual effect extend from any end of the shape (both horizontally and vertically).");
        }

        /// <summary>
        /// Test Case ID: C23948
        /// Description: Gameplay: check Match 5 and three horizontal/vertical Enchantment effects trigger from the center 3 pieces of the match.
        /// </summary>
        [Timeout(2000000), EditorResolution(750, 1334), UnityTest]
        public IEnumerator Gameplay_CoreGameplay_MatchingAndMatchTypes_C23948()
        {
            // Same setup order as the other tests: reset, frame-rate reset, progress, assistant,
            // seed, map click, start.
            yield return ResetState();

            Interact.ResetFPS();

            // select level, start, resolve target objectives, select match type, default mouse, pass final message
            yield return Interact.UpdateProgress(6, Interact.UpdateProgressClass.ScoreCreationType.Random);
            Interact.ReplaceGameAssistant();
            // Progress is set to 6 for this test because level 6 is the only level it opens.
            Check.SetRandomSeed(101);
            yield return MapLevelClick(6);
            yield return StartLevel();

            // +Check the M5V
            yield return Interact.SwipeCell(2, 3, Interact.SwipeCellClass.SwipeDirection.Top, true, 1);
            // Effects are checked only after this second swipe; the first swipe passes two extra
            // arguments and has no checks of its own.
            yield return Interact.SwipeCell(4, 2, Interact.SwipeCellClass.SwipeDirection.Top);

            //++Check the effect
            yield return Check.AnimatorStateStarted("M5HEnchanter/SpecialMatchEffect_Tile6(Clone)", "6 Tile", 10);
            // Tile 6 is awaited before tile 1 here, the reverse of the order used in C23947.
            yield return Check.AnimatorStateStarted("M5HEnchanter/SpecialMatchEffect_Tile1(Clone)", "1 Tile", 10);
            yield return Wait.GameFieldAnimationComplete(10);
            //++Check the collection of pieces (target)
            yield return Wait.ObjectEnabled("Slots/Slot_2x6/Chip_Green/piece/EnchantAnim_bean(Clone)", 20);
            yield return Wait.ObjectEnabled("Slots/Slot_2x5/Chip_Green/piece/EnchantAnim_bean(Clone)", 20);
            yield return Wait.ObjectEnabled("Slots/Slot_2x4/Chip_Blue/piece/EnchantAnim_gem(Clone)", 20);
            yield return Wait.ObjectEnabled("Slots/Slot_2x2/SimpleChipBlue/piece/EnchantAnim_gem(Clone)", 20);
            yield return Wait.ObjectEnabled("Slots/Slot_2x1/SimpleChipGreen/piece/EnchantAnim_bean(Clone)", 20);
            yield return Wait.ObjectEnabled("Slots/Slot_3x6/Chip_Purple/piece/EnchantAnim_mushroom(Clone)", 20);
            yield return Wait.ObjectEnabled("Slots/Slot_3x4/Chip_Green/piece/EnchantAnim_bean(Clone)", 20);
            yield return Wait.ObjectEnabled("Slots/Slot_3x2/Chip_Purple/piece/EnchantAnim_mushroom(Clone)", 20);
            yield return Wait.ObjectEnabled("Slots/Slot_4x6/Chip_Green/piece/EnchantAnim_bean(Clone)", 20);
            yield return Wait.ObjectEnabled("Slots/Slot_4x2/SimpleChipBlue/piece/EnchantAnim_gem(Clone)", 20);
            yield return Wait.ObjectEnabled("Slots/Slot_4x1/SimpleChipGreen/piece/EnchantAnim_bean(Clone)", 20);
            yield return Wait.ObjectEnabled("Slots/Slot_4x0/SimpleChipGreen/piece/EnchantAnim_bean(Clone)", 20);
            //++Check the counter
            yield return Wait.TextMeshProEquals(
                "UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_1/TargetPiece/CCLabelBMFontv2",
                "11/15");
            // Retry restarts level 6 on the same seed, so the second match is checked on a fresh
            // copy of the board.
            yield return GameplayPauseQuiteRetry();

            // + Check the M5H
            yield return StartLevel();
            // A single rightward swipe from (6,4) makes the second match; no setup swipe precedes
            // it.
            yield return Interact.SwipeCell(6, 4, Interact.SwipeCellClass.SwipeDirection.Right);
            // + + Check the effect
            yield return Check.AnimatorStateStarted("M5VEnchanter/SpecialMatchEffect_Tile6(Clone)", "6 Tile", 5);
            // These two effect waits use a limit of 5 rather than the 10 used everywhere else in
            // this file.
            yield return Check.AnimatorStateStarted("M5VEnchanter/SpecialMatchEffect_Tile1(Clone)", "1 Tile", 5);
            yield return Wait.GameFieldAnimationComplete(10);
            //++Check the collection of pieces (target)
            yield return Wait.ObjectEnabled("Slots/Slot_0x4/SimpleChipGreen/piece/EnchantAnim_bean(Clone)", 20);
            yield return Wait.ObjectEnabled("Slots/Slot_1x4/SimpleChipBlue/piece/EnchantAnim_gem(Clone)", 20);
            yield return Wait.ObjectEnabled("Slots/Slot_4x4/SimpleChipBlue/piece/EnchantAnim_gem(Clone)", 20);
            yield return Wait.ObjectEnabled("Slots/Slot_7x4/SimpleChipBlue/piece/EnchantAnim_gem(Clone)", 20);
            yield return Wait.ObjectEnabled("Slots/Slot_0x3/SimpleChipPurple/piece/EnchantAnim_mushroom(Clone)", 20);
            yield return Wait.ObjectEnabled("Slots/Slot_1x3/SimpleChipPurple/piece/EnchantAnim_mushroom(Clone)", 20);
            yield return Wait.ObjectEnabled("Slots/Slot_2x3/SimpleChipBlue/piece/EnchantAnim_gem(Clone)", 20);
            yield return Wait.ObjectEnabled("Slots/Slot_3x3/SimpleChipBlue/piece/EnchantAnim_gem(Clone)", 20);
            yield return Wait.ObjectEnabled("Slots/Slot_5x3/SimpleChipBlue/piece/EnchantAnim_gem(Clone)", 20);
            yield return Wait.ObjectEnabled("Slots/Slot_0x2/SimpleChipBlue/piece/EnchantAnim_gem(Clone)", 20);
            yield return Wait.ObjectEnabled("Slots/Slot_1x2/SimpleChipBlue/piece/EnchantAnim_gem(Clone)", 20);
            yield return Wait.ObjectEnabled("Slots/Slot_2x2/SimpleChipGreen/piece/EnchantAnim_bean(Clone)", 20);
            yield return Wait.ObjectEnabled("Slots/Slot_4x2/SimpleChipGreen/piece/EnchantAnim_bean(Clone)", 20);
            yield return Wait.ObjectEnabled("Slots/Slot_7x2/SimpleChipGreen/piece/EnchantAnim_bean(Clone)", 20);
            //++Check the counter
            yield return Wait.TextMeshProEquals(
                "UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_2/TargetPiece/CCLabelBMFontv2",
                "5/15");
            // Close ends the test at the map, as in C23947.
            yield return GameplayPauseQuiteClose(true);

            yield return Wait.Seconds(1);
            Interact.SaveFPS("Gameplay_CoreGameplay_MatchingAndMatchTypes_C23948_check Match 5 and three horizontal/vertical Enchantment effects trigger from the center 3 pieces of the match.");
        }

        /// <summary>
        /// Test Case ID: C23963
        /// Description: Gameplay: check the strongest match possible be triggered in order of strongest to weakest, as follows: M5 > MTL > M4 > M3.
        /// </summary>
        [Timeout(2000000), EditorResolution(750, 1334), UnityTest]
        public IEnumerator Gameplay_CoreGameplay_MatchingAndMatchTypes_C23963()
        {
            // Same setup order as the tests above.
            yield return ResetState();

            Interact.ResetFPS();

            // select level, start, resolve target objectives, select match type, default mouse, pass final message
            yield return Interact.UpdateProgress(9, Interact.UpdateProgressClass.ScoreCreationType.Random);
            Interact.ReplaceGameAssistant();
            // Seed 105 is used only in this test; the swipes below depend on the board it gives
            // for level 6.
            Check.SetRandomSeed(105);
            yield return MapLevelClick(6);
            yield return StartLevel();

            // The five swipes run back to back with no effect or animation waits between them, so
            // each later swipe acts on whatever board the earlier one left.
            yield return Interact.SwipeCell(6, 2, Interact.SwipeCellClass.SwipeDirection.Right, true, 1);
            yield return Interact.SwipeCell(6, 6, Interact.SwipeCellClass.SwipeDirection.Top, true, 1);
            yield return Interact.SwipeCell(4, 3, Interact.SwipeCellClass.SwipeDirection.Right, true, 1);
            yield return Interact.SwipeCell(6, 6, Interact.SwipeCellClass.SwipeDirection.Top, true, 1);
            yield return Interact.SwipeCell(3, 6, Interact.SwipeCellClass.SwipeDirection.Right, true, 1);
            //++Check the counter
            Check.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_1/TargetPiece/CCLabelBMFontv2", "5/15");
            // Checks target the chip objects themselves, not an enchant effect child, and run
            // without a yield right after the last swipe.
            Check.CheckEnabled("Slots/Slot_0x5/SimpleChipBlue", true);
            Check.CheckEnabled("Slots/Slot_1x5/SimpleChipBlue", true);
            // Close returns to the map, so level 9 is clicked next.
            yield return GameplayPauseQuiteClose(true);

            // No seed call precedes this level; the last seed set in this test is 105.
            yield return MapLevelClick(9);
            yield return StartLevel();
            // A single swipe from (7,6) to the left is expected to collect 5 on level 9.
            yield return Interact.SwipeCell(7, 6, Interact.SwipeCellClass.SwipeDirection.Left, true, 1);
            //++Check the counter
            yield return Wait.TextMeshProEquals(
                "UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile/TargetPiece/CCLabelBMFontv2",
                "5/50");
            // A yellow chip must still exist at Slot_5x3 once the counter reaches 5/50.
            Check.CheckEnabled("Slots/Slot_5x3/SimpleChipYellow", true);
            // Retry restarts level 9 so a different swipe can be compared on a fresh board.
            yield return GameplayPauseQuiteRetry();

            yield return StartLevel();
            // This swipe starts from (4,6) instead of (7,6) and is expected to collect 4, one less
            // than the previous swipe on the same level.
            yield return Interact.SwipeCell(4, 6, Interact.SwipeCellClass.SwipeDirection.Left, true, 1);
            //++Check the counter
            yield return Wait.TextMeshProEquals(
                "UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile/TargetPiece/CCLabelBMFontv2",
                "4/50");
            // Close leaves the game at the map before the one-second pause and save.
            yield return GameplayPauseQuiteClose(true);

            yield return Wait.Seconds(1);
            Interact.SaveFPS("Gameplay_CoreGameplay_MatchingAndMatchTypes_C23963_check the strongest match possible be triggered in order of strongest to weakest, as follows: M5 > MTL > M4 > M3.");
        }

        /// <summary>
        /// Test Case ID: C24339
        /// Description: Gameplay: check the matched pieces cleared from the board, but the Target Objective (collection count) and Score NOT increased.
        /// </summary>
        [Timeout(2000000), EditorResolution(750, 1334), UnityTest]
        public IEnumerator Gameplay_CoreGameplay_MatchingAndMatchTypes_C24339()
        {
            // Same setup order as the tests above, with camera centering added before each map
            // click.
            yield return ResetState();

            Interact.ResetFPS();

            // select level, start, resolve target objectives, select match type, default mouse, pass final message
            yield return Interact.UpdateProgress(162, Interact.UpdateProgressClass.ScoreCreationType.Random);
            Interact.ReplaceGameAssistant();
            // Seed 100 applies to the first level 149 start only; seed 102 is set later for the
            // level 162 retry.
            Check.SetRandomSeed(100);
            // Centering is called before each map click in this test; the other tests, which open
            // levels 6 to 9, do not call it.
            Interact.CenterCameraToLevel(149);
            yield return MapLevelClick(149);
            yield return StartLevel();

            // Each swipe here is followed by immediate counter checks with no yield, so the
            // counters are read at once after the swipe coroutine returns.
            yield return Interact.SwipeCell(3, 6, Interact.SwipeCellClass.SwipeDirection.Right, true, 1);

            // All three targets on level 149 must stay at zero after the swipe; any increase fails
            // the test.
            Check.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile/TargetPiece/CCLabelBMFontv2", "0/85");
            Check.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_1/TargetPiece/CCLabelBMFontv2", "0/45");
            Check.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_2/TargetPiece/CCLabelBMFontv2", "0/6");

            // A second swipe from the same cell, now upward, must also leave all three counters at
            // zero.
            yield return Interact.SwipeCell(3, 6, Interact.SwipeCellClass.SwipeDirection.Top, true, 1);
            Check.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile/TargetPiece/CCLabelBMFontv2", "0/85");
            Check.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_1/TargetPiece/CCLabelBMFontv2", "0/45");
            Check.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_2/TargetPiece/CCLabelBMFontv2", "0/6");

            yield return GameplayPauseQuiteClose(true);

            // Level 162 is the progress value set at the start, so it is the highest level this
            // test opens.
            Interact.CenterCameraToLevel(162);
            yield return MapLevelClick(162);
            yield return StartLevel();

            // Level 162 shows two targets, both with a goal of 48, and both must stay at zero.
            yield return Interact.SwipeCell(5, 7, Interact.SwipeCellClass.SwipeDirection.Top, true, 1);
            Check.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile/TargetPiece/CCLabelBMFontv2", "0/48");
            Check.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_1/TargetPiece/CCLabelBMFontv2", "0/48");

            // The seed is set here, after the first level 162 attempt has already run, so it
            // affects only the retried start below.
            Check.SetRandomSeed(102);

            // Retry restarts level 162, so StartLevel follows without a map click.
            yield return GameplayPauseQuiteRetry();

            yield return StartLevel();
            // The same swipe as the first attempt, now on the board after seed 102, must again
            // leave both counters at zero.
            yield return Interact.SwipeCell(5, 7, Interact.SwipeCellClass.SwipeDirection.Top, true, 1);
            Check.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile/TargetPiece/CCLabelBMFontv2", "0/48");
            Check.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_1/TargetPiece/CCLabelBMFontv2", "0/48");
            yield return GameplayPauseQuiteClose(true);

            yield return Wait.Seconds(1);
            // The saved name follows the same pattern as the other tests: method name, underscore,
            // description.
            Interact.SaveFPS("Gameplay_CoreGameplay_MatchingAndMatchTypes_C24339_check the matched pieces cleared from the board, but the Target Objective (collection count) and Score NOT increased.");
        }
    }
}
