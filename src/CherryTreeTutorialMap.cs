/*
 * Runs the map version of the cherry tutorial as a static coroutine, logged under its own FTUE
 * name and read from TM's cherryTreeTutorialMap. It locks UI input and marks the tree as in
 * tutorial. After a one-second buffer it shows each step in order. For the first two steps, the
 * prefab is placed under tutorialParent and its darkener is aimed at the named target. Every step
 * fades in over 0.2 s, plays its Tip animation, waits if it is a Button step, then fades out and
 * is destroyed. FinishTutorial records the map tutorial as shown, saves and restores input. Unlike
 * the shop version, it neither disables nor restores scrolling.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SharedCore;
using UnityEngine;
using UnityEngine.UI;

public class CherryTreeTutorialMap : MonoBehaviour
{
    private static bool _isBlockInputForTutorialInput = false;
    private static GameObject _tutorialStepVisual;
    private static bool _cherryCollected =false;

    private static IEnumerator _tutorialCoroutine;

    private static void OnCherryCollected()
    {
        _cherryCollected = true;
    }

    public static IEnumerator Run(Transform tutorialParent)
    {
        ControlAssistant.main.EnableUIInput(false);  

      
        MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<FtueEventMonitor>(
            FtueEventMonitor.FtueEventArgs.Create(
                "CherryPLF",
                CharmKingEventMonitor.EventActionType.Start,
                null, 1,
                (MonoSingleton<ApiManager>.Instance.CurrentLevel -1)
            )
        );
        CherryTree.Instance.IsInTutorial = true;
      
        yield return new WaitForSeconds(1); // some buffer for the scroll to execute
        
        TM.Desc ctt = MonoSingleton<TM>.Instance.cherryTreeTutorialMap;

        Messenger.AddListener("MessengerEvents.CherryTree.OnCherryHarvested", OnCherryCollected);

        // contained dialog with animations in content, show all steps in line
        for (int i = 0; i < ctt.steps.Count; i++)
        {
            var step = ctt.steps[i];
            _tutorialStepVisual = GameObject.Instantiate(step.prefab);
            Debug.LogFormat("<color=yellow> CHERRY Tutorial MAP show step = </color>" + (i + 1) + " out of " + ctt.steps.Count);
            CanvasGroup canvasGroup = _tutorialStepVisual.GetComponent<CanvasGroup>();
            canvasGroup.alpha = 0f;

            // Only indices 0 and 1 are parented to tutorialParent; later steps stay where
            // Instantiate leaves them.
            if (i == 0)
            {
                _tutorialStepVisual.transform.SetParent(tutorialParent, false);
                // This sets the world position, not the local position, to the origin.
                _tutorialStepVisual.transform.position = Vector3.zero;

                // The two yields place the targeting and the darkener refresh on separate frames
                // after the move.
                yield return null;
                TutorialHelper.TargetDarkenerPosition(_tutorialStepVisual, "cherry_ftue_step3_target", true);
                yield return null;
                TutorialHelper.RefreshDarkenerAfterMove(_tutorialStepVisual);
            }
            else if (i == 1)
            {
                _tutorialStepVisual.transform.SetParent(tutorialParent, false);
                _tutorialStepVisual.transform.position = Vector3.zero;

                yield return null;
                TutorialHelper.TargetDarkenerPosition(_tutorialStepVisual, "cherry_ftue_step3_target", true);
                yield return null;
                TutorialHelper.RefreshDarkenerAfterMove(_tutorialStepVisual);
            }

            AudioAssistant.Shot("Dialog");

            var t = 0f;
            const float fadeDuration = .2f;
            while (t < fadeDuration)
            {
                t += Time.deltaTime;
                canvasGroup.alpha = Mathf.Lerp(0f, 1f, t / fadeDuration);
                yield return null;
            }

            Animator tutorialStepVisualAnimator = _tutorialStepVisual.GetComponentInChildren<Animator>();
            if (tutorialStepVisualAnimator != null)
            {
                tutorialStepVisualAnimator.Play("Tip");
            }
            yield return null;
            
            // listen for tutorial step completion
            bool wait = true;
            // Only Button is handled, so any other interaction, including UIButton, fades out
            // straight after the tip.
            switch (step.interaction)
            {
                case TM.Interaction.Button:
                {
                    ControlAssistant.main.EnableUIInput(true);
                    Button stepVisualContentButton = _tutorialStepVisual.GetComponentInChildren<Button>();
                        if (stepVisualContentButton != null)
                        {
                            stepVisualContentButton.onClick.AddListener(() => wait = false);
                        }

                        while (wait) { yield return null; }

                        ControlAssistant.main.EnableUIInput(false);
                }
                    break;
            }
            // hide
            t = 0f;
            // The CanvasGroup is tested with Unity's overloaded bool, so a destroyed one is
            // skipped.
            while (t<fadeDuration)
            {
                t += Time.deltaTime;
                if (canvasGroup)
                {
                    canvasGroup.alpha = Mathf.Lerp(1f, 0f, t / fadeDuration);
                }
                yield return null;
            }

            GameObject.Destroy(_tutorialStepVisual);
        }

        MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<FtueEventMonitor>(
            FtueEventMonitor.FtueEventArgs.Create(
                "CherryPLF",
                CharmKingEventMonitor.EventActionType.End,
                null, 1,
                (MonoSingleton<ApiManager>.Instance.CurrentLevel -1)
            )
        );
        FinishTutorial();
    }

    public static bool IsActive()
    {
        return _tutorialCoroutine != null;
    }

    /// <summary>
    /// Restores only input, because Run never turns scrolling off.
    /// </summary>
    public static void FinishTutorial()
    {
        MonoSingleton<ApiManager>.main.IsCherryModuleMapTutorialDisplayed = true;
        CherryTree.Instance.IsInTutorial = false;
        MonoSingleton<ApiManager>.main.Save();
        if (_tutorialStepVisual != null) { GameObject.Destroy(_tutorialStepVisual); }

        ControlAssistant.main.EnableUIInput();    // re-enable touch input
    }
}
