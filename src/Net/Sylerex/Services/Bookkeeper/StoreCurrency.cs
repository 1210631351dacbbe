/*
 * Currencies for anchor prices; USD is the only member and is therefore the default.
 */
using IRT;
using Newtonsoft.Json;
namespace Net.Sylerex.Services.Bookkeeper {
   public enum StoreCurrency : int {
      USD = 0
   }
}
