/*
 * Marks a scheduler event as scheduled, with TaskEventBase members, RTTI names and JSON handled by
 * TaskScheduled_JsonNetConverter.
 */
using System;
using IRT;
using Newtonsoft.Json;
using Net.Sylerex.Jobot.Scheduler.Api;

namespace Net.Sylerex.Jobot.Scheduler
{
    [JsonConverter(typeof(TaskScheduled_JsonNetConverter))]
    public interface TaskScheduled : TaskEventBase, IRTTI
    {
    }
}
