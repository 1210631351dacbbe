/*
 * Callback-based client contract for administering bookkeeping per application, with both calls
 * scoped by an AppId. Erase also carries a toDump flag. Results arrive through onSuccess and
 * failures through onFailure.
 */
using System;
using IRT;
using IRT.Transport;
using IRT.Transport.Client;
using Net.Sylerex.Services.Bookkeeper;
using Net.Sylerex.Services.Shared;
namespace Net.Sylerex.Services.Bookkeeper {
// PrivateBookkeeperApplicationService

   public interface IPrivateBookkeeperApplicationServiceClient<C> where C : class, IClientTransportContext {
        void Dump(AppId app, Action<PrivateBookkeeperApplicationService.OutDump> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
        void Erase(AppId app, bool toDump, Action<PrivateBookkeeperApplicationService.OutErase> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
   }
}
