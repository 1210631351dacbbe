/*
 * Plain holder for a user's keys, current JWT and identities, with fields that Newtonsoft.Json can
 * serialize. CurrentPrimaryId is derived and marked JsonIgnore, so it is never written out.
 */
using System;
using Newtonsoft.Json;
using SyleRex.TG.Core.Model.Responses.Fingerprint;
using SyleRex.TG.Mediator.LogonStrategy;
using System.Collections.Generic;

namespace SyleRex.TG.Core
{
    public class UserCredentials
    {
        public string CurrentKey;
        public string CurrentJwt;

        public DeviceIdType PrimaryIdType;
        public FullIdentity CurrentIdentity;
        public TokenIdentity JwtIdentity;
        public IDictionary<Guid, string> Keys;
        public Guid LastKnownVaultVersion = Guid.Empty;

        [JsonIgnore]
        public Guid CurrentPrimaryId
        {
            // Returns Guid.Empty when no identity is loaded; otherwise it reads the Id of the
            // nested Identity.
            get { return CurrentIdentity == null ? Guid.Empty : CurrentIdentity.Identity.Id; }
        }
    }
}
