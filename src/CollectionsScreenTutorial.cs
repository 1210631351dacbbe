/*
 * Runs the multi-step tutorial on the collections screen. It marks the map and screen tutorials
 * and the level-up FTUE as seen, selects the default style and grants a style. It then waits until
 * the CollectionsScreen dialog is current and idle, and plays each configured step in order. Each
 * step instantiates its prefab under the "UITutorial" object, fades it in, waits for input
 * specific to that step, fades it out and destroys it. IsTutorialActive is true from the start of
 * Run until it finishes or aborts, and IsActive reports that value.
 */
using System.Collections;
using UnityEngine;

public class CollectionsScreenTutorial : MonoBehaviour
{
    private static bool _isBlockInputForTutorialInput;
    private static GameObject _instantiatedPrefab;
    private static bool IsTutorialActive;

    private static void SetDataToExpectedState()
    {
        if(StylesAssistant.HasInstance() == false)
        {
            Log.Error("!StylesAssistant.HasInstance()");
            return;
        }

        StylesAssistant.Instance.SelectDefaultStyle();
        StylesAssistant.Instance.GrantStyleForFTUE();
    }

    public static void MarkAsSeen()
    {
        // Marking this tutorial also sets the map tutorial's flag, so finishing here leaves both
        // flagged.
        CollectionsMapTutorial.MarkAsSeen();

        MonoSingleton<ApiManager>.main.IsCollectionScreenTutorialDisplayed = true;
        MonoService<LevelUpManager>.Instance.MarkFTUESeen();
        // Unlike CollectionsMapTutorial.MarkAsSeen this persists with Save, after all three flags
        // are set.
        MonoSingleton<ApiManager>.main.Save();
    }

    public static IEnumerator Run(RectTransform styleToHighlight)
    {
        // Set before the first yield so IsActive is already true while Run waits for the screen.
        IsTutorialActive = true;
        MarkAsSeen();
        SetDataToExpectedState();

        // Keeps waiting while the current dialog is anything other than CollectionsScreen or any
        // tween or animation is still running.
        yield return new WaitWhile(() => UIAssistant.Instance.CurrentDialogName != nameof(CollectionsScreen) || UIAssistant.IsAnyTweenOrAnimations());

        ControlAssistant.main.EnableUIInput(false);

        TM.Desc tutorials = MonoSingleton<TM>.Instance.ClaudeCollectionScreenTutorial;
        if ((tutorials == null) || (tutorials.steps == null) || (tutorials.steps.Count < 1))
        {
            Log.Error("Can't start Collections map tutorial. Steps collections is empty or null");
            ControlAssistant.main.EnableUIInput(true);
            // The early exit restores input and clears the active flag, as the normal end of Run
            // does.
            IsTutorialActive = false;
            yield break;
        }

        yield return DoTutorialStepsInSequence(tutorials, styleToHighlight);

        // Runs only after every step has completed, so the level-up FTUE is attempted once the
        // tutorial is over.
        MonoService<LevelUpManager>.Instance.TryShowFTUE(true);

        IsTutorialActive = false;
    }

    private static IEnumerator DoTutorialStepsInSequence(TM.Desc tutorials, RectTransform styleToHighlight)
    {
        for (int i = 0; i < tutorials.steps.Count; i++)
        {
            TM.Step step = tutorials.steps[i];
            string tutorialCanvasTag = "UITutorial";

            _instantiatedPrefab = Instantiate(step.prefab);
            // A failed instantiation skips just this step; continue moves on without changing the
            // input state.
            if(!_instantiatedPrefab)
            {
                Log.Error("Can't instantiate prefab");
                continue;
            }

            _instantiatedPrefab.transform.SetParent(GameObject.FindGameObjectWithTag(tutorialCanvasTag).transform, false);
            _instantiatedPrefab.transform.position = Vector3.zero;
            _instantiatedPrefab.transform.localPosition = Vector3.zero;

            CanvasGroup canvasGroup = _instantiatedPrefab.GetComponent<CanvasGroup>();
            canvasGroup.alpha = 0f;

            yield return null;

            AudioAssistant.Shot("Dialog");

            // The darkener is refreshed after one frame in the hierarchy, and step 0 refreshes it
            // again after a further frame.
            TutorialHelper.UpdateDynamicDarkener(_instantiatedPrefab);
            yield return null;

            // Input is re-enabled before the step's wait, so the player can press OK or equip a
            // style.
            ControlAssistant.main.EnableUIInput(true);

            float fadeDuration = 0.2f;
            // Indices beyond 1 match no case and go straight to the fade-out below without waiting
            // for any input.
            switch (i)
            {
                case 0:
                    {
                        TutorialHelper.UpdateDynamicDarkener(_instantiatedPrefab);

                        yield return FadeIn(canvasGroup, fadeDuration);
                        yield return new WaitForSeconds(0.15f);
                        yield return TalesTutorials.WaitForTutorialOkClicked(_instantiatedPrefab);
                    }
                    break;
                case 1:
                    {
                        if (styleToHighlight == null)
                        {
                            Log.Error("styleToHighlight is null, there are no style to highlight");
                        }
                        else
                        {
                            // When styleToHighlight is null the step still runs, only without
                            // being moved onto a style.
                            TutorialHelper.TargetTutorialPosition(_instantiatedPrefab, styleToHighlight.gameObject, true);
                        }
                        // One frame passes after moving the prefab before the darkener is
                        // refreshed for the new position.
                        yield return null;
                        TutorialHelper.RefreshDarkenerAfterMove(_instantiatedPrefab);

                        yield return FadeIn(canvasGroup, fadeDuration);
                        yield return new WaitForSeconds(0.15f);
                        yield return new WaitUntilMessageReceived("NewStyleEquipped");
                    }
                    break;
            }

            // Input is blocked while the step fades out and re-enabled after the destroy, so it
            // ends each step enabled.
            ControlAssistant.main.EnableUIInput(false);

            yield return FadeOut(canvasGroup, fadeDuration);
            yield return new WaitForSeconds(0.15f);

            if (_instantiatedPrefab)
            {
                Destroy(_instantiatedPrefab);
            }

            ControlAssistant.main.EnableUIInput(true);
        }
    }

    public static bool IsNeedToShowCollectionScreenTutorial()
    {
        // Returns false when no ApiManager exists, and true only when the screen tutorial flag is
        // still unset.
        return MonoSingleton<ApiManager>.main && (MonoSingleton<ApiManager>.main.IsCollectionScreenTutorialDisplayed == false);
    }

    public static bool IsActive()
    {
        return IsTutorialActive;
    }

    public static IEnumerator FadeIn(CanvasGroup canvasGroup, float fadeDuration)
    {
        float t = 0f;

        while (t < fadeDuration)
        {
            t += Time.deltaTime;
            canvasGroup.alpha = Mathf.Lerp(0f, 1f, t / fadeDuration);
            yield return null;
        }

        canvasGroup.alpha = 1f;
    }

    public static IEnumerator FadeOut(CanvasGroup canvasGroup, float fadeDuration)
    {
        float t = 0f;

        while (t < fadeDuration)
        {
            t += Time.deltaTime;
            canvasGroup.alpha = Mathf.Lerp(1f, 0f, t / fadeDuration);
            yield return null;
        }

        canvasGroup.alpha = 0f;
    }
}
