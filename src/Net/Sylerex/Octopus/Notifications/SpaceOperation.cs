/*
 * Enumerates create, update and delete operations on spaces as explicit integers.
 */
using IRT;
using Newtonsoft.Json;
namespace Net.Sylerex.Octopus.Notifications {
   public enum SpaceOperation : int {
      Created = 0,
      Updated = 1,
      Deleted = 2
   }
}
