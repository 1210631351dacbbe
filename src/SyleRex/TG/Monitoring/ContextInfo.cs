/*
 * Holds context values for monitoring, already converted to strings, with "null" standing for null
 * values.
 */
using System.Collections.Generic;

namespace SyleRex.TG.Monitoring
{
    public class ContextInfo
    {
        public int Version;

        public Dictionary<string, string> SystemContexts;

        public Dictionary<string, string> UserContexts;
    }
}
