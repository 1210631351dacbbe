/*
 * Wraps the OneSignal push SDK. Init starts the SDK with automatic permission prompting and in-app
 * launch URLs, registers an opened-notification handler, maps the app's in-focus display setting
 * onto OneSignal's option, and tags the device with the current user id. SendTag can be called
 * again later to re-tag the device with another id. GetSubscriptionStatus reports true only when
 * notification permission is authorized and the user is subscribed.
 */
using SyleRex.TG.Core;
using SyleRex.TG.Core.Model.Responses.Fingerprint;
using System.Collections.Generic;

namespace SyleRex.TG.Mediator.Services {
    public class OneSignalMediator {
        /// <summary>
        /// Tag key under which SendTag stores the user id.
        /// </summary>
        string FINGERPRINT_PRIMARY_ID = "fingerprint_primary_id";

        public OneSignalMediator() { }
        public void Init(General.Settings settings, string currentUserId) {
            TGDebug.Log("OneSignalMediator:: Init started.");
            OneSignal.StartInit(settings.OneSignalAppId)
                .Settings(new Dictionary<string, bool> {
                {"kOSSettingsAutoPrompt", true },
                {"kOSSettingsInAppLaunchURL", true }
                }).
                HandleNotificationOpened(HandleNotificationOpened).
                EndInit();

            // A setting value with no matching case falls back to showing nothing while the app is
            // in focus.
            OneSignal.inFocusDisplayType = settings.Services.Notifications.NotificationInFocusDisplay switch {
                General.ServicesSettings.NotificationsSettings.NotificationInFocusDisplayOption.None => OneSignal.OSInFocusDisplayOption.None,
                General.ServicesSettings.NotificationsSettings.NotificationInFocusDisplayOption.InAppAlert => OneSignal.OSInFocusDisplayOption.InAppAlert,
                General.ServicesSettings.NotificationsSettings.NotificationInFocusDisplayOption.Notification => OneSignal.OSInFocusDisplayOption.Notification,
                _ => OneSignal.OSInFocusDisplayOption.None
            };

            SendTag(currentUserId);
        }

        public void SendTag(string currentUserId) => OneSignal.SendTag(FINGERPRINT_PRIMARY_ID, currentUserId);

        /// <summary>
        /// Logs both the permission status and the subscription flag before combining them.
        /// </summary>
        public bool GetSubscriptionStatus() {
            OSPermissionSubscriptionState status = OneSignal.GetPermissionSubscriptionState();

            var nStatus = status.permissionStatus.status;
            var userSubscribed = status.subscriptionStatus.subscribed;
            NotificationDebug.Log($"OneSignalMediator:: OneSignal permission status: {nStatus.ToString()} ({(userSubscribed ? "Subscribed" : "Not Subscribed")})");

            return nStatus == OSNotificationPermission.Authorized && userSubscribed;
        }

        private void HandleNotificationOpened(OSNotificationOpenedResult result) {
        }

    }
}
