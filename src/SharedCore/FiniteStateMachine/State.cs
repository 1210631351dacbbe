using System.Collections;
using UnityEngine;

namespace SharedCore.FiniteStateMachine
{
    /// <summary>
    /// A state asset of a FiniteStateMachine. The machine calls Init, then OnGameStart, on every
    /// state when it starts and OnGameEnd when it goes; it runs the enter, exit and reenter steps
    /// and ticks ManualUpdate of the current state while no transition runs.
    /// </summary>
    public abstract class State : ScriptableObject
    {
        [SerializeField]
        private StateData _data = new StateData();

        private FiniteStateMachine _machine;

        public StateData Data
        {
            get { return _data; }
        }

        public virtual bool IsEnterAllowed
        {
            get { return true; }
        }

        public virtual bool IsReenterAllowed
        {
            get { return true; }
        }

        public virtual void Init()
        {
        }

        protected virtual void OnGameStart()
        {
        }

        protected virtual void OnGameEnd()
        {
        }

        public virtual void ManualUpdate(float deltaTime)
        {
        }

        protected virtual void OnAndroidBackButtonPressed()
        {
        }

        /// <summary>
        /// Leaves for the given state as soon as the running change has finished.
        /// </summary>
        protected void ScheduleRecoveryExit(State to)
        {
            _machine.RequestStateChange(to);
        }

        internal abstract Coroutine StartEnter(State from);

        internal abstract Coroutine StartExit(State to);

        internal abstract Coroutine StartReenter();

        internal void StartGame(FiniteStateMachine machine)
        {
            _machine = machine;
            Init();
            OnGameStart();
        }

        internal void EndGame()
        {
            OnGameEnd();
            _machine = null;
        }

        internal void BackButtonPressed()
        {
            OnAndroidBackButtonPressed();
        }
    }
}
