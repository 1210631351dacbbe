/*
 * Coupon exceptions under the bookkeeper hierarchy; the abstract base has a protected constructor,
 * and each subclass carries a fixed message for the server failure kind the controller maps to it.
 */
namespace SyleRex.TG.Mediator.Bookkeeper.Coupons
{
    public abstract class CouponsException : BookkeeperException 
    {
        protected CouponsException(string message) : base(message) {}
    }

    public class BadCouponException : CouponsException 
    {
        public BadCouponException() : base("Can't claim coupon. Bad coupon code.") {}
    }

    public class NotEnoughItemsException : CouponsException 
    {
        public NotEnoughItemsException() : base("Not enough items.") {}
    }

    public class UnknownItemsException : CouponsException 
    {
        public UnknownItemsException() : base("Unknown items failure.") {}
    }
}
