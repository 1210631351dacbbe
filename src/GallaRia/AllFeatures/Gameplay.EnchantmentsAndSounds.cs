/*
 * A set of Unity UI tests, each a coroutine, drives the game through the Interact, Wait, Check,
 * AsyncWait and AsyncCheck helpers and checks enchantments, special-match and milestone sounds,
 * and the wishing well effect. Every test runs in the same order: reset state and the FPS record,
 * replace the game assistant, set progress and a fixed random seed, open and start a level, then
 * make scripted swipes. Each swipe is checked through animator states, spawned effect objects,
 * meter label text or sounds. Most tests then leave the level with GameplayPauseQuiteClose, wait,
 * and save FPS under a descriptive name. The seed is always set before StartLevel, so the board
 * layout that the hard-coded cell coordinates depend on repeats on every run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using SyleRex.UITestTools;
using UnityEngine;
using UnityEngine.UI;
using GallaRia.AllFeatures;

namespace GallaRia.AllFeatures
{
    public partial class Gameplay : TestBase
    {
        /// <summary>
        /// Checks enchanted pieces on three levels in one run (79, 145, then 18). On each level it
        /// waits for the chips, starts the Enchanting waiters, swipes, and checks that the effect
        /// prefab appears and reaches "Active". It then makes one swipe per target counter to
        /// confirm the enchantment counts toward the level targets.
        /// </summary>
        [Timeout(2000000)]
        [UnityTest]
        [EditorResolution(750, 1334)]
        public IEnumerator Gameplay_CoreGameplay_Enchantment_C25559()
        {
            // Runs first so the rest of the setup starts from the reset state rather than from
            // what an earlier test left behind.
            yield return ResetState();
            Interact.ResetFPS();
            Interact.ReplaceGameAssistant();
            // Fixed seed 102 makes the level 79 and level 145 boards repeat, so the swipe
            // coordinates below always hit the same chips.
            Check.SetRandomSeed(102);
            // Progress is set once to 145, the highest level this test opens, so levels 79, 145
            // and 18 can all be reached without resetting between them.
            yield return
                Interact.UpdateProgress(145, Interact.UpdateProgressClass.ScoreCreationType.Random);
            // Brings level 79 into view on the map before MapLevelClick clicks its button.
            Interact.CenterCameraToLevel(79);
            yield return MapLevelClick(79);
            yield return StartLevel();

            // Wait until enchanted chips are shown
            yield return Wait.ObjectEnabled("Slots/Slot_7x5/Fruit");
            yield return Wait.ObjectEnabled("Slots/Slot_6x5/SimpleChipBlue");
            yield return Wait.ObjectEnabled("Slots/Slot_5x5/SimpleChipYellow");

            // The waiters are started before the swipe so an Enchanting animation that begins
            // while the swipe is still running is not missed.
            var animStateEnchantStart = new[]
            {
                AsyncWait.StartWaitingForUnityAnimation("Slots/Slot_7x5/Fruit", "Enchanting"),
                AsyncWait.StartWaitingForUnityAnimation("Slots/Slot_6x5/SimpleChipBlue", "Enchanting"),
                AsyncWait.StartWaitingForUnityAnimation("Slots/Slot_5x5/SimpleChipYellow", "Enchanting"),
            };

            // Not waiting for the swipe animation lets the test reach the waiters while the
            // Enchanting animations are still playing.
            yield return Interact.SwipeCell(4, 5, Interact.SwipeCellClass.SwipeDirection.Top, waitForAnimComplete: false);
            // Yields each waiter in turn, so the test only continues once all three chips have
            // played Enchanting; the reverse order does not matter because all of them were
            // already running.
            for (var i = animStateEnchantStart.Length - 1; i >= 0; i--)
            {
                yield return animStateEnchantStart[i];
            }

            // Each enchanted chip gets a spawned effect child under its piece object, one prefab
            // per chip type; its presence shows the enchantment was applied.
            yield return Wait.ObjectEnabled("Slots/Slot_7x5/Fruit/piece/EnchantAnim_fruit(Clone)");
            yield return Wait.ObjectEnabled("Slots/Slot_6x5/SimpleChipBlue/piece/EnchantAnim_gem(Clone)");
            yield return Wait.ObjectEnabled("Slots/Slot_5x5/SimpleChipYellow/piece/EnchantAnim_honey(Clone)");

            // Beyond existing, each effect's animator must enter the "Active" state.
            yield return Check.AnimatorStateStarted("Slots/Slot_7x5/Fruit/piece/EnchantAnim_fruit(Clone)", "Active");
            yield return Check.AnimatorStateStarted("Slots/Slot_6x5/SimpleChipBlue/piece/EnchantAnim_gem(Clone)", "Active");
            yield return Check.AnimatorStateStarted("Slots/Slot_5x5/SimpleChipYellow/piece/EnchantAnim_honey(Clone)", "Active");

            // Check enchantment works
            yield return Interact.SwipeCell(7, 6, Interact.SwipeCellClass.SwipeDirection.Right, true, 1);
            // Each target label in the bottom meter shows a count and its target; after this match
            // the CCBFile_2 label must read "4/25".
            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_2/TargetPiece/CCLabelBMFontv2",
                "4/25");

            yield return Interact.SwipeCell(6, 6, Interact.SwipeCellClass.SwipeDirection.Right, true, 1);
            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_1/TargetPiece/CCLabelBMFontv2",
                "4/20");

            yield return Interact.SwipeCell(4, 6, Interact.SwipeCellClass.SwipeDirection.Right, true, 1);
            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile/TargetPiece/CCLabelBMFontv2",
                "5/20");

            // Leaves the level so the next section can start level 145 from the map.
            yield return GameplayPauseQuiteClose();

            // Also confirm late game appearance
            yield return Interact.MoveCameraToLevel(145);
            // The camera is moved to level 145 first, then the level is started.
            yield return StartLevel();

            yield return Wait.ObjectEnabled("Slots/Slot_3x7/SimpleChipWhite");
            yield return Wait.ObjectEnabled("Slots/Slot_3x2/SimpleChipOrange");

            animStateEnchantStart = new[]
            {
                AsyncWait.StartWaitingForUnityAnimation("Slots/Slot_3x7/SimpleChipWhite", "Enchanting"),
                AsyncWait.StartWaitingForUnityAnimation("Slots/Slot_3x2/SimpleChipOrange", "Enchanting"),
            };

            // Here the swipe waits for its animation, yet the waiters started above still catch
            // Enchanting because they were running before the swipe began.
            yield return Interact.SwipeCell(5, 6, Interact.SwipeCellClass.SwipeDirection.Down, true, 1);

            for (var i = animStateEnchantStart.Length - 1; i >= 0; i--)
            {
                yield return animStateEnchantStart[i];
            }

            yield return Wait.ObjectEnabled("Slots/Slot_3x2/SimpleChipOrange/piece/EnchantAnim_butterfly(Clone)");
            yield return Wait.ObjectEnabled("Slots/Slot_3x6/SimpleChipWhite/piece/EnchantAnim_cloud(Clone)");

            yield return Check.AnimatorStateStarted("Slots/Slot_3x2/SimpleChipOrange/piece/EnchantAnim_butterfly(Clone)", "Active");
            yield return Check.AnimatorStateStarted("Slots/Slot_3x6/SimpleChipWhite/piece/EnchantAnim_cloud(Clone)", "Active");

            yield return Interact.SwipeCell(5, 5, Interact.SwipeCellClass.SwipeDirection.Top, true, 1);

            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_1/TargetPiece/CCLabelBMFontv2",
                "10/30");

            yield return Interact.SwipeCell(4, 3, Interact.SwipeCellClass.SwipeDirection.Right, true, 1);
            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile/TargetPiece/CCLabelBMFontv2",
                "5/30");

            yield return GameplayPauseQuiteClose();

            // Reseeding to 108 before level 18 fixes that board independently of whatever random
            // values levels 79 and 145 used.
            Check.SetRandomSeed(108);
            yield return Interact.MoveCameraToLevel(18);
            yield return StartLevel();

            yield return Wait.ObjectEnabled("Slots/Slot_4x0/SimpleChipGreen");
            yield return Wait.ObjectEnabled("Slots/Slot_4x5/SimpleChipRed");
            yield return Wait.ObjectEnabled("Slots/Slot_4x6/SimpleChipPurple");

            animStateEnchantStart = new[]
            {
                AsyncWait.StartWaitingForUnityAnimation("Slots/Slot_4x0/SimpleChipGreen", "Enchanting"),
                AsyncWait.StartWaitingForUnityAnimation("Slots/Slot_4x5/SimpleChipRed", "Enchanting"),
                AsyncWait.StartWaitingForUnityAnimation("Slots/Slot_4x6/SimpleChipPurple", "Enchanting"),
            };

            yield return Interact.SwipeCell(5, 4, Interact.SwipeCellClass.SwipeDirection.Top, true, 1);

            for (var i = animStateEnchantStart.Length - 1; i >= 0; i--)
            {
                yield return animStateEnchantStart[i];
            }

            // Effect paths are checked under the slots the chips occupy after the swipe, not
            // necessarily the slots they were first waited on.
            yield return Wait.ObjectEnabled("Slots/Slot_4x0/SimpleChipGreen/piece/EnchantAnim_bean(Clone)");
            yield return Wait.ObjectEnabled("Slots/Slot_4x2/SimpleChipRed/piece/EnchantAnim_leaf(Clone)");
            yield return Wait.ObjectEnabled("Slots/Slot_4x3/SimpleChipPurple/piece/EnchantAnim_mushroom(Clone)");

            yield return Check.AnimatorStateStarted("Slots/Slot_4x0/SimpleChipGreen/piece/EnchantAnim_bean(Clone)", "Active");
            yield return Check.AnimatorStateStarted("Slots/Slot_4x2/SimpleChipRed/piece/EnchantAnim_leaf(Clone)", "Active");
            yield return Check.AnimatorStateStarted("Slots/Slot_4x3/SimpleChipPurple/piece/EnchantAnim_mushroom(Clone)", "Active");

            yield return Interact.SwipeCell(6, 2, Interact.SwipeCellClass.SwipeDirection.Top, true, 1);
            // Three swipes, each followed by a check of a different target label (CCBFile_1,
            // CCBFile_2, CCBFile), so every enchanted type is confirmed to count.
            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_1/TargetPiece/CCLabelBMFontv2",
                "4/15");

            yield return Interact.SwipeCell(5, 2, Interact.SwipeCellClass.SwipeDirection.Right, true, 1);
            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_2/TargetPiece/CCLabelBMFontv2",
                "10/15");

            yield return Interact.SwipeCell(7, 1, Interact.SwipeCellClass.SwipeDirection.Right, true, 1);
            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile/TargetPiece/CCLabelBMFontv2",
                "7/15");

            yield return GameplayPauseQuiteClose();

            // Particle effect happening behind, just wait some time to let it end
            yield return Wait.Seconds(1);
            // The saved FPS name includes the test id and what it checks, so results can be
            // matched to the test.
            Interact.SaveFPS("Gameplay_CoreGameplay_Enchantment_C25559_check enchanted piece types displayed");
        }

        /// <summary>
        /// Checks that a match which triggers an enchantment turns the two blue chips at slots 1x2
        /// and 0x2 into the enchanted state, and that the CCBFile_1 target label then reads "5/15".
        /// </summary>
        [Timeout(2000000)]
        [UnityTest]
        [EditorResolution(750, 1334)]
        public IEnumerator Gameplay_CoreGameplay_Enchantment_C25560()
        {
            yield return ResetState();
            Interact.ResetFPS();
            Interact.ReplaceGameAssistant();
            yield return
                Interact.UpdateProgress(6, Interact.UpdateProgressClass.ScoreCreationType.Random);
            // Seed 100 is set after progress but before the level opens; C26316 uses the same seed
            // and level 6, so both see the same starting board.
            Check.SetRandomSeed(100);
            yield return MapLevelClick(6);
            yield return StartLevel();

            // Wait until enchanted chips shown
            var animStateEnchantStart = new[]
            {
                AsyncWait.StartWaitingForUnityAnimation("Slots/Slot_1x2/SimpleChipBlue", "Enchanting"),
                AsyncWait.StartWaitingForUnityAnimation("Slots/Slot_0x2/SimpleChipBlue", "Enchanting"),
            };

            // The Enchanting waiters were created before this swipe, so animations that start
            // during it are still observed.
            yield return Interact.SwipeCell(4, 3, Interact.SwipeCellClass.SwipeDirection.Top, true, 1);

            for (var i = animStateEnchantStart.Length - 1; i >= 0; i--)
            {
                yield return animStateEnchantStart[i];
            }

            // Check enchantment works
            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_1/TargetPiece/CCLabelBMFontv2",
                "5/15");

            yield return GameplayPauseQuiteClose();

            // Particle effect happening behind, just wait some time to let it end
            yield return Wait.Seconds(1);
            Interact.SaveFPS("Gameplay_CoreGameplay_Enchantment_C25560_check pieces transition to it's enchanted state by match that triggers an Enchantment effect");
        }

        /// <summary>
        /// Checks that the "match_special" sound plays for a match of five and again for a special
        /// match of three on level 6, relying on seed 100 to place those matches at the given
        /// cells.
        /// </summary>
        [Timeout(2000000)]
        [UnityTest]
        [EditorResolution(750, 1334)]
        public IEnumerator Gameplay_CoreGameplay_Enchantment_C26316()
        {
            // Again we need fixed seed because there we need find match 3 special match
            yield return ResetState();
            Interact.ResetFPS();
            Interact.ReplaceGameAssistant();
            Check.SetRandomSeed(100);
            yield return
                Interact.UpdateProgress(6, Interact.UpdateProgressClass.ScoreCreationType.Random);
            yield return MapLevelClick(6);
            yield return StartLevel();

            // Check match of 5
             AbstractAsyncWaiter soundWaiter = AsyncCheck.CheckSoundPlaying("match_special");
            // The sound waiter is created on the previous line, before the swipe, so a sound
            // played during the swipe is caught; yielding it afterwards blocks until it is heard.
            yield return Interact.SwipeCell(4, 6, Interact.SwipeCellClass.SwipeDirection.Right);
            yield return soundWaiter;

            // Check match of 3 special
            soundWaiter = AsyncCheck.CheckSoundPlaying("match_special");
            // A fresh waiter is needed for the second match, because the first one finished when
            // its sound was heard.
            yield return Interact.SwipeCell(4, 3, Interact.SwipeCellClass.SwipeDirection.Right);
            yield return soundWaiter;

            yield return GameplayPauseQuiteClose();

            // Particle effect happening behind, just wait some time to let it end
            yield return Wait.Seconds(1);
            Interact.SaveFPS("Gameplay_CoreGameplay_Enchantment_C26316_check enchantment beam SFX when a special match is made");
        }

        /// <summary>
        /// Checks that "star_score_milestone" plays as the score passes star thresholds on the
        /// meter. It sets up enchantments and bubble bonuses with scripted swipes, waits for two
        /// more milestone sounds, then moves past the level success popup.
        /// </summary>
        [Timeout(2000000)]
        [UnityTest]
        [EditorResolution(750, 1334)]
        public IEnumerator Gameplay_CoreGameplay_ScoringAndScoreMeterFunctionality_C26317()
        {
            yield return ResetState();
            Interact.ResetFPS();
            Interact.ReplaceGameAssistant();
            Check.SetRandomSeed(101);
            yield return
                Interact.UpdateProgress(7, Interact.UpdateProgressClass.ScoreCreationType.Random);
            yield return MapLevelClick(6);
            yield return	StartLevel();
            // Remove multiplyer BUG JQ-1693
            yield return Interact.SwipeCell(6, 4, Interact.SwipeCellClass.SwipeDirection.Right, true, 1);

            // Create enchantments
            var soundWaiter = AsyncCheck.CheckSoundPlaying("star_score_milestone", timeout:30);
            // The milestone waiter was given a 30 second timeout, since the score may take a while
            // to pass the threshold after this swipe.
            yield return Interact.SwipeCell(2, 4, Interact.SwipeCellClass.SwipeDirection.Right);
            yield return soundWaiter;

            // Create 3 Bubble bonuses
            yield return Interact.SwipeCell(4, 2, Interact.SwipeCellClass.SwipeDirection.Top, true, 1);
            // The order of these swipes matters: each one depends on the board left by the swipe
            // before it.
            yield return Interact.SwipeCell(4, 5, Interact.SwipeCellClass.SwipeDirection.Top, true, 1);
            yield return Interact.SwipeCell(6, 6, Interact.SwipeCellClass.SwipeDirection.Right, true, 1);
            yield return Interact.SwipeCell(7, 6, Interact.SwipeCellClass.SwipeDirection.Top, true, 1);
            // The same swipe is repeated on purpose, because the previous move changed the board
            // so that cell 7x6 again holds a valid swipe.
            yield return Interact.SwipeCell(7, 6, Interact.SwipeCellClass.SwipeDirection.Top, true, 1);
            yield return Interact.SwipeCell(5, 7, Interact.SwipeCellClass.SwipeDirection.Top, true, 1);

            soundWaiter =  AsyncCheck.CheckSoundPlaying("star_score_milestone",30);
            // Not waiting for the swipe animation lets the test yield the milestone waiter while
            // the resulting cascade is still scoring.
            yield return Interact.SwipeCell(3, 6, Interact.SwipeCellClass.SwipeDirection.Top, false);
            yield return soundWaiter;

            // No swipe follows this waiter, so it waits for a further milestone sound produced by
            // play that is already under way.
            soundWaiter = AsyncCheck.CheckSoundPlaying("star_score_milestone",30);
            yield return soundWaiter;

            // Clicks the level success popup's next button; unlike the other tests, this one
            // leaves through the success flow rather than GameplayPauseQuiteClose.
            yield return Interact.ObsoleteWaitClickAndDelay(this.btn_levelSuccessNext, 2, timeout:20);

            // After level success popup we get milestone event after some time, lets wait for it
            yield return Wait.Seconds(1);
            Interact.SaveFPS("Gameplay_CoreGameplay_ScoringAndScoreMeterFunctionality_C26317_check bling sound when the user passes each of the star thresholds on the score meter");
        }


        /// <summary>
        /// Checks the wishing well on level 627: a swipe must make the well at slot 2x2 enter its
        /// "WishingWell_Dunk" animator state and play the "wishing_well" sound.
        /// </summary>
        [Timeout(2000000)]
        [UnityTest]
        [EditorResolution(750, 1334)]
        public IEnumerator Gameplay_GameSpecificPieces_WishingWells_C48961()
        {
            yield return ResetState();
            Interact.ResetFPS();
            yield return
                Interact.UpdateProgress(627, Interact.UpdateProgressClass.ScoreCreationType.Random);
            // Progress is set before the camera is centered on level 627, and the seed is set
            // after, but both happen before the level starts.
            Interact.CenterCameraToLevel(627);
            Interact.ReplaceGameAssistant();
            Check.SetRandomSeed(104);
            yield return MapLevelClick(627);
            yield return StartLevel();

            var soundWaiter = AsyncCheck.CheckSoundPlaying("wishing_well");
            // Not waiting for the swipe animation lets the animator check below see the dunk state
            // while it is still playing.
            yield return Interact.SwipeCell(3, 5, Interact.SwipeCellClass.SwipeDirection.Top, waitForAnimComplete: false);
            // Ensure arrived to state
            yield return Check.AnimatorStateStarted("Slots/Slot_2x2/WishingWell_2x2", "WishingWell_Dunk", 5);
            // The sound waiter started before the swipe, so yielding it here only confirms the
            // sound played at some point after the move.
            yield return soundWaiter;

            yield return GameplayPauseQuiteClose();

            // Particle effect happening behind, just wait some time to let it end
            yield return Wait.Seconds(1);
            // The wait above lets the particle effect finish before the FPS sample is saved under
            // this test's name.
            Interact.SaveFPS("Gameplay_GameSpecificPieces_WishingWells_C48961_check Wishing Well sound and visual effects");
        }
    }
}
