/*
 * Synchronous server side of the notification service. Each method mirrors the client call, with a
 * leading context, and returns the Either directly; limit and offset are nullable and may be left
 * unset.
 */
using Net.Sylerex.Services.Shared;
namespace Net.Sylerex.Services.Sonar
{
    public interface IPrivateNotificationServiceServer<C>
    {
        IRT.Either<GenericFailure, NotificationList> RetrieveOffset(C ctx, AppId appId, NotificationProvider provider, int? limit, int? offset);
        IRT.Either<GenericFailure, ConfirmedNotification> Register(C ctx, AppId appId, NotificationProvider provider, Notification notification);
        IRT.Either<GenericFailure, Notification> FetchByID(C ctx, NotificationID notificationId);
        IRT.Either<GenericFailure, CanceledNotification> Cancel(C ctx, NotificationID notificationId);
    }
}
