/*
 * Enumerates create, update and delete operations on webhooks as fixed integers.
 */
using IRT;
using Newtonsoft.Json;
namespace Net.Sylerex.Octopus.Notifications {
   public enum WebhookOperation : int {
      Created = 0,
      Updated = 1,
      Deleted = 2
   }
}
