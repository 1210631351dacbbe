/*
 * Converts task steps to and from their exact names.
 */
using System;
using Newtonsoft.Json;

namespace Net.Sylerex.Jobot.Scheduler.Api
{
    public static class TaskStepHelpers
    {
        /// <summary>
        /// Only "PULL" and "PROCESS" match, case-sensitively; anything else throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static TaskStep From(string value)
        {
            switch (value)
            {
                case "PULL": return TaskStep.PULL;
                case "PROCESS": return TaskStep.PROCESS;
                default: throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Gives the name through Enum.GetName, or null for an undefined value.
        /// </summary>
        public static string ToString(this TaskStep e)
        {
            return Enum.GetName(typeof(TaskStep), e);
        }
    }
}
