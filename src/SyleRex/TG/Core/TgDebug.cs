/*
 * Routes log output through per-area on/off switches to one replaceable logger. Each area class,
 * such as FlowDebug or StoreDebug, forwards its static calls to its own BaseDebug. BaseDebug drops
 * the message unless the switch for that level is on, and otherwise calls the matching TGDebug
 * method, which hands it to Loger. Init sets the log, warning and error switches of all eleven
 * areas from GlobalLogSettings, picking either the sandbox or the live values. The switches are
 * plain bools, so every area call is dropped until they are set, while calls made straight on
 * TGDebug go to the logger unfiltered.
 */
using Net.Sylerex.Octopus.Common;
using SyleRex.TG.Core.Logging;
using SyleRex.TG.General;

namespace SyleRex.TG.Core
{
	#region Sugar classes
	/// <summary>
	/// Class for logging in device.
	/// </summary>
	public static class TGDebug
	{
		/// <summary>
		/// Stays null until Loger is first read or assigned; all TGDebug output goes to whatever it
		/// holds.
		/// </summary>
		private static ILoger loger;
		/// <summary>
		/// The area loggers by their other names.
		/// </summary>
		public static BaseDebug AppFlow => FlowDebug.Debug;
		public static BaseDebug LowLevel => LowLevelDebug.Debug;
		public static BaseDebug Bundles => ConfigDebug.Debug;

		/// <summary>
		/// The getter creates a DefaultLoger on first read, so assigning null falls back to a new
		/// DefaultLoger on the next read.
		/// </summary>
		public static ILoger Loger
		{
			get
			{
				if (loger == null)
				{
					loger = new DefaultLoger();
				}
				return loger;
			}
			set { loger = value; }
		}

		/// <summary>
		/// No switches are checked here; filtering happens in BaseDebug before these methods are
		/// called.
		/// </summary>
		public static void Log(string s)
		{
			Loger.Log(s);
		}

		/// <summary>
		/// A call with exactly one string argument binds to this overload rather than the params
		/// one, so no array is built for it.
		/// </summary>
		public static void Log(string s, string arg0)
		{
			Loger.Log(s, arg0);
		}

		public static void Log(string s, params string[] arg)
		{
			Loger.Log(s, arg);
		}

		public static void LogWarning(string s)
		{
			Loger.LogWarning(s);
		}

		public static void LogWarning(string s, string arg0)
		{
			Loger.LogWarning(s, arg0);
		}

		public static void LogWarning(string s, params string[] arg)
		{
			Loger.LogWarning(s, arg);
		}

		public static void LogError(string s)
		{
			Loger.LogError(s);
		}

		public static void LogError(string s, string arg0)
		{
			Loger.LogError(s, arg0);
		}

		public static void LogError(string s, params string[] arg)
		{
			Loger.LogError(s, arg);
		}

		/// <summary>
		/// Each call overwrites all 33 switches (three per area), so a later call fully replaces an
		/// earlier one; any environment other than Sandbox or Live throws
		/// ArgumentOutOfRangeException before any switch changes. Example: with Environment.Live,
		/// settings.Flow.LiveErrors true and settings.Flow.LiveLogs false, FlowDebug.LogError
		/// reaches the logger while FlowDebug.Log is dropped.
		/// </summary>
		public static void Init(global::Net.Sylerex.Octopus.Common.Environment settingsEnvironment, GlobalLogSettings settings)
		{
			switch (settingsEnvironment)
			{
				case global::Net.Sylerex.Octopus.Common.Environment.Sandbox:
					RushDebug.Debug.LogEnable = settings.Rush.SandboxLogs;
					RushDebug.Debug.WarningEnable = settings.Rush.SandboxWarnings;
					RushDebug.Debug.ErrorEnable = settings.Rush.SandboxErrors;
					NotificationDebug.Debug.LogEnable = settings.Notifications.SandboxLogs;
					NotificationDebug.Debug.WarningEnable = settings.Notifications.SandboxWarnings;
					NotificationDebug.Debug.ErrorEnable = settings.Notifications.SandboxErrors;
					LeaderboardsDebug.Debug.LogEnable = settings.Leaderboards.SandboxLogs;
					LeaderboardsDebug.Debug.WarningEnable = settings.Leaderboards.SandboxWarnings;
					LeaderboardsDebug.Debug.ErrorEnable = settings.Leaderboards.SandboxErrors;
					AnalyticsDebug.Debug.LogEnable = settings.Analytics.SandboxLogs;
					AnalyticsDebug.Debug.WarningEnable = settings.Analytics.SandboxWarnings;
					AnalyticsDebug.Debug.ErrorEnable = settings.Analytics.SandboxErrors;
					ConfigDebug.Debug.LogEnable = settings.Config.SandboxLogs;
					ConfigDebug.Debug.WarningEnable = settings.Config.SandboxWarnings;
					ConfigDebug.Debug.ErrorEnable = settings.Config.SandboxErrors;
					StoreDebug.Debug.LogEnable = settings.Store.SandboxLogs;
					StoreDebug.Debug.WarningEnable = settings.Store.SandboxWarnings;
					StoreDebug.Debug.ErrorEnable = settings.Store.SandboxErrors;
					FlowDebug.Debug.LogEnable = settings.Flow.SandboxLogs;
					FlowDebug.Debug.WarningEnable = settings.Flow.SandboxWarnings;
					FlowDebug.Debug.ErrorEnable = settings.Flow.SandboxErrors;
					LowLevelDebug.Debug.LogEnable = settings.LowLevel.SandboxLogs;
					LowLevelDebug.Debug.WarningEnable = settings.LowLevel.SandboxWarnings;
					LowLevelDebug.Debug.ErrorEnable = settings.LowLevel.SandboxErrors;
					// The Transport and FB areas read the TransportLogs and FbLogs groups, whose
					// names differ from those of the area classes.
					TransportDebug.Debug.LogEnable = settings.TransportLogs.SandboxLogs;
					TransportDebug.Debug.WarningEnable = settings.TransportLogs.SandboxWarnings;
					TransportDebug.Debug.ErrorEnable = settings.TransportLogs.SandboxErrors;
					FBDebug.Debug.LogEnable = settings.FbLogs.SandboxLogs;
					FBDebug.Debug.WarningEnable = settings.FbLogs.SandboxWarnings;
					FBDebug.Debug.ErrorEnable = settings.FbLogs.SandboxErrors;
					BookkeeperDebug.Debug.LogEnable = settings.Bookkeeper.SandboxLogs;
					BookkeeperDebug.Debug.WarningEnable = settings.Bookkeeper.SandboxWarnings;
					BookkeeperDebug.Debug.ErrorEnable = settings.Bookkeeper.SandboxErrors;
					break;
				// Sets the same eleven areas as the Sandbox branch, reading the Live fields of
				// each settings group instead.
				case global::Net.Sylerex.Octopus.Common.Environment.Live:
					RushDebug.Debug.LogEnable = settings.Rush.LiveLogs;
					RushDebug.Debug.WarningEnable = settings.Rush.LiveWarnings;
					RushDebug.Debug.ErrorEnable = settings.Rush.LiveErrors;
					NotificationDebug.Debug.LogEnable = settings.Notifications.LiveLogs;
					NotificationDebug.Debug.WarningEnable = settings.Notifications.LiveWarnings;
					NotificationDebug.Debug.ErrorEnable = settings.Notifications.LiveErrors;
					LeaderboardsDebug.Debug.LogEnable = settings.Leaderboards.LiveLogs;
					LeaderboardsDebug.Debug.WarningEnable = settings.Leaderboards.LiveWarnings;
					LeaderboardsDebug.Debug.ErrorEnable = settings.Leaderboards.LiveErrors;
					AnalyticsDebug.Debug.LogEnable = settings.Analytics.LiveLogs;
					AnalyticsDebug.Debug.WarningEnable = settings.Analytics.LiveWarnings;
					AnalyticsDebug.Debug.ErrorEnable = settings.Analytics.LiveErrors;
					ConfigDebug.Debug.LogEnable = settings.Config.LiveLogs;
					ConfigDebug.Debug.WarningEnable = settings.Config.LiveWarnings;
					ConfigDebug.Debug.ErrorEnable = settings.Config.LiveErrors;
					StoreDebug.Debug.LogEnable = settings.Store.LiveLogs;
					StoreDebug.Debug.WarningEnable = settings.Store.LiveWarnings;
					StoreDebug.Debug.ErrorEnable = settings.Store.LiveErrors;
					FlowDebug.Debug.LogEnable = settings.Flow.LiveLogs;
					FlowDebug.Debug.WarningEnable = settings.Flow.LiveWarnings;
					FlowDebug.Debug.ErrorEnable = settings.Flow.LiveErrors;
					LowLevelDebug.Debug.LogEnable = settings.LowLevel.LiveLogs;
					LowLevelDebug.Debug.WarningEnable = settings.LowLevel.LiveWarnings;
					LowLevelDebug.Debug.ErrorEnable = settings.LowLevel.LiveErrors;
					TransportDebug.Debug.LogEnable = settings.TransportLogs.LiveLogs;
					TransportDebug.Debug.WarningEnable = settings.TransportLogs.LiveWarnings;
					TransportDebug.Debug.ErrorEnable = settings.TransportLogs.LiveErrors;
					FBDebug.Debug.LogEnable = settings.FbLogs.LiveLogs;
					FBDebug.Debug.WarningEnable = settings.FbLogs.LiveWarnings;
					FBDebug.Debug.ErrorEnable = settings.FbLogs.LiveErrors;
					BookkeeperDebug.Debug.LogEnable = settings.Bookkeeper.LiveLogs;
					BookkeeperDebug.Debug.WarningEnable = settings.Bookkeeper.LiveWarnings;
					BookkeeperDebug.Debug.ErrorEnable = settings.Bookkeeper.LiveErrors;
					break;
				default:
					throw new System.ArgumentOutOfRangeException("settingsEnvironment", settingsEnvironment, null);
			}
		}
	}

	/// <summary>
	/// Holds one area's three switches and passes a call on to TGDebug only if the switch for its
	/// level is on; the switches are public fields that start false.
	/// </summary>
	public class BaseDebug
	{
		public bool LogEnable;
		public bool WarningEnable;
		public bool ErrorEnable;

		/// <summary>
		/// Each level has its own flag, so errors can stay on while plain logs for the same area
		/// are off.
		/// </summary>
		public void Log(string s)
		{
			if (LogEnable) TGDebug.Log(s);
		}

		public void Log(string s, string arg0)
		{
			if (LogEnable) TGDebug.Log(s, arg0);
		}

		public void Log(string s, params string[] arg)
		{
			if (LogEnable) TGDebug.Log(s, arg);
		}

		public void LogWarning(string s)
		{
			if (WarningEnable) TGDebug.LogWarning(s);
		}

		public void LogWarning(string s, string arg0)
		{
			if (WarningEnable) TGDebug.LogWarning(s, arg0);
		}

		public void LogWarning(string s, params string[] arg)
		{
			if (WarningEnable) TGDebug.LogWarning(s, arg);
		}

		public void LogError(string s)
		{
			if (ErrorEnable) TGDebug.LogError(s);
		}

		public void LogError(string s, string arg0)
		{
			if (ErrorEnable) TGDebug.LogError(s, arg0);
		}

		public void LogError(string s, params string[] arg)
		{
			if (ErrorEnable) TGDebug.LogError(s, arg);
		}
	}

	/// <summary>
	/// Like the other area classes, its nine Log, LogWarning and LogError methods only forward to
	/// Debug, so the switches Init copies from settings.Notifications decide what gets through.
	/// </summary>
	public static class NotificationDebug
	{
		public static void Log(string s)
		{
			Debug.Log(s);
		}

		public static void Log(string s, string arg0)
		{
			Debug.Log(s, arg0);
		}

		public static void Log(string s, params string[] arg)
		{
			Debug.Log(s, arg);
		}

		public static void LogWarning(string s)
		{
			Debug.LogWarning(s);
		}

		public static void LogWarning(string s, string arg0)
		{
			Debug.LogWarning(s, arg0);
		}

		public static void LogWarning(string s, params string[] arg)
		{
			Debug.LogWarning(s, arg);
		}

		public static void LogError(string s)
		{
			Debug.LogError(s);
		}

		public static void LogError(string s, string arg0)
		{
			Debug.LogError(s, arg0);
		}

		public static void LogError(string s, params string[] arg)
		{
			Debug.LogError(s, arg);
		}

		/// <summary>
		/// Declared last but still initialized before any method reads it; since the field is not
		/// readonly, assigning a new BaseDebug replaces the switches Init set for this area.
		/// </summary>
		public static BaseDebug Debug = new BaseDebug();
	}

	/// <summary>
	/// Gated by the switches Init copies from settings.Rush.
	/// </summary>
	public static class RushDebug
	{
		public static void Log(string s)
		{
			Debug.Log(s);
		}

		public static void Log(string s, string arg0)
		{
			Debug.Log(s, arg0);
		}

		public static void Log(string s, params string[] arg)
		{
			Debug.Log(s, arg);
		}

		public static void LogWarning(string s)
		{
			Debug.LogWarning(s);
		}

		public static void LogWarning(string s, string arg0)
		{
			Debug.LogWarning(s, arg0);
		}

		public static void LogWarning(string s, params string[] arg)
		{
			Debug.LogWarning(s, arg);
		}

		public static void LogError(string s)
		{
			Debug.LogError(s);
		}

		public static void LogError(string s, string arg0)
		{
			Debug.LogError(s, arg0);
		}

		public static void LogError(string s, params string[] arg)
		{
			Debug.LogError(s, arg);
		}

		public static BaseDebug Debug = new BaseDebug();
	}

	/// <summary>
	/// Gated by the switches Init copies from settings.Leaderboards.
	/// </summary>
	public static class LeaderboardsDebug
	{
		public static void Log(string s)
		{
			Debug.Log(s);
		}

		public static void Log(string s, string arg0)
		{
			Debug.Log(s, arg0);
		}

		public static void Log(string s, params string[] arg)
		{
			Debug.Log(s, arg);
		}

		public static void LogWarning(string s)
		{
			Debug.LogWarning(s);
		}

		public static void LogWarning(string s, string arg0)
		{
			Debug.LogWarning(s, arg0);
		}

		public static void LogWarning(string s, params string[] arg)
		{
			Debug.LogWarning(s, arg);
		}

		public static void LogError(string s)
		{
			Debug.LogError(s);
		}

		public static void LogError(string s, string arg0)
		{
			Debug.LogError(s, arg0);
		}

		public static void LogError(string s, params string[] arg)
		{
			Debug.LogError(s, arg);
		}

		public static BaseDebug Debug = new BaseDebug();
	}

	/// <summary>
	/// Gated by the switches Init copies from settings.Analytics.
	/// </summary>
	public static class AnalyticsDebug
	{
		public static void Log(string s)
		{
			Debug.Log(s);
		}

		public static void Log(string s, string arg0)
		{
			Debug.Log(s, arg0);
		}

		public static void Log(string s, params string[] arg)
		{
			Debug.Log(s, arg);
		}

		public static void LogWarning(string s)
		{
			Debug.LogWarning(s);
		}

		public static void LogWarning(string s, string arg0)
		{
			Debug.LogWarning(s, arg0);
		}

		public static void LogWarning(string s, params string[] arg)
		{
			Debug.LogWarning(s, arg);
		}

		public static void LogError(string s)
		{
			Debug.LogError(s);
		}

		public static void LogError(string s, string arg0)
		{
			Debug.LogError(s, arg0);
		}

		public static void LogError(string s, params string[] arg)
		{
			Debug.LogError(s, arg);
		}

		public static BaseDebug Debug = new BaseDebug();
	}

	/// <summary>
	/// Gated by the switches Init copies from settings.Bookkeeper.
	/// </summary>
	public static class BookkeeperDebug
	{
		public static void Log(string s)
		{
			Debug.Log(s);
		}

		public static void Log(string s, string arg0)
		{
			Debug.Log(s, arg0);
		}

		public static void Log(string s, params string[] arg)
		{
			Debug.Log(s, arg);
		}

		public static void LogWarning(string s)
		{
			Debug.LogWarning(s);
		}

		public static void LogWarning(string s, string arg0)
		{
			Debug.LogWarning(s, arg0);
		}

		public static void LogWarning(string s, params string[] arg)
		{
			Debug.LogWarning(s, arg);
		}

		public static void LogError(string s)
		{
			Debug.LogError(s);
		}

		public static void LogError(string s, string arg0)
		{
			Debug.LogError(s, arg0);
		}

		public static void LogError(string s, params string[] arg)
		{
			Debug.LogError(s, arg);
		}

		public static BaseDebug Debug = new BaseDebug();
	}

	/// <summary>
	/// Gated by the settings.Config switches; TGDebug.Bundles returns this class's Debug object, so
	/// that alias is switched the same way.
	/// </summary>
	public static class ConfigDebug
	{
		public static void Log(string s)
		{
			Debug.Log(s);
		}

		public static void Log(string s, string arg0)
		{
			Debug.Log(s, arg0);
		}

		public static void Log(string s, params string[] arg)
		{
			Debug.Log(s, arg);
		}

		public static void LogWarning(string s)
		{
			Debug.LogWarning(s);
		}

		public static void LogWarning(string s, string arg0)
		{
			Debug.LogWarning(s, arg0);
		}

		public static void LogWarning(string s, params string[] arg)
		{
			Debug.LogWarning(s, arg);
		}

		public static void LogError(string s)
		{
			Debug.LogError(s);
		}

		public static void LogError(string s, string arg0)
		{
			Debug.LogError(s, arg0);
		}

		public static void LogError(string s, params string[] arg)
		{
			Debug.LogError(s, arg);
		}

		public static BaseDebug Debug = new BaseDebug();
	}

	/// <summary>
	/// Gated by the switches Init copies from settings.Store.
	/// </summary>
	public static class StoreDebug
	{
		public static void Log(string s)
		{
			Debug.Log(s);
		}

		public static void Log(string s, string arg0)
		{
			Debug.Log(s, arg0);
		}

		public static void Log(string s, params string[] arg)
		{
			Debug.Log(s, arg);
		}

		public static void LogWarning(string s)
		{
			Debug.LogWarning(s);
		}

		public static void LogWarning(string s, string arg0)
		{
			Debug.LogWarning(s, arg0);
		}

		public static void LogWarning(string s, params string[] arg)
		{
			Debug.LogWarning(s, arg);
		}

		public static void LogError(string s)
		{
			Debug.LogError(s);
		}

		public static void LogError(string s, string arg0)
		{
			Debug.LogError(s, arg0);
		}

		public static void LogError(string s, params string[] arg)
		{
			Debug.LogError(s, arg);
		}

		public static BaseDebug Debug = new BaseDebug();
	}

	/// <summary>
	/// Gated by the settings.Flow switches and also reachable as TGDebug.AppFlow;
	/// PersistenceManager reports its save failures through LogError here, so those appear only
	/// while ErrorEnable is on.
	/// </summary>
	public static class FlowDebug
	{
		public static void Log(string s)
		{
			Debug.Log(s);
		}

		public static void Log(string s, string arg0)
		{
			Debug.Log(s, arg0);
		}

		public static void Log(string s, params string[] arg)
		{
			Debug.Log(s, arg);
		}

		public static void LogWarning(string s)
		{
			Debug.LogWarning(s);
		}

		public static void LogWarning(string s, string arg0)
		{
			Debug.LogWarning(s, arg0);
		}

		public static void LogWarning(string s, params string[] arg)
		{
			Debug.LogWarning(s, arg);
		}

		public static void LogError(string s)
		{
			Debug.LogError(s);
		}

		public static void LogError(string s, string arg0)
		{
			Debug.LogError(s, arg0);
		}

		public static void LogError(string s, params string[] arg)
		{
			Debug.LogError(s, arg);
		}

		public static BaseDebug Debug = new BaseDebug();
	}

	/// <summary>
	/// Gated by the settings.LowLevel switches and also reachable as TGDebug.LowLevel.
	/// </summary>
	public static class LowLevelDebug
	{
		public static void Log(string s)
		{
			Debug.Log(s);
		}

		public static void Log(string s, string arg0)
		{
			Debug.Log(s, arg0);
		}

		public static void Log(string s, params string[] arg)
		{
			Debug.Log(s, arg);
		}

		public static void LogWarning(string s)
		{
			Debug.LogWarning(s);
		}

		public static void LogWarning(string s, string arg0)
		{
			Debug.LogWarning(s, arg0);
		}

		public static void LogWarning(string s, params string[] arg)
		{
			Debug.LogWarning(s, arg);
		}

		public static void LogError(string s)
		{
			Debug.LogError(s);
		}

		public static void LogError(string s, string arg0)
		{
			Debug.LogError(s, arg0);
		}

		public static void LogError(string s, params string[] arg)
		{
			Debug.LogError(s, arg);
		}

		public static BaseDebug Debug = new BaseDebug();
	}

	/// <summary>
	/// Besides the nine forwarding methods, adds helpers that format web requests and responses;
	/// all of it is gated by the switches Init copies from settings.TransportLogs.
	/// </summary>
	public static class TransportDebug
	{
		public static void Log(string s)
		{
			Debug.Log(s);
		}

		public static void Log(string s, string arg0)
		{
			Debug.Log(s, arg0);
		}

		public static void Log(string s, params string[] arg)
		{
			Debug.Log(s, arg);
		}

		public static void LogWarning(string s)
		{
			Debug.LogWarning(s);
		}

		public static void LogWarning(string s, string arg0)
		{
			Debug.LogWarning(s, arg0);
		}

		public static void LogWarning(string s, params string[] arg)
		{
			Debug.LogWarning(s, arg);
		}

		public static void LogError(string s)
		{
			Debug.LogError(s);
		}

		public static void LogError(string s, string arg0)
		{
			Debug.LogError(s, arg0);
		}

		public static void LogError(string s, params string[] arg)
		{
			Debug.LogError(s, arg);
		}

		/// <summary>
		/// Returns at once when LogEnable is off, so the header text is never built; request must
		/// be non-null because its method and url are read unconditionally. Each header becomes one
		/// line, e.g. Accept with application/json gives "Accept":"application/json" followed by a
		/// newline.
		/// </summary>
		public static void LogRequest(UnityEngine.Networking.UnityWebRequest request, string data, System.Collections.Generic.IDictionary<string, string> headers)
		{
			if (!Debug.LogEnable) return;

			// Two arguments bind to the params overload, and the call passes back through Debug,
			// which checks LogEnable again.
			Log("Request: {0} {1}", request.method, request.url);

			// Null and empty header dictionaries both skip the Headers entry.
			if (headers != null && headers.Count > 0)
			{
				var headerBuilder = new System.Text.StringBuilder();
				foreach (var header in headers)
				{
					headerBuilder.AppendFormat("\"{0}\":\"{1}\"", header.Key, header.Value);
					headerBuilder.AppendLine();
				}
				Log("Headers:\n{0}", headerBuilder.ToString());
			}

			// Only a null body is skipped; an empty string is still logged as Body followed by
			// nothing.
			if (data != null)
			{
				Log("Body: {0}", data);
			}
		}
		/// <summary>
		/// Also returns early when LogEnable is off; the status code is turned into a string
		/// because every Log overload takes only strings.
		/// </summary>
		public static void LogResponse(string url, string response, long resultCode, System.Collections.Generic.Dictionary<string, string> headers)
		{
			if (!Debug.LogEnable) return;

			// Null and empty bodies both print as the word null, e.g. Body: null, so the two can't
			// be told apart in the log.
			if (string.IsNullOrEmpty(response))
			{
				response = "null";
			}

			Log("Response: {0} ({1})\nBody: {2}", url, resultCode.ToString(), response);
		}

		public static BaseDebug Debug = new BaseDebug();
	}

	/// <summary>
	/// Gated by the switches Init copies from settings.FbLogs.
	/// </summary>
	public static class FBDebug
	{
		public static void Log(string s)
		{
			Debug.Log(s);
		}

		public static void Log(string s, string arg0)
		{
			Debug.Log(s, arg0);
		}

		public static void Log(string s, params string[] arg)
		{
			Debug.Log(s, arg);
		}

		public static void LogWarning(string s)
		{
			Debug.LogWarning(s);
		}

		public static void LogWarning(string s, string arg0)
		{
			Debug.LogWarning(s, arg0);
		}

		public static void LogWarning(string s, params string[] arg)
		{
			Debug.LogWarning(s, arg);
		}

		public static void LogError(string s)
		{
			Debug.LogError(s);
		}

		public static void LogError(string s, string arg0)
		{
			Debug.LogError(s, arg0);
		}

		public static void LogError(string s, params string[] arg)
		{
			Debug.LogError(s, arg);
		}

		public static BaseDebug Debug = new BaseDebug();
	}
	#endregion
}
