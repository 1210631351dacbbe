using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SyleRex.TG.Core.Model.Responses.Fingerprint
{
    /// <summary>
    /// A player's identity as the fingerprint service returns it: the primary id, the app that
    /// created it and when, the apps it is bound to, and the vendor data stored per key.
    /// </summary>
    [Serializable]
    public class Identity
    {
        [JsonProperty("id")]
        public Guid Id;

        [JsonProperty("createdByApp")]
        public Guid CreatedByApp;

        [JsonProperty("createdAt")]
        public DateTime CreatedAt;

        [JsonProperty("apps")]
        public List<App> Apps;

        [JsonProperty("data")]
        public IdentityData Data;

        [Serializable]
        public class App
        {
            [JsonProperty("appId")]
            public Guid AppId;

            [JsonProperty("firstLoginAt")]
            public DateTime FirstLoginAt;
        }

        [Serializable]
        public class IdentityData
        {
            [JsonProperty("vendorUserData")]
            public Dictionary<string, VendorUserData> VendorUserData;
        }
    }
}
