/*
 * A lost event that joins the task event and execution event members, with JSON handled by
 * TaskLost_JsonNetConverter.
 */
using System;
using IRT;
using Newtonsoft.Json;
using Net.Sylerex.Jobot.Scheduler.Api;

namespace Net.Sylerex.Jobot.Scheduler
{
    [JsonConverter(typeof(TaskLost_JsonNetConverter))]
    public interface TaskLost : TaskEventBase, TaskExecutionEventBase, IRTTI
    {
    }
}
