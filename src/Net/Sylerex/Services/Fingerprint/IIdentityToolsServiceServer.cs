/*
 * Server contract that resolves a company's alias list and returns either a GenericFailure or the
 * resolved aliases.
 */
using System;
using System.Collections.Generic;
using IRT;

namespace Net.Sylerex.Services.Fingerprint
{
    public interface IIdentityToolsServiceServer<C>
    {
        Either<Net.Sylerex.Services.Shared.GenericFailure, ResolvedAliasesResponse> ResolveAliases(C ctx, Int64 company, List<AliasId> aliases);
    }
}
