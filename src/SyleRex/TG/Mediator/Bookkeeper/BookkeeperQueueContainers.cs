/*
 * Hook called when a queued request fails; it receives the failed request and the mutable queue
 * list and returns a bool.
 */
using System.Collections.Generic;
using SyleRex.TG.Mediator.Bookkeeper.Payments;
using SyleRex.TG.Mediator.Bookkeeper.Coupons.Requests;
using SyleRex.TG.Mediator.Analytics;

namespace SyleRex.TG.Mediator.Bookkeeper

{
    public delegate bool BookkeeperQueueModifierOnRequestFail(BookkeeperQueueRequestBase failedRequest, List<BookkeeperQueueRequestBase> queue);
}
