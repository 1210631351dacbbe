/*
 * Event contract carrying a timestamp, serialized to JSON through its own converter.
 */
using System;
using IRT;
using Newtonsoft.Json;

namespace Net.Sylerex.Jobot.Scheduler.Api
{
    [JsonConverter(typeof(TaskEventBase_JsonNetConverter))]
    public interface TaskEventBase : IRTTI
    {
        DateTime Timestamp { get; set; }
    }
}
