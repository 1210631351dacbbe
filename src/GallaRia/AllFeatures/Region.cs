/*
 * Exercises the level map through UI test coroutines. The tests cover the region gate, level dot
 * states and dialogs near the last level, star award animations and sounds, and a check after
 * Facebook login. They also cover the last-level dialog and map interactivity. Most tests set
 * progress with UpdateProgress, open a level with MapLevelClick or MapButtonWaitDelayAndClick, and
 * play it with StartLevel and CompleteLevelAfterSeconds. They then check scene objects by
 * hierarchy path built from TestBase members such as map_regions, maxlevel and
 * btn_levelSuccessNext. Sound checks are created before the click that should trigger the sound
 * and yielded afterward, so the sound can be caught while other steps run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using SyleRex.UITestTools;
using Check = SyleRex.UITestTools.Check;

namespace GallaRia.AllFeatures
{
	public class Region : TestBase
	{
		[UnityTest]
		[Timeout( 2000000 )]
		[EditorResolution( 750, 1334 )]
		public IEnumerator Region_Map_C25621()
		{
			yield return ResetState();
			Interact.ResetFPS();
			yield return Interact.UpdateProgress( 25, Interact.UpdateProgressClass.ScoreCreationType.Random );
			// CenterCameraToLevel is called without yield, so the five-second wait that follows is
			// the only pause before the gate check.
			Interact.CenterCameraToLevel( 25 );
			yield return Wait.Seconds( 5 );
			// The Region2 cloud gate must be enabled while level 25 is unfinished. It must be
			// disabled once the level is completed and the ten-second wait has passed.
			Check.IsEnable( map_regions + "/Region2/CloudGate" );
			yield return MapLevelClick( 25 );
			yield return StartLevel();
			yield return GameplayCompleteLevelMap();
			yield return Wait.Seconds( 10 );
			Check.IsDisable( map_regions + "/Region2/CloudGate" );
			yield return Wait.Seconds( 1 );
			Interact.SaveFPS( "Region_Map_C25621_check that after completion the last level of a region there should be no episode lock between Region 1 and 2." );
		}

		[UnityTest]
		[Timeout( 2000000 )]
		[EditorResolution( 750, 1334 )]
		public IEnumerator Region_Map_C25694()
		{
			yield return ResetState();
			Interact.ResetFPS();
			// OpenLastLevel runs before the progress update. The test then works with the
			// third-to-last, second-to-last and last levels and their paths, all taken from
			// TestBase.
			Interact.ReplaceGameAssistant();
			yield return OpenLastLevel();
			yield return Interact.UpdateProgress( thirdtolastlevel, Interact.UpdateProgressClass.ScoreCreationType.Random );
			Interact.CenterCameraToLevel( thirdtolastlevel );
			yield return Interact.MapButtonWaitDelayAndClick( thirdtolastlevelpath, 0 );
			yield return StartLevel();
			// After completion with 3 as the argument, the later checks expect this level's dot in
			// its gold form, with LevelStars and the gold ring under LevelDot_UnlockedGold.
			yield return Interact.CompleteLevelAfterSeconds( 3 );
			yield return Interact.ObsoleteWaitClickAndDelay( btn_levelSuccessNext );
			yield return Interact.MapButtonWaitDelayAndClick( thirdtolastlevelpath, 0 );
			yield return Interact.ObsoleteWaitClickAndDelay( btn_startLevelClose );
			Check.CheckEnabled( thirdtolastlevelpath + "/LevelDot_UnlockedGold(Clone)/stars node/LevelStars", true );
			Check.CheckEnabled( thirdtolastlevelpath + "/LevelDot_UnlockedGold(Clone)/level_dot_ring_gold", true );
			// The next level's dot is expected to reach the animator state "active blue resting",
			// with 30 as the limit.
			yield return Check.AnimatorStateStarted( secondtolastlevelpath + "/LevelDot_Active(Clone)", "active blue resting", 30 );
			yield return Interact.MapButtonWaitDelayAndClick( thirdtolastlevelpath, 0 );
			// Clicking each dot and matching the dialog title checks that the dot opens its own
			// level and not a neighbour. For example, the third-to-last dot must show "LEVEL "
			// followed by thirdtolastlevel.
			yield return Wait.TextMeshProEquals( dialog_startLevelTitle, "LEVEL " + thirdtolastlevel );
			yield return Interact.ObsoleteWaitClickAndDelay( btn_startLevelClose );
			yield return Interact.MapButtonWaitDelayAndClick( secondtolastlevelpath, 0 );
			yield return Wait.TextMeshProEquals( dialog_startLevelTitle, "LEVEL " + secondtolastlevel );
			yield return Interact.ObsoleteWaitClickAndDelay( btn_startLevelClose );
			// Progress moves to maxlevel so its dot is the last one started and completed.
			yield return Interact.UpdateProgress( maxlevel, Interact.UpdateProgressClass.ScoreCreationType.Random );
			yield return Interact.MapButtonWaitDelayAndClick( maxlevelpath, 0 );
			yield return StartLevel();
			yield return Wait.GameFieldAnimationComplete();
			yield return Interact.CompleteLevelAfterSeconds( 2 );
			yield return Interact.ObsoleteWaitClickAndDelay( btn_levelSuccessNext );
			yield return Wait.Seconds( 1 );
			Interact.SaveFPS( "Region_Map_C25694_check level nods for previous, current and next levels" );
		}

		[UnityTest]
		[Timeout( 2000000 )]
		[EditorResolution( 750, 1334 )]
		public IEnumerator Region_Map_C25695()
		{
			yield return ResetState();
			Interact.ResetFPS();
			yield return Interact.UpdateProgress( 9, Interact.UpdateProgressClass.ScoreCreationType.Random );
			yield return MapLevelClick( 9 );
			yield return StartLevel();
			yield return Interact.CompleteLevelAfterSeconds( 1 );
			// The sound check is armed before Next is clicked and awaited only after the animator
			// check, so the star sound is looked for across the click and the map animation.
			AbstractAsyncWaiter soundCheck = AsyncCheck.CheckSoundPlaying( "map_1stars_earned", 30 );
			yield return Interact.ObsoleteWaitClickAndDelay( btn_levelSuccessNext );
			// In every round the seconds passed to CompleteLevelAfterSeconds match the stars
			// expected: 1 gives "1 star awarded", 2 gives "2 stars awarded" and 3 gives "3 stars
			// awarded". Three-star rounds look under LevelDot_AwardedGold, the others under
			// LevelDot_Awarded.
			yield return Check.AnimatorStateStarted( "Map/AvatarMovement/LevelDot_Awarded(Clone)/stars node/LevelStars", "1 star awarded", 30 );
			yield return soundCheck;
			// Progress is set to 9 again before most replays, so level 9 is played from the same
			// point. Some rounds skip this and replay straight after the previous round.
			yield return Interact.UpdateProgress( 9, Interact.UpdateProgressClass.ScoreCreationType.Random );
			yield return MapLevelClick( 9 );
			yield return StartLevel();
			yield return Interact.CompleteLevelAfterSeconds( 2 );
			soundCheck = AsyncCheck.CheckSoundPlaying( "map_2stars_earned", 30 );
			yield return Interact.ObsoleteWaitClickAndDelay( btn_levelSuccessNext );
			yield return Check.AnimatorStateStarted( "Map/AvatarMovement/LevelDot_Awarded(Clone)/stars node/LevelStars", "2 stars awarded", 30 );
			yield return soundCheck;
			yield return Interact.UpdateProgress( 9, Interact.UpdateProgressClass.ScoreCreationType.Random );
			yield return MapLevelClick( 9 );
			yield return StartLevel();
			yield return Interact.CompleteLevelAfterSeconds( 3 );
			soundCheck = AsyncCheck.CheckSoundPlaying( "map_3stars_earned", 30 );
			yield return Interact.ObsoleteWaitClickAndDelay( btn_levelSuccessNext );
			yield return Check.AnimatorStateStarted( "Map/AvatarMovement/LevelDot_AwardedGold(Clone)/stars node/LevelStars", "3 stars awarded", 30 );
			yield return soundCheck;
			yield return Interact.UpdateProgress( 9, Interact.UpdateProgressClass.ScoreCreationType.Random );
			yield return MapLevelClick( 9 );
			yield return StartLevel();
			yield return Interact.CompleteLevelAfterSeconds( 1 );
			soundCheck = AsyncCheck.CheckSoundPlaying( "map_1stars_earned", 30 );
			yield return Interact.ObsoleteWaitClickAndDelay( btn_levelSuccessNext );
			yield return Check.AnimatorStateStarted( "Map/AvatarMovement/LevelDot_Awarded(Clone)/stars node/LevelStars", "1 star awarded", 30 );
			yield return soundCheck;
			// This replay follows a 1-star round without a progress update. Its 2-star animation
			// is checked on the level 9 dot under the Region1 buttons instead of under
			// AvatarMovement.
			yield return MapLevelClick( 9 );
			yield return StartLevel();
			yield return Interact.CompleteLevelAfterSeconds( 2 );
			soundCheck = AsyncCheck.CheckSoundPlaying( "map_2stars_earned", 30 );
			yield return Interact.ObsoleteWaitClickAndDelay( btn_levelSuccessNext );
			yield return Check.AnimatorStateStarted( map_regions + @"/Region1/Buttons/9/LevelDot_Unlocked(Clone)/stars node/LevelStars", "2 stars awarded", 30 );
			yield return soundCheck;
			yield return Interact.UpdateProgress( 9, Interact.UpdateProgressClass.ScoreCreationType.Random );
			yield return MapLevelClick( 9 );
			yield return StartLevel();
			yield return Interact.CompleteLevelAfterSeconds( 1 );
			soundCheck = AsyncCheck.CheckSoundPlaying( "map_1stars_earned", 30 );
			yield return Interact.ObsoleteWaitClickAndDelay( btn_levelSuccessNext );
			yield return Check.AnimatorStateStarted( "Map/AvatarMovement/LevelDot_Awarded(Clone)/stars node/LevelStars", "1 star awarded", 30 );
			yield return soundCheck;
			yield return MapLevelClick( 9 );
			yield return StartLevel();
			yield return Interact.CompleteLevelAfterSeconds( 3 );
			soundCheck = AsyncCheck.CheckSoundPlaying( "map_3stars_earned", 30 );
			yield return Interact.ObsoleteWaitClickAndDelay( btn_levelSuccessNext );
			yield return Check.AnimatorStateStarted( "Map/AvatarMovement/LevelDot_AwardedGold(Clone)/stars node/LevelStars", "3 stars awarded", 30 );
			yield return soundCheck;
			yield return Interact.UpdateProgress( 9, Interact.UpdateProgressClass.ScoreCreationType.Random );
			yield return MapLevelClick( 9 );
			yield return StartLevel();
			yield return Interact.CompleteLevelAfterSeconds( 2 );
			soundCheck = AsyncCheck.CheckSoundPlaying( "map_2stars_earned", 30 );
			yield return Interact.ObsoleteWaitClickAndDelay( btn_levelSuccessNext );
			yield return Check.AnimatorStateStarted( "Map/AvatarMovement/LevelDot_Awarded(Clone)/stars node/LevelStars", "2 stars awarded", 30 );
			yield return soundCheck;
			yield return MapLevelClick( 9 );
			yield return StartLevel();
			yield return Interact.CompleteLevelAfterSeconds( 3 );
			soundCheck = AsyncCheck.CheckSoundPlaying( "map_3stars_earned", 30 );
			yield return Interact.ObsoleteWaitClickAndDelay( btn_levelSuccessNext );
			yield return Check.AnimatorStateStarted( "Map/AvatarMovement/LevelDot_AwardedGold(Clone)/stars node/LevelStars", "3 stars awarded", 30 );
			yield return soundCheck;
			yield return Wait.Seconds( 1 );
			Interact.SaveFPS( "Region_Map_C25695_check for earning stars, sfx and animation" );
		}

		[UnityTest]
		[Timeout( 2000000 )]
		[EditorResolution( 750, 1334 )]
		public IEnumerator Region_Map_C25696()
		{
			yield return ResetState();
			Interact.ResetFPS();
			yield return Interact.UpdateProgress( 20, Interact.UpdateProgressClass.ScoreCreationType.Random );
			Interact.CenterCameraToLevel( 20 );
			// Progress and camera are set to level 20 before logging in with arguments 2 and 1.
			// The only check is that the AvatarMovement object is enabled afterward.
			yield return LoginToFB( 2, 1 );
			Check.CheckEnabled( @"Map/AvatarMovement", true );
			yield return Wait.Seconds( 1 );
			Interact.SaveFPS( "Region_Map_C25696_check that friend's thumbnail displayed on map" );
		}

		[UnityTest]
		[Timeout( 2000000 )]
		[EditorResolution( 750, 1334 )]
		public IEnumerator Region_Map_C26248()
		{
			yield return ResetState();
			Interact.ResetFPS();
			Interact.ReplaceGameAssistant();
			yield return OpenLastLevel();
			// Level maxlevel is completed twice. The first pass checks the Coming Soon dialog and
			// presses its yes button, and the second presses the no button under CCBFile_1, so
			// both answers are exercised.
			yield return Interact.UpdateProgress( maxlevel, Interact.UpdateProgressClass.ScoreCreationType.Random );
			Interact.CenterCameraToLevel( maxlevel );
			yield return Interact.MapButtonWaitDelayAndClick( maxlevelpath, 0 );
			yield return StartLevel();
			yield return Wait.GameFieldAnimationComplete();
			yield return Interact.CompleteLevelAfterSeconds( 3 );
			yield return Interact.ObsoleteWaitClickAndDelay( btn_levelSuccessNext );
			yield return CheckDialogComingSoon();
			yield return Interact.ObsoleteWaitClickAndDelay( @"UI/LastLevelPN_Dialog/CCBFile/Btn_LastLevelPN_yes" );
			yield return Interact.UpdateProgress( maxlevel, Interact.UpdateProgressClass.ScoreCreationType.Random );
			yield return Interact.MapButtonWaitDelayAndClick( maxlevelpath, 0 );
			yield return StartLevel();
			yield return Wait.GameFieldAnimationComplete();
			yield return Interact.CompleteLevelAfterSeconds( 3 );
			yield return Interact.ObsoleteWaitClickAndDelay( btn_levelSuccessNext );
			yield return Interact.ObsoleteWaitClickAndDelay( @"UI/LastLevelPN_Dialog/CCBFile_1/Btn_LastLevelPN_no" );
			yield return Wait.Seconds( 1 );
			Interact.SaveFPS( "Region_Map_C26248_check Coming Soon dialog after complition last available level" );
		}

		[UnityTest]
		[Timeout( 2000000 )]
		[EditorResolution( 750, 1334 )]
		public IEnumerator Region_Map_C26324()
		{
			yield return ResetState();
			Interact.ResetFPS();
			yield return MapLevelClick( 1 );
			// The button sound check starts before the close click that should produce it and is
			// yielded after it, with 30 as its limit.
			AbstractAsyncWaiter soundCheck = AsyncCheck.CheckSoundPlaying( "button", 30 );
			yield return Interact.ObsoleteWaitClickAndDelay( btn_startLevelClose );
			yield return soundCheck;
			yield return Wait.Seconds( 1 );
			Interact.SaveFPS( "Region_Map_C26324_check that map button play sfx on hit" );
		}

		[UnityTest]
		[Timeout( 2000000 )]
		[EditorResolution( 750, 1334 )]
		public IEnumerator Region_Map_C26333()
		{
			yield return ResetState();
			Interact.ResetFPS();
			// Levels 27 and 29 are played back to back. The final Next click passes 2 as its
			// second argument, while the click after level 27 leaves that argument at its default.
			yield return Interact.UpdateProgress( 27, Interact.UpdateProgressClass.ScoreCreationType.Random );
			yield return MapLevelClick( 27 );
			yield return StartLevel();
			yield return Interact.CompleteLevelAfterSeconds(2);
			yield return Interact.ObsoleteWaitClickAndDelay( btn_levelSuccessNext );
			yield return Interact.UpdateProgress( 29, Interact.UpdateProgressClass.ScoreCreationType.Random );
			yield return MapLevelClick( 29 );
			yield return StartLevel();
			yield return Interact.CompleteLevelAfterSeconds( 2 );
			yield return Interact.ObsoleteWaitClickAndDelay( btn_levelSuccessNext, 2 );
			yield return Wait.Seconds( 1 );
			Interact.SaveFPS( "Region_Map_C26333_check interactivity on map" );
		}
	}
}
