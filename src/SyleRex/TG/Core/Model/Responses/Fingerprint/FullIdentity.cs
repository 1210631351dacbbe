using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SyleRex.TG.Core.Model.Responses.Fingerprint
{
    /// <summary>
    /// A player as Fingerprint answers a create, retrieve or bind: the identity, the signing keys
    /// by primary id, and which sign-ins are linked.
    /// </summary>
    public class FullIdentity : ModelBase
    {
        [JsonProperty("identity")] public Identity Identity;
        [JsonProperty("keys")] public Dictionary<Guid, string> Keys = new Dictionary<Guid, string>();
        [JsonProperty("fbConnected")] public bool FbConnected;
        [JsonProperty("emailConnected")] public bool EmailConnected;

        public void SetIdentity(Identity identity) => Identity = identity;
    }

    public class Identity : ModelBase
    {
        [JsonProperty("id")] public Guid Id;
        [JsonProperty("createdAt")] public DateTime CreatedAt;
        [JsonProperty("createdByApp")] public Guid CreatedByApp;
        [JsonProperty("apps")] public List<IdentityApp> Apps;
        [JsonProperty("data")] public IdentityData Data;
    }

    /// <summary>
    /// An application the player has signed in to.
    /// </summary>
    public class IdentityApp : ModelBase
    {
        [JsonProperty("appId")] public Guid AppId;
        [JsonProperty("firstLoginAt")] public DateTime FirstLoginAt;
        [JsonProperty("lastLoginAt")] public DateTime LastLoginAt;
    }

    public class IdentityData : ModelBase
    {
        [JsonProperty("secondaryIds")] public List<SecondaryIdentifier> SecondaryIds;
        [JsonProperty("contexts")] public Dictionary<string, VendorUserData> VendorUserData;
    }

    public class SecondaryIdData : ModelBase
    {
        [JsonProperty("meta")] public JObject Meta;
    }

    /// <summary>
    /// Data a game keeps with the identity under a key of its own.
    /// </summary>
    public class VendorUserData : ModelBase
    {
        [JsonProperty("data")] public JObject Data;
        [JsonProperty("updatedAt")] public DateTime? UpdatedAt;
    }

    /// <summary>
    /// The claims of the access token.
    /// </summary>
    public class TokenIdentity : ModelBase
    {
        [JsonProperty("sub")] public Guid Id;
        [JsonProperty("exp")] public long Exp;
        [JsonProperty("geo")] public Geo GeoData;

        public class Geo
        {
            [JsonProperty("country")] public Country Country;
            [JsonProperty("city")] public City City;
        }

        public class Country
        {
            [JsonProperty("code")] public string Code;
        }

        public class City
        {
            [JsonProperty("name")] public string Name;
        }
    }

    /// <summary>
    /// The players found for secondary ids ("type:id"), by secondary id.
    /// </summary>
    public class MappingResponse : Dictionary<SecondaryIdentifier, Identity>
    {
        public MappingResponse() : base(new SecondaryIdComparer()) { }

        private class SecondaryIdComparer : IEqualityComparer<SecondaryIdentifier>
        {
            public bool Equals(SecondaryIdentifier x, SecondaryIdentifier y) => x?.FullId == y?.FullId;

            public int GetHashCode(SecondaryIdentifier id) => id.FullId?.GetHashCode() ?? 0;
        }
    }
}

namespace SyleRex.TG.Core.Model.Requests.Fingerprint
{
    using SyleRex.TG.Core.Model.Responses.Fingerprint;

    /// <summary>
    /// A secondary id with its data, as an identity is created or bound with it.
    /// </summary>
    public class FullSecondaryIdentifier : ModelBase
    {
        [JsonProperty("id")] public string Id;
        [JsonProperty("data")] public SecondaryIdData Data;

        public FullSecondaryIdentifier() { }

        public FullSecondaryIdentifier(SecondaryIdentifier secondaryId)
        {
            Id = secondaryId.FullId;
            Data = secondaryId.Data ?? new SecondaryIdData { Meta = new JObject() };
        }
    }

    /// <summary>
    /// The body of the Fingerprint requests: the application and the request's own data.
    /// </summary>
    public class AppRequest : ModelBase
    {
        [JsonProperty("applicationId")] public Guid ApplicationId;
        [JsonProperty("data")] public object Data;

        public AppRequest(Guid applicationId, object data)
        {
            ApplicationId = applicationId;
            Data = data;
        }
    }
}
