/*
 * Logging contract at three levels. Each level has a plain message, a format with one string
 * argument, and a format with a params string array.
 */
namespace SyleRex.TG.Core.Logging
{
    public interface ILoger
    {
        void Log(string s);

        void Log(string format, string arg0);

        void Log(string format, params string[] arg);

        void LogWarning(string s);

        void LogWarning(string format, string arg0);

        void LogWarning(string format, params string[] arg);

        void LogError(string s);

        void LogError(string format, string arg0);

        void LogError(string format, params string[] arg);
    }
}
