using Net.Sylerex.Services.Shared;
namespace Net.Sylerex.Services.Vortex
{
    public interface IEventServiceServer<C>
    {
        /// <summary>
        /// Returns SendEventSuccess, whereas trait sending returns CommonSuccess.
        /// </summary>
        IRT.Either<GenericFailure, SendEventSuccess> SendEvent(C ctx, ClientEvent @event);
    }
}
