/*
 * Interface for an identity's security data: secrets keyed by IdentityId and a history of alias
 * links, serialized through IdentitySecurity_JsonNetConverter.
 */
using System;
using System.Collections.Generic;
using IRT;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Fingerprint
{
    [JsonConverter(typeof(IdentitySecurity_JsonNetConverter))]
    public interface IdentitySecurity : IRTTI
    {
        Dictionary<IdentityId,IdentitySecret> Keys { get; set; }
        List<AliasIdLink> History { get; set; }
    }
}
