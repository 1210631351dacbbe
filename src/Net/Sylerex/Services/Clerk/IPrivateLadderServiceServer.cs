/*
 * Synchronous server contract for ladder administration. Every handler takes the call context
 * first, then the same arguments as the client, and returns the matching PrivateLadderService
 * output instead of invoking callbacks.
 */
using IRT;
using IRT.Transport;
using Net.Sylerex.Services.Clerk;
using Net.Sylerex.Services.Shared;
namespace Net.Sylerex.Services.Clerk {
// PrivateLadderService

   public interface IPrivateLadderServiceServer<C> {
      PrivateLadderService.OutRegisterLadder RegisterLadder(C ctx, AppId appId, LadderData data);
      PrivateLadderService.OutRetrieve Retrieve(C ctx, LadderId id);
      PrivateLadderService.OutRetrieveAll RetrieveAll(C ctx, AppId appId);
      PrivateLadderService.OutResetInfo ResetInfo(C ctx, LadderId id);
      PrivateLadderService.OutDeleteLadder DeleteLadder(C ctx, LadderId id);
      PrivateLadderService.OutUpdateLadder UpdateLadder(C ctx, LadderId id, UpdateLadderData payload);
   }
}
