/*
 * A finish event that joins the task event and task execution event members, with JSON handled by
 * TaskFinished_JsonNetConverter.
 */
using System;
using IRT;
using Newtonsoft.Json;
using Net.Sylerex.Jobot.Scheduler.Api;

namespace Net.Sylerex.Jobot.Scheduler
{
    [JsonConverter(typeof(TaskFinished_JsonNetConverter))]
    public interface TaskFinished : TaskEventBase, TaskExecutionEventBase, IRTTI
    {
    }
}
