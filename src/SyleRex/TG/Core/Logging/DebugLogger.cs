/*
 * Forwards log, warning and error messages to Unity's console with a level prefix, after first
 * raising a matching static event. The format overloads build the text with StringUtils.Format and
 * then go through the single-string methods.
 */
using SyleRex.TG.Tools;
using System;
using UnityEngine;

namespace SyleRex.TG.Core.Logging
{
    public class DebugLogger : ILogger
    {
        /// <summary>
        /// Static, so a subscriber receives messages from every DebugLogger instance.
        /// </summary>
        public static event Action<string> OnLog;
        public static event Action<string> OnWarning;
        public static event Action<string> OnError;

        public void Log(string s)
        {
            // Listeners receive the raw message, without the "Log: " prefix added for the console.
            if (OnLog != null) OnLog(s);
            UnityEngine.Debug.Log("Log: " + s);
        }

        public void Log(string format, string arg0)
        {
            Log(StringUtils.Format(format, arg0));
        }

        public void Log(string format, params string[] arg)
        {
            Log(StringUtils.Format(format, arg));
        }

        public void LogWarning(string s)
        {
            if (OnWarning != null) OnWarning(s);
            UnityEngine.Debug.LogWarning("Warning: " + s);
        }

        public void LogWarning(string format, string arg0)
        {
            LogWarning(StringUtils.Format(format, arg0));
        }

        public void LogWarning(string format, params string[] arg)
        {
            LogWarning(StringUtils.Format(format, arg));
        }

        public void LogError(string s)
        {
            if (OnError != null) OnError(s);
            UnityEngine.Debug.LogWarning("Error: " + s);
        }

        public void LogError(string format, string arg0)
        {
            LogError(StringUtils.Format(format, arg0));
        }

        public void LogError(string format, params string[] arg)
        {
            LogError(StringUtils.Format(format, arg));
        }
    }
}
