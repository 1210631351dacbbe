/*
 * Per-call options for ClientTransport.Send: whether to attach authorization, and whether the
 * authenticator should fail fast.
 */
using IRT.Transport.Client;

namespace IRT.Transport
{
    public class ClientTransportContext : IClientTransportContext
    {
        public readonly bool UseAuth;
        public readonly bool FailOnAuthError;

        public ClientTransportContext(bool useAuth, bool failOnAuthError)
        {
            UseAuth = useAuth;
            FailOnAuthError = failOnAuthError;
        }
    }
}
