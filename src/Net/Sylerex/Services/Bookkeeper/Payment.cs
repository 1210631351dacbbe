/*
 * Records one payment: its ID, time, currency as a free string, integer amount and the PackageID
 * it refers to.
 */
using System;
using IRT;
using Newtonsoft.Json;
namespace Net.Sylerex.Services.Bookkeeper {
   [JsonConverter(typeof(Payment_JsonNetConverter))]
   public interface Payment : IRTTI {
      PaymentID Id { get; set; }
      DateTime At { get; set; }
      string Currency { get; set; }
      int Amount { get; set; }
      PackageID Package { get; set; }
   }
}
