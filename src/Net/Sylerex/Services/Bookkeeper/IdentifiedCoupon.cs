/*
 * Carries only a CouponID and is serialized through its named Json.NET converter.
 */
using IRT;
using Newtonsoft.Json;
namespace Net.Sylerex.Services.Bookkeeper {
   [JsonConverter(typeof(IdentifiedCoupon_JsonNetConverter))]
   public interface IdentifiedCoupon : IRTTI {
      CouponID Id { get; set; }
   }
}
