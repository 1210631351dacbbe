/*
 * A Unity UI test that plays a long chain of map levels with the magic wand pre-game boost
 * selected, then records frame-rate data. It first resets state, restarts FPS measurement, stocks
 * boosters, gold and hearts, and plays level 21 with the wand plus an in-game Super Volley. It
 * then plays level 18 with all three pre-game slots filled, checking the sound and intro
 * animations. After that, the same block repeats for each later level: set progress, seed the
 * random generator, move the camera to open the level, pick the wand in slot 2, press play and go,
 * wait for the field to settle, then quit through the pause menu. Every step is yielded in order,
 * so each wait must succeed before the next click is attempted.
 */
using System.Collections;
using GallaRia;
using SyleRex.UITestTools;
using static SyleRex.UITestTools.Check;
using static SyleRex.UITestTools.Interact;
using static SyleRex.UITestTools.Wait;

namespace GallaRia.AllFeatures
{
public partial class Gameplay : TestBase
{
	/// <summary>
	/// Timeout is in milliseconds, so 2000000 allows about 33 minutes for the whole chain of
	/// levels; the fixed 750x1334 resolution keeps the UI hierarchy paths used below on the same
	/// portrait layout.
	/// </summary>
	[Timeout(2000000), EditorResolution(750, 1334), UnityTest]
	public IEnumerator Gameplay_Boosts_BoostInGameActivation_PreGameBoosts_C23941()
	{
		// Yielded before any setup so the booster, currency and progress values set next are not
		// overwritten by leftover state.
		yield return ResetState();
		// Starts the FPS sampling window that SaveFPS closes at the very end, so the recorded
		// figures span every level played here.
		ResetFPS();
		ReplaceGameAssistant();
		// Only the first two level starts use the 3 Moves, Arrow Volley and Super Volley boosts,
		// so a stock of 2 each is enough. The wand is selected in 19 level starts, which the stock
		// of 50 covers.
		yield return SetBoostersAmount(Boost.Type.PGB3Moves, 2);
		yield return SetBoostersAmount(Boost.Type.PGBMagicWand, 50);
		yield return SetBoostersAmount(Boost.Type.PGBArrowVolley, 2);
		yield return SetBoostersAmount(Boost.Type.IGBSuperVolley, 2);
		SetGold(18);
		// Hearts are set well above the 19 level starts this test makes, so running out of lives
		// never blocks the start screen.
		SetHearts(50);
		// Progress must reach level 21 before its map node can be clicked. This first visit uses
		// MapLevelClick, while later visits open levels through MoveCameraToLevel.
		yield return UpdateProgress(21, UpdateProgressClass.ScoreCreationType.Random);
		yield return MapLevelClick(21);
		// Slot 2 holds the wand on the start screen; the full hierarchy path is matched, including
		// the "(Clone)" suffix of the instantiated button.
		yield return ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)", 0f, 20f);
		yield return ObsoleteWaitClickAndDelay(btn_play, 0f, 20f);
        yield return ObsoleteWaitClickAndDelay(btn_go, 0f, 20f);
		// Confirms the wand's pre-game effect has begun playing before the in-game boost is
		// pressed, so the two activations are checked in sequence.
		yield return AnimatorStateStarted("WandAnim(Clone)", "Cross Screen", 10f);
		// The in-game Super Volley button sits in the field's top UI, so it can only be found once
		// the level has loaded past the go button.
		yield return ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_SuperVolley", 0f, 20f);
		yield return GameFieldAnimationComplete(10f, true);
		// Leaves the level through the pause menu, returning to the map so the next progress
		// update and level start can proceed.
		yield return GameplayPauseQuiteClose(true, true);
		// Progress drops to 18 here, showing that UpdateProgress can move progress backward as
		// well as forward.
		yield return UpdateProgress(18, UpdateProgressClass.ScoreCreationType.Random);
		yield return MapLevelClick(18);
		// All three pre-game slots are filled for this level so their activation order can be
		// observed together in the following waits.
		yield return ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot1/Btn_PreGameBoost_3Moves(Clone)", 0f, 20f);
		yield return ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)", 0f, 20f);
		yield return ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot3/Btn_PreGameBoost_ArrowVolley(Clone)", 0f, 20f);
		yield return ObsoleteWaitClickAndDelay(btn_play, 0f, 20f);
		yield return ObsoleteWaitClickAndDelay(btn_go, 0f, 20f);
		// The sound check is created before the animator wait and only yielded after it, so it
		// keeps listening for up to 30 seconds while the wand animation plays.
		AbstractAsyncWaiter soundCheck = AsyncCheck.CheckSoundPlaying("enchanter_boost", 30f);
		yield return AnimatorStateStarted("WandAnim(Clone)", "Cross Screen", 10);
		yield return soundCheck;
		// The Arrow Volley intro and then the 3 Moves timeline are awaited after the wand, so a
		// different activation order fails the test at one of these waits.
		yield return AnimatorStateStarted("Arrow(Clone)", "Intro", 10);
		yield return AnimatorStateStarted("Boost_3Moves_Intro(Clone)", "Default Timeline", 20);
		yield return GameFieldAnimationComplete(10, true);
		yield return GameplayPauseQuiteClose(true, true);
		yield return UpdateProgress(21, UpdateProgressClass.ScoreCreationType.Random);
		// The seed is fixed before the level is opened, so each board is generated the same way on
		// every run of the test.
		SetRandomSeed(1);
		// Level 21 is played again with only the wand selected, now reached by moving the camera
		// rather than by clicking the map node.
		yield return MoveCameraToLevel(21, 30, false);
		yield return ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)", 0f, 20f);
		yield return ObsoleteWaitClickAndDelay(btn_play, 0f, 20f);
		yield return ObsoleteWaitClickAndDelay(btn_go, 0f, 20f);
		yield return GameFieldAnimationComplete(10f, true);
		yield return GameplayPauseQuiteClose(true, true);
		yield return UpdateProgress(27, UpdateProgressClass.ScoreCreationType.Random);
		SetRandomSeed(1);
		yield return MoveCameraToLevel(27, 30, false);
		yield return ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)", 0, 20);
		yield return ObsoleteWaitClickAndDelay(btn_play, 0, 20);
		yield return ObsoleteWaitClickAndDelay(btn_go, 0, 20);
		yield return GameFieldAnimationComplete(10, true);
		yield return GameplayPauseQuiteClose(true, true);
		yield return UpdateProgress(42, UpdateProgressClass.ScoreCreationType.Random);
		SetRandomSeed(1);
		yield return MoveCameraToLevel(42, 30, false);
		yield return ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)", 0, 20);
		yield return ObsoleteWaitClickAndDelay(btn_play, 0, 20);
		yield return ObsoleteWaitClickAndDelay(btn_go, 0, 20);
		yield return GameFieldAnimationComplete(10, true);
		yield return GameplayPauseQuiteClose(true, true);
		yield return UpdateProgress(57, UpdateProgressClass.ScoreCreationType.Random);
		SetRandomSeed(1);
		yield return MoveCameraToLevel(57, 30, false);
		// Level 57 is the only block that passes 2 seconds instead of 0 as the second argument,
		// for the wand, play and go clicks alike.
		yield return ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)", 2f, 20f);
		yield return ObsoleteWaitClickAndDelay(btn_play, 2f, 20f);
		yield return ObsoleteWaitClickAndDelay(btn_go, 2f, 20f);
		yield return GameFieldAnimationComplete(10, true);
		yield return GameplayPauseQuiteClose(true, true);
		yield return UpdateProgress(75, UpdateProgressClass.ScoreCreationType.Random);
		SetRandomSeed(1);
		yield return MoveCameraToLevel(75, 30, false);
		yield return ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)", 0, 20);
		yield return ObsoleteWaitClickAndDelay(btn_play, 0, 20);
		yield return ObsoleteWaitClickAndDelay(btn_go, 0, 20);
		yield return GameFieldAnimationComplete(10, true);
		yield return GameplayPauseQuiteClose(true, true);
		yield return UpdateProgress(102, UpdateProgressClass.ScoreCreationType.Random);
		SetRandomSeed(1);
		yield return MoveCameraToLevel(102, 30, false);
		yield return ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)", 0, 20);
		yield return ObsoleteWaitClickAndDelay(btn_play, 0, 20);
		yield return ObsoleteWaitClickAndDelay(btn_go, 0, 20);
		yield return GameFieldAnimationComplete(10, true);
		yield return GameplayPauseQuiteClose(true, true);
		yield return UpdateProgress(132, UpdateProgressClass.ScoreCreationType.Random);
		SetRandomSeed(1);
		yield return MoveCameraToLevel(132, 30, false);
		yield return ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)", 0, 20);
		yield return ObsoleteWaitClickAndDelay(btn_play, 0, 20);
		yield return ObsoleteWaitClickAndDelay(btn_go, 0, 20);
		yield return GameFieldAnimationComplete(10, true);
		yield return GameplayPauseQuiteClose(true, true);
		yield return UpdateProgress(147, UpdateProgressClass.ScoreCreationType.Random);
		// Level 147 uses seed 2 instead of the 1 used by most levels; levels 342 and 494 also use
		// 2, and level 372 uses 3.
		SetRandomSeed(2);
		yield return MoveCameraToLevel(147, 30, false);
		yield return ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)", 0f, 20f);
		yield return ObsoleteWaitClickAndDelay(btn_play, 0f, 20f);
		yield return ObsoleteWaitClickAndDelay(btn_go, 0f, 20f);
		yield return GameFieldAnimationComplete(10, true);
		yield return GameplayPauseQuiteClose(true, true);
		yield return UpdateProgress(162, UpdateProgressClass.ScoreCreationType.Random);
		SetRandomSeed(1);
		yield return MoveCameraToLevel(162, 30, false);
		yield return ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)", 0, 20);
		yield return ObsoleteWaitClickAndDelay(btn_play, 0, 20);
		yield return ObsoleteWaitClickAndDelay(btn_go, 0, 20);
		yield return GameFieldAnimationComplete(10, true);
		yield return GameplayPauseQuiteClose(true, true);
		yield return UpdateProgress(192, UpdateProgressClass.ScoreCreationType.Random);
		SetRandomSeed(1);
		yield return MoveCameraToLevel(192, 30, false);
		yield return ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)", 0f, 20f);
		yield return ObsoleteWaitClickAndDelay(btn_play, 0f, 20f);
		yield return ObsoleteWaitClickAndDelay(btn_go, 0f, 20f);
		yield return GameFieldAnimationComplete(10, true);
		yield return GameplayPauseQuiteClose(true, true);
		yield return UpdateProgress(252, UpdateProgressClass.ScoreCreationType.Random);
		SetRandomSeed(1);
		yield return MoveCameraToLevel(252, 30, false);
		yield return ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)", 0, 20);
		yield return ObsoleteWaitClickAndDelay(btn_play, 0, 20);
		yield return ObsoleteWaitClickAndDelay(btn_go, 0, 20);
		yield return GameFieldAnimationComplete(10, true);
		yield return GameplayPauseQuiteClose(true, true);
		// No UpdateProgress precedes this block, so progress is still at 252 from the previous
		// block while the already-passed level 225 is opened.
		SetRandomSeed(1);
		yield return MoveCameraToLevel(225, 30, false);
		yield return ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)", 0f, 20f);
		yield return ObsoleteWaitClickAndDelay(btn_play, 0f, 20f);
		yield return ObsoleteWaitClickAndDelay(btn_go, 0f, 20f);
		yield return GameFieldAnimationComplete(10f, true);
		yield return GameplayPauseQuiteClose(true, true);
		yield return UpdateProgress(282, UpdateProgressClass.ScoreCreationType.Random);
		SetRandomSeed(1);
		yield return MoveCameraToLevel(282, 30, false);
		yield return ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)", 0, 20);
		yield return ObsoleteWaitClickAndDelay(btn_play, 0, 20);
		yield return ObsoleteWaitClickAndDelay(btn_go, 0, 20);
		yield return GameFieldAnimationComplete(10, true);
		yield return GameplayPauseQuiteClose(true, true);
		yield return UpdateProgress(342, UpdateProgressClass.ScoreCreationType.Random);
		SetRandomSeed(2);
		yield return MoveCameraToLevel(342, 30, false);
		yield return ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)", 0, 20);
		yield return ObsoleteWaitClickAndDelay(btn_play, 0, 20);
		yield return ObsoleteWaitClickAndDelay(btn_go, 0, 20);
		yield return GameFieldAnimationComplete(10, true);
		yield return GameplayPauseQuiteClose(true, true);
		yield return UpdateProgress(372, UpdateProgressClass.ScoreCreationType.Random);
		SetRandomSeed(3);
		yield return MoveCameraToLevel(372, 30, false);
		yield return ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)", 0f, 20f);
		yield return ObsoleteWaitClickAndDelay(btn_play, 0f, 20f);
		yield return ObsoleteWaitClickAndDelay(btn_go, 0f, 20f);
		// Level 372 is the only level after the first two given 20 seconds for the field animation
		// instead of 10.
		yield return GameFieldAnimationComplete(20f, true);
		yield return GameplayPauseQuiteClose(true, true);
		yield return UpdateProgress(417, UpdateProgressClass.ScoreCreationType.Random);
		SetRandomSeed(1);
		// This call is not yielded, so the camera is placed at level 200 at once, before
		// MoveCameraToLevel scrolls on to 417.
		CenterCameraToLevel(200);
		yield return MoveCameraToLevel(417, 30, false);
		yield return ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)", 0f, 20f);
		yield return ObsoleteWaitClickAndDelay(btn_play, 0f, 20f);
		yield return ObsoleteWaitClickAndDelay(btn_go, 0f, 20f);
		yield return GameFieldAnimationComplete(10, true);
		yield return GameplayPauseQuiteClose(true, true);
		yield return UpdateProgress(494, UpdateProgressClass.ScoreCreationType.Random);
		SetRandomSeed(2);
		yield return MoveCameraToLevel(494, 30, false);
		yield return ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)", 0, 20);
		yield return ObsoleteWaitClickAndDelay(btn_play, 0, 20);
		yield return ObsoleteWaitClickAndDelay(btn_go, 0, 20);
		yield return GameFieldAnimationComplete(10f, true);
		yield return GameplayPauseQuiteClose(true, true);
		// A one-second pause after the last quit lets the map settle before FPS sampling ends.
		yield return Seconds(1f, false);
		// The label combines the test name and case id with a description, so the saved FPS
		// results can be told apart from other tests' output.
		SaveFPS("Gameplay_Boosts_BoostInGameActivation_PreGameBoosts_C23941_check Magic Wand PGB (prioritization, effects, target objects)");
	}
}
}
