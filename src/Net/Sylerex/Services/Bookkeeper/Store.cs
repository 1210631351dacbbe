/*
 * Storefronts that package IDs and payment validation refer to, as fixed integers.
 */
using IRT;
using Newtonsoft.Json;
namespace Net.Sylerex.Services.Bookkeeper {
   public enum Store : int {
      AppStore = 0,
      GooglePlay = 1,
      AmazonMarketplace = 2
   }
}
