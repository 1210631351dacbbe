/*
 * Identity calls for the fingerprint service. Mapping, identity creation and both logins go
 * straight through the StatelessTgClient without a JWT. They use the applicationId and, for the
 * logins, the credential manager's key plus the salt given at construction. The remaining calls
 * first get a token with WithToken and build the request inside that callback, so errors from
 * either step reach the same onFail. Successful responses pass through Catch, which hands them to
 * the credential manager's CatchState before the caller sees them.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using SyleRex.TG.Core.Credentials;
using SyleRex.TG.Core.Exceptions;
using SyleRex.TG.Core.Model;
using SyleRex.TG.Core.Model.Requests.Fingerprint;
using SyleRex.TG.Core.Model.Responses.Fingerprint;
using SyleRex.TG.Core.Net;
using SyleRex.TG.Json;
using SyleRex.TG.Core.Stateless;

namespace SyleRex.TG.Core.Stateful
{
    public class StatefulFingerprintClient : StatefulClientBase
    {
        /// <summary>
        /// Set once in the constructor and sent with both login requests.
        /// </summary>
        readonly string salt;

        public StatefulFingerprintClient([JetBrains.Annotations.NotNull] Uri uri, string salt, [JetBrains.Annotations.NotNull] ServiceClients clients, [JetBrains.Annotations.NotNull] CredentialManager credentialManager, Guid applicationId) :
            base(clients, credentialManager, applicationId)
        {
            this.salt = salt;
            this.statelessClient = new StatelessTgClient(uri);
        }

        /// <summary>
        /// Sent without a token; only the ids and applicationId go into the request.
        /// </summary>
        public void MapSecondaryIds(List<SecondaryIdentifier> secondaryIds, Action<TGResponse<MappingResponse>> onSuccess = null, Action<Exception> onFail = null)
        {
            var request = new MappingRequest(secondaryIds, applicationId);
            statelessClient.SendRequest(request, Catch(typeof(MappingRequest), onSuccess, onFail));
        }

        /// <summary>
        /// onAny is passed to Catch as its final callback, next to onSuccess and onFail.
        /// </summary>
        public void CreateIdentity(FullSecondaryIdentifier sid, Action<TGResponse<FullIdentity>> onSuccess, Action<Exception> onFail, Action onAny = null)
        {
            var request = new CreateIdentityRequest(sid, applicationId);
            statelessClient.SendRequest(request, Catch(typeof(CreateIdentityRequest), onSuccess, onFail, onAny));
        }

        /// <summary>
        /// PrimaryId and Key are read from the credential manager at call time, so the values it
        /// holds at that moment are the ones sent.
        /// </summary>
        public void LoginByPrimaryId(Action<TGResponse<Identity>> onSuccess, Action<Exception> onFail, Action onAny = null)
        {
            var request = new PrimaryIdLoginRequest(applicationId, credentialManager.PrimaryId, salt, credentialManager.Key);
            statelessClient.SendRequest(request, Catch(typeof(PrimaryIdLoginRequest), onSuccess, onFail, onAny));
        }

        /// <summary>
        /// Like LoginByPrimaryId, but the user is identified by secondaryId and its data instead of
        /// the primary id.
        /// </summary>
        public void LoginBySecondaryId(SecondaryIdentifier secondaryId, SecondaryIdData data, Action<TGResponse<Identity>> onSuccess, Action<Exception> onFail, Action onAny = null)
        {
            var request = new SecondaryIdLoginRequest(applicationId, secondaryId, data, salt, credentialManager.Key);
            statelessClient.SendRequest(request, Catch(typeof(SecondaryIdLoginRequest), onSuccess, onFail, onAny));
        }

        /// <summary>
        /// The only call in these files that passes false as failAsSoonAsPossible to WithToken.
        /// </summary>
        public void RetrieveIdentity(Action<TGResponse<FullIdentity>> onSuccess = null, Action<Exception> onFail = null)
        {
            var asyncCallback = Catch(
                typeof(RetrieveIdentityRequest),
                onSuccess,
                onFail);

            WithToken(jwt =>
            {
                var request = new RetrieveIdentityRequest(applicationId, credentialManager.PrimaryId, jwt);
                statelessClient.SendRequest(request, asyncCallback);
            }, asyncCallback.ErrorHandler, false);
        }

        /// <summary>
        /// Attaches sid to the credential manager's current primary id and needs a token.
        /// </summary>
        public void BindIdentity(FullSecondaryIdentifier sid, Action<TGResponse<FullIdentity>> onSuccess = null, Action<Exception> onFail = null)
        {
            var asyncCallback = Catch(
                typeof(BindIdentityRequest),
                onSuccess,
                onFail);

            WithToken(jwt =>
            {
                var request = new BindIdentityRequest(applicationId, credentialManager.PrimaryId, sid, jwt);
                statelessClient.SendRequest(request, asyncCallback);
            }, asyncCallback.ErrorHandler, true);
        }

        /// <summary>
        /// key selects which vendor data entry to read for the current primary id.
        /// </summary>
        public void GetVendorUserData(string key, Action<TGResponse<VendorUserData>> onSuccess = null, Action<Exception> onFail = null)
        {
            var asyncCallback = Catch(
                typeof(GetVendorUserDataRequest),
                onSuccess,
                onFail);

            WithToken(jwt =>
            {
                var request = new GetVendorUserDataRequest(key, credentialManager.PrimaryId, jwt);
                statelessClient.SendRequest(request, asyncCallback);
            }, asyncCallback.ErrorHandler, true);
        }

        /// <summary>
        /// Sends vendorUserData together with the primary id and applicationId; the success
        /// response is an Identity, not the stored data.
        /// </summary>
        public void SetVendorUserData(string key, JObject vendorUserData, Action<TGResponse<Identity>> onSuccess = null, Action<Exception> onFail = null)
        {
            var asyncCallback = Catch(
                typeof(SetVendorUserDataRequest),
                onSuccess,
                onFail);

            WithToken(jwt =>
            {
                var request = new SetVendorUserDataRequest(key, vendorUserData, credentialManager.PrimaryId, applicationId, jwt);
                statelessClient.SendRequest(request, asyncCallback);
            }, asyncCallback.ErrorHandler, true);
        }
    }
}
