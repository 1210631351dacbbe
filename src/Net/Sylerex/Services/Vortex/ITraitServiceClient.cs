/*
 * Client call that sends a ClientTraitData payload. Success is a CommonSuccess rather than the
 * event service's SendEventSuccess, and exceptions go to onFailure.
 */
using Net.Sylerex.Services.Shared;
namespace Net.Sylerex.Services.Vortex
{
    public interface ITraitServiceClient<C> where C : class, IRT.Transport.Client.IClientTransportContext
    {
        void SendTraits(ClientTraitData payload, System.Action<IRT.Either<GenericFailure, CommonSuccess>> onSuccess, System.Action<System.Exception> onFailure, System.Action onAny = null, C ctx = null);
    }
}
