using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace SyleRex.UITestTools
{
    /// <summary>
    /// Checks of the scene as it is now; the ones returning IEnumerator wait for the state.
    /// </summary>
    public static class Check
    {
        /// <summary>
        /// The object exists and is active in the hierarchy when enabled, inactive otherwise.
        /// </summary>
        public static void CheckEnabled(string path, bool enabled = true)
        {
            IsExist(path);
            if ((UITestUtils.FindEnabledGameObjectByPath(path) != null) != enabled)
            {
                Assert.Fail("object " + path + " is " + (enabled ? "disabled" : "enabled"));
            }
        }

        public static void IsEnable(string path)
        {
            CheckEnabled(path, true);
        }

        public static void IsDisable(string path)
        {
            CheckEnabled(path, false);
        }

        public static GameObject IsExist(string path)
        {
            var go = UITestUtils.FindAnyGameObject(path);
            if (go == null)
            {
                Assert.Fail("object does not exist: " + path);
            }
            return go;
        }

        public static void DoesNotExist(string path)
        {
            if (UITestUtils.FindAnyGameObject(path) != null)
            {
                Assert.Fail("object exists: " + path);
            }
        }

        /// <summary>
        /// Waits until no object at path is enabled, or with allowDisabled unset until none exists.
        /// </summary>
        public static IEnumerator DoesNotExistOrDisabled(string path, float timeout = 20f, bool allowDisabled = true)
        {
            return allowDisabled ? Wait.ObjectDisabledOrNotExist(path, timeout) : Wait.ObjectDestroyed(path, timeout);
        }

        /// <summary>
        /// With isRegExp, text is a pattern that the whole label must match.
        /// </summary>
        public static void TextMeshProEquals(string path, string text, bool isRegExp = false)
        {
            var actual = Wait.TextAt(path);
            if (!Wait.TextMatches(actual, text, isRegExp))
            {
                Assert.Fail("text at " + path + " is \"" + actual + "\", expected \"" + text + "\"");
            }
        }

        public static void TextMeshProNotEquals(string path, string text, bool isRegExp = false)
        {
            var actual = Wait.TextAt(path);
            if (actual == null || Wait.TextMatches(actual, text, isRegExp))
            {
                Assert.Fail("text at " + path + " is \"" + actual + "\", expected another text");
            }
        }

        public static void SourceImage(string path, string spriteName)
        {
            var image = IsExist(path).GetComponent<Image>();
            var actual = image && image.sprite ? image.sprite.name : null;
            if (actual != spriteName)
            {
                Assert.Fail("image at " + path + " shows \"" + actual + "\", expected \"" + spriteName + "\"");
            }
        }

        /// <summary>
        /// Seeds the board's shuffles, spawns and placements and Unity's Random, so a level plays
        /// the same on every run.
        /// </summary>
        public static void SetRandomSeed(int seed)
        {
            SessionAssistant.UseSeededRandom = true;
            SessionAssistant.CustomSeed = seed;
            SessionAssistant.rnd = new System.Random(seed);
            Random.InitState(seed);
        }

        public static void CheckHearts(int lives)
        {
            Assert.AreEqual(lives, ApiManager.Instance.Lives, "lives");
        }

        internal static bool IsInAnimatorState(string path, string stateName)
        {
            var go = UITestUtils.FindEnabledGameObjectByPath(path);
            var animator = go ? go.GetComponent<Animator>() : null;
            return animator && animator.GetCurrentAnimatorStateInfo(0).IsName(stateName);
        }

        public static IEnumerator AnimatorStateStarted(string path, string stateName, float timeout = 20f)
        {
            return Wait.WaitFor(() => IsInAnimatorState(path, stateName) ? (WaitResults.WaitResult)new WaitResults.WaitSuccess() : new WaitResults.WaitFailed("animator at " + path + " is not in state " + stateName), timeout);
        }

        /// <summary>
        /// The level button at path plays the animation of that many stars awarded.
        /// </summary>
        public static IEnumerator MapStarsCheck(string path, int stars)
        {
            return AnimatorStateStarted(path + "/LevelDot_Unlocked(Clone)/stars node/LevelStars", stars == 1 ? "1 star awarded" : stars + " stars awarded", 30f);
        }
    }
}
