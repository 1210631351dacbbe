/*
 * Execution event contract carrying an ExecutionId, with JSON handled by its own converter.
 */
using IRT;
using Newtonsoft.Json;

namespace Net.Sylerex.Jobot.Scheduler.Api
{
    [JsonConverter(typeof(TaskExecutionEventBase_JsonNetConverter))]
    public interface TaskExecutionEventBase : IRTTI
    {
        ExecutionId ExecutionId { get; set; }
    }
}
