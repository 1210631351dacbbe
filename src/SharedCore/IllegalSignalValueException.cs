/*
 * Exception thrown when a signal is invoked in the form its ConstantValue setting forbids.
 */
using System;

namespace SharedCore
{
	public class IllegalSignalValueException : Exception
	{
		public IllegalSignalValueException(string msg) : base(msg)
		{

		}
	}
}
