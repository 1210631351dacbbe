using Net.Sylerex.Services.Shared;
namespace Net.Sylerex.Services.Vortex
{
    public interface IEventServiceServer<C>
    {
        /// <summary>
        /// Returns EventSendingSuccess, whereas trait sending returns CommonSuccess.
        /// </summary>
        IRT.Either<GenericFailure, EventSendingSuccess> SendEvent(C ctx, ClientEvent @event);
    }
}
