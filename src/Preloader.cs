/*
 * Drives startup loading: it loads the "Game" scene additively but holds back its activation until
 * ApiManager exists, makes it the active scene, waits for UI async loading and then unloads the
 * "Preloader" scene. After game flow is initialised it either requests the map state or, when the
 * current level is 1 or lower, runs the first-time flow that loads level 1 with the tutorial. It
 * then records load time minus time spent in the background, broadcasts PreloadCompleteEvent and
 * loads the tutorial loader scene. Static flags expose load progress to other code.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using SyleRex.TG;
using UnityEngine.UI;

public class Preloader : MonoBehaviour
{
    public static string PreloadCompleteEvent = "PreloadCompleteEvent";

    public string[] waitForMapObj;

    [HideInInspector]
    public bool UseAssetBundleInEditor;

    public GameObject titleCanvas;

    public GameObject SuperAspectCamClear;

    /// <summary>
    /// IsGameAsyncFieldLoaded is false only from the start of loading until UI async loading
    /// finishes.
    /// </summary>
    public static bool IsGameAsyncFieldLoaded = true;
    public static bool IsGameAsyncAllLoaded = true;
    public static bool IsFtue { get; private set; }

    public static bool finishedSceneLoad;

    void Awake ()
    {
        Log.Message("AWAKE FROM THE DEEP!  " + GetType() + "  " + name);

        if (!_performanceMonitor)
        {
            _performanceMonitor = gameObject.AddComponent<PerformanceMonitor>();
        }
    }

    [SerializeField]
    private PerformanceMonitor _performanceMonitor;

    private void Start()
    {
        // The loader, title canvas and clear-camera object are kept alive so they survive the
        // unloading of the Preloader scene.
        DontDestroyOnLoad (gameObject);

        if (titleCanvas)
        {
            DontDestroyOnLoad(titleCanvas);
        }

        if (SuperAspectCamClear)
            DontDestroyOnLoad(SuperAspectCamClear);

        StartCoroutine(LoadAssetsNonBundledRoutine());
    }

    [SerializeField]
    private SharedCore.FiniteStateMachine.State _mapState;

    private IEnumerator LoadAssetsNonBundledRoutine()
    {
        IsGameAsyncFieldLoaded = false;

        AsyncOperation gameLoadAsync = SceneManager.LoadSceneAsync("Game", LoadSceneMode.Additive);
        // Loading begins now, but activation waits until ApiManager has an instance.
        gameLoadAsync.allowSceneActivation = false;

        // Start scene load second, stop on our own time
        yield return new WaitUntil(MonoSingleton<ApiManager>.HasInstance);

        gameLoadAsync.allowSceneActivation = true;
        yield return gameLoadAsync;

        // Waits one frame after the load before looking the scene up and activating it.
        yield return null;

        Scene gameScene = SceneManager.GetSceneByName("Game");

        SceneManager.SetActiveScene(gameScene);

        yield return null;

        Log.Message("Preloader, waiting for... UIAssistant.DoingAsyncLoading");
        while (UIAssistant.DoingAsyncLoading)
        {
            yield return null;
        }

        IsGameAsyncFieldLoaded = true;

        // The spinner is removed on letterboxed screens.
        if (MonoSingleton<MultiResolutionManager>.Instance.spinnerArrows != null)
        {
            if (MonoSingleton<MultiResolutionManager>.Instance.SuperWide)
            {
                Destroy(MonoSingleton<MultiResolutionManager>.Instance.spinnerArrows);
                MonoSingleton<MultiResolutionManager>.Instance.spinnerArrows = null;
            }
        }

        SceneManager.UnloadSceneAsync (SceneManager.GetSceneByName ("Preloader"));

        finishedSceneLoad = true;
        IsGameAsyncAllLoaded = true;

        Log.Message("Preloader, LoadAssetsNonBundledRoutine EXIT OK");

        // Good idea to put this here rather than in level load
        yield return new WaitUntil(() => GameFlowAssistant.IsInit);

        yield return null;

        // Players past level 1 go to the map; everyone else gets the first-time flow.
        if (MonoSingleton<ApiManager>.Instance.CurrentLevel > 1)
        {
            GameFlowAssistant.RequestStateChange(_mapState);
        }
        else
        {
            StartCoroutine(DoFTUE());
        }

        // Startup time not counting the time the app spent in the background.
        TGTraits.Debugging.LoadTime = Time.realtimeSinceStartup - _performanceMonitor.GetPerformanceReport().AppInBackgroundDuration;

        SharedCore.Messenger.Broadcast(PreloadCompleteEvent);

        // must always start after preloader scene has been unloaded
        SceneManager.LoadSceneAsync("TutorialLoader-GameAsync", LoadSceneMode.Additive);

        // The title canvas is destroyed half a second later, after the tutorial loader scene has
        // started loading.
        if (titleCanvas)
        {
            Destroy(titleCanvas, 0.50f);
        }
    }


    /// <summary>
    /// Waits until the named object is active in the hierarchy or the timer runs out; ends at once
    /// if the object is not found.
    /// </summary>
    private IEnumerator ConfirmObject(string objName, float timer)
    {
        GameObject go = GameObject.Find(objName);
        if (go)
        {
            while (timer > 0 && !go.activeInHierarchy)
            {
                timer -= Time.deltaTime;
                yield return null;
            }
        }
    }

    private IEnumerator DoFTUE()
    {
        IsFtue = true;

        // Waits until UI loading is done, no app update is showing, regions are initialised and a
        // session exists.
        yield return new WaitUntil(() =>
        {
            if (!UIAssistant.DoingAsyncLoading &&
                !ApiManager.IsShowingAppUpdate &&
                RegionManager.IsInit &&
                SessionAssistant.main != null)
            {
                return true;
            }

            return false;
        });

        // DO THE FTUE TRICK
        Level.LoadMainMapLevel(1);

        SharedCore.Messenger.Broadcast(MessengerEvents.GameFlow.OnLevelLoadRequest);

        Level.showChallengeDialog = false;
        Level.showTutorial = true;
    }
}
