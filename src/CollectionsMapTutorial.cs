/*
 * Runs a one-step tutorial on the main map. It overlays the step prefab under the object tagged
 * "UITutorial", fades it in, and waits for the collections button message. Then it fades the
 * overlay out and destroys it. Run records an analytics start event, marks the tutorial as seen
 * and grants a style before anything is shown, so the seen flag is saved even when the run aborts
 * later. UI input is switched off around each transition and switched back on at each of Run's
 * exits, including the error exits. FadeIn and FadeOut ramp a CanvasGroup's alpha frame by frame.
 */
using System.Collections;
using UnityEngine;

public class CollectionsMapTutorial : MonoBehaviour
{
    private static bool _isBlockInputForTutorialInput;
    private static GameObject _instantiatedPrefab;
    private static IEnumerator _tutorialCoroutine;

    private static void SetDataToExpectedState()
    {
        if (StylesAssistant.HasInstance() == false)
        {
            Log.Error("!StylesAssistant.HasInstance()");
            return;
        }

        StylesAssistant.Instance.GrantStyleForFTUE();
    }

    public static void MarkAsSeen()
    {
        // Sets the displayed flag and persists it through SaveLocal, so the tutorial counts as
        // seen from the moment Run starts.
        MonoSingleton<ApiManager>.main.IsCollectionMapTutorialDisplayed = true;
        MonoSingleton<ApiManager>.main.SaveLocal();
    }

    public static IEnumerator Run()
    {
        // The last argument is the current level minus one, so at level 5 the event reports 4.
        MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<FtueEventMonitor>(
            FtueEventMonitor.FtueEventArgs.Create(
                "Collectibles",
                CharmKingEventMonitor.EventActionType.Start,
                null,
                1,
                MonoSingleton<ApiManager>.Instance.CurrentLevel - 1)
        );

        MarkAsSeen();
        SetDataToExpectedState();

        // Waits until no dialog is open and no tween or animation is running, so the overlay never
        // appears over another screen mid-transition.
        yield return new WaitUntil(() => UIAssistant.Instance.CurrentDialog == null && UIAssistant.IsAnyTweenOrAnimations() == false);
        ControlAssistant.main.EnableUIInput(false);
        yield return new WaitForSeconds(1f);

        TM.Desc tutorials = MonoSingleton<TM>.Instance.ClaudeMapTutorial;
        // A missing or empty step list aborts the run, and input is re-enabled first so the player
        // is not left locked out.
        if ((tutorials == null) || (tutorials.steps == null) || (tutorials.steps.Count < 1))
        {
            Log.Error("Can't start Collections map tutorial. Steps collections is empty or null");
            ControlAssistant.main.EnableUIInput(true);
            yield break;
        }
                
        // Only the first step is used, even if more are configured.
        TM.Step step = tutorials.steps[0];
        string tutorialCanvasTag = "UITutorial";
        _instantiatedPrefab = Instantiate(step.prefab);
        if (_instantiatedPrefab == null)
        {
            Log.Error("Can't start spawn _tutorialStepVisual prefab");
            ControlAssistant.main.EnableUIInput(true);
            yield break;
        }

        // SetParent with false keeps the prefab's local values relative to the new parent.
        // Position is then zeroed in world space and after that in local space, so the local zero
        // is the value that holds.
        _instantiatedPrefab.transform.SetParent(GameObject.FindGameObjectWithTag(tutorialCanvasTag).transform, false);
        _instantiatedPrefab.transform.position = Vector3.zero;
        _instantiatedPrefab.transform.localPosition = Vector3.zero;

        CanvasGroup canvasGroup = _instantiatedPrefab.GetComponent<CanvasGroup>();
        // Starts fully transparent so nothing shows before FadeIn, while the one-frame yield below
        // gives the instance a frame in the hierarchy before the darkener is updated.
        canvasGroup.alpha = 0f;

        yield return null;

        BackgroundDarkener darkenerComponent = _instantiatedPrefab.GetComponentInChildren<BackgroundDarkener>(true);
        if (darkenerComponent == null)
        {
            Log.Error("Can't get darkenerComponent component");

        }
        else
        {
            darkenerComponent.UpdateDarkener();
            darkenerComponent.CheckAutoPositionHole();
        }

        AudioAssistant.Shot("Dialog");
        float fadeDuration = 0.2f;
        yield return FadeIn(canvasGroup, fadeDuration);
        yield return new WaitForSeconds(0.15f);
        yield return null;

        // Input is enabled only now, after the fade, so the player can press the collections
        // button the overlay points at.
        ControlAssistant.main.EnableUIInput(true);

        // Blocks until this message arrives; MainMenuCollectionsButton.OnClick broadcasts it on
        // every click, whether collections are locked or not.
        yield return new WaitUntilMessageReceived("MessengerEvents.LevelUpManager.OnMainMenuCollectionsButtonPressed");

        ControlAssistant.main.EnableUIInput(false);

        yield return FadeOut(canvasGroup, fadeDuration);
        yield return new WaitForSeconds(0.15f);

        if (_instantiatedPrefab)
        {
            Destroy(_instantiatedPrefab);
        }

        ControlAssistant.main.EnableUIInput(true);
    }

    /// <summary>
    /// Reports whether _tutorialCoroutine holds a value; Run itself does not assign it.
    /// </summary>
    public static bool IsActive()
    {
        return _tutorialCoroutine != null;
    }

    /// <summary>
    /// Adds the frame delta each frame, so a 0.2 s fade at 60 fps (about 0.0167 s per frame) takes
    /// about 12 frames. With a zero or negative duration the loop never runs and the final line
    /// sets alpha straight to 1.
    /// </summary>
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

    /// <summary>
    /// Mirror of FadeIn from 1 down to 0; the final assignment guarantees alpha ends at exactly 0
    /// even when the loop does not run.
    /// </summary>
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
