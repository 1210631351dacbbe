/*
 * Marks a scheduler event as cancelled, with TaskEventBase members, RTTI names and JSON handled by
 * TaskCancelled_JsonNetConverter.
 */
using System;
using IRT;
using Newtonsoft.Json;
using Net.Sylerex.Jobot.Scheduler.Api;

namespace Net.Sylerex.Jobot.Scheduler
{
    [JsonConverter(typeof(TaskCancelled_JsonNetConverter))]
    public interface TaskCancelled : TaskEventBase, IRTTI
    {
    }
}
