/*
 * Client call that sends one ClientEvent and reports SendEventSuccess or GenericFailure via
 * onSuccess, or an exception via onFailure.
 */
using Net.Sylerex.Services.Shared;
namespace Net.Sylerex.Services.Vortex
{
    public interface IEventServiceClient<C> where C : class, IRT.Transport.Client.IClientTransportContext
    {
        void SendEvent(ClientEvent @event, System.Action<IRT.Either<GenericFailure, SendEventSuccess>> onSuccess, System.Action<System.Exception> onFailure, System.Action onAny = null, C ctx = null);
    }
}
