/*
 * Drives one long play-mode UI test that starts levels 195, 201 and 396 again and again, each time
 * waiting for named bush objects on the board, making one swipe or booster move, and then checking
 * those same bushes are gone or disabled. Setup comes first: a state reset, progress raised to
 * 396, booster stocks and the random seed set, then a camera move and a click on the level's map
 * node. Each round ends through GameplayPauseQuiteRetry, followed by a fresh StartLevel, or
 * through GameplayPauseQuiteClose(true), which, except at the very end, is followed by a camera
 * move to another level. The seed and hearts are set again at several points, and the FPS log is
 * saved last.
 */
using System;
using System.Collections;
using SyleRex.UITestTools;
using UnityEngine;

namespace GallaRia.AllFeatures
{
	/// <summary>
	///### Title
	/// Gameplay_GameSpecificPieces_Bushes_C24708
	///### Tags
	/// Bushes
	/// </summary>
	public partial class Gameplay : TestBase
	{
		/// <summary>
		/// Timeout is in milliseconds, so 2000000 allows roughly 33 minutes for the whole chain of
		/// restarts. EditorResolution fixes a 750 by 1334 view, the screen size under which the
		/// cell coordinates and UI paths below are used.
		/// </summary>
		[UnityTest]
		[Timeout (2000000)]
		[EditorResolution (750, 1334)]
		public IEnumerator Gameplay_GameSpecificPieces_Bushes_C24708 ()
		{
			// ResetState is awaited before any other setup, so the settings in the following lines
			// are applied to a reset state rather than being overwritten by it.
			yield return ResetState ();
			// Pairs with SaveFPS at the end, so the recorded frame data spans this test's run.
			Interact.ResetFPS ();
			Interact.ReplaceGameAssistant ();
			// Seed 100 is set before the first StartLevel; later rounds change it before their own
			// StartLevel, and a round that sets none keeps the last value, so the first retry
			// round still runs under 100.
			Check.SetRandomSeed (100);
			// Progress reaches 396, the highest level opened below, after 195 and 201.
			yield return Interact.UpdateProgress (396, Interact.UpdateProgressClass.ScoreCreationType.Random);
			// These counts match the uses below: one Arrow, three SuperCharmStar taps, and five
			// taps on the EnchanterWand pre-game button, the same number as the PGBMagicWand
			// stock.
			yield return Interact.SetBoostersAmount (Boost.Type.PGBMagicWand, 5);
			yield return Interact.SetBoostersAmount (Boost.Type.IGBArrow, 1);
			yield return Interact.SetBoostersAmount (Boost.Type.IGBSuperCharmStar, 3);
			// Positions the map on level 195 before its node is clicked; later level changes use
			// the awaited MoveCameraToLevel instead.
			Interact.CenterCameraToLevel (195);
			yield return MapLevelClick (195);
			yield return StartLevel ();
			// Each round follows one pattern: wait for every bush the move should affect to be
			// enabled, swipe once, then assert each of them is gone or disabled. Waiting first
			// keeps the later check from passing on a bush that had not yet appeared.
			yield return Wait.ObjectEnabled ("Slots/Slot_6x2/Bush");
			// SwipeCell coordinates and Slot_AxB names use different numbering; cell (7,6) is
			// paired here with Slot_6x2, so one cannot be copied into the other unchanged.
			yield return Interact.SwipeCell (7, 6, Interact.SwipeCellClass.SwipeDirection.Top);
			yield return Check.DoesNotExistOrDisabled ("Slots/Slot_6x2/Bush");
			// A second bush in the same level is awaited after the first move without a restart,
			// so the board left by that move must still hold it.
			yield return Wait.ObjectEnabled ("Slots/Slot_4x3/Bush");
			yield return Interact.SwipeCell (5, 7, Interact.SwipeCellClass.SwipeDirection.Right);
			yield return Check.DoesNotExistOrDisabled ("Slots/Slot_4x3/Bush");
			// Ends this attempt, and the next StartLevel replays level 195 without another map
			// click.
			yield return GameplayPauseQuiteRetry ();
			yield return StartLevel ();
			yield return Wait.ObjectEnabled ("Slots/Slot_4x3/Bush");
			yield return Interact.SwipeCell (4, 7, Interact.SwipeCellClass.SwipeDirection.Right);
			yield return Check.DoesNotExistOrDisabled ("Slots/Slot_4x3/Bush");
			yield return GameplayPauseQuiteRetry ();
			Check.SetRandomSeed (189);
			yield return StartLevel ();
			yield return Wait.ObjectEnabled ("Slots/Slot_2x2/Bush");
			yield return Wait.ObjectEnabled ("Slots/Slot_3x3/Bush");
			yield return Interact.SwipeCell (3, 6, Interact.SwipeCellClass.SwipeDirection.Right);
			yield return Check.DoesNotExistOrDisabled ("Slots/Slot_2x2/Bush");
			yield return Check.DoesNotExistOrDisabled ("Slots/Slot_3x3/Bush");
			yield return GameplayPauseQuiteRetry ();
			// Hearts are set to 5 here and before several later rounds, so the number of earlier
			// retries does not decide how many remain.
			Interact.SetHearts (5);
			Check.SetRandomSeed (235);
			yield return StartLevel ();
			// The Arrow button is tapped and the booster applied at cell (5,5) before the bush
			// wait; this uses the single Arrow stocked above.
			yield return Interact.ObsoleteWaitClickAndDelay ("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_Arrow");
			yield return Interact.ApplyIGBArrow (5, 5);
			yield return Wait.ObjectEnabled ("Slots/Slot_3x3/Bush");
			yield return Interact.SwipeCell (3, 5, Interact.SwipeCellClass.SwipeDirection.Right);
			yield return Check.DoesNotExistOrDisabled ("Slots/Slot_3x3/Bush");
			yield return GameplayPauseQuiteRetry ();
			Check.SetRandomSeed (216);
			yield return StartLevel ();
			yield return Wait.ObjectEnabled ("Slots/Slot_5x2/Bush");
			yield return Wait.ObjectEnabled ("Slots/Slot_4x3/Bush");
			yield return Interact.SwipeCell (5, 5, Interact.SwipeCellClass.SwipeDirection.Top);
			yield return Check.DoesNotExistOrDisabled ("Slots/Slot_5x2/Bush");
			yield return Check.DoesNotExistOrDisabled ("Slots/Slot_4x3/Bush");
			// Leaves level 195 rather than retrying, so the next level is reached by moving the
			// map camera and starting it.
			yield return GameplayPauseQuiteClose (true);
			Interact.SetHearts (5);
			Check.SetRandomSeed (235);
			// Seed 235 and hearts are set before the camera move and StartLevel for 201; the same
			// seed is set again later for the pre-game-boost rounds, which replay this sequence of
			// moves with the wand selected.
			yield return Interact.MoveCameraToLevel (201);
			yield return StartLevel ();
			yield return Wait.ObjectEnabled ("Slots/Slot_6x7/Bush");
			yield return Wait.ObjectEnabled ("Slots/Slot_6x6/Bush");
			yield return Wait.ObjectEnabled ("Slots/Slot_6x5/Bush");
			yield return Interact.SwipeCell (5, 6, Interact.SwipeCellClass.SwipeDirection.Right);
			yield return Check.DoesNotExistOrDisabled ("Slots/Slot_6x7/Bush");
			yield return Check.DoesNotExistOrDisabled ("Slots/Slot_6x6/Bush");
			yield return Check.DoesNotExistOrDisabled ("Slots/Slot_6x5/Bush");
			yield return GameplayPauseQuiteRetry ();
			yield return StartLevel ();
			yield return Wait.ObjectEnabled ("Slots/Slot_1x7/Bush");
			yield return Wait.ObjectEnabled ("Slots/Slot_6x7/Bush");
			yield return Interact.SwipeCell (5, 7, Interact.SwipeCellClass.SwipeDirection.Top);
			yield return Check.DoesNotExistOrDisabled ("Slots/Slot_1x7/Bush");
			yield return Check.DoesNotExistOrDisabled ("Slots/Slot_6x7/Bush");
			yield return GameplayPauseQuiteRetry ();
			yield return StartLevel ();
			yield return Wait.ObjectEnabled ("Slots/Slot_1x7/Bush");
			yield return Interact.SwipeCell (5, 8, Interact.SwipeCellClass.SwipeDirection.Right);
			yield return Check.DoesNotExistOrDisabled ("Slots/Slot_1x7/Bush");
			yield return GameplayPauseQuiteRetry ();
			Check.SetRandomSeed (236);
			yield return StartLevel ();
			yield return Wait.ObjectEnabled ("Slots/Slot_3x2/Bush");
			yield return Interact.SwipeCell (4, 6, Interact.SwipeCellClass.SwipeDirection.Right);
			yield return Check.DoesNotExistOrDisabled ("Slots/Slot_3x2/Bush");
			yield return GameplayPauseQuiteRetry ();
			Check.SetRandomSeed (106);
			yield return StartLevel ();
			yield return Wait.ObjectEnabled ("Slots/Slot_2x2/Bush");
			yield return Wait.ObjectEnabled ("Slots/Slot_3x2/Bush");
			yield return Wait.ObjectEnabled ("Slots/Slot_4x2/Bush");
			yield return Wait.ObjectEnabled ("Slots/Slot_1x3/Bush");
			yield return Wait.ObjectEnabled ("Slots/Slot_1x5/Bush");
			yield return Wait.ObjectEnabled ("Slots/Slot_6x5/Bush");
			yield return Wait.ObjectEnabled ("Slots/Slot_1x7/Bush");
			// One swipe at (5,4) must clear seven bushes, the largest single check here; all seven
			// are awaited first, and the Slot_6x4 bush is handled afterwards with a second swipe.
			yield return Interact.SwipeCell (5, 4, Interact.SwipeCellClass.SwipeDirection.Top);
			yield return Check.DoesNotExistOrDisabled ("Slots/Slot_2x2/Bush");
			yield return Check.DoesNotExistOrDisabled ("Slots/Slot_3x2/Bush");
			yield return Check.DoesNotExistOrDisabled ("Slots/Slot_4x2/Bush");
			yield return Check.DoesNotExistOrDisabled ("Slots/Slot_1x3/Bush");
			yield return Check.DoesNotExistOrDisabled ("Slots/Slot_1x5/Bush");
			yield return Check.DoesNotExistOrDisabled ("Slots/Slot_6x5/Bush");
			yield return Check.DoesNotExistOrDisabled ("Slots/Slot_1x7/Bush");
			yield return Wait.ObjectEnabled ("Slots/Slot_6x4/Bush");
			yield return Interact.SwipeCell (5, 5, Interact.SwipeCellClass.SwipeDirection.Top);
			yield return Check.DoesNotExistOrDisabled ("Slots/Slot_6x4/Bush");
			yield return GameplayPauseQuiteRetry ();
			Interact.SetHearts (5);
			Check.SetRandomSeed (235);
			// Tapped before every StartLevel in this block, five times in all; the moves and bush
			// lists that follow repeat the earlier rounds for seeds 235, 236 and 106.
			yield return Interact.ObsoleteWaitClickAndDelay ("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)");
			yield return StartLevel ();
			yield return Wait.ObjectEnabled ("Slots/Slot_6x7/Bush");
			yield return Wait.ObjectEnabled ("Slots/Slot_6x6/Bush");
			yield return Wait.ObjectEnabled ("Slots/Slot_6x5/Bush");
			yield return Interact.SwipeCell (5, 6, Interact.SwipeCellClass.SwipeDirection.Right);
			yield return Check.DoesNotExistOrDisabled ("Slots/Slot_6x7/Bush");
			yield return Check.DoesNotExistOrDisabled ("Slots/Slot_6x6/Bush");
			yield return Check.DoesNotExistOrDisabled ("Slots/Slot_6x5/Bush");
			yield return GameplayPauseQuiteRetry ();
			yield return Interact.ObsoleteWaitClickAndDelay ("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)");
			yield return StartLevel ();
			yield return Wait.ObjectEnabled ("Slots/Slot_1x7/Bush");
			yield return Wait.ObjectEnabled ("Slots/Slot_6x7/Bush");
			yield return Interact.SwipeCell (5, 7, Interact.SwipeCellClass.SwipeDirection.Top);
			yield return Check.DoesNotExistOrDisabled ("Slots/Slot_1x7/Bush");
			yield return Check.DoesNotExistOrDisabled ("Slots/Slot_6x7/Bush");
			yield return GameplayPauseQuiteRetry ();
			yield return Interact.ObsoleteWaitClickAndDelay ("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)");
			yield return StartLevel ();
			yield return Wait.ObjectEnabled ("Slots/Slot_1x7/Bush");
			yield return Interact.SwipeCell (5, 8, Interact.SwipeCellClass.SwipeDirection.Right);
			yield return Check.DoesNotExistOrDisabled ("Slots/Slot_1x7/Bush");
			yield return GameplayPauseQuiteRetry ();
			Interact.SetHearts (5);
			Check.SetRandomSeed (236);
			yield return Interact.ObsoleteWaitClickAndDelay ("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)");
			yield return StartLevel ();
			yield return Wait.ObjectEnabled ("Slots/Slot_3x2/Bush");
			yield return Interact.SwipeCell (4, 6, Interact.SwipeCellClass.SwipeDirection.Right);
			yield return Check.DoesNotExistOrDisabled ("Slots/Slot_3x2/Bush");
			yield return GameplayPauseQuiteRetry ();
			Check.SetRandomSeed (106);
			yield return Interact.ObsoleteWaitClickAndDelay ("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)");
			yield return StartLevel ();
			yield return Wait.ObjectEnabled ("Slots/Slot_2x2/Bush");
			yield return Wait.ObjectEnabled ("Slots/Slot_3x2/Bush");
			yield return Wait.ObjectEnabled ("Slots/Slot_4x2/Bush");
			yield return Wait.ObjectEnabled ("Slots/Slot_1x3/Bush");
			yield return Wait.ObjectEnabled ("Slots/Slot_1x5/Bush");
			yield return Wait.ObjectEnabled ("Slots/Slot_6x5/Bush");
			yield return Wait.ObjectEnabled ("Slots/Slot_1x7/Bush");
			yield return Interact.SwipeCell (5, 4, Interact.SwipeCellClass.SwipeDirection.Top);
			yield return Check.DoesNotExistOrDisabled ("Slots/Slot_2x2/Bush");
			yield return Check.DoesNotExistOrDisabled ("Slots/Slot_3x2/Bush");
			yield return Check.DoesNotExistOrDisabled ("Slots/Slot_4x2/Bush");
			yield return Check.DoesNotExistOrDisabled ("Slots/Slot_1x3/Bush");
			yield return Check.DoesNotExistOrDisabled ("Slots/Slot_1x5/Bush");
			yield return Check.DoesNotExistOrDisabled ("Slots/Slot_6x5/Bush");
			yield return Check.DoesNotExistOrDisabled ("Slots/Slot_1x7/Bush");
			// Unlike the earlier seed-106 round, a SuperCharmStar is applied at (5,6) between the
			// first checks and the Slot_6x4 wait, so the second swipe at (5,5) runs on a board
			// already changed by it.
			yield return Interact.ObsoleteWaitClickAndDelay ("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_SuperCharmStar");
			yield return Interact.ApplyIGBSuperCharmStar (5, 6);
			yield return Wait.ObjectEnabled ("Slots/Slot_6x4/Bush");
			yield return Interact.SwipeCell (5, 5, Interact.SwipeCellClass.SwipeDirection.Top);
			yield return Check.DoesNotExistOrDisabled ("Slots/Slot_6x4/Bush");
			// Closes level 201 before the move to 396.
			yield return GameplayPauseQuiteClose (true);
			Check.SetRandomSeed (126);
			// Each of the last two rounds applies a SuperCharmStar first, at (4,3) and then at
			// (3,4), using the rest of the stock of three.
			yield return Interact.MoveCameraToLevel (396);
			yield return StartLevel ();
			yield return Interact.ObsoleteWaitClickAndDelay ("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_SuperCharmStar");
			yield return Interact.ApplyIGBSuperCharmStar (4, 3);
			yield return Wait.ObjectEnabled ("Slots/Slot_2x2/Bush");
			yield return Interact.SwipeCell (4, 6, Interact.SwipeCellClass.SwipeDirection.Right);
			yield return Check.DoesNotExistOrDisabled ("Slots/Slot_2x2/Bush");
			yield return GameplayPauseQuiteRetry ();
			Check.SetRandomSeed (116);
			yield return StartLevel ();
			yield return Interact.ObsoleteWaitClickAndDelay ("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_SuperCharmStar");
			yield return Interact.ApplyIGBSuperCharmStar (3, 4);
			yield return Wait.ObjectEnabled ("Slots/Slot_2x2/Bush");
			yield return Interact.SwipeCell (3, 6, Interact.SwipeCellClass.SwipeDirection.Top);
			yield return Check.DoesNotExistOrDisabled ("Slots/Slot_2x2/Bush");
			yield return GameplayPauseQuiteClose (true);
			// The test ends with a one-second wait after the final close, then SaveFPS, whose
			// label carries the test id and the rule the rounds check: a bush clears from an
			// adjacent match or a double enchanted piece.
			yield return Wait.Seconds (1f);
			Interact.SaveFPS ("Gameplay_GameSpecificPieces_Bushes_C24708_check Bush should be cleared by adjacent match or double enchanted piece");
		}
	}
}
