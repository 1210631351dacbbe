/*
 * A coupon template wraps the shared coupon data with an item-unit price and a linked template ID.
 */
using IRT;
using Newtonsoft.Json;
namespace Net.Sylerex.Services.Bookkeeper {
   [JsonConverter(typeof(CouponTemplateData_JsonNetConverter))]
   public interface CouponTemplateData : IRTTI {
      AbstractCouponData Data { get; set; }
      ItemUnit Price { get; set; }
      CouponTemplateID AutoRespondCouponID { get; set; }
   }
}
