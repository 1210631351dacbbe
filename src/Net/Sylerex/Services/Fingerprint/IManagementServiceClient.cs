/*
 * Callback-based client contract for administrative calls: logging in to an app on behalf of an
 * identity, by primary id or with alias data, and destroying an identity within a company. Each
 * call returns nothing and reports through onSuccess or onFailure.
 */
using System;
using System.Collections.Generic;
using IRT;
using IRT.Transport.Client;
using Net.Sylerex.Services.Shared;

namespace Net.Sylerex.Services.Fingerprint
{
    public interface IManagementServiceClient<C> where C : class, IClientTransportContext
    {
        void LoginWithPrimaryIdAsUser(AppId app, IdentityId identity, List<ExtraId> extras, Action<Either<GenericFailure, IdentificationResponse>> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
        void LoginWithAliasIdAsUser(AppId app, IdentityId identity, AliasData update, List<ExtraId> extras, Action<Either<GenericFailure, IdentificationResponse>> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
        /// <summary>
        /// Here company is a plain long, the same width as the Int64 taken by ResolveAliases.
        /// </summary>
        void DestroyIdentity(long company, IdentityId identity, Action<Either<GenericFailure, DeletedIdentity>> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
    }
}
