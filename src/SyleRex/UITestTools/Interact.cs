/*
 * Static actions that play-mode UI tests use to drive the running game: they click, drag, swipe or
 * scroll, wait for a game state, set economy, progress, quest and event data, swap networking and
 * Facebook for test doubles, capture and compare screenshots, and record FPS. Most public methods
 * are tagged with ShowInEditor, which points at a nested ShowHelperBase subclass. That subclass's
 * CreateGenerator chains default arguments onto VoidMethod or IEnumeratorMethod in the order of
 * the tagged method's parameters, and its IsAvailable, where overridden, decides which selected
 * objects the action is offered for. Methods returning IEnumerator are coroutines a test yields,
 * and many of them read or write private members of game classes by reflection. Static state is
 * shared across calls: the screenshot soft-failure flag and error buffer, and the saved real HTTP
 * client used by airplane mode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json.Linq;
using SyleRex.TG;
using SyleRex.TG.Bundles;
using SyleRex.TG.Core;
using SyleRex.TG.Core.Net;
using SyleRex.TG.Core.Persistence;
using SyleRex.TG.Core.Stateless;
using SyleRex.TG.Tools;
using SharedCore;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace SyleRex.UITestTools
{
/// <summary>
///  This class contains methods which simulate actions with the device.
///  For using Interactions parametrs of methods should be appropriate.
/// </summary>
    public static class Interact
    {
#region CherryTree

        /// <summary>
        /// Editor defaults for ForceEnableCherryTreeAds: one bool, true. As in every helper class
        /// here, the chained calls on VoidMethod or IEnumeratorMethod follow the parameter order of
        /// the method tagged with this type.
        /// </summary>
        private class ForceEnableCherryTreeAdsClass : ShowHelperBase
        {
            public override AbstractGenerator CreateGenerator(GameObject go)
            {
                return VoidMethod.Bool(true);
            }
        }

        [ShowInEditor(typeof(ForceEnableCherryTreeAdsClass), "Cherry Tree/Force Enable Ads")]
        public static void ForceEnableCherryTreeAds(bool state = true)
        {
            // All four ad override flags always receive the same value, so passing false clears
            // the general, config, paying and mock-video overrides together rather than leaving
            // one of them on.
            AdService.main.IsForceEnableAds = state;
            AdService.main.IsForceEnableAds_config = state;
            AdService.main.IsForceEnableAds_paying = state;
            AdService.main.IsForceAdsMockVideo = state;
        }

#endregion

#region Tales

        /// <summary>
        /// Default false, so the editor action by default marks both tales tutorials as already
        /// displayed.
        /// </summary>
        private class SetTalesTutorialEnablingClass : ShowHelperBase
        {
            public override AbstractGenerator CreateGenerator(GameObject go)
            {
                return VoidMethod.Bool(false);
            }
        }

        [ShowInEditor(typeof(SetTalesTutorialEnablingClass), "Tales/Tutorial Enabling")]
        public static void SetTalesTutorialEnabling(bool state = false)
        {
            // The flags record whether a tutorial was already displayed, so they take the
            // negation: state true writes false to both, making the tales and map tutorials show
            // again.
            TalesManager.Instance.VaultData.IsTalesTutorialDisplayed = !state;
            TalesManager.Instance.VaultData.IsMapTutorialDisplayed = !state;
        }

#endregion

#region TG

        /// <summary>
        /// A bare VoidMethod describes a parameterless void action, so the editor offers no
        /// arguments.
        /// </summary>
        private class ClearUserDataGenerator : ShowHelperBase
        {
            public override AbstractGenerator CreateGenerator(GameObject go)
            {
                return VoidMethod;
            }
        }

        [ShowInEditor(typeof(ClearUserDataGenerator), "TG/Clear User Data")]
        public static void ClearUserData()
        {
            // Delegates entirely to the mediator FileUtils; nothing else in this class is changed.
            SyleRex.TG.Mediator.Utils.FileUtils.ClearUserData ();
        }

        private class ClearBundlesGenerator : ShowHelperBase
        {
            public override AbstractGenerator CreateGenerator(GameObject go)
            {
                return VoidMethod;
            }
        }

        [ShowInEditor(typeof(ClearBundlesGenerator), "TG/Clear Bundles")]
        public static void ClearBundles()
        {
            // Delegates entirely to the mediator FileUtils; bundle state held by controllers is
            // not touched here.
            SyleRex.TG.Mediator.Utils.FileUtils.ClearBundles ();
        }

        private class CheckLocalizationClass : ShowHelperBase
        {
            public override AbstractGenerator CreateGenerator(GameObject go)
            {
                // English is only the editor default; any Localizations member can be passed.
                return VoidMethod.Enum(Localizations.English);
            }
        }

        [ShowInEditor(typeof(CheckLocalizationClass), "Text/Localization")]
        public static void SetLocalization(Localizations localization)
        {
            // ChangeLanguage receives the enum member's name, so Localizations.English arrives as
            // the string "English".
            CkLocalizationManager.ChangeLanguage(localization.ToString());
        }

#endregion

#region Screenshots

        private class MakeScreenshotReference : ShowHelperBase
        {
            public override AbstractGenerator CreateGenerator(GameObject go)
            {
                return IEnumeratorMethod.String("default_screenshot_name");
            }
        }

        [ShowInEditor(typeof(MakeScreenshotReference), "Screenshot/Make Screenshot Reference(editor only)")]
        public static IEnumerator MakeScreenShotReference(string name)
        {
            // Waits one frame and logs a warning; no reference file is written outside the editor.
            yield return null;
            Debug.LogWarning("You can use Make referece screenshot only in editor.");
        }

        private static string GenerateReferenceScreenshotName(string name)
        {
            var screenShotName = new StringBuilder().Append(name).Append(".png").ToString();
            return screenShotName;
        }

        private static string GenerateReferenceScreenshotPath()
        {
            var sb = new StringBuilder();
            // Builds the relative path "ReferenceScreenshots" plus the platform subfolder from
            // TestScreenshotTools, joined with the OS separator; MakeScreenshotAndCompare later
            // replaces backslashes with slashes because Resources.Load paths use forward slashes.
            sb.Append("ReferenceScreenshots").Append(Path.DirectorySeparatorChar);
            var platformSubFolderPath = TestScreenshotTools.GenerateScreenshotSubfolderPath ();
            sb.Append(platformSubFolderPath);
            return sb.ToString();
        }

        /// <summary>
        /// Holds the static soft-failure state shared by MakeScreenshotAndCompare (when dontFail is
        /// true), ResetScreenshotFailFlag and FailIfScreenShotsNotEquals. Being static, it persists
        /// between test steps until one of the latter two clears it, so the expected order is
        /// reset, one or more comparisons, then the final check.
        /// </summary>
        private class MakeScreenshotAndCompareClass : ShowHelperBase
        {
            public static bool TestFailed;
            public static StringBuilder ScreenshotComparisonErrors;

            /// <summary>
            /// Sets the failure flag and appends the message framed by newlines, creating the
            /// buffer on first use because it stays null until then or until a reset; the warning
            /// log makes each mismatch visible at once, not only at the final check.
            /// </summary>
            public static void AddScreenshotErrorLog(string errorMessage)
            {
                TestFailed = true;
                if (ScreenshotComparisonErrors == null)
                {
                    ScreenshotComparisonErrors = new StringBuilder();
                }
                ScreenshotComparisonErrors.Append("\n");
                ScreenshotComparisonErrors.Append(errorMessage);
                ScreenshotComparisonErrors.Append("\n");
                Debug.LogWarning(errorMessage);
            }

            /// <summary>
            /// Prunes subfolders of targetPath that hold no .png at any depth; targetPath itself is
            /// never deleted even when empty. Example: Screenshots/Android with no pngs is removed
            /// whole, while Screenshots/iOS holding one png is kept and its own png-free children
            /// are pruned in turn.
            /// </summary>
            public static void ClearScreenshotsEmptyFolders(string targetPath)
            {
                var folders = Directory.GetDirectories(targetPath);

                if (folders.Any())
                {
                    foreach (var folder in folders)
                    {
                        ClearScreenshotsEmptyFoldersRec(folder);
                    }
                }
            }

            private static void ClearScreenshotsEmptyFoldersRec(string targetPath)
            {
                // AllDirectories makes the check cover the whole subtree, so a folder goes only
                // when no .png exists anywhere below it; files of other types do not keep it and
                // are removed with it because the delete is recursive.
                var files = Directory.GetFiles(targetPath, "*.png", SearchOption.AllDirectories);

                if (!files.Any())
                {
                    Directory.Delete(targetPath, true);
                }
                else
                {
                    // A folder with a png somewhere below survives, and recursion descends into
                    // each child so empty branches inside it are still removed.
                    var folders = Directory.GetDirectories(targetPath);

                    if (folders.Any())
                    {
                        foreach (var folder in folders)
                        {
                            ClearScreenshotsEmptyFoldersRec(folder);
                        }
                    }
                }
            }

            public override AbstractGenerator CreateGenerator(GameObject go)
            {
                // Defaults: screenshot name, reference name, threshold 1 (every pixel must match)
                // and dontFail false.
                return VoidMethod.String("default_screenshot_name").String("default_reference_name").Float(1f).Bool(false);
            }
        }

        [ShowInEditor(typeof(MakeScreenshotAndCompareClass), "Screenshot/Make and Compare")]
        public static IEnumerator MakeScreenshotAndCompare(string screenShotName, string referenceName, float treshold = 1f, bool dontFail = false)
        {
            // The capture path is Screenshots, the platform subfolder and the generated file name;
            // it is relative on mobile and under persistentDataPath elsewhere, and
            // GetScreenshotDiskPath turns it into the real location for every directory and file
            // operation.
            var screenFolder = GenerateScreenshotDirectoryPath();
            var platformSubFolderPath = TestScreenshotTools.GenerateScreenshotSubfolderPath();
            var screenshotDirectoryPath = screenFolder + Path.DirectorySeparatorChar + platformSubFolderPath;
        
            // The caller's name is passed through TestScreenshotTools.GenerateScreenshotName, so
            // the file on disk may not carry the argument verbatim; the reference is looked up by
            // referenceName unchanged.
            screenShotName = TestScreenshotTools.GenerateScreenshotName(screenShotName);
        
            var screenshotFullPath = screenshotDirectoryPath + Path.DirectorySeparatorChar + screenShotName;

            // The directory has to exist before CaptureScreenshot writes into it.
            if (!Directory.Exists(GetScreenshotDiskPath(screenshotDirectoryPath)))
            {
                Directory.CreateDirectory(GetScreenshotDiskPath(screenshotDirectoryPath));
            }
        
            // References are Resources assets, so referenceName is used as a Resources path:
            // forward slashes and no file extension, since Resources.Load matches asset names
            // without extension.
            var referenceFolder = GenerateReferenceScreenshotPath().Replace("\\", "/");
            var referenceFullPath = referenceFolder + "/" + referenceName;

            // Per-channel tolerance on Color32's 0–255 scale: a pixel matches only if a, r, g and
            // b all differ by less than 20, so reference r=100 against screenshot r=119 passes and
            // r=120 fails.
            const float epsilon = 20;

            var screenshotCompareError = "screenshot " + screenshotFullPath + " doesn't match reference " + referenceFullPath;
        
            // The test runner's own UI is hidden so it does not appear in the capture, and the
            // one-frame yield lets the hidden state render before capturing.
            PlayModeTestRunner.IsTestUIEnabled = false;

            yield return null;

            Application.CaptureScreenshot(screenshotFullPath);

            // Five frames give the capture time to reach disk before ReadAllBytes below; the
            // runner UI is shown again only after that.
            yield return Wait.Frame(5);

            PlayModeTestRunner.IsTestUIEnabled = true;

            var screenshotBytes = File.ReadAllBytes(GetScreenshotDiskPath(screenshotFullPath));

            var camera = UITestUtils.FindAnyGameObject<Camera>();

            // LoadImage replaces the texture's size with the PNG's own size, so the camera
            // dimensions given here do not limit the comparison.
            var screenshotTexture = new Texture2D(camera.pixelWidth, camera.pixelHeight, TextureFormat.ARGB32, false);

            screenshotTexture.LoadImage(screenshotBytes);

            screenshotTexture.Apply();

            // A missing asset yields null, which Unity's object bool conversion treats as false.
            var referenceTex = Resources.Load<Texture2D>(referenceFullPath);

            var referenceNotFoundMessage = "can't find reference screen shot with path " + referenceFullPath + " to compare it with screen shot " + screenshotFullPath;
            // With dontFail the missing reference is recorded for FailIfScreenShotsNotEquals and
            // the coroutine ends; otherwise the miss goes to Assert.Fail.
            if (!referenceTex)
            {
                if (dontFail)
                {
                    MakeScreenshotAndCompareClass.AddScreenshotErrorLog(referenceNotFoundMessage);
                    yield break;
                }
                Assert.Fail(referenceNotFoundMessage);
            }

            var pixelsRef = referenceTex.GetPixels32();
            var screenShot = screenshotTexture.GetPixels32();

            // Pixels are compared by flat index, so both images need the same pixel count; with
            // dontFail a mismatch is logged and the coroutine ends, otherwise AreEqual reports it.
            if (dontFail && pixelsRef.Length != screenShot.Length)
            {
                screenshotCompareError += " reason: resolution missmatch";
                MakeScreenshotAndCompareClass.AddScreenshotErrorLog(screenshotCompareError);
                yield break;
            }
            Assert.AreEqual(pixelsRef.Length, screenShot.Length, screenshotCompareError);

            // Counts pixels that pass the per-channel tolerance; a float counter keeps the
            // division below from being integer division.
            var matchedPisels = 0f;
        
            for (int i = 0; i < pixelsRef.Length; i++)
            {
                if (Mathf.Abs(pixelsRef[i].a - screenShot[i].a) < epsilon
                    && Mathf.Abs(pixelsRef[i].r - screenShot[i].r) < epsilon
                    && Mathf.Abs(pixelsRef[i].g - screenShot[i].g) < epsilon
                    && Mathf.Abs(pixelsRef[i].b - screenShot[i].b) < epsilon)
                {
                    matchedPisels += 1;
                }
            }
            // Fraction of matching pixels: a 1920x1080 image has 2,073,600 pixels, and 2,000,000
            // matches give about 0.9645, which fails the default threshold 1 and passes 0.95.
            var actualTreshold = matchedPisels / pixelsRef.Length;
            // Soft path: the measured and required fractions go into the error log and the
            // coroutine stops before the cleanup below, so the captured file stays on disk for
            // inspection.
            if (dontFail && actualTreshold < treshold)
            {
                var errorMessage = screenshotCompareError + " actual treshold: " + (actualTreshold) + "  need treshold: " + treshold;
                MakeScreenshotAndCompareClass.AddScreenshotErrorLog(errorMessage);
                yield break;
            }
            Assert.GreaterOrEqual(actualTreshold, treshold, screenshotCompareError);
            // Only when the comparison reaches this point are the texture destroyed, the capture
            // deleted and png-free folders under the screenshot root pruned.
            UnityEngine.Object.DestroyImmediate(screenshotTexture, true);
            File.Delete(GetScreenshotDiskPath(screenshotFullPath));
            MakeScreenshotAndCompareClass.ClearScreenshotsEmptyFolders(GetScreenshotDiskPath(screenFolder));
        }

        private class ResetScreenshotFailFlagGenerator : ShowHelperBase
        {
            public override AbstractGenerator CreateGenerator(GameObject go)
            {
                return VoidMethod;
            }
        }

        [ShowInEditor(typeof(ResetScreenshotFailFlagGenerator), "Screenshot/Reset Failed Flag")]
        public static void ResetScreenshotFailFlag()
        {
            // Start of a soft-failure batch: clears the flag and replaces the buffer so messages
            // from earlier dontFail comparisons are not reported again.
            MakeScreenshotAndCompareClass.TestFailed = false;
            MakeScreenshotAndCompareClass.ScreenshotComparisonErrors = new StringBuilder();
        }

        private class FailIfScreenShotsNotEqualsGenerator : ShowHelperBase
        {
            public override AbstractGenerator CreateGenerator(GameObject go)
            {
                return VoidMethod;
            }
        }

        [ShowInEditor(typeof(FailIfScreenShotsNotEqualsGenerator), "Screenshot/Fail Test If Screenshot Failed")]
        public static void FailIfScreenShotsNotEquals()
        {
            // End of a batch: the flag and buffer are reset before asserting so a later batch
            // starts clean, and every collected message goes into one failure text.
            if(MakeScreenshotAndCompareClass.TestFailed)
            {
                MakeScreenshotAndCompareClass.TestFailed = false;
                var screenshotCompareError = MakeScreenshotAndCompareClass.ScreenshotComparisonErrors != null ? MakeScreenshotAndCompareClass.ScreenshotComparisonErrors.ToString() :
                    string.Empty;
                MakeScreenshotAndCompareClass.ScreenshotComparisonErrors = new StringBuilder();
                Assert.Fail("Screenshot equals failed: " + screenshotCompareError);
            }
        }

#endregion

#region Game

        private class WaitBoosterButtonActivateAndInteractibleClass : ShowHelperBase
        {
            public override AbstractGenerator CreateGenerator(GameObject go)
            {
                // Defaults: path of the selected object and a 5 s timeout.
                return IEnumeratorMethod.Path(go).Float(5f);
            }
        }

        [ShowInEditor(typeof(WaitBoosterButtonActivateAndInteractibleClass), "Game Board/Wait Booster Button Activate Interactable")]
        public static IEnumerator WaitBoosterButtonActivateAndInteractible(string path, float timeout = 5f)
        {
            // Checks run in order: enabled object at path, SessionAssistant.main.CanIWait(), a
            // BoosterButton component, private _busy false, private activeBoost set, and neither
            // effect flag of that logic playing. Each failure returns a WaitFailed naming the step
            // that stopped it, which is the text reported if the timeout runs out.
            yield return Wait.WaitFor
                (
                    () =>
                    {
                        GameObject go = UITestUtils.FindEnabledGameObjectByPath(path);
                    
                        if(go)
                        {
                            if(SessionAssistant.main.CanIWait())
                            {                            
                                BoosterButton boosterButton = go.GetComponent<BoosterButton>();
                                if(boosterButton)
                                {
                                    // _busy and activeBoost are private BoosterButton fields read
                                    // by reflection; if either is renamed, GetField returns null
                                    // and the wait fails on that step instead of throwing.
                                    var busyField = boosterButton.GetType().GetField("_busy", BindingFlags.NonPublic | BindingFlags.Instance);
                                    if (busyField != null && !(bool)busyField.GetValue(boosterButton))
                                    {
                                        var activeBoostField = boosterButton.GetType().GetField("activeBoost", BindingFlags.NonPublic | BindingFlags.Instance);
                                        if (activeBoostField != null)
                                        {
                                            var activeBoost = activeBoostField.GetValue(boosterButton) as IBoosterLogic;
                                            if(activeBoost != null)
                                            {
                                                if(!activeBoost.isEffectPlaying && !activeBoost.isStartingEffectPlaying)
                                                {
                                                    return new WaitResults.WaitSuccess();
                                                }
                                                else
                                                {
                                                    return new WaitResults.WaitFailed("isEffectPlaying  " + activeBoost.isEffectPlaying + "  isStartingEffectPlaying " + activeBoost.isStartingEffectPlaying + " " + path);
                                                }
                                            }
                                            else
                                            {
                                                return new WaitResults.WaitFailed("activeBoost is NULL " + path);
                                            }
                                        }
                                        else
                                        {
                                            return new WaitResults.WaitFailed("activeBoostField is NULL " + path);
                                        }
                                    }
                                    else
                                    {
                                        return new WaitResults.WaitFailed("_busy must be false: busyField " + busyField + " path " + path);
                                    }
                                }
                                else
                                {
                                    return new WaitResults.WaitFailed("no boosterButton component " + path);
                                }                        
                            }
                            else
                            {
                                return new WaitResults.WaitFailed("SessionAssistant.main.CanIWait() is false " + path);
                            }                            
                        }
                        else
                        {
                            return new WaitResults.WaitFailed("can find button " + path);
                        }                    
                    }, timeout);
        }

        private class ReplaceGameAssistantClass : ShowHelperBase
        {
            public override AbstractGenerator CreateGenerator(GameObject go)
            {
                return VoidMethod;
            }
        }

        [ShowInEditor(typeof(ReplaceGameAssistantClass), "Game Board/Replace Game Assistant")]
        public static void ReplaceGameAssistant()
        {
            // All three replacements run before any assertion, so each is attempted even when an
            // earlier one returned false.
            bool sessionAssistantRes = SessionAssistantTest.ReplaceSessionAssistance();
            bool fieldAssistenRes = FieldAssistentTest.ReplaceFieldAssistant();
            bool matchMeterRes = MatchMeterTest.ReplaceMatchMeter();
            Assert.AreEqual(true, sessionAssistantRes, "SessionAssistant was not replaced");
            Assert.AreEqual(true, fieldAssistenRes, "FieldAssistent was not replaced");
            Assert.AreEqual(true, matchMeterRes, "MatchMeter was not replaced");
        }

        private class ActivateCharmStarClass : ShowHelperBase
        {
            public override AbstractGenerator CreateGenerator(GameObject go)
            {
                // Defaults: 2 s timeout and scaled time.
                return IEnumeratorMethod.Float(2f).Bool(false);
            }
        }

        [ShowInEditor(typeof(ActivateCharmStarClass), "Game Board/Activate Charm Star")]
        public static IEnumerator ActivateCharmStar(float timeout = 2f, bool ignoreTimeScale = false)
        {
            // Needs a playing session and an existing MatchMeter.main; the failure text
            // distinguishes a missing SessionAssistant from the other cases.
            yield return Wait.WaitFor(() =>
            {
                if (SessionAssistant.main && SessionAssistant.main.isPlaying && MatchMeter.main)
                {
                    return new WaitResults.WaitSuccess();
                }

                return !SessionAssistant.main ? new WaitResults.WaitFailed("SessionAssistant.main is NULL") : 
                    new WaitResults.WaitFailed("one of flags is null: SessionAssistant.main.isPlaying " + SessionAssistant.main.isPlaying + " MatchMeter.main " + MatchMeter.main);
            }, timeout, false, ignoreTimeScale);

            // The charm star routine is started on MatchMeter's own MonoBehaviour and yielded, so
            // this coroutine ends only when that routine does.
            yield return MatchMeter.main.StartCoroutine(MatchMeter.main.ActivateCharmStar());
        }

        public class SetMovesCountClass : ShowHelperBase
        {
            public override AbstractGenerator CreateGenerator(GameObject go)
            {
                return ExtentionForAbstractGenerator.Int(VoidMethod, 20);
            }
        }

        [ShowInEditor(typeof(SetMovesCountClass), "Game Board/Moves Count")]
        public static void SetMovesCount(int movesCount)
        {
            SessionAssistant.main.movesCount = movesCount;
        }

        private class SetBoosterTutorialClass : ShowHelperBase
        {
            public override AbstractGenerator CreateGenerator(GameObject go)
            {
                // Outside play mode or before TGApi is initialised the saved tutorial state is not
                // read and the default is false; otherwise the default mirrors the current
                // PGB3Moves tutorial state.
                if (!Application.isPlaying || !TGApi.IsInit)
                {
                    return IEnumeratorMethod.Enum(Boost.Type.PGB3Moves).Bool(false);
                }
                else
                {
                    return IEnumeratorMethod.Enum(Boost.Type.PGB3Moves).Bool(Game3Utility.GetIsBoostTutorialDisplayed (Boost.Type.PGB3Moves));
                }
            }

            /// <summary>
            /// The action is offered whatever object is selected.
            /// </summary>
            public override bool IsAvailable(UnityEngine.GameObject go)
            {
                return true;
            }
        }

        [ShowInEditor(typeof(SetBoosterTutorialClass), "Game Board/Booster Tutorial")]
        public static IEnumerator SetBoosterTutorial(Boost.Type boost, bool displayed)
        {
            // Yields a frame at a time until TGApi is initialised; this loop has no time limit.
            while (!TGApi.IsInit)
                yield return null;
            
            Game3Utility.SetIsBoostTutorialDisplayed (boost, displayed, false);
                        
            // Marking a tutorial as not displayed reloads TutorialLoader-GameAsync additively; an
            // already loaded copy is unloaded first so only one ends up in the hierarchy.
            if (!displayed)
            {
                if (SceneManager.GetSceneByName("TutorialLoader-GameAsync").isLoaded)
                    SceneManager.UnloadScene("TutorialLoader-GameAsync");
                SceneManager.LoadScene ("TutorialLoader-GameAsync", LoadSceneMode.Additive);
            }
        }

        private class SetBoostersAmountClass : ShowHelperBase
        {
            public override AbstractGenerator CreateGenerator(GameObject go)
            {
                // Defaults: IGBArrow and 3.
                return IEnumeratorMethod.Enum(Boost.Type.IGBArrow).Int(3);
            }
        }

        [ShowInEditor(typeof(SetBoostersAmountClass), "Game Board/Boosters Amount")]
        public static IEnumerator SetBoostersAmount(Boost.Type boost, int amount)
        {
            while (!TGApi.IsInit)
                yield return null;
            // Quantity is keyed by the booster's item ID from Boost.GetID, not by the enum value.
            MonoSingleton<ApiManager>.Instance.SetItemQuantity(Boost.GetID(boost), amount);
        }
    
        private class CompleteLevel : ShowHelperBase
        {
            public override AbstractGenerator CreateGenerator(GameObject go)
            {
                // Defaults: 3 stars, 5 s wait, 5 s timeout, scaled time.
                return IEnumeratorMethod.Int(3).Float(5f).Float(5f).Bool(false);
            }
        }

        [ShowInEditor(typeof(CompleteLevel), "Game Board/Complete Level")]
        public static IEnumerator CompleteLevelAfterSeconds(int stars = 3, float seconds = 5f, float timeout = 5f, bool ignoreTimeScale = false)
        {
            // A fixed delay comes first, then a wait until SessionAssistant reports it is waiting
            // for a move, and only then is completion forced.
            yield return Wait.Seconds(seconds);

            System.Func<WaitResults.WaitResult> CheckIsWaitingForMove = () =>
            {
                if (SessionAssistant.main.IsWaitingForMove)
                {
                    return new WaitResults.WaitSuccess();
                }
                else
                {
                    return new WaitResults.WaitFailed("game is not in waiting for move state");
                }
            };

            yield return Wait.WaitFor(CheckIsWaitingForMove, timeout, false, ignoreTimeScale);

            CompleteLevelFromSrDebugger(stars);
        }

        /// <summary>
        /// Forces a win while a session is playing: moves go to zero, each collection target is
        /// incremented by its required count scaled from the chosen score, and startTurnWithBoost
        /// is set. Nothing happens when no session is playing.
        /// </summary>
        private static void CompleteLevelFromSrDebugger(int starCount)
        {
            if (SessionAssistant.main.isPlaying)
            {
                SessionAssistant.main.movesCount = 0;

                // Used when the progression type is neither MainMap nor LimitedTimeEvent.
                float scoreToUse = 100000;

                // simulate score for normal level
                if (Level.CurrentProgressionType == ProgressionType.MainMap)
                {
                    // Main-map choice: 1 and 2 pick their thresholds, and any other count,
                    // including 0 or 4, falls to the third-star score.
                    if (starCount == 1)
                    {
                        scoreToUse = LevelProfile.Main.firstStarScore;
                    }
                    else if (starCount == 2)
                    {
                        scoreToUse = LevelProfile.Main.secondStarScore;
                    }
                    else
                    {
                        scoreToUse = LevelProfile.Main.thirdStarScore;
                    }
                }
                // simulate score for event level
                else if (Level.CurrentProgressionType == ProgressionType.LimitedTimeEvent)
                {
                    // Event levels look up KingsChallenge data for the current level number;
                    // without it a fixed 100000/115000/130000 table applies. Star counts outside
                    // 1–3 keep the initial 100000 in both branches.
                    var level = Level.GetEventLevel(LevelProfile.Main.level, LimitedTimeEventAssistant.EventType.KingsChallenge);
                    if (level == null)
                    {
                        switch (starCount)
                        {
                            case 1: scoreToUse = 100000; break;
                            case 2: scoreToUse = 115000; break;
                            case 3: scoreToUse = 130000; break;
                        }
                    }
                    else
                    {
                        switch (starCount)
                        {
                            case 1: scoreToUse = level.firstStarScore; break;
                            case 2: scoreToUse = level.secondStarScore; break;
                            case 3: scoreToUse = level.thirdStarScore; break;
                        }
                    }
                }

                // Scale is the score over 100000, floored at 1: 130000 gives 1.3 and 50000 gives
                // 1. A target of 10 then becomes CeilToInt(13) = 13, or 10 with scale 1.
                float scoreMultiplier = System.Math.Max(1f, scoreToUse / 100000f);

                foreach (var target in LevelProfile.Main.collectionTargets)
                {
                    SessionAssistant.main.IncrementCollectionCount(
                       target.type,
                       Mathf.CeilToInt(target.count * scoreMultiplier)
                    );
                }

                SessionAssistant.main.startTurnWithBoost = true;
            }
        }

        private class FailLevelClass : ShowHelperBase
        {
            public override AbstractGenerator CreateGenerator(GameObject go)
            {
                // Default 5 s wait.
                return ExtentionForAbstractGenerator.Float(
                    IEnumeratorMethod,
                    5f
                );
            }
        }

        [ShowInEditor(typeof(FailLevelClass), "Game Board/Fail Level")]
        public static IEnumerator FailLevelAfterSeconds(float seconds = 5f)
        {
            yield return Wait.Seconds(seconds);
            // Only a playing session is changed: moves zeroed and startTurnWithBoost set as in the
            // completion path, without touching collection targets.
            if (SessionAssistant.main.isPlaying)
            {
                SessionAssistant.main.movesCount = 0;
                SessionAssistant.main.startTurnWithBoost = true;
            }
        }

        /// <summary>
        /// Editor helper for SwipeCell; GetCamera returns the game field camera, and the
        /// SwipeDirection values 0–3 are passed through to TestControllAssistance.
        /// </summary>
        public class SwipeCellClass : ShowHelperBase
        {
            public enum SwipeDirection
            {
                Top = 0,
                Right = 1,
                Down = 2,
                Left = 3
            }

            public override Camera GetCamera()
            {
                return GameCamera.cam;
            }

            public override AbstractGenerator CreateGenerator(GameObject go)
            {
                var slot = go.GetComponent<Slot>();
                // Slot coordinates are 0-based while SwipeCell takes 1-based cells, hence the +1:
                // a slot at (2,4) yields x=3, y=5, then Right, wait for animation and 1 s delay.
                return IEnumeratorMethod.Int(slot.coord.x + 1).Int(slot.coord.y + 1).Enum(SwipeDirection.Right).Bool(true).Float(1f);
            }

            public override bool IsAvailable(GameObject go)
            {
                if (!go)
                {
                    return false;
                }

                var camera = GetCamera();
                if (!camera)
                {
                    return false;
                }

                if (!go)
                {
                    return false;
                }

                var slot = go.GetComponent<Slot>();
                // Offered only for objects with a Slot while ControlAssistant.main is enabled.
                return slot != null && ControlAssistant.main.enabled;
            }
        }

        [ShowInEditor(typeof(SwipeCellClass), "Game Board/Swipe Cell")]
        public static IEnumerator SwipeCell(int x, int y, SwipeCellClass.SwipeDirection direction, bool waitForAnimComplete = true, float delayAfterSwipe = 1f)
        {
            // Cells are 1-based on an 8x8 board; 0 or 9 on either axis goes to Assert.Fail.
            if (x < 1 || x > 8 || y < 1 || y > 8)
            {
                Assert.Fail("Cant swipe cell " + x + "x" + y);
            }

            // Queues the swipe as the next move in 0-based coordinates, so cell 3x5 becomes (2,4);
            // the waits below give it time to play.
            TestControllAssistance.SetNextMove(x - 1, y - 1, direction);
            
            // With waitForAnimComplete false only the fixed delay follows, so the next step may
            // start while pieces are still moving.
            if (waitForAnimComplete)
            {
                yield return Wait.GameFieldAnimationComplete();
            }
            
            yield return Wait.Seconds(delayAfterSwipe);
        }

        private class CreateCaptureBombClass : ShowHelperBase
        {
            public override AbstractGenerator CreateGenerator(GameObject go)
            {
                return VoidMethod;
            }
        }

        [ShowInEditor(typeof(CreateCaptureBombClass), "Game Board/Capture Bomb Create")]
        public static void CreateCaptureBomb()
        {
            // Reuses the helper object found by name so repeated calls configure the same
            // BoosterButton instead of creating more; a found object is expected to carry that
            // component.
            var result = GameObject.Find("CaptureBombHelper");

            BoosterButton boosterButton = null;
            if (result == null)
            {
                result = new GameObject("CaptureBombHelper");
                boosterButton = result.AddComponent<BoosterButton>();
            }
            else
            {
                boosterButton = result.GetComponent<BoosterButton>();
            }
            // Every call writes an empty item ID and logic_content "IGBCaptureBomb" before
            // Activate.
            boosterButton.boosterItemId = string.Empty;
            boosterButton.logic_content = "IGBCaptureBomb";
            boosterButton.Activate();
        }

        private class PlaceCaptureBombClass : ShowHelperBase
        {
            public override Camera GetCamera()
            {
                return GameCamera.cam;
            }

            public override AbstractGenerator CreateGenerator(GameObject go)
            {
                // Defaults come from the bomb already in the scene, converted from its 0-based
                // Position to the 1-based coordinates PlaceCaptureBomb takes, plus 2 s timeout and
                // 1 s delay.
                var bomb = UnityEngine.Object.FindObjectOfType<IGBCaptureBomb>();
                var slot = go.GetComponent<Slot>();
                return IEnumeratorMethod.Int(bomb.Position.x + 1).Int(bomb.Position.y + 1).Float(2f).Float(1f);
            }

            public override bool IsAvailable(GameObject go)
            {
                if (!go)
                {
                    return false;
                }

                // Offered only while an IGBCaptureBomb exists in the scene, whatever cell is
                // selected.
                var bomb = UnityEngine.Object.FindObjectOfType<IGBCaptureBomb>();
                return bomb != null;
            }
        }

        [ShowInEditor(typeof(PlaceCaptureBombClass), "Game Board/Capture Bomb Place")]
        public static IEnumerator PlaceCaptureBomb(int x, int y, float timeout = 2f, float delay = 1f)
        {
            var bomb = UnityEngine.Object.FindObjectOfType<IGBCaptureBomb>();
            if (bomb == null)
            {
                Assert.Fail("Can't make PlaceCaptureBomb becouse IGBCaptureBomb not existed on scene.");
            }

            // The 1-based arguments are shifted back to 0-based for ActivateCaptureBomb; the bomb
            // routine, the field animation and the delay are then awaited in turn.
            yield return bomb.ActivateCaptureBomb(new Berry.Utils.int2(x - 1, y - 1));
            yield return Wait.GameFieldAnimationComplete();
            yield return Wait.Seconds(delay);
        }

        private class ApplyIGBBoosterArrowClass : ShowHelperBase
        {
            public override Camera GetCamera()
            {
                return GameCamera.cam;
            }

            public override AbstractGenerator CreateGenerator(GameObject go)
            {
                var slot = go.GetComponent<Slot>();
                // Same 1-based conversion as the other cell helpers: coord (0,7) becomes x=1, y=8.
                return IEnumeratorMethod.Int(slot.coord.x + 1).Int(slot.coord.y + 1).Float(2f).Float(1f);
            }

            public override bool IsAvailable(GameObject go)
            {
                if (!go)
                {
                    return false;
                }

                // Depends on which booster is currently active; see
                // ApplyIGBBoosterClass.IsAvailable.
                return ApplyIGBBoosterClass.IsAvailable(go, Boost.Type.IGBArrow);
            }
        }

        [ShowInEditor(typeof(ApplyIGBBoosterArrowClass), "Game Board/Apply Arrow")]
        public static IEnumerator ApplyIGBArrow(int x, int y, float timeout = 2f, float delay = 1f)
        {
            // The timeout is consumed inside ApplyBooster; the animation wait and delay follow
            // once the booster routine ends.
            yield return ApplyIGBBoosterClass.ApplyBooster(x, y, Boost.Type.IGBArrow, timeout);
            yield return Wait.GameFieldAnimationComplete();
            yield return Wait.Seconds(delay);
        }

        private class ApplyIGBBoosterCharmBombClass : ShowHelperBase
        {
            public override Camera GetCamera()
            {
                return GameCamera.cam;
            }

            public override bool IsAvailable(GameObject go)
            {
                if (!go)
                {
                    return false;
                }

                // Offered only on a usable cell while the charm bomb is the active booster.
                return ApplyIGBBoosterClass.IsAvailable(go, Boost.Type.IGBCharmBomb);
            }

            public override AbstractGenerator CreateGenerator(GameObject go)
            {
                var slot = go.GetComponent<Slot>();
                return IEnumeratorMethod.Int(slot.coord.x + 1).Int(slot.coord.y + 1).Float(2f).Float(1f);
            }
        }

        [ShowInEditor(typeof(ApplyIGBBoosterCharmBombClass), "Game Board/Apply Charm Bomb")]
        public static IEnumerator ApplyIGBCharmBomb(int x, int y, float timeout = 2f, float delay = 1f)
        {
            // Same sequence as the arrow action with the charm bomb type.
            yield return ApplyIGBBoosterClass.ApplyBooster(x, y, Boost.Type.IGBCharmBomb, timeout);
            yield return Wait.GameFieldAnimationComplete();
            yield return Wait.Seconds(delay);
        }

        private class ApplyIGBBoosterCharmStarClass : ShowHelperBase
        {
            public override Camera GetCamera()
            {
                return GameCamera.cam;
            }

            public override bool IsAvailable(GameObject go)
            {
                if (!go)
                {
                    return false;
                }

                // Offered only on a usable cell while the super charm star is the active booster.
                return ApplyIGBBoosterClass.IsAvailable(go, Boost.Type.IGBSuperCharmStar);
            }

            public override AbstractGenerator CreateGenerator(GameObject go)
            {
                var slot = go.GetComponent<Slot>();
                return IEnumeratorMethod.Int(slot.coord.x + 1).Int(slot.coord.y + 1).Float(2f).Float(1f);
            }
        }

        [ShowInEditor(typeof(ApplyIGBBoosterCharmStarClass), "Game Board/Apply Super Charm Star")]
        public static IEnumerator ApplyIGBSuperCharmStar(int x, int y, float timeout = 2f, float delay = 1f)
        {
            // Unlike the arrow and charm bomb actions, no field-animation wait follows here, only
            // the delay.
            yield return ApplyIGBBoosterClass.ApplyBooster(x, y, Boost.Type.IGBSuperCharmStar, timeout);

            yield return Wait.Seconds(delay);
        }

        /// <summary>
        /// Applies an in-game booster to a chosen cell by replacing its live logic component with a
        /// test subclass and running that. Both switches on boosterType list the same three types
        /// and have to be kept in step when a booster is added.
        /// </summary>
        private static class ApplyIGBBoosterClass
        {
            public static IEnumerator ApplyBooster(int x, int y, Boost.Type boosterType, float timeout, bool ignoreTimeScale = false)
            {
                IBoosterLogic boosterLogic = null;
                BoosterButton boosterButton = null;

                // The button is matched by item ID, so Boost.GetID must return the same string as
                // BoosterButton.boosterItemId for this booster.
                var boosterId = Boost.GetID(boosterType);

                // Start time is kept so the second wait gets only what is left of the timeout.
                float currentTime = Time.time;

                yield return Wait.WaitFor(() =>
                {
                    // Both lookups repeat on each check, so a button or logic that appears during
                    // the wait is picked up; the captured variables keep the last values found.
                    var buttons = UnityEngine.Object.FindObjectsOfType<BoosterButton>();

                    boosterButton = buttons.FirstOrDefault(button => button.boosterItemId == boosterId);

                    switch (boosterType)
                    {
                        case Boost.Type.IGBArrow:
                            boosterLogic = UnityEngine.Object.FindObjectOfType<IGBArrowLogic>();
                            break;
                        case Boost.Type.IGBSuperCharmStar:
                            boosterLogic = UnityEngine.Object.FindObjectOfType<IGBSuperCharmStarLogic>();
                            break;
                        case Boost.Type.IGBCharmBomb:
                            boosterLogic = UnityEngine.Object.FindObjectOfType<IGBCharmBomb>();
                            break;
                        default:
                            throw new ArgumentOutOfRangeException("boosterType", boosterType, null);
                    }

                    // Success needs the button, the logic component, and the logic's GameObject
                    // active in the hierarchy.
                    if (boosterButton && boosterLogic && boosterLogic.gameObject.activeInHierarchy)
                    {
                        return new WaitResults.WaitSuccess();
                    }
                    else
                    {
                        return new WaitResults.WaitFailed("can't Apply Booster: boosterButton " + boosterButton + "  boosterLogic " + boosterLogic + "  activeInHierarchy " + ((boosterLogic != null) ? "" + boosterLogic.gameObject.activeInHierarchy : ""));
                    }
                }, timeout, false, ignoreTimeScale);

                // Remaining budget: with timeout 2 and 0.5 s spent in the first wait, the second
                // wait gets 1.5 s.
                float restTime = timeout - (Time.time - currentTime);

                yield return Wait.WaitFor(() =>
                {
                    // The swap waits until the original logic's starting effect has finished.
                    if (!boosterLogic.isStartingEffectPlaying)
                    {
                        return new WaitResults.WaitSuccess();
                    }
                    else
                    {
                        return new WaitResults.WaitFailed("can't wait for isStartingEffectPlaying = false for booster: " );
                    }
                }, restTime, false, ignoreTimeScale);

                // StopAllCoroutines halts the original logic's routines immediately, since Destroy
                // below takes effect only at the end of the frame.
                boosterLogic.StopAllCoroutines();

                IBoosterLogic testBoosterLogic = null;

                switch (boosterType)
                {
                    case Boost.Type.IGBArrow:
                        testBoosterLogic = boosterLogic.gameObject.AddComponent<IGBArrowLogicTest>();
                        var testArrowLogic = testBoosterLogic as IGBArrowLogicTest;
                        var currentArrowLogic = boosterLogic as IGBArrowLogic;
                        // The arrow test logic needs the original's arrowPrefab copied over; the
                        // other two test types take no extra fields here.
                        testArrowLogic.arrowPrefab = currentArrowLogic.arrowPrefab;
                        break;
                    case Boost.Type.IGBSuperCharmStar:
                        testBoosterLogic = boosterLogic.gameObject.AddComponent<IGBSuperCharmStarLogicTest>();
                        break;
                    case Boost.Type.IGBCharmBomb:
                        testBoosterLogic = boosterLogic.gameObject.AddComponent<IGBCharmBombTest>();
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("boosterType", boosterType, null);
                }

                // Object.Destroy is deferred to the end of the frame, so boosterLogic can still be
                // handed to SetData below.
                UnityEngine.Object.Destroy(boosterLogic);

                // The button's private activeBoost and the static BoosterButton.boosterActiveLogic
                // both point at the test logic, so button code and IsAvailable see the
                // replacement.
                var activeBoostField = boosterButton.GetType().GetField("activeBoost", BindingFlags.NonPublic | BindingFlags.Instance);

                activeBoostField.SetValue(boosterButton, testBoosterLogic);

                BoosterButton.boosterActiveLogic = testBoosterLogic;

                // Converts the 1-based arguments to the 0-based slot grid.
                var targetSlot = Slot.GetSlot(x - 1, y - 1);

                // Each of the three test types is expected to implement IBoosterTest so it can
                // receive the button, target slot and original logic.
                var boosterTest = testBoosterLogic as IBoosterTest;

                boosterTest.SetData(boosterButton, targetSlot, boosterLogic);

                // Ends when the test logic's activation routine finishes.
                yield return testBoosterLogic.ActivateRoutine();
            }

            /// <summary>
            /// True only when a booster is active, the button holding that exact logic instance has
            /// an item ID of targetType, and the selected object is a Slot whose overlay is
            /// inactive.
            /// </summary>
            public static bool IsAvailable(GameObject go, Boost.Type targetType)
            {
                if (!go)
                {
                    return false;
                }

                if (!BoosterButton.boosterActiveLogic)
                {
                    return false;
                }

                var buttons = UnityEngine.Object.FindObjectsOfType<BoosterButton>();

                // Buttons are matched by reference equality between their private activeBoost and
                // the static active logic.
                var button = buttons.FirstOrDefault(x =>
                    {
                        FieldInfo activeBoostField = x.GetType().GetField("activeBoost", BindingFlags.NonPublic | BindingFlags.Instance);
                        object t = activeBoostField.GetValue(x);
                        return t == BoosterButton.boosterActiveLogic;
                    });

                if (button)
                {
                    var boosterId = button.boosterItemId;

                    if (!string.IsNullOrEmpty(boosterId))
                    {
                        var boosterType = Boost.GetType(boosterId);
                        if (boosterType == targetType)
                        {
                            var slot = go.GetComponent<Slot>();
                            if (slot)
                            {
                                // A cell counts as usable when its overlay object is not active in
                                // the hierarchy.
                                var isMovableCell = !slot.slotOverlay.overlay.activeInHierarchy;
                                return isMovableCell;
                            }
                        }
                    }
                }

                return false;
            }
        }

        public class UpdateProgressClass : ShowHelperBase
        {
            /// <summary>
            /// Random draws 1–3 stars per level; the other members fix the count at their value.
            /// </summary>
            public enum ScoreCreationType
            {
                Random = 0,
                OneStar = 1,
                TwoStar = 2,
                ThreeStar = 3
            }

            public override AbstractGenerator CreateGenerator(GameObject go)
            {
                // Defaults: level 1 and Random.
                return IEnumeratorMethod.Int(1).Enum(ScoreCreationType.Random);
            }
        }

        [ShowInEditor(typeof(UpdateProgressClass), "Map/Update Progress")]
        public static IEnumerator UpdateProgress(int level, UpdateProgressClass.ScoreCreationType scoreType = UpdateProgressClass.ScoreCreationType.Random)
        {
            // One frame passes before progress is rewritten.
            yield return null;
            UpdateProgressFromSrDebugger(level, scoreType);
        }

        /// <summary>
        /// Rewrites map progress so level becomes current: stars and scores are cleared, then each
        /// level from 1 to level−1 gets a score for its star count, and the profile is saved and
        /// listeners refreshed once. Level 5 writes levels 1–4; level 1 writes none.
        /// </summary>
        public static void UpdateProgressFromSrDebugger(int level, UpdateProgressClass.ScoreCreationType scoreType)
        {
            MonoSingleton<ApiManager>.Instance.CurrentLevel = level;
            MonoSingleton<ApiManager>.Instance.SetStarsToZero();
            MonoSingleton<ApiManager>.Instance.SetScoresToZero();
            for (var i = 1; i < level; ++i)
            {
                float score = 100;
                var starsCount = 1;

                switch (scoreType)
                {
                    case UpdateProgressClass.ScoreCreationType.Random:
                        // Range(1, 4) on ints excludes the upper bound, so each level gets 1, 2 or
                        // 3 stars, drawn separately per level.
                        starsCount = UnityEngine.Random.Range(1, 4);
                        break;
                    case UpdateProgressClass.ScoreCreationType.OneStar:
                        starsCount = 1;
                        break;
                    case UpdateProgressClass.ScoreCreationType.TwoStar:
                        starsCount = 2;
                        break;
                    case UpdateProgressClass.ScoreCreationType.ThreeStar:
                        starsCount = 3;
                        break;
                }

                var levelProfile = Level.GetLevel(i);

                if (starsCount == 1)
                {
                    score = levelProfile.firstStarScore;
                }
                else if (starsCount == 2)
                {
                    score = levelProfile.secondStarScore;
                }
                else if (starsCount == 3)
                {
                    score = levelProfile.thirdStarScore;
                }

                // A level profile with a zero threshold for that star count falls back to 1000
                // with an error log, so no level is stored with score 0.
                if (score == 0)
                {
                    Debug.LogError("Score can't be zero for level : " + i);
                    score = 1000;
                }

                // Score is truncated to int when stored with the star count.
                UserData.SetScore(i, (int)score, starsCount);
            }

            // Saving and notifications happen once after the loop, not per level.
            ApiManager.Instance.Save();
            ApiManager.OnUserUpdated();
            CharmKing.Instance.UpdateBoostTutorialStates();
            CharmKing.CheckInitialBoosts();
        }

        private class CenterCameraToLevelClass : ShowHelperBase
        {
            public override AbstractGenerator CreateGenerator(GameObject go)
            {
                return ExtentionForAbstractGenerator.Int(VoidMethod, 1);
            }
        }
        
        [ShowInEditor(typeof(CenterCameraToLevelClass), "Map/Center Camera to Level")]
        public static void CenterCameraToLevel(int levelId)
        {
        }

        private class MoveCameraToLevelClass : ShowHelperBase
        {
            public override AbstractGenerator CreateGenerator(GameObject go)
            {
                return IEnumeratorMethod.Int(1).Float(30f).Bool(false);
            }
        }


        [ShowInEditor(typeof(MoveCameraToLevelClass), "Map/Move Camera to Level")]
        public static IEnumerator MoveCameraToLevel(int level, float timeout = 30f, bool ignoreTimeScale = false)
        {
            yield return Wait.WaitFor(() =>
            {
                return new WaitResults.WaitFailed("pro camera inavtive during timeoutr");
            }, timeout, false, ignoreTimeScale);
        }

        private class MoveCameraToRegionClass : ShowHelperBase
        {
            public override AbstractGenerator CreateGenerator(GameObject go)
            {
                return ExtentionForAbstractGenerator.Int(VoidMethod, 1);
            }
        }
        
        [ShowInEditor(typeof(MoveCameraToRegionClass), "Map/Move Camera to Region")]
        public static void MoveCameraToRegion(int region)
        {
        }

        private class MapLevelButtonWaitDelayAndClick : ShowHelperBase
        {
            public override Camera GetCamera()
            {
                // Clicks are resolved with the region manager's camera once it is initialised;
                // before that no camera is returned.
                return RegionManager.IsInit ? RegionManager.Instance.CurrentCamera : null;
            }

            public override AbstractGenerator CreateGenerator(GameObject go)
            {
                return IEnumeratorMethod.Path(go).Float(1f).Float(30f).Bool(false);
            }

            public override bool IsAvailable(GameObject go)
            {
                if (!go)
                {
                    return false;
                }

                // OnTouchUp is private on MapLevelButton and is later invoked by reflection, so
                // the action is offered only when that method exists with no parameters and
                // returns IEnumerator; otherwise a warning says which check failed.
                var onTouchUpMethodInfo = typeof(MapLevelButton).GetMethods(BindingFlags.NonPublic | BindingFlags.Instance).FirstOrDefault(method => method.Name == "OnTouchUp");
                
                if (onTouchUpMethodInfo == null)
                {
                    Debug.LogWarning("[MapLevelButtonCLick] MapLevelButton has no method OnTouchUp");
                    return false;
                }
                else if(onTouchUpMethodInfo.GetParameters().Length != 0 || onTouchUpMethodInfo.ReturnType != typeof(IEnumerator))
                {
                    Debug.LogWarning("[MapLevelButtonCLick] MapLevelButton.OnTouchUp has wrong signature");
                    return false;
                }

                var mapLevelButton = go.GetComponent<MapLevelButton>();
                // The selected object also needs a MapLevelButton that is active in the hierarchy.
                return mapLevelButton && mapLevelButton.gameObject.activeInHierarchy;
            }
        }

        [ShowInEditor(typeof(MapLevelButtonWaitDelayAndClick), "Map Button Click", true)]
        public static IEnumerator MapButtonWaitDelayAndClick(string path, float delay = 1f, float timeout = 30f, bool ignoreTimeScale = false)
        {
            // Found by name among non-public instance methods; FirstOrDefault takes the first
            // match if several overloads exist.
            MethodInfo onTouchUpMethodInfo = typeof(MapLevelButton).GetMethods(BindingFlags.NonPublic | BindingFlags.Instance).FirstOrDefault <MethodInfo>(method => method.Name == "OnTouchUp");
            
            // Waits for the object at path to be enabled and instantiated within the timeout
            // before looking it up.
            yield return Wait.ObjectEnabledInstantiatedAndDelay(path, 1f, timeout);

            var go = UITestUtils.FindAnyGameObject(path);

            var clicable = go.GetComponent<MapLevelButton>();

            var stackField = typeof(UIAssistant).GetField("_stack", BindingFlags.NonPublic | BindingFlags.Instance);
            var stack = stackField.GetValue(UIAssistant.main) as List<Dialog>;

            // Map loading has to finish before the button's routine is started.
            yield return MainMapState.WaitWhileLoadingMap();
            
            // Invokes the private OnTouchUp on the found button and yields its IEnumerator, so
            // this coroutine ends only when the button's own routine does.
            IEnumerator clickableRoutine = (IEnumerator)onTouchUpMethodInfo.Invoke(clicable, new object[]{});
            
            yield return clickableRoutine;
        }

        private class SetResourceClass : ShowHelperBase
        {
            public override AbstractGenerator CreateGenerator(GameObject go)
            {
                // Default 100, shared by the gold, hearts and cherries actions.
                return ExtentionForAbstractGenerator.Int(VoidMethod, 100);
            }
        }

        [ShowInEditor(typeof(SetResourceClass), "Player/Gold")]
        public static void SetGold(int count)
        {
            // Overwrites the balance rather than adding to it, then saves at once.
            ApiManager.Instance.CurrencyBalance = count;
            ApiManager.Instance.Save();
        }

        [ShowInEditor(typeof(SetResourceClass), "Player/Hearts")]
        public static void SetHearts(int count)
        {
            // Lives are held both in user data and in the economy traits; both are set, then the
            // life counter and lives are refreshed so they agree.
            ApiManager.Instance.UserData.lives = count;
            TGTraits.Economy.LifeBalance = count;
            ItemCounter.RefreshLife();
            ApiManager.Instance.UpdateLives();
        }

        [ShowInEditor(typeof(SetResourceClass), "Cherry Tree/Cherries")]
        public static void SetCherries(int count)
        {
            // Overwrites the cherry balance and saves, like SetGold.
            ApiManager.Instance.CherryBalance = count;
            ApiManager.Instance.Save();
        }

        private class ResetCherryTreeGenerator : ShowHelperBase
        {
            public override AbstractGenerator CreateGenerator(GameObject go)
            {
                return VoidMethod;
            }
        }

        [ShowInEditor(typeof(ResetCherryTreeGenerator), "Cherry Tree/Reset Cherry Tree")]
        public static void ResetCherryTree()
        {
            // The state is cleared before UpdateState runs and the result is saved afterwards.
            ApiManager.Instance.CherryTreeState = null;
            CherryTree.main.UpdateState();
            ApiManager.Instance.Save();
        }

        private class SetDailyHarvestClass : ShowHelperBase
        {
            public override AbstractGenerator CreateGenerator(GameObject go)
            {
                return VoidMethod.Int(0);
            }
        }

        [ShowInEditor(typeof(SetDailyHarvestClass), "Cherry Tree/Daily Cherry Harvest Count")]
        public static void SetDailyCherryHarvestCount(int count)
        {
            // Writes into the existing CherryTreeState, so a state object must exist; the event
            // end is moved one day past local now. Nothing is saved here, unlike SetCherries and
            // ResetCherryTree.
            ApiManager.Instance.CherryTreeState.HarvestsToday = count;
            ApiManager.Instance.CherryTreeState.EventEndTime = DateTime.Now + TimeSpan.FromDays(1);
            CherryTree.main.UpdateState();
        }

        private class SetSettingsClass : ShowHelperBase
        {
            /// <summary>
            /// The new modifier hides a base member of that name. Values follow SetSettings order:
            /// music on, sound on, notifications; music and sound are stored as mute flags, hence
            /// the negation. Before TGApi is initialised all three default to true.
            /// </summary>
            public static new List<object> GetDefautParams(GameObject go)
            {
                if(TGApi.IsInit)
                {
                    return new List<object>
                    {
                        !MonoSingleton<JALDATIX.Config>.Instance.IsMusicMute(),
                        !MonoSingleton<JALDATIX.Config>.Instance.IsSoundMute(),
                        MonoSingleton<JALDATIX.Config>.Instance.IsLocalNotificationsEnabled()
                    };
                }
                
                return new List<object>
                {
                    true,
                    true,
                    true
                };
            }

            public override AbstractGenerator CreateGenerator(GameObject go)
            {
                if (TGApi.IsInit)
                {
                    // Same values and order as GetDefautParams when TGApi is initialised.
                    return IEnumeratorMethod.Bool(!MonoSingleton<JALDATIX.Config>.Instance.IsMusicMute()).Bool(!MonoSingleton<JALDATIX.Config>.Instance.IsSoundMute()).Bool(MonoSingleton<JALDATIX.Config>.Instance.IsLocalNotificationsEnabled());
                }

                return ExtentionForAbstractGenerator.Bool(IEnumeratorMethod, true).Bool(true).Bool(true);
            }
        }

        [ShowInEditor(typeof(SetSettingsClass), "Settings")]
        public static IEnumerator SetSettings(bool isMusicOn, bool isEffectsOn, bool isNotificationsOn)
        {
            // No time limit on waiting for TGApi.
            while (!TGApi.IsInit)
                yield return null;
            // When the settings dialog is open its toggle handlers are used so the dialog and the
            // config change together; otherwise the config is written directly, with mute calls
            // taking the inverse of the on flags.
            var settings = UnityEngine.Object.FindObjectOfType<SettingsDialog>();
            if(settings)
            {
                settings.OnMusicToggleChanged(isMusicOn);
                settings.OnSoundToggleChanged(isEffectsOn);
                settings.OnNotificationToggleChanged(isNotificationsOn);
            }
            else
            {
                MonoSingleton<JALDATIX.Config>.Instance.MuteMusic(!isMusicOn);
                MonoSingleton<JALDATIX.Config>.Instance.MuteSound(!isEffectsOn);
                MonoSingleton<JALDATIX.Config>.Instance.EnableLocalNotifications(isNotificationsOn);
            }
        }

        private class WaitTalesAppearAndEnableClickGenerator : ShowHelperBase
        {
            /// <summary>
            /// Defaults: 30 s timeout and scaled time.
            /// </summary>
            public override AbstractGenerator CreateGenerator(GameObject go)
            {
                return IEnumeratorMethod.Float(30f).Bool(false);
            }

            public override bool IsAvailable(GameObject go)
            {
                return true;
            }
        }

        [ShowInEditor(typeof(WaitTalesAppearAndEnableClickGenerator), "Tales/Wait Tales is shown and enabled")]
        public static IEnumerator WaitTalesAppearAndEnableClick(float timeout = 30f, bool ignoreTimeScale = false)
        {
            TalesUI[] tales = null;
            
            // Waits until at least one TalesUI exists; the array from the last check is kept for
            // the loop below.
            yield return Wait.WaitFor(() =>
                {
                    tales = UnityEngine.Object.FindObjectsOfType<TalesUI>();
                    if (tales.Length > 0)
                    {
                        return new WaitResults.WaitSuccess();
                    }
                    else
                    {
                        return new WaitResults.WaitFailed("can't find any TalesUI gameobjects");
                    }
                }, timeout, false, ignoreTimeScale);

            foreach (var talesImage in tales)
            {
                // Each TalesUI with its own Canvas gets a GraphicRaycaster if it lacks one, since
                // a Canvas without a raycaster receives no UI pointer events.
                if (talesImage.gameObject.GetComponent<Canvas>())
                {
                    talesImage.gameObject.GetOrAddComponent<UnityEngine.UI.GraphicRaycaster>();
                }
            }
        }

        private class TalesReturnToMapGenerator : ShowHelperBase
        {
            public override AbstractGenerator CreateGenerator(GameObject go)
            {
                return VoidMethod;
            }
        }

        private class TalesResetTutorialsAndProgressGenerator : ShowHelperBase
        {
            public override AbstractGenerator CreateGenerator(GameObject go)
            {
                return VoidMethod;
            }

            public override bool IsAvailable(GameObject go)
            {
                return true;
            }
        }

        [ShowInEditor(typeof(TalesResetTutorialsAndProgressGenerator), "Tales/Reset Tutorials and Progress")]
        public static void TalesResetTutorialsAndProgress()
        {
            // Order: scrolls set to 0 with their broadcast, tutorial flags and progress replaced
            // by a fresh vault object, then a local save.
            SetSCrollsAmount(0);
            TalesManager.Instance.VaultData = new TalesManager.TalesVaultData();
            ApiManager.Instance.SaveLocal();
        }

        private class EnableAllTalesContentClass : ShowHelperBase
        {
            public override AbstractGenerator CreateGenerator(GameObject go)
            {
                return VoidMethod.Bool(false);
            }
        }
        
        private class SetScrollsClass : ShowHelperBase
        {
            public override AbstractGenerator CreateGenerator(GameObject go)
            {
                // Default is the current scroll balance when ApiManager and its user data exist,
                // else 0.
                return VoidMethod.Int(MonoSingleton<ApiManager>.Instance
                                             && MonoSingleton<ApiManager>.Instance.UserData != null
                               ? MonoSingleton<ApiManager>.Instance.ScrollBalance
                               : 0);
            }
        }
        
        [ShowInEditor(typeof(SetScrollsClass), "Tales/Scrolls Amount")]
        public static void SetSCrollsAmount(int amount)
        {
            MonoSingleton<ApiManager>.Instance.ScrollBalance = amount;
            // The broadcast lets listeners of OnScrollsAmountChanged update after the balance
            // changes.
            Messenger.Broadcast(TalesManager.Events.OnScrollsAmountChanged);
        }
        
        private class SetTalePRogressClass : ShowHelperBase
        {
            /// <summary>
            /// Order chapter, tale, task, matching SetTaleProgress; all zeros when the tales
            /// manager or profile data are missing.
            /// </summary>
            public static new List<object> GetDefautParams(GameObject go)
            {
                var result = new List<object>
                {
                    0,
                    0,
                    0
                };
                
                if(TalesManager.HasInstance() && ApiManager.Instance.UserData != null && ApiManager.Instance.TalesData != null)
                {
                    result[0] = TalesManager.Instance.CurrentTaleProgress.ChapterId;
                    result[1] = TalesManager.Instance.VaultData.CurrentTaleId;
                    result[2] = TalesManager.Instance.CurrentTaleProgress.TaskId;
                }
                
                return result;
            }
            public override AbstractGenerator CreateGenerator(GameObject go)
            {
                if(TalesManager.HasInstance() && ApiManager.Instance.UserData != null && ApiManager.Instance.TalesData != null)
                {
                    return VoidMethod.Int(TalesManager.Instance.CurrentTaleProgress.ChapterId).Int(TalesManager.Instance.VaultData.CurrentTaleId).Int(TalesManager.Instance.CurrentTaleProgress.TaskId);
                }
                
                return VoidMethod.Int(0).Int(0).Int(0);
            }
        }
        
        [ShowInEditor(typeof(SetTalePRogressClass), "Tales/Progress")]
        public static void SetTaleProgress(int chapterId, int taleId, int taskId)
        {
            // The ids are saved locally first, then the loaded cutscene is swapped for the one
            // matching taleId and chapterId.
            TalesManager.Instance.CurrentTaleProgress.ChapterId = chapterId;
            TalesManager.Instance.VaultData.CurrentTaleId = taleId;
            TalesManager.Instance.CurrentTaleProgress.TaskId = taskId;
            ApiManager.Instance.SaveLocal();
            TalesManager.Instance.UnloadCurrentCutscene();
            TalesManager.Instance.SetCurrentCutsceneData(taleId, chapterId);
        }
        
        private class TalesWaitDelayAndClickClass : ShowHelperBase
        {
            /// <summary>
            /// Defaults 10 s timeout and 2 s delay, in TalesWaitDelayAndClick parameter order.
            /// </summary>
            public static new List<object> GetDefautParams(GameObject go)
            {
                return new List<object>
                {
                    10f,
                    2f
                };
            }

            public override AbstractGenerator CreateGenerator(GameObject go)
            {
                return IEnumeratorMethod.Float(10f).Float(2f).Bool(false);
            }
        }

        [ShowInEditor(typeof(TalesWaitDelayAndClickClass), "Tales/Wait Delay and Click")]
        public static IEnumerator TalesWaitDelayAndClick(float timeout, float delay, bool ignoreTimeScale = false)
        {
            // Reproduces one tap on the tales cutscene through the controller's private members
            // AllowTap, _allowTapCached, _tapHandled, _lastTapTimestamp and _lastStateHash, read
            // and written by reflection; renaming any of them breaks this action.
            System.Func<WaitResults.WaitResult> Condition = () =>
            {
                var talesController = UnityEngine.Object.FindObjectOfType<TalesCutsceneController>();

                var lastTapTimestamp = 0f;
                var tapHandled = false;
                var allowTapCached = false;
                var allowTap = false;
                if (talesController)
                {
                    var rt = talesController.GetType();
                    var allowTapProp = rt.GetProperty("AllowTap", BindingFlags.NonPublic | BindingFlags.Instance);
                    var allowTapCachedField = rt.GetField("_allowTapCached", BindingFlags.NonPublic | BindingFlags.Instance);
                    var tapHandledField = rt.GetField("_tapHandled", BindingFlags.NonPublic | BindingFlags.Instance);
                    var lastTapTimestampField = rt.GetField("_lastTapTimestamp", BindingFlags.NonPublic | BindingFlags.Instance);
                    var lastStateHashField = rt.GetField("_lastStateHash", BindingFlags.NonPublic | BindingFlags.Instance);
                    var animator = talesController.GetComponent<Animator>();

                    // The unboxing casts expect float and bool fields.
                    lastTapTimestamp = (float) lastTapTimestampField.GetValue(talesController);
                    tapHandled = (bool) tapHandledField.GetValue(talesController);
                    allowTapCached = (bool) allowTapCachedField.GetValue(talesController);
                    allowTap = (bool) allowTapProp.GetValue(talesController, null);

                    // The AllowTapSetToTrue message goes out on a false-to-true change of
                    // AllowTap; the current value is then cached, so the message fires once per
                    // change.
                    if (allowTap && !allowTapCached)
                    {
                        Messenger.Broadcast("TalesCutsceneController.AllowTapSetToTrue");
                    }

                    allowTapCachedField.SetValue(talesController, allowTap);

                    // While the SRDebugger panel is visible nothing is tapped: _tapHandled is
                    // cleared and the check fails, so the wait retries until the panel closes or
                    // the timeout ends.
                    if (!SRDebug.Instance.IsDebugPanelVisible)
                    {
                        // A tap is attempted only when tapping is allowed and not yet handled;
                        // RequestTap receives the last tap timestamp and may refuse.
                        if (allowTap && !tapHandled)
                        {
                            if (TalesManager.Instance.RequestTap(lastTapTimestamp))
                            {
                                // On acceptance the timestamp and the layer-0 animator state hash
                                // are recorded, the tasks UI hidden, the UIButton sound played and
                                // the sequence advanced.
                                lastTapTimestamp = Time.realtimeSinceStartup;
                                lastTapTimestampField.SetValue(talesController, lastTapTimestamp);

                                var nextStateHash = animator.GetCurrentAnimatorStateInfo(0).shortNameHash;
                                lastStateHashField.SetValue(talesController, nextStateHash);

                                Messenger.Broadcast(TalesManager.Events.OnHideTasksUI);
                                AudioAssistant.Shot("UIButton");
                                talesController.OnTriggerAdvanceSequence();
                            }
                        }

                        // _tapHandled is set and success returned whether or not RequestTap
                        // accepted, so a refused tap still ends the wait.
                        tapHandledField.SetValue(talesController, true);

                        return new WaitResults.WaitSuccess();
                    }
                    else
                    {
                        tapHandledField.SetValue(talesController, false);
                        return new WaitResults.WaitFailed("tales interact failed: debug panel is not visible");
                    }
                }
                else
                {
                    return new WaitResults.WaitFailed("tales interact failed: talesController: " + talesController + "lastTapTimestamp " + lastTapTimestamp + "  tapHandled " + tapHandled + "  allowTapCached " + allowTapCached + "  allowTap " + allowTap
                        + "  " );
                }
            };

            // The delay follows the wait so the advanced cutscene has time to play before the next
            // step.
            yield return Wait.WaitFor(Condition, timeout, false, ignoreTimeScale);
            yield return Wait.Seconds(delay);
        }

        private class ReplaceWithFakeFBGenerator : ShowHelperBase
        {
            public override AbstractGenerator CreateGenerator(GameObject go)
            {
                // Defaults: Success, 10 in-app friends, 1 friend with a message, 60 s, scaled
                // time; the method's own default for friends with messages is 5.
                return IEnumeratorMethod.Enum(TestFB.LoginResult.Success).Int(10).Int(1).Float(60f).Bool(false);
            }
        }

        [ShowInEditor(typeof(ReplaceWithFakeFBGenerator), "Social/Facebook Login")]
        public static IEnumerator ReplaceWithFakeFB(TestFB.LoginResult result = TestFB.LoginResult.Success, int inAppFriendsCount = 10, int friendsWithMessageCount = 5, float timeout = 60f, bool ignoreTimeScale = false)
        {
            // The fake Facebook layer is configured through TestFB statics before anything waits:
            // no invitable friends, and both life request kinds switched on.
            TestFB.CurrentLoginResult       = result;
            TestFB.InAppFriendsCount        = inAppFriendsCount;
            TestFB.InvitableFriendsAmount   = 0;
            TestFB.FriendsWithMessageCount  = friendsWithMessageCount;
            TestFB.NeedLifeRequest          = true;
            TestFB.NeedLifeGiftRequest      = true;

            var currentTime = Time.time;

            // The first wait needs a FacebookAssistant with no sync in progress.
            yield return Wait.WaitFor(() =>
            {
                if (FacebookAssistant.HasInstance() && FacebookAssistant.Instance.ActiveSyncCount == 0)
                {
                    return new WaitResults.WaitSuccess();
                }
                else
                {
                    return new WaitResults.WaitFailed("Can't find FacebookAssistant instance");
                }
            }, timeout, false, ignoreTimeScale);

            // The second wait gets the rest of the timeout: 60 s with 12 s already spent leaves 48
            // s.
            var restTime = timeout - (Time.time - currentTime);

            yield return Wait.WaitFor(() =>
                {
                    if(CharmKingRequestWrapper.HasInstance())
                    {
                        return new WaitResults.WaitSuccess();
                    }
                    else
                    {
                        return new WaitResults.WaitFailed("can't find CharmKingRequestWrapper instance");
                    }
                }, restTime, false, ignoreTimeScale);
            // Exclude lists are cleared and the assistant mocked only after the request wrapper
            // exists.
            CharmKingRequestWrapper.Instance.ClearExcludeLists();
            FacebookAssistantTest.MockFacebookAssistant();
        }

        private class RestoreNormalFBAndLogoutGenerator : ShowHelperBase
        {
            public override AbstractGenerator CreateGenerator(GameObject go)
            {
                return IEnumeratorMethod.Float(60f).Bool(false);
            }

            public override bool IsAvailable(GameObject go)
            {
                return true;
            }
        }

        [ShowInEditor(typeof(RestoreNormalFBAndLogoutGenerator), "Social/Restore Normal Facebook and Logout")]
        public static IEnumerator RestoreNormalFBAndLogout(float timeout = 60f, bool ignoreTimeScale = false)
        {
            var currentTime = Time.time;

            // Waits for a FacebookAssistant with no active sync before logging out.
            yield return Wait.WaitFor(() =>
                {
                    if (FacebookAssistant.HasInstance() && FacebookAssistant.Instance.ActiveSyncCount == 0)
                    {
                        return new WaitResults.WaitSuccess();
                    }
                    else
                    {
                        return new WaitResults.WaitFailed("Can't find FacebookAssistant instance");
                    }
                }, timeout, false, ignoreTimeScale);

            // Only a FacebookAssistantTest, as installed by the fake login, is logged out; with
            // any other assistant the coroutine ends here.
            var fb = FacebookAssistant.Instance as FacebookAssistantTest;

            if (!fb)
            {
                yield break;
            }

            fb.Logout();
            // Both initialised flags, on the assistant and on TestFB, are cleared after logout.
            fb.Initialized = false;
            TestFB.IsInitialized = false;
            yield return null;
        }

        private class ClearMessageCenterClass : ShowHelperBase
        {
            public override AbstractGenerator CreateGenerator(GameObject go)
            {
                return VoidMethod;
            }
        }

        [ShowInEditor(typeof(ClearMessageCenterClass), "Social/Clear Message Center")]
        public static void ClearMessageCenter()
        {
            // Clears bonus lives and cached requests; an open MessagesDialog reloads its list so
            // it shows the emptied state.
            ApiManager.Instance.UserData.BonusLivesForMessenger = 0;
            ApiManager.Instance.UserData.cachedRequests.Clear();
            var messageDialog = UnityEngine.Object.FindObjectOfType<MessagesDialog>();
            if(messageDialog && messageDialog.gameObject.activeInHierarchy)
            {
                messageDialog.scroll.ReloadData();
            }
        }

        /// <summary>
        /// Member values are stored as ints in the daily collection quest by
        /// SetCollectionQuestTarget.
        /// </summary>
        public enum CollectionType
        {
            Bean = 0,
            Butterfly = 1,
            Cloud = 2,
            Crystal = 3,
            Honey = 4,
            Feather = 5,
            Mushroom = 6
        }

        public class SetCollectionQuestTargetClass : ShowHelperBase
        {
            public override AbstractGenerator CreateGenerator(GameObject go)
            {
                return VoidMethod.Enum(CollectionType.Bean);
            }
        }

        [ShowInEditor(typeof(SetCollectionQuestTargetClass), "Quests/Daily Collection Target")]
        public static void SetCollectionQuestTarget(CollectionType collection)
        {
            // The daily collection quest keeps the kind of charm to collect in special_data.
            ChangeActiveQuests(QuestType.DailyCollection, quest => quest.special_data = (int)collection);
        }

        private class SetQuestCountClass : ShowHelperBase
        {
            public override AbstractGenerator CreateGenerator(GameObject go)
            {
                return VoidMethod.Int(0);
            }
        }

        [ShowInEditor(typeof(SetQuestCountClass), "Quests/Daily Collection Count")]
        public static void SetDailyCollectionQuest(int count)
        {
            // Every active daily collection quest gets this count; ChangeActiveQuests then reloads
            // all quests.
            ChangeActiveQuests(QuestType.DailyCollection, quest => quest.current_count = count);
        }

        [ShowInEditor(typeof(SetQuestCountClass), "Quests/Send Lives Count")]
        public static void SendLivesQuestProgress(int count)
        {
            ChangeActiveQuests(QuestType.SendLives, quest => quest.current_count = count);
        }

        /// <summary>
        /// Changes the player's active quests of that type, of which there are none while the
        /// quest system is locked, and reloads the quests.
        /// </summary>
        private static void ChangeActiveQuests(QuestType type, Action<UserData.Quest> change)
        {
            // Quest types are stored as ints, so the enum is cast for comparison; every match is
            // changed in place before a single reload.
            foreach (var quest in ApiManager.Instance.UserData.active_quests.Where(quest => quest.type == (int)type))
            {
                change(quest);
            }
            RefreshAllQuests();
        }

        private class RefreshAllQuestsClass : ShowHelperBase
        {
            public override AbstractGenerator CreateGenerator(GameObject go)
            {
                return VoidMethod;
            }

            public override bool IsAvailable(GameObject go)
            {
                return true;
            }
        }

        /// <summary>
        /// Reloads the quests from the player's profile.
        /// </summary>
        [ShowInEditor(typeof(RefreshAllQuestsClass), "Quests/Refresh All")]
        public static void RefreshAllQuests()
        {
            MonoSingleton<QM>.Instance.Init();
        }

        private class SetQuestTutorialDisplayedClass : ShowHelperBase
        {
            public override AbstractGenerator CreateGenerator(GameObject go)
            {
                return VoidMethod.Bool(false);
            }
        }

        [ShowInEditor(typeof(SetQuestTutorialDisplayedClass), "Quests/Quest Tutorial")]
        public static void SetQuestTutorialDisplayed(bool displayed)
        {
            Game3Utility.SetIsQuestTutorialDisplayed(displayed);
        }

        /// <summary>
        /// Facebook login states that the tests expect before and after a login.
        /// </summary>
        public static class SaveLoginStatusClass
        {
            public enum LoginStatus
            {
                LoggedOut,
                LoggedIn
            }
        }

        private class ApplyGameEventsClass : ShowHelperBase
        {
            public override AbstractGenerator CreateGenerator(GameObject go)
            {
                return VoidMethod.Int(1);
            }
        }
        
        [ShowInEditor(typeof(ApplyGameEventsClass), "Game Events/Apply Game Event")]
        public static void ApplyGameEvent(int id)
        {
            // Installs an archived game event as if it had been downloaded: its files are written
            // under the preparing events folder in a subfolder named by id, the id is registered
            // with the game events controller, and participation is switched on.
            var settings = Resources.Load<SyleRex.TG.General.Settings>("TGSettings");
            var holder = Resources.Load<GameEventsHolder>("ArchivedEvents");
            // Both assets come from Resources; a missing holder or event id goes to Assert.Fail
            // and the method returns.
            if (holder == null)
            {
                Assert.Fail("Can't find asset with game events.");
                return;
            }
            var importedEvent = holder.Events.Find(ev => ev.Id == id);
            if (importedEvent == null)
            {
                Assert.Fail("Can't find game event with id \"" + id + "\".");
                return;
            }
            var dir = StringUtils.CombinePath(TGFilesPaths.Bundles.Preparing.EventsFolder, id.ToString());
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            foreach (var file in importedEvent.Files)
            {
                // Each file is saved under a name derived from its Location, through a
                // BundlePersistenceManager constructed with the app id from TGSettings.
                var gameEventFileName = StringUtils.CombinePath(dir, FileStorageController.LocationToFileName(file.Location));
                var persister = new BundlePersistenceManager(gameEventFileName, settings.AppId.ToString());
                persister.Save(file.Bytes);
            }

            // The BundlesController is kept in a static field named controller on TGConfig, read
            // by reflection.
            var bundlesController = SyleRex.TG.Mediator.Utils.Reflector.GetStaticValue<SyleRex.TG.Bundles.BundlesController>(typeof(TGConfig), "controller");
            // The Contains check keeps the id from being listed twice when the same event is
            // applied again.
            if (!bundlesController.GameEventsController.State.DownloadedEvents.Contains (id))
            {
                bundlesController.GameEventsController.State.DownloadedEvents.Add(id);
            }
            // Files and the downloaded-id entry are in place before CheckUpdates and
            // ChangeParticipation run.
            bundlesController.GameEventsController.CheckUpdates();
            bundlesController.GameEventsController.ChangeParticipation(id, true);
            LimitedTimeEventAssistant.OnPlayEnabled();
        }

        private class RemoveGameEventsClass : ShowHelperBase
        {
            public override AbstractGenerator CreateGenerator(GameObject go)
            {
                return VoidMethod.Int(1);
            }
        }

        [ShowInEditor(typeof(RemoveGameEventsClass), "Game Events/Remove Game Event")]
        public static void RemoveGameEvent(int id)
        {
            // Clears the event's folder under the current bundles location when that folder
            // exists.
            var eventDir = StringUtils.CombinePath(TGFilesPaths.Bundles.Current.EventsFolder, id.ToString());
            if (Directory.Exists(eventDir))
            {
                SyleRex.TG.Mediator.Utils.FileUtils.DirectoryClean(eventDir);
            }
            var bundlesController = SyleRex.TG.Mediator.Utils.Reflector.GetStaticValue<SyleRex.TG.Bundles.BundlesController>(typeof(TGConfig), "controller");
            bundlesController.GameEventsController.ChangeParticipation(id, false);
            // The first event with that id is removed; FindIndex gives -1 when there is none, and
            // the list is then left as it is.
            var idx = bundlesController.GameEventsController.GameEvents.FindIndex(g => g.GameEventId == id);
            if (idx != -1)
            {
                bundlesController.GameEventsController.GameEvents.RemoveAt(idx);
            }
            LimitedTimeEventAssistant.OnPlayEnabled();
        }

        private class ResetGameEventProgressClass : ShowHelperBase
        {
            public override AbstractGenerator CreateGenerator(GameObject go)
            {
                return VoidMethod.Int(1);
            }
        }

        [ShowInEditor(typeof(ResetGameEventProgressClass), "Game Events/Reset Progress")]
        public static void ResetGameEventProgress(int id)
        {
            // The profile is cast to UserData and the id removed from all nine per-event progress
            // and reward collections, so the event starts over for this player.
            UserData holder = (UserData)TGApi.PlayerProfile;
            holder.eventScores.Remove(id);
            holder.eventStars.Remove(id);
            holder.LTLEProgress.Remove(id);
            holder.LTLEClaimedRewards.Remove(id);
            holder.challengeEventProgress.Remove(id);
            holder.challengeEventRewards.Remove(id);
            holder.leaderboardEventProgress.Remove(id);
            holder.LevelUpCaChallengeProgresses.Remove(id);
            holder.TreasureHuntProgress.Remove(id);
        }

        private class SetEventScoreAndStarCountClass : ShowHelperBase
        {
            public override AbstractGenerator CreateGenerator(GameObject go)
            {
                return VoidMethod.Int(1).Int(1).Int(1).Int(1);
            }
        }

        [ShowInEditor(typeof(SetEventScoreAndStarCountClass), "Game Events/Open Level Set Score And Star Count")]
        public static void SetEventLevelScoresAndStars(int eventId, int levelId, int score, int stars)
        {
            // Sets the current level of the event, then writes the same score and stars for each
            // earlier level: levelId 4 writes levels 1, 2 and 3.
            ApiManager.Instance.SetLTLECurrentLevel(eventId, levelId);
            for (int i = 1; i < levelId; ++i)
            {
                UserData.SetEventScore(eventId, i, score, stars);
            }
        }

        private class SetNotificationPermissionsRequestStateClass : ShowHelperBase
        {
            public override AbstractGenerator CreateGenerator(GameObject go)
            {
                return VoidMethod.Bool(false);
            }
        }

        [ShowInEditor(typeof(SetNotificationPermissionsRequestStateClass), "Notification Permissions Request State")]
        public static void SetNotificationPermissionsRequestState(bool show)
        {
            // True resets the shown count to 0; false writes 3.
            ApiManager.Instance.NotificationDialogueShownCount = show ? 0 : 3;
        }

        /// <summary>
        /// Switches the stateless client's private static http between the saved real
        /// implementation and an OfflineHttp; isAirplane records the current mode so a repeated
        /// call with the same value does nothing.
        /// </summary>
        private class AirplaneMode : ShowHelperBase
        {
            private static readonly IHttp http;
            private static readonly IHttp airplaneHttp;
            private static readonly FieldInfo httpField;
            private static bool isAirplane;

            /// <summary>
            /// Runs once on first use; if StatelessTgClient has no static non-public field named
            /// http it throws, and the type cannot be used afterwards.
            /// </summary>
            static AirplaneMode()
            {
                airplaneHttp = new OfflineHttp();
                httpField = typeof(StatelessTgClient).GetField("http", BindingFlags.Static | BindingFlags.NonPublic);
                if (httpField == null)
                    throw new Exception("Http field not found");
                // The real client is captured before any swap so it can be restored when airplane
                // mode is turned off.
                http = (IHttp)httpField.GetValue(null);
            }

            public static IEnumerator Set(bool isModeOn, float timout = 10f, bool ignoreTimeScale = true)
            {
                if (isAirplane == isModeOn)
                    yield break;

                if (isModeOn)
                {                    
                    // Going offline first waits for in-flight requests to drain (RequestCounter
                    // 0), bounded by timout; going back online does not wait.
                    yield return Wait.WaitFor(() =>
                    {
                        if ((http as Http).RequestCounter == 0)
                        {
                            return new WaitResults.WaitSuccess();
                        }
                        else
                        {
                            return new WaitResults.WaitFailed("timeout during waiting for completion of Http requests before switching to offline mode");
                        }

                    }, timout, false, ignoreTimeScale);
                }

                // The swap, the connection checker's online flag and isAirplane are updated
                // together after the wait.
                httpField.SetValue(null, isModeOn ? airplaneHttp : http);
                new InternetConnectionChecker().SetOnline(!isModeOn);
                isAirplane = isModeOn;
            }

            public override AbstractGenerator CreateGenerator(GameObject go)
            {
                // Default true, matching SetAirplaneMode's default.
                return VoidMethod.Bool(true);
            }
        }

        [ShowInEditor(typeof(AirplaneMode), "Airplane Mode")]
        public static IEnumerator SetAirplaneMode(bool isModeOn = true)
        {
            yield return AirplaneMode.Set(isModeOn);
        }

        private class SetCherryTreeTutorialStateClass : ShowHelperBase
        {
            public override AbstractGenerator CreateGenerator(GameObject go)
            {
                return VoidMethod.Bool(false);
            }
        }

        [ShowInEditor(typeof(SetCherryTreeTutorialStateClass), "Cherry Tree/Cherry Tree Tutorial")]
        public static void SetCherryTreeTutorialState(bool displayed)
        {
            ApiManager.Instance.IsCherryTreeTutorialDisplayed = displayed;
            ApiManager.Instance.Save();
        }

        private class SkipFirstTutorialGenerator : ShowHelperBase
        {
            public override AbstractGenerator CreateGenerator(GameObject go)
            {
                return IEnumeratorMethod;
            }

            public override bool IsAvailable(UnityEngine.GameObject go)
            {
                return true;
            }
        }

        [ShowInEditor(typeof(SkipFirstTutorialGenerator), "TG/Skip First Tutorial")]
        public static IEnumerator SkipFirstTutorial()
        {
            Debug.Log("try SkipFirstTutorial");

            // Gives TGApi up to 30 s of unscaled time; unscaledDeltaTime keeps that limit in real
            // time even when timeScale is 0.
            var time = 0f;
            while(!TGApi.IsInit && time < 30f)
            {

                time += Time.unscaledDeltaTime;
                Debug.Log("TGAPI is not inited!");
                yield return null;
            }

            Debug.Log("TGApi is inited: " + TGApi.IsInit);

            // The current level is set to 2 after the loop, whether or not TGApi finished
            // initialising.
            ApiManager.Instance.CurrentLevel = 2;
        }

        /// <summary>
        /// Relative "Screenshots" on mobile, persistentDataPath/Screenshots elsewhere; on mobile
        /// GetScreenshotDiskPath adds persistentDataPath, so both cases resolve to the same disk
        /// folder.
        /// </summary>
        private static string GenerateScreenshotDirectoryPath()
        {
            var sb = new StringBuilder();
            if (!Application.isMobilePlatform)
            {
                sb.Append(Application.persistentDataPath).Append(Path.DirectorySeparatorChar);
            }
            sb.Append("Screenshots");
            var screenshotPath = sb.ToString();
            return screenshotPath;
        }

        /// <summary>
        /// Returns where a path given to CaptureScreenshot actually lies on disk.
        /// </summary>
        private static string GetScreenshotDiskPath(string path)
        {
            return Application.isMobilePlatform
                ? Application.persistentDataPath + Path.DirectorySeparatorChar + path
                : path;
        }
        
        private class MakeScreenshot : ShowHelperBase
        {
            public override AbstractGenerator CreateGenerator(GameObject go)
            {
                return new MethodName().String("default_screenshot_name");
            }
        }

        [ShowInEditor(typeof(MakeScreenshot), "Screenshot/Make Screenshot", false)]
        public static IEnumerator MakeScreenShot(string name)
        {
            // Unlike MakeScreenshotAndCompare, files go straight into Screenshots without a
            // platform subfolder and are kept.
            var screenshotPath = GenerateScreenshotDirectoryPath();
            
            if (!Directory.Exists(GetScreenshotDiskPath(screenshotPath)))
            {
                Directory.CreateDirectory(GetScreenshotDiskPath(screenshotPath));
            }
            
            name = TestScreenshotTools.GenerateScreenshotName(name);
            
            var fullPath = screenshotPath + Path.DirectorySeparatorChar + name;
        
            // Same capture sequence as the compare action: runner UI hidden for a frame, capture,
            // five frames, UI shown again.
            PlayModeTestRunner.IsTestUIEnabled = false;
        
            yield return null;
        
            Application.CaptureScreenshot(fullPath);
            
            yield return Wait.Frame(5);

            PlayModeTestRunner.IsTestUIEnabled = true;
        }

        private class ResetFPSClass : ShowHelperBase
        {
            public override AbstractGenerator CreateGenerator(GameObject go)
            {
                return VoidMethod;
            }

            public override bool IsAvailable(GameObject go)
            {
                return true;
            }
        }

        [ShowInEditor(typeof(ResetFPSClass), "FPS/Reset FPS")]
        public static void ResetFPS()
        {
            FPSCounter.Reset();
        }

        public class SaveFPSClass : ShowHelperBase
        {
            /// <summary>
            /// The metrics file is persistentDataPath/Metrics/fps.json on every platform.
            /// </summary>
            private const string METRICS_FILE_NAME = "fps.json";

            public static string FPSMettricsFolder
            {
                get
                {
                    return Application.persistentDataPath + Path.DirectorySeparatorChar + "Metrics";
                }
            }

             public static string FPSMettricsFileFullPath
            {
                get
                {
                    return FPSMettricsFolder + Path.DirectorySeparatorChar + METRICS_FILE_NAME;
                }
            }

            /// <summary>
            /// Serialized shape: Build string and an Fps map from tag to Min, Avg and Max; entries
            /// accumulate across SaveFPS calls until ClearFPSMetrics deletes the file.
            /// </summary>
            public class FPSMetrics
            {
                public string Build;
                public Dictionary<string, FPSData> Fps;
            }

            public class FPSData
            {
                public float Min;
                public float Avg;
                public float Max;
            }

            public override AbstractGenerator CreateGenerator(GameObject go)
            {
                return VoidMethod.String("default_tag");
            }
        }

        /// <summary>
        /// Deletes the metrics file so the next SaveFPS starts a new one.
        /// </summary>
        public static void ClearFPSMetrics()
        {
            if (File.Exists(SaveFPSClass.FPSMettricsFileFullPath))
            {
                File.Delete(SaveFPSClass.FPSMettricsFileFullPath);
            }
        }

        [ShowInEditor(typeof(SaveFPSClass), "FPS/Save FPS")]
        public static void SaveFPS(string tag)
        {
            // An unreadable file is logged and treated as empty, so the rewritten file holds only
            // this tag.
            string filecontent = null;
            if (File.Exists(SaveFPSClass.FPSMettricsFileFullPath))
            {
                try
                {
                    filecontent = File.ReadAllText(SaveFPSClass.FPSMettricsFileFullPath);
                }
                catch (Exception e)
                {
                    Debug.LogWarning("file with fps metrics exists but can't be read " + e.Message);
                }
            }
            var metrics = new SaveFPSClass.FPSMetrics();
            if (!string.IsNullOrEmpty(filecontent))
            {
                // A null result from ToObject is replaced by an empty metrics object.
                metrics = JObject.Parse(filecontent).ToObject<SaveFPSClass.FPSMetrics>();
                if(metrics == null)
                {
                    metrics = new SaveFPSClass.FPSMetrics();
                }
            }

            // Build is rewritten on each save: Application.version, plus ":" and the -buildNumber
            // command-line value when given, e.g. 1.2.0:345.
            metrics.Build = Application.version;
            var buildNumber = ConsoleArgumentHelper.GetArg("-buildNumber");
            if (!string.IsNullOrEmpty(buildNumber))
            {
                metrics.Build += ":" + buildNumber;
            }
            if (metrics.Fps == null)
            {
                metrics.Fps = new Dictionary<string, SaveFPSClass.FPSData>();
            }
            // Tags are dictionary keys and must be unique; a repeat is logged and suffixed with
            // the current realtime, so "map" becomes something like "map_42.37".
            if (metrics.Fps.ContainsKey(tag))
            {
                Debug.LogWarning("Tag " + tag + " is already exists in FPS metrics file!");
                tag = tag + "_" + Time.realtimeSinceStartup;
            }
            // Min is taken from FPSCounter.MixFPS.
            metrics.Fps.Add(tag, new SaveFPSClass.FPSData
            {
                Min = FPSCounter.MixFPS,
                Avg = FPSCounter.AverageFPS,
                Max = FPSCounter.MaxFPS
            });
            // The whole object is reserialized and the file overwritten, creating the Metrics
            // folder first if needed.
            filecontent = JObject.FromObject(metrics).ToString();
            
            if (!Directory.Exists(SaveFPSClass.FPSMettricsFolder))
            {
                Directory.CreateDirectory(SaveFPSClass.FPSMettricsFolder);
            }
            File.WriteAllText(SaveFPSClass.FPSMettricsFileFullPath, filecontent);
        }

        private class SetTimescaleClass : ShowHelperBase
        {
            public override AbstractGenerator CreateGenerator(GameObject go)
            {
                return ExtentionForAbstractGenerator.Float(VoidMethod, 1f);
            }

            public override bool IsAvailable(GameObject go)
            {
                return true;
            }
        }

        [ShowInEditor(typeof(SetTimescaleClass), "Timescale")]
        public static void SetTimescale(float scale)
        {
            // Scales Time.deltaTime and any wait that does not ignore time scale; 0 stops them.
            Time.timeScale = scale;
        }

        private class ButtonClick : ShowHelperBase
        {
            public override AbstractGenerator CreateGenerator(GameObject go)
            {
                // Default argument is the selected object's path.
                return ExtentionForAbstractGenerator.Path(VoidMethod, go);
            }

            public override bool IsAvailable(GameObject go)
            {
                if (!go)
                {
                    return false;
                }

                IPointerClickHandler clickHandler = go.GetComponent<IPointerClickHandler>();

                // Offered only for active objects with an IPointerClickHandler on the object
                // itself.
                return clickHandler != null && go.activeInHierarchy;
            }
        }

        [ShowInEditor(typeof(ButtonClick), "Click, Tap/Button Click")]
        public static void Click(string path)
        {
            // Only enabled objects are found by path; a miss goes to Assert.Fail.
            GameObject go = UITestUtils.FindEnabledGameObjectByPath(path);

            if (go == null)
            {
                Assert.Fail("Trying to click to " + path + " but it doesn't exist");
            }
            
            Click(go);
        }

        /// <summary>
        /// Calls OnPointerClick directly on every IPointerClickHandler of the object, each with a
        /// fresh PointerEventData for the current EventSystem. No raycast is made, so an overlay
        /// covering the object does not stop the click, and handlers on parents are not called.
        /// </summary>
        public static void Click(GameObject go)
        {
            var clickHandlers = go.GetComponents<IPointerClickHandler>();
            foreach (var handler in clickHandlers)
            {
                if (handler == null)
                {
                    Assert.Fail("Trying to click on object " + UITestUtils.GetGameObjectFullPath(go) + " but it or his parents has no IPointerClickHandler component ");
                }

                if (!go.activeInHierarchy)
                {
                    Assert.Fail("Trying to click on " + UITestUtils.GetGameObjectFullPath(go) + " but it disabled. Original gameobject path: " + UITestUtils.GetGameObjectFullPath(go));
                }

                handler.OnPointerClick(new PointerEventData(EventSystem.current));
            }
        }

        [Obsolete]
        private class ObsoleteButtonWaitClickAndDelay : ShowHelperBase
        {
            public override AbstractGenerator CreateGenerator(GameObject go)
            {
                return ExtentionForAbstractGenerator.Path(IEnumeratorMethod, go).Float(2f).Float(30f);
            }

            public override bool IsAvailable(GameObject go)
            {
                if(go != null)
                {
                    IPointerClickHandler clickHandler = go.GetComponent<IPointerClickHandler>();

                    return clickHandler != null && go.activeInHierarchy;
                }

                return false;
            }

            /// <summary>
            /// Quiet variant: returns without clicking when another UI object overlays the target,
            /// or when the object is missing or inactive.
            /// </summary>
            public static void ClickIfPossible(string path)
            {
                var go = UITestUtils.FindEnabledGameObjectByPath(path);
                var covering = UITestUtils.FindUIObjectWhichOverlayGivenObject(go) != null;
                if(covering)
                {
                    return;
                }

                if(go != null && go.activeInHierarchy)
                {
                    Click(go);
                }
            }
        }

        [Obsolete]
        [ShowInEditor(typeof(ObsoleteButtonWaitClickAndDelay), "Click, Tap/Obsolete Wait, Click And Delay")]
        public static IEnumerator ObsoleteWaitClickAndDelay(string path, float delay = 2f, float timeout = 30f)
        {
            // A fixed 1 s wait comes before the readiness check, then the click, then the optional
            // delay.
            yield return new WaitForSeconds(1f);

            yield return Wait.ObjectEnableAndInteractibleIfButton(path, timeout);
            
            Click(path);

            if(delay > 0f)
            yield return new WaitForSeconds(delay);
        }

        public class ButtonWaitDelayAndClick : ShowHelperBase
        {
            public override AbstractGenerator CreateGenerator(GameObject go)
            {
                return IEnumeratorMethod.Path(go).Float(1f).Float(20f);
            }

            public override bool IsAvailable(GameObject go)
            {
                if (!go)
                {
                    return false;
                }

                IPointerClickHandler clickHandler = go.GetComponent<IPointerClickHandler>();
                return clickHandler != null && go.activeInHierarchy;
            }
        }

        [ShowInEditor(typeof(ButtonWaitDelayAndClick), "Click, Tap/Wait, Delay and Click", true)]
        public static IEnumerator WaitDelayAndClick(string path, float delay = 1f, float timeout = 20f)
        {
            // Waits for the object to be enabled (and interactable if it is a button), then the
            // delay, then the click; the delay is skipped when not positive.
            yield return Wait.ObjectEnableAndInteractibleIfButton(path, timeout);
        
            if(delay > 0f)
            yield return new WaitForSeconds(delay);
        
            Click(path);
        }

        [Obsolete]
        [ShowInEditor(typeof(ObsoleteButtonWaitClickAndDelay), "Click, Tap/Obsolete Wait, Click And Delay if Possible")]
        public static IEnumerator ObsoleteWaitClickAndDelayIfPossible(string path, float delay = 2f, float timeout = 30f)
        {
            yield return new WaitForSeconds(1f);

            // Passes true as the third argument; afterwards ClickIfPossible may skip the click,
            // and the delay runs either way.
            yield return Wait.ObjectEnableAndInteractibleIfButton(path, timeout, true);
            
            ObsoleteButtonWaitClickAndDelay.ClickIfPossible(path);
            
            yield return new WaitForSeconds(delay);
        }

        private class ButtonClickPixels : ShowHelperBase
        {
            public override AbstractGenerator CreateGenerator(GameObject go)
            {
                // Defaults are the current mouse position in whole pixels.
                return VoidMethod.Int((int)Input.mousePosition.x).Int((int)Input.mousePosition.y);
            }

            public override bool IsAvailable(GameObject go)
            {
                if (!go)
                {
                    return false;
                }

                IPointerClickHandler clickHandler = go.GetComponent<IPointerClickHandler>();

                return clickHandler != null && go.activeInHierarchy;
            }
        }

        [ShowInEditor(typeof(ButtonClickPixels), "Click, Tap/Click Pixels")]
        public static void ClickPixels(int x, int y)
        {
            // The object under the pixel is found by UITestUtils and clicked through the same
            // direct handler calls as Click(GameObject).
            GameObject destinationObject = UITestUtils.FindObjectByPixels(x, y);

            if (destinationObject == null)
            {
                Assert.Fail("Cannot click to pixels [" + x + ";" + y + "], couse there are no objects.");
            }

            Click(destinationObject);
        }

        private class ButtonClickPercent : ShowHelperBase
        {
            public override AbstractGenerator CreateGenerator(GameObject go)
            {
                // Mouse position as a fraction of the screen: x=540 on a 1080-wide screen gives
                // 0.5.
                return VoidMethod.Float(Input.mousePosition.x / Screen.width).Float(Input.mousePosition.y / Screen.height);
            }

            public override bool IsAvailable(GameObject go)
            {
                if (!go)
                {
                    return false;
                }

                IPointerClickHandler clickHandler = go.GetComponent<IPointerClickHandler>();

                return clickHandler != null && go.activeInHierarchy;
            }
        }

        [ShowInEditor(typeof(ButtonClickPercent), "Click, Tap/Click Percents")]
        public static void ClickPercents(float x, float y)
        {
            GameObject destinationObject = UITestUtils.FindObjectByPercents(x, y);
            
            if (destinationObject == null)
            {
                Assert.Fail("Cannot click to percents [" + x + ";" + y + "], couse there are no objects.");
            }
            
            Click(destinationObject);
        }

        /// <summary>
        /// Finds the object under the start pixel and drags it from that exact point.
        /// </summary>
        public static IEnumerator DragPixels(Vector2 from, Vector2 to, float time = 1f)
        {
            GameObject go = UITestUtils.FindObjectByPixels(from.x, from.y);

            if (go == null)
            {
                Assert.Fail("Cannot grag object from pixels [" + from.x + ";" + from.y + "], couse there are no objects.");
            }
            
            yield return DragPixels(go, from, to, time);
        }

        public static IEnumerator DragPercents(Vector2 from, Vector2 to, float time = 1f)
        {
            // Fractions become pixels by screen size: (0.5, 0.25) on 1920x1080 gives (960, 270).
            Vector2 startPixel = new Vector2(Screen.width * from.x, Screen.height * from.y);
            Vector2 endPixel = new Vector2(Screen.width * to.x, Screen.height * to.y);
            yield return DragPixels(startPixel, endPixel, time);
        }

        public static IEnumerator DragPixels(GameObject go, Vector2 to, float time = 1f)
        {
            // Requires a RectTransform; the start point comes from GetScrollElement because from
            // is passed as null.
            RectTransform rectTransform = go.transform as RectTransform;
            if (rectTransform == null)
            {
                Assert.Fail("Can't find rect transform on object \"" + go.name + "\"");
            }

            yield return DragPixels(go, null, to, time);

        }

        public static IEnumerator DragPercents(GameObject go, Vector2 to, float time = 1f)
        {

            // Converts the target fraction to screen pixels; the start comes from the object as in
            // the pixel overload.
            yield return DragPixels(go, new Vector2(Screen.width * to.x, Screen.height * to.y), time);

        }

        /// <summary>
        /// Sends a full drag sequence to the drag target GetScrollElement finds for go: begin drag
        /// at the start, one drag event per frame along a straight line, a final drag exactly at
        /// to, then end drag.
        /// </summary>
        public static IEnumerator DragPixels(GameObject go, Vector2? from, Vector2 to, float time = 1f)
        {
            if (!go.activeInHierarchy)
            {
                Assert.Fail("Trying to click to " + go.name + " but it disabled");
            }
            var fromPos = new Vector2();
            // GetScrollElement also supplies a default start position, used whenever from is null.
            GameObject scrollElement = UITestUtils.GetScrollElement(go, out fromPos);

            if (scrollElement == null)
            {
                Assert.Fail("Can't find draggable object for \"" + go.name + "\"");
            }

            if (from.HasValue)
            {
                fromPos = from.Value;
            }

            // The nearest GraphicRaycaster among parents is placed in each event's
            // pointerPressRaycast for handlers that read it.
            GraphicRaycaster raycaster = go.GetComponentInParent<GraphicRaycaster>();

            if (!raycaster)
            {
                Assert.Fail("Can't find GraphicRaycaster object for \"" + go.name + "\"");
            }

            var eventPos = new PointerEventData(EventSystem.current)
            {
                position = fromPos,
                button = PointerEventData.InputButton.Left,
                pointerPressRaycast = new RaycastResult() { module = raycaster }
            };

            ExecuteEvents.Execute(scrollElement, eventPos, ExecuteEvents.beginDragHandler);


            float currentTime = 0f;

            // currentTime/time grows from 0 toward 1, moving the pointer linearly; with time 1 at
            // 60 fps that is about 60 drag events. The loop yields first, so the first drag
            // arrives a frame after begin drag.
            while (currentTime <= time)
            {
                yield return null;
                Vector2 targetPos = Vector2.Lerp(fromPos, to, currentTime / time);

                var dragPos = new PointerEventData(EventSystem.current)
                {
                    button = PointerEventData.InputButton.Left,
                    position = targetPos,
                    pointerPressRaycast = new RaycastResult() { module = raycaster }
                };

                ExecuteEvents.Execute(scrollElement, dragPos, ExecuteEvents.dragHandler);

                currentTime += Time.deltaTime;
            }

            // The final event lands exactly on to, since the loop can stop short of t = 1.
            var finalDragPos = new PointerEventData(EventSystem.current)
            {
                button = PointerEventData.InputButton.Left,
                position = to,
                pointerPressRaycast = new RaycastResult() { module = raycaster }
            };

            ExecuteEvents.Execute(scrollElement, finalDragPos, ExecuteEvents.dragHandler);

            ExecuteEvents.Execute(scrollElement, finalDragPos, ExecuteEvents.endDragHandler);

        }

        public static IEnumerator DragPixels(string path, Vector2 to, float time = 1f)
        {
            // Inactive objects are found too; the core overload then rejects them.
            GameObject go = UITestUtils.FindAnyGameObject(path);

            if (go == null)
            {
                Assert.Fail("Cannot grag object " + path + ", couse there are not exist.");
            }
            
            yield return DragPixels(go, to, time);
        }

        public static IEnumerator DragPercents(string path, Vector2 to, float time = 1f)
        {
            // Converts the target fraction to pixels by screen size before the pixel overload.
            yield return DragPixels(path, new Vector2(Screen.width * to.x, Screen.height * to.y), time);
        }

        private class ScrollToPositionClass : ShowHelperBase
        {
            public override AbstractGenerator CreateGenerator(GameObject go)
            {
                ScrollRect rect = go.GetComponent<ScrollRect>();
                
                // Defaults: path, the rect's current normalized position (so the default scroll
                // does not move), 1 s animation, 2 s timeout, scaled time.
                return IEnumeratorMethod.Path(go).Float(rect.normalizedPosition.x).Float(rect.normalizedPosition.y).Float(1f).Float(2f).Bool(false);
            }

            public override bool IsAvailable(GameObject go)
            {
                if (go == null)
                {
                    return false;
                }

                ScrollRect rect = go.GetComponent<ScrollRect>();

                // Needs a ScrollRect on the selected object itself, while ScrollToPosition also
                // accepts one on a parent.
                return rect != null;
            }
        }

        [ShowInEditor(typeof(ScrollToPositionClass), "Click, Tap/Scroll To Position")]
        public static IEnumerator ScrollToPosition(string path, float horizontalPosition = 0f, float verticalPosition = 0f, float animationDuration = 1f, float timeout = 2f, bool ignoreTimeScale = false)
        {
            GameObject go = UITestUtils.FindEnabledGameObjectByPath(path);

            ScrollRect scrollRect = null; 
            // Waits for a ScrollRect on the object or one of its parents.
            yield return Wait.WaitFor(() =>
            {
                scrollRect = go.GetComponentInParent<ScrollRect>();
                
                if (scrollRect != null)
                {
                    return new WaitResults.WaitSuccess();
                }
                else
                {
                    return new WaitResults.WaitFailed("can't find scroll rect durin timeout for object: " + path);
                }
            }, timeout, false, ignoreTimeScale);

            float currentTime = 0f;
            
            // The start is read after the wait; normalized positions run from 0 to 1 on each axis.
            var currentPos = scrollRect.normalizedPosition;
            
            var newPos = new Vector2(horizontalPosition, verticalPosition);
            // Linear move over animationDuration: from (0,1) to (0,0) over 1 s sits near (0,0.5)
            // half way. A duration of 0 or less skips the loop.
            while (currentTime < animationDuration)
            {
                Vector2 targetPos = Vector2.Lerp(currentPos, newPos, currentTime / animationDuration);
                
                scrollRect.normalizedPosition = targetPos;
                
                currentTime += Time.deltaTime;
                
                yield return null;
            }

            // The final assignment lands exactly on the target, which the loop stops short of.
            scrollRect.normalizedPosition = newPos;
        }

        private class DragPercentsClass : ShowHelperBase
        {
            public override AbstractGenerator CreateGenerator(GameObject go)
            {
                // Default start and end are both the object's centre as fractions of the first
                // found camera's pixel size, so the default drag has zero length and lasts 1 s.
                var rectCenter = UITestUtils.CenterPointOfObject(go.GetComponent<RectTransform>());

                var camera = GameObject.FindObjectOfType<Camera>();
                
                rectCenter.x = rectCenter.x/camera.pixelWidth;
                rectCenter.y = rectCenter.y/camera.pixelHeight;
                
                return VoidMethod.Path(go).Float(rectCenter.x).Float(rectCenter.y).Float(rectCenter.x).Float(rectCenter.y).Float(1f);
            }

            public override bool IsAvailable(GameObject go)
            {
                if (go == null)
                {
                    return false;
                }

                Vector2 fromPos;
                // Offered only when GetScrollElement finds a drag target for the object.
                GameObject scrollElement = UITestUtils.GetScrollElement(go, out fromPos);

                return scrollElement != null;
            }
        }

        [ShowInEditor(typeof(DragPercentsClass), "Click, Tap/Drag percents")]
        public static IEnumerator DragPercents(string path, float fromPercentX, float fromPercentY,
            float toPercentX, float toPercentY, float time = 1F)
        {
            GameObject go = UITestUtils.FindEnabledGameObjectByPath(path);
            // Fractions are scaled by the first Camera found, whose pixel size is its viewport,
            // not by Screen as in the Vector2 overloads.
            Camera anyCamera = GameObject.FindObjectOfType<Camera>();
            yield return DragPixels(go,
                new Vector2(anyCamera.pixelWidth * fromPercentX,
                    anyCamera.pixelHeight * fromPercentY),
                new Vector2(anyCamera.pixelWidth * toPercentX,
                    anyCamera.pixelHeight * toPercentY),
                    time);
        }

        //INPUT

        public static void SetText(GameObject go, string text)
        {
            // Replaces the whole text; the object needs an InputField.
            InputField field = go.GetComponent<InputField>();

            if (field == null)
            {
                Assert.Fail("Cannot set text to object " + go.name + ", couse his have not InputField component.");
            }

            field.text = text;
        }

        private class SetTextClass : ShowHelperBase
        {
            public override AbstractGenerator CreateGenerator(GameObject go)
            {
                // Default is the field's current text.
                return VoidMethod.String(go.GetComponent<InputField>().text);
            }

            public override bool IsAvailable(GameObject go)
            {
                if(!go)
                {
                    return false;
                }

                return go.GetComponent<InputField>() != null;
            }
        }

        [ShowInEditor(typeof(SetTextClass), "Set Text")]
        public static void SetText(string path, string text)
        {
            // FindAnyGameObject also returns inactive objects, and SetText does not check
            // activity.
            GameObject go = UITestUtils.FindAnyGameObject(path);

            SetText(go, text);
        }

        public static void AppendText(GameObject go, string text)
        {
            InputField field = go.GetComponent<InputField>();

            if (field == null)
            {
                Assert.Fail("Cannot set text to object " + go.name + ", couse his have not InputField component.");
            }

            // Adds to the end of the existing text instead of replacing it.
            field.text += text;
        }

        private class AppendTextClass : ShowHelperBase
        {
            public override AbstractGenerator CreateGenerator(GameObject go)
            {
                return VoidMethod.String(go.GetComponent<InputField>().text);
            }

            public override bool IsAvailable(GameObject go)
            {
                if(!go)
                {
                    return false;
                }

                return go.GetComponent<InputField>() != null;
            }
        }

        [ShowInEditor(typeof(AppendTextClass), "Set text")]
        public static void AppendText(string path, string text)
        {
            // Looks the object up through Check.IsExist rather than UITestUtils.
            GameObject go = Check.IsExist(path);

            AppendText(go, text);
        }

#endregion
    }
}
