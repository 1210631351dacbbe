/*
 * Plays level 81 with boosters stocked in advance and checks that the fruit target counter under
 * the board goes up as boosters clear pieces. Each step is a coroutine yielded in order, so the
 * state reset, progress and camera setup, booster amounts, map click and level start all finish
 * before the board is touched. Each booster use clicks its top-bar button and then applies the
 * booster at a board cell. The counter label is read by its full UI path. Frame-rate sampling is
 * reset at the start and saved under the test's name at the end.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using SyleRex;
using SyleRex.UITestTools;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

namespace GallaRia.AllFeatures
{
	public partial class Gameplay : TestBase
	{
		
		[UnityTest]
		[Ignore("Level changed")]
		[Timeout(2000000)]
		[EditorResolution(750, 1334)]
		public IEnumerator Gameplay_GameSpecificPieces_BarrelsFruit_Fruit_C24392()
		{
			yield return ResetState();
			Interact.ResetFPS();
			yield return Interact.UpdateProgress(81, Interact.UpdateProgressClass.ScoreCreationType.Random);
			Interact.CenterCameraToLevel(81);
		
			// Three arrows cover the three arrow uses below, and the single star covers its one
			// use.
			yield return Interact.SetBoostersAmount(Boost.Type.IGBArrow, 3);
			yield return Interact.SetBoostersAmount(Boost.Type.IGBSuperCharmStar, 1);

			yield return MapLevelClick(81);
			yield return StartLevel();
			
			// Click on Arrow Booster
			yield return Interact.ObsoleteWaitClickAndDelay ("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_Arrow", 0f, 20f);

            // Arrow Booster, one arrow
            yield return Interact.ApplyIGBArrow(8, 1, 10f, 1f);
            yield return Wait.TextMeshProEquals ("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_1/TargetPiece/CCLabelBMFontv2_1", "1/10", 20f, false, false);

            yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_Arrow", 0f, 20f);

            // Arrow Booster, two arrow's
            yield return Interact.ApplyIGBArrow(8, 7, 10f, 1f);

            // Click Star Booster and apply
			yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_SuperCharmStar", 0f, 20f);

            yield return Interact.ApplyIGBSuperCharmStar(8, 7, 10f, 1f);

            yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_Arrow", 0f, 20f);
			
			// Arrow Booster, three arrow's
			yield return Interact.ApplyIGBArrow(8, 5, 10f, 1f);
			// By this point the counter has passed its target of 10, so the wait expects "11/10".
			yield return Wait.TextMeshProEquals ("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_1/TargetPiece/CCLabelBMFontv2_1", "11/10", 20f, false, false);

			// close quit screen
			yield return Wait.ObjectEnabled("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_1/TargetPiece/check_mark", 20f, false);
			// The check mark next to the counter is awaited before GameplayPauseQuiteClose runs.
			yield return GameplayPauseQuiteClose(true, true);
			
			yield return Wait.Seconds(1f, false);
			Interact.SaveFPS("Gameplay_GameSpecificPieces_BarrelsFruit_Fruit_C24392_check Fruit Target Objective should increment appropriately");
		}
	}
}
