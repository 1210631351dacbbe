using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SharedCore.FiniteStateMachine
{
    /// <summary>
    /// Holds the states and the transitions between them. A state is entered when its
    /// Data.Message is broadcast or on RequestStateChange. A change runs the transition's Begin,
    /// the old state's exit, the new state's entry (or its reentry when it is the current state)
    /// and the transition's End, one after the other. A request made while a change runs waits for
    /// it (only the latest one is kept).
    /// </summary>
    public class FiniteStateMachine : MonoBehaviour
    {
        public const string OnStateEnteredEvent = "Fsm.OnStateEnteredEvent";
        public const string OnStateExitedEvent = "Fsm.OnStateExitedEvent";

        /// <summary>
        /// The transition played from From to To; a missing From or To matches any state.
        /// </summary>
        [Serializable]
        public class TransitionLink
        {
            public State From;
            public State To;
            public CoroutineTransition Transition;
        }

        public State InitialState;
        public List<State> States = new List<State>();
        public List<TransitionLink> Transitions = new List<TransitionLink>();

        /// <summary>
        /// Called with the unique ids of the old and the new state once a change has finished.
        /// </summary>
        public event Action<Guid, Guid> OnStateChange;

        private readonly Dictionary<State, Action> _messageListeners = new Dictionary<State, Action>();
        private bool _started;
        private State _pendingState;
        private Action<bool> _pendingCallback;

        public State CurrentState { get; private set; }
        public State NextState { get; private set; }
        public bool TransitionInProgress { get; private set; }
        public bool IsInit { get; private set; }

        /// <summary>
        /// Starts every state and enters the initial one; IsInit is set once it has entered.
        /// </summary>
        public void Init()
        {
            if (_started)
                return;
            _started = true;
            foreach (State state in States)
            {
                state.StartGame(this);
                if (!string.IsNullOrEmpty(state.Data.Message))
                {
                    State target = state;
                    Action listener = () => RequestStateChange(target);
                    _messageListeners[state] = listener;
                    Messenger.AddListener(state.Data.Message, listener);
                }
            }
            StartCoroutine(Change(InitialState, null));
        }

        public void RequestStateChange(Guid id, Action<bool> callback = null)
        {
            RequestStateChange(States.Find(state => state.Data.UniqueId == id), callback);
        }

        public void RequestStateChange(State to, Action<bool> callback = null)
        {
            if (to == null)
            {
                Debug.LogError("FiniteStateMachine: requested state is null or unknown");
                if (callback != null) callback(false);
                return;
            }
            if (!IsInit || TransitionInProgress)
            {
                if (_pendingCallback != null) _pendingCallback(false);
                _pendingState = to;
                _pendingCallback = callback;
                return;
            }
            if ((to == CurrentState && !to.IsReenterAllowed) || !to.IsEnterAllowed)
            {
                if (callback != null) callback(false);
                return;
            }
            StartCoroutine(Change(to, callback));
        }

        /// <summary>
        /// Passes the Android back button to the current state, unless a change is running.
        /// </summary>
        public void BackButtonPressed()
        {
            if (IsInit && !TransitionInProgress && CurrentState != null)
                CurrentState.BackButtonPressed();
        }

        private IEnumerator Change(State to, Action<bool> callback)
        {
            State from = CurrentState;
            TransitionInProgress = true;
            NextState = to;
            CoroutineTransition transition = from == null ? null : FindTransition(from, to);
            if (transition != null)
                yield return transition.StartBegin(to, from);
            if (from != null)
                Messenger.Broadcast(OnStateExitedEvent, from.Data.UniqueId);
            if (to != null)
                Messenger.Broadcast(OnStateEnteredEvent, to.Data.UniqueId);
            if (from != null && from == to)
            {
                yield return to.StartReenter();
            }
            else
            {
                if (from != null)
                    yield return from.StartExit(to);
                if (to != null)
                    yield return to.StartEnter(from);
            }
            if (transition != null)
                yield return transition.StartEnd(to, from);
            CurrentState = to;
            NextState = null;
            TransitionInProgress = false;
            IsInit = true;
            if (OnStateChange != null)
                OnStateChange(from != null ? from.Data.UniqueId : Guid.Empty, to != null ? to.Data.UniqueId : Guid.Empty);
            if (callback != null)
                callback(true);
            if (_pendingState != null)
            {
                State pendingState = _pendingState;
                Action<bool> pendingCallback = _pendingCallback;
                _pendingState = null;
                _pendingCallback = null;
                RequestStateChange(pendingState, pendingCallback);
            }
        }

        private CoroutineTransition FindTransition(State from, State to)
        {
            TransitionLink best = null;
            int bestScore = -1;
            foreach (TransitionLink link in Transitions)
            {
                if ((link.From != null && link.From != from) || (link.To != null && link.To != to))
                    continue;
                int score = (link.From != null ? 2 : 0) + (link.To != null ? 1 : 0);
                if (score > bestScore)
                {
                    best = link;
                    bestScore = score;
                }
            }
            return best != null ? best.Transition : null;
        }

        private void Update()
        {
            if (IsInit && !TransitionInProgress && CurrentState != null)
                CurrentState.ManualUpdate(Time.deltaTime);
        }

        private void OnDestroy()
        {
            if (!_started)
                return;
            foreach (var pair in _messageListeners)
                Messenger.RemoveListener(pair.Key.Data.Message, pair.Value);
            _messageListeners.Clear();
            foreach (State state in States)
                state.EndGame();
        }
    }
}
