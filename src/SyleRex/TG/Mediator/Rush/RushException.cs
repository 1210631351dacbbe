/*
 * Defines a base exception that carries a message, and a subclass that formats a failure message
 * together with a signed byte code into its text.
 */
using System;
using SyleRex.TG.Tools;

namespace SyleRex.TG.Mediator.Rush
{
	public class RushException : Exception
	{
		public RushException(string message) : base(message)
		{
           
		}
	}

	public class CommonFailureRushException : RushException
	{
		public CommonFailureRushException(string message, sbyte code)
            : base(StringUtils.Format("Common failure. Message: \"{0}\". Code: {1}.", message, code.ToString()))
		{
            
		}
	}
}
