/*
 * Subscription states; Active is zero, so an unset status reads as Active.
 */
using IRT;
using Newtonsoft.Json;
namespace Net.Sylerex.Services.Bookkeeper {
   public enum SubscriptionStatus : int {
      Active = 0,
      Defunct = 1,
      Inactive = 2,
      Unavailable = 3
   }
}
