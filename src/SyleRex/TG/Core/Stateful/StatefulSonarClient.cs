/*
 * Notification calls that are each sent with a JWT. Catch wraps the callbacks, WithToken gets the
 * token with failAsSoonAsPossible set to true, and the request is built inside that callback and
 * sent through the StatelessTgClient made from the constructor's uri. A token failure goes to the
 * same error handler as a failed request.
 */
using System;
using System.Collections.Generic;
using SyleRex.TG.Core.Credentials;
using SyleRex.TG.Core.Model;
using SyleRex.TG.Core.Model.Requests.Sonar;
using SyleRex.TG.Core.Model.Responses.Sonar;
using SyleRex.TG.Core.Net;
using SyleRex.TG.Core.Stateless;

namespace SyleRex.TG.Core.Stateful
{
    public class StatefulSonarClient : StatefulClientBase
    {
        public StatefulSonarClient(Uri uri, [JetBrains.Annotations.NotNull] ServiceClients clients, [JetBrains.Annotations.NotNull] CredentialManager credentialManager, Guid applicationId) :
            base(clients, credentialManager, applicationId)
        {
            statelessClient = new StatelessTgClient(uri);
        }

        /// <summary>
        /// title, message and data are string dictionaries forwarded as given. collapseId is
        /// optional and comes before recipient in the request constructor's argument order.
        /// </summary>
        public void CreateNewNotification(
            Dictionary<string, string> title,
            Dictionary<string, string> message,
            DateTime time,
            string url,
            Dictionary<string, string> data,
            List<Guid> recipient,
            string collapseId = null,
            Action<TGResponse<CreateNotificationResponse>> onSuccess = null, Action<Exception> onFail = null)
        {
            var asyncCallback = Catch(
                typeof(CreateNotificationRequest),
                onSuccess,
                onFail);

            WithToken(jwt =>
            {
                // collapseId and recipient are swapped relative to this method's parameters; since
                // one is a string and the other a list, a misorder would not compile.
                var request = new CreateNotificationRequest(title, message, time, url, data, collapseId, recipient, jwt);
                statelessClient.SendRequest(request, asyncCallback);
            }, asyncCallback.ErrorHandler, true);
        }

        /// <summary>
        /// notificationId is a string here, not a Guid, and is forwarded unchanged.
        /// </summary>
        public void RetrieveSingleNotification(
            string notificationId,
            Action<TGResponse<RetrievedNotificationResponse>> onSuccess = null, Action<Exception> onFail = null)
        {
            var asyncCallback = Catch(
                typeof(RetrieveNotificationRequest),
                onSuccess,
                onFail);

            WithToken(jwt =>
            {
                var request = new RetrieveNotificationRequest(notificationId, jwt);
                statelessClient.SendRequest(request, asyncCallback);
            }, asyncCallback.ErrorHandler, true);
        }

        /// <summary>
        /// Takes the same form of id as RetrieveSingleNotification; success yields a
        /// CancelNotificationResponse.
        /// </summary>
        public void CancelNotification(
            string notificationId,
            Action<TGResponse<CancelNotificationResponse>> onSuccess = null, Action<Exception> onFail = null)
        {
            var asyncCallback = Catch(
                typeof(CancelNotificationRequest),
                onSuccess,
                onFail);

            WithToken(jwt =>
            {
                var request = new CancelNotificationRequest(notificationId, jwt);
                statelessClient.SendRequest(request, asyncCallback);
            }, asyncCallback.ErrorHandler, true);
        }
    }
}
