/*
 * Extends the base notification with the file operation performed and the affected file's numeric
 * ID and name.
 */
using IRT;
using Newtonsoft.Json;
namespace Net.Sylerex.Octopus.Notifications {
   [JsonConverter(typeof(NotificationWithFile_JsonNetConverter))]
   public interface NotificationWithFile : Notification {
      FileOperation Operation { get; set; }
      long FileID { get; set; }
      string FileName { get; set; }
   }
}
