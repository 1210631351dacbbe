using System;
using System.Collections;
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SyleRex.UITestTools
{
    /// <summary>
    /// Steps that hold a test until the game reaches a state. Each polls once a frame and fails
    /// the test with the last reason when timeout seconds pass (scaled time unless
    /// ignoreTimeScale).
    /// </summary>
    public static class Wait
    {
        private static float Now(bool ignoreTimeScale)
        {
            return ignoreTimeScale ? Time.unscaledTime : Time.time;
        }

        /// <summary>
        /// With dontFail the wait just ends when the time runs out.
        /// </summary>
        public static IEnumerator WaitFor(Func<WaitResults.WaitResult> condition, float timeout, bool dontFail = false, bool ignoreTimeScale = false)
        {
            var start = Now(ignoreTimeScale);
            while (true)
            {
                var result = condition();
                if (result is WaitResults.WaitSuccess)
                {
                    yield break;
                }
                if (Now(ignoreTimeScale) - start >= timeout)
                {
                    if (!dontFail)
                    {
                        Assert.Fail("Wait failed after " + timeout + " s: " + (result as WaitResults.WaitFailed)?.Message);
                    }
                    yield break;
                }
                yield return null;
            }
        }

        private static IEnumerator WaitFor(Func<bool> condition, string failMessage, float timeout, bool ignoreTimeScale)
        {
            return WaitFor(() => condition() ? (WaitResults.WaitResult)new WaitResults.WaitSuccess() : new WaitResults.WaitFailed(failMessage), timeout, false, ignoreTimeScale);
        }

        public static IEnumerator Seconds(float seconds = 1f, bool ignoreTimeScale = false)
        {
            var end = Now(ignoreTimeScale) + seconds;
            while (Now(ignoreTimeScale) < end)
            {
                yield return null;
            }
        }

        public static IEnumerator Frame(int count = 1)
        {
            for (var i = 0; i < count; i++)
            {
                yield return null;
            }
        }

        public static IEnumerator ObjectEnabled(string path, float timeout = 20f, bool ignoreTimeScale = false)
        {
            return WaitFor(() => UITestUtils.FindEnabledGameObjectByPath(path), "object is not enabled: " + path, timeout, ignoreTimeScale);
        }

        /// <summary>
        /// The object exists and is inactive in the hierarchy.
        /// </summary>
        public static IEnumerator ObjectDisabled(string path, float timeout = 20f, bool ignoreTimeScale = false)
        {
            return WaitFor(() => UITestUtils.FindAnyGameObject(path) && !UITestUtils.FindEnabledGameObjectByPath(path), "object is not disabled: " + path, timeout, ignoreTimeScale);
        }

        public static IEnumerator ObjectDisabledOrNotExist(string path, float timeout = 20f, bool ignoreTimeScale = false)
        {
            return WaitFor(() => !UITestUtils.FindEnabledGameObjectByPath(path), "object is still enabled: " + path, timeout, ignoreTimeScale);
        }

        /// <summary>
        /// The object exists, active or not.
        /// </summary>
        public static IEnumerator ObjectInstantiated(string path, float timeout = 20f, bool ignoreTimeScale = false)
        {
            return WaitFor(() => UITestUtils.FindAnyGameObject(path), "object does not exist: " + path, timeout, ignoreTimeScale);
        }

        public static IEnumerator ObjectDestroyed(string path, float timeout = 20f, bool ignoreTimeScale = false)
        {
            return WaitFor(() => !UITestUtils.FindAnyGameObject(path), "object still exists: " + path, timeout, ignoreTimeScale);
        }

        public static IEnumerator ObjectEnabledInstantiatedAndDelay(string path, float delay, float timeout, bool ignoreTimeScale = false)
        {
            yield return ObjectEnabled(path, timeout, ignoreTimeScale);
            yield return Seconds(delay, ignoreTimeScale);
        }

        /// <summary>
        /// The object is enabled and, when it is a Selectable such as a Button, interactable.
        /// </summary>
        public static IEnumerator ObjectEnableAndInteractibleIfButton(string path, float timeout, bool dontFail = false, bool ignoreTimeScale = false)
        {
            return WaitFor(() =>
            {
                var go = UITestUtils.FindEnabledGameObjectByPath(path);
                if (!go)
                {
                    return new WaitResults.WaitFailed("object is not enabled: " + path);
                }
                var selectable = go.GetComponent<Selectable>();
                return selectable && !selectable.interactable ? new WaitResults.WaitFailed("button is not interactable: " + path) : (WaitResults.WaitResult)new WaitResults.WaitSuccess();
            }, timeout, dontFail, ignoreTimeScale);
        }

        /// <summary>
        /// The text of the enabled TextMeshPro label at path, or null.
        /// </summary>
        internal static string TextAt(string path)
        {
            var go = UITestUtils.FindEnabledGameObjectByPath(path);
            var label = go ? go.GetComponent<TMP_Text>() : null;
            return label ? label.text : null;
        }

        /// <summary>
        /// With isRegExp, expected is a pattern that the whole text must match.
        /// </summary>
        internal static bool TextMatches(string text, string expected, bool isRegExp)
        {
            return text != null && (isRegExp ? Regex.IsMatch(text, "^(?:" + expected + ")$") : text == expected);
        }

        public static IEnumerator TextMeshProEquals(string path, string text, float timeout = 20f, bool isRegExp = false, bool ignoreTimeScale = false)
        {
            return WaitFor(() => TextMatches(TextAt(path), text, isRegExp) ? (WaitResults.WaitResult)new WaitResults.WaitSuccess() : new WaitResults.WaitFailed("text at " + path + " is \"" + TextAt(path) + "\", expected \"" + text + "\""), timeout, false, ignoreTimeScale);
        }

        public static IEnumerator TextMeshProNotEquals(string path, string text, float timeout = 20f, bool isRegExp = false, bool ignoreTimeScale = false)
        {
            return WaitFor(() => TextAt(path) != null && !TextMatches(TextAt(path), text, isRegExp), "text at " + path + " still is \"" + text + "\"", timeout, ignoreTimeScale);
        }

        /// <summary>
        /// The board is at rest: nothing busy, and the session waits for a move or has ended.
        /// </summary>
        internal static bool GameFieldIsAtRest()
        {
            return SessionAssistant.busyCount == 0 && (!SessionAssistant.main || !SessionAssistant.main.isPlaying || SessionAssistant.main.IsWaitingForMove);
        }

        public static IEnumerator GameFieldAnimationComplete(float timeout = 20f, bool ignoreTimeScale = false)
        {
            yield return null;
            yield return WaitFor(GameFieldIsAtRest, "game field animation is not complete", timeout, ignoreTimeScale);
        }

        private static IEnumerator WaitingForMove(float timeout)
        {
            return WaitFor(() => SessionAssistant.main && SessionAssistant.main.isPlaying && SessionAssistant.main.IsWaitingForMove, "game is not waiting for a move", timeout, false);
        }

        /// <summary>
        /// Once the board waits for a move, every collection target is counted as reached and a
        /// turn is started, so the level ends as won with the moves that are left.
        /// </summary>
        public static IEnumerator WaitAndCompleteCollections(float timeout = 20f)
        {
            yield return WaitingForMove(timeout);
            foreach (var target in LevelProfile.Main.collectionTargets)
            {
                SessionAssistant.main.IncrementCollectionCount(target.type, target.count);
            }
            SessionAssistant.main.startTurnWithBoost = true;
        }

        /// <summary>
        /// Once the board waits for a move, shuffles it even when moves are left and waits until
        /// it is at rest again.
        /// </summary>
        public static IEnumerator WaitAndShuffle(float timeout = 20f)
        {
            yield return WaitingForMove(timeout);
            yield return SessionAssistant.main.StartCoroutine(SessionAssistant.main.Shuffle(true));
            yield return GameFieldAnimationComplete(timeout);
        }

        /// <summary>
        /// The animator at path has played the state to its end, or has entered it and left it.
        /// </summary>
        public static IEnumerator AnimationCompleted(string path, string stateName, float timeout = 20f, bool ignoreTimeScale = false)
        {
            var entered = false;
            return WaitFor(() =>
            {
                var go = UITestUtils.FindEnabledGameObjectByPath(path);
                var animator = go ? go.GetComponent<Animator>() : null;
                if (!animator)
                {
                    return false;
                }
                var state = animator.GetCurrentAnimatorStateInfo(0);
                if (state.IsName(stateName))
                {
                    entered = true;
                    return state.normalizedTime >= 1f;
                }
                return entered;
            }, "animation " + stateName + " is not completed at " + path, timeout, ignoreTimeScale);
        }

        /// <summary>
        /// The map avatar has no move or star increase pending or playing.
        /// </summary>
        public static IEnumerator AvatarMovementCompleted(float timeout = 20f, bool ignoreTimeScale = false)
        {
            return WaitFor(() => !MapAvatarMovement.HasInstance() || !MapAvatarMovement.Instance.IsAnimating, "map avatar movement is not completed", timeout, ignoreTimeScale);
        }
    }
}
