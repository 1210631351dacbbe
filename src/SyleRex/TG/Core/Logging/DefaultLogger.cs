/*
 * Writes messages to the Unity console with a "[TG] " prefix at info, warning and error level.
 * Each format overload formats its arguments with StringUtils.Format and then calls the plain
 * overload of the same level. Errors also append the current stack trace on a new line. Only the
 * info methods are virtual, so a subclass can redirect info output but not warnings or errors.
 */
using System;
using System.Diagnostics;
using SyleRex.TG.Tools;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace SyleRex.TG.Core.Logging
{
	public class DefaultLogger : ILogger
	{
		public DefaultLogger()
		{
		}

		public virtual void Log(string s)
		{
			Debug.Log(TGTag + s);
		}

		public virtual void Log(string format, string arg0)
		{
			Log(StringUtils.Format(format, arg0));
		}

		public virtual void Log(string format, params string[] arg)
		{
			Log(StringUtils.Format(format, arg));
		}

		private const string TGTag = "[TG] ";

		public void LogWarning(string s)
		{
			Debug.LogWarning(TGTag + s);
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
			Debug.LogError(StringUtils.Format("[TG] {0}\n{1}", s, System.Environment.StackTrace));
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
