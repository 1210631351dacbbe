/*
 * Wraps an ILogger and drops messages by severity according to LogSettings. The constructor reads
 * the Sandbox switches when the environment is Sandbox and the Live switches for every other
 * value, fixing the three flags for the object's lifetime. Each Log, LogWarning and LogError
 * overload checks its flag, then passes its arguments unchanged to the matching ILogger call.
 */
using SyleRex.TG.Core.Logging;
using SyleRex.TG.General.GlobalLogSettings;
using Net.Sylerex.Octopus.Common;

namespace SyleRex.TG.Core
{
    public class Logger
    {
        /// <summary>
        /// Readonly, so the switches are set only in the constructor; protected, so subclasses can
        /// read them directly.
        /// </summary>
        protected readonly bool logEnable;
        protected readonly bool warningEnable;
        protected readonly bool errorEnable;

        private readonly ILogger logger;

        public Logger(ILogger logger, LogSettings settings, global::Net.Sylerex.Octopus.Common.Environment env)
        {
            this.logger = logger;
            switch (env)
            {
                case global::Net.Sylerex.Octopus.Common.Environment.Sandbox:
                    logEnable = settings.SandboxLogs;
                    warningEnable = settings.SandboxWarnings;
                    errorEnable = settings.SandboxErrors;
                    break;
                default:
                    logEnable = settings.LiveLogs;
                    warningEnable = settings.LiveWarnings;
                    errorEnable = settings.LiveErrors;
                    break;
            }
        }

        /// <summary>
        /// Let callers check a level before building a message for it.
        /// </summary>
        public bool LogEnable => logEnable;
        public bool WarningEnable => warningEnable;
        public bool ErrorEnable => errorEnable;

		#region LOG

		public void Log(string s)
		{
			if (logEnable)
			{
			    logger.Log(s);
			}
		}

		public void Log(string s, string arg0)
		{
		    if (logEnable)
		    {
		        logger.Log(s, arg0);
		    }
		}

		/// <summary>
		/// This overload is chosen for two or more string arguments or an array; with one extra
		/// string, the two-argument overload wins.
		/// </summary>
		public void Log(string s, params string[] arg)
		{
		    if (logEnable)
		    {
		        logger.Log(s, arg);
		    }
		}

		#endregion LOG

		#region LOG WARNING

		public void LogWarning(string s)
		{
			if (warningEnable)
			{
                logger.LogWarning(s);
			}
		}

		public void LogWarning(string s, string arg0)
		{
			if (warningEnable)
			{
                logger.LogWarning(s, arg0);
			}
		}

		public void LogWarning(string s, params string[] arg)
		{
			if (warningEnable)
			{
                logger.LogWarning(s, arg);
			}
		}

		#endregion LOG WARNING

		#region LOG ERROR

		public void LogError(string s)
		{
			if (errorEnable)
			{
                logger.LogError(s);
			}
		}

		public void LogError(string s, string arg0)
		{
			if (errorEnable)
			{
                logger.LogError(s, arg0);
			}
		}

		public void LogError(string s, params string[] arg)
		{
			if (errorEnable)
			{
                logger.LogError(s, arg);
			}
		}

		#endregion LOG ERROR
	}
}
