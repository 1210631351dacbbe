/*
 * Plays a series of torch-lighting scenarios on levels 12, 16 and 13 with SuperCharmStar boosters.
 * Each scenario sets a random seed, starts the level, swipes a cell or enchants cells with the
 * booster, then waits for a torch's FlameTongues object to become enabled, which marks the torch
 * as lit. Pause-quit-retry ends a scenario and stays on the same level. Pause-quit-close leaves
 * the level, so the next scenario first picks a level on the map. Hearts are reset now and then,
 * and the FPS record runs from the first setup call to the final save.
 */
using System.Collections;
using UnityEngine;
using SyleRex.UITestTools;
using static Level;
using static SyleRex.UITestTools.Interact.SwipeCellClass;

namespace GallaRia.AllFeatures {
	
	public partial class Gameplay : TestBase
	{
		
		/// <summary>
		/// The Timeout value is in NUnit milliseconds, about 33 minutes, which leaves room for
		/// about twenty level starts run one after another.
		/// </summary>
		[UnityTest]
		[Timeout(2000000)]
		[EditorResolution(750, 1334)]
		public IEnumerator Gameplay_GameSpecificPieces_Torches_C23984 ()
		{
			yield return ResetState();
			// Starts the FPS measurement that SaveFPS records under this test's label at the very
			// end.
			Interact.ResetFPS();
			Interact.ReplaceGameAssistant();
			// Seed 147 is set before UpdateProgress, so progress built with random scores comes
			// out the same on every run.
			Check.SetRandomSeed(147);
			yield return Interact.UpdateProgress(30, scoreType:Interact.UpdateProgressClass.ScoreCreationType.Random);
			//select level
			yield return Interact.SetBoostersAmount(Boost.Type.IGBSuperCharmStar, 11);
			// The first scenarios use level 12 and the progress state built above.
			yield return Interact.MoveCameraToLevel(12);
			yield return StartLevel();
			// Two torches are lit in one run of the level; the second swipe acts on the board as
			// the first lighting left it.
			yield return Interact.SwipeCell(6, 3, SwipeDirection.Top);
			yield return Wait.ObjectEnabled("Slots/Slot_6x3/Torch_6x3/CCBFile/FlameTongues");
			yield return Interact.SwipeCell(4, 4, SwipeDirection.Down);
			yield return Wait.ObjectEnabled("Slots/Slot_1x3/Torch_1x3/CCBFile/FlameTongues");
			// Retry keeps level 12, so the StartLevel below replays it under the new seed.
			yield return GameplayPauseQuiteRetry();
			
			//TARGETED Torches LIGHTING
			
			
			//check NON-TARGET piece triggers lighting range-3x3
			Check.SetRandomSeed(100);
			// Each seed is set before the StartLevel it belongs to, so the cell coordinates of the
			// swipe line up with the board that seed produces.
			yield return StartLevel();
			yield return Interact.SwipeCell(1, 2, SwipeDirection.Right);
			yield return Wait.ObjectEnabled("Slots/Slot_1x3/Torch_1x3/CCBFile/FlameTongues");
			yield return GameplayPauseQuiteRetry();
			
			//check NON-TARGET piece triggers lighting range-5x5
			Check.SetRandomSeed(102);
			yield return StartLevel();
			yield return Interact.SwipeCell(4, 8, SwipeDirection.Right);
			yield return Wait.ObjectEnabled("Slots/Slot_7x7/Torch_7x7/CCBFile/FlameTongues");
			// Close leaves level 12, which is why the next scenario clicks level 16 on the map
			// before starting.
			yield return GameplayPauseQuiteClose(true, true);

			//check ENCHANTED piece triggers lighting range-5x5
			Check.SetRandomSeed(134);
			yield return MapLevelClick(16);
			yield return StartLevel();
			yield return Interact.SwipeCell(2, 4, SwipeDirection.Right);
			yield return Wait.ObjectEnabled("Slots/Slot_2x4/Torch_2x4/CCBFile/FlameTongues");
			yield return GameplayPauseQuiteRetry();

			//check ENCHANTED piece without target triggers lighting range-3x5
			Check.SetRandomSeed(102);
			yield return StartLevel();
			yield return Interact.SwipeCell(4, 4, SwipeDirection.Right);
			yield return Wait.ObjectEnabled("Slots/Slot_5x4/Torch_5x4/CCBFile/FlameTongues");
			// After this close, the camera is moved to level 13 so MapLevelClick can reach it.
			yield return GameplayPauseQuiteClose(true, true);
			
			//TARGET piece lights Torches marked as targeted
			Interact.SetHearts(5);	// reset hearts and levels
			Interact.CenterCameraToLevel(13);
			Check.SetRandomSeed(107);
			
			//check TARGET piece lights both Torches - marked as targeted
			yield return MapLevelClick(13);
			// Seed 107 here and again below lets later scenarios replay the same board and swipes
			// (7,5 and 2,3) with boosters added.
			yield return StartLevel();
			yield return Interact.SwipeCell(7, 5, SwipeDirection.Right);
			yield return Wait.ObjectEnabled("Slots/Slot_6x1/Torch_6x1/CCBFile/FlameTongues");
			yield return Interact.SwipeCell(2, 3, SwipeDirection.Right);
			yield return Wait.ObjectEnabled("Slots/Slot_1x1/Torch_1x1/CCBFile/FlameTongues");

			//check ENCHANTED TARGET piece lights both Torches - marked as targeted
			yield return GameplayPauseQuiteRetry();
			// Seed 110 gives the board that the blocker and double-enchant scenarios later reuse
			// with the same swipes.
			Check.SetRandomSeed(110);
			yield return StartLevel();
			yield return Interact.SwipeCell(3, 5, SwipeDirection.Down);
			yield return Wait.ObjectEnabled("Slots/Slot_3x5/Torch_3x5/CCBFile/FlameTongues");
			yield return Interact.SwipeCell(7, 4, SwipeDirection.Right);
			yield return Wait.ObjectEnabled("Slots/Slot_6x1/Torch_6x1/CCBFile/FlameTongues");
			
			//check ENHANCED NON-TARGET KING lights right Torch - marked as targeted
			yield return GameplayPauseQuiteRetry();
			// Seed 113 is reused further down with planks and ice placed before the same swipe at
			// (6,2).
			Check.SetRandomSeed(113);
			yield return StartLevel();
			yield return Interact.SwipeCell(6, 2, SwipeDirection.Top);
			yield return Wait.ObjectEnabled("Slots/Slot_6x1/Torch_6x1/CCBFile/FlameTongues");
			
			//check ENHANCED NON-TARGET KING lights left Torch - marked as non-targeted
			yield return GameplayPauseQuiteRetry();
			// Seed 114 is reused further down with honey and chocolate placed before the same
			// swipe at (4,2).
			Check.SetRandomSeed(114);
			yield return StartLevel();
			yield return Interact.SwipeCell(4, 2, SwipeDirection.Top);
			yield return Wait.ObjectEnabled("Slots/Slot_1x1/Torch_1x1/CCBFile/FlameTongues");
			
			//check ENCHANTED KING piece lights Torch when enchanted in process
			yield return GameplayPauseQuiteRetry();
			// Same seed and swipes as the first level 13 scenario, but each swipe now comes after
			// a booster at a nearby cell.
			Check.SetRandomSeed(107);
			Interact.SetHearts(5);	// reset hearts and levels
			yield return StartLevel();
			// Every booster use needs its own button click before ApplyIGBSuperCharmStar. The
			// amount of 11 set at the start exactly covers the eleven uses in this test, so adding
			// one means raising that amount.
			yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_SuperCharmStar");
			yield return Interact.ApplyIGBSuperCharmStar(7, 3);
			yield return Interact.SwipeCell(7, 5, SwipeDirection.Right);
			yield return Wait.ObjectEnabled("Slots/Slot_6x1/Torch_6x1/CCBFile/FlameTongues");
			yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_SuperCharmStar");
			yield return Interact.ApplyIGBSuperCharmStar(2, 3);
			yield return Interact.SwipeCell(2, 3, SwipeDirection.Right);
			yield return Wait.ObjectEnabled("Slots/Slot_1x1/Torch_1x1/CCBFile/FlameTongues");
			
			//check enchanted KING piece lights through BLOCKERS (block, crate, wood) 
			yield return GameplayPauseQuiteRetry();
			// Replays the seed 110 board. The inline notes name the blocker each booster cell
			// holds.
			Check.SetRandomSeed(110);
			yield return StartLevel();
			yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_SuperCharmStar");
			yield return Interact.ApplyIGBSuperCharmStar(3, 6);	//block
			yield return Interact.SwipeCell(3, 5, SwipeDirection.Down);
			yield return Wait.ObjectEnabled("Slots/Slot_3x5/Torch_3x5/CCBFile/FlameTongues");
			yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_SuperCharmStar");
			yield return Interact.ApplyIGBSuperCharmStar(7, 3);	//crate
			yield return Interact.SwipeCell(7, 4, SwipeDirection.Right);
			yield return Wait.ObjectEnabled("Slots/Slot_6x1/Torch_6x1/CCBFile/FlameTongues");
			
			
			//check enchanted KING piece lights two TARGETED Torches through 2 BLOCKERS (planks, ice)
			yield return GameplayPauseQuiteRetry();
			// Both boosters go on before the one swipe, so a single move must light torches
			// through both blockers.
			Check.SetRandomSeed(113);
			yield return StartLevel();
			yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_SuperCharmStar");
			yield return Interact.ApplyIGBSuperCharmStar(6, 3);	//plank
			yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_SuperCharmStar");
			yield return Interact.ApplyIGBSuperCharmStar(7, 3);	//ice
			yield return Interact.SwipeCell(6, 2, SwipeDirection.Top);
			yield return Wait.ObjectEnabled("Slots/Slot_6x1/Torch_6x1/CCBFile/FlameTongues");
			
			//check enchanted KING piece lights two NON-TARGETED Torches through 2 BLOCKERS (honey, chocolate)
			yield return GameplayPauseQuiteRetry();
			// Replays the seed 114 board with honey and chocolate enchanted before the swipe at
			// (4,2).
			Check.SetRandomSeed(114);
			yield return StartLevel();
			yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_SuperCharmStar");
			yield return Interact.ApplyIGBSuperCharmStar(2, 3);	//honey
			yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_SuperCharmStar");
			yield return Interact.ApplyIGBSuperCharmStar(3, 2);	//chocolate
			yield return Interact.SwipeCell(4, 2, SwipeDirection.Top);
			yield return Wait.ObjectEnabled("Slots/Slot_1x1/Torch_1x1/CCBFile/FlameTongues");
			
			
			//check ENCHANTED KING triggers when lighting Torch (butterfly)
			yield return GameplayPauseQuiteRetry();
			Interact.SetHearts(5);	// reset hearts and levels
			Check.SetRandomSeed(107);
			yield return StartLevel();
			yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_SuperCharmStar");
			yield return Interact.ApplyIGBSuperCharmStar(2, 3);	//enchanted KING
			// The butterfly must be present before the swipe, so its absence after the swipe shows
			// the swipe triggered it.
			yield return Wait.ObjectEnabled("Slots/Slot_2x6/SimpleChipOrange/piece/EnchantAnim_butterfly(Clone)");
			yield return Interact.SwipeCell(2, 3, SwipeDirection.Right);
			yield return Check.DoesNotExistOrDisabled("Slots/Slot_2x6/SimpleChipOrange/piece/EnchantAnim_butterfly(Clone)");
			yield return Wait.ObjectEnabled("Slots/Slot_3x6/Torch_3x6/CCBFile/FlameTongues");

			//check ENCHANTED KING triggers when lighting DOUBLE ENCHANTED Torch (butterfly + gem)
			yield return GameplayPauseQuiteRetry();
			// Seed 110 again, this time with a gem and the king enchanted before a swipe upward at
			// (3,5).
			Check.SetRandomSeed(110);
			yield return StartLevel();
			yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_SuperCharmStar");
			yield return Interact.ApplyIGBSuperCharmStar(3, 7);	//enchanted gem
			yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_SuperCharmStar");
			yield return Interact.ApplyIGBSuperCharmStar(3, 6);	//enchanted KING
			// All three enchant animations are waited for first, so the checks after the swipe
			// compare against a known starting state.
			yield return Wait.ObjectEnabled("Slots/Slot_3x7/SimpleChipBlue/piece/EnchantAnim_gem(Clone)");
			yield return Wait.ObjectEnabled("Slots/Slot_2x6/SimpleChipOrange/piece/EnchantAnim_butterfly(Clone)");
			yield return Wait.ObjectEnabled("Slots/Slot_2x1/SimpleChipOrange/piece/EnchantAnim_butterfly(Clone)");
			yield return Interact.SwipeCell(3, 5, SwipeDirection.Top);
			// The checks follow the expected chain: one butterfly gone, the first torch lit, the
			// other butterfly and the gem gone, then the second torch lit.
			yield return Check.DoesNotExistOrDisabled("Slots/Slot_2x1/SimpleChipOrange/piece/EnchantAnim_butterfly(Clone)");
			yield return Wait.ObjectEnabled("Slots/Slot_1x1/Torch_1x1/CCBFile/FlameTongues");
			yield return Check.DoesNotExistOrDisabled("Slots/Slot_2x6/SimpleChipOrange/piece/EnchantAnim_butterfly(Clone)");
			yield return Check.DoesNotExistOrDisabled("Slots/Slot_3x7/SimpleChipBlue/piece/EnchantAnim_gem(Clone)");
			yield return Wait.ObjectEnabled("Slots/Slot_3x6/Torch_3x6/CCBFile/FlameTongues");
			
			//check if enchanted chip on the torch - will be destroyed
			yield return GameplayPauseQuiteRetry();
			// No new seed is set here, so the last seed set, 110, is the one in effect for this
			// start.
			yield return StartLevel();
			yield return Interact.SwipeCell(2, 5, SwipeDirection.Right);
			// One swipe must light both neighbouring torches. Both waits pass 10 as an extra
			// argument, unlike the waits above.
			yield return Wait.ObjectEnabled("Slots/Slot_3x5/Torch_3x5/CCBFile/FlameTongues", 10);
			yield return Wait.ObjectEnabled("Slots/Slot_4x5/Torch_4x5/CCBFile/FlameTongues", 10);
			yield return GameplayPauseQuiteClose(true, true);
			
			// A one-second wait after the final close, before the FPS record started at setup is
			// saved under this test's label.
			yield return Wait.Seconds(1);
			// check suites execution time
			Interact.SaveFPS(@"Gameplay_GameSpecificPieces_Torches_C23984_check match and special match triggering lighting Torches with non-target, target, enchanted and double enchanted pieces");
			
		}
	}
}
