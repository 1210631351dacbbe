/*
 * Payload formats for outgoing webhooks; default(Format) is Slack, its zero member.
 */
using IRT;
using Newtonsoft.Json;
namespace Net.Sylerex.Octopus.Webhooksout {
   public enum Format : int {
      Slack = 0,
      Json = 1
   }
}
