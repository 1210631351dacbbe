/*
 * Builds the stateful service clients and acts as the authenticator they share, handing out the
 * current JWT or obtaining one first. Authenticate and EnsureCredentialsValid branch on the
 * credential manager's status: a held token is returned at once, an outdated one triggers a login,
 * and missing credentials lead to either identity creation or, in EnsureCredentialsValid, a
 * failure or a wait. Callers that arrive before the backend reaches local mode, or while
 * credentials are initializing, are parked in waitingForIdentity. When a login or identity
 * creation finishes successfully, every parked callback is answered. On failure, only fail-fast
 * callbacks are answered and removed, and the rest wait for a later success.
 */
using IRT;
using IRT.Transport;
using IRT.Transport.Authorization;
using SyleRex.TG.Core.Credentials;
using SyleRex.TG.Core.Environment;
using SyleRex.TG.Core.Exceptions;
using SyleRex.TG.Core.Model;
using SyleRex.TG.Core.Model.Responses.Fingerprint;
using SyleRex.TG.Core.Stateful;
using SyleRex.TG.Core.Stateless;
using SyleRex.TG.Mediator;
using System;
using System.Collections.Generic;

namespace SyleRex.TG.Core
{
    public sealed class ServicesClients : IAuthenticator
    {
        /// <summary>
        /// A parked request. FailFast decides whether a failed login or identity creation answers
        /// and drops it, or leaves it in the queue.
        /// </summary>
        public class AuthCallback
        {
            public readonly bool FailFast;
            private readonly Action<string> onSuccess;
            private readonly Action<Exception> onFail;

            public AuthCallback(bool failFast, Action<string> onSuccess, Action<Exception> onFail)
            {
                FailFast = failFast;
                this.onSuccess = onSuccess;
                this.onFail = onFail;
            }

            public void Success(string token)
            {
                onSuccess?.Invoke(token);
            }

            public void Fail(Exception exception)
            {
                onFail?.Invoke(exception);
            }
        }

        public StatefulFingerprintClient Fingerprint         { get; private set; }
        public StatefulVaultClient       Vault               { get; private set; }
        public StatefulVortexClient      Vortex              { get; private set; }
        public StatefulSonarClient       Sonar               { get; private set; }
        public StatefulClerkClient       Clerk               { get; private set; }
        public StatefulBookkeeperClient  Bookkeeper          { get; private set; }
        public CredentialManager         CredentialManager   { get; private set; }

        private readonly LogonStrategyController         logonStrategyController;
        private readonly List<AuthCallback>              waitingForIdentity = new List<AuthCallback>();
        /// <summary>
        /// One token object is reused for every GetAuthMethod reply. Its Token is overwritten each
        /// time, so earlier recipients see the newest value.
        /// </summary>
        private          AuthToken                       authToken          = new AuthToken(null);

        public ServicesClients(IEnvironment environment, CredentialManager cm, int timeout, Guid appId, LogonStrategyController logonStrategy)
        {
            // The timeout is set globally for stateless requests before any client is built;
            // Bookkeeper also receives it directly.
            StatelessTgClient.SetRequestTimeout(timeout);

            logonStrategyController = logonStrategy;
            CredentialManager = cm;

            Fingerprint = new StatefulFingerprintClient(environment, this, appId);
            Vault       = new StatefulVaultClient      (environment, this, appId);
            Vortex      = new StatefulVortexClient     (environment, this, appId);
            Sonar       = new StatefulSonarClient      (environment, this, appId);
            Clerk       = new StatefulClerkClient      (environment, this, appId);
            Bookkeeper  = new StatefulBookkeeperClient (environment, this, timeout);

            // Loads stored credentials so that Status reflects them before the first
            // authentication call.
            RestoreState();
        }

        private void RestoreState()
        {
            CredentialManager
                .LoadCredentials();
        }

        /// <summary>
        /// Unlike EnsureCredentialsValid, this creates an identity when none exists and throws when
        /// called while credentials are initializing. A held token goes straight to onSuccess
        /// without answering parked callbacks.
        /// </summary>
        public void Authenticate(Action<string> onSuccess, Action<Exception> onFail)
        {
            switch (CredentialManager.Status)
            {
                case CredentialsStatus.TOKEN_OUTDATED:
                    LowLevelDebug.LogWarning("ServicesClient:: Token OUTDATED!");
                    Login(onSuccess, onFail);
                    break;
                case CredentialsStatus.NO_CREDENTIALS:
                    CreateIdentity(onSuccess, onFail);
                    break;
                case CredentialsStatus.HAS_ALL_CREDENTIALS:
                    onSuccess?.Invoke(CredentialManager.Jwt);
                    break;
                case CredentialsStatus.INITIALIZING:
                    throw new Exception("ServicesClient:: Attempt to login request twice.");
                default:
                    throw new TGException("Totally unexpected CM Credentials");
            }
        }

        private void CreateIdentity(Action<string> onSuccess, Action<Exception> onFail)
        {
            Fingerprint.CreateIdentity(logonStrategyController.SecondaryIdentifier,
                result =>
                    {
                        // The caller gets the JWT from the response, then the parked callbacks get
                        // the credential manager's JWT.
                        onSuccess?.Invoke(result.Jwt);
                        ExecuteAllOnSuccess();
                    }, 
                exception =>
                    {
                        onFail?.Invoke(exception);
                        ExecuteAllFailFast(exception);
                    });
        }

        private void ExecuteAllFailFast(Exception ex)
        {
            // Walks backwards so that RemoveAt does not shift entries still to be visited.
            for (int i = waitingForIdentity.Count - 1; i >= 0; i--)
            {
                AuthCallback item = waitingForIdentity[i];
                if (item.FailFast)
                {
                    item.Fail(ex);
                    waitingForIdentity.RemoveAt(i);
                }
            }
        }

        private void ExecuteAllOnSuccess()
        {
            for (int i = 0; i < waitingForIdentity.Count; i++)
            {
                // Each callback reads the credential manager's current JWT. The list is then
                // cleared, including non-fail-fast entries kept through earlier failures.
                waitingForIdentity[i].Success(CredentialManager.Jwt);
            }

            waitingForIdentity.Clear();
        }

        public void EnsureCredentialsValid(bool failFast, Action<string> onSuccess, Action<Exception> onFail)
        {
            // Before the backend reaches OnlyLocal, every request is parked whatever the
            // credential status, and it is answered by the next completed login or identity
            // creation.
            if(BackendController.State < BackendControllerStateEnum.OnlyLocal)
            {
                waitingForIdentity.Add(new AuthCallback(failFast, onSuccess, onFail));
                return;
            }

            switch (CredentialManager.Status)
            {
                case CredentialsStatus.TOKEN_OUTDATED:
                    LowLevelDebug.Log("ServicesClient:: Token OUTDATED!");
                    Login(onSuccess, onFail);
                    break;
                case CredentialsStatus.INITIALIZING:
                    waitingForIdentity.Add(new AuthCallback(failFast, onSuccess, onFail));
                    break;
                case CredentialsStatus.NO_CREDENTIALS:
                    // Fail-fast callers get an immediate 401 UnauthorizedException. Others are
                    // parked, and since this method never starts identity creation, they are
                    // answered only when a Login or CreateIdentity run completes.
                    if (failFast)
                    {
                        ProcessUnauthorizedCallback(onFail);
                    }
                    else
                    {
                        waitingForIdentity.Add(new AuthCallback(false, onSuccess, onFail));
                    }
                    break;
                case CredentialsStatus.HAS_ALL_CREDENTIALS:
                    onSuccess?.Invoke(CredentialManager.Jwt);
                    break;
                default:
                    throw new TGException("Totally unexpected CM Credentials");
            }
        }

        private static void ProcessUnauthorizedCallback(Action<Exception> onFail)
        {
            onFail?.Invoke(new UnauthorizedException("Client is unauthenticated.", 401));
        }

        private void Login(Action<string> onSuccess, Action<Exception> onFail)
        {
#pragma warning disable 0618
            Fingerprint.LoginByPrimaryId(
#pragma warning restore 0618
                result =>
                    {
                        // Unlike CreateIdentity, the caller here gets the JWT from the credential
                        // manager rather than from the result.
                        onSuccess?.Invoke(CredentialManager.Jwt);
                        ExecuteAllOnSuccess();
                    },
                exception =>
                    {
                        onFail?.Invoke(exception);
                        ExecuteAllFailFast(exception);
                    });
        }

        public void GetServiceInfo(StatefulClientBase.ServiceType type, Action<ServiceInfo> callback, int timeout, bool ignoreCheckHealth)
        {
            // Without a callback, no request is made.
            if (callback == null)
            {
                return;
            }

            StatefulClientBase statefulClient = null;
            switch (type)
            {
                case StatefulClientBase.ServiceType.Fingerprint:
                    statefulClient = Fingerprint;
                    break;
                case StatefulClientBase.ServiceType.Sonar:
                    statefulClient = Sonar;
                    break;
                case StatefulClientBase.ServiceType.Vault:
                    statefulClient = Vault;
                    break;
                case StatefulClientBase.ServiceType.Vortex:
                    statefulClient = Vortex;
                    break;
                // Only these four service types are mapped; any other type throws.
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }

            // A failure is reported as a null ServiceInfo rather than an exception, so callers
            // must check for null.
            statefulClient.GetServiceInfo(new Model.Requests.ServiceInfoRequest(ignoreCheckHealth), 
                success => callback(success.Content), 
                fail => callback(null), timeout);
        }

        public void GetAuthMethod(bool failFast, Action<AuthMethod> onSuccess, Action<Exception> onFail)
        {
            // Resolves credentials the same way as EnsureCredentialsValid, then wraps the JWT in
            // the shared token object.
            EnsureCredentialsValid(failFast, 
                jwt =>
                    {
                        authToken.Token = jwt;
                        onSuccess?.Invoke(authToken);
                    }, onFail);
        }

        public void InvalidateToken()
        {
           CredentialManager.InvalidateToken();
        }

        public void Update(string token)
        {
            CredentialManager.Update(token, true);
        }
    }
}
