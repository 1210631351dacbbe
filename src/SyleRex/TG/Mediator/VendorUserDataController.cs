/*
 * Gives access to data the game keeps with the player's identity. The local read looks only at
 * CredentialManager.VendorData. The remote read and write go through StatefulFingerprintClient,
 * which unwraps the responses before the callbacks run.
 */
using System;
using Newtonsoft.Json.Linq;
using SyleRex.TG.Core.Credentials;
using SyleRex.TG.Core.Stateful;
using SyleRex.TG.Mediator.Controller;

namespace SyleRex.TG.Mediator
{
    /// <summary>
    /// Data the game keeps with the player's identity, under keys of its own.
    /// </summary>
    public class VendorUserDataController : BaseController
    {
        private readonly StatefulFingerprintClient fingerprint;
        private readonly CredentialManager credentialManager;

        public VendorUserDataController(StatefulFingerprintClient fingerprint, CredentialManager credentialManager)
            : base(new ClassDependency(typeof(TGVendorUserData)))
        {
            this.fingerprint = fingerprint;
            this.credentialManager = credentialManager;
        }

        /// <summary>
        /// The value as last received with the identity, or null.
        /// </summary>
        public JObject GetVendorUserData(string key)
        {
            var data = credentialManager.VendorData;
            // Null when there is no vendor data, when the key is absent, or when its entry is
            // null.
            return data != null && data.TryGetValue(key, out var value) ? value?.Data : null;
        }

        public void GetVendorUserDataRemote(string key, Action<JObject> onSuccess, Action<Exception> onFail) =>
            fingerprint.GetVendorUserData(key, response => onSuccess?.Invoke(response.Content?.Data), onFail);

        public void SetVendorUserData(string key, JObject content, Action onSuccess, Action<Exception> onFail) =>
            fingerprint.SetVendorUserData(key, content, response => onSuccess?.Invoke(), onFail);
    }
}
