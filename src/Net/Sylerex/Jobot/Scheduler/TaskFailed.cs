/*
 * A failure event that joins the task event and task execution event members, with JSON handled by
 * TaskFailed_JsonNetConverter.
 */
using System;
using IRT;
using Newtonsoft.Json;
using Net.Sylerex.Jobot.Scheduler.Api;

namespace Net.Sylerex.Jobot.Scheduler
{
    [JsonConverter(typeof(TaskFailed_JsonNetConverter))]
    public interface TaskFailed : TaskEventBase, TaskExecutionEventBase, IRTTI
    {
    }
}
