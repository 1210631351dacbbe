/*
 * Owns the four stateful service clients and the credential manager, and holds back callers until
 * credentials exist. Authenticate branches on the credential status: it logs in again, creates an
 * identity, queues the caller or succeeds at once. GetServiceInfo sends an info request to the
 * chosen client. AsyncException and AsyncResponse pair a failure or a response with its request,
 * service Type and service kind.
 */
using System;
using System.Collections.Generic;
using SyleRex.TG.Core.Credentials;
using SyleRex.TG.Core.Environment;
using SyleRex.TG.Core.Exceptions;
using SyleRex.TG.Core.Stateful;
using SyleRex.TG.Core.Stateless;
using SyleRex.TG.Core.Model;
using SyleRex.TG.Core.Model.Requests;
using SyleRex.TG.Core.Model.Responses.Fingerprint;
using SyleRex.TG.Mediator;

namespace SyleRex.TG.Core
{
    public sealed class ServicesClient
    {
        private LogonStrategyController logonStrategyController;
        /// <summary>
        /// Success callbacks waiting for identity creation. The NO_CREDENTIALS and INITIALIZING
        /// cases fill it, and only a successful CreateIdentity drains it.
        /// </summary>
        private readonly List<Action> waitingForIdentity = new List<Action>();
        public StatefulFingerprintClient Fingerprint { get; private set; }

        public StatefulVaultClient Vault { get; private set; }

        public StatefulVortexClient Vortex { get; private set; }

        public StatefulSonarClient Sonar { get; private set; }

        public CredentialManager CredentialManager { get; private set; }

        public ServicesClient(IEnvironment environment, CredentialManager cm, int timeout, Guid appId, LogonStrategyController logonStrategy)
        {
            // The timeout is set through a static call on StatelessTgClient before any client is
            // built.
            StatelessTgClient.SetRequestTimeout(timeout);
            logonStrategyController = logonStrategy;
            CredentialManager = cm;

            Fingerprint = new StatefulFingerprintClient(environment, this, appId);
            Vault = new StatefulVaultClient(environment, this, appId);
            Vortex = new StatefulVortexClient(environment, this, appId);
            Sonar = new StatefulSonarClient(environment, this, appId);
            
            // Runs after all four clients exist; Authenticate later reads
            // CredentialManager.Status.
            RestoreState();
        }

        private void RestoreState()
        {
            CredentialManager.LoadCredentials();
        }

        public void Authenticate(Action onSuccess, Action<Exception> onFail)
        {
            switch (CredentialManager.Status)
            {
                // An outdated token triggers a new login by primary id. The login result is
                // discarded, and onSuccess runs without touching the waiting list.
                case CredentialsStatus.TOKEN_OUTDATED:
                    LowLevelDebug.Log("ServicesClient:: Token OUTDATED!");
                    Fingerprint.LoginByPrimaryId(result =>
                    {
                        onSuccess?.Invoke();
                    }, fail =>
                    {
                        onFail?.Invoke(fail);
                    });
                    break;

                case CredentialsStatus.NO_CREDENTIALS:
                    // onSuccess is queued first, so the success handler runs it together with any
                    // callbacks that INITIALIZING calls queued, then clears the list. On failure
                    // only this call's onFail runs, and the queue is kept.
                    waitingForIdentity.Add(onSuccess);
                    var secondIden = logonStrategyController.GetSecondaryIdentifier();
                    Fingerprint.CreateIdentity(
                        secondIden
                        , result =>
                        {
                            foreach (var action in waitingForIdentity)
                            {
                                // The null-conditional call allows null onSuccess values that were
                                // queued earlier.
                                action?.Invoke();
                            }
                            waitingForIdentity.Clear();
                        }, fail =>
                        {
                            onFail?.Invoke(fail);
                        });
                    break;

                case CredentialsStatus.INITIALIZING:
                    // Only onSuccess is queued; this caller's onFail is not stored, so it is not
                    // told if identity creation fails.
                    waitingForIdentity.Add(onSuccess);
                    break;

                case CredentialsStatus.HAS_ALL_CREDENTIALS:
                    // Called without a null check, unlike the other branches, so onSuccess must
                    // not be null here.
                    onSuccess();
                    break;

                default:
                    // An unhandled status reports to onFail and then also throws, so the caller
                    // sees both; onFail must not be null.
                    onFail(new TGException("Totally unexpected CM Credentials"));
                    throw new TGException("Totally unexpected CM Credentials");
            }
        }
        public void EnsureCredentialsValid(Action onSuccess, Action<Exception> onFail)
        {
            // Delegates to Authenticate, so the same status branches apply.
            this.Authenticate(onSuccess, onFail);
        }

        /// <summary>
        /// Picks the client for type and forwards a ServiceInfoRequest with the given timeout. On
        /// success the response Content goes to callback, and on any failure callback gets null. A
        /// null callback makes the whole call do nothing, including the check on type.
        /// </summary>
        public void GetServiceInfo(StatefulClientBase.ServiceType type, Action<ServiceInfo> callback, int timeout, bool ignoreCheckHealth)
        {
            if (callback != null)
            {
                StatefulClientBase service = null;
                switch (type)
                {
                    case StatefulClientBase.ServiceType.Fingerprint:
                        service = Fingerprint;
                        break;
                    case StatefulClientBase.ServiceType.Sonar:
                        service = Sonar;
                        break;
                    case StatefulClientBase.ServiceType.Vault:
                        service = Vault;
                        break;
                    case StatefulClientBase.ServiceType.Vortex:
                        service = Vortex;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("type", type, null);
                }

                service.GetServiceInfo(new ServiceInfoRequest(ignoreCheckHealth),
                    (success) =>
                    {
                        callback(success.Content);
                    },
                    (fail) =>
                    {
                        callback(null);
                    }, timeout);
            }
        }
    }

    /// <summary>
    /// Read-only record of a failed call: the exception, the request that caused it, the service
    /// Type and the service kind.
    /// </summary>
    public class AsyncException
    {
        private SerializableRequest request;
        private Exception exception;
        private Type service;
        private StatefulClientBase.ServiceType serviceType;

        public AsyncException(Exception exception, SerializableRequest request, Type service,
            StatefulClientBase.ServiceType serviceType)
        {
            this.exception = exception;
            this.request = request;
            this.service = service;
            this.serviceType = serviceType;
        }

        public SerializableRequest Request
        {
            get { return request; }
        }

        public Exception Exception
        {
            get { return exception; }
        }

        public Type Service
        {
            get { return service; }
        }

        public StatefulClientBase.ServiceType ServiceType
        {
            get { return serviceType; }
        }
    }

    /// <summary>
    /// Success counterpart of AsyncException, holding the typed response in place of the exception.
    /// </summary>
    public class AsyncResponse<T>
    {
        private SerializableRequest request;
        private TGResponse<T> httpResponse;
        private Type service;
        private StatefulClientBase.ServiceType serviceType;

        public AsyncResponse(TGResponse<T> httpResponse, SerializableRequest request, Type service,
            StatefulClientBase.ServiceType serviceType)
        {
            this.httpResponse = httpResponse;
            this.request = request;
            this.service = service;
            this.serviceType = serviceType;
        }

        public SerializableRequest Request
        {
            get { return request; }
        }

        public TGResponse<T> HttpResponse
        {
            get { return httpResponse; }
        }

        public Type Service
        {
            get { return service; }
        }

        public StatefulClientBase.ServiceType ServiceType
        {
            get { return serviceType; }
        }
    }
}
