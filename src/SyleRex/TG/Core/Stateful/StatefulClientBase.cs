/*
 * Shared plumbing for the stateful service clients. It holds the credential manager, the
 * ServiceClients used to obtain tokens and the application id, and it wraps caller callbacks.
 * Subclasses assign statelessClient in their constructors, call Catch to get an AsyncCallback, and
 * then call WithToken when a JWT is needed before sending.
 */
using System;
using SyleRex.TG.Core.Credentials;
using SyleRex.TG.Core.Exceptions;
using SyleRex.TG.Core.Model;
using SyleRex.TG.Core.Model.Requests;
using SyleRex.TG.Core.Net;
using SyleRex.TG.Core.Stateless;

namespace SyleRex.TG.Core.Stateful
{
    public abstract class StatefulClientBase
    {
        protected readonly CredentialManager credentialManager;
        readonly ServiceClients clients;
        protected readonly Guid applicationId;

        /// <summary>
        /// Left null here; every subclass shown assigns it in its constructor, and GetServiceInfo
        /// relies on that.
        /// </summary>
        protected StatelessTgClient statelessClient;

        internal StatefulClientBase(ServiceClients clients, CredentialManager credentialManager, Guid appId)
        {
            applicationId = appId;
            this.clients = clients;
            this.credentialManager = credentialManager;
        }

        /// <summary>
        /// Adapts caller callbacks. On success, the response is first given to
        /// credentialManager.CatchState and then to onSuccess. On failure, the fault is logged, any
        /// HttpException is passed to the credential manager, and then onFail runs. A null
        /// onSuccess or onFail is skipped, and both is handed straight to AsyncCallback.
        /// </summary>
        protected AsyncCallback<T> Catch<T>(
            Type requestType,
            Action<TGResponse<T>> onSuccess,
            Action<Exception> onFail,
            Action both = null)
        {
            return new AsyncCallback<T>(
                (response) =>
                {
                    credentialManager.CatchState(response);
                    LowLevelDebug.Log($"StatefulClientBase:: Success for {requestType.FullName}");
                    if (onSuccess != null)
                    {
                        onSuccess(response);
                    }
                },
                (fault) =>
                {
                    var errorMessage = $"StatefulClientBase:: Failure for {requestType.FullName}";
                    // ConnectionProblem faults only get a prefix in the log text; otherwise they
                    // are handled like any other fault.
                    if (fault is ConnectionProblem)
                    {
                        errorMessage = "Bad connection: " + errorMessage;
                    }
                    LowLevelDebug.LogWarning(errorMessage);

                    var httpException = fault as HttpException;
                    if (httpException != null)
                    {
                        credentialManager.HandleHttpException(httpException);
                    }

                    if (onFail != null)
                    {
                        onFail(fault);
                    }
                }, both);
        }

        /// <summary>
        /// A thin pass-through, so token acquisition and refresh live in
        /// ServiceClients.EnsureCredentialsValid; onSuccess receives the JWT string.
        /// </summary>
        protected void WithToken(Action<string> onSuccess, Action<Exception> onFail, bool failAsSoonAsPossible)
        {
            clients.EnsureCredentialsValid(failAsSoonAsPossible, onSuccess, onFail);
        }

        /// <summary>
        /// Sent without WithToken, so no JWT is needed; the timeout is set on the request itself,
        /// and the result still passes through Catch and CatchState.
        /// </summary>
        public void GetServiceInfo(bool ignoreHealthCheck, int timeout, Action<TGResponse<ServiceInfo>> success, Action<Exception> fail)
        {
            var request = new ServiceInfoRequest(ignoreHealthCheck)
            {
                Timeout = timeout
            };

           statelessClient.SendRequest(request, Catch(typeof(ServiceInfoRequest), success, fail));
        }
    }
}
