/*
 * Callback-based client contract for the create, read, update, delete and list calls of the
 * outgoing-webhook service. Each method returns void, so a result arrives only through onSuccess
 * as that operation's output type, and a failure arrives through onFailure as an exception. onAny
 * and the transport context are optional and default to null, and C must be a reference type
 * implementing IClientTransportContext.
 */
using System;
using IRT;
using IRT.Transport;
using IRT.Transport.Client;
using Net.Sylerex.Octopus.Webhooksout;
namespace Net.Sylerex.Octopus.Webhooksout {
// WebhooksOutService

   public interface IWebhooksOutServiceClient<C> where C : class, IClientTransportContext {
        void Create(WebhookOut webhook, Action<WebhooksOutService.OutCreate> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
        void Retrieve(WebhookOutID id, Action<WebhooksOutService.OutRetrieve> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
        void Update(WebhookOut webhook, Action<WebhooksOutService.OutUpdate> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
        void Remove(WebhookOutID id, Action<WebhooksOutService.OutRemove> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
        void All(Action<WebhooksOutService.OutAll> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
   }
}
