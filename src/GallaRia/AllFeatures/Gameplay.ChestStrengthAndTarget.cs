/*
 * Two Unity play-mode tests drive the game through the SyleRex UI test helpers to check chests on
 * the board and in the level's target objectives. The first test chains many steps over levels 45,
 * 49, 74 and 391; most steps set a random seed, start the level, swipe cells or apply boosters at
 * fixed coordinates, wait for a chest tier object under a slot path, then pause and either retry
 * or close. The second stacks Arrow boosters on two cells of level 44 and follows the target
 * counter and check mark. Both tests are skipped by their Ignore attribute.
 */
namespace GallaRia.AllFeatures
{
    using System.Collections;
    using SyleRex.UITestTools;

    public partial class Gameplay : TestBase
    {
        /// <summary>
        /// All steps run in one coroutine and share state, so the seed, hearts and booster stock
        /// set by one step carry into the next unless a later step sets them again.
        /// </summary>
        [Timeout(2000000), EditorResolution(750, 1334), UnityTest, Ignore("Level changed")]
        public IEnumerator Gameplay_GameSpecificPieces_Chests_C24336()
        {
            //precondition
            yield return ResetState();
            // Paired with the SaveFPS call at the end of the method, so the two calls bracket the
            // whole run.
            Interact.ResetFPS();
            Interact.ReplaceGameAssistant();
            // The coordinates and slot paths in the first step below are tied to this seed, so
            // changing the seed means changing those values too.
            Check.SetRandomSeed(100);
            // Progress is set to 391, the highest of the levels this test opens (45, 49, 74 and
            // 391).
            yield return Interact.UpdateProgress(391);
            // The stock set here matches what the steps below use: five clicks on the pre-game
            // boost slot 2 button, two Arrow uses, and four SuperCharm Star uses.
            yield return Interact.SetBoostersAmount(Boost.Type.PGBMagicWand, 5);
            yield return Interact.SetBoostersAmount(Boost.Type.IGBArrow, 2);
            yield return Interact.SetBoostersAmount(Boost.Type.IGBSuperCharmStar, 4);
            yield return Interact.MoveCameraToLevel(45);

            //step
            yield return StartLevel();
            // Worked case: the swipes at (1,2), (1,2) and (2,3) expect the chest in Slot_1x1 to
            // show Tier2, then Tier3, then be gone, one change per swipe.
            yield return Interact.SwipeCell(1, 2, Interact.SwipeCellClass.SwipeDirection.Top ); //_chest green
            yield return Wait.ObjectEnabled("Slots/Slot_1x1/Chest_1x1/Chest_Tier2(Clone)");
            yield return Interact.SwipeCell(1, 2, Interact.SwipeCellClass.SwipeDirection.Top ); //_chest blue
            yield return Wait.ObjectEnabled("Slots/Slot_1x1/Chest_1x1/Chest_Tier3(Clone)");
            yield return Interact.SwipeCell(2, 3, Interact.SwipeCellClass.SwipeDirection.Top ); //_chest destroy
            yield return Check.DoesNotExistOrDisabled("Slots/Slot_1x1/Chest_1x1", 20f);
            // After a retry, the next step calls StartLevel without choosing a level again, so it
            // replays the same level with a new seed.
            yield return GameplayPauseQuiteRetry();

            //step
            Check.SetRandomSeed(103);
            yield return StartLevel();
            yield return Interact.SwipeCell(2, 4, Interact.SwipeCellClass.SwipeDirection.Right ); //_chest green
            yield return Wait.ObjectEnabled("Slots/Slot_1x1/Chest_1x1/Chest_Tier2(Clone)");
            yield return GameplayPauseQuiteRetry();

            //step
            Check.SetRandomSeed(141);
            yield return StartLevel();
            yield return Interact.SwipeCell(6, 6, Interact.SwipeCellClass.SwipeDirection.Top ); //_chest hor
            // The chest check comes only after both swipes, so it covers the combined result of
            // the two moves.
            yield return Interact.SwipeCell(4, 7, Interact.SwipeCellClass.SwipeDirection.Right ); //_chest possibility
            yield return Wait.ObjectEnabled("Slots/Slot_3x3/Chest_3x3/Chest_Tier2(Clone)");
            yield return GameplayPauseQuiteRetry();

            //step
            Check.SetRandomSeed(114);
            yield return StartLevel();
            yield return Interact.SwipeCell(3, 3, Interact.SwipeCellClass.SwipeDirection.Top ); //_chest ver
            yield return Interact.SwipeCell(1, 3, Interact.SwipeCellClass.SwipeDirection.Right ); //_chest ver
            yield return Wait.ObjectEnabled("Slots/Slot_1x1/Chest_1x1/Chest_Tier2(Clone)");
            yield return GameplayPauseQuiteRetry();

            //step
            Check.SetRandomSeed(101);
            yield return StartLevel();
            yield return Interact.SwipeCell(1, 4, Interact.SwipeCellClass.SwipeDirection.Right ); //_chest possibility
            yield return Wait.ObjectEnabled("Slots/Slot_1x1/Chest_1x1/Chest_Tier2(Clone)");
            yield return GameplayPauseQuiteRetry();

            //step
            Interact.SetHearts(5);
            Check.SetRandomSeed(100);
            yield return StartLevel();
            yield return Interact.SwipeCell(1, 3, Interact.SwipeCellClass.SwipeDirection.Right ); //3 match
            yield return Wait.ObjectEnabled("Slots/Slot_1x1/Chest_1x1/Chest_Tier3(Clone)");
            // After a close, the next step moves the camera to a level before starting it; every
            // step in this method that follows a close does this.
            yield return GameplayPauseQuiteClose();

            //precondition
            yield return Interact.MoveCameraToLevel(49);

            //step
            yield return StartLevel();
            yield return Interact.SwipeCell(2, 5, Interact.SwipeCellClass.SwipeDirection.Top ); //_chest ver
            yield return Wait.ObjectEnabled("Slots/Slot_0x4/Chest_0x4/Chest_Tier2(Clone)");
            yield return GameplayPauseQuiteRetry();

            //step
            Check.SetRandomSeed(209);
            yield return StartLevel();
            yield return Interact.SwipeCell(4, 4, Interact.SwipeCellClass.SwipeDirection.Top ); //_chest ver
            yield return Wait.ObjectEnabled("Slots/Slot_0x3/Chest_0x3/Chest_Tier2(Clone)");
            yield return GameplayPauseQuiteRetry();

            //step
            Check.SetRandomSeed(105);
            yield return StartLevel();
            yield return Interact.SwipeCell(4, 3, Interact.SwipeCellClass.SwipeDirection.Top ); //_chest hor
            // Unlike the other chest checks, this one waits for the tier object to be instantiated
            // rather than enabled.
            yield return Wait.ObjectInstantiated("Slots/Slot_3x6/Chest_3x6/Chest_Tier2(Clone)");
            yield return GameplayPauseQuiteRetry();

            //step
            Check.SetRandomSeed(202);
            yield return StartLevel();
            // Both swipes run before the check, and the Tier2 object in Slot_7x3 is expected only
            // after the second.
            yield return Interact.SwipeCell(5, 5, Interact.SwipeCellClass.SwipeDirection.Right ); //_chest non-target
            yield return Interact.SwipeCell(5, 4, Interact.SwipeCellClass.SwipeDirection.Top ); //_chest non-target
            yield return Wait.ObjectEnabled("Slots/Slot_7x3/Chest_7x3/Chest_Tier2(Clone)");
            yield return GameplayPauseQuiteClose();

            //step
            Interact.SetHearts(5);
            Check.SetRandomSeed(115);
            yield return Interact.MoveCameraToLevel(391);
            yield return StartLevel();
            // This swipe passes two extra arguments, false and 0f, which the earlier swipes do
            // not.
            yield return Interact.SwipeCell(8, 5, Interact.SwipeCellClass.SwipeDirection.Top, false, 0f ); //_chest epic
            // The checks run in order on the same slot: Tier2 must be enabled first, and only then
            // is Tier3 awaited.
            yield return Wait.ObjectEnabled("Slots/Slot_6x6/Chest_6x6/Chest_Tier2(Clone)");
            yield return Wait.ObjectEnabled("Slots/Slot_6x6/Chest_6x6/Chest_Tier3(Clone)");
            yield return GameplayPauseQuiteClose();

            //step
            Check.SetRandomSeed(114);
            yield return Interact.MoveCameraToLevel(74);
            yield return StartLevel();
            // Aply IGB 'Arrow'
            yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_Arrow");
            yield return Interact.ApplyIGBArrow(5, 8);
            yield return Interact.SwipeCell(5, 5, Interact.SwipeCellClass.SwipeDirection.Top ); //epic_chest match vertical combo
            yield return Wait.ObjectEnabled("Slots/Slot_5x5/Chest_5x5/Chest_Tier2(Clone)");
            yield return GameplayPauseQuiteClose();

            //step
            Check.SetRandomSeed(100);
            yield return Interact.MoveCameraToLevel(49);
            // Clicking the pre-game boost slot 2 button comes before StartLevel, so the booster is
            // chosen on the start screen; the steps that follow repeat this before each start.
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)");
            yield return StartLevel();
            yield return Interact.SwipeCell(2, 5, Interact.SwipeCellClass.SwipeDirection.Top ); //basic_chest ver
            yield return Wait.ObjectEnabled("Slots/Slot_0x4/Chest_0x4/Chest_Tier2(Clone)");
            yield return GameplayPauseQuiteRetry();

            //step
            Check.SetRandomSeed(209);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)");
            yield return StartLevel();
            yield return Interact.SwipeCell(4, 4, Interact.SwipeCellClass.SwipeDirection.Top ); //basic_chest ver
            yield return Wait.ObjectEnabled("Slots/Slot_0x3/Chest_0x3/Chest_Tier2(Clone)");
            yield return GameplayPauseQuiteRetry();

            //step
            Interact.SetHearts(5);
            Check.SetRandomSeed(105);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)");
            yield return StartLevel();
            yield return Interact.SwipeCell(4, 3, Interact.SwipeCellClass.SwipeDirection.Top ); //enchant_chest hor
            yield return Wait.ObjectEnabled("Slots/Slot_3x6/Chest_3x6/Chest_Tier2(Clone)");
            yield return GameplayPauseQuiteRetry();

            //step
            Check.SetRandomSeed(202);
            // This click passes extra values, 0f and 50f, unlike the other clicks on the same
            // button.
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)", 0f, 50f);
            yield return StartLevel();
            // A fixed five-second wait follows StartLevel here and in the next step before the
            // first swipe.
            yield return Wait.Seconds(5f);
            yield return Interact.SwipeCell(5, 5, Interact.SwipeCellClass.SwipeDirection.Right ); //enchant_chest non-target
            yield return Interact.SwipeCell(5, 4, Interact.SwipeCellClass.SwipeDirection.Top ); //enchant_chest non-target
            yield return Wait.ObjectEnabled("Slots/Slot_7x3/Chest_7x3/Chest_Tier2(Clone)");
            yield return GameplayPauseQuiteClose();

            //step
            Check.SetRandomSeed(115);
            yield return Interact.MoveCameraToLevel(391);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)");
            yield return StartLevel();
            yield return Wait.Seconds(5f);
            // Same cell, seed and two-tier check as the earlier level 391 step, but run with the
            // pre-game booster clicked first.
            yield return Interact.SwipeCell(8, 5, Interact.SwipeCellClass.SwipeDirection.Top, false, 0f ); //_chest epic hml
            yield return Wait.ObjectEnabled("Slots/Slot_6x6/Chest_6x6/Chest_Tier2(Clone)");
            yield return Wait.ObjectEnabled("Slots/Slot_6x6/Chest_6x6/Chest_Tier3(Clone)");
            yield return GameplayPauseQuiteClose();

            //step
            Check.SetRandomSeed(114);
            yield return Interact.MoveCameraToLevel(74);
            yield return StartLevel();
            // Aply IGB 'Arrow'
            yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_Arrow");
            // The Arrow goes in first, then two SuperCharm Star uses on (5,6) and (5,5), so the
            // swipe at (5,5) starts from all three changes.
            yield return Interact.ApplyIGBArrow(5, 8);
            // Aply IGB 'SuperCharm Star'
            yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_SuperCharmStar");
            yield return Interact.ApplyIGBSuperCharmStar(5, 6);
            //double ench piece
            // Aply IGB 'SuperCharm Star'
            yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_SuperCharmStar");
            yield return Interact.ApplyIGBSuperCharmStar(5, 5);
            //epic chest hor
            yield return Interact.SwipeCell(5, 5, Interact.SwipeCellClass.SwipeDirection.Top ); //double_enchant_chest match ver combo
            yield return Wait.ObjectEnabled("Slots/Slot_5x5/Chest_5x5/Chest_Tier2(Clone)");
            yield return GameplayPauseQuiteClose();

            //step
            Interact.SetHearts(5);
            // Seed 116 goes with the SuperCharm Star at (2,5) and the leaf animation on Slot_1x4.
            Check.SetRandomSeed(116);
            yield return Interact.MoveCameraToLevel(391);
            yield return StartLevel();
            // Aply IGB 'SuperCharm Star'
            yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_SuperCharmStar");
            yield return Interact.ApplyIGBSuperCharmStar(2, 5);
            // The enchant animation must appear before the swipe and be gone after it; only then
            // is the chest in Slot_0x4 checked.
            yield return Wait.ObjectEnabled("Slots/Slot_1x4/SimpleChipRed/piece/EnchantAnim_leaf(Clone)");
            yield return Interact.SwipeCell(4, 4, Interact.SwipeCellClass.SwipeDirection.Right ); //double_enchant_chest match ver combo
            yield return Check.DoesNotExistOrDisabled("Slots/Slot_1x4/SimpleChipRed/piece/EnchantAnim_leaf(Clone)", 20f);
            yield return Wait.ObjectEnabled("Slots/Slot_0x4/Chest_0x4/Chest_Tier2(Clone)");
            yield return GameplayPauseQuiteRetry();

            //step
            Check.SetRandomSeed(121);
            yield return StartLevel();
            // Aply IGB 'SuperCharm Star'
            yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_SuperCharmStar");
            yield return Interact.ApplyIGBSuperCharmStar(3, 6);
            // Two gem enchant animations, in Slot_1x6 and Slot_3x6, must both be enabled before
            // the swipe and both be gone after it, before the chest in Slot_2x6 is checked.
            yield return Wait.ObjectEnabled("Slots/Slot_1x6/SimpleChipBlue/piece/EnchantAnim_gem(Clone)");
            yield return Wait.ObjectEnabled("Slots/Slot_3x6/SimpleChipBlue/piece/EnchantAnim_gem(Clone)");
            yield return Interact.SwipeCell(4, 2, Interact.SwipeCellClass.SwipeDirection.Top ); //double_enchant_chest match hor combo
            yield return Check.DoesNotExistOrDisabled("Slots/Slot_1x6/SimpleChipBlue/piece/EnchantAnim_gem(Clone)", 20f);
            yield return Check.DoesNotExistOrDisabled("Slots/Slot_3x6/SimpleChipBlue/piece/EnchantAnim_gem(Clone)", 20f);
            yield return Wait.ObjectEnabled("Slots/Slot_2x6/Chest_2x6/Chest_Tier2(Clone)");
            yield return GameplayPauseQuiteClose();

            //step
            Check.SetRandomSeed(110);
            yield return Interact.MoveCameraToLevel(49);
            yield return StartLevel();
            // One swipe is expected to bring six chests, in Slot_5x1 down to Slot_1x1 plus
            // Slot_0x2, to Tier2; each slot is awaited in turn.
            yield return Interact.SwipeCell(4, 3, Interact.SwipeCellClass.SwipeDirection.Top ); //target_chest ver
            yield return Wait.ObjectEnabled("Slots/Slot_5x1/Chest_5x1/Chest_Tier2(Clone)");
            yield return Wait.ObjectEnabled("Slots/Slot_4x1/Chest_4x1/Chest_Tier2(Clone)");
            yield return Wait.ObjectEnabled("Slots/Slot_3x1/Chest_3x1/Chest_Tier2(Clone)");
            yield return Wait.ObjectEnabled("Slots/Slot_2x1/Chest_2x1/Chest_Tier2(Clone)");
            yield return Wait.ObjectEnabled("Slots/Slot_1x1/Chest_1x1/Chest_Tier2(Clone)");
            yield return Wait.ObjectEnabled("Slots/Slot_0x2/Chest_0x2/Chest_Tier2(Clone)");
            yield return GameplayPauseQuiteClose();

            //step
            yield return Wait.Seconds(1f);
            // The name passed to SaveFPS labels this run's result with the test case and what it
            // checks.
            Interact.SaveFPS("Gameplay_GameSpecificPieces_Chests_C24336_check adjacent match and special matches reduces Chest strenght with non-target, target, enchanted and double enchanted pieces");
        }

        /// <summary>
        /// Level 44 is used with six Arrow boosters, one for each ApplyIGBArrow call below, three
        /// per target cell.
        /// </summary>
        [Timeout(2000000), EditorResolution(750, 1334), UnityTest, Ignore("Level changed")]
        public IEnumerator Gameplay_GameSpecificPieces_Chests_C24337()
        {
            //precondition
            yield return ResetState();
            Interact.ResetFPS();
            yield return Interact.UpdateProgress(44);
            yield return Interact.SetBoostersAmount(Boost.Type.IGBArrow, 6);
            // Unlike MoveCameraToLevel, this camera call is not yielded; the map level is then
            // clicked directly.
            Interact.CenterCameraToLevel(44);
            yield return MapLevelClick(44);

            //step
            yield return StartLevel();
            // Checks that the third target slot, CCBFile_3, shows the chest_ui image before any
            // chest has been hit.
            Check.SourceImage("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_3/TargetPiece/Target", "chest_ui");
            // Aply IGB 'Arrow'
            yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_Arrow");
            // Worked case: three Arrows on (4,1) should bring the counter to 1/2 and remove the
            // chest in Slot_3x0, and three on (5,1) should bring it to 2/2 and remove the one in
            // Slot_4x0. Each checked slot is one lower in both coordinates than the Arrow target.
            yield return Interact.ApplyIGBArrow(4, 1);
            // Aply IGB 'Arrow'
            yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_Arrow");
            yield return Interact.ApplyIGBArrow(4, 1);
            // Aply IGB 'Arrow'
            yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_Arrow");
            yield return Interact.ApplyIGBArrow(4, 1);
            // The counter is read from the TextMeshPro label next to the target icon, so the text
            // must equal 1/2 exactly.
            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_3/TargetPiece/CCLabelBMFontv2", "1/2");
            yield return Check.DoesNotExistOrDisabled("Slots/Slot_3x0/Chest", 10f);
            // Aply IGB 'Arrow'
            yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_Arrow");
            yield return Interact.ApplyIGBArrow(5, 1);
            // Aply IGB 'Arrow'
            yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_Arrow");
            yield return Interact.ApplyIGBArrow(5, 1);
            // Aply IGB 'Arrow'
            yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_Arrow");
            yield return Interact.ApplyIGBArrow(5, 1);
            yield return Check.DoesNotExistOrDisabled("Slots/Slot_4x0/Chest", 10f);
            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_3/TargetPiece/CCLabelBMFontv2", "2/2");
            // The check mark is awaited only after the counter reads 2/2, so it covers the
            // completed objective.
            yield return Wait.ObjectEnabled("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_3/TargetPiece/check_mark");
            yield return GameplayPauseQuiteClose();

            //step
            yield return Wait.Seconds(1f);
            // Closes the pair started by ResetFPS at the top of this test.
            Interact.SaveFPS("Gameplay_GameSpecificPieces_Chests_C24337_check Chest icon appear correctly within Target Objectives, and changed to a checkmark when objective is completed");
        }
    }
}
