/*
 * Adds a nullable long Limit to the shared coupon fields.
 */
using IRT;
using Newtonsoft.Json;
namespace Net.Sylerex.Services.Bookkeeper {
   [JsonConverter(typeof(MassCouponData_JsonNetConverter))]
   public interface MassCouponData : AbstractCouponData {
      long? Limit { get; set; }
   }
}
