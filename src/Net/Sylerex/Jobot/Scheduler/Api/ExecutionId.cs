/*
 * Identifies an execution by task and Guid; JSON uses its own converter.
 */
using System;
using IRT;
using Newtonsoft.Json;

namespace Net.Sylerex.Jobot.Scheduler.Api
{
    [JsonConverter(typeof(ExecutionId_JsonNetConverter))]
    public interface ExecutionId : IRTTI
    {
        TaskId Task { get; set; }
        Guid Id { get; set; }
    }
}
