/*
 * Callback-based client contract for a user's bookkeeping profile. Retrieve takes a nullable
 * timezone and testTime plus an OffsetLimit for payments. Mutate sends a list of
 * BookkeeperOperation values in one call.
 */
using System;
using System.Collections.Generic;
using IRT;
using IRT.Transport;
using IRT.Transport.Client;
using Net.Sylerex.Services.Bookkeeper;
using Net.Sylerex.Services.Shared;
namespace Net.Sylerex.Services.Bookkeeper {
// UserProfileService

   public interface IUserProfileServiceClient<C> where C : class, IClientTransportContext {
        void Retrieve(int? timezone, DateTime? testTime, OffsetLimit paymentsIterator, Action<UserProfileService.OutRetrieve> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
        void Mutate(List<BookkeeperOperation> ops, Action<UserProfileService.OutMutate> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
   }
}
