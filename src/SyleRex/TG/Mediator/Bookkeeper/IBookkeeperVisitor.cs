/*
 * Visitor with one Visit overload per bookkeeper request kind; C# picks the overload from the
 * argument's compile-time type.
 */
using SyleRex.TG.Mediator.Analytics;
using SyleRex.TG.Mediator.Bookkeeper.Coupons.Requests;
using SyleRex.TG.Mediator.Bookkeeper.Payments;

namespace SyleRex.TG.Mediator.Bookkeeper
{
    public interface IBookkeeperVisitor
    {
        void Visit(PurchaseCouponRequest request);

        void Visit(ClaimCouponRequest request);

        void Visit(BookkeeperQueueRequestProcessable request);

        void Visit(CollectRequest collectible);

        void Visit(BasePurchaseRequest request);
    }
}
