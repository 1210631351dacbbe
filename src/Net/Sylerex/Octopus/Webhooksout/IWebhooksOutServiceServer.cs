/*
 * Synchronous server counterpart of the webhook client: each handler takes the caller's context
 * first and returns its operation's output type directly, with no callbacks.
 */
using IRT;
using IRT.Transport;
using Net.Sylerex.Octopus.Webhooksout;
namespace Net.Sylerex.Octopus.Webhooksout {
// WebhooksOutService

   public interface IWebhooksOutServiceServer<C> {
      WebhooksOutService.OutCreate Create(C ctx, WebhookOut webhook);
      WebhooksOutService.OutRetrieve Retrieve(C ctx, WebhookOutID id);
      WebhooksOutService.OutUpdate Update(C ctx, WebhookOut webhook);
      WebhooksOutService.OutRemove Remove(C ctx, WebhookOutID id);
      WebhooksOutService.OutAll All(C ctx);
   }
}
