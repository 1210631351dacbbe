/*
 * Client call that lists an app's notification recipients for one provider, with nullable limit
 * and offset, returning RecipientList or GenericFailure through callbacks.
 */
using Net.Sylerex.Services.Shared;
namespace Net.Sylerex.Services.Sonar
{
    public interface IPrivateRecipientsServiceClient<C> where C : class, IRT.Transport.Client.IClientTransportContext
    {
        void RetrieveOffset(AppId appId, NotificationProvider provider, int? limit, int? offset, System.Action<IRT.Either<GenericFailure, RecipientList>> onSuccess, System.Action<System.Exception> onFailure, System.Action onAny = null, C ctx = null);
    }
}
