/*
 * Callback-style queue requests: the non-generic form dispatches itself to the visitor and reports
 * plain success, while the generic form reports a typed result and leaves visitor dispatch to each
 * subclass.
 */
namespace SyleRex.TG.Mediator.Bookkeeper
{
    public abstract class BookkeeperQueueRequestProcessable : BookkeeperQueueRequestBase
    {
        public override void Process(IBookkeeperVisitor visitor)
        {
            visitor.Visit(this);
        }

        public abstract void Process(System.Action onSuccess, System.Action<System.Exception> onFail);
    }

    public abstract class BookkeeperQueueRequestProcessable<T> : BookkeeperQueueRequestBase
    {
        public abstract void Process(System.Action<T> onSuccess, System.Action<System.Exception> onFail);
    }
}
