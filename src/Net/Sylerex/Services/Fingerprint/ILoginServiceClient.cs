/*
 * Callback-based client contract for logging in to an app, either by primary identity or by alias.
 * Both calls return nothing and deliver a GenericFailure-or-IdentificationResponse through
 * onSuccess and exceptions through onFailure; onAny and ctx are optional.
 */
using System;
using System.Collections.Generic;
using IRT;
using IRT.Transport.Client;
using Net.Sylerex.Services.Shared;

namespace Net.Sylerex.Services.Fingerprint
{
    public interface ILoginServiceClient<C> where C : class, IClientTransportContext
    {
        void LoginWithPrimaryId(AppId app, IdentityId identity, List<ExtraId> extras, Action<Either<GenericFailure, IdentificationResponse>> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
        void LoginWithAlias(AppId app, AliasId id, AliasData update, List<ExtraId> extras, Action<Either<GenericFailure, IdentificationResponse>> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
    }
}
