/*
 * Outcome of a notified operation; default(Status) is Success because that member is zero.
 */
using IRT;
using Newtonsoft.Json;
namespace Net.Sylerex.Octopus.Notifications {
   public enum Status : int {
      Success = 0,
      Failure = 1
   }
}
