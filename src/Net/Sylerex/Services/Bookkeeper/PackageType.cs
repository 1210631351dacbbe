/*
 * Package kinds are consumable or subscription; Consumable is zero and is therefore the default.
 */
using IRT;
using Newtonsoft.Json;
namespace Net.Sylerex.Services.Bookkeeper {
   public enum PackageType : int {
      Consumable = 0,
      Subscription = 1
   }
}
