/*
 * Common notification shape: Class, Status, timestamp, user ID and name, and message, serialized
 * through its named Json.NET converter.
 */
using System;
using IRT;
using Newtonsoft.Json;
using Net.Sylerex.Octopus.Auth;
namespace Net.Sylerex.Octopus.Notifications {
   [JsonConverter(typeof(Notification_JsonNetConverter))]
   public interface Notification : IRTTI {
      Class Class { get; set; }
      Status Status { get; set; }
      DateTime At { get; set; }
      UserID UserID { get; set; }
      string UserName { get; set; }
      string Message { get; set; }
   }
}
