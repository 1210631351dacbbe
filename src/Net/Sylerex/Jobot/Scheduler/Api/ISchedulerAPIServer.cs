using System;
using System.Collections.Generic;
using IRT;
using IRT.Transport;

namespace Net.Sylerex.Jobot.Scheduler.Api
{
    /// <summary>
    /// Sceduler API server interface.
    /// </summary>
    /// <typeparam name="C">Type of call context.</typeparam>
    /// <seealso cref="ISchedulerAPIClient{C}"/>
    public interface ISchedulerAPIServer<C>
    {
        /// <summary>
        /// Results are returned directly, and each type matches the onSuccess payload of the same
        /// client method.
        /// </summary>
        List<TaskId> Setup(C ctx, List<RecurringTask> tasks);
        bool Cancel(C ctx, List<TaskId> tasks);
        TaskStatus Status(C ctx, TaskId task);
        List<TaskStatus> Get(C ctx, TimeRange range);
    }

}
