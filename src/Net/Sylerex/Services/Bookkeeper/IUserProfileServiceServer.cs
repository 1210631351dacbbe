/*
 * Synchronous server contract for user profiles: handlers take the context first, then the
 * client's arguments, and return UserProfileService outputs.
 */
using System;
using System.Collections.Generic;
using IRT;
using IRT.Transport;
using Net.Sylerex.Services.Bookkeeper;
using Net.Sylerex.Services.Shared;
namespace Net.Sylerex.Services.Bookkeeper {
// UserProfileService

   public interface IUserProfileServiceServer<C> {
      UserProfileService.OutRetrieve Retrieve(C ctx, int? timezone, DateTime? testTime, OffsetLimit paymentsIterator);
      UserProfileService.OutMutate Mutate(C ctx, List<BookkeeperOperation> ops);
   }
}
