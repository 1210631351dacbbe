using System;
using SharedCore;
using UnityEngine;

/// <summary>
/// The application root. It lives as long as the game, so it runs the coroutines of the game
/// states and of the long-lived flows. It carries the app-wide level events, and it turns the
/// Android back key into AndroidBackButtonPressed when no back-button UI is on screen.
/// </summary>
public partial class CharmKing : MonoSingleton<CharmKing>
{
    public const string OnNewLevelPassedEvent_Bool = "CharmKing.OnNewLevelPassedEvent_Bool";
    public const string OnNewLevelPassedEvent_ProgressionType = "CharmKing.OnNewLevelPassedEvent_ProgressionType";
    public const string OnNewOPELevelPassedEvent_ProgressionType = "CharmKing.OnNewOPELevelPassedEvent_ProgressionType";
    public const string AndroidBackButtonPressed = "CharmKing.AndroidBackButtonPressed";
    public const string BackButtonUiShown = "CharmKing.BackButtonUiShown";
    public const string BackButtonUiHidden = "CharmKing.BackButtonUiHidden";

    /// <summary>
    /// Called with the level passed and whether it was the player's highest level.
    /// </summary>
    public static Action<int, bool> OnLevelPassed = delegate { };
    /// <summary>
    /// Called with the stars newly gained and whether the level was the player's highest.
    /// </summary>
    public static Action<int, bool> OnStarsGained = delegate { };
    public static Action<int, bool> OnStarsGainedPostCurrentLevelIncrement = delegate { };

    public static bool IsApplicationQuiting { get; set; }

    /// <summary>
    /// Set once InitModules has run after the backend login.
    /// </summary>
    public static bool IsGameReady { get; private set; }

    public static string AppVersion
    {
        get { return Application.version; }
    }

    /// <summary>
    /// Seconds a store screen waits for the store to become available.
    /// </summary>
    public float StoreOpenTimeout = 10f;

    private int _backButtonUiCount;

    protected override void Awake()
    {
        base.Awake();
        UnityMainThreadDispatcher.Instance();
        Messenger.AddListener(BackButtonUiShown, OnBackButtonUiShown);
        Messenger.AddListener(BackButtonUiHidden, OnBackButtonUiHidden);
    }

    protected override void OnDestroy()
    {
        Messenger.RemoveListener(BackButtonUiShown, OnBackButtonUiShown);
        Messenger.RemoveListener(BackButtonUiHidden, OnBackButtonUiHidden);
        base.OnDestroy();
    }

    public override void OnApplicationQuit()
    {
        IsApplicationQuiting = true;
        base.OnApplicationQuit();
    }

    /// <summary>
    /// True until the game flow has started, and while it changes from one state to another.
    /// </summary>
    public bool isLoading()
    {
        return !GameFlowAssistant.IsInit || GameFlowAssistant.Instance.TransitionInProgress;
    }

    private void Update()
    {
        if (_backButtonUiCount == 0 && Input.GetKeyDown(KeyCode.Escape) && ControlAssistant.BackTimeOut <= 0f && !isLoading())
            Messenger.Broadcast(AndroidBackButtonPressed);
    }

    private void OnBackButtonUiShown()
    {
        _backButtonUiCount++;
    }

    private void OnBackButtonUiHidden()
    {
        _backButtonUiCount = Mathf.Max(0, _backButtonUiCount - 1);
    }
}
