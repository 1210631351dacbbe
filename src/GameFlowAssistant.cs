using System;
using SharedCore;
using SharedCore.FiniteStateMachine;
using UnityEngine;

/// <summary>
/// The game's flow between screens: the face of the FiniteStateMachine that holds the game's
/// states (on this object unless set). It starts the machine, announces each change of state on
/// the Messenger, answers who asks for the current state and hands the Android back button to it.
/// </summary>
public class GameFlowAssistant : MonoSingleton<GameFlowAssistant>
{
    [SerializeField]
    private FiniteStateMachine _stateMachine;

    public static bool IsInit
    {
        get { return HasInstance() && Instance.Machine.IsInit; }
    }

    public State CurrentState
    {
        get { return Machine.CurrentState; }
    }

    public State NextState
    {
        get { return Machine.NextState; }
    }

    public bool TransitionInProgress
    {
        get { return Machine.TransitionInProgress; }
    }

    private FiniteStateMachine Machine
    {
        get
        {
            if (_stateMachine == null)
                _stateMachine = GetComponent<FiniteStateMachine>();
            return _stateMachine;
        }
    }

    /// <summary>
    /// The callback, if any, learns whether the state was entered.
    /// </summary>
    public static void RequestStateChange(State state, Action<bool> callback = null)
    {
        Instance.Machine.RequestStateChange(state, callback);
    }

    public static void RequestStateChange(Guid stateId, Action<bool> callback = null)
    {
        Instance.Machine.RequestStateChange(stateId, callback);
    }

    protected override void Awake()
    {
        base.Awake();
        Messenger.AddListener(MessengerEvents.GameFlowAssistant.CurrentStateRequested, AnswerCurrentState);
        Messenger.AddListener(CharmKing.AndroidBackButtonPressed, Machine.BackButtonPressed);
        Machine.OnStateChange += AnnounceStateChange;
    }

    private void Start()
    {
        Machine.Init();
    }

    protected override void OnDestroy()
    {
        Messenger.RemoveListener(MessengerEvents.GameFlowAssistant.CurrentStateRequested, AnswerCurrentState);
        if (_stateMachine != null)
        {
            Messenger.RemoveListener(CharmKing.AndroidBackButtonPressed, _stateMachine.BackButtonPressed);
            _stateMachine.OnStateChange -= AnnounceStateChange;
        }
        base.OnDestroy();
    }

    private void AnnounceStateChange(Guid from, Guid to)
    {
        Messenger.Broadcast(MessengerEvents.GameFlowAssistant.OnStateChanged_State, CurrentState);
    }

    private void AnswerCurrentState()
    {
        Messenger.Broadcast(MessengerEvents.GameFlowAssistant.CurrentStateResponce_State, CurrentState);
    }
}
