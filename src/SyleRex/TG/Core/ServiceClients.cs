/*
 * Acts as the authenticator for six service clients built in the constructor, five of which also
 * share the CredentialManager; stored credentials are loaded after the clients exist. Token
 * requests go through EnsureCredentialsValid or GetAuthMethod. A valid JWT is returned at once;
 * otherwise the callback is queued in waitingForIdentity, and an outdated token starts a relogin
 * by primary id. Authenticate is the only method here that creates a new identity.
 * authorizationInProgress is set while a Fingerprint login or creation runs and is cleared in its
 * final callback; success drains every queued callback, while failure removes only the fail-fast
 * ones.
 */
using System;
using System.Collections.Generic;
using IRT;
using IRT.Transport;
using IRT.Transport.Authorization;
using SyleRex.TG.Core.Credentials;
using SyleRex.TG.Core.Exceptions;
using SyleRex.TG.Core.Model;
using SyleRex.TG.Core.Model.Responses.Fingerprint;
using SyleRex.TG.Core.Model.Responses.Vault;
using SyleRex.TG.Core.Stateful;
using SyleRex.TG.Core.Stateless;
using SyleRex.TG.General;
using SyleRex.TG.General.Traits;
using SyleRex.TG.Mediator;
using SyleRex.TG.Mediator.Utils;

namespace SyleRex.TG.Core
{
    public sealed class ServiceClients : IAuthenticator
    {
        public ServiceClients(IEnvironmentEndpoints environment, string appSalt, CredentialManager cm, int timeout, Guid appId, LogonStrategyController logonStrategy)
        {
            // The timeout is set through a static method, so it applies to every stateless client,
            // not just this instance.
            StatelessTgClient.SetRequestTimeout(timeout);
            logonStrategyController = logonStrategy;

            credentialManager = cm;
            Fingerprint = new StatefulFingerprintClient(environment.Fingerprint, appSalt, this, credentialManager, appId);
            Vault = new StatefulVaultClient(environment.Vault, this, credentialManager, appId);
            Vortex = new StatefulVortexClient(environment.Vortex, appSalt, this, credentialManager, appId);
            Sonar = new StatefulSonarClient(environment.Sonar, this, credentialManager, appId);
            Clerk = new StatefulClerkClient(environment.Clerk, this, credentialManager, appId);
            Bookkeeper = new StatefulBookkeeperClient(environment.Bookkeeper, this, timeout);
            RestoreState();
        }

        private void RestoreState()
        {
            credentialManager.LoadCredentials();
        }

        #region IAuthenticator

        public void Authenticate(Action<string> onSuccess, Action<Exception> onFail)
        {
            // A second call while a login or creation is still running throws instead of queuing.
            if (authorizationInProgress)
            {
                throw new ConcurrentInitException("Attempt to authenticate request twice.");
            }

            // Queued as fail-fast, so a failed creation or login reports back to this caller
            // instead of leaving it waiting.
            AddCallback(true, onSuccess, onFail);

            switch (credentialManager.Status)
            {
                case CredentialsStatus.TokenOutdated:
                    LowLevelDebug.Log("ServiceClients:: Token Outdated! Relogin by primary id...");
                    LoginByPrimaryId();
                    break;
                case CredentialsStatus.NoCredentials:
                    LowLevelDebug.Log("ServiceClients:: There is no credentials! Creating identity...");
                    CreateIdentity();
                    break;
                case CredentialsStatus.HasAllCredentials:
                    // Nothing to fetch, so every queued callback, including the one just added,
                    // gets the current JWT at once.
                    OnIdentitySuccess();
                    break;
                default:
                    throw new TGException("Totally unexpected CM Credentials");
            }
        }

        private void CreateIdentity()
        {
            authorizationInProgress = true;
            Fingerprint.CreateIdentity(logonStrategyController.SecondaryIdentifier,
                result => { OnIdentitySuccess(); },
                OnIdentityFail, 
                () => authorizationInProgress = false);
        }

        private void LoginByPrimaryId()
        {
            authorizationInProgress = true;
            Fingerprint.LoginByPrimaryId(result => { OnIdentitySuccess(); },
                OnIdentityFail, 
                () => authorizationInProgress = false);
        }

        private void OnIdentityFail(Exception ex)
        {
            // Walks backwards so that RemoveAt does not shift entries not yet visited. Callbacks
            // that are not fail-fast stay queued for a later success.
            for (var i = waitingForIdentity.Count - 1; i >= 0; i--)
            {
                var callback = waitingForIdentity[i];
                if (callback.FailAsSoonAsPossible)
                {
                    callback.Fail(ex);
                    waitingForIdentity.RemoveAt(i);
                }
            }
        }

        private void OnIdentitySuccess()
        {
            // Callbacks run in reverse order of registration, and all are cleared afterwards,
            // including those that were not fail-fast.
            for (var i = waitingForIdentity.Count - 1; i >= 0; i--)
            {
                waitingForIdentity[i].Success(credentialManager.Jwt);
            }

            waitingForIdentity.Clear();
        }


        public void EnsureCredentialsValid(bool failAsSoonAsPossible, 
                                           Action<string> onSuccess, 
                                           Action<Exception> onFail, 
                                           int attempt = 0)
        {
            // Success resets the deferred retry schedule. Failure either reports at once, wrapped
            // in a TransportException, or schedules another full attempt through defferedCall.
            InternalEnsureCredentialsValid(failAsSoonAsPossible, (string token) => {
                    defferedCall.Reset();
                    onSuccess?.Invoke(token);
                },
                (fail) =>
                {
                    // attempt counts failures in a row: the first failure logs 1 and passes 1 to
                    // the retry, so the next failure logs 2.
                    attempt++;
                    FlowDebug.LogWarning("ServiceClients:: Token update failed {0} times in a raw. {1}", attempt.ToString(), fail.Message);
                    if (failAsSoonAsPossible)
                    {
                        onFail?.Invoke(new TransportException(fail.Message, fail));
                    }
                    else
                    {
                        defferedCall.Call(() => EnsureCredentialsValid(false, onSuccess, onFail, attempt));
                    }
                });
        }

        private void InternalEnsureCredentialsValid(bool failAsSoonAsPossible, 
                                                   Action<string> onSuccess, 
                                                   Action<Exception> onFail)
        {
            // While a login is running, the request joins the queue instead of starting a second
            // login.
            if (authorizationInProgress)
            {
                FlowDebug.Log("ServiceClients:: Authorization/Login in progress. Callback added. ");
                AddCallback(failAsSoonAsPossible, onSuccess, onFail);
                return;
            }

            // Reading Status can clear an expired token and save the credentials.
            var status = credentialManager.Status;
            
            if (status == CredentialsStatus.NoCredentials && failAsSoonAsPossible)
            {
                // A fail-fast caller with no identity gets an UnauthorizedException with code 401
                // at once, because creation is started only by Authenticate.
                ProcessUnauthorizedCallback(onFail);
                return;
            }
            if (status == CredentialsStatus.HasAllCredentials)
            {
                // A valid token answers the caller directly without queuing.
                onSuccess?.Invoke(credentialManager.Jwt);
                return;
            }
            AddCallback(failAsSoonAsPossible, onSuccess, onFail);
            switch (status)
            {
                case CredentialsStatus.TokenOutdated:
                    LowLevelDebug.Log("ServiceClients:: Token Outdated! Relogin by primary id...");
                    LoginByPrimaryId();
                    break;
                case CredentialsStatus.NoCredentials:
                    // Without an identity, a caller that is not fail-fast waits in the queue until
                    // a later Authenticate succeeds.
                    FlowDebug.Log("ServiceClients:: There is no credentials! Callback added. ");
                    break;
            }
        }

        private void AddCallback(bool failAsSoonAsPossible, Action<string> onSuccess, Action<Exception> onFail)
        {
            // A request with neither callback is not queued.
            if(onSuccess!=null || onFail!=null)
                waitingForIdentity.Add(new AuthCallback(failAsSoonAsPossible, onSuccess, onFail));
        }

        private static void ProcessUnauthorizedCallback(Action<Exception> onFail)
        {
            onFail?.Invoke(new UnauthorizedException("Client is unauthenticated.", 401));
        }

        public void GetServiceInfo(bool ignoreHealthCheck, int timeout, Action<ServiceInfo> onSuccess, Action<Exception> onFail)
        {
            Fingerprint.GetServiceInfo(ignoreHealthCheck, timeout, success =>
            {
                onSuccess?.Invoke(success.Content);
            }, onFail);
        }


        /// <summary>
        /// Pairs one caller's success and failure callbacks with its fail-fast flag; either
        /// callback may be null.
        /// </summary>
        public struct AuthCallback
        {
            public readonly bool FailAsSoonAsPossible;
            private readonly Action<string> onSuccess;
            private readonly Action<Exception> onFail;

            public AuthCallback(bool failAsSoonAsPossible, Action<string> onSuccess, Action<Exception> onFail)
            {
                FailAsSoonAsPossible = failAsSoonAsPossible;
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

        /// <summary>
        /// Hands back the same AuthToken instance every time with its Token overwritten, so earlier
        /// receivers also see the newest JWT.
        /// </summary>
        public void GetAuthMethod(bool failAsSoonAsPossible, Action<AuthMethod> onSuccess, Action<Exception> onFail)
        {
            EnsureCredentialsValid(failAsSoonAsPossible, jwt => {
                    authToken.Token = jwt;
                    onSuccess?.Invoke(authToken);
                },
                onFail);
        }

        #endregion

        

        #region IUpdateTokenStrategy

        public void InvalidateToken()
        {
            credentialManager.InvalidateToken();
        }

        /// <summary>
        /// Decodes the claims from the token and saves the credentials, through
        /// CredentialManager.Update with its default of writing to disk.
        /// </summary>
        public void Update(string token)
        {
            credentialManager.Update(token);
        }

        #endregion

        #region External fields
        public StatefulFingerprintClient Fingerprint { get; private set; }

        public StatefulVaultClient Vault { get; private set; }

        public StatefulVortexClient Vortex { get; private set; }

        public StatefulSonarClient Sonar { get; private set; }

        public StatefulClerkClient Clerk { get; private set; }
        
        public StatefulBookkeeperClient Bookkeeper { get; private set; }

        #endregion

        #region Internal fields

        private readonly CredentialManager              credentialManager;
        private readonly LogonStrategyController        logonStrategyController;
        private readonly AuthToken                      authToken = new AuthToken(null);
        private readonly List<AuthCallback>             waitingForIdentity = new List<AuthCallback>();
        /// <summary>
        /// Set by CreateIdentity and LoginByPrimaryId and cleared only in their final callbacks.
        /// While it is set, Authenticate throws and other requests queue.
        /// </summary>
        private bool                                    authorizationInProgress;
        private readonly DefferedCall defferedCall = new DefferedCall(true, 1f, 5f, 10f);

        #endregion
    }
}
