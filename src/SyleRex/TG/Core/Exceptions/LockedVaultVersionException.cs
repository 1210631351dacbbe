/*
 * Credentials exception raised with a fixed message for a locked vault uuid.
 */
namespace SyleRex.TG.Core.Exceptions
{
	public class LockedVaultVersionException : CredentialsException
	{
		public LockedVaultVersionException() : base("Got locked vault uuid. You have to update your identity information")
		{}
	}
}
