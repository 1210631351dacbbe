/*
 * Callback-style scheduler client contract: each call returns nothing, and instead takes a success
 * handler typed to its result, a failure handler receiving an Exception, an optional onAny handler
 * and an optional transport context.
 */
using System;
using System.Collections.Generic;
using IRT;
using IRT.Transport;
using IRT.Transport.Client;

namespace Net.Sylerex.Jobot.Scheduler.Api
{
    /// <summary>
    /// Sceduler API client interface.
    /// </summary>
    /// <typeparam name="C">Type of client transport context.</typeparam>
    /// <seealso cref="IRT.Transport.Client.IClientTransportContext"/>
    /// <seealso cref="ISchedulerAPIServer{C}"/>
    public interface ISchedulerAPIClient<C>
        where C : class, IClientTransportContext
    {
        /// <summary>
        /// ctx can default to null only because C is constrained to a class; onAny also defaults to
        /// null.
        /// </summary>
        void Setup(
            List<RecurringTask> tasks,
            Action<List<TaskId>> onSuccess, Action<Exception> onFailure, Action onAny = null,
            C ctx = null);

        void Cancel(
            List<TaskId> tasks,
            Action<bool> onSuccess, Action<Exception> onFailure, Action onAny = null,
            C ctx = null);

        void Status(
            TaskId task,
            Action<TaskStatus> onSuccess, Action<Exception> onFailure, Action onAny = null,
            C ctx = null);

        void Get(
            TimeRange range,
            Action<List<TaskStatus>> onSuccess, Action<Exception> onFailure, Action onAny = null,
            C ctx = null);
    }

}
