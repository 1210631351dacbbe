/*
 * Plays several enchantment scenarios in one Unity coroutine test, walking through level 6 three
 * times and then levels 14, 32, 49, 59, 185 and 138 in a fixed order. Each scenario fixes a random
 * seed and starts the level. Setup swipes make enchant animations appear on named slots, and then
 * one more swipe uses them up. The test then checks that the enchant animations are gone and that
 * target counters, obstacles or board objects show the result. Each scenario leaves through the
 * pause menu so that the next one can start from the map. Every cell coordinate and slot path
 * depends on the seed that is active when its level starts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SyleRex.UITestTools;
using System;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Interact = SyleRex.UITestTools.Interact;
using Check = SyleRex.UITestTools.Check;
using Wait = SyleRex.UITestTools.Wait;


namespace GallaRia.AllFeatures
{
    public partial class Gameplay : TestBase
    {
		/// <summary>
		/// NUnit reads the timeout in milliseconds, so the whole run may take up to 2,000,000 ms.
		/// The Ignore attribute makes the test runner skip this test.
		/// </summary>
		[Timeout(2000000)]		
		[EditorResolution(750, 1334)]		
        [UnityTest]
		[Ignore("Level changed")]
        public IEnumerator Gameplay_CoreGameplay_Enchantment_C24356()
        {
			// Runs before every other step, so each later step starts from whatever state
			// ResetState sets up.
			yield return ResetState();

			// Pairs with the SaveFPS call at the end, so the recorded frame rate covers the whole
			// run.
			Interact.ResetFPS();

			Interact.ReplaceGameAssistant();

			// A fixed seed makes the level 6 board repeatable. The swipe coordinates and the slot
			// names such as Slot_0x3 below only hold for this seed.
			Check.SetRandomSeed(101);

			// The 185 equals the highest level the test later moves to with MoveCameraToLevel.
			yield return Interact.UpdateProgress(185, Interact.UpdateProgressClass.ScoreCreationType.Random);

			yield return MapLevelClick(6);

			yield return StartLevel();

			// Setup swipe that should put an enchant on the purple chip at 0x3. The next line
			// waits up to 10 seconds for it to appear.
			yield return Interact.SwipeCell(6, 4, Interact.SwipeCellClass.SwipeDirection.Right, true, 1.0f);

			yield return Wait.ObjectEnabled("Slots/Slot_0x3/SimpleChipPurple/piece/EnchantAnim_mushroom(Clone)",10.0f);

			// This swipe uses up the enchant. The test then checks that the animation has left
			// slot 0x3 and that the second target counter reads 11/15.
			yield return Interact.SwipeCell(5, 4, Interact.SwipeCellClass.SwipeDirection.Top);

			yield return Check.DoesNotExistOrDisabled("Slots/Slot_0x3/SimpleChipPurple/piece/EnchantAnim_mushroom(Clone)",10.0f);

			yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_2/TargetPiece/CCLabelBMFontv2","11/15");

			// Restarts the same level. The second and third rounds replay level 6 with other
			// swipes, so other slots get enchanted.
			yield return GameplayPauseQuiteRetry();

			yield return StartLevel();

			yield return Interact.SwipeCell(6, 4, Interact.SwipeCellClass.SwipeDirection.Right, true, 1.0f);

			// Three enchants must all be present before the consuming swipe on the next lines.
			yield return Wait.ObjectEnabled("Slots/Slot_5x3/SimpleChipBlue/piece/EnchantAnim_gem(Clone)",10.0f);

			yield return Wait.ObjectEnabled("Slots/Slot_1x3/SimpleChipPurple/piece/EnchantAnim_mushroom(Clone)",10.0f);

			yield return Wait.ObjectEnabled("Slots/Slot_0x3/SimpleChipPurple/piece/EnchantAnim_mushroom(Clone)",10.0f);

			yield return Interact.SwipeCell(2, 3, Interact.SwipeCellClass.SwipeDirection.Top);

			yield return Check.DoesNotExistOrDisabled("Slots/Slot_5x3/SimpleChipBlue/piece/EnchantAnim_gem(Clone)",10.0f);

			yield return Check.DoesNotExistOrDisabled("Slots/Slot_1x3/SimpleChipPurple/piece/EnchantAnim_mushroom(Clone)",10.0f);

			yield return Check.DoesNotExistOrDisabled("Slots/Slot_0x3/SimpleChipPurple/piece/EnchantAnim_mushroom(Clone)",10.0f);

			// Both counters are checked after the three enchants are used up. The first reads
			// 25/15, and the second keeps the 11/15 seen in round one.
			yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_1/TargetPiece/CCLabelBMFontv2_1","25/15");

			yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_2/TargetPiece/CCLabelBMFontv2","11/15");

			yield return GameplayPauseQuiteRetry();

			yield return StartLevel();

			// Third round on level 6. The waits in this round use a 20-second timeout instead of
			// 10.
			yield return Interact.SwipeCell(2, 3, Interact.SwipeCellClass.SwipeDirection.Top,true);

			yield return Wait.ObjectEnabled("Slots/Slot_1x2/SimpleChipPurple/piece/EnchantAnim_mushroom(Clone)",timeout: 20.0f);

			yield return Wait.ObjectEnabled("Slots/Slot_0x3/SimpleChipPurple/piece/EnchantAnim_mushroom(Clone)",timeout: 20.0f);

			yield return Wait.ObjectEnabled("Slots/Slot_6x3/SimpleChipBlue/piece/EnchantAnim_gem(Clone)",timeout: 20.0f);

			yield return Interact.SwipeCell(6, 4, Interact.SwipeCellClass.SwipeDirection.Right);

			yield return Check.DoesNotExistOrDisabled("Slots/Slot_1x2/SimpleChipPurple/piece/EnchantAnim_mushroom(Clone)",timeout: 20.0f);

			yield return Check.DoesNotExistOrDisabled("Slots/Slot_0x3/SimpleChipPurple/piece/EnchantAnim_mushroom(Clone)",timeout: 20.0f);

			yield return Check.DoesNotExistOrDisabled("Slots/Slot_6x3/SimpleChipBlue/piece/EnchantAnim_gem(Clone)",timeout: 20.0f);

			// Here the first counter's label path ends in CCLabelBMFontv2, not CCLabelBMFontv2_1
			// as in round two.
			yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_1/TargetPiece/CCLabelBMFontv2","8/15");

			yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_2/TargetPiece/CCLabelBMFontv2","12/15");

			// Leaves the level back to the map. MoveCameraToLevel can then pick the next level,
			// and the seed set just before it governs that board.
			yield return GameplayPauseQuiteClose(true,true);

			// Seed 104 covers level 14. Level 32 below also starts under it, because no new seed
			// is set in between.
			Check.SetRandomSeed(104);

			yield return Interact.MoveCameraToLevel(14, 30);

			yield return StartLevel();
			
			yield return Interact.SwipeCell(3, 6, Interact.SwipeCellClass.SwipeDirection.Right, true, 1.0f);

			yield return Interact.SwipeCell(3, 7, Interact.SwipeCellClass.SwipeDirection.Down, true, 1.0f);

			yield return Wait.ObjectEnabled("Slots/Slot_6x6/SimpleChipWhite/piece/EnchantAnim_cloud(Clone)",timeout: 20.0f);

			yield return Interact.SwipeCell(4, 7, Interact.SwipeCellClass.SwipeDirection.Top);

			yield return Check.DoesNotExistOrDisabled("Slots/Slot_6x6/SimpleChipWhite/piece/EnchantAnim_cloud(Clone)",timeout: 20.0f);

			// After the white chip's cloud enchant is used up, the torch at 7x6 should show its
			// flame object, and the second counter should reach 2/8.
			yield return Wait.ObjectEnabled("Slots/Slot_7x6/Torch_7x6/CCBFile/FlameTongues",timeout: 20.0f);

			yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_2/TargetPiece/CCLabelBMFontv2","2/8");

			yield return GameplayPauseQuiteClose(true,true);

			yield return Interact.MoveCameraToLevel(32, 30);

			yield return StartLevel();

			// Five setup swipes build the butterfly enchant on the orange chip at 3x3 before the
			// swipe that uses it up.
			yield return Interact.SwipeCell(5, 4, Interact.SwipeCellClass.SwipeDirection.Right, true, 1.0f);

			yield return Interact.SwipeCell(5, 7, Interact.SwipeCellClass.SwipeDirection.Right, true, 1.0f);

			yield return Interact.SwipeCell(5, 1, Interact.SwipeCellClass.SwipeDirection.Top, true, 1.0f);

			yield return Interact.SwipeCell(5, 3, Interact.SwipeCellClass.SwipeDirection.Top, true, 1.0f);

			yield return Interact.SwipeCell(4, 5, Interact.SwipeCellClass.SwipeDirection.Top, true, 1.0f);

			yield return Wait.ObjectEnabled("Slots/Slot_3x3/Chip_Orange/piece/EnchantAnim_butterfly(Clone)",timeout: 20.0f);

			yield return Interact.SwipeCell(6, 3, Interact.SwipeCellClass.SwipeDirection.Top);

			yield return Check.DoesNotExistOrDisabled("Slots/Slot_3x3/Chip_Orange/piece/EnchantAnim_butterfly(Clone)",timeout: 20.0f);

			// Using up the enchant must also clear the obstacle in the next slot, 2x3.
			yield return Check.DoesNotExistOrDisabled("Slots/Slot_2x3/Obstacle_2x3",timeout: 20.0f);

			yield return GameplayPauseQuiteClose(true,true);

			// Sets the heart count to 5 before the remaining four levels are entered.
			Interact.SetHearts(5);

			Check.SetRandomSeed(105);

			yield return Interact.MoveCameraToLevel(49, 30);

			yield return StartLevel();

			yield return Interact.SwipeCell(4, 3, Interact.SwipeCellClass.SwipeDirection.Top, true, 1.0f);

			yield return Interact.SwipeCell(2, 4, Interact.SwipeCellClass.SwipeDirection.Right, true, 1.0f);

			yield return Wait.ObjectEnabled("Slots/Slot_6x3/SimpleChipBlue/piece/EnchantAnim_gem(Clone)",timeout: 20.0f);

			yield return Interact.SwipeCell(4, 4, Interact.SwipeCellClass.SwipeDirection.Down);

			yield return Check.DoesNotExistOrDisabled("Slots/Slot_6x3/SimpleChipBlue/piece/EnchantAnim_gem(Clone)",timeout: 20.0f);

			// On level 49 the gem enchant at 6x3 must be gone, and so must the chest in slot 7x3.
			yield return Check.DoesNotExistOrDisabled("Slots/Slot_7x3/Chest_7x3/Chest_Tier1(Clone)",timeout: 20.0f);

			yield return GameplayPauseQuiteClose(true,true);

			Check.SetRandomSeed(158);

			yield return Interact.MoveCameraToLevel(59, 30);

			yield return StartLevel();

			yield return Interact.SwipeCell(5, 5, Interact.SwipeCellClass.SwipeDirection.Right, true, 1.0f);

			yield return Interact.SwipeCell(6, 4, Interact.SwipeCellClass.SwipeDirection.Right, true, 1.0f);

			yield return Wait.ObjectEnabled("Slots/Slot_0x3/SimpleChipPurple/piece/EnchantAnim_mushroom(Clone)",timeout: 20.0f);

			// Checks at once, with no wait. It relies on the gem enchant at 7x3 being visible by
			// the time the mushroom enchant at 0x3 has shown up.
			Check.CheckEnabled("Slots/Slot_7x3/SimpleChipBlue/piece/EnchantAnim_gem(Clone)", true);

			yield return Interact.SwipeCell(4, 4, Interact.SwipeCellClass.SwipeDirection.Top);

			// The double enchant is checked by starting the multiplied-piece animation on both
			// enchanted slots, 0x3 and 7x3. Then the two enchants must vanish, and the counters
			// must read 11/30 and 9/30.
			yield return Check.AnimatorStateStarted("Slots/Slot_0x3/MultipliedPieceAnim(Clone)", "Default Timeline",timeout: 20.0f);

			yield return Check.AnimatorStateStarted("Slots/Slot_7x3/MultipliedPieceAnim(Clone)", "Default Timeline",timeout: 20.0f);

			yield return Check.DoesNotExistOrDisabled("Slots/Slot_0x3/SimpleChipPurple/piece/EnchantAnim_mushroom(Clone)",timeout: 20.0f);

			yield return Check.DoesNotExistOrDisabled("Slots/Slot_7x3/SimpleChipBlue/piece/EnchantAnim_gem(Clone)",timeout: 20.0f);

			yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile/TargetPiece/CCLabelBMFontv2","11/30",timeout:20.0f);

			yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_1/TargetPiece/CCLabelBMFontv2","9/30",timeout:20.0f);

			yield return GameplayPauseQuiteClose(true,true);

			// Seed 119 sets up level 185, where a gem enchant forms at 0x5 next to a rainbow jar.
			Check.SetRandomSeed(119);

			yield return Interact.MoveCameraToLevel(185, 30);

			yield return StartLevel();

			yield return Interact.SwipeCell(4,3,Interact.SwipeCellClass.SwipeDirection.Right,true);

			yield return Interact.SwipeCell(4,6,Interact.SwipeCellClass.SwipeDirection.Top,true);

			yield return Wait.ObjectEnabled("Slots/Slot_0x5/SimpleChipBlue/piece/EnchantAnim_gem(Clone)",timeout:20.0f);

			yield return Interact.SwipeCell(4,5,Interact.SwipeCellClass.SwipeDirection.Top,true);

			yield return Check.DoesNotExistOrDisabled("Slots/Slot_0x5/SimpleChipBlue/piece/EnchantAnim_gem(Clone)",timeout:20.0f);

			// After the gem enchant at 0x5 is used up, the label of the rainbow jar at 0x4 must
			// read 2.
			yield return Wait.TextMeshProEquals("Slots/Slot_0x4/RainbowJar_0x4/CCLabelBMFontv2","2",timeout: 20.0f);

			yield return GameplayPauseQuiteClose(true,true);

			// Reuses seed 101, the same seed used for level 6, this time for level 138.
			Check.SetRandomSeed(101);

			yield return Interact.MoveCameraToLevel(138, 30);

			yield return StartLevel();

			yield return Interact.SwipeCell(3,4,Interact.SwipeCellClass.SwipeDirection.Down,true,1.0f);

			yield return Interact.SwipeCell(2,6,Interact.SwipeCellClass.SwipeDirection.Top,true,1.0f);

			yield return Interact.SwipeCell(6,6,Interact.SwipeCellClass.SwipeDirection.Right,true,1.0f);

			// Three setup swipes should leave a bean enchant on the green chip at 4x3.
			yield return Wait.ObjectEnabled("Slots/Slot_4x3/SimpleChipGreen/piece/EnchantAnim_bean(Clone)",timeout: 20.0f);

			yield return Interact.SwipeCell(5,5,Interact.SwipeCellClass.SwipeDirection.Right);

			// The bean plot at 4x3 must start its Grow state, and the first counter must reach
			// 8/60.
			yield return Check.AnimatorStateStarted("Slots/Slot_4x3/BeanPlot_4x3","Grow",timeout: 20.0f);

			yield return Check.DoesNotExistOrDisabled("Slots/Slot_4x3/SimpleChipGreen/piece/EnchantAnim_bean(Clone)",timeout: 20.0f);
			
			yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_1/TargetPiece/CCLabelBMFontv2","8/60",timeout: 20.0f);

			yield return GameplayPauseQuiteClose(true,true);

			// Waits one second after the last level closes and before the frame rate is saved
			// under the test's label.
			yield return Wait.Seconds(1.0f);

			Interact.SaveFPS("Gameplay_CoreGameplay_Enchantment_C24356_check Collection Value of Double Enchanting match");
        }

    }
}
