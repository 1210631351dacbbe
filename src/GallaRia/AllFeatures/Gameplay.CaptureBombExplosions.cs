/*
 * Runs one long Unity play-mode test coroutine that visits a fixed list of map levels and checks
 * the board after each one. Every yield return hands control back to the runner until the awaited
 * wait, check or interaction coroutine finishes, so the steps run strictly in the written order.
 * Most levels follow the same order: seed or hearts setup, camera move, StartLevel, a forced move
 * count, WaitAndCompleteCollections, a series of object or text checks, then a click on
 * btn_levelSuccessNext. Two levels instead place a capture bomb and leave through
 * GameplayPauseQuiteClose. FPS tracking is reset at the start and saved under a descriptive label
 * at the end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SyleRex.UITestTools;

namespace GallaRia.AllFeatures
{
	public partial class Gameplay : TestBase
	{
		/// <summary>
		/// The Ignore attribute carries the reason "Level changed", and the remaining attributes
		/// give a timeout value and a 750 by 1334 editor resolution for the run.
		/// </summary>
		[Timeout(2000000)]
		[EditorResolution( 750, 1334 )]
		[UnityTest]
		[Ignore("Level changed")]
		public IEnumerator Gameplay_EndGameSequence_C24357()
		{
			// ResetState is awaited before anything else, so every later step starts from the
			// state it leaves behind.
			yield return ResetState();
			// Pairs with SaveFPS at the very end, and nothing in between resets the FPS data
			// again, so the saved figures span the whole level sequence.
			Interact.ResetFPS();
			
			Interact.ReplaceGameAssistant();
											
			// Complete the level 514
			Check.SetRandomSeed(100);
			// Progress is written before any map navigation, with the seed from the line above
			// already in place; the ThreeStar value comes from the nested
			// UpdateProgressClass.ScoreCreationType enum.
			yield return Interact.UpdateProgress(514, Interact.UpdateProgressClass.ScoreCreationType.ThreeStar);
			
			// Choose level 332
			Interact.CenterCameraToLevel(332);
			// The first level is reached by centering the camera and clicking its map entry, while
			// every later level uses the yielded MoveCameraToLevel instead.
			yield return MapLevelClick(332);
			
			yield return StartLevel();
			// The move count is forced right after StartLevel returns and before collections run;
			// other levels use their own counts, and some keep the level's default.
			Interact.SetMovesCount(7);
			
			// Collections are awaited before the slot checks, so each wait below sees the board as
			// it stands after that step.
			yield return Wait.WaitAndCompleteCollections();
			
			// Check preboosters
			yield return Wait.ObjectEnabled("Slots/Slot_4x3"); // SquareTwoByTwo
			// Each path has the form Slots/Slot_<a>x<b>/<piece>, and the waits run one after
			// another in the listed order.
			yield return Wait.ObjectEnabled("Slots/Slot_1x6/Bomb");
			yield return Wait.ObjectEnabled("Slots/Slot_3x1/Bomb");
			yield return Wait.ObjectEnabled("Slots/Slot_4x2/Bomb");
			
			// wait for level complete popup
			yield return Wait.GameFieldAnimationComplete();
			// The field animation wait above runs first, so this click on the success popup's next
			// button is only attempted after it returns.
			yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext, timeout: 20);
			
			
			// *****************************************************************************
			// Choose the level 28
			Check.SetRandomSeed(101);
			// Seed 101 is set before this level starts, just as seed 100 was set before level 514;
			// 100 is used again for both visits to 407, and 101 for level 75.
			yield return Interact.MoveCameraToLevel(28);
			
			yield return StartLevel();
			Interact.SetMovesCount(6);
			
			yield return Wait.WaitAndCompleteCollections();
			
			// Check preboosters
			yield return Wait.ObjectEnabled("Slots/Slot_2x2/Bomb"); // two vertical
			yield return Wait.ObjectEnabled("Slots/Slot_1x1/Bomb"); // vertical line
			yield return Wait.ObjectEnabled("Slots/Slot_2x0/Bomb"); // horizontal line
			yield return Wait.ObjectEnabled("Slots/Slot_6x6/Bomb"); // dynamite
			yield return Wait.ObjectEnabled("Slots/Slot_4x4/Bomb"); // Total explosion
				
			// wait for level complete popup
			yield return Wait.GameFieldAnimationComplete();
			yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext, timeout: 20);
				
			// *****************************************************************************
			// Choose the level 30
			yield return Interact.MoveCameraToLevel(30);
			
			yield return StartLevel();
			Interact.SetMovesCount(5);
			
			yield return Wait.WaitAndCompleteCollections();
			
			// Check preboosters
			yield return Wait.ObjectEnabled("Slots/Slot_1x5/Bomb"); // two vertical
			yield return Wait.ObjectEnabled("Slots/Slot_1x7/Bomb"); // vertical line
				
			// wait for level complete popup
			yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext, timeout: 20);
			
			// *****************************************************************************
			// Choose the level 407
			Check.SetRandomSeed(100);
			yield return Interact.MoveCameraToLevel(407);
			
			yield return StartLevel();			
			yield return Wait.WaitAndCompleteCollections();
			
			// There is no SetMovesCount call on this visit, so the expected "2" depends on the
			// level's own move count after collections.
			yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/moves/MovesCount/moves number", "2");
			
			// Check preboosters
			yield return Wait.ObjectEnabled("Slots/Slot_0x0/Torch_0x0");
			yield return Wait.ObjectEnabled("Slots/Slot_0x7/Torch_0x7");			
			yield return Wait.ObjectEnabled("Slots/Slot_7x0/Torch_7x0");
			yield return Wait.ObjectEnabled("Slots/Slot_7x7/Torch_7x7");
			
			// Chests sit at 2x2, 2x5, 5x2 and 5x5 and multipliers at the four centre slots 3x3 to
			// 4x4, mirroring the torches placed in the four corners.
			yield return Wait.ObjectEnabled("Slots/Slot_2x2/Chest_2x2");
			yield return Wait.ObjectEnabled("Slots/Slot_2x5/Chest_2x5");
			yield return Wait.ObjectEnabled("Slots/Slot_5x2/Chest_5x2");
			yield return Wait.ObjectEnabled("Slots/Slot_5x5/Chest_5x5");
			
			yield return Wait.ObjectEnabled("Slots/Slot_7x1/Obstacle_7x1");
			yield return Wait.ObjectEnabled("Slots/Slot_2x1/Obstacle_2x1");
			yield return Wait.ObjectEnabled("Slots/Slot_1x7/Obstacle_1x7");
			
			yield return Wait.ObjectEnabled("Slots/Slot_3x3/Multiplier2X_3x3");
			yield return Wait.ObjectEnabled("Slots/Slot_3x4/Multiplier2X_3x4");
			yield return Wait.ObjectEnabled("Slots/Slot_4x3/Multiplier2X_4x3");
			yield return Wait.ObjectEnabled("Slots/Slot_4x4/Multiplier2X_4x4");
				
			// wait for level complete popup
			yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext, timeout: 20);
			
			// *****************************************************************************
			// Choose the level 463
			yield return Interact.MoveCameraToLevel(463);
			
			yield return StartLevel();
			Interact.SetMovesCount(30);
			
			yield return Wait.WaitAndCompleteCollections();
			
			// Thirty moves were set above, yet this text must read "0", so the wait only passes
			// once the top UI counter has fallen from 30 to zero.
			yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/moves/MovesCount/moves number", "0");
			
			// Check preboosters
			yield return Wait.ObjectEnabled("Slots/Slot_1x0/HoneyJar_1x0");
			yield return Wait.ObjectEnabled("Slots/Slot_6x1/HoneyJar_6x1");
			
			yield return Wait.ObjectEnabled("Slots/Slot_0x2/FlowerBed_0x2");
			yield return Wait.ObjectEnabled("Slots/Slot_0x5/FlowerBed_0x5");			
			yield return Wait.ObjectEnabled("Slots/Slot_0x6/FlowerBed_0x6");
			yield return Wait.ObjectEnabled("Slots/Slot_7x2/FlowerBed_7x2");
			yield return Wait.ObjectEnabled("Slots/Slot_7x3/FlowerBed_7x3");
			yield return Wait.ObjectEnabled("Slots/Slot_7x6/FlowerBed_7x6");
			yield return Wait.ObjectEnabled("Slots/Slot_7x7/FlowerBed_7x7");
			
			// Each Dragon is checked with three DragonDummy objects that form a two-by-two block
			// with it, e.g. Dragon_6x5 with dummies at 7x5, 6x4 and 7x4.
			yield return Wait.ObjectEnabled("Slots/Slot_6x5/Dragon_6x5");
			yield return Wait.ObjectEnabled("Slots/Slot_7x5/DragonDummy_7x5");
			yield return Wait.ObjectEnabled("Slots/Slot_6x4/DragonDummy_6x4");
			yield return Wait.ObjectEnabled("Slots/Slot_7x4/DragonDummy_7x4");
			
			yield return Wait.ObjectEnabled("Slots/Slot_0x4/Dragon_0x4");
			yield return Wait.ObjectEnabled("Slots/Slot_0x3/DragonDummy_0x3");
			yield return Wait.ObjectEnabled("Slots/Slot_1x3/DragonDummy_1x3");
			yield return Wait.ObjectEnabled("Slots/Slot_1x4/DragonDummy_1x4");

			// wait for level complete popup
			yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext, timeout: 40);

			// *****************************************************************************
			// Choose the level 506
			yield return Interact.MoveCameraToLevel(506);

			yield return StartLevel();
			Interact.SetMovesCount(30);

			yield return Wait.WaitAndCompleteCollections();

			// The first visit to 506 sets 30 moves and expects "2" on the counter; the second
			// visit further down sets 5 and expects "0".
			yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/moves/MovesCount/moves number", "2");

			// Check preboosters
			yield return Wait.ObjectEnabled("Slots/Slot_1x2/RainbowJar_1x2");
			yield return Wait.ObjectEnabled("Slots/Slot_3x4/RainbowJar_3x4");
			yield return Wait.ObjectEnabled("Slots/Slot_4x4/RainbowJar_4x4");
			yield return Wait.ObjectEnabled("Slots/Slot_6x2/RainbowJar_6x2");

			yield return Wait.ObjectEnabled("Slots/Slot_0x0/CrystalBall_0x0");
			yield return Wait.ObjectEnabled("Slots/Slot_7x0/CrystalBall_7x0");

			yield return Wait.ObjectEnabled("Slots/Slot_0x2/Mirror_0x2");
			yield return Wait.ObjectEnabled("Slots/Slot_2x0/Mirror_2x0");
			yield return Wait.ObjectEnabled("Slots/Slot_2x2/Mirror_2x2");
			yield return Wait.ObjectEnabled("Slots/Slot_3x0/Mirror_3x0");
			yield return Wait.ObjectEnabled("Slots/Slot_4x0/Mirror_4x0");
			yield return Wait.ObjectEnabled("Slots/Slot_5x0/Mirror_5x0");
			yield return Wait.ObjectEnabled("Slots/Slot_5x2/Mirror_5x2");
			yield return Wait.ObjectEnabled("Slots/Slot_7x2/Mirror_7x2");

			// wait for level complete popup
			yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext, timeout: 20);

			// *****************************************************************************
			// Choose the level 149
			yield return Interact.MoveCameraToLevel(149);

			yield return StartLevel();

			yield return Wait.WaitAndCompleteCollections();

			// As with the first visit to 407, no move count is set here, so "6" is the value the
			// level shows after collections.
			yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/moves/MovesCount/moves number", "6");

			// Check preboosters
			yield return Wait.ObjectEnabled("Slots/Slot_1x2/Net_1x2");
			yield return Wait.ObjectEnabled("Slots/Slot_2x3/Net_2x3");
			yield return Wait.ObjectEnabled("Slots/Slot_3x4/Net_3x4");
			yield return Wait.ObjectEnabled("Slots/Slot_4x4/Net_4x4");
			yield return Wait.ObjectEnabled("Slots/Slot_6x2/Net_6x2");

			// wait for level complete popup
			yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext, timeout: 40);

			// *****************************************************************************
			// Choose the level 6
			Interact.SetHearts(5);
			// Hearts are set to 5 right before level 6 and again before level 192.
			yield return Interact.MoveCameraToLevel(6);
			
			yield return StartLevel();
			
			// The capture bomb is created before the waiters start and is only placed after all
			// five of them exist.
			Interact.CreateCaptureBomb();
			
			// The waiters are started before the bomb is placed so its effects are already being
			// watched; each names a chip's slot path and the animation state expected on it,
			// DestroyingPop for some chips and Destroying for others.
			var animationStartWaiter1 = AsyncWait.StartWaitingForUnityAnimation("Slots/Slot_3x3/SimpleChipGreen", "DestroyingPop");
			var animationStartWaiter2 = AsyncWait.StartWaitingForUnityAnimation("Slots/Slot_4x3/SimpleChipOrange", "Destroying");
			var animationStartWaiter3 = AsyncWait.StartWaitingForUnityAnimation("Slots/Slot_5x3/SimpleChipPurple", "DestroyingPop");
			var animationStartWaiter4 = AsyncWait.StartWaitingForUnityAnimation("Slots/Slot_3x2/SimpleChipWhite", "Destroying");
			var animationStartWaiter5 = AsyncWait.StartWaitingForUnityAnimation("Slots/Slot_5x2/SimpleChipBlue", "DestroyingPop");
			
			// The placement arguments (5, 3) match Slot_5x3 among the watched slots; the other
			// four are 3x3, 4x3, 3x2 and 5x2.
			yield return Interact.PlaceCaptureBomb(5, 3);
			
			// All five waiters are yielded, in reverse order of creation, before the level is
			// left.
			yield return animationStartWaiter5;
			yield return animationStartWaiter4;
			yield return animationStartWaiter3;
			yield return animationStartWaiter2;
			yield return animationStartWaiter1;
			
			// Unlike most levels, this one ends through GameplayPauseQuiteClose(true, true) rather
			// than the success popup, since no level-complete step follows the bomb.
			yield return GameplayPauseQuiteClose(true, true);
			
			// *****************************************************************************
			// Choose the level 34
			yield return Interact.MoveCameraToLevel(34);
			
			yield return StartLevel();
			
			Interact.CreateCaptureBomb();
			
			// The waiter variables from level 6 are reused; only the first two are reassigned, so
			// waiters 3 to 5 still hold their old, already awaited objects and are not yielded
			// again.
			animationStartWaiter1 = AsyncWait.StartWaitingForUnityAnimation("Slots/Slot_4x4/SimpleChipRed", "Destroying");
			animationStartWaiter2 = AsyncWait.StartWaitingForUnityAnimation("Slots/Slot_6x4/SimpleChipYellow", "DestroyingPop");
			
			yield return Interact.PlaceCaptureBomb(6, 5);
			
			yield return animationStartWaiter2;
			yield return animationStartWaiter1;
			
			// After both animations are seen, the bubble child of the blue chip at 5x5 must be
			// missing or disabled.
			yield return Check.DoesNotExistOrDisabled("Slots/Slot_5x5/SimpleChipBlue/piece/bubble");
			
			yield return GameplayPauseQuiteClose(true, true);

			// *****************************************************************************
			// Choose the level 75
			Check.SetRandomSeed(101);
			yield return Interact.MoveCameraToLevel(75);
			
			yield return StartLevel();
			Interact.SetMovesCount(3);
			
			// This waiter is started before WaitAndCompleteCollections so that it is already
			// watching the fruit at 2x2 while collections run; it is yielded only after the Barrel
			// at the same slot has been seen.
			animationStartWaiter1 = AsyncWait.StartWaitingForUnityAnimation("Slots/Slot_2x2/Fruit", "DestroyingPop");
			yield return Wait.WaitAndCompleteCollections();
			
			yield return Wait.ObjectEnabled("Slots/Slot_2x2/Barrel");
			yield return animationStartWaiter1;
			
			// Unity appends (Clone) to instantiated objects, so these checks look for a fruit and
			// a tier-1 obstacle created at run time.
			yield return Wait.ObjectEnabled("Slots/Slot_1x1/Fruit(Clone)");
			yield return Wait.ObjectEnabled("Slots/Slot_2x1/Obstacle_2x1/ObstacleTier1(Clone)");
				
			// wait for level complete popup
			yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext, timeout: 20);
			
			// *****************************************************************************
			// Choose the level 407
			Check.SetRandomSeed(100);
			yield return Interact.MoveCameraToLevel(407);
			
			yield return StartLevel();
			Interact.SetMovesCount(5);
			
			yield return Wait.WaitAndCompleteCollections();
			
			// Unlike the first visit to 407, which only checked top-level Torch and Chest objects,
			// this visit checks child objects such as flame_glow and Chest_Tier2(Clone).
			yield return Wait.ObjectEnabled("Slots/Slot_7x0/Torch_7x0/flame_glow");			
			yield return Wait.ObjectEnabled("Slots/Slot_2x5/Chest_2x5/Chest_Tier2(Clone)");
			
			yield return Wait.ObjectEnabled("Slots/Slot_3x6/Chip_Blue");
			yield return Wait.ObjectEnabled("Slots/Slot_4x6/Chip_Blue");
				
			// wait for level complete popup
			yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext, timeout: 20);
			
			// *****************************************************************************
			// Choose the level 149
			yield return Interact.MoveCameraToLevel(149);
			
			yield return StartLevel();
			// With a single move forced on level 149, the nets listed below must each be missing
			// or disabled within the 20f limit passed to each check.
			Interact.SetMovesCount(1);
			
			yield return Wait.WaitAndCompleteCollections();
			
			yield return Check.DoesNotExistOrDisabled("Slots/Slot_1x2/Net_1x2", 20f);
			yield return Check.DoesNotExistOrDisabled("Slots/Slot_2x2/Net_2x2", 20f);
			yield return Check.DoesNotExistOrDisabled("Slots/Slot_5x3/Net_2x3", 20f);
				
			// wait for level complete popup
			yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext, timeout: 20);
			
			// *****************************************************************************
			// Choose the level 192
			Interact.SetHearts(5);
			yield return Interact.MoveCameraToLevel(192);
			
			yield return StartLevel();
			Interact.SetMovesCount(2);
			
			yield return Wait.WaitAndCompleteCollections();
			
			// The bush at 0x6 must be gone after the two forced moves.
			yield return Check.DoesNotExistOrDisabled("Slots/Slot_0x6/Bush", 20f);
			
			// wait for level complete popup
			yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext, timeout: 20);
			
			// *****************************************************************************
			// Choose the level 189
			yield return Interact.MoveCameraToLevel(189);
			
			yield return StartLevel();
			Interact.SetMovesCount(2);
			
			yield return Wait.WaitAndCompleteCollections();
			
			// The label under the second target piece must read "33/30", so a collected count
			// above the target of 30 is expected after two moves.
			yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_2/TargetPiece/CCLabelBMFontv2", "33/30");
				
			// wait for level complete popup
			yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext, timeout: 20);
			
			// *****************************************************************************
			// Choose the level 215
			yield return Interact.MoveCameraToLevel(215);
			
			yield return StartLevel();
			Interact.SetMovesCount(2);
			
			yield return Wait.WaitAndCompleteCollections();
			
			// The bomb at 2x3 must be gone, while the rainbow jar at 1x3 and the multiplier at 3x2
			// must stay enabled.
			yield return Check.DoesNotExistOrDisabled("Slots/Slot_2x3/Bomb", 20f);
			
			yield return Wait.ObjectEnabled("Slots/Slot_1x3/RainbowJar_1x3");
			yield return Wait.ObjectEnabled("Slots/Slot_3x2/Multiplier2X_3x2");
				
			// wait for level complete popup
			yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext, timeout: 20);
			
			
			// *****************************************************************************
			// Choose the level 274
			yield return Interact.MoveCameraToLevel(274);
			
			yield return StartLevel();
			Interact.SetMovesCount(5);
			
			yield return Wait.WaitAndCompleteCollections();
			
			yield return Check.DoesNotExistOrDisabled("Slots/Slot_0x7/Bomb", 20f);
			yield return Check.DoesNotExistOrDisabled("Slots/Slot_6x1/Bomb", 20f);
			
			yield return Wait.ObjectEnabled("Slots/Slot_1x6/FlowerBed_1x6");
			
			// After the flowerbed itself, its instantiated Bee child is checked as well.
			yield return Wait.ObjectEnabled("Slots/Slot_1x6/FlowerBed_1x6/Bee(Clone)");
			
			yield return Wait.ObjectEnabled("Slots/Slot_7x2/HoneyJar_7x2");
				
			// wait for level complete popup
			yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext, timeout: 50);
			
			
			// *****************************************************************************
			// Choose the level 343
			yield return Interact.MoveCameraToLevel(343);
			
			yield return StartLevel();
			Interact.SetMovesCount(10);
			
			yield return Wait.WaitAndCompleteCollections();
			
			// Both bombs at 1x2 and 1x4 must be gone before the dragon block at 2x3, with dummies
			// at 2x2, 3x2 and 3x3, is checked.
			yield return Check.DoesNotExistOrDisabled("Slots/Slot_1x2/Bomb", 20f);
			yield return Check.DoesNotExistOrDisabled("Slots/Slot_1x4/Bomb", 20f);
			
			yield return Wait.ObjectEnabled("Slots/Slot_2x3/Dragon_2x3");
			yield return Wait.ObjectEnabled("Slots/Slot_2x2/DragonDummy_2x2");
			yield return Wait.ObjectEnabled("Slots/Slot_3x2/DragonDummy_3x2");
			yield return Wait.ObjectEnabled("Slots/Slot_3x3/DragonDummy_3x3");
				
			// wait for level complete popup
			yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext, timeout: 50);
			
			
			// *****************************************************************************
			// Choose the level 512
			yield return Interact.MoveCameraToLevel(512);
			
			yield return StartLevel();
			Interact.SetMovesCount(5);
			
			yield return Wait.WaitAndCompleteCollections();
			
			// Bomb checks are interleaved with runestone and crystal ball checks, so the order
			// runs from 2x7 through 1x6 and 3x6 to 5x1 and 5x0.
			yield return Check.DoesNotExistOrDisabled("Slots/Slot_2x7/Bomb", 20f);
			yield return Wait.ObjectEnabled("Slots/Slot_1x6/RunestoneOrange_1x6");
			yield return Wait.ObjectEnabled("Slots/Slot_3x6/RunestonePurple_3x6");
			yield return Check.DoesNotExistOrDisabled("Slots/Slot_5x1/Bomb", 20f);
			yield return Wait.ObjectEnabled("Slots/Slot_5x0/CrystalBall_5x0");
				
			// wait for level complete popup
			yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext, timeout: 50);
			
			// *****************************************************************************
			// Choose the level 513
			yield return Interact.MoveCameraToLevel(513);
			
			yield return StartLevel();
			// Only on this level is the field animation awaited, with argument 20, between
			// StartLevel and SetMovesCount, so the move count is forced only after that wait
			// returns.
			yield return Wait.GameFieldAnimationComplete(20);
			Interact.SetMovesCount(3);
			
			yield return Wait.WaitAndCompleteCollections();
			
			yield return Check.DoesNotExistOrDisabled("Slots/Slot_4x3/Bomb", 20f);
			// These checks use a longer 50f limit than the 20f used for the bomb check just above.
			yield return Wait.ObjectEnabled("Slots/Slot_5x4/MagicCarpet_5x4", 50f);
			yield return Wait.ObjectEnabled("Slots/Slot_4x3/Chip_Orange/piece/sprite", 50f);
				
			// wait for level complete popup
			yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext, timeout: 50);
			
			// *****************************************************************************
			// Choose the level 506
			yield return Interact.MoveCameraToLevel(506);
			
			yield return StartLevel();
			Interact.SetMovesCount(5);
			
			yield return Wait.WaitAndCompleteCollections();
			
			// After five forced moves, the counter must read "0", the bomb at 4x3 must be gone and
			// the mirror at 5x2 must remain.
			yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/moves/MovesCount/moves number", "0");
			yield return Check.DoesNotExistOrDisabled("Slots/Slot_4x3/Bomb", 20f);
			yield return Wait.ObjectEnabled("Slots/Slot_5x2/Mirror_5x2");
				
			// wait for level complete popup
			yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext, timeout: 50);

			// A one-second pause after the last click comes before SaveFPS, and the label passed
			// there names this test and the capture-bomb behaviour it covers.
			yield return Wait.Seconds(1);
			Interact.SaveFPS( "Gameplay_EndGameSequence_C24357_check Capture Bombs replace and explode pieces" );
		}
	}
}
