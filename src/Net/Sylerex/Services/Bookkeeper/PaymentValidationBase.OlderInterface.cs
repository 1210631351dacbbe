/*
 * Minimal payment validation shape: a payment ID and the Store that provided it.
 */
using IRT;
using Newtonsoft.Json;
namespace Net.Sylerex.Services.Bookkeeper {
   [JsonConverter(typeof(PaymentValidationBase_JsonNetConverter))]
   public interface PaymentValidationBase : IRTTI {
      PaymentID Id { get; set; }
      Store Provider { get; set; }
   }
}
