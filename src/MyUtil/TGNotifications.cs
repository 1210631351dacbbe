using System;
using System.Collections.Generic;
using SyleRex.TG.Mediator;
using SyleRex.TG.Mediator.Controller;

namespace MyUtil
{
    /// <summary>
    /// Sends push notifications to the player through the TG notification service (Sonar).
    /// </summary>
    public static class TGNotifications
    {
        /// <summary>
        /// Asks TG to push the notification to the logged-in player at its date; onFail gets the
        /// error, also when the player is not logged in.
        /// </summary>
        public static void CreateNotification(TGNotificationToSend notification, Action onSuccess, Action<Exception> onFail)
        {
            if (BackendController.Instance == null || !BackendController.Instance.IsLoginCompleted)
            {
                if (onFail != null)
                {
                    onFail(new InvalidOperationException("Notifications need a logged-in player"));
                }
                return;
            }
            BackendController.Instance.Clients.Sonar.CreateNewNotification(
                new Dictionary<string, string> { { "en", notification.Title } },
                new Dictionary<string, string> { { "en", notification.Message } },
                notification.Date, null, null, new List<Guid> { BaseController.UserId }, null,
                response =>
                {
                    if (onSuccess != null)
                    {
                        onSuccess();
                    }
                }, onFail);
        }
    }
}
