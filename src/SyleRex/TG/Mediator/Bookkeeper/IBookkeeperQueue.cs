/*
 * Exposes the pending bookkeeper requests as an enumerable.
 */
using System.Collections;
using System.Collections.Generic;

namespace SyleRex.TG.Mediator.Bookkeeper

{
    public interface IBookkeeperQueue
    {
        IEnumerable<BookkeeperQueueRequestBase> GetQueue();
    }
}
