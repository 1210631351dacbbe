/*
 * Server-side contract for managing applications. Each call takes a caller context of type C first
 * and returns either a GenericFailure or its result: an Application for single-item calls, or an
 * AppsListResponse page for List.
 */
using System;

namespace Net.Sylerex.Services.Fingerprint
{
    public interface IApplicationServiceServer<C>
    {
        IRT.Either<Net.Sylerex.Services.Shared.GenericFailure, Application> Delete(C ctx, Net.Sylerex.Services.Shared.AppId id);
        IRT.Either<Net.Sylerex.Services.Shared.GenericFailure, Application> Update(C ctx, Net.Sylerex.Services.Shared.AppId id, ApplicationData data);
        IRT.Either<Net.Sylerex.Services.Shared.GenericFailure, Application> Create(C ctx, ApplicationData data);
        /// <summary>
        /// Here the caller supplies the AppId, whereas Create takes only the data.
        /// </summary>
        IRT.Either<Net.Sylerex.Services.Shared.GenericFailure, Application> CreateWithId(C ctx, Net.Sylerex.Services.Shared.AppId id, ApplicationData data);
        IRT.Either<Net.Sylerex.Services.Shared.GenericFailure, Application> Fetch(C ctx, Net.Sylerex.Services.Shared.AppId id, bool noCache);
        IRT.Either<Net.Sylerex.Services.Shared.GenericFailure, AppsListResponse> List(C ctx, Net.Sylerex.Services.Shared.OffsetLimit pagination);
    }
}
