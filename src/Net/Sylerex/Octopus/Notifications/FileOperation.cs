/*
 * Enumerates file and file-revision operations, with explicit integers so that reordering members
 * never changes their values.
 */
using IRT;
using Newtonsoft.Json;
namespace Net.Sylerex.Octopus.Notifications {
   public enum FileOperation : int {
      Created = 0,
      Updated = 1,
      Deleted = 2,
      RevisionCreated = 3,
      RevisionUpdated = 4,
      DeletedRevision = 5
   }
}
