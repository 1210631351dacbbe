/*
 * Plays scripted sessions on fixed levels to check bomb explosion areas, match-hint flashing,
 * torch target counting, and that obstacles and chests keep their slots. Each test runs in the
 * same pattern: reset state and the FPS record, replace the game assistant, seed randomness, set
 * progress, then open and start a level. It then acts through cell swipes and waits on scene
 * objects, texts or animations found by hierarchy path, and finally saves FPS under a label naming
 * the check. The slot paths are tied to the boards these levels and the seed give, so changing a
 * level number, the seed or a swipe cell means updating the paths as well.
 */
using System.Collections;
using System.Collections.Generic;
using SyleRex.UITestTools;
using UnityEngine;
using UnityEngine.UI;

namespace GallaRia.AllFeatures
{
	public partial class Gameplay : TestBase
	{
		#region Bomb


		/// <summary>
		/// Every test here shares this timeout and the 750 by 1334 editor resolution, so swipes and
		/// hierarchy lookups run against one screen layout.
		/// </summary>
		[Timeout(2000000), EditorResolution(750, 1334), UnityTest]
		public IEnumerator Gameplay_EndGameSequence_C24362()
		{
			yield return ResetState();
			Interact.ResetFPS();
			Interact.ReplaceGameAssistant();
			// The seed is set before the level loads, and the nineteen slot paths below depend on
			// the board this seed gives on level 6.
			Check.SetRandomSeed(100);
			yield return Interact.UpdateProgress(6);
			yield return MapLevelClick(6);
			yield return StartLevel();
			//Check Capture Bomb - Functionality - Explosion area
			yield return Interact.SwipeCell(6, 4, Interact.SwipeCellClass.SwipeDirection.Right);
			// The move count is set only after the opening swipe, so the value the bomb swipe and
			// the end of the level run with is 4, whatever that first swipe used.
			Interact.SetMovesCount(4);
			// All nineteen waiters are started before the triggering swipe, so each destroy
			// animation is already being watched when the swipe sets it off. Purple, blue and
			// green chips expect DestroyingPop, while every orange and white chip expects
			// Destroying.
			var waiterPurple1 = AsyncWait.StartWaitingForUnityAnimation("Slots/Slot_1x2/Chip_Purple",
				"DestroyingPop");
			var waiterBlue1 = AsyncWait.StartWaitingForUnityAnimation("Slots/Slot_1x3/Chip_Blue",
				"DestroyingPop");
			var waiterOrange1 = AsyncWait.StartWaitingForUnityAnimation("Slots/Slot_2x3/Chip_Orange",
				"Destroying");
			var waiterPurple2 = AsyncWait.StartWaitingForUnityAnimation("Slots/Slot_3x3/Chip_Purple",
				"DestroyingPop");
			var waiterOrange2 = AsyncWait.StartWaitingForUnityAnimation("Slots/Slot_3x2/Chip_Orange",
				"Destroying");
			var waiterPurple3 = AsyncWait.StartWaitingForUnityAnimation("Slots/Slot_1x1/SimpleChipPurple",
				"DestroyingPop");
			var waiterPurple4 = AsyncWait.StartWaitingForUnityAnimation("Slots/Slot_2x1/SimpleChipPurple",
				"DestroyingPop");
			var waiterGreen1 = AsyncWait.StartWaitingForUnityAnimation("Slots/Slot_3x1/SimpleChipGreen",
				"DestroyingPop");
			var waiterGreen2 = AsyncWait.StartWaitingForUnityAnimation("Slots/Slot_4x1/SimpleChipGreen",
				"DestroyingPop");
			var waiterWhite1 = AsyncWait.StartWaitingForUnityAnimation("Slots/Slot_2x0/SimpleChipWhite",
				"Destroying");
			var waiterWhite2 = AsyncWait.StartWaitingForUnityAnimation("Slots/Slot_4x0/SimpleChipWhite",
				"Destroying");
			var waiterWhite3 = AsyncWait.StartWaitingForUnityAnimation("Slots/Slot_4x4/SimpleChipWhite",
				"Destroying");
			var waiterGreen3 = AsyncWait.StartWaitingForUnityAnimation("Slots/Slot_5x4/Chip_Green",
				"DestroyingPop");
			var waiterBlue2 = AsyncWait.StartWaitingForUnityAnimation("Slots/Slot_6x4/Chip_Blue",
				"DestroyingPop");
			var waiterGreen4 = AsyncWait.StartWaitingForUnityAnimation("Slots/Slot_4x3/SimpleChipGreen",
				"DestroyingPop");
			var waiterPurple5 = AsyncWait.StartWaitingForUnityAnimation("Slots/Slot_6x3/Chip_Purple",
				"DestroyingPop");
			var waiterOrange3 = AsyncWait.StartWaitingForUnityAnimation("Slots/Slot_4x2/SimpleChipOrange",
				"Destroying");
			var waiterPurple6 = AsyncWait.StartWaitingForUnityAnimation("Slots/Slot_5x2/SimpleChipPurple",
				"DestroyingPop");
			var waiterWhite4 = AsyncWait.StartWaitingForUnityAnimation("Slots/Slot_6x2/Chip_White",
				"Destroying");
			yield return Interact.SwipeCell(2, 4, Interact.SwipeCellClass.SwipeDirection.Right,
				true, 0f);
			// Waiters are awaited in reverse order of creation. Because all were started up front,
			// the test moves on only once each of them has completed.
			yield return waiterWhite4;
			yield return waiterPurple6;
			yield return waiterOrange3;
			yield return waiterPurple5;
			yield return waiterGreen4;
			yield return waiterBlue2;
			yield return waiterGreen3;
			yield return waiterWhite3;
			yield return waiterWhite2;
			yield return waiterWhite1;
			yield return waiterGreen2;
			yield return waiterGreen1;
			yield return waiterPurple4;
			yield return waiterPurple3;
			yield return waiterOrange2;
			yield return waiterPurple2;
			yield return waiterOrange1;
			yield return waiterBlue1;
			yield return waiterPurple1;
			// Reaching the level-success Next button shows that the level ended after the bomb
			// swipe, with the moves set above.
			yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext, timeout: 5f, delay: 20f);
			yield return Wait.Seconds(3, false);
			// The label joins the test name and the checked behaviour, so each saved FPS record
			// can be traced to this scenario.
			Interact.SaveFPS("Gameplay_EndGameSequence_C24362_check Capture Bomb - Functionality - Explosion area");
		}

		#endregion
		#region Core Gameplay

		[Timeout(2000000), EditorResolution(750, 1334), UnityTest]
		public IEnumerator Gameplay_CoreGameplay_MatchHints_C23969()
		{
			yield return ResetState();
			Interact.ResetFPS();
			Check.SetRandomSeed(100);
			Interact.ReplaceGameAssistant();
			yield return Interact.UpdateProgress(9);
			yield return MapLevelClick(9);
			yield return StartLevel();
			// Two swipes are made on level 9 before any hint is awaited. Three yellow chips must
			// then play Flashing.
			yield return Interact.SwipeCell(6, 6, Interact.SwipeCellClass.SwipeDirection.Top);
			yield return Interact.SwipeCell(5, 5, Interact.SwipeCellClass.SwipeDirection.Right);
			var waiterYellow1 =
				AsyncWait.StartWaitingForUnityAnimation("Slots/Slot_1x2/SimpleChipYellow",
					"Flashing", 10);
			var waiterYellow2 =
				AsyncWait.StartWaitingForUnityAnimation("Slots/Slot_3x2/SimpleChipYellow",
					"Flashing", 10);
			var waiterYellow3 =
				AsyncWait.StartWaitingForUnityAnimation("Slots/Slot_4x2/SimpleChipYellow",
					"Flashing", 10);
			yield return waiterYellow3;
			yield return waiterYellow2;
			yield return waiterYellow1;

			// Level 9 is closed through the pause helper. Progress then jumps to level 450, which
			// is started with no swipe, so the blue flashes below come from the board as first
			// shown.
			yield return GameplayPauseQuiteClose();
			yield return Interact.UpdateProgress(450);
			yield return Interact.MoveCameraToLevel(450, 30);
			yield return StartLevel();
			var waiterBlue1 =
				AsyncWait.StartWaitingForUnityAnimation("Slots/Slot_3x3/SimpleChipBlue",
					"Flashing", 10);
			var waiterBlue2 =
				AsyncWait.StartWaitingForUnityAnimation("Slots/Slot_5x3/SimpleChipBlue",
					"Flashing", 10);
			var waiterBlue3 =
				AsyncWait.StartWaitingForUnityAnimation("Slots/Slot_6x3/SimpleChipBlue",
					"Flashing", 10);
			yield return waiterBlue3;
			yield return waiterBlue2;
			yield return waiterBlue1;


			yield return GameplayPauseQuiteClose();
			yield return Wait.Seconds(1f, false);
			Interact.SaveFPS("Gameplay_CoreGameplay_MatchHints_C23969_check match Hints priority");
		}

		#endregion
		#region GameSpecificPieces

		#region Torches

		[Timeout(2000000), EditorResolution(750, 1334), UnityTest]
		public IEnumerator Gameplay_GameSpecificPieces_Torches_C23985()
		{
			yield return ResetState();
			Interact.ResetFPS();
			Interact.ReplaceGameAssistant();
			Check.SetRandomSeed(100);
			yield return Interact.UpdateProgress(13);
			// Progress is set to 13, but level 12 is the one centred and opened.
			Interact.CenterCameraToLevel(12);
			yield return MapLevelClick(12);
			yield return StartLevel();
			//Check Torch on the board and within Target Objectives
			Check.SourceImage(
				"UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_2/TargetPiece/Target",
				"torch_ui");
			// The counter must read 0/6 before the swipe and 1/6 after it, so that single move
			// counts exactly one torch. The torch at Slot_1x3 must still be enabled afterwards.
			yield return Wait.TextMeshProEquals(
				"UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_2/TargetPiece/CCLabelBMFontv2",
				"0/6");
			yield return Interact.SwipeCell(1, 1, Interact.SwipeCellClass.SwipeDirection.Right);
			yield return Wait.TextMeshProEquals(
				"UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_2/TargetPiece/CCLabelBMFontv2",
				"1/6");
			yield return Wait.ObjectEnabled("Slots/Slot_1x3/Torch_1x3");
			yield return GameplayPauseQuiteClose();
			yield return Wait.Seconds(1f, false);
			Interact.SaveFPS("Gameplay_GameSpecificPieces_Torches_C23985_check Torch on the board and within Target Objectives");
		}

		#endregion

		#region Obstacles


		[Timeout(2000000), EditorResolution(750, 1334), UnityTest]
		public IEnumerator Gameplay_GameSpecificPieces_Obstacles_C23997()
		{
			yield return ResetState();
			Interact.ResetFPS();
			Interact.ReplaceGameAssistant();
			Check.SetRandomSeed(100);
			yield return Interact.UpdateProgress(24);
			// Level 24 is opened by moving the camera rather than by a map click.
			yield return Interact.MoveCameraToLevel(24, 30);
			yield return StartLevel();
			//Check Obstacle is not swapable, moved or fall
			yield return Interact.SwipeCell(7, 7, Interact.SwipeCellClass.SwipeDirection.Left);
			// After each swipe, the obstacle must still be enabled under its original slot path.
			// Had it been swapped, moved or dropped, that path would no longer lead to it.
			yield return Wait.ObjectEnabled("Slots/Slot_7x6/Obstacle_7x6");
			yield return Interact.SwipeCell(6, 1, Interact.SwipeCellClass.SwipeDirection.Top);
			// The second swipe checks a different obstacle, so two separate obstacles are covered.
			yield return Wait.ObjectEnabled("Slots/Slot_4x3/Obstacle_4x3");
			yield return GameplayPauseQuiteClose();
			yield return Wait.Seconds(1f, false);
			Interact.SaveFPS("Gameplay_GameSpecificPieces_Obstacles_C23997_check Obstacle is not swapable, moved or fall");
		}

		#endregion

		#region Chests

		[Timeout(2000000), EditorResolution(750, 1334), UnityTest]
		public IEnumerator Gameplay_GameSpecificPieces_Chests_C24335()
		{
			yield return ResetState();
			Interact.ResetFPS();
			Interact.ReplaceGameAssistant();
			Check.SetRandomSeed(100);
			// Level 43 is reached the same way as the obstacle test, with progress and the camera
			// both set to it.
			yield return Interact.UpdateProgress(43);
			yield return Interact.MoveCameraToLevel(43, 30);
			yield return StartLevel();
			//Check Chest is not swapable, moved or fall
			yield return Interact.SwipeCell(6, 4, Interact.SwipeCellClass.SwipeDirection.Left);
			// The same Chest_3x4 path is checked after both swipes, so the chest must stay in one
			// slot through two separate moves.
			yield return Wait.ObjectEnabled("Slots/Slot_3x4/Chest_3x4");
			yield return Interact.SwipeCell(6, 2, Interact.SwipeCellClass.SwipeDirection.Top);
			yield return Wait.ObjectEnabled("Slots/Slot_3x4/Chest_3x4");
			yield return GameplayPauseQuiteClose();
			yield return Wait.Seconds(1f, false);
			// As in every test here, FPS is saved last, after the level is closed and a one-second
			// wait.
			Interact.SaveFPS("Gameplay_GameSpecificPieces_Chests_C24335_check Chest is not swapable, moved or fall");
		}

		#endregion

		#endregion
	}
}
