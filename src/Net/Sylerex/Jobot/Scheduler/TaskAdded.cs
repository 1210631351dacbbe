/*
 * Marks a scheduler event as added; it has TaskEventBase members and RTTI names, with JSON set by
 * TaskAdded_JsonNetConverter.
 */
using System;
using IRT;
using Newtonsoft.Json;
using Net.Sylerex.Jobot.Scheduler.Api;

namespace Net.Sylerex.Jobot.Scheduler
{
    [JsonConverter(typeof(TaskAdded_JsonNetConverter))]
    public interface TaskAdded : TaskEventBase, IRTTI
    {
    }
}
