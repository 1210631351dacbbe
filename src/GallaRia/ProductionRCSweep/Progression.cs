/*
 * Plays level 6 through scripted swipe sequences and checks the star rating on the level-success
 * screen and the star animator on the map. Each star test resets state, sets progress to 6, calls
 * ReplaceGameAssistant and ResetFPS, then plays the level. It checks that run's stars and
 * animator, replays for an equal or lower rating, and checks the success screen again. It ends
 * with SaveFPS under a label that names the case. The swipe helpers each start with
 * GameplayLevel6StartRepeatableActions and differ only in the swipes that follow.
 */
using System.Collections;
using SyleRex.UITestTools;

namespace GallaRia.ProductionRCSweep
{
    /// <summary>
    /// ResetState, MapLevelClick, StartLevel, btn_levelSuccessNext, map_regions and maxlevel are
    /// used unqualified but not declared here, so they are members of TestBase or its ancestors.
    /// </summary>
    public class Progression : TestBase
    {
        /// <summary>
        /// Plays level 6 with eight right swipes after the shared opening; C25472 expects this run
        /// to light only the first of the three success-screen stars.
        /// </summary>
        public IEnumerator GameplayLevel6CompleteStar1HiScores()
        {
            // Yielding a nested IEnumerator in a Unity coroutine runs it to the end before the
            // next swipe, so the shared opening always finishes first.
            yield return GameplayLevel6StartRepeatableActions();

            yield return Interact.SwipeCell(4, 5, Interact.SwipeCellClass.SwipeDirection.Right); //12
            yield return Interact.SwipeCell(3, 7, Interact.SwipeCellClass.SwipeDirection.Right); //9
            yield return Interact.SwipeCell(2, 7, Interact.SwipeCellClass.SwipeDirection.Right); //6
            yield return Interact.SwipeCell(2, 4, Interact.SwipeCellClass.SwipeDirection.Right); //3
            yield return Interact.SwipeCell(2, 2, Interact.SwipeCellClass.SwipeDirection.Right); //7
            yield return Interact.SwipeCell(2, 3, Interact.SwipeCellClass.SwipeDirection.Right); //4
            // last moves - only change column to add a star
            yield return Interact.SwipeCell(1, 3, Interact.SwipeCellClass.SwipeDirection.Right); //3
            // Only this last swipe differs from GameplayLevel6CompleteStar1LoScores, which swipes
            // cell (2, 5) upward instead; the first seven swipes are identical in both helpers.
            yield return Interact.SwipeCell(2, 6, Interact.SwipeCellClass.SwipeDirection.Right);
            // ^ for 1 star
        }

        /// <summary>
        /// Repeats the opening and first seven swipes of GameplayLevel6CompleteStar1HiScores; it is
        /// the replay run in C25472, C25475, C25476 and C25477, each of which then waits for one
        /// lit star and two off slots.
        /// </summary>
        public IEnumerator GameplayLevel6CompleteStar1LoScores()
        {
            yield return GameplayLevel6StartRepeatableActions();

            yield return Interact.SwipeCell(4, 5, Interact.SwipeCellClass.SwipeDirection.Right); //12
            yield return Interact.SwipeCell(3, 7, Interact.SwipeCellClass.SwipeDirection.Right); //9
            yield return Interact.SwipeCell(2, 7, Interact.SwipeCellClass.SwipeDirection.Right); //6
            yield return Interact.SwipeCell(2, 4, Interact.SwipeCellClass.SwipeDirection.Right); //3
            yield return Interact.SwipeCell(2, 2, Interact.SwipeCellClass.SwipeDirection.Right); //7
            yield return Interact.SwipeCell(2, 3, Interact.SwipeCellClass.SwipeDirection.Right); //4
                                                                                                 // last moves - only change column to add a star
            yield return Interact.SwipeCell(1, 3, Interact.SwipeCellClass.SwipeDirection.Right); //3
            // Upward swipe instead of the right swipe on (2, 6) in the HiScores variant.
            yield return Interact.SwipeCell(2, 5, Interact.SwipeCellClass.SwipeDirection.Top);
        }

        /// <summary>
        /// Three swipes after the opening; used only as the replay in C25473, which then expects
        /// two lit stars and the third slot off.
        /// </summary>
        public IEnumerator GameplayLevel6CompleteStars2LoScores()
        {
            yield return GameplayLevel6StartRepeatableActions();

            yield return Interact.SwipeCell(3, 3, Interact.SwipeCellClass.SwipeDirection.Top);
            yield return Interact.SwipeCell(7, 4, Interact.SwipeCellClass.SwipeDirection.Top); //+3
            yield return Interact.SwipeCell(3, 6, Interact.SwipeCellClass.SwipeDirection.Right);
        }

        /// <summary>
        /// Shares the (7, 4) and (3, 3) upward swipes with GameplayLevel6CompleteStars2LoScores but
        /// in reverse order, with a right swipe on (2, 4) between them; C25474 expects all three
        /// stars lit afterwards.
        /// </summary>
        public IEnumerator GameplayLevel6CompleteStars3LoScores()
        {
            yield return GameplayLevel6StartRepeatableActions();

            yield return Interact.SwipeCell(7, 4, Interact.SwipeCellClass.SwipeDirection.Top); //+
            yield return Interact.SwipeCell(2, 4, Interact.SwipeCellClass.SwipeDirection.Right); //+
            yield return Interact.SwipeCell(3, 3, Interact.SwipeCellClass.SwipeDirection.Top); //done
        }

        /// <summary>
        /// Ignore makes NUnit skip this test with the given reason; Timeout is in milliseconds, so
        /// 2000000 allows about 33 minutes.
        /// </summary>
        [UnityTest, Timeout(2000000), SmokeTest, Ignore("Last region/last level isn't included yet"), EditorResolution(750, 1334)]
        public IEnumerator Progression_C25379()
        {
            yield return ResetState();
            Interact.ResetFPS();
            // The last level is opened first, then progress is raised to maxlevel and the camera
            // is centered on that same level.
            yield return OpenLastLevel();
            yield return Interact.UpdateProgress(maxlevel);
            Interact.CenterCameraToLevel(maxlevel);
            // The one-second wait sits between centering the camera and SaveFPS, so the capture is
            // taken after the map has had that time.
            yield return Wait.Seconds(1f, false);
            Interact.SaveFPS("Progression_C25379_check the last region/level appear on the map");
        }

        /// <summary>
        /// One-star case: first run and replay both end at one star, and only the first run is
        /// followed by an animator check.
        /// </summary>
        [UnityTest, Timeout(2000000), SmokeTest, EditorResolution(750, 1334)]
        public IEnumerator Progression_LevelProgression_C25472()
        {
            yield return ResetState();
            // Progress is set to 6 before play in every star test, which the level 6 swipe helpers
            // depend on.
            yield return Interact.UpdateProgress(6);
            Interact.ReplaceGameAssistant();
            // ResetFPS is called after setup and SaveFPS last, so the pair brackets only the
            // gameplay and the checks.
            Interact.ResetFPS();
            yield return GameplayLevel6CompleteStar1HiScores();
            // Each success-screen slot (star, star_1, star_2) is checked through its child: a lit
            // slot through "star", an unlit one through "star_off"; here only the first slot is
            // lit.
            yield return Wait.ObjectEnabled("UI/LevelSuccess/ScreenLayoutGroup/StarsObject/star/LevelStar/star");
            yield return Wait.ObjectEnabled("UI/LevelSuccess/ScreenLayoutGroup/StarsObject/star_1/LevelStar/star_off");
            yield return Wait.ObjectEnabled("UI/LevelSuccess/ScreenLayoutGroup/StarsObject/star_2/LevelStar/star_off");
            // The next button is clicked before the animator check because the LevelStars animator
            // sits under Map, not under UI/LevelSuccess.
            yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext);
            yield return Check.AnimatorStateStarted("Map/AvatarMovement/LevelDot_Awarded(Clone)/stars node/LevelStars", "1 star awarded");
            // The replay is checked on the success screen only; after clicking next there is a
            // one-second wait and SaveFPS, with no Check.AnimatorStateStarted call.
            yield return GameplayLevel6CompleteStar1LoScores();
            yield return Wait.ObjectEnabled("UI/LevelSuccess/ScreenLayoutGroup/StarsObject/star/LevelStar/star");
            yield return Wait.ObjectEnabled("UI/LevelSuccess/ScreenLayoutGroup/StarsObject/star_1/LevelStar/star_off");
            yield return Wait.ObjectEnabled("UI/LevelSuccess/ScreenLayoutGroup/StarsObject/star_2/LevelStar/star_off");
            yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext);
            yield return Wait.Seconds(1);
            Interact.SaveFPS("Progression_LevelProgression_C25472_check user receive a score associated to the 1 star rating, the user replays a level and obtains a lesser star score, then no star animation should occur");
        }

        [UnityTest, Timeout(2000000), SmokeTest, EditorResolution(750, 1334)]
        public IEnumerator Progression_LevelProgression_C25473()
        {
            yield return ResetState();
            yield return Interact.UpdateProgress(6);
            Interact.ReplaceGameAssistant();
            Interact.ResetFPS();
            // Two-star case: the first run must light star and star_1 and leave star_2 off, then
            // the replay with GameplayLevel6CompleteStars2LoScores must show the same.
            yield return GameplayLevel6CompleteStars2HiScores();
            yield return Wait.ObjectEnabled("UI/LevelSuccess/ScreenLayoutGroup/StarsObject/star/LevelStar/star");
            yield return Wait.ObjectEnabled("UI/LevelSuccess/ScreenLayoutGroup/StarsObject/star_1/LevelStar/star");
            yield return Wait.ObjectEnabled("UI/LevelSuccess/ScreenLayoutGroup/StarsObject/star_2/LevelStar/star_off");
            yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext);
            // Same LevelDot_Awarded(Clone) path as the one-star test; only the label differs.
            yield return Check.AnimatorStateStarted("Map/AvatarMovement/LevelDot_Awarded(Clone)/stars node/LevelStars", "2 stars awarded");
            yield return GameplayLevel6CompleteStars2LoScores();
            yield return Wait.ObjectEnabled("UI/LevelSuccess/ScreenLayoutGroup/StarsObject/star/LevelStar/star");
            yield return Wait.ObjectEnabled("UI/LevelSuccess/ScreenLayoutGroup/StarsObject/star_1/LevelStar/star");
            yield return Wait.ObjectEnabled("UI/LevelSuccess/ScreenLayoutGroup/StarsObject/star_2/LevelStar/star_off");
            yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext);
            yield return Wait.Seconds(1);
            Interact.SaveFPS("Progression_LevelProgression_C25473_check user receive a score associated to the 2 stars rating, the user replays a level and obtains a lesser star score, then no star animation should occur");
        }

        [UnityTest, Timeout(2000000), SmokeTest, EditorResolution(750, 1334)]
        public IEnumerator Progression_LevelProgression_C25474()
        {
            yield return ResetState();
            yield return Interact.UpdateProgress(6);
            Interact.ReplaceGameAssistant();
            Interact.ResetFPS();
            // Three-star case: all three slots are checked through their lit "star" child, both
            // for the first run and for the replay.
            yield return GameplayLevel6CompleteStars3HiScores();
            yield return Wait.ObjectEnabled("UI/LevelSuccess/ScreenLayoutGroup/StarsObject/star/LevelStar/star");
            yield return Wait.ObjectEnabled("UI/LevelSuccess/ScreenLayoutGroup/StarsObject/star_1/LevelStar/star");
            yield return Wait.ObjectEnabled("UI/LevelSuccess/ScreenLayoutGroup/StarsObject/star_2/LevelStar/star");
            yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext);
            // For three stars the animator is found under LevelDot_AwardedGold(Clone) instead of
            // LevelDot_Awarded(Clone).
            yield return Check.AnimatorStateStarted("Map/AvatarMovement/LevelDot_AwardedGold(Clone)/stars node/LevelStars", "3 stars awarded");
            yield return GameplayLevel6CompleteStars3LoScores();
            yield return Wait.ObjectEnabled("UI/LevelSuccess/ScreenLayoutGroup/StarsObject/star/LevelStar/star");
            yield return Wait.ObjectEnabled("UI/LevelSuccess/ScreenLayoutGroup/StarsObject/star_1/LevelStar/star");
            yield return Wait.ObjectEnabled("UI/LevelSuccess/ScreenLayoutGroup/StarsObject/star_2/LevelStar/star");
            yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext);
            yield return Wait.Seconds(1);
            Interact.SaveFPS("Progression_LevelProgression_C25474_check user receive a score associated to the 3 stars rating, the user replays a level and obtains a lesser star score, then no star animation should occur");
        }

        [UnityTest, Timeout(2000000), SmokeTest, EditorResolution(750, 1334)]
        public IEnumerator Progression_LevelProgression_C25475()
        {
            yield return ResetState();
            yield return Interact.UpdateProgress(6);
            Interact.ReplaceGameAssistant();
            Interact.ResetFPS();
            // A rating is put on level 6 first by opening it from the map, starting it and
            // completing it through CompleteLevelAfterSeconds(1); per the SaveFPS label this
            // leaves one star.
            yield return MapLevelClick(6);
            yield return StartLevel();
            yield return Interact.CompleteLevelAfterSeconds(1);
            // Closes that first success screen so the scripted two-star run starts from the map.
            yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext);
            yield return GameplayLevel6CompleteStars2HiScores();
            yield return Wait.ObjectEnabled("UI/LevelSuccess/ScreenLayoutGroup/StarsObject/star/LevelStar/star");
            yield return Wait.ObjectEnabled("UI/LevelSuccess/ScreenLayoutGroup/StarsObject/star_1/LevelStar/star");
            yield return Wait.ObjectEnabled("UI/LevelSuccess/ScreenLayoutGroup/StarsObject/star_2/LevelStar/star_off");
            yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext);
            // Unlike the other tests, the animator is looked up under map_regions +
            // "/Region1/Buttons/6/LevelDot_Unlocked(Clone)" rather than under Map/AvatarMovement.
            yield return Check.AnimatorStateStarted(map_regions + "/Region1/Buttons/6/LevelDot_Unlocked(Clone)/stars node/LevelStars", "2 stars awarded");
            // The replay drops to one star after the two-star run, so star_1 and star_2 are both
            // expected off.
            yield return GameplayLevel6CompleteStar1LoScores();
            yield return Wait.ObjectEnabled("UI/LevelSuccess/ScreenLayoutGroup/StarsObject/star/LevelStar/star");
            yield return Wait.ObjectEnabled("UI/LevelSuccess/ScreenLayoutGroup/StarsObject/star_1/LevelStar/star_off");
            yield return Wait.ObjectEnabled("UI/LevelSuccess/ScreenLayoutGroup/StarsObject/star_2/LevelStar/star_off");
            yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext);
            yield return Wait.Seconds(1);
            Interact.SaveFPS("Progression_LevelProgression_C25475_check level that has 1 star receives a score associated to the 2 stars rating, the user replays a level and obtains a lesser star score, then no star animation should occur");
        }

        [UnityTest, Timeout(2000000), SmokeTest, EditorResolution(750, 1334)]
        public IEnumerator Progression_LevelProgression_C25476()
        {
            yield return ResetState();
            yield return Interact.UpdateProgress(6);
            Interact.ReplaceGameAssistant();
            Interact.ResetFPS();
            yield return MapLevelClick(6);
            yield return StartLevel();
            // CompleteLevelAfterSeconds gets 2 here and 1 in C25475 and C25477; the SaveFPS label
            // says the level starts with 2 stars in this case.
            yield return Interact.CompleteLevelAfterSeconds(2);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext);
            yield return GameplayLevel6CompleteStars3HiScores();
            yield return Wait.ObjectEnabled("UI/LevelSuccess/ScreenLayoutGroup/StarsObject/star/LevelStar/star");
            yield return Wait.ObjectEnabled("UI/LevelSuccess/ScreenLayoutGroup/StarsObject/star_1/LevelStar/star");
            yield return Wait.ObjectEnabled("UI/LevelSuccess/ScreenLayoutGroup/StarsObject/star_2/LevelStar/star");
            yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext);
            // The gold dot path is used again, as in C25474, since this run reaches three stars.
            yield return Check.AnimatorStateStarted("Map/AvatarMovement/LevelDot_AwardedGold(Clone)/stars node/LevelStars", "3 stars awarded");
            // Replay from three stars down to one: only the first slot stays lit.
            yield return GameplayLevel6CompleteStar1LoScores();
            yield return Wait.ObjectEnabled("UI/LevelSuccess/ScreenLayoutGroup/StarsObject/star/LevelStar/star");
            yield return Wait.ObjectEnabled("UI/LevelSuccess/ScreenLayoutGroup/StarsObject/star_1/LevelStar/star_off");
            yield return Wait.ObjectEnabled("UI/LevelSuccess/ScreenLayoutGroup/StarsObject/star_2/LevelStar/star_off");
            yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext);
            yield return Wait.Seconds(1);
            Interact.SaveFPS("Progression_LevelProgression_C25476_check level that has 2 stars receives a score associated to the 3 stars rating, the user replays a level and obtains a lesser star score, then no star animation should occur");
        }

        [UnityTest, Timeout(2000000), SmokeTest, EditorResolution(750, 1334)]
        public IEnumerator Progression_LevelProgression_C25477()
        {
            yield return ResetState();
            yield return Interact.UpdateProgress(6);
            Interact.ReplaceGameAssistant();
            Interact.ResetFPS();
            yield return MapLevelClick(6);
            yield return StartLevel();
            // Same flow as C25476 except CompleteLevelAfterSeconds(1); the SaveFPS label gives one
            // star as the starting rating.
            yield return Interact.CompleteLevelAfterSeconds(1);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext);
            yield return GameplayLevel6CompleteStars3HiScores();
            yield return Wait.ObjectEnabled("UI/LevelSuccess/ScreenLayoutGroup/StarsObject/star/LevelStar/star");
            yield return Wait.ObjectEnabled("UI/LevelSuccess/ScreenLayoutGroup/StarsObject/star_1/LevelStar/star");
            yield return Wait.ObjectEnabled("UI/LevelSuccess/ScreenLayoutGroup/StarsObject/star_2/LevelStar/star");
            yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext);
            yield return Check.AnimatorStateStarted("Map/AvatarMovement/LevelDot_AwardedGold(Clone)/stars node/LevelStars", "3 stars awarded");
            // After three stars, the one-star replay must show star_1 and star_2 as off before
            // next is clicked.
            yield return GameplayLevel6CompleteStar1LoScores();
            yield return Wait.ObjectEnabled("UI/LevelSuccess/ScreenLayoutGroup/StarsObject/star/LevelStar/star");
            yield return Wait.ObjectEnabled("UI/LevelSuccess/ScreenLayoutGroup/StarsObject/star_1/LevelStar/star_off");
            yield return Wait.ObjectEnabled("UI/LevelSuccess/ScreenLayoutGroup/StarsObject/star_2/LevelStar/star_off");
            yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext);
            yield return Wait.Seconds(1);
            Interact.SaveFPS("Progression_LevelProgression_C25477_check level that has 1 star receives a score associated to the 3 stars rating, the user replays a level and obtains a lesser star score, then no star animation should occur");
        }
    }
}
