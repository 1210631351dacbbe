/*
 * Singleton that runs two tutorials as coroutines. The map tutorial shows an intro step in
 * DoMapTutorialSequence, then continues from step 1 on TalesManager, waiting for messenger events
 * from the main menu and the tales hub. The task tutorial shows one step per ShowTaleTaskTutorial
 * call. Each step instantiates a prefab, fades its CanvasGroup in, enables UI input only while
 * waiting for the player, then disables input, fades out and destroys the prefab. VaultData flags
 * record whether each tutorial was shown, and ValidateTutorialValuesOnStart brings them in line
 * with the current tale progress.
 */
using System;
using System.Collections;
using I2.Loc;
using SyleRex.TG.Bundles;
using SharedCore;
using UnityEngine;
using UnityEngine.UI;

public class TalesTutorials : MonoSingleton<TalesTutorials>
{
    /// <summary>
    /// True while a map or task tutorial sequence is running.
    /// </summary>
    public bool IsActive;
    /// <summary>
    /// Set by OnHubShown or OnGoToTales and cleared before each wait.
    /// </summary>
    bool _onTaleButtonClicked  = false;
    /// <summary>
    /// Keeps a second intro from starting while one is running.
    /// </summary>
    bool inMapTut;
    /// <summary>
    /// After task step 0, lets later task steps show even though the tales flag is already set;
    /// cleared on scene exit.
    /// </summary>
    bool ShowNextTutorial;

    GameObject _currentVisualStep;
    IEnumerator CurrentTaleStep;
    bool _waitTaskClick;


    public bool TutorialActive() => IsActive;


    /// <summary>
    /// Reconciles the two vault flags with tale progress, saving locally whenever it changes them.
    /// </summary>
    public static void ValidateTutorialValuesOnStart()
    {
        if (MonoService<TalesManager>.Instance == null || MonoService<TalesManager>.Instance.VaultData == null)
        {
            return;            
        }
        
        if (MonoService<TalesManager>.Instance.VaultData.IsMapTutorialDisplayed && MonoService<TalesManager>.Instance.VaultData.IsTalesTutorialDisplayed)
        {
            return;//all fine
        }
        //In case we've got incoherence we will restore the logic below
        if (MonoService<TalesManager>.Instance.VaultData.IsTalesTutorialDisplayed && !MonoService<TalesManager>.Instance.VaultData.IsMapTutorialDisplayed)
        {
            MonoService<TalesManager>.Instance.VaultData.IsMapTutorialDisplayed = true;
            MonoSingleton<ApiManager>.Instance.SaveLocal();
            return;
        }
        else if (MonoService<TalesManager>.Instance.VaultData.IsMapTutorialDisplayed && !MonoService<TalesManager>.Instance.VaultData.IsTalesTutorialDisplayed)
        {
            // Case 2: map shown, tales not, and no progress yet (no progress, or task 0 with
            // chapter 0 or below), so the map flag is cleared.
            if (MonoService<TalesManager>.Instance.CurrentTaleProgress == null
                || (MonoService<TalesManager>.Instance.CurrentTaleProgress != null
                    && MonoService<TalesManager>.Instance.CurrentTaleProgress.TaskId == 0
                    && MonoService<TalesManager>.Instance.CurrentTaleProgress.ChapterId <= 0))
            {
                MonoService<TalesManager>.Instance.VaultData.IsMapTutorialDisplayed = false;
                MonoSingleton<ApiManager>.Instance.SaveLocal();
                return;
             }
        }
        // Reached when both flags are false or case 2 did not return; any progress (for example
        // chapter 0, task 3) marks both tutorials shown.
        if (MonoService<TalesManager>.Instance.CurrentTaleProgress!= null &&
            (MonoService<TalesManager>.Instance.CurrentTaleProgress.ChapterId > 0 || 
             MonoService<TalesManager>.Instance.CurrentTaleProgress.TaskId > 0 ||
             MonoService<TalesManager>.Instance.CurrentTaleProgress.TaleComplete))
        {
            MonoService<TalesManager>.Instance.VaultData.IsMapTutorialDisplayed = true;
            MonoService<TalesManager>.Instance.VaultData.IsTalesTutorialDisplayed = true;
            MonoSingleton<ApiManager>.Instance.SaveLocal();
        }                
    }

    public void TryToShowMapTutorial()
    {
        StartCoroutine(DoMapTutorialSequence());
    }

    public void ShowMapTutorialDebug()
    {
        MonoSingleton<TM>.Instance.StartCoroutine(DoMapTutorialSequence());
    }

    public IEnumerator DoMapTutorialSequence()
    {
        if (inMapTut) yield break;
        inMapTut = true;
        // Waits one frame before reading the current UI.
        yield return null;
        
        bool popui = false;
        var pop = UIAssistant.main.CurrentPopup;
        {
            Dialog topUI;
            // Uses the top popup if one exists and has a name, otherwise the current dialog.
            if (UIAssistant.Instance.isThereAnyPopup() && pop != null && !string.IsNullOrEmpty(pop.Name))
            {
                topUI = pop;
                popui = true;
            }
            else
            {
                topUI = UIAssistant.main.CurrentDialog;
            }
            if (topUI != null)
            {
                // Waits while the top UI's name contains "QuitGame", re-reading the same layer
                // every frame.
                while (topUI != null && topUI.Name.Contains("QuitGame"))
                {
                    topUI = popui ?
                                UIAssistant.main.CurrentPopup :
                                UIAssistant.main.CurrentDialog;
                    yield return null;
                }
            }
        }
        
        IsActive = true;
        // Input stays off through the fade-in so taps cannot reach the step early.
        ControlAssistant.main.DisableUIInput();
        var tutorial = MonoSingleton<TM>.Instance.TaleMapTutorial;
        MonoService<TalesManager>.Instance.SetMapTutorialFinished(false);

        // The analytics level is CurrentLevel - 1.
        MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<FtueEventMonitor>(FtueEventMonitor.FtueEventArgs.Create("Tales", CharmKingEventMonitor.EventActionType.Start, level: MonoSingleton<ApiManager>.Instance.CurrentLevel - 1));

        float fadeDuration = 0.2f;
        {
            // 1. Intro
            var step = tutorial.steps[0];

            string tutorialCanvasTag = "UITutorial";
            
            var stepVisual = Instantiate(step.prefab);
            stepVisual.transform.SetParent(GameObject.FindGameObjectWithTag(tutorialCanvasTag).transform, false);
            
            var canvasGroup = stepVisual.GetComponent<CanvasGroup>();
            canvasGroup.alpha = 0f;
            
            // The first child's first child holds the Animator and the OK button.
            var stepVisualContent = stepVisual.transform.GetChild(0).GetChild(0).gameObject;
            
            AudioAssistant.Shot("Dialog");
            stepVisualContent.GetComponentInChildren<Animator>().Play("Tip");
            
            yield return StartCoroutine(FadeIn(canvasGroup, fadeDuration));

            yield return new WaitForSeconds(0.15f);
            yield return null;
            // Input is enabled only while waiting for the OK click.
            ControlAssistant.main.EnableUIInput();            
            Messenger.Broadcast("MessengerEvents.MapCamera.DisableMapScroll");
            _onTaleButtonClicked = false;
            yield return StartCoroutine(WaitForTutorialOkClicked(stepVisualContent));
            ControlAssistant.main.DisableUIInput();
            yield return StartCoroutine(FadeOut(canvasGroup, fadeDuration));
            yield return new WaitForSeconds(0.15f);
            
            // The remaining steps run on TalesManager, so they are not tied to this coroutine.
            MonoService<TalesManager>.Instance.StartCoroutine(ContinueTutorialFromTalesHub(1));
            
            Destroy(stepVisual);
        }
        // Cleared right after the continuation starts, so the guard covers only the intro.
        inMapTut = false;
    }
    
    private IEnumerator ContinueTutorialFromTalesHub(int fromStep)
    {
        float fadeDuration = 0.2f;
        var tutorial = MonoSingleton<TM>.Instance.TaleMapTutorial;

        for (int i = fromStep; i < tutorial.steps.Count; i++)
        {
            var step = tutorial.steps[i];
            // Step 2 is parented under the object tagged "UI-WidthScaler"; other steps go under
            // "UITutorial".
            string tutorialCanvasTag = i == 2 ? "UI-WidthScaler" : "UITutorial";

            var stepVisual = Instantiate(step.prefab);
            stepVisual.transform.SetParent(GameObject.FindGameObjectWithTag(tutorialCanvasTag).transform, false);

            var canvasGroup = stepVisual.GetComponent<CanvasGroup>();
            canvasGroup.alpha = 0f;

            var stepVisualContent = stepVisual.transform.GetChild(0).GetChild(0).gameObject;
            // Only step 1 plays the dialog sound.
            if(i == 1)
                AudioAssistant.Shot("Dialog");
                
            stepVisualContent.GetComponentInChildren<Animator>().Play("Tip");

            yield return StartCoroutine(FadeIn(canvasGroup, fadeDuration));

            yield return null;
            ControlAssistant.main.EnableUIInput();
            Messenger.Broadcast("MessengerEvents.MapCamera.DisableMapScroll");
            _onTaleButtonClicked = false;

            // Steps other than 1 and 2 fade out as soon as they have faded in, with no wait.
            if (i == 1) // 2. Menu: Find entry to Tale
            {
                // Step 1 waits until the main menu reports the TalesHub screen.
                Messenger.AddListener<string>("MainMenuBottomBarController.OnMainMenuScreenShow", OnHubShown);
                yield return new WaitUntil(() => _onTaleButtonClicked);
            }
            else if (i == 2) // 3. Wait for entry to Tale to be clicked
            {
                // Step 2 waits for any book click in the tales hub.
                Messenger.AddListener<int>("TalesManager.OnTalesHubBookClicked", OnGoToTales);
                yield return new WaitUntil(() => _onTaleButtonClicked);
            }

            ControlAssistant.main.DisableUIInput();
            yield return StartCoroutine(FadeOut(canvasGroup, fadeDuration));
            Destroy(stepVisual);
        }
        // After the last step, map scrolling and input are restored and the sequence is marked
        // inactive.
        Messenger.Broadcast("MessengerEvents.MapCamera.EnableMapScroll");
        ControlAssistant.main.EnableUIInput();
        IsActive = false;
        MonoService<TalesManager>.Instance.SetMapTutorialFinished(false);
    }
    
    private void OnHubShown(string menu)
    {
        // Only TalesHub sets the flag and removes the listener.
        if (menu == "TalesHub")
        {
            _onTaleButtonClicked = true;
            Messenger.RemoveListener<string>("MainMenuBottomBarController.OnMainMenuScreenShow", OnHubShown);
        }
    }

    private void OnGoToTales(int taleId)
    {
        _onTaleButtonClicked = true;
        // The listener removes itself, so each wait needs a fresh AddListener.
        Messenger.RemoveListener<int>("TalesManager.OnTalesHubBookClicked", OnGoToTales);
    }
    
    public void ShowTaleTaskTutorial(int step)
    {
        // Runs only while the tales tutorial is unshown, or after step 0 has set ShowNextTutorial.
        if (!MonoService<TalesManager>.Instance.VaultData.IsTalesTutorialDisplayed || ShowNextTutorial)
        {
            if (step == 0)
            {
                // Step 0 sets both vault flags and saves, so a later session does not show the
                // tutorials again.
                ShowNextTutorial = true;
                MonoService<TalesManager>.Instance.VaultData.IsTalesTutorialDisplayed = true;
                MonoService<TalesManager>.Instance.VaultData.IsMapTutorialDisplayed = true;
                MonoSingleton<ApiManager>.Instance.Save();
            }             
            
            // Stops the running step and destroys its visual before the new step starts.
            if (CurrentTaleStep != null)
            {
                StopCoroutine(CurrentTaleStep);
                CurrentTaleStep = null;
                if (_currentVisualStep != null)
                {
                    Destroy(_currentVisualStep);
                    _currentVisualStep = null;
                }
            }
                    
            CurrentTaleStep = TaskTutorialRoutine(step);    
            StartCoroutine(CurrentTaleStep);
        }
    }
    
    private IEnumerator TaskTutorialRoutine(int id)
    {
        // Example: a balance of 0 at step 0 becomes 1, and the scene UI is told to refresh.
        if (id == 0 && MonoSingleton<ApiManager>.Instance.ScrollBalance == 0)
        {
            MonoSingleton<ApiManager>.Instance.ScrollBalance++;
            Messenger.Broadcast(TalesManager.Events.OnUpdateSceneUI);
        }

        IsActive = true;
        ControlAssistant.main.DisableUIInput();

        float fadeDuration = 0.2f;
        var tutorial = MonoSingleton<TM>.Instance.TaleTasksTutorial;
        var step = tutorial.steps[id];
        
        // Sorting is changed for the step and reset after the fade-out.
        Messenger.Broadcast("MainMenuBottomBarController.OnSetSortingForTales");

        _currentVisualStep = Instantiate(step.prefab);
        // Task steps are parented to TalesSceneUI rather than a tagged canvas.
        _currentVisualStep.transform.SetParent(TalesSceneUI.Instance.transform, false);
            
        var canvasGroup = _currentVisualStep.GetComponent<CanvasGroup>();
        canvasGroup.alpha = 0f;

        var stepVisualContent = _currentVisualStep.transform.GetChild(0).GetChild(0).gameObject;
        AudioAssistant.Shot("Dialog");

        // true lets the search include inactive children.
        var animator = stepVisualContent.GetComponentInChildren<Animator>(true);
        animator.Play("Tip");

        yield return StartCoroutine(FadeIn(canvasGroup, fadeDuration));

        yield return null;

        _waitTaskClick = false;
        if (id == 0) //show Button
        {
            ControlAssistant.main.EnableUIInput();
            // Step 0 waits for the task-clicked broadcast from TaleTaskButton.
            Messenger.AddListener<TaleTaskButton>(TalesManager.Events.OnCurrentTaleTaskButtonClicked, OnTutorialClick);
            yield return new WaitUntil(() => _waitTaskClick);
            // The start event with a one-scroll reward is sent only when WasMapTutorialLeveledOver
            // is set.
            if (MonoService<TalesManager>.Instance.VaultData.WasMapTutorialLeveledOver)
            {
                MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<FtueEventMonitor>(FtueEventMonitor.FtueEventArgs.Create("Tales", CharmKingEventMonitor.EventActionType.Start,
                    new RewardData[] { new RewardData(RewardType.scrolls, 1) }, level: MonoSingleton<ApiManager>.Instance.CurrentLevel - 1));
            }
            ControlAssistant.main.DisableUIInput();
        }
        else if (id == 1) //show reward popup
        {
            ControlAssistant.main.EnableUIInput();
            yield return StartCoroutine(WaitForTutorialOkClicked(stepVisualContent));
            
            // Step 1 ends the FTUE analytics after OK is pressed.
            MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<FtueEventMonitor>(FtueEventMonitor.FtueEventArgs.Create("Tales", CharmKingEventMonitor.EventActionType.End, level: MonoSingleton<ApiManager>.Instance.CurrentLevel - 1));
            ControlAssistant.main.DisableUIInput();
        }

        // Fade OUT and finally destroy it
        yield return StartCoroutine(FadeOut(canvasGroup, fadeDuration));
        
        Messenger.Broadcast("MainMenuBottomBarController.OnResetSortingForTales");
        // Unity's null check skips a visual that is already destroyed.
        if (_currentVisualStep)
            Destroy(_currentVisualStep);

        IsActive = false;
        ControlAssistant.main.EnableUIInput();
    }
    
    private void OnTutorialClick(TaleTaskButton b)
    {
        _waitTaskClick = true;
        Messenger.RemoveListener<TaleTaskButton>(TalesManager.Events.OnCurrentTaleTaskButtonClicked, OnTutorialClick);
    }
    
    public static IEnumerator WaitForTutorialOkClicked(GameObject stepVisualContent)
    {
        // A null content object ends the wait at once.
        if (stepVisualContent != null)
        {
            bool wait = true;
            // Waits on the first Button found, inactive ones included, through a captured local.
            stepVisualContent.GetComponentInChildren<Button>(true).onClick.AddListener(() => { wait = false; });
            while (wait)
            {
                yield return null;
            }
        }
    }

    /// <summary>
    /// Fades alpha from 0 to 1 over fadeDuration seconds; for example 0.2 s takes about 12 frames
    /// at 60 fps.
    /// </summary>
    public static IEnumerator FadeIn(CanvasGroup canvasGroup, float fadeDuration)
    {
        float t = 0f;
        while (t < fadeDuration)
        {
            t += Time.deltaTime;
            canvasGroup.alpha = Mathf.Lerp(0, 1, t / fadeDuration);
            yield return null;
        }

        // Also covers a fadeDuration of 0 or less, where the loop does not run.
        canvasGroup.alpha = 1f;
    }
        
    public static IEnumerator FadeOut(CanvasGroup canvasGroup, float fadeDuration)
    {
        float t = 0f;
        while (t < fadeDuration)
        {
            t += Time.deltaTime;
            canvasGroup.alpha = Mathf.Lerp(1, 0, t / fadeDuration);
            yield return null;
        }

        // Also covers a fadeDuration of 0 or less, where the loop does not run.
        canvasGroup.alpha = 0f;
    }
    
    void OnTaleSceneExit()
    {
        // Leaving the tale scene or opening a non-tale screen stops later task steps from being
        // shown.
        ShowNextTutorial = false;
    }
    void OnEnable()
    {
        // Both listeners are removed in OnDisable.
        Messenger.AddListener(TalesManager.Events.OnTaleSceneExit, OnTaleSceneExit);
        Messenger.AddListener("MainMenuTaleButton.OnNonTaleScreenShown", OnTaleSceneExit); // additional events sequence
    }
    
    void OnDisable()
    {
        Messenger.RemoveListener(TalesManager.Events.OnTaleSceneExit, OnTaleSceneExit);
        Messenger.RemoveListener("MainMenuTaleButton.OnNonTaleScreenShown", OnTaleSceneExit);
    }
}
