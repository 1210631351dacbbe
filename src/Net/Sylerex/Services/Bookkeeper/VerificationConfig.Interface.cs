/*
 * Holds a single verification URI, stored as a plain string rather than a Uri.
 */
using IRT;
using Newtonsoft.Json;
namespace Net.Sylerex.Services.Bookkeeper {
   [JsonConverter(typeof(VerificationConfig_JsonNetConverter))]
   public interface VerificationConfig : IRTTI {
      string VerificationUri { get; set; }
   }
}
