/*
 * Enumerates economy operations a notification can report, each with an explicit integer value.
 */
using IRT;
using Newtonsoft.Json;
namespace Net.Sylerex.Octopus.Notifications {
   public enum EconomyOperation : int {
      Created = 0,
      Updated = 1,
      Deleted = 2,
      Promoted = 3,
      Demoted = 4
   }
}
