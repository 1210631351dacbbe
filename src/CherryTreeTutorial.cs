/*
 * Runs the gold shop cherry tutorial as a static coroutine. It disables UI input, logs an FTUE
 * start event, puts the tree into tutorial mode, moves the cherry module to the top of the shop,
 * then shows each step of TM's cherryTreeTutorial in order. Each step prefab fades in over 0.2 s,
 * plays its Tip animation, waits for its interaction, fades out and is destroyed. A Button step
 * waits for a click on the prefab's own button. A UIButton step waits for the OnCherryHarvested
 * message from CherryTreeDialog. FinishTutorial then records the tutorial as shown, saves, and
 * restores scrolling and input.
 */
using System.Collections;
using System.Collections.Generic;
using SharedCore;
using UnityEngine;
using UnityEngine.UI;

public class CherryTreeTutorial : MonoBehaviour
{
    private static bool _isBlockInputForTutorialInput = false;
    private static GameObject _tutorialStepVisual;
    /// <summary>
    /// Set by the messenger listener when a harvest is reported, and reset before a UIButton step
    /// starts waiting.
    /// </summary>
    private static bool _cherryCollected = false;
    
    private static IEnumerator _tutorialCoroutine;
    
    private static void OnCherryCollected()
    {
        _cherryCollected = true;
    }

    /// <summary>
    /// All state lives in static fields, so it is shared by every run.
    /// </summary>
    public static IEnumerator Run(Transform tutorialParent)
    {
        ControlAssistant.main.DisableUIInput();
        MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<FtueEventMonitor>(
            FtueEventMonitor.FtueEventArgs.Create(
                "CherryShop",
                CharmKingEventMonitor.EventActionType.Start,
                null, 1,
                (MonoSingleton<ApiManager>.Instance.CurrentLevel -1)
            )
        );
        Messenger.Broadcast("MessengerEvents.GoldShopDisableGoldShopScrolling");
        CherryTree.Instance.IsInTutorial = true;
        CherryTree.Instance.StartFTETutorial();
        yield return null;

        Messenger.Broadcast("MessengerEvents.GoldShopSetCherryModuleAsFirst");

        yield return new WaitForSeconds(1); // some buffer for the scroll to execute

        TM.Desc ctt = MonoSingleton<TM>.Instance.cherryTreeTutorial;

        // Scrolling is disabled a second time after the scroll to the cherry module and the
        // one-second buffer.
        Messenger.Broadcast("MessengerEvents.GoldShopDisableGoldShopScrolling");

        // Registered once before the loop and removed only inside a UIButton step, so the flag
        // keeps catching harvests until then.
        Messenger.AddListener("MessengerEvents.CherryTree.OnCherryHarvested", OnCherryCollected);

        // contained dialog with animations in content, show all steps in line
        for (int i = 0; i < ctt.steps.Count; i++)
        {
            var step = ctt.steps[i];
            _tutorialStepVisual = GameObject.Instantiate(step.prefab);
            Debug.LogFormat("<color=yellow> CHERRY Tutorial show step = </color>" + (i + 1) + " out of " + ctt.steps.Count);
            _tutorialStepVisual.transform.SetParent(tutorialParent, false);
            CanvasGroup canvasGroup = _tutorialStepVisual.GetComponent<CanvasGroup>();
            // The prefab root must carry a CanvasGroup. Alpha starts at 0 so the step does not
            // appear before its fade.
            canvasGroup.alpha = 0f;

            AudioAssistant.Shot("Dialog"); 

            var t = 0f;
            const float fadeDuration = .2f;
            // Alpha is t divided by 0.2, clamped by Lerp. At 60 fps the fade takes about 12
            // frames.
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
            
            // Interactions other than Button and UIButton have no case here, so such a step fades
            // out straight after its tip.
            switch (step.interaction)
            {
                case TM.Interaction.Button:
                    {
                        ControlAssistant.main.EnableUIInput();
                        Button stepVisualContentButton = _tutorialStepVisual.GetComponentInChildren<Button>();
                        if (stepVisualContentButton != null)
                        {
                            // The lambda clears the wait local to this step.
                            stepVisualContentButton.onClick.AddListener(() => wait = false);
                        }

                        while (wait) { yield return null; }

                        ControlAssistant.main.DisableUIInput();
                    }
                    break;
                case TM.Interaction.UIButton:
                    {
                        ControlAssistant.main.EnableUIInput();
                        // Clearing the flag first stops a harvest reported during an earlier step
                        // from ending this step at once.
                        _cherryCollected = false;
                        while (!_cherryCollected) { yield return null; }
                        Messenger.RemoveListener("MessengerEvents.CherryTree.OnCherryHarvested", OnCherryCollected);

                        yield return null;
                        // One frame after the harvest, a timer update is broadcast before input is
                        // locked again.
                        Messenger.Broadcast(CherryTree.OnUpdateCherryTimer);
                        
                        ControlAssistant.main.DisableUIInput();
                    }
                    break;
            }

            // hide
            t = 0f;
            while (t<fadeDuration)
            {
                t += Time.deltaTime;
                // Unity's overloaded bool test skips a CanvasGroup that has already been
                // destroyed.
                if (canvasGroup)
                {
                    canvasGroup.alpha = Mathf.Lerp(1f, 0f, t / fadeDuration);
                }
                yield return null;
            }

            GameObject.Destroy(_tutorialStepVisual);

            // The check is tied to index 2, not to the last step, so the order of the step list
            // decides when this wait applies.
            if (i == 2) // special wait at last step so the player can see the fun
            {
                while (CherryTree.Instance.ViewState == CherryTree.State.Harvestable) { yield return null; } // wait until tree has been collected
            
            }
        }
        Messenger.Broadcast("MessengerEvents.GoldShopSetCherryModuleNotFirst");
        MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<FtueEventMonitor>(
            FtueEventMonitor.FtueEventArgs.Create(
                "CherryShop",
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
    /// Can also be called outside Run. The visual check removes any step still on screen at that
    /// moment.
    /// </summary>
    public static void FinishTutorial()
    {
        MonoSingleton<ApiManager>.main.IsCherryModuleTutorialDisplayed = true;

        CherryTree.Instance.IsInTutorial = false;

        MonoSingleton<ApiManager>.main.Save();

        if (_tutorialStepVisual != null) { GameObject.Destroy(_tutorialStepVisual); }
        Messenger.Broadcast("MessengerEvents.GoldShopEnableGoldShopScrolling");
        ControlAssistant.main.EnableUIInput();
    }
}
