/*
 * Enumerates inventory operations as fixed integer values starting at zero.
 */
using IRT;
using Newtonsoft.Json;
namespace Net.Sylerex.Octopus.Notifications {
   public enum InventorySupportOperation : int {
      Grant = 0,
      Dispose = 1,
      Drop = 2
   }
}
