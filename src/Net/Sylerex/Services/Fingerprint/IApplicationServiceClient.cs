/*
 * IApplicationServiceClient declares a callback-based client for creating, updating, deleting,
 * fetching and listing applications, generic over a transport context type C. Each call takes its
 * inputs, an onSuccess callback receiving an Either of GenericFailure or the result, an onFailure
 * callback receiving an Exception, an optional onAny action, and an optional per-call context. A
 * failure returned as a value therefore arrives through onSuccess, while thrown errors arrive
 * through onFailure.
 */
using System;
using IRT.Transport.Client;

namespace Net.Sylerex.Services.Fingerprint
{
    /// <summary>
    /// C must be a reference type implementing IClientTransportContext, which is what lets ctx
    /// default to null in every method.
    /// </summary>
    public interface IApplicationServiceClient<C> where C : class, IClientTransportContext
    {
        void Delete(Net.Sylerex.Services.Shared.AppId id, System.Action<IRT.Either<Net.Sylerex.Services.Shared.GenericFailure, Application>> onSuccess, System.Action<System.Exception> onFailure, System.Action onAny = null, C ctx = null);
        void Update(Net.Sylerex.Services.Shared.AppId id, ApplicationData data, System.Action<IRT.Either<Net.Sylerex.Services.Shared.GenericFailure, Application>> onSuccess, System.Action<System.Exception> onFailure, System.Action onAny = null, C ctx = null);
        void Create(ApplicationData data, System.Action<IRT.Either<Net.Sylerex.Services.Shared.GenericFailure, Application>> onSuccess, System.Action<System.Exception> onFailure, System.Action onAny = null, C ctx = null);
        void CreateWithId(Net.Sylerex.Services.Shared.AppId id, ApplicationData data, System.Action<IRT.Either<Net.Sylerex.Services.Shared.GenericFailure, Application>> onSuccess, System.Action<System.Exception> onFailure, System.Action onAny = null, C ctx = null);
        void Fetch(Net.Sylerex.Services.Shared.AppId id, bool noCache, System.Action<IRT.Either<Net.Sylerex.Services.Shared.GenericFailure, Application>> onSuccess, System.Action<System.Exception> onFailure, System.Action onAny = null, C ctx = null);
        /// <summary>
        /// Unlike the other calls, List answers with AppsListResponse rather than a single
        /// Application, and is paged by an OffsetLimit.
        /// </summary>
        void List(Net.Sylerex.Services.Shared.OffsetLimit pagination, System.Action<IRT.Either<Net.Sylerex.Services.Shared.GenericFailure, AppsListResponse>> onSuccess, System.Action<System.Exception> onFailure, System.Action onAny = null, C ctx = null);
    }
}
