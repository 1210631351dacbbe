/*
 * Drives the game's UI through four coroutine tests in the partial Gameplay test class, each
 * starting from ResetState and yielding Interact, Wait and Check helpers one after another so
 * every step finishes before the next begins. The first test, marked Ignore, chains many rounds on
 * levels 299, 288 and 307. A typical round sets a random seed, starts a level, waits for a
 * BuriedCrystal object under a named slot, makes a swipe or uses a booster, waits for Chip_Blue
 * under the same slot, and then leaves through a pause-menu helper. The other three tests each
 * open one level. They check that the fourth target slot shows one expected sprite on the start
 * popup, challenge details, board meter, pause screen and failure screen, and that the meter
 * counter starts at zero. FPS sampling is reset at the start of every test and saved under a
 * descriptive label at its end.
 */
using System;
using System.Collections;
using SyleRex.UITestTools;
using GallaRia;
using SyleRex;

namespace GallaRia.AllFeatures
{
    public partial class Gameplay : TestBase
    {

        /// <summary>
        /// The Ignore attribute keeps the runner from executing this test, and the Timeout of
        /// 2000000 ms (about 33 minutes) covers the long chain of rounds below. Most rounds start a
        /// level, wait for a buried crystal in a slot, make one move, and then require a blue chip
        /// in that slot, which is how the test sees the crystal replaced. Rounds end with
        /// GameplayPauseQuiteRetry, or with GameplayPauseQuiteClose where the next round moves the
        /// camera to another level or the test ends.
        /// </summary>
        [Timeout(2000000)]
        [EditorResolution(750, 1334)]
        [UnityTest][Ignore("Level changed")]
        public IEnumerator Gameplay_GameSpecificPieces_BuriedCrystals_C25445 ()
        {

            // Clears state left by earlier tests. FPS counting restarts on the next line, and the
            // SaveFPS call at the end stores the figure for the whole run.
            yield return ResetState ();
            Interact.ResetFPS();
            Interact.ReplaceGameAssistant();
            // The seed is set before a StartLevel, and the fixed cell coordinates and slot paths
            // used in that round are tied to it. The rounds with no SetRandomSeed ahead of them
            // (the second, the eighth, the fourteenth and the last) each follow a round on the
            // same level.
            Check.SetRandomSeed(104);
            // Progress is set to 307, the highest of the three levels this test opens (299, 288
            // and 307).
            yield return Interact.UpdateProgress(307, Interact.UpdateProgressClass.ScoreCreationType.Random);
            // These amounts equal the uses below. The arrow button is clicked three times and the
            // super charm star twice, and the wand amount of six equals the six clicks on the
            // enchanter wand pre-game boost slot.
            yield return Interact.SetBoostersAmount(Boost.Type.PGBMagicWand, 6);
            yield return Interact.SetBoostersAmount(Boost.Type.IGBArrow, 3);
            yield return Interact.SetBoostersAmount(Boost.Type.IGBSuperCharmStar, 2);
            // The camera is centred on level 299 before the map click. Later level switches use
            // the yielded MoveCameraToLevel instead.
            Interact.CenterCameraToLevel(299);
            yield return MapLevelClick(299);
            yield return StartLevel();

            // The buried crystal in slot 1x2 gets up to 10 seconds to appear. After the swipe, the
            // same slot must hold a blue chip, which confirms the crystal was turned into a basic
            // one.
            yield return Wait.ObjectEnabled("Slots/Slot_1x2/BuriedCrystal", 10f, ignoreTimeScale: false);
            yield return Interact.SwipeCell(4, 4, Interact.SwipeCellClass.SwipeDirection.Right);
            yield return Wait.ObjectEnabled("Slots/Slot_1x2/Chip_Blue", 10f, ignoreTimeScale: false);
            // The next round calls StartLevel directly, with no camera move or map click in
            // between.
            yield return GameplayPauseQuiteRetry();

            // No seed is set here. This replay waits 20 seconds instead of 10 and swipes the same
            // cell 4,4 upward instead of to the right.
            yield return StartLevel();
            // Level with complex mesh
            yield return Wait.ObjectEnabled("Slots/Slot_1x2/BuriedCrystal", 20f, ignoreTimeScale: false);
            yield return Interact.SwipeCell(4, 4, Interact.SwipeCellClass.SwipeDirection.Top);
            yield return Wait.ObjectEnabled("Slots/Slot_1x2/Chip_Blue", 20f, ignoreTimeScale: false);
            yield return GameplayPauseQuiteRetry();

            Check.SetRandomSeed(166);
            yield return StartLevel();
            yield return Wait.ObjectEnabled("Slots/Slot_1x2/BuriedCrystal", 20f, ignoreTimeScale: false);
            // Both slots, 1x2 and 6x2, must hold buried crystals before the single swipe, and both
            // must show blue chips after it.
            yield return Wait.ObjectEnabled("Slots/Slot_6x2/BuriedCrystal", 20f, ignoreTimeScale: false);
            // match 3 on the right
            yield return Interact.SwipeCell(5, 2, Interact.SwipeCellClass.SwipeDirection.Top);
            yield return Wait.ObjectEnabled("Slots/Slot_1x2/Chip_Blue", 20f, ignoreTimeScale: false);
            yield return Wait.ObjectEnabled("Slots/Slot_6x2/Chip_Blue", 20f, ignoreTimeScale: false);
            yield return GameplayPauseQuiteRetry();

            // Special pieces via sweep/recursive evaluation, Frozen 2 level with 2 sweepers
            Check.SetRandomSeed(131);
            // This round waits for no crystal at all. It clicks the arrow booster on the board's
            // top bar, applies it at cell 6,6 with a 5 second limit, then swipes 5,4 to the right.
            yield return StartLevel();
            // sweeps 2 rockets - recursive eval
            yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_Arrow", 0, 20.0f);
            yield return Interact.ApplyIGBArrow(6, 6, 5f);
            yield return Interact.SwipeCell(5, 4, Interact.SwipeCellClass.SwipeDirection.Right);
            yield return GameplayPauseQuiteRetry();

            Check.SetRandomSeed(149);
            yield return StartLevel();
            // Here the crystal is in slot 1x5, and the swipe at 3,6 goes upward.
            yield return Wait.ObjectEnabled("Slots/Slot_1x5/BuriedCrystal", 20f, ignoreTimeScale: false);
            yield return Interact.SwipeCell(3, 6, Interact.SwipeCellClass.SwipeDirection.Top);
            yield return Wait.ObjectEnabled("Slots/Slot_1x5/Chip_Blue", 20f, ignoreTimeScale: false);
            yield return GameplayPauseQuiteRetry();

            // Hearts are set to 5 before this round. The same call appears twice more below, ahead
            // of further runs of restarts.
            Interact.SetHearts(5);
            Check.SetRandomSeed(159);
            yield return StartLevel();
            yield return Wait.ObjectEnabled("Slots/Slot_6x2/BuriedCrystal", 20f, ignoreTimeScale: false);
            yield return Interact.SwipeCell(5, 2, Interact.SwipeCellClass.SwipeDirection.Top);
            yield return Wait.ObjectEnabled("Slots/Slot_6x2/Chip_Blue", 20f, ignoreTimeScale: false);
            yield return GameplayPauseQuiteRetry();

            // This is the seed-145 round on level 299: slot 6x2, swipe 3,3 to the right. The wand
            // pass below repeats it.
            Check.SetRandomSeed(145);
            yield return StartLevel();
            yield return Wait.ObjectEnabled("Slots/Slot_6x2/BuriedCrystal", 20f, ignoreTimeScale: false);
            yield return Interact.SwipeCell(3, 3, Interact.SwipeCellClass.SwipeDirection.Right);
            yield return Wait.ObjectEnabled("Slots/Slot_6x2/Chip_Blue", 20f, ignoreTimeScale: false);
            yield return GameplayPauseQuiteRetry();

            // No new seed is set. This round follows the seed-145 round but expects crystals in
            // both 1x2 and 6x2, and it swipes a different cell, 4,2, upward.
            yield return StartLevel();
            yield return Wait.ObjectEnabled("Slots/Slot_1x2/BuriedCrystal", 20f, ignoreTimeScale: false);
            yield return Wait.ObjectEnabled("Slots/Slot_6x2/BuriedCrystal", 20f, ignoreTimeScale: false);
            // match 3 on the right
            yield return Interact.SwipeCell(4, 2, Interact.SwipeCellClass.SwipeDirection.Top);
            yield return Wait.ObjectEnabled("Slots/Slot_1x2/Chip_Blue", 20f, ignoreTimeScale: false);
            yield return Wait.ObjectEnabled("Slots/Slot_6x2/Chip_Blue", 20f, ignoreTimeScale: false);
            yield return GameplayPauseQuiteRetry();

            // The seed-109 round puts the crystal in slot 1x5 with a swipe at 3,7. It ends with
            // Close because the next round switches to level 288.
            Check.SetRandomSeed(109);
            yield return StartLevel();
            yield return Wait.ObjectEnabled("Slots/Slot_1x5/BuriedCrystal", 20f, ignoreTimeScale: false);
            yield return Interact.SwipeCell(3, 7, Interact.SwipeCellClass.SwipeDirection.Top);
            yield return Wait.ObjectEnabled("Slots/Slot_1x5/Chip_Blue", 20f, ignoreTimeScale: false);
            yield return GameplayPauseQuiteClose();

            // Special pieces created during gameboard initialization, Chateau level with no appearance limit of crystal
            Check.SetRandomSeed(113);
            // On level 288 with seed 113, the arrow fired at 3,6 must leave buried crystals in
            // slots 0x7, 0x6 and 0x5. All three must turn blue after the swipe at 2,6.
            yield return Interact.MoveCameraToLevel(288);
            yield return StartLevel();
            // quake recursive evaluation
            yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_Arrow", 0, 20.0f);
            yield return Interact.ApplyIGBArrow(3, 6, 10f);
            yield return Wait.ObjectEnabled("Slots/Slot_0x7/BuriedCrystal", 20f, ignoreTimeScale: false);
            yield return Wait.ObjectEnabled("Slots/Slot_0x6/BuriedCrystal", 20f, ignoreTimeScale: false);
            yield return Wait.ObjectEnabled("Slots/Slot_0x5/BuriedCrystal", 20f, ignoreTimeScale: false);
            yield return Interact.SwipeCell(2, 6, Interact.SwipeCellClass.SwipeDirection.Right, false, 0f);
            yield return Wait.ObjectEnabled("Slots/Slot_0x7/Chip_Blue", 20f, ignoreTimeScale: false);
            yield return Wait.ObjectEnabled("Slots/Slot_0x6/Chip_Blue", 20f, ignoreTimeScale: false);
            yield return Wait.ObjectEnabled("Slots/Slot_0x5/Chip_Blue", 20f, ignoreTimeScale: false);
            yield return GameplayPauseQuiteRetry();

            // In the seed-116 round, after the swipe the second slot, 5x2, must also show a blue
            // chip, although no buried crystal was awaited there first.
            Interact.SetHearts(5);
            Check.SetRandomSeed(116);
            yield return StartLevel();
            yield return Wait.ObjectEnabled("Slots/Slot_5x6/BuriedCrystal", 20f, ignoreTimeScale: false);
            yield return Interact.SwipeCell(5, 5, Interact.SwipeCellClass.SwipeDirection.Right, false, 0f);
            yield return Wait.ObjectEnabled("Slots/Slot_5x6/Chip_Blue", 20f, ignoreTimeScale: false);
            yield return Wait.ObjectEnabled("Slots/Slot_5x2/Chip_Blue", 20f, ignoreTimeScale: false);
            yield return GameplayPauseQuiteClose();

            Check.SetRandomSeed(310);
            // The switch to level 307 with seed 310 uses a single crystal in slot 0x5 and an
            // upward swipe at 3,6.
            yield return Interact.MoveCameraToLevel(307);
            yield return StartLevel();
            yield return Wait.ObjectEnabled("Slots/Slot_0x5/BuriedCrystal", 20f, ignoreTimeScale: false);
            yield return Interact.SwipeCell(3, 6, Interact.SwipeCellClass.SwipeDirection.Top);
            yield return Wait.ObjectEnabled("Slots/Slot_0x5/Chip_Blue", 20f, ignoreTimeScale: false);
            yield return GameplayPauseQuiteClose();

            // The camera goes back to level 299 for a second pass that repeats the earlier seeds
            // 145, none and 109 with the same cells and slots. This time the enchanter wand
            // pre-game boost is picked before each start.
            yield return Interact.MoveCameraToLevel(299);
            // Special pieces via manual activation, Level with no hearts, enchanter wand activation
            Check.SetRandomSeed(145);
            // The wand is clicked in the second pre-game boost slot of the start popup before
            // StartLevel runs.
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)", 0, 20f);
            yield return StartLevel();
            yield return Wait.ObjectEnabled("Slots/Slot_6x2/BuriedCrystal", 20f, ignoreTimeScale: false);
            yield return Interact.SwipeCell(3, 3, Interact.SwipeCellClass.SwipeDirection.Right);
            yield return Wait.ObjectEnabled("Slots/Slot_6x2/Chip_Blue", 20f, ignoreTimeScale: false);
            yield return GameplayPauseQuiteRetry();

            // After picking the wand, this round clicks the play and go buttons directly, each
            // with a 2 second delay argument, instead of calling StartLevel.
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)", 0, 20f);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_play, 2f, 20f);   // pre-game boost popup
            yield return Interact.ObsoleteWaitClickAndDelay(btn_go, 2f, 20f);   // StartLevel popup
            yield return Wait.ObjectEnabled("Slots/Slot_1x2/BuriedCrystal", 20f, ignoreTimeScale: false);
            yield return Wait.ObjectEnabled("Slots/Slot_6x2/BuriedCrystal", 20f, ignoreTimeScale: false);
            yield return Interact.SwipeCell(4, 2, Interact.SwipeCellClass.SwipeDirection.Top);
            yield return Wait.ObjectEnabled("Slots/Slot_1x2/Chip_Blue", 20f, ignoreTimeScale: false);
            yield return Wait.ObjectEnabled("Slots/Slot_6x2/Chip_Blue", 20f, ignoreTimeScale: false);
            yield return GameplayPauseQuiteRetry();

            Check.SetRandomSeed(109);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)", 0, 20f);
            yield return StartLevel();
            // These waits allow only 10 seconds, against 20 in the seed-109 round of the first
            // pass.
            yield return Wait.ObjectEnabled("Slots/Slot_1x5/BuriedCrystal", 10f, ignoreTimeScale: false);
            yield return Interact.SwipeCell(3, 7, Interact.SwipeCellClass.SwipeDirection.Top);
            yield return Wait.ObjectEnabled("Slots/Slot_1x5/Chip_Blue", 10f, ignoreTimeScale: false);
            yield return GameplayPauseQuiteClose();

            // Special pieces created during gameboard initialization, Chateau level with no appearance limit of crystal
            Interact.SetHearts(5);
            // This begins a second pass over level 288 and then 307 with the wand. It repeats the
            // seeds, the arrow target and the swipes of the first-pass rounds on those levels.
            Check.SetRandomSeed(113);
            yield return Interact.MoveCameraToLevel(288);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)", 0, 20f);
            yield return StartLevel();
            // quake recursive eval
            yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_Arrow", 0, 20.0f);
            yield return Interact.ApplyIGBArrow(3, 6, 10f);
            yield return Wait.ObjectEnabled("Slots/Slot_0x7/BuriedCrystal", 20f, ignoreTimeScale: false);
            yield return Wait.ObjectEnabled("Slots/Slot_0x6/BuriedCrystal", 20f, ignoreTimeScale: false);
            yield return Wait.ObjectEnabled("Slots/Slot_0x5/BuriedCrystal", 20f, ignoreTimeScale: false);
            yield return Interact.SwipeCell(2, 6, Interact.SwipeCellClass.SwipeDirection.Right, false, 0f);
            yield return Wait.ObjectEnabled("Slots/Slot_0x7/Chip_Blue", 20f, ignoreTimeScale: false);
            yield return Wait.ObjectEnabled("Slots/Slot_0x6/Chip_Blue", 20f, ignoreTimeScale: false);
            yield return Wait.ObjectEnabled("Slots/Slot_0x5/Chip_Blue", 20f, ignoreTimeScale: false);
            yield return GameplayPauseQuiteRetry();

            Check.SetRandomSeed(116);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)", 0, 20f);
            yield return StartLevel();
            yield return Wait.ObjectEnabled("Slots/Slot_5x6/BuriedCrystal", 20f, ignoreTimeScale: false);
            yield return Interact.SwipeCell(5, 5, Interact.SwipeCellClass.SwipeDirection.Right, false, 0f);
            yield return Wait.ObjectEnabled("Slots/Slot_5x6/Chip_Blue", 20f, ignoreTimeScale: false);
            yield return Wait.ObjectEnabled("Slots/Slot_5x2/Chip_Blue", 20f, ignoreTimeScale: false);
            yield return GameplayPauseQuiteClose();

            Check.SetRandomSeed(310);
            yield return Interact.MoveCameraToLevel(307);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)", 0, 20f);
            yield return StartLevel();
            yield return Wait.ObjectEnabled("Slots/Slot_0x5/BuriedCrystal", 20f, ignoreTimeScale: false);
            yield return Interact.SwipeCell(3, 6, Interact.SwipeCellClass.SwipeDirection.Top);
            yield return Wait.ObjectEnabled("Slots/Slot_0x5/Chip_Blue", 20f, ignoreTimeScale: false);
            // This ends with Retry, unlike the first-pass round on level 307, because the
            // remaining rounds stay on level 307.
            yield return GameplayPauseQuiteRetry();
            

            // Special pieces created during gameboard initialization when pre-existing creation pending
            Check.SetRandomSeed(102);
            // The super charm star is fired at cell 5,8. The enchant animation must then show on
            // the orange chip in slot 4x7 while slot 5x7 holds a buried crystal.
            yield return StartLevel();
            yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_SuperCharmStar", 0, 20.0f);
            yield return Interact.ApplyIGBSuperCharmStar(5, 8, 10f);
            yield return Wait.ObjectEnabled("Slots/Slot_4x7/SimpleChipOrange/piece/EnchantAnim_butterfly(Clone)", 20f, ignoreTimeScale: false);
            yield return Wait.ObjectEnabled("Slots/Slot_5x7/BuriedCrystal", 20f, ignoreTimeScale: false);
            yield return Interact.SwipeCell(5, 5, Interact.SwipeCellClass.SwipeDirection.Right, false, 0f);
            yield return Wait.ObjectEnabled("Slots/Slot_5x7/Chip_Blue", 20f, ignoreTimeScale: false);
            // After the swipe, the crystal in 5x7 must be blue, and the enchant animation on 4x7
            // must be absent, with allowDisabled passed as false.
            yield return Check.DoesNotExistOrDisabled("Slots/Slot_4x7/SimpleChipOrange/piece/EnchantAnim_butterfly(Clone)", allowDisabled: false);
            yield return GameplayPauseQuiteRetry();

            // No new seed is set and the booster target is the same. Here, though, two orange
            // chips (5x6 and 4x7) must carry the enchant animation, the swipe at 5,5 goes upward,
            // and both animations must be gone afterwards.
            yield return StartLevel();
            yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_SuperCharmStar", 0, 20f);
            yield return Interact.ApplyIGBSuperCharmStar(5, 8, 10f);
            yield return Wait.ObjectEnabled("Slots/Slot_5x6/SimpleChipOrange/piece/EnchantAnim_butterfly(Clone)", 20f, ignoreTimeScale: false);
            yield return Wait.ObjectEnabled("Slots/Slot_4x7/SimpleChipOrange/piece/EnchantAnim_butterfly(Clone)", 20f, ignoreTimeScale: false);
            yield return Wait.ObjectEnabled("Slots/Slot_5x7/BuriedCrystal", 20f, ignoreTimeScale: false);
            yield return Interact.SwipeCell(5, 5, Interact.SwipeCellClass.SwipeDirection.Top, false, 0f);
            yield return Wait.ObjectEnabled("Slots/Slot_5x7/Chip_Blue", 20f, ignoreTimeScale: false);
            yield return Check.DoesNotExistOrDisabled("Slots/Slot_5x6/SimpleChipOrange/piece/EnchantAnim_butterfly(Clone)", allowDisabled: false);
            yield return Check.DoesNotExistOrDisabled("Slots/Slot_4x7/SimpleChipOrange/piece/EnchantAnim_butterfly(Clone)", allowDisabled: false);
            // The final round closes instead of retrying, and a one second wait follows before the
            // FPS figure is saved.
            yield return GameplayPauseQuiteClose();
            yield return Wait.Seconds(1f);
            
            // The label joins the test name with the behaviour checked, which covers a crystal
            // next to a match and one next to a double-enchanted piece.
            Interact.SaveFPS("Gameplay_GameSpecificPieces_BuriedCrystals_C25445_check Buried Crystal should be replaced with a Basic Crystal when the adjacent match is made or adjacent piece was double enchanted");
        }

        /// <summary>
        /// Opens level 372 and follows the fourth target's icon through five screens: start popup,
        /// challenge details, the board's bottom meter, the pause screen and, after quitting, the
        /// failure screen. Each must use the mirror_ui sprite. The runestone and carpet tests below
        /// make the same walk with other levels, sprites and counts.
        /// </summary>
        [Timeout(2000000)]
        [EditorResolution(750, 1334)]
        [UnityTest]
        public IEnumerator Gameplay_GameSpecificPieces_MagicMirrors_C25562 ()
        {
            yield return ResetState ();
            Interact.ResetFPS();
            // Progress is set to 372, the same level that is then centred and clicked.
            yield return Interact.UpdateProgress(372, Interact.UpdateProgressClass.ScoreCreationType.Random);
            Interact.CenterCameraToLevel(372);
            yield return MapLevelClick(372);
            yield return Wait.ObjectEnabled("UI/StartLevel", 20f);
            Check.SourceImage("UI/StartLevel/Targets/Target4/Target4", "mirror_ui");
            yield return Interact.ObsoleteWaitClickAndDelay(btn_play);
            yield return Wait.ObjectEnabled("UI/ChallengeDetails", 20f);
            Check.SourceImage("UI/ChallengeDetails/LayoutObject/MainPopup/CCBFile/Targets/Target4/Target4", "mirror_ui");
            // The meter checks come right after the go click with no Wait between them. Only that
            // click's 2 second delay argument separates them.
            yield return Interact.ObsoleteWaitClickAndDelay(btn_go, 2f);  // StartLevel popup
            Check.SourceImage("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_3/TargetPiece/Target", "mirror_ui");
            // No move has been made yet, so the target counter must read exactly 0/4.
            Check.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_3/TargetPiece/CCLabelBMFontv2", "0/4");
            yield return Interact.ObsoleteWaitClickAndDelay(btn_gamefieldPause);
            yield return Wait.ObjectEnabled ("UI/Paused", 20f);
            Check.SourceImage("UI/Paused/Targets/Target4/Target4", "mirror_ui");
            // Quitting from the pause screen must lead to End_Failed, which has to show the same
            // target sprite before its close button is clicked.
            yield return Interact.ObsoleteWaitClickAndDelay(btn_pausedQuit);
            yield return Wait.ObjectEnabled ("UI/End_Failed", 20f);
            Check.SourceImage("UI/End_Failed/CCBFile/TargetsPassFail/Target4", "mirror_ui");
            yield return Interact.ObsoleteWaitClickAndDelay(btn_endFailedBtnX, 2f);
            yield return Wait.Seconds(1f);
            Interact.SaveFPS("Gameplay_GameSpecificPieces_MagicMirrors_C25562_check level that contains and supports Magic Mirrors");
        }

        /// <summary>
        /// Same walk on level 417 with the runestone_ui sprite and a starting count of 0/4.
        /// </summary>
        [Timeout(2000000)]
        [EditorResolution(750, 1334)]
        [UnityTest]
        public IEnumerator Gameplay_GameSpecificPieces_Runestones_C25583 ()
        {
            yield return ResetState ();
            Interact.ResetFPS();
            yield return Interact.UpdateProgress(417, Interact.UpdateProgressClass.ScoreCreationType.Random);
            Interact.CenterCameraToLevel(417);
            yield return MapLevelClick(417);
            yield return Wait.ObjectEnabled("UI/StartLevel", 20f);
            Check.SourceImage("UI/StartLevel/Targets/Target4/Target4", "runestone_ui");
            yield return Interact.ObsoleteWaitClickAndDelay(btn_play);
            yield return Wait.ObjectEnabled("UI/ChallengeDetails", 20f);
            Check.SourceImage("UI/ChallengeDetails/LayoutObject/MainPopup/CCBFile/Targets/Target4/Target4", "runestone_ui");
            yield return Interact.ObsoleteWaitClickAndDelay(btn_go, 2f);  // StartLevel popup
            Check.SourceImage("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_3/TargetPiece/Target", "runestone_ui");
            Check.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_3/TargetPiece/CCLabelBMFontv2", "0/4");
            // Unlike the mirrors test, this pause click passes a 2 second delay, and the Paused
            // wait allows 10 seconds instead of 20.
            yield return Interact.ObsoleteWaitClickAndDelay(btn_gamefieldPause, 2f);
            yield return Wait.ObjectEnabled ("UI/Paused", 10f);
            Check.SourceImage("UI/Paused/Targets/Target4/Target4", "runestone_ui");
            yield return Interact.ObsoleteWaitClickAndDelay(btn_pausedQuit);
            yield return Wait.ObjectEnabled ("UI/End_Failed", 20f);
            Check.SourceImage("UI/End_Failed/CCBFile/TargetsPassFail/Target4", "runestone_ui");
            yield return Interact.ObsoleteWaitClickAndDelay(btn_endFailedBtnX, 2f);
            yield return Wait.Seconds(1f);
            Interact.SaveFPS("Gameplay_GameSpecificPieces_Runestones_C25583_check level that contains and supports Runestones");
        }

        /// <summary>
        /// Same walk on level 492 with the carpet_ui sprite.
        /// </summary>
        [Timeout(2000000)]
        [EditorResolution(750, 1334)]
        [UnityTest]
        public IEnumerator Gameplay_GameSpecificPieces_MagicCarpets_C25606 ()
        {
            yield return ResetState ();
            Interact.ResetFPS();
            yield return Interact.UpdateProgress(492, Interact.UpdateProgressClass.ScoreCreationType.Random);
            Interact.CenterCameraToLevel(492);
            yield return MapLevelClick(492);
            yield return Wait.ObjectEnabled("UI/StartLevel", 20f);
            Check.SourceImage("UI/StartLevel/Targets/Target4/Target4", "carpet_ui");
            yield return Interact.ObsoleteWaitClickAndDelay(btn_play);
            yield return Wait.ObjectEnabled("UI/ChallengeDetails", 20f);
            Check.SourceImage("UI/ChallengeDetails/LayoutObject/MainPopup/CCBFile/Targets/Target4/Target4", "carpet_ui");
            yield return Interact.ObsoleteWaitClickAndDelay(btn_go, 2f);  // StartLevel popup
            Check.SourceImage("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_3/TargetPiece/Target", "carpet_ui");
            // This counter must read 0/18, against 0/4 in the mirror and runestone tests.
            Check.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_3/TargetPiece/CCLabelBMFontv2", "0/18");
            yield return Interact.ObsoleteWaitClickAndDelay(btn_gamefieldPause);
            yield return Wait.ObjectEnabled("UI/Paused", 20f);
            Check.SourceImage("UI/Paused/Targets/Target4/Target4", "carpet_ui");
            yield return Interact.ObsoleteWaitClickAndDelay(btn_pausedQuit);
            yield return Wait.ObjectEnabled("UI/End_Failed", 20f);
            Check.SourceImage("UI/End_Failed/CCBFile/TargetsPassFail/Target4", "carpet_ui");
            yield return Interact.ObsoleteWaitClickAndDelay(btn_endFailedBtnX, 2f);
            yield return Wait.Seconds(1f);
            Interact.SaveFPS("Gameplay_GameSpecificPieces_MagicCarpets_C25606_check level that contains and supports Magic Carpets");
        }
    }
}
