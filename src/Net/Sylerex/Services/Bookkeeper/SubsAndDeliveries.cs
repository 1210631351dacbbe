/*
 * Pairs a list of subscriptions with a list of package deliveries in one serializable value.
 */
using System.Collections.Generic;
using IRT;
using Newtonsoft.Json;
namespace Net.Sylerex.Services.Bookkeeper {
   [JsonConverter(typeof(SubsAndDeliveries_JsonNetConverter))]
   public interface SubsAndDeliveries : IRTTI {
      List<Subscription> Subs { get; set; }
      List<PackageDelivery> Deliveries { get; set; }
   }
}
