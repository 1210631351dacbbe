/*
 * Runs queued actions after a delay counted in frame time by a global coroutine. Each Call adds
 * its action to a queue and, if no timer is running, starts one whose length comes from the
 * interval list. The interval index moves one step for each timer started, stops at the last
 * entry, and Reset sets it back to the start. ForceExecute, or a regained connection when enabled,
 * ends the wait early and runs the queue, while Cancel discards the queue. Actions run in the
 * order they were queued, and an exception in one is logged without stopping the rest.
 */
using SyleRex.TG.Core;
using SyleRex.TG.Core.Net;
using SyleRex.TG.Tools;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SyleRex.TG.Mediator.Utils
{
    /// <summary>
    /// Класс вызывает отложенные действия некоторое кол-во времени.
    /// При множественном запуске actions складывает их в очередь
    /// и вызывает по истечению времени отсчета 
    /// </summary>
    public class DefferedCall
    {
        /// <summary>
        /// Idle allows a new timer to start. Cancel, ForceExecute and the connection handler act
        /// only in TimerActive.
        /// </summary>
        private enum CallState
        {
            Idle,
            TimerActive,
            ForceAction,
            Canceled
        }

        private CallState state = CallState.Idle;
        private int currentIndex;

        /// <summary>
        /// A snapshot of the queue being run, so an action that calls Call adds to defferedCalls
        /// and starts a new timer instead of changing the list being iterated.
        /// </summary>
        private List<Action> callsCopy = new List<Action>();
        private List<Action> defferedCalls = new List<Action>();

        /// <summary>
        /// Default delays in seconds; the whole array is replaced when the constructor receives any
        /// intervals.
        /// </summary>
        private readonly float[] timeIntervals = { 1f, 5f, 30f };

        /// <summary>
        ///  Set callsState to ForceAction if the timer is working ant there's internet connection. 
        /// </summary>
        public DefferedCall(bool forceActionOnGettingInternetConnection = false, params float[] intervals)
        {
            if(forceActionOnGettingInternetConnection)
            {
                // The handler only switches a running timer to ForceAction, and the coroutine sees
                // the change on its next frame.
                InternetConnectionChecker.Instance.ConnectionStateChanged += internetConnected =>
                {
                    if(state == CallState.TimerActive && internetConnected)
                    {
                        state = CallState.ForceAction;
                    }
                };
            }
            
            // An empty params array keeps the defaults; a non-empty array is used as it is.
            if (intervals.Length > 0)
            {
                timeIntervals = intervals;
            }
        }

        /// <summary>
        /// Only the interval index is rewound; queued actions and a running timer are left as they
        /// are.
        /// </summary>
        public void Reset()
        {
            this.currentIndex = 0;
        }

        public void Call(Action action)
        {
            // The action is queued even while a timer is running, and it runs when that timer
            // ends.
            this.defferedCalls.Add(action);

            if (this.state != CallState.Idle)
                return;

            this.state = CallState.TimerActive;
            GlobalCoroutiner.StartGlobalCoroutine(this.DefferedAction());
            // The index stops at the last entry, so later timers reuse the final interval until
            // Reset.
            if (this.currentIndex < this.timeIntervals.Length - 1)
            {
                ++this.currentIndex;
            }
        }

        public void Cancel()
        {
            // Does nothing unless a timer is running. A cancelled timer stops on its next frame
            // and drops every queued action.
            if (this.state != CallState.TimerActive)
                return;

            this.state = CallState.Canceled;
        }
        
        public void ForceExecute()
        {
            if (this.state != CallState.TimerActive)
                return;

            this.state = CallState.ForceAction;
        }

        private IEnumerator DefferedAction()
        {
            // The interval is read once when the coroutine starts. Elapsed time adds up
            // Time.deltaTime each frame, so it follows Unity's time scale.
            var time = this.timeIntervals[this.currentIndex];

            var currentTime = 0f;
            do
            {
                yield return null;
                currentTime += Time.deltaTime;

            } while (currentTime < time && state == CallState.TimerActive);

            // Both a finished timer and ForceAction lead here. State becomes Idle before the
            // actions run, so a Call made from one of them starts a new timer.
            if (this.state != CallState.Canceled)
            {
                state = CallState.Idle;
                this.ExecuteCalls();
            }
            else
            {
                this.state = CallState.Idle;
                this.defferedCalls.Clear();
            }
        }

        private void ExecuteCalls()
        {
            this.callsCopy.AddRange(this.defferedCalls);
            this.defferedCalls.Clear();
            this.ExecuteAndClearCopiedCalls();
        }

        private void ExecuteAndClearCopiedCalls()
        {
            foreach (var code in this.callsCopy)
            {
                try
                {
                    code.Invoke();
                }
                catch (Exception ex)
                {
                    FlowDebug.LogError("DefferedCall:: Error in callback. Message: \"{0}\"\nStackTrace:\n{1}", ex.Message, ex.StackTrace);
                }
            }

            this.callsCopy.Clear();
        }
    }
}
