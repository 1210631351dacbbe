/*
 * Adds a revision number to file notifications and inherits every base notification member through
 * NotificationWithFile.
 */
using IRT;
using Newtonsoft.Json;
namespace Net.Sylerex.Octopus.Notifications {
   [JsonConverter(typeof(NotificationWithFileRevision_JsonNetConverter))]
   public interface NotificationWithFileRevision : NotificationWithFile, Notification {
      long FileRevision { get; set; }
   }
}
