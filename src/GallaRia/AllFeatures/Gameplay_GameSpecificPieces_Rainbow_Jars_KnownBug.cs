/*
 * Runs one long Unity coroutine test that plays rainbow-jar levels under fixed random seeds and
 * asserts the text of jar labels and bottom-meter target counters at hard-coded scene paths. Each
 * attempt follows the same shape: optionally set a seed with Check.SetRandomSeed, optionally click
 * a booster, call StartLevel, then swipe or place boosters by grid cell. It then either waits for
 * a label with Wait.TextMeshProEquals or reads it once with Check.TextMeshProEquals. After
 * GameplayPauseQuiteRetry the next StartLevel runs with no camera move, while every change of
 * level goes through GameplayPauseQuiteClose and Interact.MoveCameraToLevel (115, then 213, 107,
 * 445 and 107 again). State carries across attempts: the seed changes only where the code sets it,
 * booster stocks are set once near the start, and hearts are set to 5 at intervals.
 */
using UnityEngine;
using System.Collections;
using SyleRex.UITestTools;
using UITestTools = SyleRex.UITestTools;
using Check=SyleRex.UITestTools.Check;
using Wait=SyleRex.UITestTools.Wait;
using Random=UnityEngine.Random;
using System;


namespace GallaRia.AllFeatures
{
	public partial class Gameplay : TestBase
	{
		/// <summary>
		/// The timeout covers the whole method, which is dozens of level attempts run back to back.
		/// The resolution attribute pins the editor view to 750 by 1334 for the entire run.
		/// </summary>
		[UITestTools.Timeout(2000000)]
		[EditorResolution(750,1334)]
		[UnityTest]
		// Gameplay_GameSpecificPieces_RainbowJars_C24396
		public IEnumerator Gameplay_GameSpecificPieces_RainbowJars_C24396() 
		{
			// ResetState is awaited before any seed, progress or booster setting, so those
			// settings are applied on top of the reset rather than being undone by it.
			yield return ResetState();

			// ResetFPS pairs with the SaveFPS call at the very end of the method, so the two
			// bracket the full sequence of attempts.
			Interact.ResetFPS();
			Interact.ReplaceGameAssistant();

			// Seed 102 is not set again until seed 129. The three attempts in between therefore
			// each start from whatever random state the previous attempt left. Their expected
			// labels 42, 41 and 40 depend on running them in exactly this order.
			UITestTools.Check.SetRandomSeed(102);

			// Progress is set to 213 before any level is opened. The camera is then centred on 115
			// and level 115 is clicked, so 115 is the first level played. Level 213 is only
			// reached later through MoveCameraToLevel.
			yield return Interact.UpdateProgress(213, Interact.UpdateProgressClass.ScoreCreationType.Random);
			Interact.CenterCameraToLevel(115);
			// Booster stocks are set here and never topped up. Arrow gets 5, and the
			// Btn_Boost_Arrow button is used exactly five times: once in the seed-129 attempt and
			// twice in each of the two seed-163 attempts. SuperCharmStar gets 5 and is applied
			// four times. The pre-game EnchanterWand button is clicked ten times in all.
			yield return Interact.SetBoostersAmount(Boost.Type.PGBMagicWand, 11);
			yield return Interact.SetBoostersAmount(Boost.Type.IGBSuperCharmStar, 5);
			yield return Interact.SetBoostersAmount(Boost.Type.IGBArrow, 5);
			yield return MapLevelClick(115);


			// Each attempt in this block is a single swipe on level 115 followed by a wait on the
			// Slot_1x4 jar label. A different move or seed shows up as a wait that never matches
			// its string.
			yield return StartLevel();
			yield return Interact.SwipeCell(2,4, Interact.SwipeCellClass.SwipeDirection.Right,true,1f);
			yield return Wait.TextMeshProEquals("Slots/Slot_1x4/RainbowJar_1x4/CCLabelBMFontv2", "42", 50);
			yield return GameplayPauseQuiteRetry();

			yield return StartLevel();
			yield return Interact.SwipeCell(3,4, Interact.SwipeCellClass.SwipeDirection.Top,true,1f);
			yield return Wait.TextMeshProEquals("Slots/Slot_1x4/RainbowJar_1x4/CCLabelBMFontv2", "41", 50);
			yield return GameplayPauseQuiteRetry();

			yield return StartLevel();
			yield return Interact.SwipeCell(3,4, Interact.SwipeCellClass.SwipeDirection.Right,true,1f);
			yield return Wait.TextMeshProEquals("Slots/Slot_1x4/RainbowJar_1x4/CCLabelBMFontv2", "40", 50);
			yield return GameplayPauseQuiteRetry();

			// For seed 129, the arrow button is clicked after StartLevel because its path lies
			// under the in-field top UI. The arrow is then placed at cell 1,6 before the swipe at
			// 3,6. The jar still expects 40.
			UITestTools.Check.SetRandomSeed(129);

			yield return StartLevel();
			// The click of Btn_Boost_Arrow must come before ApplyIGBArrow. Each later arrow
			// placement in the method is likewise preceded by its own click of this button.
			yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_Arrow",0f,20f);
			yield return Interact.ApplyIGBArrow(1,6,10f,1f);
			yield return Interact.SwipeCell(3,6, Interact.SwipeCellClass.SwipeDirection.Top,true,1f);
			yield return Wait.TextMeshProEquals("Slots/Slot_1x4/RainbowJar_1x4/CCLabelBMFontv2", "40", 50);
			yield return GameplayPauseQuiteRetry();

			// Seed 165 chains three swipes before a single wait. The expected 26 therefore
			// reflects all three moves together, not any one of them alone.
			UITestTools.Check.SetRandomSeed(165);
			yield return StartLevel();
			yield return Interact.SwipeCell(3,4, Interact.SwipeCellClass.SwipeDirection.Right,true,1f);
			yield return Interact.SwipeCell(3,5, Interact.SwipeCellClass.SwipeDirection.Top,true,1f);
			yield return Interact.SwipeCell(2,4, Interact.SwipeCellClass.SwipeDirection.Right,true,1f);

			yield return Wait.TextMeshProEquals("Slots/Slot_1x4/RainbowJar_1x4/CCLabelBMFontv2", "26", 50);
			yield return GameplayPauseQuiteRetry();
			// Hearts are set to 5 between groups of attempts, here after the seed-165 attempt and
			// before reseeding to 100.
			UITestTools.Interact.SetHearts(5);
			UITestTools.Check.SetRandomSeed(100);
			yield return StartLevel();
			yield return Interact.SwipeCell(1,6, Interact.SwipeCellClass.SwipeDirection.Right,true,1f);
			yield return Wait.TextMeshProEquals("Slots/Slot_1x4/RainbowJar_1x4/CCLabelBMFontv2", "39", 50);
			yield return GameplayPauseQuiteRetry();

			// Seed 147 is followed by three attempts with no reseed: swipes at 2,4, 3,3 and 3,4,
			// expecting 42, 41 and 40 on the jar and 0/30 on the first target counter.
			UITestTools.Check.SetRandomSeed(147);
			yield return StartLevel();
			yield return Interact.SwipeCell(2,4, Interact.SwipeCellClass.SwipeDirection.Right,true,1f);
			yield return Wait.TextMeshProEquals("Slots/Slot_1x4/RainbowJar_1x4/CCLabelBMFontv2", "42", 50);
			// Check.TextMeshProEquals is not yielded. It reads the counter once, right after the
			// jar wait has matched, with no retrying.
			Check.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile/TargetPiece/CCLabelBMFontv2", "0/30");
			yield return GameplayPauseQuiteRetry();

			yield return StartLevel();
			// This SwipeCell call omits the trailing true and 1f passed in most other swipes, as
			// does the swipe in the next attempt.
			yield return Interact.SwipeCell(3,3, Interact.SwipeCellClass.SwipeDirection.Top);
			yield return Wait.TextMeshProEquals("Slots/Slot_1x4/RainbowJar_1x4/CCLabelBMFontv2", "41", 50);
			Check.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile/TargetPiece/CCLabelBMFontv2", "0/30");
			yield return GameplayPauseQuiteRetry();

			yield return StartLevel();
			yield return Interact.SwipeCell(3,4, Interact.SwipeCellClass.SwipeDirection.Right);
			yield return Wait.TextMeshProEquals("Slots/Slot_1x4/RainbowJar_1x4/CCLabelBMFontv2", "40", 50);
			Check.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile/TargetPiece/CCLabelBMFontv2", "0/30");

			yield return GameplayPauseQuiteRetry();
			// Seed 156 checks the jar at Slot_6x4 instead of Slot_1x4, and the second target
			// counter, CCBFile_1, instead of the first.
			UITestTools.Check.SetRandomSeed(156);
			yield return StartLevel();
			yield return Interact.SwipeCell(7,6, Interact.SwipeCellClass.SwipeDirection.Right,true,1f);
			yield return Wait.TextMeshProEquals("Slots/Slot_6x4/RainbowJar_6x4/CCLabelBMFontv2", "40", 50);
			Check.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_1/TargetPiece/CCLabelBMFontv2", "0/30");

			yield return GameplayPauseQuiteRetry();
			// Hearts are set to 5 again before the seed-163 attempt.
			UITestTools.Interact.SetHearts(5);
			UITestTools.Check.SetRandomSeed(163);
			// Two arrow placements, at 7,7 and then 6,6, precede the swipe at 7,6. After the swipe
			// both target counters are read once and must still show 0/30.
			yield return StartLevel();
			yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_Arrow",0f,20f);
			yield return Interact.ApplyIGBArrow(7,7,10f,1f);

			yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_Arrow",0f,20f);
			yield return Interact.ApplyIGBArrow(6,6,10f,1f);


			yield return Interact.SwipeCell(7,6, Interact.SwipeCellClass.SwipeDirection.Right,true,1f);
			yield return Wait.TextMeshProEquals("Slots/Slot_6x4/RainbowJar_6x4/CCLabelBMFontv2", "39", 50);
			Check.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile/TargetPiece/CCLabelBMFontv2", "0/30");
			Check.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_1/TargetPiece/CCLabelBMFontv2", "0/30");

			yield return GameplayPauseQuiteRetry();

			// Seed 110 runs a single Top swipe at 1,4. It expects 39 on Slot_1x4 and 0/30 on both
			// counters; the wand group below compares against this.
			UITestTools.Check.SetRandomSeed(110);
			yield return StartLevel();
			yield return Interact.SwipeCell(1,4, Interact.SwipeCellClass.SwipeDirection.Top,true,1f);
			yield return Wait.TextMeshProEquals("Slots/Slot_1x4/RainbowJar_1x4/CCLabelBMFontv2", "39", 50);
			Check.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile/TargetPiece/CCLabelBMFontv2", "0/30");
			Check.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_1/TargetPiece/CCLabelBMFontv2", "0/30");
			yield return GameplayPauseQuiteRetry();

			/* enchanter wand */

			UITestTools.Check.SetRandomSeed(147);
			// The pre-game wand button lives under UI/StartLevel, so it is clicked before
			// StartLevel, and the click is repeated before every attempt in this group. Seed 147
			// set just above carries through the next two attempts without reseeding.
			yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)", 0f, 20f);

			yield return StartLevel();
			yield return Interact.SwipeCell(2,4, Interact.SwipeCellClass.SwipeDirection.Right,true,1f);
			// Compared with the seed-147 attempt without the wand, the same 2,4 Right swipe
			// expects 39 instead of 42 on the jar.
			yield return Wait.TextMeshProEquals("Slots/Slot_1x4/RainbowJar_1x4/CCLabelBMFontv2", "39", 50);
			// The counter is awaited here with Wait rather than read once with Check. A counter
			// that updates after the jar label has matched can therefore still pass within the
			// wait.
			yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile/TargetPiece/CCLabelBMFontv2", "0/30", 20);
			yield return GameplayPauseQuiteRetry();

			yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)", 0f, 20f);

			yield return StartLevel();
			yield return Interact.SwipeCell(3,3, Interact.SwipeCellClass.SwipeDirection.Top,true,1f);
			// With the wand, a Top swipe at 3,3 expects 25 on the jar and 3/30 on the counter. The
			// next attempt, a Right swipe at 3,4, expects 24 and 6/30.
			yield return Wait.TextMeshProEquals("Slots/Slot_1x4/RainbowJar_1x4/CCLabelBMFontv2", "25", 50);
			yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile/TargetPiece/CCLabelBMFontv2", "3/30", 20);
			yield return GameplayPauseQuiteRetry();

			yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)", 0f, 20f);

			yield return StartLevel();
			yield return Interact.SwipeCell(3,4, Interact.SwipeCellClass.SwipeDirection.Right,true,1f);
			yield return Wait.TextMeshProEquals("Slots/Slot_1x4/RainbowJar_1x4/CCLabelBMFontv2", "24", 50);
			yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile/TargetPiece/CCLabelBMFontv2", "6/30", 20);
			yield return GameplayPauseQuiteRetry();

			// Hearts are set to 5 and seed 156 is reused, so this attempt mirrors the earlier
			// seed-156 attempt, with the wand as the added step.
			UITestTools.Interact.SetHearts(5);
			UITestTools.Check.SetRandomSeed(156);
			yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)", 0f, 20f);

			yield return StartLevel();
			yield return Interact.SwipeCell(7,6, Interact.SwipeCellClass.SwipeDirection.Right,true,1f);
			// The same 7,6 Right swipe that expected 40 on Slot_6x4 and 0/30 on CCBFile_1 without
			// the wand expects 30 and 18/30 here.
			yield return Wait.TextMeshProEquals("Slots/Slot_6x4/RainbowJar_6x4/CCLabelBMFontv2", "30", 50);
			yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_1/TargetPiece/CCLabelBMFontv2", "18/30", 20);

			yield return GameplayPauseQuiteRetry();
			// Seed 163 repeats the two-arrow attempt with the wand clicked first.
			UITestTools.Check.SetRandomSeed(163);
			yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)", 0f, 20f);

			yield return StartLevel();
			yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_Arrow",0f,20f);
			yield return Interact.ApplyIGBArrow(7,7,10f,1f);

			yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_Arrow",0f,20f);
			yield return Interact.ApplyIGBArrow(6,6,10f,1f);

			yield return Interact.SwipeCell(7,6, Interact.SwipeCellClass.SwipeDirection.Right,true,1f);
			// With the wand, Slot_6x4 expects 33, against 39 in the seed-163 attempt without it,
			// while both counters are still read once as 0/30.
			yield return Wait.TextMeshProEquals("Slots/Slot_6x4/RainbowJar_6x4/CCLabelBMFontv2", "33", 50);
			Check.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile/TargetPiece/CCLabelBMFontv2", "0/30");
			Check.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_1/TargetPiece/CCLabelBMFontv2", "0/30");
			yield return GameplayPauseQuiteRetry();

			// Seed 110 with the wand repeats the 1,4 Top swipe. The jar expects 34, against 39
			// without the wand.
			UITestTools.Check.SetRandomSeed(110);
			yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)", 0f, 20f);

			yield return StartLevel();
			yield return Interact.SwipeCell(1,4, Interact.SwipeCellClass.SwipeDirection.Top,true,1f);
			yield return Wait.TextMeshProEquals("Slots/Slot_1x4/RainbowJar_1x4/CCLabelBMFontv2", "34", 50);
			Check.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile/TargetPiece/CCLabelBMFontv2", "0/30");
			Check.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_1/TargetPiece/CCLabelBMFontv2", "0/30");
			yield return GameplayPauseQuiteRetry();

			/* IGB SuperCharm Star */

			UITestTools.Check.SetRandomSeed(109);
			// In the SuperCharmStar section the star button is clicked after StartLevel, like the
			// arrow, and the star is applied to a cell before the swipe. Here it is placed at 2,4,
			// then cell 3,2 is swiped Top, and the jar expects 42.
			yield return StartLevel();
			yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_SuperCharmStar",0f,20f);
			yield return Interact.ApplyIGBSuperCharmStar(2,4,10f,1f);
			yield return Interact.SwipeCell(3,2, Interact.SwipeCellClass.SwipeDirection.Top,true,1f);
			yield return Wait.TextMeshProEquals("Slots/Slot_1x4/RainbowJar_1x4/CCLabelBMFontv2", "42", 50);

			yield return GameplayPauseQuiteRetry();

			// Seed 147 places the star at 6,5 and swipes Down at 3,4. It then checks Slot_6x4 for
			// 39 and the first counter for 6/30.
			UITestTools.Check.SetRandomSeed(147);
			yield return StartLevel();
			yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_SuperCharmStar",0f,20f);
			yield return Interact.ApplyIGBSuperCharmStar(6,5,10f,1f);
			yield return Interact.SwipeCell(3,4, Interact.SwipeCellClass.SwipeDirection.Down,true,1f);
			yield return Wait.TextMeshProEquals("Slots/Slot_6x4/RainbowJar_6x4/CCLabelBMFontv2", "39", 50);
			yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile/TargetPiece/CCLabelBMFontv2", "6/30", 20);

			// The attempt ends with GameplayPauseQuiteClose(true,true) instead of the retry call,
			// so the next attempts can run on level 213 after the camera move.
			yield return GameplayPauseQuiteClose(true,true);

			UITestTools.Interact.SetHearts(5);
			UITestTools.Check.SetRandomSeed(109);
			yield return Interact.MoveCameraToLevel(213,30,false);
			yield return StartLevel();
			yield return Interact.SwipeCell(5,3, Interact.SwipeCellClass.SwipeDirection.Top,true,1f);
			// On level 213 each attempt waits on three jar labels in sequence, so all three must
			// reach their values. The set of jars checked changes across attempts: 3x2, 3x4 and
			// 5x4 first, then 1x4 in place of 5x4, then 3x6 in place of 3x2.
			yield return Wait.TextMeshProEquals("Slots/Slot_3x2/RainbowJar_3x2/CCLabelBMFontv2", "12", 50);
			yield return Wait.TextMeshProEquals("Slots/Slot_3x4/RainbowJar_3x4/CCLabelBMFontv2", "47", 50);
			yield return Wait.TextMeshProEquals("Slots/Slot_5x4/RainbowJar_5x4/CCLabelBMFontv2", "12", 50);
			yield return GameplayPauseQuiteRetry();

			UITestTools.Interact.SetHearts(5);
			UITestTools.Check.SetRandomSeed(113);
			yield return StartLevel();
			yield return Interact.SwipeCell(3,4, Interact.SwipeCellClass.SwipeDirection.Top,true,1f);
			yield return Wait.TextMeshProEquals("Slots/Slot_3x2/RainbowJar_3x2/CCLabelBMFontv2", "11", 50);
			yield return Wait.TextMeshProEquals("Slots/Slot_3x4/RainbowJar_3x4/CCLabelBMFontv2", "46", 50);
			yield return Wait.TextMeshProEquals("Slots/Slot_1x4/RainbowJar_1x4/CCLabelBMFontv2", "11", 50);
			yield return GameplayPauseQuiteRetry();

			UITestTools.Check.SetRandomSeed(139);
			yield return StartLevel();
			yield return Interact.SwipeCell(2,6, Interact.SwipeCellClass.SwipeDirection.Right,true,1f);
			yield return Wait.TextMeshProEquals("Slots/Slot_3x6/RainbowJar_3x6/CCLabelBMFontv2", "10", 50);
			yield return Wait.TextMeshProEquals("Slots/Slot_3x4/RainbowJar_3x4/CCLabelBMFontv2", "45", 50);
			yield return Wait.TextMeshProEquals("Slots/Slot_1x4/RainbowJar_1x4/CCLabelBMFontv2", "10", 50);

			yield return GameplayPauseQuiteRetry();

			// There is no reseed before this attempt, so it continues from the state after the
			// seed-139 attempt. Its expected values 10, 45 and 10 equal the previous attempt's
			// values for the same three jars.
			yield return StartLevel();
			yield return Interact.SwipeCell(3,5, Interact.SwipeCellClass.SwipeDirection.Top,true,1f);
			yield return Wait.TextMeshProEquals("Slots/Slot_3x6/RainbowJar_3x6/CCLabelBMFontv2", "10", 50);
			yield return Wait.TextMeshProEquals("Slots/Slot_3x4/RainbowJar_3x4/CCLabelBMFontv2", "45", 50);
			yield return Wait.TextMeshProEquals("Slots/Slot_1x4/RainbowJar_1x4/CCLabelBMFontv2", "10", 50);
			yield return GameplayPauseQuiteRetry();

			// Seed 101 expects 47 on Slot_3x4, the same value as in the first level-213 attempt
			// under seed 109. The two attempts use different swipes.
			UITestTools.Check.SetRandomSeed(101);
			yield return StartLevel();
			yield return Interact.SwipeCell(3,6, Interact.SwipeCellClass.SwipeDirection.Right,true,1f);
			yield return Wait.TextMeshProEquals("Slots/Slot_3x6/RainbowJar_3x6/CCLabelBMFontv2", "9", 50);
			yield return Wait.TextMeshProEquals("Slots/Slot_3x4/RainbowJar_3x4/CCLabelBMFontv2", "47", 50);
			yield return Wait.TextMeshProEquals("Slots/Slot_5x4/RainbowJar_5x4/CCLabelBMFontv2", "12", 50);

			yield return GameplayPauseQuiteRetry();

			// Seed 123 is the last attempt on level 213. It expects 8, 43 and 8 before the level
			// is closed.
			UITestTools.Interact.SetHearts(5);
			UITestTools.Check.SetRandomSeed(123);
			yield return StartLevel();
			yield return Interact.SwipeCell(5,7, Interact.SwipeCellClass.SwipeDirection.Top,true,1f);
			yield return Wait.TextMeshProEquals("Slots/Slot_3x6/RainbowJar_3x6/CCLabelBMFontv2", "8", 50);
			yield return Wait.TextMeshProEquals("Slots/Slot_3x4/RainbowJar_3x4/CCLabelBMFontv2", "43", 50);
			yield return Wait.TextMeshProEquals("Slots/Slot_5x4/RainbowJar_5x4/CCLabelBMFontv2", "8", 50);

			yield return GameplayPauseQuiteClose(true,true);
			// The level changes to 107 under seed 110, and the attempt makes two swipes within one
			// StartLevel.
			UITestTools.Check.SetRandomSeed(110);
			yield return Interact.MoveCameraToLevel(107,30,false);
			yield return StartLevel();
			yield return Interact.SwipeCell(3,5, Interact.SwipeCellClass.SwipeDirection.Right,true,1f);
			// After the first swipe, jars 2x2 and 2x5 expect 20 and CCBFile_1 expects 0/25. After
			// the second swipe, jars 5x2 and 5x5 expect 20 and CCBFile_2 expects 0/25.
			yield return Wait.TextMeshProEquals("Slots/Slot_2x2/RainbowJar_2x2/CCLabelBMFontv2", "20", 50);
			yield return Wait.TextMeshProEquals("Slots/Slot_2x5/RainbowJar_2x5/CCLabelBMFontv2", "20", 50);
			yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_1/TargetPiece/CCLabelBMFontv2", "0/25", 20);

			yield return Interact.SwipeCell(4,2, Interact.SwipeCellClass.SwipeDirection.Top,true,1f);
			yield return Wait.TextMeshProEquals("Slots/Slot_5x2/RainbowJar_5x2/CCLabelBMFontv2", "20", 50);
			yield return Wait.TextMeshProEquals("Slots/Slot_5x5/RainbowJar_5x5/CCLabelBMFontv2", "20", 50);
			yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_2/TargetPiece/CCLabelBMFontv2", "0/25", 20);


			yield return GameplayPauseQuiteRetry();
			UITestTools.Check.SetRandomSeed(134);
			yield return StartLevel();
			yield return Interact.SwipeCell(2,5, Interact.SwipeCellClass.SwipeDirection.Top,true,1f);
			// From here on, jars are checked for being absent or disabled rather than for a label
			// value, each check yielded with 20 like the counter waits.
			yield return Check.DoesNotExistOrDisabled("Slots/Slot_0x2/RainbowJar_0x2",20);
			yield return Check.DoesNotExistOrDisabled("Slots/Slot_0x4/RainbowJar_0x4",20);
			yield return Check.DoesNotExistOrDisabled("Slots/Slot_3x3/RainbowJar_3x3",20);
			yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_2/TargetPiece/CCLabelBMFontv2", "0/25", 50);
			yield return GameplayPauseQuiteRetry();

			// Seed 228 swipes Right at 2,3. It then expects four jars gone, along the 0 column and
			// the 0 row of the slot names, and 0/25 on the first counter.
			UITestTools.Check.SetRandomSeed(228);
			yield return StartLevel();
			yield return Interact.SwipeCell(2,3, Interact.SwipeCellClass.SwipeDirection.Right,true,1f);
			yield return Check.DoesNotExistOrDisabled("Slots/Slot_0x0/RainbowJar_0x0",20);
			yield return Check.DoesNotExistOrDisabled("Slots/Slot_0x2/RainbowJar_0x2",20);
			yield return Check.DoesNotExistOrDisabled("Slots/Slot_0x4/RainbowJar_0x4",20);
			yield return Check.DoesNotExistOrDisabled("Slots/Slot_2x0/RainbowJar_2x0",20);
			yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile/TargetPiece/CCLabelBMFontv2", "0/25", 20);
			yield return GameplayPauseQuiteRetry();


			// Seed 134 is reused with a Top swipe at 2,4 instead of 2,5. This expects only the 0x4
			// and 3x3 jars gone, and checks two counters.
			UITestTools.Check.SetRandomSeed(134);
			yield return StartLevel();
			yield return Interact.SwipeCell(2,4, Interact.SwipeCellClass.SwipeDirection.Top,true,1f);
			yield return Check.DoesNotExistOrDisabled("Slots/Slot_0x4/RainbowJar_0x4",20);
			yield return Check.DoesNotExistOrDisabled("Slots/Slot_3x3/RainbowJar_3x3",20);
			yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile/TargetPiece/CCLabelBMFontv2", "0/25", 20);
			yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_2/TargetPiece/CCLabelBMFontv2", "0/25", 20);
			yield return GameplayPauseQuiteRetry();

			// Hearts are set to 5 before seed 128, whose Top swipe at 4,5 expects the 3x3 and 4x3
			// jars gone.
			UITestTools.Interact.SetHearts(5);
			UITestTools.Check.SetRandomSeed(128);
			yield return StartLevel();
			yield return Interact.SwipeCell(4,5, Interact.SwipeCellClass.SwipeDirection.Top,true,1f);
			yield return Check.DoesNotExistOrDisabled("Slots/Slot_3x3/RainbowJar_3x3",20);
			yield return Check.DoesNotExistOrDisabled("Slots/Slot_4x3/RainbowJar_4x3",20);
			yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile/TargetPiece/CCLabelBMFontv2", "0/25", 20);
			yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_1/TargetPiece/CCLabelBMFontv2", "0/25", 20);
			yield return GameplayPauseQuiteRetry();

			//PreGame Boosters

			UITestTools.Check.SetRandomSeed(110);
			// The wand group on level 107 replays earlier seeds with the wand clicked first. Seed
			// 110 repeats the 3,5 Right and 4,2 Top swipes, but now expects jars to disappear
			// where the run without the wand checked for labels of 20.
			yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)", 0f, 20f);
			
			yield return StartLevel();
			yield return Interact.SwipeCell(3,5, Interact.SwipeCellClass.SwipeDirection.Right,true,1f);
			yield return Check.DoesNotExistOrDisabled("Slots/Slot_3x3/RainbowJar_3x3",20);
			yield return Check.DoesNotExistOrDisabled("Slots/Slot_4x3/RainbowJar_4x3",20);
			yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_1/TargetPiece/CCLabelBMFontv2", "0/25", 20);

			yield return Interact.SwipeCell(4,2, Interact.SwipeCellClass.SwipeDirection.Top,true,1f);
			yield return Check.DoesNotExistOrDisabled("Slots/Slot_2x0/RainbowJar_2x0",20);
			yield return Check.DoesNotExistOrDisabled("Slots/Slot_5x0/RainbowJar_5x0",20);
			yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_1/TargetPiece/CCLabelBMFontv2", "0/25", 20);
			yield return GameplayPauseQuiteRetry();


			// Seed 134 with a Top swipe at 2,5 expects the same three jars gone and the same
			// CCBFile_2 0/25 as the run without the wand.
			UITestTools.Check.SetRandomSeed(134);
			yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)", 0f, 20f);
			yield return StartLevel();
			yield return Interact.SwipeCell(2,5, Interact.SwipeCellClass.SwipeDirection.Top,true,1f);
			yield return Check.DoesNotExistOrDisabled("Slots/Slot_0x2/RainbowJar_0x2",20);
			yield return Check.DoesNotExistOrDisabled("Slots/Slot_0x4/RainbowJar_0x4",20);
			yield return Check.DoesNotExistOrDisabled("Slots/Slot_3x3/RainbowJar_3x3",20);
			yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_2/TargetPiece/CCLabelBMFontv2", "0/25", 20);
			yield return GameplayPauseQuiteRetry();


			// Seed 228 with a Right swipe at 2,3 expects the same four jars gone as the run
			// without the wand.
			UITestTools.Check.SetRandomSeed(228);
			yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)", 0f, 20f);
			yield return StartLevel();
			yield return Interact.SwipeCell(2,3, Interact.SwipeCellClass.SwipeDirection.Right,true,1f);
			yield return Check.DoesNotExistOrDisabled("Slots/Slot_0x0/RainbowJar_0x0",20);
			yield return Check.DoesNotExistOrDisabled("Slots/Slot_0x2/RainbowJar_0x2",20);
			yield return Check.DoesNotExistOrDisabled("Slots/Slot_0x4/RainbowJar_0x4",20);
			yield return Check.DoesNotExistOrDisabled("Slots/Slot_2x0/RainbowJar_2x0",20);
			yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile/TargetPiece/CCLabelBMFontv2", "0/25", 20);
			yield return GameplayPauseQuiteRetry();


			// Seed 134 with a Top swipe at 2,4 matches the earlier run without the wand. This
			// attempt then closes the level so the camera can move to 445.
			UITestTools.Check.SetRandomSeed(134);
			yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)", 0f, 20f);
			yield return StartLevel();
			yield return Interact.SwipeCell(2,4, Interact.SwipeCellClass.SwipeDirection.Top,true,1f);
			yield return Check.DoesNotExistOrDisabled("Slots/Slot_0x4/RainbowJar_0x4",20);
			yield return Check.DoesNotExistOrDisabled("Slots/Slot_3x3/RainbowJar_3x3",20);
			yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile/TargetPiece/CCLabelBMFontv2", "0/25", 20);
			yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_2/TargetPiece/CCLabelBMFontv2", "0/25", 20);

			yield return GameplayPauseQuiteClose(true,true);


			UITestTools.Interact.SetHearts(5);
			UITestTools.Check.SetRandomSeed(102);
			// On level 445, a first swipe is followed by two SuperCharmStar placements, at 5,5 and
			// 5,6, within the same attempt. A final swipe at 3,5 then passes false and no delay
			// argument.
			yield return Interact.MoveCameraToLevel(445,30,false);
			yield return StartLevel();
			yield return Interact.SwipeCell(4,6, Interact.SwipeCellClass.SwipeDirection.Right,true,1f);
			//iGB superStar
			yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_SuperCharmStar",0f,20f);
			yield return Interact.ApplyIGBSuperCharmStar(5,5,10f,1f);
			yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_SuperCharmStar",0f,20f);
			yield return Interact.ApplyIGBSuperCharmStar(5,6,10f,1f);
			yield return Interact.SwipeCell(3,5, Interact.SwipeCellClass.SwipeDirection.Right,false);

			// The four waits run in order: Slot_4x3 must show 19 and Slot_5x3 must show 9, then 13
			// and 3. Each jar drops by 6 between the pairs (19 to 13, 9 to 3). Because the waits
			// are sequential, the first values must be seen before the later ones.
			yield return Wait.TextMeshProEquals("Slots/Slot_4x3/RainbowJar_4x3/CCLabelBMFontv2", "19", 20);
			yield return Wait.TextMeshProEquals("Slots/Slot_5x3/RainbowJar_5x3/CCLabelBMFontv2", "9", 20);

			yield return Wait.TextMeshProEquals("Slots/Slot_4x3/RainbowJar_4x3/CCLabelBMFontv2", "13", 20);
			yield return Wait.TextMeshProEquals("Slots/Slot_5x3/RainbowJar_5x3/CCLabelBMFontv2", "3", 20);

			yield return GameplayPauseQuiteClose(true,true);


			UITestTools.Check.SetRandomSeed(228);
			yield return Interact.MoveCameraToLevel(107,30,false);
			UITestTools.Check.SetRandomSeed(134);
			// This replays the seed-134 Top swipe at 2,5 on level 107. Beyond the same three
			// absent jars, it now waits on a fourth counter, CCBFile_3, expecting 0/4 rather than
			// the 0/25 seen on the other counters.
			yield return StartLevel();
			yield return Interact.SwipeCell(2,5, Interact.SwipeCellClass.SwipeDirection.Top,true,1f);
			yield return Check.DoesNotExistOrDisabled("Slots/Slot_0x2/RainbowJar_0x2",20);
			yield return Check.DoesNotExistOrDisabled("Slots/Slot_0x4/RainbowJar_0x4",20);
			yield return Check.DoesNotExistOrDisabled("Slots/Slot_3x3/RainbowJar_3x3",20);
			yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_3/TargetPiece/CCLabelBMFontv2", "0/4", 20);
			yield return GameplayPauseQuiteClose(true,true);


			// One further second passes after the final close before SaveFPS is called.
			yield return Wait.Seconds(1);

			// The string passed to SaveFPS carries the test id together with a sentence stating
			// the rule this run checks.
			Interact.SaveFPS("Gameplay_GameSpecificPieces_RainbowJars_C24396_check the Rainbow Jar Collection Value decreased by collection value of the adjacent match or double enchanted piece");
		}
	}//end of class Gameplay
}//end of GallaRia.AllFeatures
