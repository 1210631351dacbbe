/*
 * Plays one scripted run through levels 53, 94, 176, 94, 369, 94, 369, 94 and 53, in that order,
 * inside a single coroutine. Each block seeds the random source, starts the level, then swipes
 * cells or uses boosters at fixed coordinates. It then waits for an object path under "Slots/" to
 * be enabled, and leaves through GameplayPauseQuiteRetry, which restarts the same level, or
 * GameplayPauseQuiteClose, after which MoveCameraToLevel picks the next level. All state is
 * carried from block to block: seeds, booster stock and hearts, so inserting or dropping a step
 * shifts what every later block sees.
 */
using System;
using System.Collections;
using UnityEngine;
using SyleRex.UITestTools;
using System.Collections.Generic;
using Object = UnityEngine.Object;

namespace GallaRia.AllFeatures
{
    public partial class Gameplay : TestBase
    {
        /// <summary>
        /// Runs the test with a timeout argument of 2000000 and a 750 by 1334 editor resolution.
        /// The timeout is large because the whole scripted run below goes through one coroutine.
        /// </summary>
        [Timeout(2000000)] [EditorResolution(750, 1334)] [UnityTest]
        public IEnumerator Gameplay_GameSpecificPieces_Obstacles_C23998()
        {
            // Resets the game first, so the progress, boosters and hearts set below start from a
            // known state.
            yield return ResetState();
            // Pairs with SaveFPS at the very end, which stores the result under the long label.
            Interact.ResetFPS();
            Interact.ReplaceGameAssistant();
            Check.SetRandomSeed(105);
            // The first argument, 369, equals the highest level this test visits.
            yield return Interact.UpdateProgress(369, Interact.UpdateProgressClass.ScoreCreationType.Random);
            // Eight ApplyIGBArrow calls and two ApplyIGBSuperCharmStar calls appear below, equal
            // to the Arrow and SuperCharmStar amounts set here. Adding or removing those calls
            // means revisiting these numbers.
            yield return Interact.SetBoostersAmount(Boost.Type.PGBMagicWand, 8);
            yield return Interact.SetBoostersAmount(Boost.Type.IGBArrow, 8);
            yield return Interact.SetBoostersAmount(Boost.Type.IGBSuperCharmStar, 2);
            // Only the first level is entered through CenterCameraToLevel plus MapLevelClick.
            // Every later level change uses MoveCameraToLevel after a close.
            Interact.CenterCameraToLevel(53);
            yield return MapLevelClick(53);
            yield return StartLevel();
            yield return Interact.SwipeCell(1, 7, Interact.SwipeCellClass.SwipeDirection.Top);
            // Every wait in this test passes 20f as its limit. The run moves on only after the
            // named piece at that slot path is enabled.
            yield return Wait.ObjectEnabled("Slots/Slot_1x4/SimpleChipPurple", 20f);
            yield return Interact.SwipeCell(7, 2, Interact.SwipeCellClass.SwipeDirection.Right);
            yield return Wait.ObjectEnabled("Slots/Slot_6x3/Chip_Purple", 20f);
            yield return GameplayPauseQuiteClose();
            Check.SetRandomSeed(360);
            yield return Interact.MoveCameraToLevel(94);
            yield return StartLevel();
            yield return Interact.SwipeCell(4, 5, Interact.SwipeCellClass.SwipeDirection.Top);
            yield return Wait.ObjectEnabled("Slots/Slot_2x6/Obstacle_2x6/ObstacleTier2(Clone)", 20f);
            yield return GameplayPauseQuiteRetry();
            yield return StartLevel();
            yield return Interact.SwipeCell(4, 6, Interact.SwipeCellClass.SwipeDirection.Right);
            yield return Wait.ObjectEnabled("Slots/Slot_2x6/Obstacle_2x6/ObstacleTier2(Clone)", 20f);
            yield return GameplayPauseQuiteClose();
            Check.SetRandomSeed(132);
            yield return Interact.MoveCameraToLevel(176);
            yield return StartLevel();
            yield return Interact.SwipeCell(4, 3, Interact.SwipeCellClass.SwipeDirection.Top);
            yield return Wait.ObjectEnabled("Slots/Slot_5x2/Obstacle_5x2/ObstacleTier1(Clone)", 20f);
            yield return GameplayPauseQuiteRetry();
            Interact.SetHearts(5);
            Check.SetRandomSeed(103);
            yield return StartLevel();
            yield return Interact.SwipeCell(4, 6, Interact.SwipeCellClass.SwipeDirection.Right);
            yield return Wait.ObjectEnabled("Slots/Slot_6x4/Chip_Purple", 20f);
            yield return GameplayPauseQuiteClose();
            Check.SetRandomSeed(354);
            yield return Interact.MoveCameraToLevel(94);
            yield return StartLevel();
            yield return Interact.SwipeCell(5, 4, Interact.SwipeCellClass.SwipeDirection.Right);
            yield return Wait.ObjectEnabled("Slots/Slot_5x2/Obstacle_5x2/ObstacleTier2(Clone)", 20f);
            yield return GameplayPauseQuiteRetry();
            Check.SetRandomSeed(364);
            yield return StartLevel();
            yield return Interact.SwipeCell(4, 5, Interact.SwipeCellClass.SwipeDirection.Right);
            yield return Wait.ObjectEnabled("Slots/Slot_5x6/Obstacle_5x6/ObstacleTier2(Clone)", 20f);
            yield return GameplayPauseQuiteRetry();
            Check.SetRandomSeed(371);
            yield return StartLevel();
            // Clicks the Arrow button before each ApplyIGBArrow. The coordinates passed to the
            // apply call select the target.
            yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_Arrow");
            yield return Interact.ApplyIGBArrow(5, 6);
            yield return Interact.SwipeCell(4, 6, Interact.SwipeCellClass.SwipeDirection.Top);
            yield return Wait.ObjectEnabled("Slots/Slot_5x6/Obstacle_5x6/ObstacleTier2(Clone)", 20f);
            yield return GameplayPauseQuiteRetry();
            Check.SetRandomSeed(355);
            yield return StartLevel();
            yield return Interact.SwipeCell(4, 4, Interact.SwipeCellClass.SwipeDirection.Right);
            yield return Wait.ObjectEnabled("Slots/Slot_5x2/Obstacle_5x2/ObstacleTier2(Clone)", 20f);
            yield return GameplayPauseQuiteRetry();
            Interact.SetHearts(5);
            Check.SetRandomSeed(203);
            yield return StartLevel();
            yield return Interact.SwipeCell(5, 6, Interact.SwipeCellClass.SwipeDirection.Top);
            yield return Wait.ObjectEnabled("Slots/Slot_2x6/Obstacle_2x6/ObstacleTier1(Clone)", 20f);
            yield return GameplayPauseQuiteClose();
            Check.SetRandomSeed(155);
            yield return Interact.MoveCameraToLevel(369);
            yield return StartLevel();
            yield return Interact.SwipeCell(5, 6, Interact.SwipeCellClass.SwipeDirection.Top);
            yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_Arrow");
            yield return Interact.ApplyIGBArrow(2, 6);
            yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_Arrow");
            yield return Interact.ApplyIGBArrow(2, 5);
            yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_Arrow");
            yield return Interact.ApplyIGBArrow(2, 5);
            yield return Interact.SwipeCell(2, 5, Interact.SwipeCellClass.SwipeDirection.Right);
            yield return Wait.ObjectEnabled("Slots/Slot_1x2/Chip_Green", 20f);
            yield return GameplayPauseQuiteClose();
            Check.SetRandomSeed(354);
            yield return Interact.MoveCameraToLevel(94);
            // The pre-game button is clicked before StartLevel, while the level's start UI path
            // "UI/StartLevel/PreGameBoosts" is the target.
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)");
            yield return StartLevel();
            yield return Interact.SwipeCell(5, 4, Interact.SwipeCellClass.SwipeDirection.Right);
            yield return Wait.ObjectEnabled("Slots/Slot_5x2/Obstacle_5x2/ObstacleTier2(Clone)", 20f);
            yield return GameplayPauseQuiteRetry();
            Check.SetRandomSeed(364);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)");
            yield return StartLevel();
            yield return Interact.SwipeCell(4, 5, Interact.SwipeCellClass.SwipeDirection.Right);
            yield return Wait.ObjectEnabled("Slots/Slot_5x6/Obstacle_5x6/ObstacleTier2(Clone)", 20f);
            yield return GameplayPauseQuiteRetry();
            Check.SetRandomSeed(371);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)");
            yield return StartLevel();
            yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_Arrow");
            yield return Interact.ApplyIGBArrow(5, 6);
            yield return Interact.SwipeCell(4, 6, Interact.SwipeCellClass.SwipeDirection.Top);
            yield return Wait.ObjectEnabled("Slots/Slot_5x6/Obstacle_5x6/ObstacleTier1(Clone)", 20f);
            yield return GameplayPauseQuiteRetry();
            Interact.SetHearts(5);
            Check.SetRandomSeed(355);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)");
            yield return StartLevel();
            yield return Interact.SwipeCell(4, 4, Interact.SwipeCellClass.SwipeDirection.Right);
            yield return Wait.ObjectEnabled("Slots/Slot_5x2/Obstacle_5x2/ObstacleTier2(Clone)", 20f);
            yield return GameplayPauseQuiteRetry();
            // Seed 177 and the swipe at (5, 3) appear only in this enchanted block. It closes
            // level 94 while the obstacle at Slot_5x6 is at ObstacleTier1.
            Check.SetRandomSeed(177);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)");
            yield return StartLevel();
            yield return Interact.SwipeCell(5, 3, Interact.SwipeCellClass.SwipeDirection.Top);
            yield return Wait.ObjectEnabled("Slots/Slot_5x6/Obstacle_5x6/ObstacleTier1(Clone)", 20f);
            yield return GameplayPauseQuiteClose();
            Check.SetRandomSeed(155);
            yield return Interact.MoveCameraToLevel(369);
            yield return StartLevel();
            yield return Interact.SwipeCell(5, 6, Interact.SwipeCellClass.SwipeDirection.Top);
            yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_Arrow");
            yield return Interact.ApplyIGBArrow(2, 6);
            yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_Arrow");
            yield return Interact.ApplyIGBArrow(2, 5);
            yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_Arrow");
            yield return Interact.ApplyIGBArrow(2, 5);
            // The SuperCharmStar button is clicked before each ApplyIGBSuperCharmStar call, in the
            // same way the Arrow button is.
            yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_SuperCharmStar");
            yield return Interact.ApplyIGBSuperCharmStar(2, 4);
            yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_SuperCharmStar");
            yield return Interact.ApplyIGBSuperCharmStar(3, 4);
            yield return Interact.SwipeCell(2, 5, Interact.SwipeCellClass.SwipeDirection.Right);
            yield return Wait.ObjectEnabled("Slots/Slot_1x2/Chip_Green", 20f);
            yield return GameplayPauseQuiteClose();
            Check.SetRandomSeed(182);
            yield return Interact.MoveCameraToLevel(94);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)");
            yield return StartLevel();
            yield return Wait.ObjectEnabled("Slots/Slot_1x6/SimpleChipYellow/piece/EnchantAnim_honey(Clone)", 20f);
            yield return Wait.ObjectEnabled("Slots/Slot_2x5/SimpleChipYellow/piece/EnchantAnim_honey(Clone)", 20f);
            yield return Interact.SwipeCell(5, 6, Interact.SwipeCellClass.SwipeDirection.Right, false, 0f);
            yield return Check.DoesNotExistOrDisabled("Slots/Slot_1x6/SimpleChipYellow/piece/EnchantAnim_honey(Clone)", 20f);
            yield return Check.DoesNotExistOrDisabled("Slots/Slot_2x5/SimpleChipYellow/piece/EnchantAnim_honey(Clone)", 20f);
            yield return Wait.ObjectEnabled("Slots/Slot_2x6/Obstacle_2x6/ObstacleTier2(Clone)", 20f);
            yield return Wait.ObjectEnabled("Slots/Slot_3x2/SimpleChipWhite/piece/EnchantAnim_cloud(Clone)", 20f);
            yield return Interact.SwipeCell(3, 6, Interact.SwipeCellClass.SwipeDirection.Right, false, 0f);
            yield return Check.DoesNotExistOrDisabled("Slots/Slot_3x2/SimpleChipWhite/piece/EnchantAnim_cloud(Clone)", 20f);
            yield return Wait.ObjectEnabled("Slots/Slot_2x2/Obstacle_2x2/ObstacleTier2(Clone)", 20f);
            yield return GameplayPauseQuiteClose();
            // Level 53 is visited again with seed 101 and a swipe at (1, 5). The first visit used
            // seed 105 and a swipe at (1, 7).
            Check.SetRandomSeed(101);
            yield return Interact.MoveCameraToLevel(53);
            yield return StartLevel();
            yield return Interact.SwipeCell(1, 5, Interact.SwipeCellClass.SwipeDirection.Top);
            yield return Wait.ObjectEnabled("Slots/Slot_1x4/SimpleChipWhite", 20f);
            yield return Wait.ObjectEnabled("Slots/Slot_1x3/SimpleChipYellow", 20f);
            yield return GameplayPauseQuiteClose();
            // Waits one second after the last close before SaveFPS records the run.
            yield return Wait.Seconds(1f);
            Interact.SaveFPS("Gameplay_GameSpecificPieces_Obstacles_C23998_check adjacent match and special matches reduces Obstacle strenght with non-target, target, enchanted and double enchanted pieces");
        }
    }
}
