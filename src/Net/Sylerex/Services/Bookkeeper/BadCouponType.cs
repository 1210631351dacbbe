/*
 * Reasons a coupon can be rejected, each with an explicit integer value.
 */
using IRT;
using Newtonsoft.Json;
namespace Net.Sylerex.Services.Bookkeeper {
   public enum BadCouponType : int {
      CouponDisabled = 0,
      CouponLimitReached = 1,
      CouponExpired = 2
   }
}
