/*
 * Callback-based administrative client contract for ladders. It covers registering a ladder under
 * an AppId from LadderData, fetching one ladder or all of an application's ladders, resetting
 * info, deleting and updating. The calls other than registration and RetrieveAll address a ladder
 * by LadderId, and results arrive through onSuccess or onFailure.
 */
using System;
using IRT;
using IRT.Transport;
using IRT.Transport.Client;
using Net.Sylerex.Services.Clerk;
using Net.Sylerex.Services.Shared;
namespace Net.Sylerex.Services.Clerk {
// PrivateLadderService

   public interface IPrivateLadderServiceClient<C> where C : class, IClientTransportContext {
        void RegisterLadder(AppId appId, LadderData data, Action<PrivateLadderService.OutRegisterLadder> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
        void Retrieve(LadderId id, Action<PrivateLadderService.OutRetrieve> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
        void RetrieveAll(AppId appId, Action<PrivateLadderService.OutRetrieveAll> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
        void ResetInfo(LadderId id, Action<PrivateLadderService.OutResetInfo> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
        void DeleteLadder(LadderId id, Action<PrivateLadderService.OutDeleteLadder> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
        /// <summary>
        /// UpdateLadder passes the LadderId as its own argument next to an UpdateLadderData
        /// payload.
        /// </summary>
        void UpdateLadder(LadderId id, UpdateLadderData payload, Action<PrivateLadderService.OutUpdateLadder> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
   }
}
