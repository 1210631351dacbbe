/*
 * Server counterpart of the login client contract. It offers the same two logins, takes the caller
 * context first and returns the Either directly instead of through callbacks.
 */
using System;
using System.Collections.Generic;
using IRT;
using Net.Sylerex.Services.Shared;

namespace Net.Sylerex.Services.Fingerprint
{
    public interface ILoginServiceServer<C>
    {
        Either<GenericFailure, IdentificationResponse> LoginWithPrimaryId(C ctx, AppId app, IdentityId identity, List<ExtraId> extras);
        Either<GenericFailure, IdentificationResponse> LoginWithAlias(C ctx, AppId app, AliasId id, AliasData update, List<ExtraId> extras);
    }
}
