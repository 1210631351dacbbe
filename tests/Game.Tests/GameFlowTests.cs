using System;
using System.Collections;
using System.Collections.Generic;
using SharedCore;
using SharedCore.FiniteStateMachine;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Drives GameFlowAssistant through the stand-in's frame loop: CharmKing owns the coroutines,
    /// the game's LevelUpScreenTransition plays between the states.
    /// </summary>
    [Collection("Unity stand-in")]
    public class GameFlowTests : IDisposable
    {
        private static readonly List<string> Steps = new List<string>();

        /// <summary>
        /// A screen state that notes its steps; each takes a frame, as the game's states do.
        /// </summary>
        public class NotingState : CoroutineConcreteState
        {
            public bool ReenterAllowed = true;

            protected override MonoBehaviour _coroutineOwner => CharmKing.Instance;

            public override bool IsReenterAllowed => ReenterAllowed;

            protected override IEnumerator EnterStateCoroutine(State from)
            {
                Steps.Add(name + ".Enter(" + (from != null ? from.name : "null") + ")");
                yield return null;
            }

            protected override IEnumerator ExitStateCoroutine(State to)
            {
                Steps.Add(name + ".Exit(" + to.name + ")");
                yield return null;
            }
        }

        /// <summary>
        /// The game's LevelUpScreenTransition, noting when its Begin and End run.
        /// </summary>
        public class NotingTransition : LevelUpScreenTransition
        {
            protected override IEnumerator BeginCoroutine(State to, State from)
            {
                Steps.Add("Begin(" + to.name + "," + from.name + ")");
                yield return base.BeginCoroutine(to, from);
            }

            protected override IEnumerator EndCoroutine(State to, State from)
            {
                yield return base.EndCoroutine(to, from);
                Steps.Add("End(" + to.name + "," + from.name + ")");
            }
        }

        private readonly NotingState _preload;
        private readonly NotingState _map;
        private readonly List<State> _announced = new List<State>();

        public GameFlowTests()
        {
            Player.Reset();
            Steps.Clear();
            new GameObject("CharmKing").AddComponent<CharmKing>();
            _preload = NewState("Preload", null);
            _map = NewState("MainMap", "Test.MapStateRequest");
            var machineObject = new GameObject("GameFlow");
            var machine = machineObject.AddComponent<FiniteStateMachine>();
            machine.InitialState = _preload;
            machine.States.AddRange(new State[] { _preload, _map });
            var transition = ScriptableObject.CreateInstance<NotingTransition>();
            machine.Transitions.Add(new FiniteStateMachine.TransitionLink { From = _preload, To = _map, Transition = transition });
            machineObject.AddComponent<GameFlowAssistant>();
            Messenger.AddListener<State>(MessengerEvents.GameFlowAssistant.OnStateChanged_State, _announced.Add);
        }

        public void Dispose()
        {
            Messenger.RemoveListener<State>(MessengerEvents.GameFlowAssistant.OnStateChanged_State, _announced.Add);
            Player.Reset();
        }

        private static NotingState NewState(string name, string message)
        {
            var state = ScriptableObject.CreateInstance<NotingState>();
            state.name = name;
            state.Data.Message = message;
            return state;
        }

        private static void StartFlow()
        {
            Assert.False(GameFlowAssistant.IsInit);
            Assert.True(Player.RunUntil(() => GameFlowAssistant.IsInit, 10));
        }

        [Fact]
        public void RequestStateChangeRunsTheTransitionAndBothStatesInOrder()
        {
            StartFlow();
            Assert.Same(_preload, GameFlowAssistant.main.CurrentState);

            bool? entered = null;
            GameFlowAssistant.RequestStateChange(_map, result => entered = result);
            Player.RunFrames(1);
            Assert.True(GameFlowAssistant.main.TransitionInProgress);
            Assert.Same(_preload, GameFlowAssistant.main.CurrentState);
            Assert.Same(_map, GameFlowAssistant.main.NextState);
            Assert.True(CharmKing.main.isLoading());

            Assert.True(Player.RunUntil(() => entered.HasValue, 20));
            Assert.True(entered.Value);
            Assert.Equal(new[] { "Preload.Enter(null)", "Begin(MainMap,Preload)", "Preload.Exit(MainMap)", "MainMap.Enter(Preload)", "End(MainMap,Preload)" }, Steps);
            Assert.Same(_map, GameFlowAssistant.main.CurrentState);
            Assert.Null(GameFlowAssistant.main.NextState);
            Assert.False(GameFlowAssistant.main.TransitionInProgress);
            Assert.Equal(new State[] { _preload, _map }, _announced);
        }

        [Fact]
        public void BroadcastOfAStateMessageEntersIt()
        {
            StartFlow();
            Messenger.Broadcast(_map.Data.Message);
            Assert.True(Player.RunUntil(() => GameFlowAssistant.main.CurrentState == _map && !GameFlowAssistant.main.TransitionInProgress, 20));

            State answer = null;
            Action<State> listener = state => answer = state;
            Messenger.AddListener(MessengerEvents.GameFlowAssistant.CurrentStateResponce_State, listener);
            Messenger.Broadcast(MessengerEvents.GameFlowAssistant.CurrentStateRequested);
            Messenger.RemoveListener(MessengerEvents.GameFlowAssistant.CurrentStateResponce_State, listener);
            Assert.Same(_map, answer);
        }

        [Fact]
        public void ReentryRunsExitAndEnterFromItselfUnlessTheStateRefusesIt()
        {
            StartFlow();
            bool? reentered = null;
            GameFlowAssistant.RequestStateChange(_preload.Data.UniqueId, result => reentered = result);
            Assert.True(Player.RunUntil(() => reentered.HasValue, 20));
            Assert.True(reentered.Value);
            Assert.Equal(new[] { "Preload.Enter(null)", "Preload.Exit(Preload)", "Preload.Enter(Preload)" }, Steps);

            _preload.ReenterAllowed = false;
            bool? refused = null;
            GameFlowAssistant.RequestStateChange(_preload, result => refused = result);
            Assert.False(refused);
        }

        [Fact]
        public void ARequestMadeDuringAChangeRunsAfterIt()
        {
            StartFlow();
            GameFlowAssistant.RequestStateChange(_map);
            Player.RunFrames(1);
            bool? back = null;
            GameFlowAssistant.RequestStateChange(_preload, result => back = result);
            Assert.Null(back);
            Assert.True(Player.RunUntil(() => back.HasValue, 30));
            Assert.True(back.Value);
            Assert.Same(_preload, GameFlowAssistant.main.CurrentState);
            Assert.Equal("MainMap.Exit(Preload)", Steps[Steps.Count - 2]);
            Assert.Equal("Preload.Enter(MainMap)", Steps[Steps.Count - 1]);
        }
    }
}
