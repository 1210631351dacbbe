using System;
using System.Collections.Generic;
using SharedCore;
using SharedCore.FiniteStateMachine;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Drives GameFlowAssistant through the stand-in's frame loop, CharmKing owning the coroutines:
    /// between the game's collection and level-up screen states through its LevelUpScreenTransition.
    /// </summary>
    [Collection("Unity stand-in")]
    public class GameFlowTests : IDisposable
    {
        private readonly List<State> _announced = new List<State>();

        public GameFlowTests()
        {
            Player.Reset();
            new GameObject("CharmKing").AddComponent<CharmKing>();
            Messenger.AddListener<State>(MessengerEvents.GameFlowAssistant.OnStateChanged_State, _announced.Add);
        }

        public void Dispose()
        {
            Messenger.RemoveListener<State>(MessengerEvents.GameFlowAssistant.OnStateChanged_State, _announced.Add);
            Player.Reset();
        }

        /// <summary>
        /// The game flow's object, as the scene holds it: the machine with its states and
        /// transitions, and GameFlowAssistant, whose Start starts it.
        /// </summary>
        private static void StartFlow(State initial, State[] states, params FiniteStateMachine.TransitionLink[] transitions)
        {
            var machineObject = new GameObject("GameFlow");
            var machine = machineObject.AddComponent<FiniteStateMachine>();
            machine.InitialState = initial;
            machine.States.AddRange(states);
            machine.Transitions.AddRange(transitions);
            machineObject.AddComponent<GameFlowAssistant>();
            Assert.False(GameFlowAssistant.IsInit);
            Assert.True(Player.RunUntil(() => GameFlowAssistant.IsInit, 10));
        }

        /// <summary>
        /// A dialog of UIAssistant and its one panel, a hidden scene object under the UI canvas
        /// that the scene's ManualDialogLoader hands to UIAssistant.
        /// </summary>
        private static Dialog SceneDialog(string name, GameObject canvas, List<DialogPanel> panels)
        {
            var panelObject = new GameObject(name);
            panelObject.transform.SetParent(canvas.transform, false);
            panelObject.SetActive(false);
            var panel = panelObject.AddComponent<DialogPanel>();
            panels.Add(panel);
            return new Dialog { Name = name, Panels = { name }, LoadingType = UIAssistant.LoadingType.MANUAL_SCENE_OBJECT };
        }

        private static bool Shown(string panel)
        {
            return GameObject.Find(panel) != null;
        }

        [Fact]
        public void TheLevelUpButtonsRequestGoesFromTheCollectionScreenToTheLevelUpScreenAndBack()
        {
            // The objects these states touch, as the game's scene holds them; the fields the scene
            // serializes are set before Awake reads them.
            new GameObject("AudioAssistant").AddComponent<AudioAssistant>();
            var canvas = new GameObject("UI") { tag = "UI" };
            var panels = new List<DialogPanel>();
            var uiObject = new GameObject("UIAssistant");
            uiObject.SetActive(false);
            uiObject.AddComponent<UIAssistant>().Dialogs.AddRange(new[] { SceneDialog("CollectionsScreen", canvas, panels), SceneDialog(LevelUpScreenState.DialogName, canvas, panels) });
            uiObject.SetActive(true);
            var loaderObject = new GameObject("ManualDialogLoader");
            loaderObject.SetActive(false);
            loaderObject.AddComponent<ManualDialogLoader>().Panels = panels;
            loaderObject.SetActive(true);
            var collections = ScriptableObject.CreateInstance<CollectionScreenState>();
            var levelUp = ScriptableObject.CreateInstance<LevelUpScreenState>();
            collections.LevelUpScreenState = levelUp;
            var transition = ScriptableObject.CreateInstance<LevelUpScreenTransition>();
            StartFlow(collections, new State[] { collections, levelUp },
                new FiniteStateMachine.TransitionLink { From = collections, To = levelUp, Transition = transition },
                new FiniteStateMachine.TransitionLink { From = levelUp, To = collections, Transition = transition });
            Player.RunFrames(2);
            Assert.Equal("CollectionsScreen", UIAssistant.main.CurrentDialogName);
            Assert.True(Shown("CollectionsScreen"));
            Assert.Equal("Menu", AudioAssistant.main.currentTrack);

            // The request that the collection screen's level-up button makes.
            bool? entered = null;
            GameFlowAssistant.RequestStateChange(levelUp.Data.UniqueId, result => entered = result);
            Player.RunFrames(1);
            Assert.True(GameFlowAssistant.main.TransitionInProgress);
            Assert.Same(levelUp, GameFlowAssistant.main.NextState);
            Assert.True(CharmKing.main.isLoading());
            Assert.True(Player.RunUntil(() => entered.HasValue, 20));
            Assert.True(entered.Value);
            Assert.Same(levelUp, GameFlowAssistant.main.CurrentState);
            Assert.False(GameFlowAssistant.main.TransitionInProgress);
            // The collections screen goes once the level-up screen is the current dialog.
            Player.RunFrames(2);
            Assert.Equal(LevelUpScreenState.DialogName, UIAssistant.main.CurrentDialogName);
            Assert.True(Shown(LevelUpScreenState.DialogName));
            Assert.False(Shown("CollectionsScreen"));

            // Back (LevelUpDialog.ReturnToCollectionsScreen): the collections screen waits for its
            // message, so that it does not show under the level-up animation (nothing in src sends
            // it; the test does).
            bool? back = null;
            GameFlowAssistant.RequestStateChange(collections.Data.UniqueId, result => back = result);
            Assert.True(Player.RunUntil(() => back.HasValue, 20));
            Assert.Same(collections, GameFlowAssistant.main.CurrentState);
            Assert.False(Shown(LevelUpScreenState.DialogName));
            Assert.False(Shown("CollectionsScreen"));
            Messenger.Broadcast("CollectionsScreenState.ShowDialog");
            Player.RunFrames(2);
            Assert.True(Shown("CollectionsScreen"));
            Assert.Equal("CollectionsScreen", UIAssistant.main.CurrentDialogName);
            Assert.Equal(new State[] { collections, levelUp, collections }, _announced);
        }
    }
}
