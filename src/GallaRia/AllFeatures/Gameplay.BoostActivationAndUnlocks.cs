/*
 * Unity play-mode tests for the match-3 game's boosts: each coroutine drives the running game
 * through UI hierarchy paths and checks the result. Every test follows the same path: ResetState,
 * then ResetFPS, then booster counts and progress are seeded, a map level is opened and the UI is
 * clicked, waited on and checked step by step. Most tests leave through GameplayPauseQuiteClose;
 * the one that stops on the map closes the start-level panel instead. Each test then waits a
 * second and stores FPS under a label that names the test case. The two in-game tests work on
 * level 28's top-bar boost buttons. The three pre-game tests check that a boost is absent on level
 * 9 and then walk through its unlock tutorial.
 */
using System.Collections;
using UnityEngine;

using SyleRex.UITestTools;

namespace GallaRia.AllFeatures
{
    public partial class Gameplay : TestBase
    {
        #region Boosters

        /// <summary>
        /// Read as NUnit's Timeout, 2000000 is milliseconds, about 33 minutes, so slow waits never
        /// hit the runner's limit. EditorResolution pins the game view to 750 by 1334 for every
        /// test here, so the UI layout is the same on every run.
        /// </summary>
        [Timeout(2000000)]
        [EditorResolution(750, 1334)]
        [UnityTest]
        public IEnumerator Gameplay_Boosts_BoostInGameActivation_InGameBoosts_C25626()
        {
            // Runs before ResetFPS so the reset and its loading are not part of the frames later
            // stored by SaveFPS.
            yield return ResetState();
            Interact.ResetFPS();

            // All four in-game boosts start at 2 so they show as usable. The count labels checked
            // later are read against this value.
            yield return Interact.SetBoostersAmount(Boost.Type.IGBArrow, 2);
            yield return Interact.SetBoostersAmount(Boost.Type.IGBCharmBomb, 2);
            yield return Interact.SetBoostersAmount(Boost.Type.IGBSuperCharmStar, 2);
            yield return Interact.SetBoostersAmount(Boost.Type.IGBSuperVolley, 2);

            // The level is unlocked through progress first. Without this, MapLevelClick(28) would
            // target a level the seeded save has not reached.
            yield return Interact.UpdateProgress(28, Interact.UpdateProgressClass.ScoreCreationType.Random);
            yield return MapLevelClick(28);

            yield return StartLevel();

            // Two clicks on Arrow in a row: the first selects it and the second deselects it.
            yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_Arrow", 0f, 20f);
            yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_Arrow", 0f, 20f);

            // After select and deselect the label must still read 2, so toggling alone is expected
            // not to spend an Arrow.
            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_Arrow/CCLabelBMFontv2", "2", 20f, false, false);
            // Selects Arrow again. The next wait requires the Image_Block overlay to be enabled
            // while a boost is selected.
            yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_Arrow", 0f, 20f);

            yield return Wait.ObjectEnabled("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/BoostOverlay/Image_Block", 20f, false);
            // A fourth Arrow click deselects it before the next boost is tried, so the boosts are
            // checked one at a time.
            yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_Arrow", 0f, 20f);

            yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_SuperCharmStar", 0f, 20f);
            // Between the two Super Charm Star clicks, the test waits until the button reports
            // active and interactable. Clicking back too soon could hit the button mid-transition.
            yield return Interact.WaitBoosterButtonActivateAndInteractible("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_SuperCharmStar", 20f);
            yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_SuperCharmStar", 0f, 20f);

            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_SuperCharmStar/CCLabelBMFontv2", "2", 20f, false, false);
            yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_SuperCharmStar", 0f, 20f);

            // Same check as for Arrow: the overlay is up, then the button must become usable again
            // before the deselecting click.
            yield return Wait.ObjectEnabled("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/BoostOverlay/Image_Block", 20f, false);
            yield return Interact.WaitBoosterButtonActivateAndInteractible("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_SuperCharmStar", 20f);
            yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_SuperCharmStar", 0f, 20f);

            yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_CharmBomb", 0f, 20f);
            yield return Interact.WaitBoosterButtonActivateAndInteractible("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_CharmBomb", 20f);
            yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_CharmBomb", 0f, 20f);

            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_CharmBomb/CCLabelBMFontv2", "2", 20f, false, false);
            yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_CharmBomb", 0f, 20f);

            // Here the button wait comes before the overlay wait, the reverse of the Super Charm
            // Star order. Both must hold before the deselecting click.
            yield return Interact.WaitBoosterButtonActivateAndInteractible("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_CharmBomb", 20f);
            yield return Wait.ObjectEnabled("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/BoostOverlay/Image_Block", 20f, false);
            yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_CharmBomb", 0f, 20f);

            // Super Volley is clicked with 2f in place of the 0f used elsewhere. The label check
            // that follows expects the count to fall from 2 to 1, so this boost is spent on a
            // single click rather than toggled.
            yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_SuperVolley", 2f, 20f);
            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_SuperVolley/CCLabelBMFontv2", "1", 20f, false, false);
            yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_Arrow", 0f, 20f);

            yield return Wait.ObjectEnabled("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/BoostOverlay/Image_Block", 20f, false);

            yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_Arrow", 0f, 20f);

            // Leaves the level through the pause menu. Both true flags are passed the same way in
            // every test that ends inside a level.
            yield return GameplayPauseQuiteClose(true, true);
            // One second's pause before SaveFPS. The label string is the key for this run's frame
            // data.
            yield return Wait.Seconds(1f, false);
            Interact.SaveFPS("Gameplay_Boosts_BoostInGameActivation_InGameBoosts_C25626_check IGBs Arrow, Super Charm Star, Charm Bomb, Super Volley general activation/deactivation state");
        }

        /// <summary>
        /// Same level and booster counts as the test above. This test applies each boost to the
        /// board and checks that the matching sound plays.
        /// </summary>
        [Timeout(2000000)]
        [EditorResolution(750, 1334)]
        [UnityTest]
        public IEnumerator Gameplay_Boosts_BoostInGameActivation_InGameBoosts_C26318()
        {
            yield return ResetState();
            Interact.ResetFPS();

            yield return Interact.SetBoostersAmount(Boost.Type.IGBArrow, 2);
            yield return Interact.SetBoostersAmount(Boost.Type.IGBCharmBomb, 2);
            yield return Interact.SetBoostersAmount(Boost.Type.IGBSuperCharmStar, 2);
            yield return Interact.SetBoostersAmount(Boost.Type.IGBSuperVolley, 2);

            Interact.ReplaceGameAssistant();

            yield return Interact.UpdateProgress(28, Interact.UpdateProgressClass.ScoreCreationType.Random);
            // A fixed seed is set after progress is loaded and before the level opens. Runs draw
            // from the same seed from here on, which keeps the cell-5,5 applications below
            // repeatable.
            Check.SetRandomSeed(1);

            yield return MapLevelClick(28);
            yield return StartLevel();

            // Each sound waiter is created before its click and yielded after it. The check is
            // then already running when the sound fires, and each waiter is given 30 seconds.
            AbstractAsyncWaiter soundCheck = AsyncCheck.CheckSoundPlaying("button", 30f);
            yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_Arrow", 0f, 20f);
            yield return soundCheck;

            soundCheck = AsyncCheck.CheckSoundPlaying("arrow_boost", 30f);
            // Arrow was selected by the click above. This call targets cell 5,5, and the
            // arrow_boost waiter was started just before it.
            yield return Interact.ApplyIGBArrow(5, 5, 2f, 1f);
            yield return soundCheck;
            // Five seconds let the board settle before the next boost, so its sounds are not mixed
            // with the Arrow's cascade.
            yield return Wait.Seconds(5f, false);

            // A single Super Volley click is expected to play both the button sound and
            // arrow_boost. Both waiters are started first and both must succeed.
            soundCheck = AsyncCheck.CheckSoundPlaying("button", 30f);
            AbstractAsyncWaiter soundCheck02 = AsyncCheck.CheckSoundPlaying("arrow_boost", 30f);
            yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_SuperVolley", 0f, 20f);
            yield return soundCheck;
            yield return soundCheck02;
            yield return Wait.Seconds(5f, false);

            soundCheck = AsyncCheck.CheckSoundPlaying("button", 30f);
            yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_SuperCharmStar", 0f, 20f);
            yield return soundCheck;

            soundCheck = AsyncCheck.CheckSoundPlaying("super_charm_star_explode", 30f);
            // Super Charm Star is applied at the same cell 5,5, and its explode sound is awaited
            // straight after.
            yield return Interact.ApplyIGBSuperCharmStar(5, 5, 2f, 1f);
            yield return soundCheck;

            soundCheck = AsyncCheck.CheckSoundPlaying("button", 30f);
            yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_CharmBomb", 0f, 20f);
            yield return soundCheck;

            // Charm Bomb is checked for two sounds from one application, spawn and explode. Both
            // waiters are started before ApplyIGBCharmBomb runs.
            soundCheck = AsyncCheck.CheckSoundPlaying("capture_bomb_spawn", 30f);
            soundCheck02 = AsyncCheck.CheckSoundPlaying("capture_bomb_explode", 30f);
            yield return Interact.ApplyIGBCharmBomb(5, 5, 2f, 1f);
            yield return soundCheck;
            yield return soundCheck02;

            yield return GameplayPauseQuiteClose(true, true);
            yield return Wait.Seconds(1f, false);
            Interact.SaveFPS("Gameplay_Boosts_BoostInGameActivation_InGameBoosts_C26318_check Super Volley IGBs (text, pricing, purchasing flow)");
        }

        /// <summary>
        /// Checks the +3 moves pre-game boost: absent on level 9, introduced by a two-step tutorial
        /// on level 10, then usable without the tutorial on level 11.
        /// </summary>
        [Timeout(2000000)]
        [EditorResolution(750, 1334)]
        [UnityTest]
        public IEnumerator Gameplay_Boosts_FTUE_PreGameBoosts_C23967()
        {
            yield return ResetState();
            Interact.ResetFPS();

            // The boost is given a stock of 2, and SetBoosterTutorial is passed false so the
            // tutorial is not marked as seen. This lets the level-10 tutorial appear.
            yield return Interact.SetBoostersAmount(Boost.Type.PGB3Moves, 2);
            yield return Interact.SetBoosterTutorial(Boost.Type.PGB3Moves, false);
            yield return Interact.UpdateProgress(9, Interact.UpdateProgressClass.ScoreCreationType.Random);
            yield return MapLevelClick(9);

            // A yielded check with a 2f window confirms slot 1 holds no enabled 3-moves button at
            // level 9. The start panel is then closed so the map can be used again.
            yield return Check.DoesNotExistOrDisabled("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot1/Btn_PreGameBoost_3Moves(Clone)", 2f, false);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_startLevelClose, 0f, 20f);

            // Progress jumps to 10 and level 10 is opened from the map. The first tutorial step
            // should pop over the start-level panel.
            yield return Interact.UpdateProgress(10, Interact.UpdateProgressClass.ScoreCreationType.Random);
            yield return MapLevelClick(10);

            // The checks below are not yielded and test the hierarchy at once. They rely on these
            // two waits for the tutorial overlay and avatar to be up first.
            yield return Wait.ObjectEnabled("UITutorial/10_1(Clone)/CCBFile/10_1_content/overlay_square", 20f, false);
            yield return Wait.ObjectEnabled("UITutorial/10_1(Clone)/CCBFile/10_1_content/speech bubble/SpeechBubble/avatar_king", 20f, false);
            Check.CheckEnabled("UITutorial/10_1(Clone)/CCBFile/10_1_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble/speech_bubble_slice", true);
            // The comparison includes the trailing space in the expected text, so a change to that
            // string would fail this check.
            Check.TextMeshProEquals("UITutorial/10_1(Clone)/CCBFile/10_1_content/CCLabelBMFontv2", "Use this boost to gain 3 extra starting moves! ", false);
            Check.CheckEnabled("UITutorial/10_1(Clone)/CCBFile/10_1_content/pointing finger/FtfPointingHandAnim/arrow_ftf", true);

            // Clicking the highlighted boost moves the tutorial from step 10_1 to step 10_2. The
            // waits below confirm that step appears.
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot1/Btn_PreGameBoost_3Moves(Clone)", 0f, 20f);

            yield return Wait.ObjectEnabled("UITutorial/10_2(Clone)/CCBFile/10_2_content/overlay_square", 20f, false);
            yield return Wait.ObjectEnabled("UITutorial/10_2(Clone)/CCBFile/10_2_content/speech bubble/SpeechBubble/avatar_king", 20f, false);
            Check.CheckEnabled("UITutorial/10_2(Clone)/CCBFile/10_2_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble/speech_bubble_slice_3", true);
            Check.TextMeshProEquals("UITutorial/10_2(Clone)/CCBFile/10_2_content/CCLabelBMFontv2", "Try it out! ", false);
            Check.CheckEnabled("UITutorial/10_2(Clone)/CCBFile/10_2_content/pointing finger/FtfPointingHandAnim/arrow_ftf", true);

            // Play and then Go start the level with the boost selected.
            yield return Interact.ObsoleteWaitClickAndDelay(btn_play, 0f, 20f);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_go, 0f, 20f);

            // With the +3 moves boost active, the moves counter must reach 22 within 20 seconds.
            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/moves/MovesCount/moves number", "22", 20f, false, false);

            // Finishing level 10 returns to the map, and level 11 is opened straight after.
            yield return GameplayCompleteLevelMap();
            yield return MapLevelClick(11);

            // Not yielded: at level 11 the avatar from tutorial step 10_1 must already be gone.
            // The tutorial is shown only once.
            Check.DoesNotExist("UITutorial/10_1(Clone)/CCBFile/10_1_content/speech bubble/SpeechBubble/avatar_king");

            // On level 11 the boost is picked with no tutorial, and the level is started the same
            // way.
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot1/Btn_PreGameBoost_3Moves(Clone)", 0f, 20f);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_play, 0f, 20f);

            yield return Interact.ObsoleteWaitClickAndDelay(btn_go, 0f, 20f);

            // One swipe from cell 6,6 to the left, then the OK button of tutorial 11_2 is pressed
            // to dismiss it.
            yield return Interact.SwipeCell(6, 6, Interact.SwipeCellClass.SwipeDirection.Left, true, 1f);
            yield return Interact.ObsoleteWaitClickAndDelay("UITutorial/11_2(Clone)/CCBFile/11_2_content/btn/Btn_Ok_Ftf", 0f, 20f);

            // After the boost and one move, the counter is expected to read 18.
            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/moves/MovesCount/moves number", "18", 20f, false, false);

            yield return GameplayPauseQuiteClose(true, true);
            yield return Wait.Seconds(1f, false);
            Interact.SaveFPS("Gameplay_Boosts_FTUE_PreGameBoosts_C23967_check +3 Starting Moves PGB unlocked for users on level 10");
        }

        /// <summary>
        /// Same flow for the Magic Wand in slot 2: absent at level 9, tutorial at level 15, then
        /// checked again at level 40.
        /// </summary>
        [Timeout(2000000)]
        [EditorResolution(750, 1334)]
        [UnityTest]
        public IEnumerator Gameplay_Boosts_FTUE_PreGameBoosts_C23970()
        {
            yield return ResetState();
            Interact.ResetFPS();

            yield return Interact.SetBoostersAmount(Boost.Type.PGBMagicWand, 2);
            yield return Interact.SetBoosterTutorial(Boost.Type.PGBMagicWand, false);
            yield return Interact.UpdateProgress(9, Interact.UpdateProgressClass.ScoreCreationType.Random);
            yield return MapLevelClick(9);

            yield return Check.DoesNotExistOrDisabled("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)", 2f, false);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_startLevelClose, 0f, 20f);

            yield return Interact.UpdateProgress(15, Interact.UpdateProgressClass.ScoreCreationType.Random);
            // Called without yield, so the map is already centred on level 15 when the click below
            // is issued.
            Interact.CenterCameraToLevel(15);

            yield return MapLevelClick(15);

            yield return Wait.ObjectEnabled("UITutorial/15_1(Clone)/CCBFile/15_1_content/overlay_square", 20f, false);
            yield return Wait.ObjectEnabled("UITutorial/15_1(Clone)/CCBFile/15_1_content/speech bubble/SpeechBubble/avatar_king", 20f, false);
            // As on level 10, these unyielded checks assume the two waits above found the
            // step-15_1 overlay and avatar.
            Check.CheckEnabled("UITutorial/15_1(Clone)/CCBFile/15_1_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble/speech_bubble_edge_1", true);
            Check.TextMeshProEquals("UITutorial/15_1(Clone)/CCBFile/15_1_content/CCLabelBMFontv2", "The Magic Wand enchants all target charms on the board! ", false);
            Check.CheckEnabled("UITutorial/15_1(Clone)/CCBFile/15_1_content/pointing finger/FtfPointingHandAnim/arrow_ftf", true);

            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)", 0f, 20f);

            yield return Wait.ObjectEnabled("UITutorial/15_2(Clone)/CCBFile/15_2_content/overlay_square", 20f, false);
            yield return Wait.ObjectEnabled("UITutorial/15_2(Clone)/CCBFile/15_2_content/speech bubble/SpeechBubble/avatar_king", 20f, false);
            Check.CheckEnabled("UITutorial/15_2(Clone)/CCBFile/15_2_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble/speech_bubble_edge_1", true);
            Check.TextMeshProEquals("UITutorial/15_2(Clone)/CCBFile/15_2_content/CCLabelBMFontv2", "Try it out! ", false);
            Check.CheckEnabled("UITutorial/15_2(Clone)/CCBFile/15_2_content/pointing finger/FtfPointingHandAnim/arrow_ftf", true);

            yield return Interact.ObsoleteWaitClickAndDelay(btn_play, 0f, 20f);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_go, 0f, 20f);

            // Level 15 is completed with the wand selected. Progress then moves to 40, and five
            // seconds are allowed before the slot is checked.
            yield return GameplayCompleteLevelMap();
            yield return Interact.UpdateProgress(40, Interact.UpdateProgressClass.ScoreCreationType.Random);
            yield return MapLevelClick(40);
            yield return Wait.Seconds(5f, false);

            // At level 40, slot 2 must hold no wand button at all. This is a stricter check than
            // the disabled-or-missing test used on level 9.
            Check.DoesNotExist("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)");
            // This test ends on the map, so the start panel is closed instead of pausing a level.
            yield return Interact.ObsoleteWaitClickAndDelay(btn_startLevelClose, 0f, 20f);

            yield return Wait.Seconds(1f, false);
            Interact.SaveFPS("Gameplay_Boosts_FTUE_PreGameBoosts_C23970_check Magic Wand PGB unlocked for users on level 15");
        }

        /// <summary>
        /// Same flow for the Arrow Volley in slot 3, with its tutorial on level 18.
        /// </summary>
        [Timeout(2000000)]
        [EditorResolution(750, 1334)]
        [UnityTest]
        public IEnumerator Gameplay_Boosts_FTUE_PreGameBoosts_C23971()
        {
            yield return ResetState();
            Interact.ResetFPS();

            yield return Interact.SetBoostersAmount(Boost.Type.PGBArrowVolley, 2);
            yield return Interact.SetBoosterTutorial(Boost.Type.PGBArrowVolley, false);
            yield return Interact.UpdateProgress(9, Interact.UpdateProgressClass.ScoreCreationType.Random);
            yield return MapLevelClick(9);

            yield return Check.DoesNotExistOrDisabled("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot3/Btn_PreGameBoost_ArrowVolley(Clone)", 2f, false);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_startLevelClose, 0f, 20f);

            yield return Interact.UpdateProgress(18, Interact.UpdateProgressClass.ScoreCreationType.Random);
            Interact.CenterCameraToLevel(18);
            yield return MapLevelClick(18);

            yield return Wait.ObjectEnabled("UITutorial/18_1(Clone)/CCBFile/18_1_content/overlay_square", 20f, false);
            yield return Wait.ObjectEnabled("UITutorial/18_1(Clone)/CCBFile/18_1_content/speech bubble/SpeechBubble/avatar_king", 20f, false);
            // Step 18_1 checks the text and pointer only. The speech-bubble slice is checked from
            // step 18_2 onward.
            Check.TextMeshProEquals("UITutorial/18_1(Clone)/CCBFile/18_1_content/CCLabelBMFontv2", "The Arrow Volley fires 3 arrows to remove targets, light torches, and clear obstacles! ", false);
            Check.CheckEnabled("UITutorial/18_1(Clone)/CCBFile/18_1_content/pointing finger/FtfPointingHandAnim/arrow_ftf", true);

            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot3/Btn_PreGameBoost_ArrowVolley(Clone)", 0f, 20f);

            yield return Wait.ObjectEnabled("UITutorial/18_2(Clone)/CCBFile/18_2_content/overlay_square", 20f, false);
            yield return Wait.ObjectEnabled("UITutorial/18_2(Clone)/CCBFile/18_2_content/speech bubble/SpeechBubble/avatar_king", 20f, false);
            Check.CheckEnabled("UITutorial/18_2(Clone)/CCBFile/18_2_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble/speech_bubble_edge_1", true);
            Check.TextMeshProEquals("UITutorial/18_2(Clone)/CCBFile/18_2_content/CCLabelBMFontv2", "Try it out! ", false);
            Check.CheckEnabled("UITutorial/18_2(Clone)/CCBFile/18_2_content/pointing finger/FtfPointingHandAnim/arrow_ftf", true);

            // The level is started with Arrow Volley selected and left at once through the pause
            // menu, without playing a move.
            yield return Interact.ObsoleteWaitClickAndDelay(btn_play, 0f, 20f);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_go, 0f, 20f);
            yield return GameplayPauseQuiteClose(true, true);

            yield return Wait.Seconds(1f, false);
            Interact.SaveFPS("Gameplay_Boosts_FTUE_PreGameBoosts_C23971_check Arrow Volley PGB unlocked for users on level 18");
        }

        #endregion
    }
}
