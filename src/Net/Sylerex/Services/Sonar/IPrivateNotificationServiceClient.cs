/*
 * Callback-style client for an app's notifications. It can list notifications for one provider
 * with limit/offset paging, register a notification, and fetch or cancel one by ID. Each call
 * reports a GenericFailure or a typed success through onSuccess and exceptions through onFailure.
 * The optional context must be a class that implements the client transport context.
 */
using Net.Sylerex.Services.Shared;
namespace Net.Sylerex.Services.Sonar
{
    public interface IPrivateNotificationServiceClient<C> where C : class, IRT.Transport.Client.IClientTransportContext
    {
        void RetrieveOffset(AppId appId, NotificationProvider provider, int? limit, int? offset, System.Action<IRT.Either<GenericFailure, NotificationList>> onSuccess, System.Action<System.Exception> onFailure, System.Action onAny = null, C ctx = null);
        void Register(AppId appId, NotificationProvider provider, Notification notification, System.Action<IRT.Either<GenericFailure, ConfirmedNotification>> onSuccess, System.Action<System.Exception> onFailure, System.Action onAny = null, C ctx = null);
        void FetchByID(NotificationID notificationId, System.Action<IRT.Either<GenericFailure, Notification>> onSuccess, System.Action<System.Exception> onFailure, System.Action onAny = null, C ctx = null);
        void Cancel(NotificationID notificationId, System.Action<IRT.Either<GenericFailure, CanceledNotification>> onSuccess, System.Action<System.Exception> onFailure, System.Action onAny = null, C ctx = null);
    }
}
