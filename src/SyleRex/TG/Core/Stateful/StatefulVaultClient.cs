using System;
using System.Collections.Generic;
using SyleRex.TG.Core.Credentials;
using SyleRex.TG.Core.Model;
using SyleRex.TG.Core.Model.Requests;
using SyleRex.TG.Core.Model.Responses.Vault;
using SyleRex.TG.Core.Model.Responses.Vortex;
using SyleRex.TG.Core.Net;
using SyleRex.TG.Core.Stateless;

namespace SyleRex.TG.Core.Stateful
{
    /// <summary>
    /// The player's save on Vault. Every call carries the token; an update is made against the
    /// vault version last seen, and the server refuses it when the vault moved on.
    /// </summary>
    public class StatefulVaultClient : StatefulClientBase
    {
        public StatefulVaultClient(Uri uri, ServiceClients clients, CredentialManager credentialManager, Guid applicationId)
            : base(clients, credentialManager, applicationId)
        {
            statelessClient = new StatelessTgClient(uri);
        }

        /// <summary>
        /// The data, payments and version of the given vaults.
        /// </summary>
        public void CompositeGet(AllPrimaryIds ids, Action<TGResponse<CompositeGetResponse>> onSuccess, Action<Exception> onFail) =>
            Send(jwt => new VaultRequest<CompositeGetResponse>(HTTPMethod.POST, "vaults/composite/get", ids, jwt), onSuccess, onFail);

        /// <summary>
        /// The public part ("$public") of other players' vaults.
        /// </summary>
        public void PublicGet(AllPrimaryIds ids, Action<TGResponse<PublicGetResponse>> onSuccess, Action<Exception> onFail) =>
            Send(jwt => new VaultRequest<PublicGetResponse>(HTTPMethod.POST, "vaults/public/get", ids, jwt), onSuccess, onFail);

        public void CompositeUpdate(CompositeUpdate update, Action<TGResponse<VaultOperationResult>> onSuccess, Action<Exception> onFail)
        {
            Send(jwt =>
            {
                update.ExpectedVersion = credentialManager.LastKnownVaultVersion;
                return new VaultRequest<VaultOperationResult>(HTTPMethod.POST, "vaults/" + credentialManager.PrimaryId + "/composite", update, jwt);
            }, onSuccess, onFail);
        }

        /// <summary>
        /// Merges the source vaults into the destination, which then is the player's one vault.
        /// </summary>
        public void Merge(Merge merge, Action<TGResponse<VaultOperationResult>> onSuccess, Action<Exception> onFail)
        {
            Send(jwt =>
            {
                merge.Composite.ExpectedVersion = credentialManager.LastKnownVaultVersion;
                return new VaultRequest<VaultOperationResult>(HTTPMethod.POST, "vaults/merge", merge, jwt);
            }, onSuccess, onFail);
        }

        private void Send<T>(Func<string, BaseRequest> request, Action<TGResponse<T>> onSuccess, Action<Exception> onFail)
        {
            var callback = Catch(typeof(VaultRequest<T>), onSuccess, onFail);
            WithToken(jwt => statelessClient.SendRequest(request(jwt), callback), callback.ErrorHandler, true);
        }

        private class VaultRequest<T> : BaseRequestWithJWT<T>
        {
            private readonly HTTPMethod method;
            private readonly string path;
            private readonly object body;

            public VaultRequest(HTTPMethod method, string path, object body, string jwt) : base(jwt)
            {
                this.method = method;
                this.path = path;
                this.body = body;
            }

            public override HTTPMethod Method => method;

            public override string Path => path;

            protected override object RequestData => body;
        }
    }
}
