/*
 * Drives a bottom-bar toggle button tied to a screen and to a set of state-machine states. Init
 * collects each configured state's non-empty message once; those strings decide
 * IsAssociatedWithState and, in subclasses, which message ChangeState broadcasts. Visual refreshes
 * go through the virtual UpdateVisuals, which runs on enable, on every state change while enabled,
 * and on the UpdateCallouts message for the object's whole lifetime. A click must pass
 * IsClickable, then goes to the static click predicate shared by every instance when one is
 * registered, or straight to the base handler. Toggling on or off writes 1 or 0 to the animator
 * integer hashed in Init.
 */
using SharedCore;
using SharedCore.FiniteStateMachine;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ButtonToogleMapBase : ButtonToogle
{
    [SerializeField]
    private TransitionScreenName ScreenName;

    [SerializeField] public List<CoroutineConcreteState> States;
    public CalloutItem CalloutControler { get; set; }

    public Animator ButtonAnimator;
    public string ButtonStateName = "ButtonState";
    public string ButtonGoldStateName = "IsGoldState";
    /// <summary>
    /// Animator parameter hashes, computed in Init from ButtonStateName and ButtonGoldStateName;
    /// they stay 0 until Init has run.
    /// </summary>
    protected int _hashStateName;
    protected int _hastGoldStateName;
    protected bool _visited = false;
    /// <summary>
    /// Messages of the configured states, in States order; Init fills it once, so later edits to
    /// States are not picked up.
    /// </summary>
    protected List<string> _associatedStates = new List<string>();
    protected bool _inited = false;

    [SerializeField]
    private GuidReference _MainMapStateGuid;

    /// <summary>
    /// Set by a screen that must confirm before the bar navigates away: it gets each click's action
    /// and decides whether and when to run it.
    /// </summary>
    private static Action<Action> _clickPredicate;

    public string AssociatedScreen
    {
        get
        {
            return ScreenName.GetName();
        }
    }

    /// <summary>
    /// True when the main-map state, matched by unique id, is either current or queued as next;
    /// e.g. current = a level with next = main map gives true, so it also covers the move into the
    /// map.
    /// </summary>
    protected bool _isOrGoingToMainMapState
    {
        get
        {
            return MonoSingleton<GameFlowAssistant>.HasInstance() &&
                   (
                        (MonoSingleton<GameFlowAssistant>.Instance.CurrentState != null &&
                         MonoSingleton<GameFlowAssistant>.main.CurrentState.Data.UniqueId == _MainMapStateGuid.Id) ||
                        (MonoSingleton<GameFlowAssistant>.Instance.NextState != null &&
                         MonoSingleton<GameFlowAssistant>.Instance.NextState.Data.UniqueId == _MainMapStateGuid.Id)
                    );
        }
    }

    /// <summary>
    /// Unlike _isOrGoingToMainMapState, this is false while leaving the map: current = main map
    /// with next = another state gives false.
    /// </summary>
    protected bool _isSteadyOnTheMainMapState
    {
        get
        {
            // The on behavior whll be when you are on the map and WON'T GO to any other state.

            // Test: the map location is the MainMap.
            return MonoSingleton<GameFlowAssistant>.HasInstance() &&
                   MonoSingleton<GameFlowAssistant>.Instance.CurrentState != null &&
                   MonoSingleton<GameFlowAssistant>.main.CurrentState.Data.UniqueId == _MainMapStateGuid.Id &&
                   (
                        (MonoSingleton<GameFlowAssistant>.Instance.NextState == null)
                        ||
                        (
                            (MonoSingleton<GameFlowAssistant>.Instance.NextState != null) &&
                            (MonoSingleton<GameFlowAssistant>.Instance.NextState.Data.UniqueId == _MainMapStateGuid.Id)
                        )
                   );
        }
    }

    public bool IsMapCalloutVisible { get; set; }

    public virtual bool IsVisibleForState()
    {
        return _isSteadyOnTheMainMapState;
    }

    protected override void Awake()
    {
        base.Awake();

        // Init runs before VerifyObject so the check sees the filled _associatedStates; the
        // listeners below stay until OnDestroy, so a disabled button still hears them.
        Init();

        VerifyObject();

        Messenger.AddListener(MessengerEvents.ButtonToogleMapBase.UpdateCallouts, UpdateVisuals);
        Messenger.AddListener<Action<Action>>(MessengerEvents.ButtonToogleMapBase.RegisterButtonClickPredicate_FuncBool, RegisterClickPredicate);
        Messenger.AddListener<Action<Action>>(MessengerEvents.ButtonToogleMapBase.RemoveButtonClickPredicate, RemoveClickPredicate);
    }

    /// <summary>
    /// Last registration wins: a second screen replaces the first screen's predicate.
    /// </summary>
    private static void RegisterClickPredicate(Action<Action> predicate)
    {
        _clickPredicate = predicate;
    }

    private static void RemoveClickPredicate(Action<Action> predicate)
    {
        // Only the predicate currently registered can clear it, so a late removal from one screen
        // does not drop another screen's newer predicate.
        if (_clickPredicate == predicate)
        {
            _clickPredicate = null;
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // Refreshes at once because state changes broadcast while the button was disabled were not
        // heard.
        UpdateVisuals();

        Messenger.AddListener<State>("MessengerEvents.FiniteStateMachine.OnStateChanged_State", OnStateChanged);
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        Messenger.RemoveListener<State>("MessengerEvents.FiniteStateMachine.OnStateChanged_State", OnStateChanged);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        Messenger.RemoveListener(MessengerEvents.ButtonToogleMapBase.UpdateCallouts, UpdateVisuals);
        Messenger.RemoveListener<Action<Action>>(MessengerEvents.ButtonToogleMapBase.RegisterButtonClickPredicate_FuncBool, RegisterClickPredicate);
        Messenger.RemoveListener<Action<Action>>(MessengerEvents.ButtonToogleMapBase.RemoveButtonClickPredicate, RemoveClickPredicate);
    }

    private void OnStateChanged(State state)
    {
        UpdateVisuals();
    }

    public override void Init()
    {
        // Guarded so the work happens once even if Init is also called from outside Awake.
        if (_inited)
        {
            return;
        }

        _inited = true;

        _associatedStates.Clear();
        // States with null Data or an empty Message are skipped, so _associatedStates can be
        // shorter than States or empty.
        foreach (CoroutineConcreteState state in States)
        {
            if ((state.Data != null) && (String.IsNullOrEmpty(state.Data.Message) == false))
            {
                _associatedStates.Add(state.Data.Message);
            }
        }

        base.Init();

        _hashStateName = Animator.StringToHash(ButtonStateName);
        _hastGoldStateName = Animator.StringToHash(ButtonGoldStateName);

        // Falls back to an Animator on this GameObject; the toggle methods and
        // MakeInstantTransition use ButtonAnimator directly.
        if (ButtonAnimator == null)
        {
            ButtonAnimator = GetComponent<Animator>();
        }

        Messenger.AddListener<string>("MainMenuBottomBarController.OnMainMenuScreenShow", OnScreenShown);
    }

    private void VerifyObject()
    {
        // Only logs problems; nothing here stops the button from running with an empty state list.
        if (States == null)
        {
            Debug.LogError("AssociatedStates == null");
        }
        else if (States.Any() == false)
        {
            Debug.LogError("AssociatedStates is empty");
        }

        if (_associatedStates == null)
        {
            Debug.LogError("_associatedStates == null");
        }
        else if (_associatedStates.Any() == false)
        {
            Debug.LogError("_associatedStates is empty");
        }

        foreach (CoroutineConcreteState state in States)
        {
            Debug.LogFormat("<color=cyan> ButtonToogleMapBase. AssociatedScreens: " + state.name + "</color>");
        }
    }

    /// <summary>
    /// All four must hold: bottom-bar input allowed, no load in progress, no UI animation playing,
    /// and the back timeout at zero or less.
    /// </summary>
    public virtual bool IsClickable()
    {
        return ControlAssistant.main.IsBottomBarInputAllowed()
               && !CharmKing.main.isLoading()
               && UIAssistant.animationCount == 0
               && ControlAssistant.BackTimeOut <= 0;
    }
    public virtual void IsClickableDebug()
    {
        string debugtext = " IsClickable " + IsClickable() + Environment.NewLine +
               "!CharmKing.main.isLoading() " + (!CharmKing.main.isLoading()) + Environment.NewLine +
               "UIAssistant.animationCount == 0 " + (UIAssistant.animationCount == 0) + Environment.NewLine +
               "ControlAssistant.BackTimeOut <= 0 " + (ControlAssistant.BackTimeOut <= 0) + Environment.NewLine;

        Log.Debug(debugtext);
    }

    public virtual void MakeInstantTransition()
    {
        ButtonAnimator.SetTrigger("Instant");
    }

    public override void ToogleOnAsDefaultButton()
    {
        base.ToogleOnAsDefaultButton();
        MakeInstantTransition();
    }

    public override void ToogleOff()
    {
        base.ToogleOff();
        ButtonAnimator.SetInteger(_hashStateName, 0);
    }

    public override void ToogleOn()
    {
        base.ToogleOn();
        ButtonAnimator.SetInteger(_hashStateName, 1);
    }

    public override void OnClick()
    {
        if (IsClickable() == false)
        {
            return;
        }

        if (_clickPredicate != null)
        {
            // Returns right after the hand-off, so the base click runs only if and when the
            // predicate calls it.
            _clickPredicate(base.OnClick);
            return;
        }

        base.OnClick();
    }

    public virtual bool IsGoldState()
    {
        return false;
    }

    public string GetScreenNameToShow()
    {
        return AssociatedScreen;
    }

    /// <summary>
    /// Subscribed in Init; marks the button visited when the shown screen's name equals
    /// AssociatedScreen.
    /// </summary>
    public virtual void OnScreenShown(string menuName)
    {
        if (IsThisScreen(menuName))
        {
            _visited = true;
        }
    }

    public bool IsThisScreen(string menuName)
    {
        return (GetScreenNameToShow() == menuName);
    }

    /// <summary>
    /// Returns false for a null state, null Data or empty Message; otherwise matches by message
    /// string, not by state object.
    /// </summary>
    public bool IsAssociatedWithState(SharedCore.FiniteStateMachine.State state)
    {
        if ((state != null) && (state.Data != null) && (String.IsNullOrEmpty(state.Data.Message) == false))
        {
            return _associatedStates.Contains(state.Data.Message);
        }

        return false;
    }

    /// <summary>
    /// First collected message, or null when no state contributed one.
    /// </summary>
    protected string GetAssociatedState()
    {
        return _associatedStates.FirstOrDefault();
    }

    /// <summary>
    /// Empty hooks for subclasses; the Odin attribute exposes UpdateCallout as an inspector button.
    /// </summary>
    [Sirenix.OdinInspector.Button("UpdateCallout")]
    public virtual void UpdateCallout()
    {
    }

    public virtual void UpdateVisuals()
    {
    }
}
