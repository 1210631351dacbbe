/*
 * Asynchronous client contract for resolving a company's aliases. The outcome arrives through
 * onSuccess as a failure-or-response Either, and exceptions arrive through onFailure.
 */
using System;
using System.Collections.Generic;
using IRT;
using IRT.Transport.Client;

namespace Net.Sylerex.Services.Fingerprint
{
    public interface IIdentityToolsServiceClient<C> where C : class, IClientTransportContext
    {
        void ResolveAliases(Int64 company, List<AliasId> aliases, Action<Either<Net.Sylerex.Services.Shared.GenericFailure, ResolvedAliasesResponse>> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
    }
}
