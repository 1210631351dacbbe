/*
 * Extends the base notification with the numeric ID and name of the application involved.
 */
using IRT;
using Newtonsoft.Json;
namespace Net.Sylerex.Octopus.Notifications {
   [JsonConverter(typeof(NotificationWithApp_JsonNetConverter))]
   public interface NotificationWithApp : Notification {
      long AppID { get; set; }
      string AppName { get; set; }
   }
}
