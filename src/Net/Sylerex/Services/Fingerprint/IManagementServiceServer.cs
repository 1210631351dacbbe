/*
 * Server counterpart of the management client contract. It offers the same three operations, each
 * taking the caller context first and returning either a GenericFailure or its
 * IdentificationResponse or DeletedIdentity synchronously.
 */
using System;
using System.Collections.Generic;
using IRT;
using Net.Sylerex.Services.Shared;

namespace Net.Sylerex.Services.Fingerprint
{
    public interface IManagementServiceServer<C>
    {
        Either<GenericFailure, IdentificationResponse> LoginWithPrimaryIdAsUser(C ctx, AppId app, IdentityId identity, List<ExtraId> extras);
        Either<GenericFailure, IdentificationResponse> LoginWithAliasIdAsUser(C ctx, AppId app, IdentityId identity, AliasData update, List<ExtraId> extras);
        Either<GenericFailure, DeletedIdentity> DestroyIdentity(C ctx, long company, IdentityId identity);
    }
}
