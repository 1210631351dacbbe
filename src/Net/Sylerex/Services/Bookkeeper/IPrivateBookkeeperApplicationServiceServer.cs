/*
 * Server side of the application admin calls: each handler receives the context and the target
 * AppId and returns its output.
 */
using IRT;
using IRT.Transport;
using Net.Sylerex.Services.Bookkeeper;
using Net.Sylerex.Services.Shared;
namespace Net.Sylerex.Services.Bookkeeper {
// PrivateBookkeeperApplicationService

   public interface IPrivateBookkeeperApplicationServiceServer<C> {
      PrivateBookkeeperApplicationService.OutDump Dump(C ctx, AppId app);
      PrivateBookkeeperApplicationService.OutErase Erase(C ctx, AppId app, bool toDump);
   }
}
