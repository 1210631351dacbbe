/*
 * Server-side contract: each operation takes a caller context of type C and returns either a
 * GenericFailure or its result directly.
 */
using System;
using IRT;

namespace Net.Sylerex.Services.Sonar
{
    public interface INotificationServiceServer<C>
    {
        Either<Net.Sylerex.Services.Shared.GenericFailure, ConfirmedNotification> Register(C ctx, NotificationProvider provider, Notification notification);
        Either<Net.Sylerex.Services.Shared.GenericFailure, Notification> FetchByID(C ctx, NotificationID notificationId);
        Either<Net.Sylerex.Services.Shared.GenericFailure, CanceledNotification> Cancel(C ctx, NotificationID notificationId);
    }
}
