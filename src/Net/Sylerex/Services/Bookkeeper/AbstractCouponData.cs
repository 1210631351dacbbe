/*
 * Coupon fields shared by coupon kinds: nullable start and end times, name, message, a claim
 * counter, granted goods as item units, a disabled flag and the code. The type is serialized
 * through its named Json.NET converter.
 */
using System;
using System.Collections.Generic;
using IRT;
using Newtonsoft.Json;
namespace Net.Sylerex.Services.Bookkeeper {
   [JsonConverter(typeof(AbstractCouponData_JsonNetConverter))]
   public interface AbstractCouponData : IRTTI {
      DateTime? ValidFrom { get; set; }
      DateTime? ValidTill { get; set; }
      string Name { get; set; }
      string Message { get; set; }
      long Claims { get; set; }
      List<ItemUnit> Goods { get; set; }
      bool Disabled { get; set; }
      string Code { get; set; }
   }
}
