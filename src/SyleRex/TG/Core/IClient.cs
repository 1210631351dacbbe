/*
 * Groups a client's stateful fingerprint, vault, vortex and sonar sub-clients with the credential
 * manager that serves them.
 */
using SyleRex.TG.Core.Credentials;
using SyleRex.TG.Core.Stateful;


namespace SyleRex.TG.Core
{
	public interface IClient
	{
		StatefulFingerprintClient Fingerprint { get; }
		StatefulVaultClient Vault { get; }
		StatefulVortexClient Vortex { get; }
		StatefulSonarClient Sonar { get; }

		CredentialManager CredentialManager { get; }
	}
}
