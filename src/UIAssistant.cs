/*
 * Central UI controller. It keeps a stack of shown dialogs, loads their panels from Resources,
 * asset bundles or the scene, and switches panel visibility as dialogs are shown or hidden. Awake
 * sets the singleton, fills the panel-name lookup and subscribes to messenger events; Start then
 * runs the automatic async and sync panel loads. ShowDialog pushes onto _stack, loads any missing
 * panels through LoadAndWaitMissingDialogPanels, shows the dialog's panels and hides the rest;
 * HideDialog removes the dialog from the stack and hides its panels. Static click throttling and
 * the animation, tween and loading counters let other code gate input and wait for the UI to
 * settle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SyleRex.TG;
using UnityEngine;
using UnityEngine.UI;

//UIAssistant manages all kinds of UI stuff
public class UIAssistant : MonoBehaviour
{
    /// <summary>
    /// Selects which lockout CanClick checks. Local uses the per-dialog time in DialogTimeouts,
    /// Global uses the shared time that every click sets, and None is never blocked.
    /// </summary>
    public enum ButtonInteractionsType
    {
        None = -1,
        Local,
        Global,
    }
    

    /// <summary>
    /// Copied to Input.multiTouchEnabled once in Awake, so changing it later has no effect unless
    /// it is applied again.
    /// </summary>
    public bool IsMultiTouchEnabled;

    /// <summary>
    /// Seconds a dialog stays blocked after a Click that uses LocalTimeout; Global clicks use
    /// GlobalTimeout for the dialog instead.
    /// </summary>
    public float LocalTimeout = 2f;
    /// <summary>
    /// Seconds added to Time.time for the shared lockout on every click, whatever timeout the
    /// caller passed for the dialog itself.
    /// </summary>
    public float GlobalTimeout = 1.5f;

    /// <summary>
    /// Per dialog name, the Time.time before which Local clicks are refused. Entries are created
    /// lazily at 0, so the first click on a dialog is allowed.
    /// </summary>
    public Dictionary<string, float> DialogTimeouts = new Dictionary<string, float>();

    private float _localTimeoutValue;
    /// <summary>
    /// Time.time before which Global clicks are refused; only ClickInternal sets it.
    /// </summary>
    private float _globalTimeoutValue;

    /// <summary>
    /// Singleton reference assigned in Awake. Instance returns it, and the static click methods
    /// treat null as no throttling at all.
    /// </summary>
    public static UIAssistant main;

    /// <summary>
    /// Configured dialogs. Each lists panel names, a loading type, a priority and a UI root tag
    /// used to find the parent when panels are instantiated.
    /// </summary>
    public List<Dialog> Dialogs = new List<Dialog>();

    /// <summary>
    /// Parent for loaded panels and the success banner. The load helpers overwrite it with the
    /// object tagged with the loading dialog's UIRootTag, so it holds the last root used.
    /// </summary>
    public GameObject _parentCanvas;

    public Camera UICamera;

    /// <summary>
    /// Messenger event names that carry a DialogPanel. Awake subscribes to both to keep
    /// ActivePanels and ActivePanelsNames in step with what is on screen.
    /// </summary>
    public static string OnPanelShown = "UIAssistant.OnPanelShown";
    public static string OnPanelHidden = "UIAssistant.OnPanelHidden";


    #region CONSTANTS	
	
    /// <summary>
    /// Decides how a dialog's panels get loaded. AUTO_SYNC and AUTO_ASYNC dialogs are loaded at
    /// Start. MANUAL, MANUAL_ASYNC, MANUAL_ASSETBUNDLE, MANUAL_ASSETBUNDLE_ASYNC and
    /// MANUAL_SCENE_OBJECT are handled on demand in LoadAndWaitMissingDialogPanels. NONE is handled
    /// by neither.
    /// </summary>
    public enum LoadingType
    {
        [Tooltip("Do not load object ")]
        NONE = 0,
        [Tooltip("Load object automaticly and sync ")]
        AUTO_SYNC,
        [Tooltip("Load object automaticly and async")]
        AUTO_ASYNC,

        [Tooltip("Load object only manualy, skip automatic initialization")]
        MANUAL,
        [Tooltip("Load object only manualy, skip automatic initialization. Use to mark scene prefabs with this type")]
        MANUAL_SCENE_OBJECT,
        /// <summary>
        /// Loaded on demand from Resources with LoadDialogPanelAsync; the show routine polls until
        /// the panel registers.
        /// </summary>
        MANUAL_ASYNC,
        [Tooltip("Load object only manualy and synchronously from an asset bundle, skip automatic initialization")]
        MANUAL_ASSETBUNDLE,
        [Tooltip("Load object only manualy and asynchronously from an asset bundle, skip automatic initialization")]
        MANUAL_ASSETBUNDLE_ASYNC,
    }

    public enum UnloadBehaviour
    {
        OFF = 0,
        ON,
        ON_CUSTOM,
    }

    #endregion
    
    
    #region ANIMATION_COUNT
    /// <summary>
    /// Count of running UI animations. Whoever starts one increments it and decrements it when
    /// done, as ShowGameSuccessBanner does. It must stay balanced, because several waits loop until
    /// it reaches zero.
    /// </summary>
    public static int animationCount = 0;

    /// <summary>
    /// Reports busy while an animation, a RectTransformFlyInComponent tween or a dialog panel load
    /// is in progress.
    /// </summary>
    public static bool IsAnyTweenOrAnimations()
    {
        bool hasAnimations = animationCount > 0;
        bool hasTween = RectTransformFlyInComponent.ActiveTweens > 0;
        bool hasLoadingOperation = IsAnyLoadingOperations();

        return (hasAnimations || hasTween || hasLoadingOperation);
    }

    /// <summary>
    /// Number of ShowDialogRoutine calls currently waiting for missing panels to load.
    /// </summary>
    private static int _dialogLoadingOperations = 0;

    public static bool IsAnyLoadingOperations()
    {
        return _dialogLoadingOperations != 0;
    }

    /// <summary>
    /// Yields one frame at a time until IsAnyTweenOrAnimations is false. waitFrameBefore skips one
    /// frame first, so animations started in the calling frame are counted.
    /// </summary>
    public static IEnumerator WaitWhileAnyTweenOrAnimations(bool waitFrameBefore = false)
    {
        if (waitFrameBefore)
        {
            yield return null;
        }
        while (IsAnyTweenOrAnimations())
        {
            yield return null;
        }
    }

    /// <summary>
    /// Returns whether a button on the named dialog may react now. With no instance everything is
    /// allowed. A null or empty name is checked under the key "empty", the same key ClickInternal
    /// stores.
    /// </summary>
    public static bool CanClick(string dialogName, ButtonInteractionsType interactionType)
    {
        if (Instance == null)
        {
            return true;
        }
        
        if (string.IsNullOrEmpty(dialogName))
        {
            dialogName = "empty";
            Debug.LogWarning("> Clicking on empty dialog string.IsNullOrEmpty(dialogName))");
        }
        
        return Instance.CanClickInternal(dialogName, interactionType);
    }
    
    private bool CanClickInternal(string dialogName, ButtonInteractionsType interactionType)
    {
        // An unknown name gets 0, which is below Time.time once the game runs, so the first check
        // passes.
        if (!DialogTimeouts.ContainsKey(dialogName))
        {
            DialogTimeouts[dialogName] = 0f;
        }
    
        // Example: with LocalTimeout 2, a click at Time.time 10 sets the entry to 12. A Local
        // check at 11.5 returns false, and one at 12.1 returns true.
        if (interactionType == ButtonInteractionsType.Local)
        {
            Log.Message($"CanClickInternal. Check type: {interactionType.ToString()}. Result: {DialogTimeouts[dialogName] < Time.time}");
            return DialogTimeouts[dialogName] < Time.time;
        }

        // The global lockout ignores the dialog name, so any click on any dialog blocks Global
        // checks everywhere.
        if (interactionType == ButtonInteractionsType.Global)
        {
            Log.Message($"CanClickInternal. Check type: {interactionType.ToString()}. Result: {_globalTimeoutValue < Time.time}");
            return _globalTimeoutValue < Time.time;
        }
        
        Log.Message($"CanClickInternal. Check type: {interactionType.ToString()}. Result: {"true"}");
        return true;
    }

    public static void Click(string dialogName, ButtonInteractionsType interactionType) 
    {
        if (Instance == null)
        {
            return;
        }

        // Global clicks also use GlobalTimeout as the dialog's own timeout. Every other type,
        // including None, uses LocalTimeout.
        float timeout =  interactionType == ButtonInteractionsType.Global ? Instance.GlobalTimeout : Instance.LocalTimeout;
        Instance.ClickInternal(dialogName, timeout);
    }
    
    /// <summary>
    /// The interaction type is ignored; the given timeout goes straight to the dialog's entry.
    /// </summary>
    public static void Click(string dialogName, ButtonInteractionsType interactionType, float timeout)
    {
        if (Instance == null)
        {
            return;
        }
        
        Instance.ClickInternal(dialogName, timeout);
    }

    public static void Click(string dialogName, float timeout)
    {
        if (Instance == null)
        {
            return;
        }
        
        Instance.ClickInternal(dialogName, timeout);
    }

    /// <summary>
    /// Records the lockout. The dialog's entry becomes now plus timeout, and the global lockout
    /// becomes now plus GlobalTimeout, whatever timeout was passed. Example: at Time.time 5 with
    /// timeout 3 and GlobalTimeout 1.5, the dialog is blocked until 8 and every Global check until
    /// 6.5.
    /// </summary>
    private void ClickInternal(string dialogName, float timeout)
    {
        if (string.IsNullOrEmpty(dialogName))
        {
            dialogName = "empty";
            Debug.LogWarning("> Clicking on empty dialog string.IsNullOrEmpty(dialogName))");
        }
        
        Log.Message("Setting button lockout time to {0} for both global and for dialog {1}", Time.time + timeout, String.IsNullOrEmpty(dialogName) ? "NULL" : dialogName);
        DialogTimeouts[dialogName] = Time.time + timeout;
        _globalTimeoutValue = Time.time + GlobalTimeout;
    }
    
    #endregion

    #region SINGLETON
    /// <summary>
    /// Sets the singleton first so the static calls work, then builds the panel-to-dialog lookup
    /// and subscribes to events. The four navigation events clear the dialog stack, so
    /// ShowPreviousDialog cannot reach dialogs shown before a level start or a map change.
    /// </summary>
    protected void Awake()
    {
        Log.Message("AWAKE FROM THE DEEP!  " + GetType() + "  " + name);
        main = this;

        Input.multiTouchEnabled = IsMultiTouchEnabled;

        PreCacheDialogLookup();

        SharedCore.Messenger.AddListener( SessionAssistantEvents.OnLevelStarted, ClearStack );
        SharedCore.Messenger.AddListener( SessionAssistantEvents.OnGoToMainMap, ClearStack );
        SharedCore.Messenger.AddListener( SessionAssistantEvents.OnGoToLTLEMap, ClearStack );
        SharedCore.Messenger.AddListener( SessionAssistantEvents.OnGoToTales, ClearStack );
        
        SharedCore.Messenger.AddListener<DialogPanel>(OnPanelShown, OnPanelShownReceived);
        SharedCore.Messenger.AddListener<DialogPanel>(OnPanelHidden, OnDialogHiddenReceived);
    } 

    /// <summary>
    /// Removes the same listener pairs that Awake added, so the messenger keeps no handler of a
    /// destroyed object.
    /// </summary>
    protected void OnDestroy()
    {
        SharedCore.Messenger.RemoveListener( SessionAssistantEvents.OnLevelStarted,  ClearStack );
        SharedCore.Messenger.RemoveListener( SessionAssistantEvents.OnGoToMainMap,  ClearStack );
        SharedCore.Messenger.RemoveListener( SessionAssistantEvents.OnGoToLTLEMap,  ClearStack );
        SharedCore.Messenger.RemoveListener( SessionAssistantEvents.OnGoToTales,  ClearStack );
        
        SharedCore.Messenger.RemoveListener<DialogPanel>(OnPanelShown, OnPanelShownReceived);
        SharedCore.Messenger.RemoveListener<DialogPanel>(OnPanelHidden, OnDialogHiddenReceived);
    }

    public static UIAssistant Instance
    {
        get { return main; }
    }

    #endregion
    /// <summary>
    /// Starts the async auto-load without waiting for it, then waits for the sync auto-load to
    /// finish. Only after that does it listen for rewarded-ad failures, which show the
    /// no-connection dialog. The two loaders pick different dialogs: AUTO_ASYNC and AUTO_SYNC.
    /// </summary>
    protected IEnumerator Start()
    {
        StartCoroutine(DoLoadAllDialogPanelsAsync());
        yield return StartCoroutine(DoLoadAllDialogPanelsSync());

        SharedCore.Messenger.AddListener("[AdService] RewardedVideoAdShowFailedEvent", ShowNoConnectionDialog);
    }

    /// <summary>
    /// Both collections are sets, so a panel shown twice is stored once, and a single hidden event
    /// removes it.
    /// </summary>
    private void OnPanelShownReceived(DialogPanel panel)
    {
        ActivePanels.Add(panel);
        ActivePanelsNames.Add(panel.name);
    }
    
    private void OnDialogHiddenReceived(DialogPanel panel)
    {
        ActivePanels.Remove(panel);
        ActivePanelsNames.Remove(panel.name);
    }

    /// <summary>
    /// Checks the panel name against panels reported through the shown and hidden messages. This
    /// has nothing to do with the dialog stack.
    /// </summary>
    public bool IsDialogPanelOnTheScreen(string panel)
    {
        return ActivePanelsNames.Contains(panel);
    }
    
    /// <summary>
    /// Waits for the named dialog to reach the top of the stack, then polls every quarter second
    /// until it is no longer on top, then waits until animationCount is zero. If the dialog never
    /// becomes current, the coroutine never ends.
    /// </summary>
    public static IEnumerator WaitOpeningDialogClose(string dialogName)
    {
        // wait for appropriate screen
        while (main.CurrentDialogName != dialogName)
        {
            yield return null;
        }

        // wait while it is present
        while (main.CurrentDialogName == dialogName)
        {
            yield return _quaterOfSecond;
        }

        // wait until all animations are over
        while (animationCount > 0) { yield return null; }
    }

    /// <summary>
    /// Top of the stack: the last non-popup dialog that was shown and not hidden, or null when the
    /// stack is empty.
    /// </summary>
    public Dialog CurrentDialog
    {
        get { return _stack.LastOrDefault(); }
    }


    public string CurrentDialogName
    {
        get
        {
            return CurrentDialog?.Name ?? String.Empty;
        }
    }


    /// <summary>
    /// True only if a popup is recorded and it lists at least one panel. CurrentPopup is set when a
    /// dialog is shown as a popup and cleared by HidePopup or HideCurrentPopup.
    /// </summary>
    public bool isThereAnyPopup()
    {
        return CurrentPopup != null && CurrentPopup.Panels.Any();
    }


    public int GetDialogStackCount()
    {
        return _stack.Count;
    }

    //internal
    [NonSerialized]
    public Dialog         CurrentPopup;

    /// <summary>
    /// Every registered panel instance in load order; ShowDialogRoutine walks this list to show or
    /// hide each panel.
    /// </summary>
    private List<DialogPanel>          _loadedDialogPanels  = new List<DialogPanel>();
    /// <summary>
    /// Maps a panel name to its instance and is used for load checks and hiding. A second panel
    /// with the same name replaces the first here, but both stay in _loadedDialogPanels.
    /// </summary>
    private Dictionary<string, DialogPanel>  _dialogPanelsDictionary = new Dictionary<string, DialogPanel>();
    /// <summary>
    /// Shown dialogs, with the last one current. A dialog can appear more than once if it is shown
    /// again while not on top; Remove takes the first occurrence.
    /// </summary>
    private List<Dialog>               _stack    = new List<Dialog>();
    private HashSet<string>            _currentDialogs = new HashSet<string>();
    private HashSet<DialogPanel>       ActivePanels = new HashSet<DialogPanel>();
    private HashSet<string>            ActivePanelsNames = new HashSet<string>();
    /// <summary>
    /// Maps dialog names, filled lazily by GetDialog with misses cached as null, and panel names,
    /// filled by PreCacheDialogLookup and AddDialogPanel, to their Dialog.
    /// </summary>
    public Dictionary<string, Dialog>  _panelNameToDialogLookup = new Dictionary<string, Dialog>();
    /// <summary>
    /// Blockers in registration order; only the last one is kept active.
    /// </summary>
    private List<BackgroundDarkener.BlockerCollection> _backgroundBlockers = new List<BackgroundDarkener.BlockerCollection>();
    
    #region Scriptable

    public AssetByGuidBundleReference GameSuccessBannerRef;
    
    #endregion
    
    #region EXPOSED INFLUENCE

    /// <summary>
    /// Timeout handed to the server time request in DoBackendReachabilityPagesFlow.
    /// </summary>
    public int RequestTimeoutInSeconds = 10;

    public int DailyPopupsPriorityMapChallenges = 1;
    public int DailyPopupsPriorityTournament = 2;
    public int DailyPopupsPriorityLTLE;
    public bool IsDebugLogsEnabled;

    #endregion
    /// <summary>
    /// Created on the first ShowGameSuccessBanner and reused after that.
    /// </summary>
    private GameObject _gameSuccessBanner;
    
    
    /// <summary>
    /// Static hooks called after a dialog or popup is shown, with the stack top's or popup's name.
    /// The empty delegates let them be invoked without null checks.
    /// </summary>
    public static System.Action<string> onShowDialog = delegate { };
    public static System.Action<string> onShowPopup = delegate { };


    /// <summary>
    /// True while animations run, or while the current dialog is one of the two loading screens
    /// named here.
    /// </summary>
    public bool IsLoadingScreenOrAnimating
    {
        get {
            return animationCount > 0 || (CurrentDialog != null && (CurrentDialog.Name == "Loading" || CurrentDialog.Name == "LoadingTales"));
        }
    }

    /// <summary>
    /// The per-panel async load that DoLoadAllDialogPanelsAsync is currently running, kept so
    /// CancelCurrentAsyncOperation can stop it.
    /// </summary>
    private IEnumerator _dialogLoadEnumerator;
    private string      _currentlyAsyncLoadingPanel = string.Empty;
    /// <summary>
    /// True from the start of the async auto-load until it completes. It starts as true, so code
    /// that checks it before Start runs sees loading as pending.
    /// </summary>
    public static bool  DoingAsyncLoading = true;


    public bool HasDialog(string dialogName)
    {
        return (GetDialog(dialogName) != null);
    }


    /// <summary>
    /// Looks in the cache first, then searches Dialogs by Name. A miss is logged and cached as
    /// null, so later lookups of that name return null without searching or logging again. Because
    /// the cache also holds panel names, a panel name resolves to its owning dialog.
    /// </summary>
    public Dialog GetDialog(string name)
    {
        if (!_panelNameToDialogLookup.TryGetValue(name, out Dialog dialog))
        {
            dialog = Dialogs.Find( x => x.Name == name );
            if (dialog == null)
            {
                Debug.LogError("Can't find dialog with name: " + name);
            }

            _panelNameToDialogLookup[name] = dialog;
        }

        return dialog;
    }


    /// <summary>
    /// False for a null or empty name. Otherwise true once AddDialogPanel has registered a panel
    /// under that name.
    /// </summary>
    private bool IsDialogPanelLoaded(string panelDialogName)
    {
        if (_dialogPanelsDictionary == null || string.IsNullOrEmpty(panelDialogName))
        {
            return false;
        }

        return _dialogPanelsDictionary.ContainsKey(panelDialogName);
    }


    /// <summary>
    /// True when every panel name of the dialog is registered; a dialog with no panels counts as
    /// loaded.
    /// </summary>
    private bool IsAllDialogPanelsLoaded(Dialog dialog)
    {
        for (int i = 0; i < dialog.Panels.Count; i ++)
        {
            if (!IsDialogPanelLoaded(dialog.Panels[i]))
            {
                return false;
            }
        }
        return true;
    }


    public DialogPanel GetDialogPanelWithName(string dialogPanelName)
    {
        DialogPanel panel = null;
        if (!_dialogPanelsDictionary.TryGetValue(dialogPanelName, out panel))
        {
            Debug.LogWarning("Can't get dialog panel with name: " + dialogPanelName);
            return null;
        }

        return panel;
    }


    /// <summary>
    /// Loads the banner synchronously on first use and brings it in front of its siblings. It keeps
    /// animationCount raised for 4.77 seconds so waits on animations cover the banner, then hides
    /// it.
    /// </summary>
    public IEnumerator ShowGameSuccessBanner()
    {
        if (_gameSuccessBanner == null)
        {
            _gameSuccessBanner = ContentAssistant.main.LoadFromBundleRectTranformSync(GameSuccessBannerRef, _parentCanvas.transform);
        }
        _gameSuccessBanner.SetActive(true);
        _gameSuccessBanner.transform.SetAsLastSibling();
        animationCount++;
        yield return new WaitForSeconds(4.77f);
        animationCount--;
        _gameSuccessBanner.SetActive(false);
    }

    /// <summary>
    /// Deactivates the current top blocker before adding the new one, so only the newest darkener
    /// shows.
    /// </summary>
    public void RegisterBackgroundBlocker(BackgroundDarkener.BlockerCollection blockerCollection)
    {
        if (_backgroundBlockers.Any())
        {
            var previousBlocker = _backgroundBlockers.Last();
            previousBlocker.SetActive(false);
        }

        _backgroundBlockers.Add(blockerCollection);
    }

    /// <summary>
    /// Removes the collection if it is present, then reactivates whichever blocker is now last.
    /// Removing a blocker that is not last still reactivates the last one.
    /// </summary>
    public void RemoveBackgroundBlocker(BackgroundDarkener.BlockerCollection blockerCollection)
    {
        if (_backgroundBlockers.Any() && _backgroundBlockers.Contains(blockerCollection))
        {
            _backgroundBlockers.Remove(blockerCollection);
        }

        if (_backgroundBlockers.Any())
        {
            var lastBlocker = _backgroundBlockers.Last();
            lastBlocker.SetActive(true);
        }
    }

    //Network Connention popup code flows
    public void DoBackendReachabilityPagesFlow(Action<DateTime?> onSuccess = null, Action onFail = null, bool isShowConnectionPopup = true, bool isCheckForFacebook = false, int signInSource = -1)
    {
        // Optionally broadcasts ShowOIPCommand, then requests server time with
        // RequestTimeoutInSeconds. On success or error it queues ParseResponse on the main thread;
        // an error is passed on as a null time, so the callbacks always run on the main thread.
        if (isShowConnectionPopup)
        {
            SharedCore.Messenger.Broadcast("ShowOIPCommand");
        }
        
        TGTime.GetServerTime(RequestTimeoutInSeconds, info =>
        {
            UnityMainThreadDispatcher.Instance().Enqueue(ParseResponse(info, onSuccess, onFail, isShowConnectionPopup, isCheckForFacebook, signInSource));
        }, ex =>
        {
            UnityMainThreadDispatcher.Instance().Enqueue(ParseResponse(null, onSuccess, onFail, isShowConnectionPopup, isCheckForFacebook, signInSource));
        });
    }

    /// <summary>
    /// A null time means the backend is unreachable, and the fail path runs. With
    /// isCheckForFacebook, a user who is not logged in is taken through the sign-in routine with
    /// the overlay hidden. If they are still not logged in, only onFail runs, with no dialog.
    /// Otherwise the access token check decides between success and fail. Without the check, a
    /// valid time goes straight to success.
    /// </summary>
    private IEnumerator ParseResponse(DateTime? info, Action<DateTime?> onSuccess = null, Action onFail = null, 
                                      bool isShowConnectionPopup = true, bool isCheckForFacebook = false, int signInSource = -1)
    {
        if (info == null)
        {
            Log.Message("BackendService is unavailable");

            BackendReachabilityPagesFlowFail(onFail, isShowConnectionPopup);
            
            yield break;
        }

        Log.Message("BackendService is available");

        if (isCheckForFacebook)
        {
            // Without a FacebookAssistant service the flow fails, even though the backend
            // answered.
            if (MonoService<FacebookAssistant>.HasInstance())
            {
                if (!MonoService<FacebookAssistant>.Instance.IsInitializedAndLoggedIn())
                {
                    SharedCore.Messenger.Broadcast("HideOIPCommand");
                    yield return StartCoroutine(MonoSingleton<FBBridge>.Instance.SignInRoutine(signInSource, isShowErrors: false));
                    if (!MonoService<FacebookAssistant>.Instance.IsInitializedAndLoggedIn())
                    {
                        onFail?.Invoke();
                        yield break;
                    }
                    SharedCore.Messenger.Broadcast("ShowOIPCommand");
                }
                
                MonoService<FacebookAssistant>.Instance.DebugAccessTokenAsync(
                    () =>
                    {
                        BackendReachabilityPagesFlowSuccess(info, onSuccess, isShowConnectionPopup);
                    },
                    () =>
                    {
                        BackendReachabilityPagesFlowFail(onFail, isShowConnectionPopup);
                    });
            }
            else
            {
                BackendReachabilityPagesFlowFail(onFail, isShowConnectionPopup);
            }
        }
        else
        {
            BackendReachabilityPagesFlowSuccess(info, onSuccess, isShowConnectionPopup);
        }
    }

    public void ShowNoConnectionDialog()
    {
        StandardDialog.Show(CkLocalizationManager.OopsTerm, CkLocalizationManager.InternetConnectionErrorTerm);
    }
    
    public void ShowErrorDialog()
    {
        StandardDialog.Show(CkLocalizationManager.OopsTerm, CkLocalizationManager.HTTPErrorTerm);
    }
    
    /// <summary>
    /// Hides the overlay and shows the no-connection dialog only when this flow showed the overlay;
    /// OnFail is called either way.
    /// </summary>
    private void BackendReachabilityPagesFlowFail(Action OnFail = null, bool isShowConnectionPopup = true)
    {
        if (isShowConnectionPopup)
        {
            SharedCore.Messenger.Broadcast("HideOIPCommand");
            
            ShowNoConnectionDialog();
        }

        OnFail?.Invoke();
    }

    /// <summary>
    /// Passes the server time to OnSuccess after hiding the overlay, if this flow showed it.
    /// </summary>
    private void BackendReachabilityPagesFlowSuccess(DateTime? info, Action<DateTime?> OnSuccess = null, bool isShowConnectionPopup = true)
    {
        if (isShowConnectionPopup)
        {
            SharedCore.Messenger.Broadcast("HideOIPCommand");
        }

        OnSuccess?.Invoke(info);
    }

    /// <summary>
    /// Shows, one after the other in their dialog priority, the announcements of the active events
    /// that have one pending for app launch.
    /// </summary>
    public IEnumerator ScheduleAndShowEventAnnouncements()
    {
        // Keeps only announcable events with a pending launch announcement, lowest DialogPriority
        // first. Each announcement is awaited fully before the next one starts.
        List<EventBaseAnnouncable> events = LimitedTimeEventAssistant.Instance.GetCurrentActiveEvents().OfType<EventBaseAnnouncable>()
            .Where(e => e.HasPendingAppLaunchAnnouncements()).OrderBy(e => e.DialogPriority).ToList();
        foreach (EventBaseAnnouncable announcable in events)
        {
            yield return StartCoroutine(EventAnnouncementsManager.ShowEventAnnouncementWhileActive(announcable));
        }
    }

    public void DoWithLoadingScreen(string LoadingScreenName, Action doThis, params object[] dialogInput)
    {
        StartCoroutine(DoWithLoadingScreenCoroutine(LoadingScreenName, doThis, dialogInput));
    }

    /// <summary>
    /// Shows the loading dialog, waits for animations to end, and runs doThis synchronously in that
    /// frame. It then hides the loading dialog and waits again. While doThis runs, the frame does
    /// not advance.
    /// </summary>
    public IEnumerator DoWithLoadingScreenCoroutine(string LoadingScreenName, Action doThis, params object[] dialogInput)
    {
        bool showLoad = true;

        if (showLoad) {
            ShowDialog(LoadingScreenName, dialogInput);
        }

        // Passes at once when no animation has raised animationCount.
        yield return new WaitWhile(() => animationCount > 0); // wait for it to appear;

        if (doThis != null) {
            doThis();
        }

        HideDialog(LoadingScreenName, immediate: false, updateStack: true);

        yield return new WaitWhile(() => animationCount > 0);
    }


    /// <summary>
    /// Shows a regular, animated dialog that is pushed onto the stack.
    /// </summary>
    public void ShowDialog(string name, params object[] input)
    {

        if (name == "LoadingMap")
        {
            Debug.Log(String.Empty);
        }

        ShowDialog(name, false, false, input);
    }


    /// <summary>
    /// Shows a popup: it is not pushed on the stack, other panels stay visible, and CurrentPopup is
    /// set.
    /// </summary>
    public void ShowPopup(string name, params object[] input)
    {
        ShowDialog(name, false, true, input);
    }


    /// <summary>
    /// Fire-and-forget; use DoShowDialog to wait for the routine.
    /// </summary>
    public void ShowDialog(string name, bool immediate, bool isPopup, params object[] input)
    {
        Dialog dialog = GetDialog(name);

        this.StartCoroutine(ShowDialogRoutine(dialog, immediate, isPopup, input));
    }

    /// <summary>
    /// The routine ends only when all the dialog's panels are inactive, so awaiting it waits for
    /// the dialog to be shown and then closed.
    /// </summary>
    public IEnumerator DoShowDialog(string name, bool immediate, bool isPopup, params object[] input)
    {
        Dialog    dialog    = GetDialog(name);
        yield return this.StartCoroutine(ShowDialogRoutine(dialog, immediate, isPopup, input));
    }


    public void ShowDialog(Dialog dialog, params object[] input)
    {
        this.StartCoroutine(ShowDialogRoutine(dialog, false, false, input));
    }


    /// <summary>
    /// Order matters. The dialog is pushed before its panels are loaded, so CurrentDialog already
    /// names it while loading, and currentDialogName read afterwards is the new dialog's. Each
    /// loaded panel is then shown if it belongs to the dialog, or hidden unless this is a popup or
    /// the dialog lists the panel in IgnorePanels. The routine then stays alive until every shown
    /// panel is deactivated.
    /// </summary>
    private IEnumerator ShowDialogRoutine(Dialog        dialog, bool immediate, bool isPopup, params object[] input)
    {
        if(dialog == null)
        {
            Debug.LogError("ShowDialogRoutine dialog is null");
            yield break;
        }

        dialog.ShownAsPopup = isPopup;

        // add current dialog to the stack if we should
        if (dialog != null && !dialog.IgnoreForPrevious && !isPopup)
        {
            // Popups and IgnoreForPrevious dialogs never enter the stack, and the dialog already
            // on top is not pushed again. Example: with [Map, Shop], showing Shop leaves the stack
            // unchanged, while showing Map gives [Map, Shop, Map].
            if (CurrentDialog == null || CurrentDialog != dialog )
            {
                _stack.Add(dialog);
            }
        }

        if (IsDebugLogsEnabled)
        {
            PrintUiStack();
        }

        // Counting the load lets IsAnyTweenOrAnimations report busy while panels are being
        // fetched.
        if (!IsAllDialogPanelsLoaded(dialog))
        {
            _dialogLoadingOperations++;   
            yield return StartCoroutine(LoadAndWaitMissingDialogPanels(dialog));
            _dialogLoadingOperations--;   
        }

        var currentDialogName = CurrentDialog?.Name ?? String.Empty;
        var currentPanels = new List<DialogPanel>();
        // ShowScreen receives the input before SetVisible runs. Null entries are panels destroyed
        // without RemoveDialogPanel, because AddDialogPanel rejects nulls; they are skipped.
        foreach (var panel in _loadedDialogPanels.ToList()) //That .ToList() protects us from possible errors when managing the collection inside the loop. 
        {
            if (panel == null)
            {
                Debug.LogError("Null panel entry");
                continue;
            }

            // Every loaded panel, shown or not, gets the popup flag of the dialog being shown.
            panel.ShownAsPopup = isPopup;
            if (dialog.Panels.Contains(panel.name))
            {
                panel.ShowScreen(input);
                panel.SetVisible(true, immediate, currentDialogName);
                currentPanels.Add(panel);
            }
            else
            {
                // if in future we have a need to leave some panels displayed when opening another
                // put their names here. For example popup dialogs
                if (!isPopup && !dialog.IgnorePanels.Contains(panel.name))
                {
                    // The hidden panel is told which dialog is replacing it.
                    panel.SetVisible(false, immediate, dialog.Name);
                }
            }
        }

        // onShowDialog receives the stack top, which is not the shown dialog when that dialog is a
        // popup or IgnoreForPrevious.
        if (CurrentDialog != null)
        {
            onShowDialog(CurrentDialog.Name);
        }

        if (isPopup && dialog != null)
        {
            CurrentPopup = dialog;
            onShowPopup(CurrentPopup.Name);
        }

        // Polls every frame until each panel shown here is inactive in the hierarchy or destroyed.
        while (currentPanels.Any(panel => panel != null && panel.gameObject.activeInHierarchy))
        {
            yield return null;
        }
    }

    /// <summary>
    /// Starts loading each missing panel according to the dialog's LoadingType, waits one frame,
    /// and if anything is still missing, broadcasts ShowOIPCommand and polls every frame until all
    /// panels are registered. Loading types the switch does not handle depend on another loader,
    /// such as the Start auto-loads, to register the panels.
    /// </summary>
    private IEnumerator LoadAndWaitMissingDialogPanels(Dialog dialog)
    {
        if (IsAllDialogPanelsLoaded(dialog))
        {
            yield break;
        }
        
        for (int i = 0; i < dialog.Panels.Count; i++)
        {
            bool panelLoaded = IsDialogPanelLoaded(dialog.Panels[i]);

            if (!panelLoaded)
            {
                switch (dialog.LoadingType)
                {
                    case LoadingType.MANUAL:
                        // Resources-based load that registers the panel before returning.
                        LoadDialogPanelSync(dialog, dialog.Panels[i]);
                        break;
                    case LoadingType.MANUAL_ASYNC:
                        // Not awaited here; the polling loop below picks up the panel once it
                        // registers.
                        StartCoroutine(LoadDialogPanelAsync(dialog, dialog.Panels[i]));
                        break;
                    case LoadingType.MANUAL_ASSETBUNDLE:
                        // The panel comes from the dialog's bundle reference and is registered
                        // under the bundle's AssetName.
                        LoadDialogPanelSync(dialog, dialog.BundledAssetReference);
                        break;
                    case LoadingType.MANUAL_ASSETBUNDLE_ASYNC:
                        LoadDialogPanelAsync(dialog, dialog.BundledAssetReference);
                        break;
                    // Scene panels must register themselves. They get one frame to do it before an
                    // error is logged.
                    case LoadingType.MANUAL_SCENE_OBJECT:
                        yield return null;
                        if (!IsAllDialogPanelsLoaded(dialog))
                        {
                            string logMessage = "Can't load dialog: " + dialog.Name + " Please make sure that dialog is exist in the game scene, and assigned into manual dialog loader";
                            Debug.LogError(logMessage);
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        yield return null;

        if (!IsAllDialogPanelsLoaded(dialog))
        {
            SharedCore.Messenger.Broadcast("ShowOIPCommand");
            while (!IsAllDialogPanelsLoaded(dialog))
            {
                yield return null;
            }
            SharedCore.Messenger.Broadcast("HideOIPCommand");
        }
    }


    /// <summary>
    /// Returns the first loaded panel of the dialog in load order, or null.
    /// </summary>
    public DialogPanel GetDialogPanel(Dialog dialog)
    {
        foreach (DialogPanel panel in _loadedDialogPanels)
        {
            if (dialog.Panels.Contains(panel.name))
            {
                return panel;
            }
        }
        return null;
    }

    /// <summary>
    /// A single shared WaitForSeconds, so WaitOpeningDialogClose does not allocate one per poll.
    /// </summary>
    private static WaitForSeconds _quaterOfSecond = new WaitForSeconds(0.25f);

    /// <summary>
    /// Hides the current dialog and removes it from the stack, then shows the new top without
    /// pushing it again, since it is already on top. Nothing is shown when the stack is empty
    /// afterwards.
    /// </summary>
    public void ShowPreviousDialog()
    {
        HideCurrentPage();

        if (_stack.Any())
        {
            var dialog = _stack.Last();
            ShowDialog(dialog);
        }
    }

    /// <summary>
    /// Clears CurrentPopup whatever name is given, then hides that dialog without touching the
    /// stack.
    /// </summary>
    public void HidePopup(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            Log.Warning("HidePopup() called with null or empty popup name");
            return;
        }

        CurrentPopup = null;
        HideDialog(name, false, false);
    }

    /// <summary>
    /// Uses updateStack true, which also removes the dialog from the stack if it was shown there as
    /// a regular dialog.
    /// </summary>
    public void HideCurrentPopup()
    {
        if (CurrentPopup != null) {
            HideDialog(CurrentPopup, false, true );
            CurrentPopup = null;
        }
        else
        {
            Log.Warning("HideCurrentPopup() called when CurrentPopup is null");
        }
    }

    /// <summary>
    /// Hides the stack top and removes it, so CurrentDialog becomes the dialog below it.
    /// </summary>
    public void HideCurrentPage()
    {
        if (CurrentDialog != null)
        {
            HideDialog(CurrentDialog, false, true);
        }
        else
        {
            Log.Warning("HideCurrentPage() called when CurrentDialog is null");
        }
    }


    /// <summary>
    /// Resolves the name through GetDialog, so a panel name hides its owning dialog.
    /// </summary>
    public void HideDialog(string name, bool immediate = false, bool updateStack = true)
    {
        if (string.IsNullOrEmpty(name))
        {
            Log.Warning("HideDialog() called with null or empty dialog name");
            return;
        }

        Dialog dialog = GetDialog(name);
        if (dialog != null)
        {
            HideDialog(dialog, immediate, updateStack);
        }
        else
        {
            if (!string.IsNullOrEmpty(name))
            {
                Log.Warning("HideDialog() could not find requested Dialog :=" + name);
            }
            else
            {
                Log.Warning("HideDialog() could not find requested Dialog := null or empty string");
            }
        }
    }

    /// <summary>
    /// Removes only the first occurrence of the dialog and hides nothing.
    /// </summary>
    public void RemoveDialogFromStack(string name)
    {
        Dialog dialog = GetDialog(name);
        if (dialog != null && _stack.Contains(dialog))
        {
            _stack.Remove(dialog);
        }
    }

    /// <summary>
    /// The stack is updated first, so the name passed to SetVisible is the dialog that will be
    /// current after hiding. Panels that are not loaded or have been destroyed are skipped.
    /// </summary>
    private void HideDialog(Dialog dialog, bool immediate, bool updateStack = true)
    {
        if (dialog == null)
        {
            Log.Error("HideDialog: dialog is null");
            return;
        }

        if( updateStack && _stack.Contains(dialog))
        {
            _stack.Remove(dialog);
        }

        var currentDialogName = CurrentDialog?.Name ?? String.Empty;
        foreach (string panelName in dialog.Panels)
        {
            if (_dialogPanelsDictionary.TryGetValue(panelName, out var panel))
            {
                if (panel != null)
                {
                    panel.SetVisible(false, immediate, currentDialogName);
                }
            }
        }
    }


    /// <summary>
    /// Maps each panel name to its dialog, so GetDialog works with panel names from the start. If
    /// two dialogs list the same panel, the later one in Dialogs wins.
    /// </summary>
    public void PreCacheDialogLookup()
    {
        foreach (Dialog d in Dialogs)
        {
            var dialog = d;
            foreach (string panelName in dialog.Panels)
            {
                _panelNameToDialogLookup[panelName] = dialog;
            }
        }
    }

    public void PrintUiStack()
    {
        Log.Message("=== UI STACK === count=" + GetDialogStackCount());

        // Index 0 in this dump is the bottom of the stack.
        int i = 0;
        // dump stack
        foreach (Dialog stackDialog in _stack)
        {
            Log.Message("UI STACK-> " + i + "  "+ stackDialog.Name);
            i++;
        }
    }

    /// <summary>
    /// Logs the stack, the current dialog and popup with their names, the popup's panels, the map
    /// input lock and animationCount.
    /// </summary>
    public void PrintUIAssistantState()
    {
        Log.Message("PrintUIAssistantState =====================");

        PrintUiStack();

        Log.Message("CurrentDialog: " + CurrentDialog + " " + (CurrentDialog!=null ? CurrentDialog.Name : "none"));
        Log.Message("CurrentPopup: " + CurrentPopup + " " + (CurrentPopup != null ? CurrentPopup.Name : "none"));

        Log.Message("isThereAnyPopup: " + isThereAnyPopup());

        if (isThereAnyPopup())
        {
            foreach (var panelName in CurrentPopup.Panels)
            {
                Log.Message(" CurrentPopup Panel: " + panelName);
            }
        }

        Log.Message("IsMapButtonInputLocked: " + ControlAssistant.IsMapButtonInputLocked);
        Log.Message("UIAssistant.animationCount: " + animationCount);

        Log.Message(" PrintUIAssistantState =====================");
    }

    /// <summary>
    /// Runs through the messenger on level start and map changes. It hides nothing and leaves
    /// CurrentPopup unchanged.
    /// </summary>
    public void ClearStack()
    {
        _stack.Clear();
    }

    /// <summary>
    /// Every loader ends here. The panel goes into the list and both dictionaries, and its name
    /// becomes a lookup key for its dialog. Adding the same panel twice puts it in the list twice.
    /// </summary>
    public void AddDialogPanel(Dialog dialogSettings, DialogPanel dialogPanel)
    {
        if (dialogSettings == null || dialogPanel == null)
        {
            Debug.LogError("AddDialogPanel() is a Null object. Is ParentdialogPanelPanel Null: " + (dialogSettings == null) + "Is dialog Null: " + (dialogPanel == null));
            if (dialogPanel != null)
            {
                Debug.LogError("AddDialogPanel() dialogPanel =" + dialogPanel.name);
            }
            if (dialogSettings != null)
            {
                Debug.LogError("AddDialogPanel() dialogSettings =" + dialogSettings.Name);
            }
            return;
        }

        _loadedDialogPanels.Add(dialogPanel);
        _dialogPanelsDictionary[dialogPanel.name] = dialogPanel;
        _panelNameToDialogLookup[dialogPanel.name] = dialogSettings;
    }

    /// <summary>
    /// Unloads the panel and destroys its game object.
    /// </summary>
    /// <param name="dialogPanel">Dialog panel.</param>
    public void RemoveDialogPanel(DialogPanel dialogPanel)
    {
        if (dialogPanel == null)
        {
            Debug.LogError("RemoveDialogPanel the dialog is null");
            return;
        }

        // With the name gone from the lookup, a later GetDialog with this panel name searches
        // Dialogs by dialog name again.
        _loadedDialogPanels.Remove(dialogPanel);
        _dialogPanelsDictionary.Remove(dialogPanel.name);
        _panelNameToDialogLookup.Remove(dialogPanel.name);
        Destroy(dialogPanel.gameObject);
    }

    /// <summary>
    /// Tests for the state RemoveDialogPanel leaves behind: the panel absent from the list and its
    /// name absent from both dictionaries.
    /// </summary>
    public bool HasBeenProperlyCleanedUp(DialogPanel dialogPanel)
    {
        return 
            !_loadedDialogPanels.Contains(dialogPanel) && 
             !_dialogPanelsDictionary.ContainsKey(dialogPanel.name) && 
              !_panelNameToDialogLookup.ContainsKey(dialogPanel.name);
    }

    private void LoadAllDialogPanelsSync()
    {
        this.StartCoroutine(DoLoadAllDialogPanelsSync());
    }

    private void LoadAllDialogPanelsAsync()
    {
        this.StartCoroutine(DoLoadAllDialogPanelsAsync());
    }

    /// <summary>
    /// Resolves the dialog from the bundle asset name, which must match a dialog or panel name, and
    /// skips loading when the dialog is already complete.
    /// </summary>
    public void LoadDialogPanelSync(AssetByGuidBundleReference assetBundleRef)
    {
        if (assetBundleRef == null)
        {
            Debug.LogError("assetBundleRef is null. Can't load dialog panel sync.");
            return;
        }

        Dialog dialog = GetDialog(assetBundleRef.AssetName);

        if (dialog == null)
        {
            Debug.LogError(assetBundleRef.AssetName + " Don't have apropriate Dialog in UIAssistant. Please add panel: " + assetBundleRef.AssetName + " into Core -> UIAssistant prefab.");
            return;
        }

        if (IsAllDialogPanelsLoaded(dialog))
        {
            return;
        }
        
        LoadDialogPanelSync(dialog, assetBundleRef);
    }

    /// <summary>
    /// Scene objects are registered as they are. Prefabs are instantiated under parentCanvas,
    /// renamed to the prefab name so name lookups match, and registered. The new instance is
    /// returned only in the prefab case.
    /// </summary>
    public GameObject LoadDialogPanelSync(DialogPanel panel, Transform parentCanvas)
    {
        if(panel == null || panel.gameObject == null)
        {
            Debug.LogError("Panel == null || panel.gameObject == null");
            return null;
        }

        Dialog dialog = GetDialog(panel.name);

        if (dialog == null)
        {
            Debug.LogError(panel.name + " Don't have apropriate Dialog in UIAssistant. Please add panel: " + panel.name + " into Core -> UIAssistant prefab.");
            return null;
        }

        if (panel.gameObject.scene.IsValid())
        {
            AddDialogPanel(dialog, panel);
        }
        else
        {
            // When all the dialog's panels are already registered, no second copy is instantiated.
            if (IsAllDialogPanelsLoaded(dialog))
            {
                return null;
            }
            GameObject go = Instantiate(panel.gameObject, parentCanvas, false);
            if (go == null)
            {
                Debug.LogError("Can't instantiate panel: " + panel.name);
                return null;
            }

            go.name = panel.name;
            AddDialogPanel(dialog, go.GetComponent<DialogPanel>());

            return go;
        }

        return null;
    }

    public void LoadDialogsSync(GameObject parentCanvas, List<DialogPanel> Panels, bool SendPanelLoadEvent)
    {
        this.StartCoroutine(DoLoadDialogsSync(parentCanvas.transform, Panels, SendPanelLoadEvent));
    }

    /// <summary>
    /// Registers each panel the same way as LoadDialogPanelSync, waiting one frame per instantiated
    /// prefab. SendPanelLoadEvent then hands the new instance to components on this object through
    /// SendMessage. Bad entries are logged and skipped.
    /// </summary>
    public IEnumerator DoLoadDialogsSync(Transform parentCanvas, List<DialogPanel> Panels, bool SendPanelLoadEvent)
    {
        if (parentCanvas == null)
        {
            Debug.LogError("parentCanvas == null");
            yield break;
        }

        foreach (var panel in Panels)
        {
            if (panel == null || panel.gameObject == null)
            {
                Debug.LogError("Panel == null || panel.gameObject == null");
                continue;
            }
            
            Dialog dialog = GetDialog(panel.name);

            if (dialog == null)
            {
                Debug.LogError(panel.name + " Don't have apropriate Dialog in UIAssistant. Please add panel: " + panel.name + " into Core -> UIAssistant prefab.");
                continue;
            }

            if (panel.gameObject.scene.IsValid())
            {
                AddDialogPanel(dialog, panel);
            }
            else
            {
                if (IsAllDialogPanelsLoaded(dialog))
                {
                    continue;
                }
                
                GameObject go = Instantiate(panel.gameObject, parentCanvas, false);

                if (go == null)
                {
                    Debug.LogError("Can't instantiate panel: " + panel.name);
                    continue;
                }

                go.name = panel.name;
                
                AddDialogPanel(dialog, go.GetComponent<DialogPanel>());
                
                yield return null;
                
                if (SendPanelLoadEvent)
                {
                    SendMessage("DialogPanelLoadCompleted", go, SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }

    /// <summary>
    /// Loads AUTO_SYNC dialogs, highest Priority first, one panel per frame. A failing panel is
    /// logged, and the loop moves on.
    /// </summary>
    private IEnumerator DoLoadAllDialogPanelsSync()
    {
        var dialogsToLoad = Dialogs.Where(dialog => dialog.LoadingType == LoadingType.AUTO_SYNC).OrderByDescending(dialog => dialog.Priority);
        
        foreach (var dialog in dialogsToLoad)
        {
            foreach (var panelDialog in dialog.Panels)
            {
                if (IsDialogPanelLoaded(panelDialog))
                {
                    continue;
                }

                try
                {
                    this.LoadDialogPanelSync(dialog, panelDialog);
                }
                catch
                {
                    Log.Error("dialog panel load failed, panelDialog=" + panelDialog + " dialog=" + dialog.Name);
                }
                
                yield return null;
            }
        }
    }

    /// <summary>
    /// Loads AUTO_ASYNC dialogs, highest Priority first, one panel at a time, keeping the running
    /// enumerator and panel name for cancellation.
    /// </summary>
    private IEnumerator DoLoadAllDialogPanelsAsync()
    {
        DoingAsyncLoading = true;
        
        var dialogsToLoad = Dialogs.Where(dialog => dialog.LoadingType == LoadingType.AUTO_ASYNC).OrderByDescending(dialog => dialog.Priority);

        foreach (var dialog in dialogsToLoad)
        {
            foreach (var panelDialog in dialog.Panels)
            {
                if (IsDialogPanelLoaded(panelDialog))
                {
                    continue;
                }

                _currentlyAsyncLoadingPanel = panelDialog;
                _dialogLoadEnumerator = LoadDialogPanelAsync(dialog, _currentlyAsyncLoadingPanel);
                yield return StartCoroutine(_dialogLoadEnumerator);
                _currentlyAsyncLoadingPanel = string.Empty;
                _dialogLoadEnumerator = null;
            }
        }
        
        DoingAsyncLoading = false;
    }

    /// <summary>
    /// Loads LazyLoadUI/&lt;name&gt;LazyPrefab from Resources asynchronously, instantiates it under
    /// the object tagged with the dialog's UIRootTag, names it after the panel and registers it.
    /// Example: panel "Shop" loads "LazyLoadUI/ShopLazyPrefab". A missing asset is logged, and
    /// nothing is registered.
    /// </summary>
    private IEnumerator LoadDialogPanelAsync(Dialog dialog, string panelDialogName)
    {
        var loadRequest = Resources.LoadAsync<GameObject>("LazyLoadUI/" + panelDialogName + "LazyPrefab");

        yield return new WaitUntil(() => loadRequest.isDone);

        if (loadRequest.asset == null)
        {
            Debug.LogError("Can't LazyLoadPanelAsync with name: " + panelDialogName + " Please check that folder Resources, contain LazyLoadUI/" + panelDialogName + "LazyPrefab.prefab");
            yield break;
        }

        _parentCanvas = GameObject.FindWithTag(dialog.UIRootTag);
        GameObject panel = _parentCanvas.LoadFromPrefab(loadRequest.asset as GameObject);

        panel.name = panelDialogName;
        AddDialogPanel(dialog, panel.GetComponent<DialogPanel>());
    }

    /// <summary>
    /// Loads through ContentAssistant, reparents without keeping world position, names the object
    /// after the asset and deactivates it before registering.
    /// </summary>
    private void LoadDialogPanelSync(Dialog dialog, AssetByGuidBundleReference bundleRef)
    {
        _parentCanvas = GameObject.FindWithTag(dialog.UIRootTag);
        GameObject panel = ContentAssistant.main.LoadAndInstantiateResource(bundleRef);
        if (panel != null)
        {
            panel.transform.SetParent(_parentCanvas.transform, false);
            panel.transform.name = bundleRef.AssetName;
            panel.SetActive(false);
            AddDialogPanel(dialog, panel.GetComponent<DialogPanel>());
        }
        else
        {
            Debug.LogError(" Can't load Dialog: " + (dialog != null ? dialog.Name : "null"));
        }
    }
    
    

    /// <summary>
    /// Registers an existing panel object for the dialog resolved from name; names GetDialog cannot
    /// resolve are ignored after it logs them.
    /// </summary>
    public void MarkPanelLoaded(string name, GameObject panel)
    {
        Dialog dialog = GetDialog(name);
        if (dialog != null)
        {
            AddDialogPanel(dialog, panel.GetComponent<DialogPanel>());
        }
    }

    /// <summary>
    /// Registration happens in the callback, whenever ContentAssistant finishes the load.
    /// </summary>
    private void LoadDialogPanelAsync(Dialog dialog, AssetByGuidBundleReference bundleRef)
    {
        _parentCanvas = GameObject.FindWithTag(dialog.UIRootTag);
        ContentAssistant.main.LoadAndInstantiateAndParentResourceWithRectTransformAsync(bundleRef, _parentCanvas.transform, panel =>
        {
            AddDialogPanel(dialog, panel.GetComponent<DialogPanel>());
        });
    }

    /// <summary>
    /// Synchronous counterpart of LoadDialogPanelAsync that uses the same Resources path. A missing
    /// prefab is logged and the method returns. Other exceptions are logged and rethrown, and
    /// DoLoadAllDialogPanelsSync catches them.
    /// </summary>
    private void LoadDialogPanelSync(Dialog dialog, string panelName)
    {
        GameObject loadedPrefab = null;
        try
        {
            loadedPrefab = Resources.Load<GameObject>("LazyLoadUI/" + panelName + "LazyPrefab");
            if (loadedPrefab == null)
            {
                Debug.LogError("Can't load resource with name: " + panelName + " Please check that folder Resources, contain LazyLoadUI/" + panelName + "LazyPrefab.prefab");
                return;
            }

            _parentCanvas = GameObject.FindWithTag(dialog.UIRootTag);
            GameObject panel = _parentCanvas.LoadFromPrefab(loadedPrefab);

            panel.name = panelName;
            AddDialogPanel(dialog, panel.GetComponent<DialogPanel>());
        }
        catch (Exception e)
        {
            Debug.LogError("Exception(" + e + ") when doing LoadDialogPanelSync for Dialog.Name: " + dialog.Name + ", panelName: " + panelName);
            
            throw;
        }
    }

    /// <summary>
    /// Cancels current load in a progress.
    /// </summary>
    private void CancelCurrentAsyncOperation()
    {
        // Does nothing while the application is quitting. Otherwise it stops the running auto-load
        // step and clears its tracking fields.
        if (CharmKing.IsApplicationQuiting)
        {
            return;
        }
        
        if (_dialogLoadEnumerator != null)
        {
            StopCoroutine(_dialogLoadEnumerator);
            _dialogLoadEnumerator = null;
            _currentlyAsyncLoadingPanel = string.Empty;
        }
    }
}
