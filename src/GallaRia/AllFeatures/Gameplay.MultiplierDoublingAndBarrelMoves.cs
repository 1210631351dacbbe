/*
 * Play-mode UI tests play whole levels and check the scene hierarchy. Each test resets state, sets
 * level progress and a random seed, opens a level, swipes cells, and then checks or waits for slot
 * objects and target-counter labels by their hierarchy paths. Within one level,
 * GameplayPauseQuiteRetry followed by StartLevel replays it, while GameplayPauseQuiteClose ends it
 * before the camera moves to another level. The multiplier test covers six levels in this way; the
 * barrel test plays one level with three swipes. Interact.ResetFPS at the start and SaveFPS at the
 * end bracket each run.
 */
using System.Collections;
using SyleRex.UITestTools;
using UnityEngine;

namespace GallaRia.AllFeatures
{
	public partial class Gameplay : TestBase
	{
		/// <summary>
		/// Both tests use the same attributes: a large time limit, because each plays many level
		/// attempts with waits of up to 20 seconds, and a fixed 750 by 1334 editor resolution.
		/// </summary>
		[ Timeout ( 2000000 ) ]
    [ EditorResolution ( 750, 1334 ) ]
    	[ UnityTest ]
		public IEnumerator Gameplay_GameSpecificPieces_Multiplier_C24378()
		{
      // ResetState is awaited before any setup call, because the progress, booster and seed calls
      // below all build on the state it leaves.
      yield return ResetState();
      Interact.ResetFPS();
      Interact.ReplaceGameAssistant();
      Check.SetRandomSeed(102); 
      // Progress 417 equals the highest level this test opens; the others are 58, 82, 130, 271 and
      // 280.
      yield return Interact.UpdateProgress( 417, Interact.UpdateProgressClass.ScoreCreationType.Random );
      // Booster counts match the uses below: SuperCharmStar is applied twice, on levels 271 and
      // 280, and Arrow once, on level 130.
      yield return Interact.SetBoostersAmount( Boost.Type.IGBSuperCharmStar, 2 );
      yield return Interact.SetBoostersAmount( Boost.Type.IGBArrow, 1 );
      // The camera is centred on level 58 before the map click on it. Later levels use
      // MoveCameraToLevel and go straight to StartLevel, with no separate map click.
      Interact.CenterCameraToLevel(58);
      yield return MapLevelClick(58);
			yield return StartLevel();

			// On level 58 the assertions only require that the matched pieces are gone and that
			// the x2 glow on the multiplier slots is not active. The later levels instead wait for
			// that glow to turn on.
			yield return Interact.SwipeCell(6, 5, Interact.SwipeCellClass.SwipeDirection.Right);
			yield return Check.DoesNotExistOrDisabled( "Slots/Slot_5x4/SimpleChipWhite" );
			yield return Check.DoesNotExistOrDisabled( "Slots/Slot_4x4/Multiplier2X_4x4/multiplier_x2_glow");
			// Only this swipe is followed by an explicit field-animation wait, so the second swipe
			// starts on a settled board.
			yield return Wait.GameFieldAnimationComplete( 10f );
			yield return Interact.SwipeCell(3, 6, Interact.SwipeCellClass.SwipeDirection.Top);
			yield return Check.DoesNotExistOrDisabled( "Slots/Slot_4x5/SimpleChipOrange" );
			yield return Check.DoesNotExistOrDisabled( "Slots/Slot_3x4/Multiplier2X_3x4/multiplier_x2_glow");
			yield return Check.DoesNotExistOrDisabled( "Slots/Slot_4x4/Multiplier2X_4x4/multiplier_x2_glow");

      // Retry followed by StartLevel replays level 58 with a different opening swipe; no new seed
      // is set before this replay.
      yield return GameplayPauseQuiteRetry();
			yield return StartLevel();

			yield return Interact.SwipeCell(2, 6, Interact.SwipeCellClass.SwipeDirection.Right);
			yield return Check.DoesNotExistOrDisabled( "Slots/Slot_4x5/SimpleChipOrange" );
			yield return Check.DoesNotExistOrDisabled( "Slots/Slot_2x4/SimpleChipOrange" );
			yield return Check.DoesNotExistOrDisabled( "Slots/Slot_3x4/Multiplier2X_3x4/multiplier_x2_glow");
			yield return Check.DoesNotExistOrDisabled( "Slots/Slot_4x4/Multiplier2X_4x4/multiplier_x2_glow");
      
      yield return GameplayPauseQuiteRetry();
			yield return StartLevel();

			yield return Interact.SwipeCell(4, 3, Interact.SwipeCellClass.SwipeDirection.Top);
			yield return Check.DoesNotExistOrDisabled( "Slots/Slot_4x3/SimpleChipBlue" );
			yield return Check.DoesNotExistOrDisabled( "Slots/Slot_3x4/Multiplier2X_3x4/multiplier_x2_glow");
			yield return Check.DoesNotExistOrDisabled( "Slots/Slot_4x4/Multiplier2X_4x4/multiplier_x2_glow");
      
      yield return GameplayPauseQuiteRetry();

      // A new seed is set between the retry and the start. The checks at slots 6x1, 5x2 and 6x2
      // expect the specific colours this seed places there.
      Check.SetRandomSeed(122); 
			yield return StartLevel();

			yield return Interact.SwipeCell(6, 2, Interact.SwipeCellClass.SwipeDirection.Top);
			yield return Check.DoesNotExistOrDisabled( "Slots/Slot_6x1/SimpleChipOrange" );
			yield return Check.DoesNotExistOrDisabled( "Slots/Slot_5x2/SimpleChipBlue" );
			yield return Check.DoesNotExistOrDisabled( "Slots/Slot_6x2/Multiplier2X_6x2/multiplier_x2_glow");
      
      yield return GameplayPauseQuiteRetry();

      // Seed 102 is set again, the value used for the first attempt on this level, and the checks
      // return to slots 4x3, 4x4 and 4x5.
      Check.SetRandomSeed(102); 
			yield return StartLevel();

			yield return Interact.SwipeCell(7, 4, Interact.SwipeCellClass.SwipeDirection.Right);
      
      // Several checks repeat the 4x4 glow path. Each runs only after the one before it finishes,
      // so the glow is tested at successive points while the cascade plays out.
      yield return Check.DoesNotExistOrDisabled( "Slots/Slot_4x3/SimpleChipBlue" );
			yield return Check.DoesNotExistOrDisabled( "Slots/Slot_4x4/Multiplier2X_4x4/multiplier_x2_glow");
      
      yield return Check.DoesNotExistOrDisabled( "Slots/Slot_4x3/SimpleChipWhite" );
			yield return Check.DoesNotExistOrDisabled( "Slots/Slot_4x4/Multiplier2X_4x4/multiplier_x2_glow");
      yield return Check.DoesNotExistOrDisabled( "Slots/Slot_4x3/Chip_Blue" );
      yield return Check.DoesNotExistOrDisabled( "Slots/Slot_4x5/SimpleChipOrange" );
          yield return Check.DoesNotExistOrDisabled( "Slots/Slot_4x4/Multiplier2X_4x4/multiplier_x2_glow");
			// Closing with two true arguments ends level 58. Hearts are then set back to 5 before
			// the camera moves to level 82.
			yield return GameplayPauseQuiteClose( true, true );

      Interact.SetHearts( 5 );
      Check.SetRandomSeed(103); 
		  yield return Interact.MoveCameraToLevel( 82);
			yield return StartLevel();

      // Each swipe that passes false is followed by explicit Wait calls with 20 second timeouts,
      // and those waits carry the assertions.
      yield return Interact.SwipeCell(5, 3, Interact.SwipeCellClass.SwipeDirection.Top, false );
      // On level 82 the glow on 6x2 and a MultipliedPieceAnim clone on a neighbouring slot must
      // appear, and the CCBFile_1 label must reach 6 against a goal of 50.
      yield return Wait.ObjectEnabled( "Slots/Slot_6x2/Multiplier2X_6x2/multiplier_x2_glow", timeout: 20f );
      yield return Wait.ObjectEnabled( "Slots/Slot_6x3/MultipliedPieceAnim(Clone)/PIECE/SimpleChipWhite", timeout: 20f );
      yield return Wait.TextMeshProEquals( "UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_1/TargetPiece/CCLabelBMFontv2", "6/50", timeout: 20f );
			yield return GameplayPauseQuiteRetry();

		  yield return StartLevel();

      yield return Interact.SwipeCell(5, 3, Interact.SwipeCellClass.SwipeDirection.Right, false );
      yield return Wait.ObjectEnabled( "Slots/Slot_6x2/Multiplier2X_6x2/multiplier_x2_glow", timeout: 20f );
      yield return Wait.ObjectEnabled( "Slots/Slot_5x2/MultipliedPieceAnim(Clone)/PIECE/SimpleChipWhite", timeout: 20f );
      yield return Wait.TextMeshProEquals( "UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_1/TargetPiece/CCLabelBMFontv2", "8/50", timeout: 20f );

      // This check reads CCBFile rather than CCBFile_1. Each suffix is a separate target label, so
      // 16/50 here is a different counter from the 8/50 above.
      yield return Interact.SwipeCell(4, 4, Interact.SwipeCellClass.SwipeDirection.Right, false );
      yield return Wait.ObjectEnabled( "Slots/Slot_6x2/Multiplier2X_6x2/multiplier_x2_glow", timeout: 20f );
      yield return Wait.ObjectEnabled( "Slots/Slot_6x3/MultipliedPieceAnim(Clone)/PIECE/SimpleChipOrange", timeout: 20f );
      yield return Wait.TextMeshProEquals( "UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile/TargetPiece/CCLabelBMFontv2", "16/50", timeout: 20f );
      yield return GameplayPauseQuiteRetry();
      Check.SetRandomSeed(110); 
		  yield return StartLevel();

      // Seed 110 is set before this attempt only; the next replay starts without a new seed.
      yield return Interact.SwipeCell(4, 4, Interact.SwipeCellClass.SwipeDirection.Top, false );
      yield return Wait.ObjectEnabled( "Slots/Slot_1x2/Multiplier2X_1x2/multiplier_x2_glow", timeout: 20f );
      yield return Wait.ObjectEnabled( "Slots/Slot_1x3/MultipliedPieceAnim(Clone)/PIECE/SimpleChipWhite", timeout: 20f );
      yield return Wait.TextMeshProEquals( "UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_1/TargetPiece/CCLabelBMFontv2", "14/50", timeout: 20f );
			yield return GameplayPauseQuiteRetry();

		  yield return StartLevel();

      // This repeats the previous swipe, yet expects CCBFile_1 at 10/50 rather than 14/50,
      // followed by a longer cascade. The two runs are therefore not expected to produce the same
      // board.
      yield return Interact.SwipeCell(4, 4, Interact.SwipeCellClass.SwipeDirection.Top, false );
      yield return Wait.ObjectEnabled( "Slots/Slot_1x2/Multiplier2X_1x2/multiplier_x2_glow", timeout: 20f );
      yield return Wait.ObjectEnabled( "Slots/Slot_1x3/MultipliedPieceAnim(Clone)/PIECE/SimpleChipWhite", timeout: 20f );
      yield return Wait.TextMeshProEquals( "UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_1/TargetPiece/CCLabelBMFontv2", "10/50", timeout: 20f );

      // The cascade must light glows on both 1x2 and 6x2 and multiply further pieces. CCBFile_3
      // must read 6/85, which has a different goal from the other labels.
      yield return Wait.ObjectEnabled( "Slots/Slot_1x2/Multiplier2X_1x2/multiplier_x2_glow", timeout: 20f );
      yield return Wait.ObjectEnabled( "Slots/Slot_2x2/MultipliedPieceAnim(Clone)/PIECE/SimpleChipRed", timeout: 20f );
      yield return Wait.ObjectEnabled( "Slots/Slot_6x2/Multiplier2X_6x2/multiplier_x2_glow", timeout: 20f );
      yield return Wait.ObjectEnabled( "Slots/Slot_6x3/MultipliedPieceAnim(Clone)/PIECE/SimpleChipPurple", timeout: 20f );
      yield return Wait.TextMeshProEquals( "UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_2/TargetPiece/CCLabelBMFontv2", "10/50", timeout: 20f );
      yield return Wait.TextMeshProEquals( "UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_3/TargetPiece/CCLabelBMFontv2", "6/85", timeout: 20f );

      yield return Wait.ObjectEnabled( "Slots/Slot_1x2/Multiplier2X_1x2/multiplier_x2_glow", timeout: 20f );
      yield return Wait.ObjectEnabled( "Slots/Slot_1x3/MultipliedPieceAnim(Clone)/PIECE/SimpleChipOrange", timeout: 20f );
      yield return Wait.TextMeshProEquals( "UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile/TargetPiece/CCLabelBMFontv2", "10/50", timeout: 20f );
      yield return GameplayPauseQuiteRetry();

      Check.SetRandomSeed(131); 
		  yield return StartLevel();

      // A single upward swipe must produce multiplied pieces on two different slots next to the
      // 1x2 multiplier, with CCBFile and CCBFile_2 each at 6/50.
      yield return Interact.SwipeCell(3, 3, Interact.SwipeCellClass.SwipeDirection.Top, false );
      yield return Wait.ObjectEnabled( "Slots/Slot_1x2/Multiplier2X_1x2/multiplier_x2_glow", timeout: 20f );
      yield return Wait.ObjectEnabled( "Slots/Slot_2x2/MultipliedPieceAnim(Clone)/PIECE/SimpleChipOrange", timeout: 20f );
      yield return Wait.ObjectEnabled( "Slots/Slot_1x3/MultipliedPieceAnim(Clone)/PIECE/SimpleChipRed", timeout: 20f );

      yield return Wait.TextMeshProEquals( "UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile/TargetPiece/CCLabelBMFontv2", "6/50", timeout: 20f );
      yield return Wait.TextMeshProEquals( "UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_2/TargetPiece/CCLabelBMFontv2", "6/50", timeout: 20f );

      yield return GameplayPauseQuiteClose( true, true );

      Interact.SetHearts( 5 );
      Check.SetRandomSeed(113); 
		  // Level 130 has two adjacent multipliers, at 3x0 and 4x0. Each expected multiplied piece
		  // sits one row below its multiplier, at 3x1 and 4x1.
		  yield return Interact.MoveCameraToLevel( 130);
			yield return StartLevel();

      yield return Interact.SwipeCell(5, 2, Interact.SwipeCellClass.SwipeDirection.Right, false );
      yield return Wait.ObjectEnabled( "Slots/Slot_3x0/Multiplier2X_3x0/multiplier_x2_glow", timeout: 20f );
      yield return Wait.ObjectEnabled( "Slots/Slot_4x0/Multiplier2X_4x0/multiplier_x2_glow", timeout: 20f );
      yield return Wait.ObjectEnabled( "Slots/Slot_3x1/MultipliedPieceAnim(Clone)/PIECE/SimpleChipYellow", timeout: 20f );
      yield return Wait.ObjectEnabled( "Slots/Slot_4x1/MultipliedPieceAnim(Clone)/PIECE/SimpleChipYellow", timeout: 20f );
      yield return Wait.TextMeshProEquals( "UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_2/TargetPiece/CCLabelBMFontv2", "12/50", timeout: 20f );
			yield return GameplayPauseQuiteRetry();

		  yield return StartLevel();

      // This swipes the same cell upward instead of right. The same four objects are waited for,
      // but CCBFile_2 must reach 16/50 instead of 12/50.
      yield return Interact.SwipeCell(5, 2, Interact.SwipeCellClass.SwipeDirection.Top, false );
      yield return Wait.ObjectEnabled( "Slots/Slot_3x0/Multiplier2X_3x0/multiplier_x2_glow", timeout: 20f );
      yield return Wait.ObjectEnabled( "Slots/Slot_4x0/Multiplier2X_4x0/multiplier_x2_glow", timeout: 20f );
      yield return Wait.ObjectEnabled( "Slots/Slot_3x1/MultipliedPieceAnim(Clone)/PIECE/SimpleChipYellow", timeout: 20f );
      yield return Wait.ObjectEnabled( "Slots/Slot_4x1/MultipliedPieceAnim(Clone)/PIECE/SimpleChipYellow", timeout: 20f );
      yield return Wait.TextMeshProEquals( "UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_2/TargetPiece/CCLabelBMFontv2", "16/50", timeout: 20f );
      yield return GameplayPauseQuiteRetry();
      Check.SetRandomSeed(119); 
		  yield return StartLevel();

      // The first swipe omits the false argument and is followed directly by a second swipe; only
      // the second swipe's results are checked.
      yield return Interact.SwipeCell(2, 1, Interact.SwipeCellClass.SwipeDirection.Right);
      yield return Interact.SwipeCell(2, 2, Interact.SwipeCellClass.SwipeDirection.Right, false );
      yield return Wait.ObjectEnabled( "Slots/Slot_3x0/Multiplier2X_3x0/multiplier_x2_glow", timeout: 20f );
      yield return Wait.ObjectEnabled( "Slots/Slot_4x0/Multiplier2X_4x0/multiplier_x2_glow", timeout: 20f );
      yield return Wait.ObjectEnabled( "Slots/Slot_3x1/MultipliedPieceAnim(Clone)/PIECE/SimpleChipOrange", timeout: 20f );
      yield return Wait.ObjectEnabled( "Slots/Slot_4x1/MultipliedPieceAnim(Clone)/PIECE/SimpleChipOrange", timeout: 20f );
      yield return Wait.TextMeshProEquals( "UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_1/TargetPiece/CCLabelBMFontv2", "20/50", timeout: 20f );

      yield return GameplayPauseQuiteRetry();

      Check.SetRandomSeed(176); 
		  yield return StartLevel();

      
			// The arrow button is clicked before ApplyIGBArrow at cell 1,2. The swipe that follows
			// expects the same 20/50 on CCBFile_1 as the seed 119 attempt.
			yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_Arrow" );
      yield return Interact.ApplyIGBArrow( 1, 2, delay: 1f );

      yield return Interact.SwipeCell(3, 1, Interact.SwipeCellClass.SwipeDirection.Top, false );
      yield return Wait.ObjectEnabled( "Slots/Slot_3x0/Multiplier2X_3x0/multiplier_x2_glow", timeout: 20f );
      yield return Wait.ObjectEnabled( "Slots/Slot_4x0/Multiplier2X_4x0/multiplier_x2_glow", timeout: 20f );
      yield return Wait.ObjectEnabled( "Slots/Slot_3x1/MultipliedPieceAnim(Clone)/PIECE/SimpleChipOrange", timeout: 20f );
      yield return Wait.ObjectEnabled( "Slots/Slot_4x1/MultipliedPieceAnim(Clone)/PIECE/SimpleChipOrange", timeout: 20f );
      yield return Wait.TextMeshProEquals( "UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_1/TargetPiece/CCLabelBMFontv2", "20/50", timeout: 20f );
      yield return GameplayPauseQuiteClose( true, true );
      
      Check.SetRandomSeed(110); 
      yield return Interact.MoveCameraToLevel(417);
      yield return StartLevel();
      
      // On level 417 the two multipliers are stacked at 7x4 and 7x3, and the multiplied pieces
      // appear beside them at 6x4 and 6x3.
      yield return Interact.SwipeCell(6, 4, Interact.SwipeCellClass.SwipeDirection.Right, false );
      yield return Wait.ObjectEnabled( "Slots/Slot_7x4/Multiplier2X_7x4/multiplier_x2_glow", timeout: 20f );
      yield return Wait.ObjectEnabled( "Slots/Slot_7x3/Multiplier2X_7x3/multiplier_x2_glow", timeout: 20f );
      yield return Wait.ObjectEnabled( "Slots/Slot_6x3/MultipliedPieceAnim(Clone)/PIECE/SimpleChipOrange", timeout: 20f );
      yield return Wait.ObjectEnabled( "Slots/Slot_6x4/MultipliedPieceAnim(Clone)/PIECE/SimpleChipOrange", timeout: 20f );
      // The orange piece at 6x4 is first waited for and then must disappear within 20 seconds. The
      // next group of waits therefore sees a second round, with purple pieces on the same slots.
      yield return Check.DoesNotExistOrDisabled( "Slots/Slot_6x4/MultipliedPieceAnim(Clone)/PIECE/SimpleChipOrange", timeout: 20f );
      
      yield return Wait.ObjectEnabled( "Slots/Slot_7x4/Multiplier2X_7x4/multiplier_x2_glow", timeout: 20f );
      yield return Wait.ObjectEnabled( "Slots/Slot_7x3/Multiplier2X_7x3/multiplier_x2_glow", timeout: 20f );
      yield return Wait.ObjectEnabled( "Slots/Slot_6x3/MultipliedPieceAnim(Clone)/PIECE/SimpleChipPurple", timeout: 20f );
      yield return Wait.ObjectEnabled( "Slots/Slot_6x4/MultipliedPieceAnim(Clone)/PIECE/SimpleChipPurple", timeout: 20f );
      // NotEquals waits only until CCBFile_1 stops showing 15/100, whereas CCBFile_2 must reach
      // exactly 16/100.
      yield return Wait.TextMeshProNotEquals( "UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_1/TargetPiece/CCLabelBMFontv2", "15/100", timeout: 20f );
      yield return Wait.TextMeshProEquals( "UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_2/TargetPiece/CCLabelBMFontv2", "16/100", timeout: 20f );
      
      yield return GameplayPauseQuiteClose( true, true );
      
      Check.SetRandomSeed(104); 
      Interact.SetHearts( 5 );
      yield return Interact.MoveCameraToLevel(271);
      
      yield return StartLevel();

      // The first swipe has no wait after it. The second, from cell 1,3, is the one whose results
      // are checked at slots 1x1 and 0x1.
      yield return Interact.SwipeCell(5, 3, Interact.SwipeCellClass.SwipeDirection.Top );
      yield return Interact.SwipeCell(1, 3, Interact.SwipeCellClass.SwipeDirection.Right, false );

		  yield return Wait.ObjectEnabled( "Slots/Slot_1x1/Multiplier2X_1x1/multiplier_x2_glow", timeout: 20f );
      yield return Wait.ObjectEnabled( "Slots/Slot_0x1/MultipliedPieceAnim(Clone)/PIECE/SimpleChipYellow", timeout: 20f );
      yield return Wait.TextMeshProEquals( "UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile/TargetPiece/CCLabelBMFontv2", "12/60", timeout: 20f );
      yield return GameplayPauseQuiteRetry();

      Check.SetRandomSeed(107); 
		  yield return StartLevel();

      // This click passes an extra 2f argument, unlike the other booster clicks. SuperCharmStar is
      // then applied at cell 2,3 before the swipe.
      yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_SuperCharmStar", 2f );
      yield return Interact.ApplyIGBSuperCharmStar( 2, 3, delay: 1f );
      yield return Interact.SwipeCell(2, 7, Interact.SwipeCellClass.SwipeDirection.Right, false );

      yield return Wait.ObjectEnabled( "Slots/Slot_1x0/MultipliedPieceAnim(Clone)/PIECE/SimpleChipYellow", timeout: 20f );
      yield return Wait.TextMeshProEquals( "UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile/TargetPiece/CCLabelBMFontv2", "6/60", timeout: 20f );
      yield return GameplayPauseQuiteClose( true, true );

      Check.SetRandomSeed(108); 
      yield return Interact.MoveCameraToLevel(280);
      
      yield return StartLevel();

      yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_SuperCharmStar" );
      // The second SuperCharmStar use goes to cell 4,8 on level 280, which uses up the two set at
      // the start.
      yield return Interact.ApplyIGBSuperCharmStar( 4, 8, delay: 1f );
      yield return Interact.SwipeCell(2, 4, Interact.SwipeCellClass.SwipeDirection.Right, false );

		  // The multipliers sit at 6x2 and 6x4, with the multiplied orange piece between them at
		  // 6x3; the label must reach 18 against a goal of 115.
		  yield return Wait.ObjectEnabled( "Slots/Slot_6x2/Multiplier2X_6x2/multiplier_x2_glow", timeout: 20f );
      yield return Wait.ObjectEnabled( "Slots/Slot_6x4/Multiplier2X_6x4/multiplier_x2_glow", timeout: 20f );
      yield return Wait.ObjectEnabled( "Slots/Slot_6x3/MultipliedPieceAnim(Clone)/PIECE/SimpleChipOrange", timeout: 20f );
		  yield return Wait.TextMeshProEquals( "UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile/TargetPiece/CCLabelBMFontv2", "18/115", timeout: 20f );
      yield return GameplayPauseQuiteClose( true, true );

			// A one-second wait runs after the final close and before SaveFPS records the run
			// under the label below.
			yield return ( Wait.Seconds(1f) );
      Interact.SaveFPS( "Gameplay_GameSpecificPieces_Multiplier_C24378_check Multipliers doubles adjacent target match or double enchanted piece" );
		}


		[ Timeout ( 2000000 ) ]
    [ EditorResolution ( 750, 1334 ) ]
    	[ UnityTest ]
		public IEnumerator Gameplay_GameSpecificPieces_BarrelsFruit_Barrels_C24387()
		{
      // Progress is set to 79, the only level this test plays. Seed 103 is set before StartLevel,
      // and the swipes and slot waits below are fixed to the board they expect.
      yield return ResetState();
      Interact.ResetFPS();
      Interact.ReplaceGameAssistant();
      Check.SetRandomSeed(103); 
      yield return Interact.UpdateProgress( 79, Interact.UpdateProgressClass.ScoreCreationType.Random );
		  yield return Interact.MoveCameraToLevel( 79);
			yield return StartLevel();

			// Each swipe is followed by a wait, with the default timeout, for a Barrel or Fruit
			// clone at a given slot. No target counters are read in this test.
			yield return Interact.SwipeCell(7, 6, Interact.SwipeCellClass.SwipeDirection.Right);
			yield return Wait.ObjectEnabled( "Slots/Slot_7x5/Barrel" );

			yield return Interact.SwipeCell(3, 7, Interact.SwipeCellClass.SwipeDirection.Top);
			yield return Wait.ObjectEnabled( "Slots/Slot_2x4/Fruit(Clone)" );

			// This swipe expects two barrels side by side, at 4x2 and 5x2.
			yield return Interact.SwipeCell(4, 3, Interact.SwipeCellClass.SwipeDirection.Top);
			yield return Wait.ObjectEnabled( "Slots/Slot_4x2/Barrel" );
			yield return Wait.ObjectEnabled( "Slots/Slot_5x2/Barrel" );

			// The level is closed rather than retried, since only one attempt is played.
			yield return GameplayPauseQuiteClose( true, true );

			yield return ( Wait.Seconds(1f) );
      Interact.SaveFPS( "Gameplay_GameSpecificPieces_BarrelsFruit_Barrels_C24387_check Barrels are swapable, moved or fall " );
		}
		
	}
}
