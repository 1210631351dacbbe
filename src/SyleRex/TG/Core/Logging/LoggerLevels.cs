using SyleRex.TG.Core.Logging;

namespace IRT.Transport
{
    /// <summary>
    /// A message at an IRT log level, through the SDK logger's method for that level.
    /// </summary>
    public static class LoggerLevels
    {
        public static void Logf(this ILogger logger, LogLevel level, string message)
        {
            switch (level)
            {
                case LogLevel.Error:
                    logger.LogError(message);
                    break;
                case LogLevel.Warning:
                    logger.LogWarning(message);
                    break;
                default:
                    logger.Log(message);
                    break;
            }
        }
    }
}
