/*
 * Carries a single string Cause that describes an error.
 */
using IRT;
using Newtonsoft.Json;
namespace Net.Sylerex.Services.Bookkeeper {
   [JsonConverter(typeof(WithErrorMessage_JsonNetConverter))]
   public interface WithErrorMessage : IRTTI {
      string Cause { get; set; }
   }
}
