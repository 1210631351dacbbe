/*
 * Persisted bookkeeper state whose request queue is written through BookkeeperQueueSerializer, so
 * only serializable requests reach storage.
 */
using Newtonsoft.Json;
using SyleRex.TG.Mediator.Controller;
using System.Collections.Generic;

namespace SyleRex.TG.Mediator.Bookkeeper
{
    public class BookkeeperState : BaseControllerState
    {
        [JsonConverter(typeof(BookkeeperQueueSerializer))]
        public List<BookkeeperQueueRequestBase> RequestsQueue = new List<BookkeeperQueueRequestBase>();
    }
}
