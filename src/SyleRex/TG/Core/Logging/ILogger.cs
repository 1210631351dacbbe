/*
 * Declares logging at three severities, each taking a plain message, a format with one argument,
 * or a format with many string arguments.
 */
using System;

namespace SyleRex.TG.Core.Logging
{
    public interface ILogger
    {
        void Log(string s);
        void Log(string format, string arg0);
        void Log(string format, params string[] arg);
        void LogWarning(string s);
        void LogWarning(string format, string arg0);
        void LogWarning(string format, params string[] arg);
        void LogError(String s);
        void LogError(string format, string arg0);
        void LogError(string format, params string[] arg);
    }
}
