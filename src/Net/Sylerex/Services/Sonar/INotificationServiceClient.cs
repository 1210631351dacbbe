/*
 * Callback-based client contract for the notification service. Each call delivers either a
 * GenericFailure or its typed result to onSuccess, delivers exceptions to onFailure, and takes an
 * optional onAny callback and transport context.
 */
using System;
using IRT;
using IRT.Transport.Client;

namespace Net.Sylerex.Services.Sonar
{
    public interface INotificationServiceClient<C> where C : class, IClientTransportContext
    {
        void Register(NotificationProvider provider, Notification notification, Action<Either<Net.Sylerex.Services.Shared.GenericFailure, ConfirmedNotification>> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
        void FetchByID(NotificationID notificationId, Action<Either<Net.Sylerex.Services.Shared.GenericFailure, Notification>> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
        void Cancel(NotificationID notificationId, Action<Either<Net.Sylerex.Services.Shared.GenericFailure, CanceledNotification>> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
    }
}
