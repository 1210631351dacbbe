/*
 * A start event that joins the task event and task execution event members, with JSON handled by
 * TaskStarted_JsonNetConverter.
 */
using System;
using IRT;
using Newtonsoft.Json;
using Net.Sylerex.Jobot.Scheduler.Api;

namespace Net.Sylerex.Jobot.Scheduler
{
    [JsonConverter(typeof(TaskStarted_JsonNetConverter))]
    public interface TaskStarted : TaskEventBase, TaskExecutionEventBase, IRTTI
    {
    }
}
